/*
 * Runs a farm monster's final evolution, plus the crew-recovery list and a lottery form.
 * GetFinalEvoCheckText returns the first reason the required materials are not ready. The
 * evolution screen fills one farm entry per required model into ary1_ and lets each slot be
 * swapped through the list screen, which hands its pick back through object_ and result_.
 * processStep_ and frame_ then drive an animation over ary2_ (moving materials) and ary3_
 * (particles). After that the stat boost is applied and the materials are deleted from the farm.
 */
using System;
using bririlin.unity.system;
using bririlin.unity.util;
using bririlin.unity.graph;
using data;
using form;
using game;
using ext.util;
using surface;
using java.util;
using bririlin.unity.ui;
using java.lang;
using ext;
namespace form
{
	public partial class SubForm : MyFormBase , JRunnable {
		/// <summary>
		/// Returns a message for the first required model that is not ready, or an empty string
		/// when every model has a usable farm monster. result codes: 3 none of that species found,
		/// 2 found but level too low, 1 an eligible monster with no human_ (ready, so no message),
		/// 0 eligible but every eligible one has a human_.
		/// </summary>
		private string GetFinalEvoCheckText(game.Monster select) {
			// The monster being evolved is left out so it can never count as its own material.
			Vector notPartyMonster = new Vector();
			for (int i = 0; i < MyFormBase.apdat_.player_.farmMonsters_.Size(); i++) {
				object[] entry = MyFormBase.apdat_.player_.farmMonsters_.ElementAt(i);
				if (entry[1] is game.Monster) {
					if (entry[1] == select) continue;
					notPartyMonster.Add((game.Monster)entry[1]);
				}
			}
			Vector<EnemyModel> models = select.GetModel().GetFinalEvoMonsterModels();
			for (int j=0; j<models.Size(); j++) {
				EnemyModel model = models.ElementAt(j);
				string strItem = string.Empty;
				if (model.IsFind()) {
					// result only moves from 3 to 2, so a later under-level monster cannot hide an
					// eligible one already found with a human_.
					int result = 3;
					game.Monster t = null;
					for (int i=0; i<notPartyMonster.Size(); i++) {
						game.Monster mo = (game.Monster)notPartyMonster.ElementAt(i);
						if (mo.finalEvoFlag_ == 0) continue;
						if (mo.GetModel().sortID_ == model.sortID_) {
							if (result == 3) result = 2;
							if (select.GetModel().GetFinalEvoLv() <= mo.GetLv()) {
								// The first eligible monster without a human_ ends the search,
								// because nothing better can follow.
								if (mo.human_ == null) {
									result = 1;
									break;
								}
								t = mo;
								result = 0;
							}
						}
					}
					if (result == 3) {
						strItem = StringUtil.Replace(Language.TranslateText("<0>は<br>牧場にいません", true), model.name_);
					}
					if (result == 2) {
						strItem = StringUtil.Replace(Language.TranslateText("<0>の<br>レベルが足りません", true), model.name_);
					}
					if (result == 0) {
						strItem = StringUtil.Replace(Language.TranslateText("<0>を<br>牧場に戻してください", true), t.GetName());
					}
				} else {
					// Undiscovered models are shown by number, sortID_ plus one; for example
					// sortID_ 4 is shown as No.5.
					strItem = StringUtil.Replace(Language.TranslateText("No.<0>が<br>発見されていません", true), string.Empty + (model.sortID_ + 1));
				}
				// A model with result 1 leaves strItem empty, so the loop goes on to check the
				// next model.
				if (0 < StringEx.Length(strItem)) {
					return strItem;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// mode 0 shows name, level and status; mode 1 shows the six parameters. check enables the
		/// stamina-rank warning, which only appears when the monster has no human_.
		/// </summary>
		private void DrawFinalEvoMonsterLongBox(bririlin.unity.ui.Graphics g, int x, int y, game.Monster monster, int mode, bool focus, bool check) {
			g.SetColor(174, 205, 232);
			g.FillRect(x + 2, y, 216, 1);
			DrawFinalEvoMonsterBox(g, x + 3, y + 1, monster, focus);
			if (mode == 0) {
				// 名前・Lv
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString(monster.GetName(), x + TYPE_WHARF_SHOP_BAR, y + 5);
				monster.DrawReaderStar(g, x + 146, y + 4);
				g.SetColor(TYPE_CAMERA_MOVE_TO_EVENT, 153, 164);
				g.DrawString(Language.TranslateText("モンスター Lv", true) + monster.GetLv(), x + TYPE_WHARF_SHOP_BAR, y + 24);
				if (monster.human_ != null) {
					g.SetColor(255, 0, 0);
					g.DrawString(Language.TranslateText("船内", true), x + 146 + 32, y + 24, 2);
				} else if (check) {
					int rank = monster.GetModel().GetFinalEvoUseStaminaRank();
					// The warning icons are drawn only when the player's stamina rank is below the
					// rank this model's final evolution uses.
					if (MyFormBase.apdat_.player_.GetStaminaRank() < rank) {
						int xPlus = TYPE_PRIZE_TERM_LIST + Lib.GetNumWidth(rank) * 8;
						int xx = x + 146;
						int yy = y + 24 - 2;
						// The icon group is centred on x + 178 by subtracting half its width,
						// which grows with the digit count of rank.
						int xxx = xx + 32 - xPlus / 2;
						MyFormBase.apdat_.resCom_.DrawSeb(g, xxx, yy, TYPE_WHARF_SHOP_EGG);
						xxx += 14;
						MyFormBase.apdat_.resGame_.DrawSeb(g, xxx, yy + 5, 27);
						xxx += 20;
						MyFormBase.apdat_.DrawNumImage(g, 28, rank, xxx, yy + 4);
					}
				}
			} else if (mode == 1) {
				// パラメータ比較
				for (int i=0; i<6; i++) {
					// Parameters sit in three columns of two rows: i / 2 picks the column and i %
					// 2 the row. For example, i = 3 is column 1, row 1.
					int xx = x + TYPE_WHARF_QUEST + i / 2 * TYPE_WHARF_SMITH;
					int yy = y + 6 + i % 2 * 17;
					// Columns after the first are pushed 12 pixels right and draw up to 4 digits
					// instead of 2.
					if (2 <= i) xx += 12;
					// ウィンドウ
					MyFormBase.apdat_.resWindow_.DrawSeb(g, xx - 2, yy, 14, i);
					int no = 31;
					if (2 <= i) {
						MyFormBase.apdat_.DrawNumImage(g, no, (long)monster.GetParam(i), xx + TYPE_INFORMATION + 10, yy + 1, 0, 4);
					} else {
						MyFormBase.apdat_.DrawNumImage(g, no, (long)monster.GetParam(i), xx + TYPE_INFORMATION + 2, yy + 1, 0, 2);
					}
				}
			}
		}
		
		/// <summary>
		/// Draws the 41x38 portrait box. The sprite is clipped to the lower panel, and the clip
		/// must be popped before the level and gauge are drawn.
		/// </summary>
		private void DrawFinalEvoMonsterBox(bririlin.unity.ui.Graphics g, int x, int y, game.Monster monster, bool focus) {
			int[] ca = charBoxColor[0][0];
			g.SetColor(ca[0]);
			g.DrawRect(x, y, 41, 38);
			g.SetColor(ca[1]);
			g.DrawRect(x + 1, y + 1, 39, 36);
			g.SetColor(ca[2]);
			g.FillRect(x + 2, y + 2, 38, 14);
			g.SetColor(ca[3]);
			g.FillRect(x + 2, y + 16, 38, 21);
			g.ClipRect(x + 2, y + 16, 38, 21, true);
			int lv = monster.GetLv();
			int nextRatio = monster.GetNextExpRatio();
			int frame = 0;
			// Only a focused box animates; other boxes stay on frame 0.
			if (focus) frame = loopCounter_ % MyFormBase.apdat_.resEnemy_.seb[2].GetMaxFrame();
			monster.Draw(g, x + 20, y + TYPE_INFORMATION + 3 + monster.GetHeightOff(), 0, 2, frame);
			g.PopClip();
			// Lv
			MyFormBase.apdat_.resCom_.DrawSeb(g, x + 9, y + 3 + 1, TYPE_LOGIN_BONUS, 12);
			MyFormBase.apdat_.DrawNumImage(g, TYPE_LOGIN_BONUS, lv, x + 29 + 5, y + 3 + 1, 0, 4);
			// ゲージ
			Lib.DrawMater(g, MyFormBase.apdat_.resWindow_, 8, x + 11 - 1, y + 3 + 10, nextRatio, null);
		}

		/// <summary>
		/// evoMonster_ must be set before InitFinalEvoExe runs, since Init reads it at once.
		/// </summary>
		private static SubForm CreateFinalEvoExe(game.Monster monster) {
			SubForm sub = new SubForm(TYPE_FINAL_EVO_EXE);
			sub.evoMonster_ = monster;
			return sub;
		}
		
		/// <summary>
		/// Picks, for each required model in order, the first farm monster that matches its species
		/// and level and has no human_.
		/// </summary>
		private void InitFinalEvoExe() {
			// モンスター作成
			ary1_ = new Vector();
			Vector<object[]> notPartyMonster = new Vector<object[]>();
			for (int i = 0; i < MyFormBase.apdat_.player_.farmMonsters_.Size(); i++) {
				object[] entry = MyFormBase.apdat_.player_.farmMonsters_.ElementAt(i);
				if (entry[1] is game.Monster) {
					if (entry[1] == evoMonster_) continue;
					notPartyMonster.Add(entry);
				}
			}
			Vector<EnemyModel> models = evoMonster_.GetModel().GetFinalEvoMonsterModels();
			for (int j=0; j<models.Size(); j++) {
				for (int i=0; i<notPartyMonster.Size(); i++) {
					game.Monster mo = (game.Monster)notPartyMonster.ElementAt(i)[1];
					if (mo.human_ != null) continue;
					if (mo.finalEvoFlag_ == 0) continue;
					if (mo.GetModel().sortID_ == models.ElementAt(j).sortID_ && evoMonster_.GetModel().GetFinalEvoLv() <= mo.GetLv()) {
						ary1_.Add(notPartyMonster.ElementAt(i));
						// A chosen entry leaves the candidate list so the same monster cannot fill
						// two slots. If a model has no candidate, ary1_ ends up shorter than
						// models.
						notPartyMonster.RemoveElementAt(i);
						break;
					}
				}
			}
			SetEvent(5);
		}
		
		private bool ProFinalEvoExe() {
			formMan_.DrawAllForms();
			// result_ is reset to 1 on every frame, so any Pop other than the completing one
			// reports 1 to the parent.
			result_ = 1;
			if(ary3_ != null) {
				// Particles are stored as {x, y, life, effect number, y step, speed, frame
				// offset}. Each frame life drops by one and y moves by element 4. The loop runs
				// backwards so removals do not skip entries.
				for (int i = ary3_.Size() - 1; 0 <= i; i--) {
					int[] c = (int[])ary3_.ElementAt(i);
					c[2]--;
					if (c[2] < 0) {
						ary3_.RemoveElementAt(i);
						continue;
					}
					c[1] += c[4];
				}
			}
			if (processStep_ == 0) {
				if (dialog_ != null) {
					int type = dialog_.type_;
					int result = dialog_.result_;
					object obj = dialog_.object_;
					dialog_ = null;
					// The list screen returns the chosen farm entry in object_, and it replaces
					// the slot at select_.
					if (type == TYPE_FINAL_EVO_LIST && result == 0) {
						ary1_.SetElementAt(obj, select_);
						return true;
					} else if (type == 1 && result == 0) {
						ary2_ = new Vector();
						for (int i = 0; i < ary1_.Size(); i++) {
							int angle = 360 / ary1_.Size() * i;
							int speed = (i + 1) * 5;
							ary2_.Add(new object[] { ary1_.ElementAt(i), new int[] { 0, 0, TYPE_WEB, 24, TYPE_WEB, 24, 0, angle, speed } });
						}
						ary3_ = new Vector();
						processStep_ = 1;
						return true;
					}
				}
				// Wraps around: with 3 slots, going left from slot 0 selects slot 2.
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) select_ = (select_ - 1 + ary1_.Size()) % ary1_.Size();
				if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) select_ = (select_ + 1 + ary1_.Size()) % ary1_.Size();
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					dialog_ = CreateFinalEvoList(evoMonster_, (object[])ary1_.ElementAt(select_));
					return Push(dialog_);
				} else if (canvas_.CheckKeyPulse(2)) {
					// Asks for confirmation because evolving resets the monster to level 1.
					string text = LT("<0>のLvが1になりますが<br>本当によろしいですか", evoMonster_.GetName());
					dialog_ = MakeDialog(text, BUTTONSTR_HAI_IIE);
					return Push(dialog_);
				} else if (MyFormBase.apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if (processStep_ == 1) {
				SetSoftLabel(0, 0);
				frame_++;
				// Step 1 lasts 13 frames, matching the 12-frame easing used by DrawFinalEvoExe for
				// the slide-out.
				if (12 < frame_) {
					frame_ = 0;
					processStep_ = 2;
				}
			} else if (processStep_ == 2 || processStep_ == 3) {
				SetSoftLabel(0, 0);
				if (processStep_ == 2) {
					// 合成前
					int range = JMath.Abs(0 - 97);
					frame_++;
					bool all = true;
					for (int i=0; i<ary2_.Size(); i++) {
						object[] objs = (object[])ary2_.ElementAt(i);
						int[] a = (int[])objs[1];
						// Each material turns 8 degrees per frame about the point
						// (TYPE_BATTLE_OPTION, 140) at radius 97, stopping at its own target
						// angle. all stays true only once every material's angle has passed its
						// target.
						int angle = frame_ * 8;
						if (a[7] < angle) {
							angle = a[7];
						} else {
							all = false;
						}
						// Writing both start and current positions lets step 3 ease from where the
						// orbit ended. Subtracting 21 and 19 roughly centres the 41x38 box on the
						// orbit point.
						a[4] = a[2] = TYPE_BATTLE_OPTION + (int)(Lib.Cos(angle - TYPE_EDIT_QUEST_FORCE) * range) - 21;
						a[5] = a[3] = 140 + (int)(Lib.Sin(angle - TYPE_EDIT_QUEST_FORCE) * range) - 19;
						// Sparkles are spawned only while the material is still moving.
						if (angle != a[7]) {
							int num = Lib.Random(8) + 1;
							for (int j=0; j<num; j++) {
								int xx = a[4] + Lib.Random(TYPE_LOSE);
								int yy = a[5] + Lib.Random(TYPE_DECIDE_NEW_FRIEND);
								int appearFrame = Lib.GetRand(5, 10);
								int effNo = Lib.Random(2) != 0 ? 30 : 29;
								int startTime = Lib.Random(5);
								int speed = Lib.Random(5) + 1;
								int delayFrame = Lib.Random(3);
								ary3_.Add(new int[] { xx, yy, appearFrame, effNo, startTime, speed, delayFrame} );
							}
						}
					}
					if (all) {
						processStep_ = 3;
						return true;
					}
				} else if (processStep_ == 3) {
					for (int i=ary2_.Size() - 1; 0<=i; i--) {
						object[] objs = (object[])ary2_.ElementAt(i);
						int[] a = (int[])objs[1];
						// Each material waits its delay before easing over 6 steps toward the
						// shared end point. It is removed after the sixth step, so materials
						// vanish one after another.
						a[8]--;
						if (0 < a[8]) continue;
						a[1]++;
						if (6 < a[1]) {
							ary2_.RemoveElementAt(i);
							continue;
						}
						a[4] = Graph.Easing(a[2], TYPE_WEB, 6, a[1], TYPE_JOB_MASTER);
						a[5] = Graph.Easing(a[3], TYPE_UPDATE_INFO, 6, a[1], TYPE_JOB_MASTER);
						int num = Lib.Random(8) + 1;
						for (int j=0; j<num; j++) {
							int xx = a[4] + Lib.Random(TYPE_LOSE);
							int yy = a[5] + Lib.Random(TYPE_DECIDE_NEW_FRIEND);
							int appearFrame = Lib.GetRand(5, 10);
							int effNo = Lib.Random(2) != 0 ? 30 : 29;
							int startTime = Lib.Random(5);
							int speed = Lib.Random(5) + 1;
							int delayFrame = Lib.Random(3);
							ary3_.Add(new int[] { xx, yy, appearFrame, effNo, startTime, speed, delayFrame} );
						}
					}
					// When all materials are gone, step 4 starts with frame_ at 0, as the window
					// animation expects.
					if (ary2_.Size() <= 0) {
						frame_ = 0;
						processStep_ = 4;
						return true;
					}
				}
			} else if (processStep_ == 4) {
				frame_++;
				if (6 < frame_) {
					processStep_ = 5;
					frame_ = 0;
					return true;
				}
			} else if (processStep_ == 5) {
				frame_++;
				// The confirm key is ignored for the first 20 frames so the stat numbers can
				// finish sliding in.
				blink_ = 20 < frame_;
				if (blink_ && canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					evoMonster_.finalEvoFlag_ = 0;
					int[] paramPlus = bririlin.unity.secure.XInt.ToArray(evoMonster_.GetModel().finalEvoParam_);
					int[] paramBefore = new int[6];
					for (int i=0; i<paramPlus.Length; i++) {
						// Only element 1 of each parameter gets the final evolution bonus. Level
						// and experience are then reset and AdjustParam recomputes parameters for
						// level 1.
						evoMonster_.param_[i][1] += paramPlus[i];
						paramBefore[i] = evoMonster_.param_[i][0];
					}
					evoMonster_.lv_ = 1;
					evoMonster_.exp_ = 0;
					evoMonster_.AdjustParam(evoMonster_.GetLv(), false);
					// 合成素材の削除
					for (int i=0; i<ary1_.Size(); i++) {
						object[] objs = (object[])ary1_.ElementAt(i);
						// 牧場から削除する
						for (int j=MyFormBase.apdat_.player_.farmMonsters_.Size() - 1; 0<=j; j--) {
							object[] xx = MyFormBase.apdat_.player_.farmMonsters_.ElementAt(j);
							if (xx[1] == objs[1]) {
								MyFormBase.apdat_.player_.farmMonsters_.RemoveElementAt(j);
							}
						}
					}
					evoMonster_.GetModel().RefleshFinalEvoMonsters();
					// A trailing 改 is removed before 真 is appended, so the name never carries
					// both.
					string name = evoMonster_.GetName().Trim();
					if (name.EndsWith(Language.TranslateText("改", true))) {
						name = StringEx.SubstringJ(name, 0, StringEx.Length(name) - 1);
					}
					evoMonster_.SetName(name + Language.TranslateText("真", true));
					// result_ 0 tells the parent that evolution completed.
					result_ = 0;
					bririlin.unity.system.BririlinBase kb = BririlinBase.GetInstance();
					kb.AccessCounter(0, "awakening");
					return Pop();
				}
			}
			return true;
		}
		
		private void DrawFinalEvoExe(bririlin.unity.ui.Graphics g) {
			// Steps 4 and 5 paint a white full screen, drawn before the centred origin is set.
			if (processStep_ == 4 || processStep_ == 5) {
				g.SetOrigin(0, 0);
				g.SetColor(255, 255, 255);
				g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
			}
			Lib.SetCenterOrigin(g);
			if (processStep_ == 0 || processStep_ == 1) {
				int ofsy = 0;
				if (processStep_ == 1) {
					// During step 1 the header box rises 76 pixels, the slots ease toward one
					// point and the parameter box moves down, all over 12 frames.
					ofsy = Graph.Easing(0, -76, 12, frame_, TYPE_JOB_MASTER);
				}
				MyFormBase.apdat_.DrawSubBox(g, 5, 4 + ofsy, 230, TYPE_LOW_COST_DIALOG);
				if (processStep_ == 0) {
					g.SetColor(255, 255, 255);
					g.DrawString(Language.TranslateText("合成するﾓﾝｽﾀｰを変更できます", true), 120, 10 + ofsy, 2);
				}
				for (int i=0; i<ary1_.Size(); i++) {
					object[] objs = (object[])ary1_.ElementAt(i);
					int xx = 11 + i * TYPE_VISIT_CITY_EVENT;
					if (processStep_ == 1) {
						xx = Graph.Easing(xx, TYPE_WEB, 12, frame_, TYPE_JOB_MASTER);
					}
					DrawFinalEvoMonsterBox(g, xx, 24, (game.Monster)objs[1], false);
					if (processStep_ == 0) {
						if (i == select_) {
							DrawLRArrow(g, xx + 9, TYPE_MEDAL_SHOP, 24, false);
						}
						// The touch id ORs 131072 with the slot index.
						GameView.AddTouch(g, 3, xx, 24, TYPE_BUILD_INFO, TYPE_QUEST_CLEAR, 131072 | i);
					}
				}
				resEvent_.DrawSeb(g, 0, 72, 0);
				int ex = TYPE_BATTLE_OPTION;
				int ey = 146;
				MyFormBase.apdat_.resEgg_.DrawSeb(g, ex, ey, 1, 1);
				evoMonster_.Draw(g, ex, ey - 6, 0, 3, loopCounter_ % MyFormBase.apdat_.resEnemy_.seb[3].GetMaxFrame());
				int ofs = 0;
				if (processStep_ == 1) {
					ofs = Graph.Easing(0, TYPE_MEDAL_HISTORY, 12, frame_, TYPE_JOB_MASTER);
				}
				DrawMonsterFarmParamBox(g, evoMonster_, 21, 154 + ofs);
				DrawExButton(g, Language.TranslateText("合成開始", true), bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255), TYPE_BATTLE_OPTION, 190 + 18 + ofs, 2, true, (processStep_ == 0) ? 1 : -1);
			} else if (processStep_ == 2 || processStep_ == 3) {
				resEvent_.DrawSeb(g, 0, 72, 0);
				int ex = TYPE_BATTLE_OPTION;
				int ey = 146;
				MyFormBase.apdat_.resEgg_.DrawSeb(g, ex, ey, 1, 1);
				evoMonster_.Draw(g, ex, ey - 6, 0, 3, loopCounter_ % MyFormBase.apdat_.resEnemy_.seb[3].GetMaxFrame());
				if (processStep_ == 3) {
					int x = g.GetOriginX();
					int y = g.GetOriginY();
					// The fill needs screen coordinates, so the centred origin is restored in
					// finally even if drawing throws.
					try {
						g.SetOrigin(0, 0);
						// Whiteness grows with the share of materials already removed from ary2_.
						int alpha = 255 * Lib.GetRatio(ary1_.Size() - ary2_.Size(), ary1_.Size()) / TYPE_MEDAL_HISTORY;
						Lib.FillAlpha(g, Lib.GetColorOfRGB(255, 255, 255), 0, 0, view_.GetGameWidth(), view_.GetGameHeight(), alpha);
					} finally {
						g.SetOrigin(x, y);
					}
				}
				for (int i=0; i<ary2_.Size(); i++) {
					object[] objs = (object[])ary2_.ElementAt(i);
					object[] memo = (object[])objs[0];
					int[] a = (int[])objs[1];
					DrawFinalEvoMonsterBox(g, a[4], a[5], (game.Monster)memo[1], false);
				}
				for (int i=0; i<ary3_.Size(); i++) {
					int[] c = (int[])ary3_.ElementAt(i);
					// Each particle's frame offset staggers its effect animation against the
					// shared loop counter.
					int frame = (loopCounter_ + c[6]) % MyFormBase.apdat_.GetEffectMaxFrame(c[3]);
					MyFormBase.apdat_.DrawEffect(g, c[0], c[1], c[3], frame);
				}
			} else if (processStep_ == 4) {
				g.SetOrigin(0, 0);
				DrawMoveWindow(g, evoMonster_.GetName(), 0, 190, TYPE_FREE_EDIT_FORCE, frame_, 6, false, 1);
			} else if (processStep_ == 5) {
				g.SetOrigin(0, 0);
				int[] pos = DrawMoveWindow(g, evoMonster_.GetName(), 0, 190, TYPE_FREE_EDIT_FORCE, false, 1);
				g.SetOrigin(pos[0], pos[1]);
				int[] pLabel = new int[] { 0, 1, 2, 3, 4, 5 };
				g.SetColor(255, 255, 255);
				g.DrawString(Language.TranslateText("能力の最大値が大幅アップ", true), 95, 19, 2);
				// ステータスの変化
				for (int i = 0; i < pLabel.Length; i++) {
					int xx = i % 2 * TYPE_SOFUKO_SHOP;
					int yy = i / 2 * 17;
					g.SetColor(170, PARAM_BOX_W, 255);
					MyFormBase.apdat_.resWindow_.DrawSeb(g, 23 + xx, TYPE_INFORMATION + yy - 2, 14, pLabel[i]);
					// A parameter with no positive bonus shows only its label. The others ease up
					// from (i + 1) * 20 pixels below over 20 frames, clipped so they scroll into
					// view one after another.
					int plus = (int)evoMonster_.GetModel().finalEvoParam_[i];
					if (plus <= 0) continue;
					g.SetClip(TYPE_JOB_CHANGE + xx - 12, 30 + yy, 53, 20);
					int yo = Graph.Easing((i + 1) * 20, 0, 20, frame_, TYPE_JOB_MASTER);
					Lib.DrawCommaNum(g, plus, TYPE_DEBUG + xx - 12, TYPE_INFORMATION + yy + yo, 1, 0, 1);
					g.ClearClip();
				}
				// The prompt icon blinks every 8 frames once input is allowed.
				if (blink_ && ((int)(loopCounter_ / 8) % 2) == 0) {
					MyFormBase.apdat_.resCom_.DrawSeb(g, 179, 100, 20);
				}
				if (blink_) {
					GameView.AddTouch(4);
				}
			}
		}

		// 合成するモンスターの選択
		private static SubForm CreateFinalEvoList(game.Monster monster, object[] obj) {
			// object_ is the farm entry in the slot being changed. It marks the current choice and
			// is replaced by the new pick on return.
			SubForm sub = new SubForm(TYPE_FINAL_EVO_LIST);
			sub.evoMonster_ = monster;
			sub.object_ = obj;
			return sub;
		}
		
		/// <summary>
		/// Lists farm monsters of the same model id as the current slot that meet the final
		/// evolution level and have no human_. select_ starts on the current one.
		/// </summary>
		private void InitFinalEvoList() {
			ary1_ = new Vector();
			game.Monster targetMonster = (game.Monster)((object[])object_)[1];
			for (int i = 0; i < MyFormBase.apdat_.player_.farmMonsters_.Size(); i++) {
				object[] entry = MyFormBase.apdat_.player_.farmMonsters_.ElementAt(i);
				if (entry[1] is game.Monster) {
					if (entry[1] == evoMonster_) continue;
					game.Monster mo = (game.Monster)entry[1];
					if (mo.human_ != null) continue;
					if (mo.finalEvoFlag_ == 0) continue;
					if (mo.GetModel().id_ == targetMonster.GetModel().id_ && evoMonster_.GetModel().GetFinalEvoLv() <= mo.GetLv()) {
						if (mo == targetMonster) {
							select_ = ary1_.Size();
						}
						ary1_.Add(entry);
					}
				}
			}
			ForceUpdateSlipScroll();
			// 横スクロールデータ準備
			SlipScrollUpdate(ary1_.Size(), 4, TYPE_BUILD_INFO);
		}
		
		private bool ProFinalEvoList() {
			formMan_.DrawAllForms();
			result_ = 1;
			if (dialog_ != null) {
				int select = dialog_.result_;
				dialog_ = null;
				// A yes from the leave dialog pops with result_ still 1, so the exe screen keeps
				// the slot unchanged.
				if (select == 0) {
					return Pop();
				}
			}
			// スクロール処理
			SlipScrollControl(ary1_.Size(), 4, TYPE_BUILD_INFO);
			if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
				object[] entry = (object[])ary1_.ElementAt(select_);
				game.Monster mo = (game.Monster)entry[1];
				if (mo.human_ != null) {
					return Push(MakeDialog(StringUtil.Replace(Language.TranslateText("<0>を<br>牧場に戻してください", true), mo.GetName())));
				}
				// The chosen entry travels back in object_. With result_ 0 the exe screen's dialog
				// check writes it into the slot.
				object_ = entry;
				result_ = 0;
				return Pop();
			} else if (MyFormBase.apdat_.IsPushSoftLabel(3)) {
				dialog_ = MakeDialog(Language.TranslateText("変更せずに戻りますか", true), BUTTONSTR_HAI_IIE);
				return Push(dialog_);
			} else if (MyFormBase.apdat_.IsPushSoftLabel(19)) {
				// Soft label 19 toggles the rows between name view and parameter view.
				value3_ = ((int)value3_ + 1) % 2;
			}
			return true;
		}
		
