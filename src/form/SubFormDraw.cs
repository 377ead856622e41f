/*
 * Draws and runs several SubForm modes: the wharf destination selection box, a server-time wait
 * screen, a crew departure walk-off, picking a new crew member at the bar, and the reveal of a
 * hidden wharf area. Each mode has a static factory that sets the mode number and seeds
 * value1_–value3_, an Init method, a per-frame Pro method and a Draw method. Pro methods are state
 * machines keyed on processStep_ that return true to stay open or return the result of Pop. They
 * share the scratch fields ary1_, frame_, value1_–value4_, select_ and focus_ with the matching
 * Draw method, and most of them redraw the forms underneath through formMan_.DrawAllForms.
 */
using System;

using ext.util;

using java.lang;
using java.util;

using bririlin.unity;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.graph;

using game;
using data;

using surface;

namespace form
{
	// サブフォーム
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// 倉庫メニューの枠を描く
		/// </summary>
		private void DrawWharfDestSelectBox(Graphics g, WharfArea area, int x, int y, bool select, int index, bool addTouch)
		{
			// Index 0 of wharfDestColor is used when the box is selected and index 1 otherwise;
			// each entry holds three colours: outer frame, title frame and title fill. The box is
			// 79 by 75 with a 20-pixel title band.
			int[] color = wharfDestColor[select ? 0 : 1];
			g.SetColor(color[0]);
			g.DrawRect(x, y, 79, 75);
			g.SetColor(color[1]);
			g.DrawRect(x, y, 79, 20);
			g.SetColor(color[2]);
			g.FillRect(x + 1, y + 1, 79 - 1 - 1, 20 - 1 - 1);

			int textX = x + 2;
			int textY = y + 4;
			int textW = TYPE_EGG_HATCHIN_EVENT;
			int textH = 14;
			g.SetColor(255, 255, 255);
			// Japanese names are drawn as one plain string; other languages go through TextLayout,
			// which fits the name into a textW by textH area.
			if (MyFormBase.Jp())
			{
				g.DrawString(area.GetBlock().name_, x + TYPE_BUILD_INFO, y + 5, 2);
			}
			else
			{
				TextLayout.Draw(g, area.GetBlock().name_, textX, textY, textW, textH, Graphics.GetColorOfRGB(255, 255, 255), 0, TYPE_PRIZE_TERM_LIST);
			}

			g.SetColor(TYPE_GET_OLD_CREW, 196, 255);
			g.FillRect(x + 1, y + 21, 79 - 1, 75 - 21);
			// The clip covers the body below the title, so the block picture and the build overlay
			// cannot spill over the frame; the PopClip further down must stay paired with it.
			g.ClipRect(x + 1, y + 20 + 1, 79 - 1, 75 - 21, true);
			area.DrawBlock(g, x + TYPE_BUILD_INFO - 30, y + 30);

			// 種類による判定
			WharfBlock block = area.GetBlock();
			// type 0 and type 1 with a shopType select which weekly bonus applies to this block;
			// the numbers passed to CheckWeeklyBonus pick the bonus, and the ISForShenHe build
			// flag turns the engineer bonus off.
			int type = block.type_;
			int shopType = block.shopType_;
			bool isCook = apdat_.player_.CheckWeeklyBonus(7);
			bool isBarmaid = apdat_.player_.CheckWeeklyBonus(9);
			bool isEngineer = apdat_.player_.CheckWeeklyBonus(16);
			if (GameDefines.ISForShenHe)
			{
				isEngineer = false;
			}
			bool isCooper = apdat_.player_.CheckWeeklyBonus(15);
			bool isSewingStaff = apdat_.player_.CheckWeeklyBonus(17);
			bool isPharmacist = apdat_.player_.CheckWeeklyBonus(19);
			bool bonusCook = type == 0 && isCook;
			bool bonusWine = type == 1 && shopType == 8 && isBarmaid;
			bool bonusEngineer = isEngineer && type == 1 && shopType == 10;
			bool bonusWoodCooper = isCooper && type == 1 && shopType == 7;
			bool bonusSale = apdat_.player_.CheckWeeklyBonus(10) && block.IsSaleShop();
			bool bonusPharmacist = isPharmacist && type == 1 && shopType == 0;
			bool bonusCraftSewingStaff = isSewingStaff && type == 1 && shopType == 12;

			// 商会情報・ボーナス情報
			int shopInfo = area.DrawShopInfo(g, 0, 0, true, true) ? -12 : 0;
			// shopInfo comes from DrawShopInfo called at 0,0 with its last flag set; when that
			// returns true the badge is lifted 12 pixels. Badge choice is by priority: wine first,
			// then the shared sprite for cook, engineer, sale, sewing and pharmacist, then cooper,
			// so a block matching several flags shows only the first.
			if (bonusWine)
			{
				apdat_.resGame_.DrawSeb(g, x + TYPE_BUILD_INFO, y + TYPE_EGG_HATCHIN_EVENT - 18 + shopInfo, TYPE_PIRATE_SHIP);
			}
			else if (bonusCook || bonusEngineer || bonusSale || bonusCraftSewingStaff || bonusPharmacist)
			{
				apdat_.resGame_.DrawSeb(g, x + TYPE_BUILD_INFO, y + TYPE_EGG_HATCHIN_EVENT - 18 + shopInfo, TYPE_SURVEY_CLEAR);
			}
			else if (bonusWoodCooper)
			{
				apdat_.resGame_.DrawSeb(g, x + TYPE_BUILD_INFO, y + TYPE_EGG_HATCHIN_EVENT - 18 + shopInfo, TYPE_SOFUKO_SHOP);
			}
			area.DrawShopInfo(g, x + TYPE_BUILD_INFO, y + TYPE_EGG_HATCHIN_EVENT - 18 + 6, true, false);

			// 納品物の数
			area.DrawQuestNum(g, x + 3, y + TYPE_DEBUG);

			// 建設中
			if (area.isBuild_ == 0)
			{
				// Drawn only while isBuild_ is 0, and still inside the body clip: a divider line,
				// a white strip, the bold label and the remaining build time.
				g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
				g.FillRect(x + 1, y + TYPE_RANK_UP, 79 - 1 - 1, 1);
				g.SetColor(255, 255, 255);
				g.FillRect(x + 1, y + TYPE_OPEN_LAND_AREA, 79 - 1 - 1, 15);

				g.SetColor(255, 255, 255);
				g.DrawStringBold(LF("10,,+1"), LT("建築中"), x + 4 - 2, y + TYPE_SET_SKILL, Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA));
				area.DrawBuildTime(g, x + TYPE_WHARF_BUILD_END, y + TYPE_USE_DRUG_ITEM);
			}
			g.PopClip();

