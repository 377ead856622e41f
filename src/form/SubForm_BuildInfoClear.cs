/*
 * Draws and drives several screens of one form class: an announcement scene for a crew member
 * joining or being upgraded, a building information panel with its input handling, and factories
 * for clear-result forms. The draw and process methods read shared form state such as
 * processStep_, mode_, value1_, focus_, frame_ and loopCounter_, and choose positions, animation
 * frames and text from it. ProBuildInfo and DrawBuildInfo work as a pair over shipInBuild_: step 0
 * shows the panel and its commands, and step 1 overlays a list for choosing the resident's work.
 * Quest and survey clear factories fill value4_ through CalClearPoint only when the stored score
 * is zero.
 */
using System;
using UnityEngine;
using bririlin.unity.secure;
using bririlin.unity;
namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Draws back to front: the top caption, the event backdrop, two background figures, an
		/// optional status balloon, the crew window and crew member, and then the bottom box, which
		/// holds either event text or a two-choice menu.
		/// </summary>
		private void  DrawDecideNewFriend(bririlin.unity.ui.Graphics g)
		{
			ext.util.Lib.SetCenterOrigin(g);
			// The origin moves 15 pixels up after centring, so every later coordinate is measured
			// from a point just above the screen centre.
			g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 15);
			
			// 画面上に表示される吹き出し
			if (processStep_ == 1)
			{
				apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
				g.SetColor(255, 255, 255);
				
				string str = System.String.Empty;
				// Modes 0 and 8 share the caption that names the crew member, and modes 1 to 7
				// each use a fixed caption. Any other mode leaves str empty, so an empty string is
				// laid out.
				if (mode_ == 0 || mode_ == 8)
				{
					str = LT("新しく<0>が加わった!!", crew_.GetName());
				}
				else if (mode_ == 1)
				{
					str = bririlin.unity.util.Language.TranslateText("ジョブチェンジ", true);
				}
				else if (mode_ == 2)
				{
					str = bririlin.unity.util.Language.TranslateText("才能アップ!!", true);
				}
				else if (mode_ == 3)
				{
					str = bririlin.unity.util.Language.TranslateText("全ての職業をマスター", true);
				}
				else if (mode_ == 4)
				{
					str = bririlin.unity.util.Language.TranslateText("特殊技能変更!!", true);
				}
				else if (mode_ == 5)
				{
					str = bririlin.unity.util.Language.TranslateText("所持上限アップ!!", true);
				}
				else if (mode_ == 6)
				{
					str = bririlin.unity.util.Language.TranslateText("牧場上限アップ!!", true);
				}
				else if (mode_ == 7)
				{
					str = bririlin.unity.util.Language.TranslateText("改名しました", true);
				}
				// The 202x12 text area at (19,46) sits inside the sub-box drawn at x 13 with width
				// 213.
				int x = 19;
				int y = 46;
				int width = 202;
				int height = 12;
				bririlin.unity.ui.TextLayout.Draw(g, str, x, y, width, height, main.AppData.COLOR_FONT_WHITE, 0, 34);
			}
			
			resEvent_.DrawSeb(g, 0, 82, 0, 0);
			
			// ジョブチェンジイベント中か否か
			int sx0 = 37;
			// The default stand positions 37 and 210 are the same values that value1_ 2 eases
			// towards.
			int sx1 = 105 + 105;
			int sy = 157;
			int anmIndex = 5;
			int anmIndex2 = 6;
			int anmOffset0 = 0;
			int anmOffset1 = 0;
			bool isTraining = false;
			// In step 0, value1_ 0 and 1 both park the two figures offscreen at -20 and 260, and
			// value1_ 2 eases them in as frame_ advances. Any other value1_, such as 3, keeps the
			// defaults 37 and 210 with frame offset 0.
			if (processStep_ == 0)
			{
				if ((System.Int32) value1_ == 0)
				{
					// 移動のアニメーション
					sx0 = - 20;
					sx1 = 260;
				}
				else if ((System.Int32) value1_ == 1)
				{
					// 移動後、停止
					sx0 = - 20;
					sx1 = 260;
				}
				else if ((System.Int32) value1_ == 2)
				{
					// 振り返る
					anmOffset0 = loopCounter_;
					anmOffset1 = loopCounter_;
					sx0 = bririlin.unity.graph.Graph.Easing(- 20, 37, 10, frame_, TYPE_MEDAL_HISTORY);
					sx1 = bririlin.unity.graph.Graph.Easing(260, 105 + 105, 10, frame_, TYPE_MEDAL_HISTORY);
				}
			}
			else
			{
				// ジョブチェンジ、スキルアップ
				anmIndex = 26;
				anmIndex2 = 27;
				anmOffset0 = loopCounter_;
				anmOffset1 = loopCounter_;
				
				// Each adjust value is half the animation length. Frames are forced to 0 whenever
				// (offset / adjust) is even, so the animation plays only in alternate half-cycles.
				// For example, with 20 frames adjust is 10: loopCounter_ 7 gives 7/10 = 0, which
				// draws frame 0, and loopCounter_ 13 gives 1, which draws frame 13. Each animation
				// needs at least two frames so that adjust is not zero.
				int adjust0 = apdat_.resBody_.seb[anmIndex].GetMaxFrame() / 2;
				int adjust1 = apdat_.resBody_.seb[anmIndex2].GetMaxFrame() / 2;
				
				if ((anmOffset0 / adjust0) % 2 == 0)
				{
					anmOffset0 = 0;
				}
				if ((anmOffset1 / adjust1) % 2 == 0)
				{
					anmOffset1 = 0;
				}
				
				isTraining = true;
			}
			
			// The 240x240 clip, relative to the shifted origin, trims figures that are parked or
			// easing in from -20 and 260.
			g.SetClip(0, 0, 240, 240);
			
			// キャラクター (一番後ろにいる人間)
			apdat_.jobList_[0].DrawSample(g, 0, sx0, sy, anmIndex, anmOffset0 % apdat_.resBody_.seb[anmIndex].GetMaxFrame());
			
			// キャラクター (一番前にいる人間)
			apdat_.jobList_[0].DrawSample(g, 0, sx1, sy, anmIndex2, anmOffset1 % apdat_.resBody_.seb[anmIndex2].GetMaxFrame());
			
			g.ClearClip();
			
			// isTraining is set only outside step 0, so the status balloon never appears while the
			// figures walk in.
			if (isTraining)
			{
				// The balloon shows the size of humans_[0]. The spacing argument is 0 when Jp() is
				// true, 2 for the isSC or isTC language settings, and 1 otherwise.
				if (mode_ == 0 || mode_ == 8)
				{
					// ステータス吹き出し
					int value_Renamed = apdat_.humans_[0].Size();

					int space = 1;
					if (Jp())
					{
						space = 0;
					}
					else
					{
						if (main.AppData.isSC() || main.AppData.isTC())
						{
							space = 2;
						}
					}
					
					data.Balloon.DrawFukidashiValue(g, 31, TYPE_LOGIN_BONUS, 129, value_Renamed, 30, space);
				}
			}
			
			// キャラクター ウィンドウ
			apdat_.resWindow_.DrawSeb(g, 81, 84, TYPE_PRIZON_CREW_LIST);
			
			// The crew member's defaults are (120,145), with animation 2 for a nonzero type_ and
			// animation 5 for type_ 0.
			int sx = 120;
			int sy_Renamed = 85 + 60;
			int anmIndex_Renamed = (crew_.type_ != 0?2:5);
			int anmOffset_Renamed = loopCounter_;
			
			// This adjust is a flag for the crew balloon, true in step 1 or in step 0 with value1_
			// 3. The balloon is drawn only when mode_ is also 0.
			bool adjust = (processStep_ == 1);
			
			// The step 0 phases are: 0 eases x from -20 to 120 at y 157; 1 holds at (120,157) on
			// frame 0; 2 eases y up from 157 to 145; 3 rests at 145 and turns on the balloon.
			if (processStep_ == 0)
			{
				if ((System.Int32) value1_ == 0)
				{
					// 移動のアニメーション
					sx = bririlin.unity.graph.Graph.Easing(- 20, 120, 20, frame_, TYPE_MEDAL_HISTORY);
					sy_Renamed = 157;
				}
				else if ((System.Int32) value1_ == 1)
				{
					// 移動後、挨拶
					anmOffset_Renamed = 0;
					sx = 120;
					sy_Renamed = 157;
				}
				else if ((System.Int32) value1_ == 2)
				{
					// 振り返る
					anmOffset_Renamed = 0;
					sx = 120;
					sy_Renamed = bririlin.unity.graph.Graph.Easing(157, 145, 10, frame_, TYPE_MEDAL_HISTORY);
				}
				else if ((System.Int32) value1_ == 3)
				{
					adjust = true;
					anmOffset_Renamed = 0;
					sx = 120;
					sy_Renamed = 145;
				}
			}
			else
			{
				// Outside step 0, the start offset is moved forward by half the animation length.
				// With 20 frames, for example, the frame is (loopCounter_ + 10) % 20.
				anmIndex_Renamed = (crew_.type_ != 0?12:26);
				
				int adjust0 = apdat_.resBody_.seb[anmIndex_Renamed].GetMaxFrame() / 2;
				// A crew of type_ 1 takes its half length from the enemy resource set. The body
				// resource set is used otherwise.
				if (crew_.type_ == 1)
				{
					adjust0 = apdat_.resEnemy_.seb[anmIndex_Renamed].GetMaxFrame() / 2;
				}
				
				anmOffset_Renamed = anmOffset_Renamed + adjust0;
			}
			
			// The modulo uses the length from the resource set that matches the crew type, which
			// keeps the frame index within the chosen animation.
			if (crew_.type_ == 0)
			{
				crew_.Draw(g, sx, sy_Renamed, 0, anmIndex_Renamed, anmOffset_Renamed % apdat_.resBody_.seb[anmIndex_Renamed].GetMaxFrame());
			}
			else
			{
				crew_.Draw(g, sx, sy_Renamed, 0, anmIndex_Renamed, anmOffset_Renamed % apdat_.resEnemy_.seb[anmIndex_Renamed].GetMaxFrame());
			}
			
			if (adjust && mode_ == 0)
			{
				// キャラクター吹き出し
				data.Balloon.DrawFukidashi(g, 22, 119, TYPE_FREE_EDIT_FORCE);
			}
			
			// In step 1, modes 1 to 7 show event text in the bottom box, and every other mode
			// shows the two-choice menu.
			if (processStep_ == 1)
			{
				apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
				
				if (mode_ == 1 || mode_ == 2 || mode_ == 3 || mode_ == 4 || mode_ == 5 || mode_ == 6 || mode_ == 7)
				{
					surface.GameView.AddTouch(4);
					
					apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
					// The clip height is scaled by GetRatio(frame_, 17) over TYPE_MEDAL_HISTORY,
					// so how much of the text box is visible depends on frame_.
					g.SetClip(13, 168, 213, TYPE_LOW_COST_DIALOG * ext.util.Lib.GetRatio(frame_, 17) / TYPE_MEDAL_HISTORY);
					
					string str = System.String.Empty;
					// Mode 3 pages textAry_ three lines at a time, joined with "<br>". The break
					// lets the last page hold fewer lines: page_ 1 with 5 entries shows entries 3
					// and 4 only.
					if (mode_ == 3)
					{
						for (int i = page_ * 3; i < page_ * 3 + 3; i++)
						{
							if (i >= textAry_.Length)
							{
								break;
							}
							str += textAry_[i] + "<br>";
						}
					}
					else
					{
						str = eventText_;
					}
					
					g.SetColor(255, 255, 255);
					bririlin.unity.ui.TextLayout.Draw(g, str, 13, 168, 213, TYPE_LOW_COST_DIALOG, bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255), 4, 34);
					
					apdat_.resCom_.DrawSeb(g, 215, 225, TYPE_INFORMATION);
					
					g.ClearClip();
				}
				else
				{
					// The two menu rows sit at y 179 and 207. The row equal to select_ gets black
					// text on a highlighted area, the other gets white text, and each area is
					// tagged with 131072 | i.
					int i;
					for (i = 0; i < 2; i++)
					{
						FillCommandArea(g, i == select_, TYPE_ADD_SHIP_SIZE, 185 + i * 28 - 6, 155, 16, Drug(131072 | i));
						g.SetColor((select_ != i)?bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255):main.AppData.COLOR_FONT_BLACK);
						g.DrawString(((i != 0)?LT("名前を変えちゃう"):LT("よろしく")), 119, 185 + 2 + i * 28 - 6, 2);
					}
					
					// Mode 0 adds a mini box holding text_. When Jp() is true the string is drawn
					// separately, centred at x 120; otherwise DrawMiniBox receives the text and
					// colour itself.
					if (mode_ == 0)
					{
						if (Jp())
						{
							DrawMiniBox(g, 23, 227, 196); // 196 = 371 - 175
							g.SetColor(TYPE_MONSTER_LOTTERY, TYPE_MONSTER_LOTTERY, TYPE_MONSTER_LOTTERY);
							g.DrawString(text_, 120, 227 + 4, 2);
						}
						else
						{
							DrawMiniBox(g, 23, 227, 196, text_, bririlin.unity.ui.Graphics.GetColorOfRGB(TYPE_MONSTER_LOTTERY, TYPE_MONSTER_LOTTERY, TYPE_MONSTER_LOTTERY));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Only the form type and the building are set here, and every other field keeps the value
		/// the constructor gives it.
		/// </summary>
		public static SubForm CreateBuildInfo(game.map.ShipInBuild build)
		{
			SubForm form = new SubForm(TYPE_BUILD_INFO);
			form.shipInBuild_ = build;
			return form;
		}
		
		private void InitBuildInfo()
		{
		}
		
		/// <summary>
		/// Runs once per frame. The resident is fetched again on each call and may be null. The
		/// method returns true to keep the form, or whatever Push or Pop returns when the form
		/// changes.
		/// </summary>
		private bool ProBuildInfo()
		{
			game.Human house = shipInBuild_.GetHouseHuman();
			
			if (processStep_ == 0)
			{
				// The extra soft label and the focus toggle exist only for a Character resident.
				// With two options, either left or right flips focus_ between 0 and 1.
				if (house != null && (house.crew_ is game.Character))
				{
					SetSoftLabel(TYPE_ADD_SHIP_SIZE, 3);
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT) || canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						focus_ = (focus_ + 1) % 2;
					}
				}
				else
				{
					SetSoftLabel(0, 3);
				}
				
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					// Action with focus_ 1 on a Character opens the affinity form. Otherwise, if
					// there is a resident, the camera jumps to it and the panel closes. With no
					// resident, action does nothing.
					if (house != null && (house.crew_ is game.Character) && focus_ == 1)
					{
						return Push(CreateShipInAffinity(house.crew_));
					}
					else
					{
						if (house != null)
						{
							// 部屋
							apdat_.frmGame_.cameraMode_ = 1;
							// The storey is 1 by default. For a resident on a ShipInMap it is 2
							// when level_ is 0 and 3 otherwise.
							int zLevel = 1;
							if (house.map_ is game.map.ShipInMap)
							{
								zLevel = (((game.map.ShipInMap) house.map_).level_ != 0?3:2);
							}
							apdat_.player_.SetShipStorey(zLevel);
							
							int[] drawPos = house.GetDrawPos();
							// The player's cursor is placed at the resident's draw position,
							// raised by the first height entry. The game form's cursor is then set
							// from the value read back from the player.
							apdat_.player_.SetCursor(drawPos[0], drawPos[1] - house.GetHeight()[0]);
							
							int[] cursorPos = apdat_.player_.GetCursor();
							apdat_.frmGame_.SetCursor(cursorPos[0], cursorPos[1]);
							apdat_.frmGame_.ResetOffscreen();
							apdat_.frmGame_.focus_ = house;
							return Pop();
						}
					}
				}
				else
				{
					// Soft labels are checked only on frames where action was not pressed. The
					// first label enters the work selection step.
					if (apdat_.IsPushSoftLabel(TYPE_ADD_SHIP_SIZE))
					{
						processStep_ = 1;
						return true;
					}
					else if (apdat_.IsPushSoftLabel(3))
					{
						return Pop();
					}
				}
			}
			else if (processStep_ == 1)
			{
				SetSoftLabel(0, 3);
				
				formMan_.DrawAllForms();
				
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP))
				{
					// Adding the list length before the modulo keeps the index from going
					// negative, so UP from 0 wraps to Length - 1. For DOWN the added length has no
					// effect on the result.
					value1_ = (XInt) (((System.Int32) value1_ - 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length);
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
				{
					value1_ = (XInt) (((System.Int32) value1_ + 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length);
				}
				// Element [1] of each CREW_WORK_LIST entry holds the work id as a JInteger, and
				// CheckLength guards the index before it is read.
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) && ext.util.Lib.CheckLength(game.Human.CREW_WORK_LIST, (System.Int32) value1_))
				{
					int work = ((java.lang.JInteger) game.Human.CREW_WORK_LIST[(System.Int32) value1_][1]).IntValue();
					house.ChangeWorkFlag(work);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					// Label 3 returns to step 0 and does not close the form.
					processStep_ = 0;
					return true;
				}
			}
			
			return true;
		}
		
		private void DrawBuildInfo(bririlin.unity.ui.Graphics g)
		{
			bool isStep0 = (processStep_ == 0);
			
			// An EX effect makes the window 18 pixels taller, so basePosY is 181 or 199. The
			// bottom command row sits at basePosY - 20.
			bool isEX = (0 < shipInBuild_.GetModel().exEffect_.Length);
			int basePosY = 181 + (isEX?18:0);
			DrawWindowBase(g, LIST_WINDOW_W, basePosY, 0, MyFormBase.WINDOW_OFFSET_Y, System.String.Empty, 8, true);
			
			data.ShipInChipModel build = shipInBuild_.GetModel();
			
			// 名称
			g.SetColor(255, 255, 255);
			// For buildings that can level up, the name is prefixed with the level. A space
			// follows the level label only when Jp() is false, and one space always follows the
			// level number.
			g.DrawString(((build.IsLvup()?LT("Lv") + (Jp()?"":" ") + build.lv_.Get() + " ":"")) + build.name_, 28, 0);
			game.Human house = shipInBuild_.GetHouseHuman();
			if (house != null)
			{
				// A Character resident is drawn in a 25x19 clip at x 108. Its name is drawn at x
				// 134, clipped to width TYPE_SOFUKO_SHOP.
				if (house.crew_ is game.Character)
				{
					g.SetClip(108, - 6, 25, 19);
					house.crew_.Draw(g, TYPE_UPDATE_INFO, 15, 0, TYPE_GOOD_BYE, loopCounter_ % apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());
					g.ClearClip();
				}
				
				int x = 134;
				int y = 0;
				int width = TYPE_SOFUKO_SHOP;
				int height = 14;
				g.SetClip(x, y, width, height);
				g.SetColor(255, 255, 255);
				g.DrawString(LF("10,,+1"), house.crew_.GetName(), 134, 0);
				g.ClearClip();
			}
			
			// Image.
			apdat_.DrawSubBox(g, 11, 20, TYPE_SUGOROKU_ITEM, TYPE_USE_DRUG_ITEM);
			
			g.SetClip(14, 23, 64, 58);
			// Chips that are not big are drawn 12 pixels higher inside the 64x58 image clip.
			build.Draw(g, 16, TYPE_DEBUG + (build.IsBigChip()?0:- 12));
			
			// A Monster resident is drawn over the building, inside the same image clip.
			if (house != null && (house.crew_ is game.Monster))
			{
				house.crew_.Draw(g, TYPE_BUILD_WHARF_BLOCK, TYPE_SUGOROKU_ITEM, 0, 3, loopCounter_ % apdat_.resEnemy_.seb[3].GetMaxFrame());
			}
			
			g.ClearClip();
			if (build.IsLvup())
			{
				ext.util.Lib.DrawMater(g, apdat_.resCom_, TYPE_PRIZON_CREW_LIST, 23, TYPE_SUGOROKU_ITEM, build.GetNextExpRatio(), (int[]) null);
				if (build.IsLvMax())
				{
					apdat_.resCom_.DrawSeb(g, 35, 70, 10);
				}
			}
			
			// The balloon appears only when parentChip_ exists and its noRoad_ is 0. Its last
			// argument cycles through three values every 12 ticks: loopCounter_ 30 gives 30/12 % 3
			// = 2.
			if (shipInBuild_.parentChip_ != null && shipInBuild_.parentChip_.noRoad_ == 0)
			{
				data.Balloon.DrawFukidashi(g, TYPE_WHARF_SMITH, TYPE_BUILD_WHARF_BLOCK, TYPE_VISIT_CITY_EVENT + loopCounter_ / 12 % 3);
			}
			
			apdat_.DrawSubBox(g, TYPE_WHARF_SMITH_2, 20, 134, TYPE_USE_DRUG_ITEM);
			
			// Type 4 buildings list nearby knowledge icons, centred on x 150 and spaced 17 pixels
			// apart. Three icons start at 150 - 51/2 = 125 and are drawn at 125, 142 and 159.
			if (shipInBuild_.parentChip_ != null && shipInBuild_.GetModel().type_ == 4)
			{
				game.map.ShipInMap map = ((game.map.ShipInMap) apdat_.player_.GetCurrentMap());
				java.util.Vector list = map.GetKnowList(build, shipInBuild_.parentChip_);
				if (0 < list.Size())
				{
					int startX_Renamed = 150 - list.Size() * 17 / 2;
					for (int i = 0; i < list.Size(); i++)
					{
						main.AppData.DrawKnowIcon(g, ((int[]) list.ElementAt(i))[0], startX_Renamed, TYPE_QUEST_CLEAR);
						startX_Renamed += 17;
					}
					data.Balloon.DrawFukidashi(g, TYPE_WHARF_BUILD_END, 150, TYPE_BUILD_INFO);
				}
				else
				{
					g.SetColor(255, 255, 255);
					g.DrawString(bririlin.unity.util.Language.TranslateText("周囲に知識を得る", true), 150, 27, 2);
					g.DrawString(bririlin.unity.util.Language.TranslateText("施設がありません", true), 150, 43, 2);
				}
				// The names of the works for which CheckWork(work, false) is true are joined with
				// "/". Element [2] of each entry is the name. When no work matches, an empty
				// string is drawn.
				if (house != null && (house.crew_ is game.Character))
				{
					g.SetColor(255, 255, 255);
					ext.util.Lib.DrawBrokenLine(g, TYPE_PICTURE_BOOK, TYPE_OPEN_LAND_AREA, TYPE_FINAL_EVO_EXE, 4);
					java.util.Vector<string> list2 = new java.util.Vector<string>();
					for (int i = 0; i < game.Human.CREW_WORK_LIST.Length; i++)
					{
						object[] workArray = game.Human.CREW_WORK_LIST[i];
						int work = ((java.lang.JInteger) workArray[1]).IntValue();
						string name = (string) workArray[2];
						if (house.CheckWork(work, false))
						{
							list2.Add(name);
						}
					}
					string work_str = string.Empty;
					int i2;
					for (i2 = 0; i2 < list2.Size(); i2++)
					{
						work_str += list2.ElementAt(i2);
						if (i2 + 1 < list2.Size())
						{
							work_str += "/";
						}
					}
					g.SetColor(255, 255, 255);
					g.DrawString(work_str, 150, 65, 2);
				}
			}
			else
			{
				g.SetColor(144, 201, 255);
				g.DrawString(bririlin.unity.util.Language.TranslateText("利用すると獲得", true), 110, 28);
			}
			int addY = TYPE_MEDAL_SHOP;
			// Two rows 18 pixels apart: row 0 shows knowledge and row 1 shows harvest. A null
			// value leaves its row blank, but addY still advances.
			for (int i = 0; i < 2; i++)
			{
				if (i == 0 && shipInBuild_.GetKnowValue() != null)
				{
					int[] ary = shipInBuild_.GetKnowValue();
					int kind = ary[0];
					int nowKnow = ary[1];
					int addKnow = ary[2];
					
					// A positive gain shifts the row left (by -20, or -24 for the number) to make
					// room for the gain. A gain of 0 or less uses -4.
					int addXPos = (0 >= addKnow?- 4:- 20);
					
					g.SetColor(255, 255, 255);
					g.DrawString(LF("10,+2,+1"), data.ShipInChipModel.GET_LIST[0], TYPE_AUTO_SAVE + addXPos + 4 + 30, addY + 1, 4);
					
					int addXPos_ = (0 >= addKnow?- 4:- 20);
					main.AppData.DrawKnowIcon(g, kind, TYPE_AGREE_TO_HIGH_SCORE + addXPos_, addY);
					int strWidth = g.GetFont(null).StringWidth(main.AppData.KNOW_STR_LIST[kind]);
					g.DrawString(LF("10,,+1"), main.AppData.KNOW_STR_LIST[kind], 148 + addXPos_, addY + 2);
					
					int numWidth = ext.util.Lib.GetNumWidth(nowKnow);
					int addXPos__ = (0 >= addKnow?- 4:- 24);
					apdat_.DrawNumImage(g, 30, nowKnow, 150 + strWidth + 2 + addXPos__, addY + 3);
					if (0 < addKnow)
					{
						// The gain is placed after the current number, which counts as
						// GetNumWidth(nowKnow) * 8 pixels wide, behind a separator image.
						int x = 150 + strWidth + 2 + addXPos__ + numWidth * 8;
						int y = addY + 2 + 1;
						apdat_.resCom_.DrawSeb(g, x, y + 1, 31, 14);
						apdat_.DrawNumImage(g, 31, addKnow, x + 8, y);
					}
				}
				else if (i == 1 && shipInBuild_.GetHarvestValue() != null)
				{
					int[] ary = shipInBuild_.GetHarvestValue();
					int nowValue = ary[0];
					int addValue = ary[2];
					
					// Only elements 0 and 2 are read. A positive gain moves the whole row 12
					// pixels left.
					int addX = (0 >= addValue?0:- 12);
					g.SetColor(255, 255, 255);
					g.DrawString(LF("10,+4,+1"), data.ShipInChipModel.GET_LIST[1], TYPE_AUTO_SAVE + addX, addY + 1);
					
					apdat_.resCom_.DrawSeb(g, 144 + addX, addY, TYPE_VISIT_CITY_EVENT, 0);
					apdat_.resCom_.DrawSeb(g, 162 + addX, addY + 2 + 1, 30, 13);
					apdat_.DrawNumImage(g, 30, nowValue, 173 + addX, addY + 3);
					if (0 < addValue)
					{
						int x = 173 + addX + ext.util.Lib.GetNumWidth(nowValue) * 8 + 2;
						int y = addY + 3;
						apdat_.resCom_.DrawSeb(g, x, y + 1, 31, 14);
						apdat_.DrawNumImage(g, 31, addValue, x + 10, y);
					}
				}
				addY += 18;
			}
			
			// The lower box is 67 pixels tall, or 85 when an EX effect is present.
			apdat_.DrawSubBox(g, 11, TYPE_ALL_SIGNAL, 206, 67 + (isEX?18:0));
			
			g.SetColor(255, 255, 255);
			
			// Shops show five 16-pixel slots filled in order from shopGoods_. Slots beyond the
			// goods count stay empty, and goods after the fifth are not drawn.
			if (build.IsShop())
			{
				g.SetColor(255, 255, 255);
				g.DrawString(bririlin.unity.util.Language.TranslateText("商品", true), 51, 96);
				for (int i = 0; i < 5; i++)
				{
					g.SetColor(138, 185, 254);
					g.DrawRect(TYPE_GET_OLD_CREW + i * 16, 91, 15, 15);
					g.SetColor(77, TYPE_WHARF_SHOP_SELECT, TYPE_BUILD_INFO);
					g.FillRect(TYPE_GET_OLD_CREW + i * 16 + 1, 92, 14, 14);
					if (i < shipInBuild_.shopGoods_.Size())
					{
						int[] ary = shipInBuild_.shopGoods_.ElementAt(i);
						apdat_.DrawShopGoods(g, TYPE_GET_OLD_CREW + i * 16, TYPE_NET_BATTLE, ary[0]);
					}
				}
				// exAddParam_[11] is shown as an extra cost only when it is positive.
				int costForCivil = shipInBuild_.exAddParam_[11];
				if (0 < costForCivil)
				{
					int x = 196;
					int y = TYPE_NET_RANK_UP;
					apdat_.resCom_.DrawSeb(g, x, y + 1, 31, 14);
					apdat_.DrawNumImage(g, 31, costForCivil, x + 9, y);
					apdat_.resCom_.DrawSeb(g, x + 10 + ext.util.Lib.GetNumWidth(costForCivil) * 8, y, 31, 10);
				}
			}
			else if (0 < build.GetUseCost())
			{
				// costType_ 0 draws an icon, a counter label and a number, and costType_ 1 draws a
				// comma-formatted number. Any other cost type draws only the usage label.
				if ((int) build.costType_ == 0)
				{
					apdat_.resCom_.DrawSeb(g, 32, 93, TYPE_VISIT_CITY_EVENT, 0);
					g.DrawString(bririlin.unity.util.Language.TranslateText("個", true), 186, 96);
					apdat_.DrawNumImage(g, 30, build.GetUseCost(), 184, TYPE_PICTURE_BOOK_DETAIL, 0, 4);
				}
				else if ((int) build.costType_ == 1)
				{
					apdat_.resCom_.DrawSeb(g, 31, 95, TYPE_OPEN_LAND_AREA);
					ext.util.Lib.DrawCommaNum(g, build.GetUseCost(), 196, 95 + 2, 4, (sbyte) 1, (sbyte) 0);
				}
				g.DrawString(bririlin.unity.util.Language.TranslateText("利用", true), 50, 96);
			}
			
			// The parameter gauge appears for buildings that can level up and for types 4 and 11.
			if (build.IsLvup() || build.type_ == 4 || build.type_ == 11)
			{
				data.ShipInChipModel.DrawParamIcon(g, (int) build.paramType_, 30 + 3, TYPE_FINAL_EVO_EXE);
				g.SetColor(255, 255, 255);
				g.DrawString(data.ShipInChipModel.PARAM_LIST[(int) build.paramType_], 48 + 3, 114);
				int value_Renamed = shipInBuild_.GetParamValue(true);
				// Gauge icon j is lit when the value exceeds j * TYPE_MEDAL_HISTORY. A value just
				// above two steps lights three of the five icons.
				for (int j = 0; j < 5; j++)
				{
					int n = value_Renamed - j * TYPE_MEDAL_HISTORY;
					data.ShipInChipModel.DrawParamGaugeIcon(g, (int) build.paramType_, TYPE_UPDATE_INFO + j * 11 - 3 + - 3, TYPE_FINAL_EVO_EXE, (0 < n));
				}
				apdat_.DrawNumImage(g, 30, value_Renamed, 192 + 3, TYPE_GET_OLD_CREW, 0, 4);
			}
			data.ShipInChipModel.DrawParamIcon(g, 4, 30 + 3, TYPE_MIGRATION_STATE);
			g.SetColor(255, 255, 255);
			g.DrawString(bririlin.unity.util.Language.TranslateText("周辺効果", true), 48 + 3, 129 + 3);
			// Each area effect gives an icon kind in [0] and a number in [1], with entries spaced
			// TYPE_OPEN_QUEST apart.
			for (int j = 0; j < shipInBuild_.GetAreaEffectLength(); j++)
			{
				int[] value2 = shipInBuild_.GetAreaEffect(j);
				data.ShipInChipModel.DrawParamIcon(g, value2[0], TYPE_QUEST_BATTLE + j * TYPE_OPEN_QUEST + - 3, TYPE_MIGRATION_STATE);
				apdat_.resCom_.DrawSeb(g, TYPE_MIGRATION_STATE + j * TYPE_OPEN_QUEST + - 3, 134, 30, 14);
				apdat_.DrawNumImage(g, 27, value2[1], 139 + j * TYPE_OPEN_QUEST + - 3, TYPE_AGREE_TO_HIGH_SCORE);
			}
			
			if (isEX)
			{
				int tempY = 148 + 4;
				g.SetColor(255, 255, 255);
				g.DrawString2(LF("10,,+1"), shipInBuild_.GetExEffectExplain(), 114, tempY, 2);
			}
			
			g.SetColor(255, 255, 255);
			// The bottom row depends on the resident. A Monster gets a hint, with AddTouch
			// registered only in step 0. A Character gets two commands highlighted by focus_,
			// matching the toggle in ProBuildInfo. With no resident, the building's explanation is
			// shown.
			if (house != null)
			{
				if (house.crew_ is game.Monster)
				{
					g.DrawString(bririlin.unity.util.Language.TranslateText("タッチで追跡します", true), 114, basePosY - 20, 2);
					if (isStep0)
					{
						surface.GameView.AddTouch(4);
					}
				}
				else if (house.crew_ is game.Character)
				{
					FillCommandArea(g, focus_ == 0, 19, basePosY - 20 - 4, TYPE_SOFUKO_SHOP, 18, Drug(1441792, (sbyte) 0));
					DrawCommandString(g, focus_ == 0, bririlin.unity.util.Language.TranslateText("追跡", true), TYPE_GOOD_BYE, basePosY - 20 - 1, 2, main.AppData.COLOR_FONT_BLACK);
					FillCommandArea(g, focus_ == 1, TYPE_NEW_GAME_THREAD, basePosY - 20 - 4, TYPE_SOFUKO_SHOP, 18, Drug(1441793, (sbyte) 0));
					DrawCommandString(g, focus_ == 1, bririlin.unity.util.Language.TranslateText("施設相性", true), 167, basePosY - 20 - 1, 2, main.AppData.COLOR_FONT_BLACK);
				}
			}
			else
			{
				g.DrawString(build.explain_, 114, basePosY - 20, 2);
			}
			
			// Step 1 overlays the work checklist, with value1_ as the highlighted row.
			if (processStep_ == 1)
			{
				DrawSubCommandCheckBox(g, bririlin.unity.util.Language.TranslateText("行動選択", true), house, (System.Int32) value1_, 917504);
			}
		}
		
		/// <summary>
		/// The clear forms differ by mode_: 4 is a friend battle with the name in text_, 3 is a net
		/// battle, 0 is a quest, 1 is a survey and 2 is a pirate clear.
		/// </summary>
		public static SubForm CreateFriendBattleClear(string name)
		{
			SubForm form = new SubForm(TYPE_QUEST_CLEAR);
			form.mode_ = 4;
			form.text_ = name;
			return form;
		}
		
		public static SubForm CreateNetBattleClear()
		{
			SubForm form = new SubForm(TYPE_QUEST_CLEAR);
			form.mode_ = 3;
			return form;
		}
		
		public static SubForm CreateQuestClear(data.CourseData data)
		{
			SubForm form = new SubForm(TYPE_QUEST_CLEAR);
			form.courceData_ = data;
			form.mode_ = 0;
			// value4_ is computed only when the stored score is zero, so an earlier score leaves
			// value4_ unset here.
			if (data.questScore_.Get() == 0)
			{
				form.value4_ = (XInt) form.CalClearPoint(false);
			}
			return form;
		}
		
		public static SubForm CreateSurveyClear(data.LandArea data)
		{
			SubForm form = new SubForm(TYPE_QUEST_CLEAR);
			form.landArea_ = data;
			form.mode_ = 1;
			if (data.questScore_.Get() == 0)
			{
				form.value4_ = (XInt) form.CalClearPoint(true);
			}
			return form;
		}
		
		public static SubForm CreatePirateClear(data.ShipData ship)
		{
			SubForm form = new SubForm(TYPE_QUEST_CLEAR);
			form.shipData_ = ship;
			form.mode_ = 2;
			return form;
		}
		
		/// <summary>
		/// Adds GetHPRatio for every member of the quest force and raises the result to at least 1.
		/// Members at 40 and 60 give 100, and an empty force gives 1.
		/// </summary>
		private int CalClearPoint(bool isSurvey)
		{
			int total = 0;
			java.util.Vector force = apdat_.player_.GetQuestForce(isSurvey, true);
			for (int i = 0; i < force.Size(); i++)
			{
				game.Human human = (game.Human) force.ElementAt(i);
				total += human.crew_.GetHPRatio();
			}
			if (total <= 0)
			{
				total = 1;
			}
			return total;
		}
	}
}