		private void DrawFinalEvoList(bririlin.unity.ui.Graphics g) {
			DrawWindow(g, LIST_WINDOW_W, 181, 0, MyFormBase.WINDOW_OFFSET_Y - 7, Language.TranslateText("合成するﾓﾝｽﾀｰの選択", true), 0, 0, true, true, true);
			DrawWindowSubFrame(g, 4, 14, 216, 164);
			AddTouchSlipScroll(g, -6, 16, 235, 160, TYPE_BUILD_INFO, ary1_.Size(), 5);
			DrawSlipScroll(g, 223, 16, 162, ary1_.Size(), 5);
			g.SetClip(-6, 16, 235, 160);
			int selectLine = 0;
			// Draws at most five rows from scrollValue_, one past the four visible rows, so a
			// partly scrolled row is still drawn.
			for (int i=scrollValue_; i<scrollValue_ + 4 + 1 && i<ary1_.Size(); i++) {
				object[] entry = (object[])ary1_.ElementAt(i);
				DrawFinalEvoMonsterLongBox(g, 2, 16 + i * TYPE_BUILD_INFO - (int)camY_, (game.Monster)entry[1], (int)value3_, select_ == i, false);
				AddTouchSlipClick(g, 2, 16 + i * TYPE_BUILD_INFO - (int)camY_, 219, TYPE_BUILD_INFO, 131072 | i);
				if (select_ == i) selectLine = i;
			}
			int yy = selectLine * TYPE_BUILD_INFO + 16 - 1 - (int)camY_;
			g.SetColor(236, TYPE_MIGRATION_STATE, TYPE_GOOD_BYE);
			g.DrawRect(2, yy, 218, 42);
			g.DrawRect(4, yy + 2, 214, 38);
			g.SetColor(255, 211, TYPE_QUEST_BATTLE_LIST);
			g.DrawRect(3, yy + 1, 216, 40);
			MyFormBase.apdat_.resCom_.DrawSeb(g, 219, yy + 24, 3);
			// 選択中ウィンドウ
			for (int i=scrollValue_; i<scrollValue_ + 4 + 1 && i<ary1_.Size(); i++) {
				object[] entry = (object[])ary1_.ElementAt(i);
				// Compared by reference, the entry that is already in the slot gets the alternate
				// marker.
				MyFormBase.apdat_.resWindow_.DrawSeb(g, -4, 16 + i * TYPE_BUILD_INFO - (int)camY_ + 12, TYPE_WHARF_SMITH_2, (entry != object_) ? 0 : 1);
			}
			g.ClearClip();
		}
		