			// A new_ value of 0 draws a marker at the top-left corner, outside the clip.
			if (area.new_ == 0)
			{
				apdat_.resCom_.DrawSeb(g, x, y, 13);
			}

			// タッチ
			if (addTouch)
			{
				// ClipArea trims the touch rectangle to the current clip; a null result means
				// nothing is visible, so no touch is registered.
				int[] area_ = Lib.ClipArea(g, x, y, TYPE_JOB_MASTER, TYPE_EGG_HATCHIN_EVENT);
				if (area_ != null)
				{
					// The index is ORed with 131072 (bit 17), so the click handler can take the
					// box index from the low bits as long as index stays below 131072.
					AddTouchSlipClick(g, area_[0], area_[1], area_[2], area_[3], 131072 | index);
				}
			}
		}

		//************************************************************

		private void InitGetServerTime()
		{
		}
		/// <summary>
		/// Step 0 starts a JThread that runs this form and moves to step 1. From then on each frame
		/// keeps the forms underneath visible and waits until th_ becomes null; networkInfo_ then
		/// decides between a plain Pop and an error dialog followed by Pop.
		/// </summary>
		private bool ProGetServerTime()
		{
			if (processStep_ == 0)
			{
				processStep_ = 1;
				th_ = new JThread(this);
				th_.Start();
			}
			else
			{
				// 前のフォームを表示しておく
				formMan_.DrawAllForms();
				// The modulo wraps frame_ back to 0 when it would reach int.MaxValue, so the
				// counter never goes negative.
				frame_ = (frame_ + 1) % int.MaxValue;
				if (th_ == null)
				{
					if (networkInfo_)
					{
						return Pop();
					}
					else
					{
						Push(MakeDialog(Language.TranslateText("通信に失敗しました", true)));
						return Pop();
					}
				}
			}
			return true;
		}

		private void DrawGetServerTime(Graphics g)
		{
			DrawConnect(g, Language.TranslateText("時刻取得中", true), frame_);
		}

		/// <summary>
		/// Dims the whole game view, then draws a 240-wide panel with the message and an animated
		/// sprite in centred coordinates.
		/// </summary>
		private void DrawConnect(Graphics g, string text, int frame)
		{
			Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			Lib.SetCenterOrigin(g);
			g.SetColor(TYPE_JOB_CHANGE, 159, 255);
			g.FillRect(0, 86, 240, 68);
			g.SetColor(TYPE_AUTO_SAVE, 175, 255);
			g.FillRect(0, 86 + 2, 240, 63);
			g.SetColor(0, TYPE_USE_DRUG_ITEM, TYPE_USE_DRUG_ITEM);
			g.DrawString(text, 120, 86 + 6, 2);
			apdat_.resGame_.DrawSeb(g, 120, 135, 23, 3);
			string dotText = string.Empty;
			// Shows frame / 4 % 4 dots, so the count goes 0 to 3 and changes every 4 frames; for
			// example frame 13 gives 13 / 4 = 3 dots and frame 16 gives 4 % 4 = 0 dots.
			for (int di = frame / 4 % 4, dtmp = 0; dtmp < di; dtmp++)
			{
				dotText += "・";
			}
			g.SetColor(0, TYPE_USE_DRUG_ITEM, TYPE_MOVIE_STAMINA);
			g.DrawString(dotText, 120 - 15, 140);
		}

		//************************************************************

		public static SubForm CreateDepartureEvent(string text)
		{
			// Mode 23; text_ is the caption shown by DrawDepartureEvent.
			SubForm form = new SubForm(23);
			form.text_ = text;
			return form;
		}

		/// <summary>
		/// Each entry in ary1_ pairs a Human with {x, y, delay}. Every member starts at x 240, and
		/// member di waits 15 * di frames, so members leave one after another.
		/// </summary>
		private void InitDepartureEvent()
		{
			ary1_ = new Vector();
			Vector members = apdat_.player_.GetSearceForce(false);
			for (int di = 0; di < members.Size(); di++)
			{
				Human human = (Human)members.ElementAt(di);
				ary1_.AddElement(new object[] { human, new int[] { 240, TYPE_NEW_GAME_THREAD, 15 * di } });
			}

			SetEvent(4);
		}
		/// <summary>
		/// In step 0 a pulse of the action key advances the walk four steps in one frame and also
		/// ends the event. Otherwise, after more than 10 frames (counted in value1_), soft label 3
		/// ends it. Step 1 pops the form and returns AutoSave's result.
		/// </summary>
		private bool ProDepartureEvent()
		{
			formMan_.DrawAllForms();

			if (processStep_ == 0)
			{
				bool skip = canvas_.CheckKeyPulse(Def.KY_ACTION);
				int times = skip ? 4 : 1;
				bool comp = true;
				value1_++;
				for (int ti = 0; ti < times; ti++)
				{
					for (int di = 0; di < ary1_.Size(); di++)
					{
						object[] data = (object[])ary1_.ElementAt(di);
						Human human = (Human)data[0];
						int[] pos = (int[])data[1];
						// A positive delay only counts down; once it reaches 0 the member moves 3
						// pixels left each step.
						pos[2]--;
						if (0 < pos[2])
						{
							continue;
						}
						pos[2] = 0;
						pos[0] -= 3;
						if (0 < pos[0])
						{
							comp = false;
						}

						// y is fixed at TYPE_NEW_GAME_THREAD while x is 225 or more and at 152
						// below 198. In the 27-pixel band between, it is 152 minus a term scaled
						// by GetRatio of x - 198, which joins the two heights.
						if (225 <= pos[0])
						{
							pos[1] = TYPE_NEW_GAME_THREAD;
						}
						else if (198 <= pos[0] && pos[0] < 225)
						{
							pos[1] = 152 - Lib.GetRatio(pos[0] - 198, 27) * 28 / TYPE_MEDAL_HISTORY;
						}
						else
						{
							pos[1] = 152;
						}
					}
				}

				if (10 < (int)value1_ || skip)
				{
					if (skip || apdat_.IsPushSoftLabel(3))
					{
						processStep_ = 1;
					}
				}
			}
			else if (processStep_ == 1)
			{
				Pop();
				return apdat_.AutoSave();
			}
			return true;
		}

		/// <summary>
		/// The delay in pos[2] is also decremented here, so it counts down in both the draw and the
		/// process pass. Members whose delay is still positive or whose x is below 0 are not drawn.
		/// </summary>
		private void DrawDepartureEvent(Graphics g)
		{
			Lib.SetCenterOrigin(g);
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 214, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(LT("", text_), 120, 46, 2);
			resEvent_.DrawSeb(g, 0, 83, 0);
			for (int di = 0; di < ary1_.Size(); di++)
			{
				object[] data = (object[])ary1_.ElementAt(di);
				Crew man = ((Human)data[0]).crew_;
				int[] pos = (int[])data[1];
				pos[2]--;
				if (0 < pos[2] || pos[0] < 0)
				{
					continue;
				}
				// The animation frame comes from a different sheet for each crew type: resBody_
				// sheet 6 for type 0 and resEnemy_ sheet 3 for type 1. Other types are not drawn.
				if (man.type_ == 0)
				{
					man.Draw(g, pos[0], pos[1], 0, 6, loopCounter_ % apdat_.resBody_.seb[6].GetMaxFrame());
				}
				else if (man.type_ == 1)
				{
					man.Draw(g, pos[0], pos[1], 0, 3, loopCounter_ % apdat_.resEnemy_.seb[3].GetMaxFrame());
				}
			}

			surface.GameView.AddTouch(4);
		}

		//************************************************************

		public static SubForm CreateBarSelectNewCrew(int rank, int cost)
		{
			// Mode 24. value2_ is the job rank that filters candidates, value3_ is the cost taken
			// on confirm, and value1_ is reused later as a frame counter.
			SubForm form = new SubForm(24);
			form.value1_ = rank;
			form.value2_ = rank;
			form.value3_ = cost;
			return form;
		}

		/// <summary>
		/// sampleHuman_ is only a holder whose crew_ is swapped in to draw the selected candidate's
		/// stats; value4_ is the number of shuffles left.
		/// </summary>
		private void InitBarSelectNewCrew()
		{
			SuffleBarChar();
			SetEvent(1);

			sampleHuman_ = new Human();
			value4_ = 3;
		}
		/// <summary>
		/// Collects every JobRank whose rank_ equals value2_ and draws three of them at random with
		/// replacement, so the same job can appear more than once. Each entry is {Character, {x, y,
		/// offsetX, offsetY, effectFrame}}, where effectFrame -1 means no effect. HP and SP start
		/// at their full values, and the middle candidate starts selected.
		/// </summary>
		private void SuffleBarChar()
		{
			Vector ranks = new Vector();
			for (int ri = 0; ri < apdat_.jobRankList_.Length; ri++)
			{
				JobRank jobRank = apdat_.jobRankList_[ri];
				if (jobRank.rank_ != (int)value2_)
				{
					continue;
				}
				ranks.AddElement(jobRank);
			}

			ary1_ = new Vector();
			for (int ci = 0; ci < 3; ci++)
			{
				JobRank jobRank = (JobRank)ranks.ElementAt(Lib.Random(ranks.Size()));
				int x = TYPE_OPEN_LAND_AREA + ci * TYPE_OPEN_LAND_AREA;
				Character crew = new Character(jobRank.Create(), 1);
				Character.ExJobMaster(crew, jobRank.jobRankGroup_, jobRank.jobMasterNum_);
				crew.battleHP_ = crew.GetParam(0);
				crew.battleSP_ = crew.GetParam(1);
				ary1_.AddElement(new object[] { crew, new int[] { x, 152, 0, 0, -1 } });
			}
			select_ = 1;
		}
		private bool ProBarSelectNewCrew()
		{
			formMan_.DrawAllForms();
			SetSoftLabel(0, 0);

			// Step 0 plays the window-open animation. Crew capacity and cost are checked again on
			// every pass, including after a shuffle, before anything can be picked.
			if (processStep_ == 0)
			{
				if (!apdat_.player_.IsCrewAddCheck())
				{
					Pop();
					return Push(MakeDialog(Language.TranslateText("これ以上船員を増やせません", true)));
				}
				// 残のチェック(コンテンツずれるので)
				if (apdat_.player_.GetResearchPoint(1) < (int)value3_)
				{
					Pop();
					return Push(Player.CreateLowCostDialog(2, (int)value3_));
				}
				// frame_ steps through window sheet 23; wrapping to 0 or any action or left/right
				// pulse pins it to the last frame and opens selection.
				frame_ = (frame_ + 1) % apdat_.resWindow_.seb[23].GetMaxFrame();
				if (frame_ == 0 || canvas_.CheckKeyPulse(Def.KY_ACTION) || canvas_.CheckKeyPulse(Def.KY_LEFT) || canvas_.CheckKeyPulse(Def.KY_RIGHT))
				{
					frame_ = apdat_.resWindow_.seb[23].GetMaxFrame() - 1;
					processStep_ = 1;
				}
			}
			else if (processStep_ == 1)
			{
				// Step 1: left and right wrap around the candidates, for example select_ 0 minus 1
				// gives (0 - 1 + 3) % 3 = 2.
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
				{
					select_ = (select_ - 1 + ary1_.Size()) % ary1_.Size();
				}
				if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
				{
					select_ = (select_ + 1 + ary1_.Size()) % ary1_.Size();
				}
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					for (int ci = 0; ci < ary1_.Size(); ci++)
					{
						object[] cache = (object[])ary1_.ElementAt(ci);
						int[] pos = (int[])cache[1];
						pos[2] = 0;
						pos[3] = 0;
						// Unchosen candidates start the vanish effect at frame 0; the chosen one
						// keeps -1 so no effect is drawn on it.
						pos[4] = select_ != ci ? 0 : -1;
					}
					apdat_.PlaySe(32);
					processStep_ = 2;
					Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("getHuman1");
				}
				// 回す
				else if (canvas_.CheckKeyPulse(2) && 0 < (int)value4_)
				{
					// Shuffling spends one of value4_ and goes to step 5, which plays the window
					// animation backwards before rerolling.
					value4_--;
					processStep_ = 5;
					Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("getnext");
				}
			}
			else if (processStep_ == 5)
			{
				// When frame_ drops below 0, the candidates are rerolled and step 0 replays the
				// opening.
				frame_--;
				if (frame_ < 0)
				{
					frame_ = 0;
					SuffleBarChar();
					processStep_ = 0;
				}
			}
			else if (processStep_ == 2)
			{
				// Step 2: each unchosen candidate rises 100 pixels, eased over the effect's frame
				// count; the step ends once all of them reach maxFrame.
				int maxFrame = apdat_.resEffect_.seb[0].GetMaxFrame();
				bool comp = true;
				for (int fi = 0; fi < ary1_.Size(); fi++)
				{
					if (select_ == fi)
					{
						continue;
					}
					object[] cache = (object[])ary1_.ElementAt(fi);
					int[] pos = (int[])cache[1];
					if (pos[4] < maxFrame)
					{
						pos[3] = Graph.Easing(0, -100, maxFrame, pos[4], TYPE_MEDAL_HISTORY);
						pos[4]++;
						comp = false;
					}
				}
				if (comp)
				{
					value1_ = 0;
					processStep_ = 3;
				}
			}
			else if (processStep_ == 3)
			{
				// Step 3 slides the chosen candidate until its drawn x, pos[0] + pos[2],
				// approaches TYPE_BATTLE_OPTION, while frame_ runs the window animation backwards.
				// It lasts the window's frame count minus 7 frames.
				int maxFrame = apdat_.resWindow_.seb[23].GetMaxFrame() - 7;
				frame_--;
				value1_++;
				if ((int)value1_ <= maxFrame)
				{
					object[] cache = (object[])ary1_.ElementAt(select_);
					int[] pos = (int[])cache[1];
					pos[2] = Graph.Easing(pos[2], TYPE_BATTLE_OPTION - pos[0], maxFrame, (int)value1_, TYPE_JOB_MASTER);
				}
				else
				{
					focus_ = 0;
					frame_ = maxFrame;
					value1_ = maxFrame;
					processStep_ = 4;
				}
			}
			else if (processStep_ == 4)
			{
				// Step 4: left or right toggles focus_ between 0 (decide) and 1 (back).
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT) || canvas_.CheckKeyRepeat(Def.KY_RIGHT))
				{
					focus_ = (focus_ + 1) % 2;
				}
				bool cancel = false;
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					if (focus_ == 0)
					{
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("callfinish");
						// The cost is taken here, only on confirm, and then this form is replaced
						// by the new-friend form for the chosen Character.
						apdat_.player_.AddResearchPoint(0, 1, -(int)value3_);
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData("0", value3_ + "", apdat_.GetMedal() + "", "subNewCREW", "2");
						Pop();
						Character crew = (Character)((object[])ary1_.ElementAt(select_))[0];
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCharacterData(crew.jobID_, crew.modelID_, Assets.MonkeyScript.MonkeyGameLog.CharacterDoType.get, Assets.MonkeyScript.MonkeyGameLog.CharacterGetType.bar, "SELECT_NEW_CREW_DECIDE", apdat_.humans_[0].Size(), apdat_.GetHumanSizeByZhiye(crew.jobID_));
						return Push(CreateDecideNewFriend(crew));
					}
					else
					{
						cancel = true;
					}
				}
				// 戻る
				if (cancel)
				{
					// Back clears offsets and effects and returns to step 1 with the same three
					// candidates; no shuffle is spent.
					for (int ci = 0; ci < ary1_.Size(); ci++)
					{
						object[] cache = (object[])ary1_.ElementAt(ci);
						int[] pos = (int[])cache[1];
						pos[2] = 0;
						pos[3] = 0;
						pos[4] = -1;
					}
					frame_ = apdat_.resWindow_.seb[23].GetMaxFrame() - 1;
					processStep_ = 1;
					return true;
				}
			}
			return true;
		}

		private void DrawBarSelectNewCrew(Graphics g)
		{
			Lib.SetCenterOrigin(g);
			// The whole panel is shifted up by 48 pixels (20 + 20 + 8) from the centred origin.
			g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 20 - 20 - 8);
			apdat_.DrawSubBox(g, 13, TYPE_OPEN_LAND_MAP, 213, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(Language.TranslateText("新しい仲間", true), 120, 62, 2);
			resEvent_.DrawSeb(g, 0, 83, 0);
			// 背景
			g.SetClip(0, 84, 240, 78);
			for (int bi = 0; bi < ary1_.Size(); bi++)
			{
				object[] cache = (object[])ary1_.ElementAt(bi);
				Character man = (Character)cache[0];
				int[] pos = (int[])cache[1];
				if (processStep_ == 1)
				{
					// Touch areas exist only in step 1, and the candidate index is packed with bit
					// 17 as in DrawWharfDestSelectBox. Only the selected candidate animates; the
					// others hold frame 0.
					surface.GameView.AddTouch(g, 3, pos[0] - 30, pos[1] - TYPE_OPEN_LAND_AREA, TYPE_OPEN_LAND_AREA, TYPE_OPEN_LAND_AREA, 131072 | bi);
					if (select_ == bi)
					{
						apdat_.resGame_.DrawSeb(g, pos[0], pos[1], 10, 1);
						apdat_.resCom_.DrawSeb(g, pos[0], pos[1] - 30 + loopCounter_ / 4 % 4, 2);
					}
				}
				man.Draw(g, pos[0] + pos[2], pos[1] + pos[3], 0, 5, select_ != bi ? 0 : loopCounter_ % apdat_.resBody_.seb[5].GetMaxFrame());
				if (pos[4] != -1)
				{
					apdat_.DrawEffect(g, pos[0], pos[1] - 8, 0, pos[4]);
				}
			}
			g.ClearClip();

			// The window sprite is drawn over the candidates at frame_, so moving frame_ forward
			// or backward in Pro opens or closes the view.
			apdat_.resWindow_.DrawSeb(g, 0, 84, 23, frame_);

			if (processStep_ == 4)
			{
				apdat_.DrawSubBox(g, TYPE_VISIT_CITY_EVENT, TYPE_NET_BATTLE_DATA, 153, 26);
				g.SetColor(255, 255, 255);
				DrawCommand(g, Language.TranslateText("決定", true), TYPE_TEAM_GET_EXP, TYPE_NET_RANK_UP, focus_ == 0, focus_ == 0, MyFormBase.Drug(1441792));
				g.SetColor(255, 255, 255);
				DrawCommand(g, Language.TranslateText("戻る", true), 140, TYPE_NET_RANK_UP, focus_ == 1, focus_ == 1, MyFormBase.Drug(1441793));
			}

			if (processStep_ == 1 || processStep_ == 2 || processStep_ == 3 || processStep_ == 4)
			{
				// Steps 1 to 4 show the selected candidate's job, level, parameters and skills
				// through the shared sampleHuman_.
				sampleHuman_.crew_ = (Character)((object[])ary1_.ElementAt(select_))[0];

				apdat_.DrawSubBox(g, 13, 165, 214, TYPE_LOG_PAGE);
				g.SetColor(255, 255, 255);
				g.DrawString(((Character)sampleHuman_.crew_).GetJob().name_, 73, 169, 2);
				apdat_.resWindow_.DrawSeb(g, 131, 171, 13);
				apdat_.DrawNumImage(g, 31, (int)((Character)sampleHuman_.crew_).lv_, 157, 170, 0, 2);

				DrawParamBox(g, sampleHuman_, 22, LIST_WINDOW_H);

				int pushY = 239;
				DrawJobExSkillBox(g, (Character)sampleHuman_.crew_, 13, pushY);
			}

			if (processStep_ == 1 && 0 < (int)value4_)
			{
				int boxY = 259;
				int[] size = apdat_.resWindow_.seb[TYPE_NET_BATTLE_DATA].GetSprite(0, 0);
				// The shuffle button is centred horizontally using the sprite width from GetSprite
				// (size[4]); its touch area has id 1.
				int boxX = (240 - size[4]) / 2;
				apdat_.resWindow_.DrawSeb(g, boxX, boxY, TYPE_NET_BATTLE_DATA);
				g.SetColor(255, 255, 255);
				g.DrawString(LT("シャッフル 残<0>", (int)value4_), 120, boxY + 8, 2);
				surface.GameView.AddTouch(g, 4, boxX, boxY, size[4], size[5], 1);
			}
		}


		//************************************************************

		public static SubForm CreateHideAreaOpen(int areaID)
		{
			// Mode 25; value1_ is an index into apdat_.wharfHideList_.
			SubForm form = new SubForm(25);
			form.value1_ = areaID;
			return form;
		}

		/// <summary>
		/// The current map scale is saved so step 4 can zoom back to it.
		/// </summary>
		private void InitHideAreaOpen()
		{
			backAlpha_ = false;
			orgScale_ = apdat_.frmGame_.GetScale();
		}
		private bool ProHideAreaOpen()
		{
			formMan_.DrawAllForms();

			// まずは、消去
			if (processStep_ == 0)
			{
				// Step 0 fades out for 10 frames and, once the screen is hidden, loads the wharf
				// of the hidden area's city. The current wharf is kept in tmpWharf_ so step 4 can
				// put it back.
				fadeFrame_++;
				if (10 < fadeFrame_)
				{
					apdat_.frmGame_.ChangeState(0);

					apdat_.player_.SetShipStorey(1);
					int cityIndex = apdat_.wharfHideList_[(int)value1_].cityIndex_;
					tmpWharf_ = apdat_.player_.wharf_;
					if (tmpWharf_ == null || tmpWharf_.cityIndex_ != cityIndex)
					{
						apdat_.player_.wharf_ = Wharf.Create(cityIndex);
					}

					// The camera pan starts at the port chip and ends at the parent chip whose
					// hide model id matches the area; if none matches, endX_ and endY_ keep their
					// earlier values.
					int[] portPoint = apdat_.player_.wharf_.wharfMap_.portPoint_;
					int[] cursor = apdat_.player_.wharf_.wharfMap_.GetChipPos(portPoint[0], portPoint[1]);
					selectX_ = cursor[0];
					selectY_ = cursor[1];

					// 当たりをつけて終点に進む
					Vector parents = apdat_.player_.wharf_.wharfMap_.hideParentChip_;
					for (int gi = 0; gi < parents.Size(); gi++)
					{
						game.map.WharfChip chip = (game.map.WharfChip)parents.ElementAt(gi);
						if (chip.GetHideModel().id_ == apdat_.wharfHideList_[(int)value1_].id_)
						{
							cursor = apdat_.player_.wharf_.wharfMap_.GetChipPos(chip.GetAX(), chip.GetAY());
							endX_ = cursor[0];
							endY_ = cursor[1];
							break;
						}
					}

					apdat_.frmGame_.SetCursor(selectX_, selectY_);

					fadeFrame_ = 0;
					processStep_ = 1;
				}
			}
			else if (processStep_ == 1)
			{
				// Step 1 fades back in over 10 frames.
				fadeFrame_++;
				// ふぇーど開く
				if (10 < fadeFrame_)
				{
					processStep_ = 2;
				}
			}
			else if (processStep_ == 2)
			{
				// Step 2 first zooms toward TYPE_MEDAL_HISTORY over 10 frames, then pans the
				// cursor from the start to the end point over TYPE_BUILD_INFO frames.
				scaleFrame_++;
				if (scaleFrame_ <= 10)
				{
					int cacheScale = apdat_.frmGame_.GetScale();
					apdat_.frmGame_.SetScale(Graph.Easing(cacheScale, TYPE_MEDAL_HISTORY, 10, scaleFrame_, TYPE_MEDAL_HISTORY));
					int[] cursor = apdat_.player_.GetCursor();
					selectX_ = cursor[0];
					selectY_ = cursor[1];
					return true;
				}
				frame_++;
				if (frame_ < TYPE_BUILD_INFO)
				{
					int x = Graph.Easing(selectX_, endX_, TYPE_BUILD_INFO, frame_, TYPE_JOB_MASTER);
					int y = Graph.Easing(selectY_, endY_, TYPE_BUILD_INFO, frame_, TYPE_JOB_MASTER);
					apdat_.player_.SetCursor(x, y);
					apdat_.frmGame_.SetCursor(x, y);
				}
				else
				{
					// 当たりをつけて終点に進む
					game.map.WharfChip endChip = null;
					Vector parents = apdat_.player_.wharf_.wharfMap_.hideParentChip_;
					for (int gi = 0; gi < parents.Size(); gi++)
					{
						game.map.WharfChip chip = (game.map.WharfChip)parents.ElementAt(gi);
						if (chip.GetHideModel().id_ == apdat_.wharfHideList_[(int)value1_].id_)
						{
							endChip = chip;
							break;
						}
					}
					// Each chip of the area gets {modelID, x, y, height, 0, rising alpha, falling
					// alpha 255, reveal frame, tileX, tileY, dist, dist * 4}.
					parents = apdat_.player_.wharf_.wharfMap_.GetHideAreaChips((int)value1_);
					ary1_ = new Vector();
					for (int ci = 0; ci < parents.Size(); ci++)
					{
						game.map.WharfChip chip = (game.map.WharfChip)parents.ElementAt(ci);
						chip.forceHide_ = false;
						int[] pos = apdat_.player_.wharf_.wharfMap_.GetChipPos(chip.GetAX(), chip.GetAY());
						int id_ = chip.GetModelID();
						int x = pos[0];
						int y = pos[1];
						int height = chip.GetModel() == null ? 0 : chip.drawInfo_[0];
						int ax = chip.GetAX();
						int ay = chip.GetAY();
						// dist is the Manhattan distance in tiles to the end chip; for example a
						// chip 2 tiles right of it and 1 down gets dist 3.
						int a = java.lang.JMath.Abs(endChip.GetAX() - ax);
						int b = java.lang.JMath.Abs(endChip.GetAY() - ay);
						int dist = a + b;
						int delay = dist * 4;
						ary1_.AddElement(new int[] { id_, x, y, height, 0, 0, 255, 0, ax, ay, dist, delay });
					}

					// Y座標でソート
					for (int si = 0; si < ary1_.Size() - 1; si++)
					{
						// Bubble sort by pixel y; area open_ is cleared as soon as the list is
						// built.
						for (int sj = ary1_.Size() - 1; sj > si; sj--)
						{
							int[] prev = (int[])ary1_.ElementAt(si);
							int[] cur = (int[])ary1_.ElementAt(sj);
							if (prev[2] > cur[2])
							{
								ary1_.SetElementAt(cur, si);
								ary1_.SetElementAt(prev, sj);
							}
						}
					}

					frame_ = 0;
					apdat_.wharfHideList_[(int)value1_].open_ = 0;
					processStep_ = 3;
				}
			}
			// 表示
			else if (processStep_ == 3)
			{
				// 前のフォームを表示しておく
				formMan_.DrawAllForms();

				//  まずはdelay順に並び替える
				for (int si = 0; si < ary1_.Size() - 1; si++)
				{
					// Step 3 re-sorts by dist so the reveal can spread outward from the end chip
					// ring by ring.
					for (int sj = ary1_.Size() - 1; sj > si; sj--)
					{
						int[] prev = (int[])ary1_.ElementAt(si);
						int[] cur = (int[])ary1_.ElementAt(sj);
						if (prev[10] > cur[10])
						{
							ary1_.SetElementAt(cur, si);
							ary1_.SetElementAt(prev, sj);
						}
					}
				}

				// フェード
				int delay = 0;
				frame_++;

				bool end = false;
				for (int ai = 0; ai < ary1_.Size(); ai++)
				{
					// delay restarts at 0 each frame. A chip advances only while its dist is
					// within delay, and once it is past reveal frame 3, delay becomes its dist +
					// 1, letting the next ring start. A ring therefore begins about 4 frames after
					// the one before it, and each chip fades its cover from 255 to 0 over 12
					// frames.
					int[] hide = (int[])ary1_.ElementAt(ai);
					// 追加
					if (hide[10] <= delay)
					{
						hide[7]++;
						hide[6] = Graph.Easing(255, 0, 12, hide[7], TYPE_JOB_MASTER);
						hide[5] = Graph.Easing(0, 255, 12, hide[7], TYPE_JOB_MASTER);

						// 次は
						if (3 < hide[7])
						{
							delay = hide[10] + 1;
						}

						// おわるで
						if (ai == ary1_.Size() - 1 && 12 < hide[7])
						{
							// The last entry has the largest dist, so the reveal ends when it
							// passes frame 12; TYPE_WHARF_SHOP_BAR caps the step in frames in any
							// case.
							end = true;
						}
					}
				}

				if (end || TYPE_WHARF_SHOP_BAR < frame_)
				{
					scaleFrame_ = 0;
					processStep_ = 4;
				}
			}
			else if (processStep_ == 4)
			{
				//  一定時間 遅延して、、スケール元の位置に戻る
				scaleFrame_++;
				// Step 4 zooms back to orgScale_ over 10 frames, then restores the wharf saved in
				// step 0 (even when it was null) and rebuilds the map info and offscreen before
				// popping.
				if (scaleFrame_ <= 10)
				{
					apdat_.frmGame_.SetScale(Graph.Easing(apdat_.frmGame_.GetScale(), orgScale_, 10, scaleFrame_, TYPE_MEDAL_HISTORY));
					return true;
				}

				// 閉じる
				apdat_.wharfHideList_[(int)value1_].open_ = 0;
				apdat_.player_.wharf_ = tmpWharf_;
				apdat_.player_.UpdataMapInfo();
				apdat_.frmGame_.ResetOffscreen();
				return Pop();
			}

			return true;
		}

		private void DrawHideAreaOpen(Graphics g)
		{
			// Steps 0 and 1 cover the map with FadeEffect; its second argument is true while
			// fading out.
			if (processStep_ == 0 || processStep_ == 1)
			{
				// 元画像を隠す
				FadeEffect(g, processStep_ == 0, fadeFrame_);
			}
			// 表示
			else if (processStep_ == 3)
			{
				g.SetClip(GameForm.VIEW_X, GameForm.VIEW_Y, GameForm.VIEW_W, GameForm.VIEW_H);

				int ti, tj;
				int[] tmp, tmpo;
				// Pro leaves the list sorted by dist, so it is sorted by y again here so that
				// upper chips are drawn first and lower chips overlap them.
				for (ti = 0; ti < ary1_.Size() - 1; ti++)
				{
					for (tj = ary1_.Size() - 1; tj > ti; tj--)
					{
						tmp = (int[])ary1_.ElementAt(ti);
						tmpo = (int[])ary1_.ElementAt(tj);
						if (tmp[2] > tmpo[2])
						{
							ary1_.SetElementAt(tmpo, ti);
							ary1_.SetElementAt(tmp, tj);
						}
					}
				}

				// translateのため
				int offsetX = GameForm.VIEW_X - apdat_.frmGame_.camX_;
				int offsetY = GameForm.VIEW_Y - apdat_.frmGame_.camY_;
				for (int ci = 0; ci < ary1_.Size(); ci++)
				{
					int[] cmpHide = (int[])ary1_.ElementAt(ci);
					int chipX = cmpHide[1] + offsetX;
					int chipY = cmpHide[2] + offsetY;
					int alpha = cmpHide[6];

					// A chip whose cover alpha has reached 0 is fully revealed and is skipped. The
					// blend is used only when CheckQuality allows it; otherwise the cover stays
					// opaque until it disappears.
					if (alpha != 0)
					{
						if (alpha != 0 && apdat_.CheckQuality())
						{
							g.SetRenderMode(1, alpha, 255 - alpha);
						}
						// The cover frame is chosen from the chip height as height * 3 + 2.
						apdat_.resGame_.DrawSeb(g, chipX, chipY, TYPE_USE_DRUG_ITEM, cmpHide[3] * 3 + 2);
						apdat_.resGame_.DrawSeb(g, chipX, chipY, TYPE_JOB_CHANGE, 0);
						g.SetRenderMode();
					}
				}
				g.ClearClip();
			}
		}


		//************************************************************


		private void InitShipGetEvent()
		{
			// Only turns off the dimmed background for this mode.
			backAlpha_ = false;
		}
	}
}