		/// <summary>
		/// Base cost is 10, lowered to 7 while weekly bonus 18 is active.
		/// </summary>
		private int GetLotteryCost() {
			int cost = 10;
			if (MyFormBase.apdat_.player_.CheckWeeklyBonus(18)) cost -= 3;
			return cost;
		}
		// ガチャ
		public static SubForm CreateLottery() {
			SubForm sub = new SubForm(TYPE_LOTTERY);
			// value3_ starts at 1.
			sub.value3_ = 1;
			return sub;
		}
		
		private void InitLottery() {
		}
		
		private bool ProLottery() {
			return true;
		}
		
		private void DrawLottery(bririlin.unity.ui.Graphics g) {
		}

		private static SubForm CreateGetOldCrew() {
			SubForm sub = new SubForm(TYPE_GET_OLD_CREW);
			return sub;
		}
		
		private void InitGetOldCrew() {
			value7_ = 2;
			SortCrewList2(MyFormBase.apdat_.player_.takeCrews_, 2);
		}
		
		/// <summary>
		/// Wraps each crew in a Human so SortCrewList can order them, then rewrites the same
		/// vector. takeCrews_ itself is reordered in place.
		/// </summary>
		private void SortCrewList2(Vector vec, int type) {
			Vector<Human> vector = new Vector<Human>();
			for (int i = 0; i < vec.Size(); i++) {
				vector.Add(new Human((game.Crew)(game.Character)vec.ElementAt(i)));
			}
			SortCrewList(vector, type);
			vec.RemoveAllElements();
			for (int i = 0; i < vector.Size(); i++) {
				vec.Add(vector.ElementAt(i).crew_);
			}
		}
		
		private bool ProGetOldCrew() {
			// Closes itself once no taken crews remain.
			if (MyFormBase.apdat_.player_.takeCrews_.Size() <= 0) {
				return Pop();
			}
			formMan_.DrawAllForms();
			if (processStep_ == 0) {
				SetSoftLabel(19, 3);
				int sort = (int)value7_;
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT)) value7_ = ((int)value7_ - 1 + CREW_SORT_LIST.Length) % CREW_SORT_LIST.Length;
				else if (canvas_.CheckKeyRepeat(Def.KY_RIGHT)) value7_ = ((int)value7_ + 1 + CREW_SORT_LIST.Length) % CREW_SORT_LIST.Length;
				// Re-sorts only when left or right actually changed the sort index, which wraps
				// through CREW_SORT_LIST.
				if (sort != (int)value7_) {
					SortCrewList2(MyFormBase.apdat_.player_.takeCrews_, (int)value7_);
				}
				SlipScrollControl(MyFormBase.apdat_.player_.takeCrews_.Size(), 4, TYPE_BUILD_INFO);
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					value1_ = 0;
					processStep_ = 1;
				} else if (MyFormBase.apdat_.IsPushSoftLabel(3)) {
					return Pop();
				} else if (MyFormBase.apdat_.IsPushSoftLabel(19)) {
					// value3_ cycles through four display modes.
					value3_ = ((int)value3_ + 1) % 4;
				}
			} else if (processStep_ == 1) {
				SetSoftLabel(0, 3);
				if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN)) {
					// Up or down toggles between the two choices. Choice 0 proceeds and choice 1
					// returns to the list.
					value1_ = ((int)value1_ + 1) % 2;
				}
				if (canvas_.CheckKeyPulse(Def.KY_ACTION)) {
					if ((int)value1_ == 0) {
						game.Character crew = MyFormBase.apdat_.player_.takeCrews_.ElementAt(select_);
						int cost = crew.GetOldCrewCost();
						// If research points are short, a cost dialog is pushed and this form
						// stays in step 1.
						if (MyFormBase.apdat_.player_.GetResearchPoint(1) < cost) {
							return Push(Player.CreateLowCostDialog(2, cost));
						}
						// This form is popped first, so the decision form is pushed in its place
						// and not on top of it.
						Pop();
						return Push(CreateDecideGetOldFriend(crew));
					}
					processStep_ = 0;
				} else if (MyFormBase.apdat_.IsPushSoftLabel(3)) {
					processStep_ = 0;
				}
			}
			return true;
		}
	}
}
