/*
 * Draws the quest-clear report, draws and runs the defeat screen, and runs the ship-extension
 * transition, all as steps of one SubForm. DrawQuestClear picks a scene from processStep_ and
 * animates it with frame_, value1_, value5_ and list1_. Those values are set by processing code
 * that is not in this part. CreateLose builds a TYPE_LOSE form whose value1_ holds the loss count
 * and value2_ the retry cost. ProLose then handles input each frame and pushes dialogs or child
 * forms, and reads a dialog's answer when the form resumes. DrawLose and DrawWinLoseBox render
 * that state. ProAddShipSize moves through steps 0–3 using fadeFrame_, and DrawAddShipSize draws
 * the fade for steps 1 and 2.
 */
namespace form
{
	using Balloon = data.Balloon;
	using Assets.MonkeyScript;
	using data;
	using ext.util;
	using game;
	using game.map;
	using java.lang;
	using java.util;
	using bririlin.unity.graph;
	using bririlin.unity.secure;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;
	using surface;

	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Chooses a scene by processStep_ range: below 5 is the animated clear banner, 5–9 is the
		/// report text and treasure-casket animation, 10–11 is the experience and score windows,
		/// and 200 is the net-battle bonus, which is drawn only when list1_ is set.
		/// </summary>
		private void DrawQuestClear(Graphics g)
		{
			GameView.AddTouch(5);
			if (processStep_ < 5)
			{
				// The white overlay is filled before the origin is moved to the centre, so it
				// covers the whole game area from 0,0.
				Lib.FillAlpha(g, Lib.GetColorOfRGB(255, 255, 255), 0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				Lib.SetCenterOrigin(g);
				int barWidth = view_.GetGameWidth();
				int barHeight = TYPE_BUILD_WHARF_BLOCK;
				// Step 0 widens the bar from 0 to full width at a fixed height of 8. Step 1 keeps
				// the full width and grows the height from 8 to TYPE_BUILD_WHARF_BLOCK. Later
				// steps use the full size with no animation.
				if (processStep_ == 0 || processStep_ == 1)
				{
					barWidth = ((processStep_ != 0) ? view_.GetGameWidth() : Graph.Easing(0, barWidth, 5, frame_, TYPE_MEDAL_HISTORY));
					barHeight = ((processStep_ != 0) ? Graph.Easing(8, TYPE_BUILD_WHARF_BLOCK, 5, frame_, TYPE_MEDAL_HISTORY) : 8);
				}
				// With a centred origin, the negated origin X is the screen's left edge, so the
				// bar spans the whole width.
				int barLeft = -g.GetOriginX();
				g.SetColor(243, 243, 243);
				// The two one-pixel lines sit just above and just below the gradient band, with
				// the same +16 vertical offset.
				g.FillRect(barLeft, TYPE_BATTLE_OPTION - barHeight / 2 - 1 + 16, barWidth, 1f);
				g.FillRect(barLeft, TYPE_BATTLE_OPTION + barHeight / 2 + 16, barWidth, 1f);
				// Modes 3 and 4 get the purple gradient and title variant 1. Every other mode gets
				// the orange gradient and variant 0.
				bool isSpecial = this.mode_ == 3 || this.mode_ == 4;
				if (isSpecial)
				{
					Lib.FillGradationRectV(g, barLeft, TYPE_BATTLE_OPTION - barHeight / 2 + 16, barWidth, barHeight, Lib.GetColorOfRGB(216, 201, 237), Lib.GetColorOfRGB(169, TYPE_FREE_EDIT_FORCE, 238), 2);
				}
				else
				{
					Lib.FillGradationRectV(g, barLeft, TYPE_BATTLE_OPTION - barHeight / 2 + 16, barWidth, barHeight, Lib.GetColorOfRGB(246, 211, SubForm.PARAM_BOX_W), Lib.GetColorOfRGB(250, 143, TYPE_AUTO_SAVE), 2);
				}
				int titleX = TYPE_LOG_PAGE;
				if (processStep_ == 2)
				{
					// Only in step 2 does the title slide in from x = -97. In later steps it stays
					// at TYPE_LOG_PAGE.
					titleX = Graph.Easing(-97, TYPE_LOG_PAGE, 5, frame_, TYPE_MEDAL_HISTORY);
				}
				if (2 <= processStep_)
				{
					MyFormBase.apdat_.resWindow_.DrawSeb(g, titleX, 125f, TYPE_QUEST_CLEAR, (!isSpecial) ? 0 : 1);
				}
				if (3 <= processStep_)
				{
					// In step 3 the two job samples slide inward from x 0 and x 240 with
					// animations 1 and 2. From step 4 they stay put and loop animations 26 and 27,
					// using loopCounter_ modulo each animation's frame count.
					int leftX = (processStep_ != 3) ? TYPE_PRIZE_TERM_LIST : Graph.Easing(0, TYPE_PRIZE_TERM_LIST, 5, frame_, TYPE_MEDAL_HISTORY);
					int rightX = (processStep_ != 3) ? 202 : Graph.Easing(240, 202, 5, frame_, TYPE_MEDAL_HISTORY);
					int leftAnim = (processStep_ != 3) ? 26 : 1;
					int rightAnim = (processStep_ != 3) ? 27 : 2;
					// In this scene value1_ and value2_ are used as indices into jobList_.
					MyFormBase.apdat_.jobList_[(int)this.value1_].DrawSample(g, 0, leftX, 150, leftAnim, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[leftAnim].GetMaxFrame());
					MyFormBase.apdat_.jobList_[(int)this.value2_].DrawSample(g, 0, rightX, 150, rightAnim, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[rightAnim].GetMaxFrame());
				}
				if (4 <= processStep_)
				{
					// Effect 24 first plays at TYPE_INFO. Once frame_ passes the effect's last
					// frame, it is drawn again at x 176 with its frame counted from that point.
					// For example, with a maximum of 20 and frame_ 25, frame 5 is drawn at x 176.
					bool firstRun = 0 <= MyFormBase.apdat_.GetEffectMaxFrame(24) - this.frame_;
					int effectFrame = (!firstRun) ? (this.frame_ - MyFormBase.apdat_.GetEffectMaxFrame(24)) : this.frame_;
					int effectX = (!firstRun) ? 176 : TYPE_INFO;
					MyFormBase.apdat_.DrawEffect(g, (float)effectX, 123f, 24, effectFrame);
				}
			}
			else if (this.processStep_ < 10)
			{
				Lib.SetCenterOrigin(g);
				// Everything in steps 5–9 is drawn 12 pixels higher than centre.
				g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 12);
				MyFormBase.apdat_.DrawSubBox(g, 14, TYPE_DECIDE_NEW_FRIEND, 213, 26);
				string text = this.text_;
				// Typewriter reveal: during step 5, Japanese text shows one more character every
				// two frames, so frame_ 10 shows 5 characters. Centring uses the full text's
				// width, so the visible part does not shift as it grows.
				if (this.processStep_ == 5 && this.frame_ / 2 < StringEx.Length(text) && MyFormBase.Jp())
				{
					text = StringEx.SubstringJ(text, 0, this.frame_ / 2);
				}
				int layoutX = 19;
				int layoutY = TYPE_BUILD_WHARF_BLOCK;
				int layoutW = 202;
				int layoutH = 12;
				g.SetColor(255, 255, 255);
				if (MyFormBase.Jp())
				{
					g.DrawString(text, (float)(TYPE_BATTLE_OPTION - g.GetFont(null).StringWidth(this.text_) / 2), 46f);
				}
				else
				{
					// Non-Japanese text is wrapped by TextLayout inside a box 202 pixels wide, and
					// it is not revealed gradually.
					TextLayout.Draw(g, text, (float)layoutX, (float)layoutY, (float)layoutW, (float)layoutH, main.AppData.COLOR_FONT_WHITE, 0, TYPE_PRIZE_TERM_LIST);
				}
				if (6 <= this.processStep_)
				{
					MyFormBase.apdat_.DrawSubBox(g, 14, 188, 213, 26);
					text = this.text2_;
					// The second message reveals the same way during step 6, but here the reveal
					// does not depend on the language check.
					if (this.processStep_ == 6 && this.frame_ / 2 < StringEx.Length(text))
					{
						text = StringEx.SubstringJ(text, 0, this.frame_ / 2);
					}
					g.SetColor(255, 255, 255);
					g.DrawString(text, (float)(TYPE_BATTLE_OPTION - g.GetFont(null).StringWidth(this.text2_) / 2), 195f);
				}
				if (7 <= this.processStep_)
				{
					int eventX = 0;
					if (this.processStep_ == 7)
					{
						// The event picture slides in from x = -240 during step 7 and stays at x 0
						// afterwards.
						eventX = Graph.Easing(-240, 0, 10, this.frame_, TYPE_MEDAL_HISTORY);
					}
					this.resEvent_.DrawSeb(g, (float)eventX, 83f, 0);
				}
				if (this.processStep_ == 8)
				{
					// In step 8 the crew figure eases in to TYPE_START_GAME, and each reserved
					// casket slides in from 240 pixels to the right, spaced 20 pixels apart.
					int crewX = TYPE_START_GAME;
					if (this.processStep_ == 8)
					{
						crewX = Graph.Easing(0, TYPE_START_GAME, 10, this.frame_, TYPE_MEDAL_HISTORY);
					}
					this.crew_.Draw(g, crewX, 154, 0, 1, this.frame_);
					int[] slots = new int[3];
					for (int i = 0; i < MyFormBase.apdat_.player_.reserveCasket_.Size(); i++)
					{
						MyFormBase.apdat_.player_.DrawReserveCasket(g, i, TYPE_START_GAME + i * 20 + Graph.Easing(240, 0, 10, this.frame_, TYPE_MEDAL_HISTORY), TYPE_LOGIN_BONUS, slots);
					}
				}
				// From step 9, caskets 1 and onward are shifted 20 pixels left. They ease into
				// place only when value1_ is 0. Casket 0 is drawn on its own, according to
				// value1_.
				if (9 <= this.processStep_)
				{
					int[] slots = new int[3];
					for (int j = 1; j < MyFormBase.apdat_.player_.reserveCasket_.Size(); j++)
					{
						int offsetX = -20;
						if ((int)this.value1_ == 0)
						{
							offsetX = Graph.Easing(0, -20, 5, this.frame_, TYPE_MEDAL_HISTORY);
						}
						MyFormBase.apdat_.player_.DrawReserveCasket(g, j, TYPE_START_GAME + j * 20 + offsetX, TYPE_LOGIN_BONUS, slots);
					}
					if ((int)this.value1_ == 0)
					{
						// With value1_ 0 the crew pose changes from 0 to 1 at frame 4 and to 2
						// from frame 5. Meanwhile casket 0 eases from row TYPE_LOGIN_BONUS to row
						// 137.
						int pose = 0;
						if (this.frame_ == 4)
						{
							pose = 1;
						}
						if (5 <= this.frame_)
						{
							pose = 2;
						}
						this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 52, pose);
						MyFormBase.apdat_.player_.DrawReserveCasket(g, 0, TYPE_START_GAME, Graph.Easing(TYPE_LOGIN_BONUS, 137, 5, this.frame_, TYPE_MEDAL_HISTORY), this.list1_);
					}
					else if ((int)this.value1_ == 1)
					{
						this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 52, 3);
						MyFormBase.apdat_.player_.DrawReserveCasket(g, 0, TYPE_START_GAME, 136, this.list1_);
					}
					else if ((int)this.value1_ == 2)
					{
						this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 52, 4);
						// Progress grows by 409 per frame and is capped at 4096, so the Bezier
						// path finishes in about ten frames. For example, frame 5 gives 2045,
						// roughly halfway.
						int progress = 409 * this.frame_;
						if (4096 < progress)
						{
							progress = 4096;
						}
						int[] point = Graph.Bezier(TYPE_START_GAME, 136, TYPE_EDIT_QUEST_FORCE, TYPE_PICTURE_BOOK, TYPE_BATTLE_OPTION, 153, progress, null);
						MyFormBase.apdat_.player_.DrawReserveCasket(g, 0, point[0], point[1], this.list1_);
					}
					else if ((int)this.value1_ == 3)
					{
						this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 52, 0);
						// Value 3 draws the casket at rest on the last point passed to the Bezier
						// curve in case 2.
						MyFormBase.apdat_.player_.DrawReserveCasket(g, 0, TYPE_BATTLE_OPTION, 153, this.list1_);
					}
				}
				// The fast-forward button is drawn in every step from 5 to 9.
				this.DrawExButton(g, Language.TranslateText("報告早送り", true), Graphics.GetColorOfRGB(255, 255, 255), TYPE_BATTLE_OPTION, 218, 2, true, -1);
			}
			else if (this.processStep_ == 10 || this.processStep_ == 11)
			{
				// Steps 10 and 11 redraw the earlier scene without animation: full text, the event
				// picture at x 0, and the crew looping animation 26.
				Lib.SetCenterOrigin(g);
				MyFormBase.apdat_.DrawSubBox(g, 14, TYPE_DECIDE_NEW_FRIEND, 213, 26);
				int layoutX = 19;
				int layoutY = TYPE_BUILD_WHARF_BLOCK;
				int layoutW = 202;
				int layoutH = 12;
				g.SetColor(255, 255, 255);
				if (MyFormBase.Jp())
				{
					g.DrawString(this.text_, 120f, 46f, 2);
				}
				else
				{
					TextLayout.Draw(g, this.text_, (float)layoutX, (float)layoutY, (float)layoutW, (float)layoutH, main.AppData.COLOR_FONT_WHITE, 0, TYPE_PRIZE_TERM_LIST);
				}
				this.resEvent_.DrawSeb(g, 0f, 83f, 0);
				this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 26, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[26].GetMaxFrame());
				if (this.processStep_ == 10)
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, 104f, 74f, 9);
					// In step 10, value5_ acts as a sub-phase. At 0, effect 24 plays. At 1, the
					// experience window opens over frame_, clamped to 0–10. At 2 or more, it is
					// drawn fully open.
					if ((int)this.value5_ == 0)
					{
						MyFormBase.apdat_.DrawEffect(g, 119f, 80f, 24, this.frame_);
					}
					if (1 <= (int)this.value5_)
					{
						int openFrame = ((int)this.value5_ != 1) ? 10 : AppData.Clamp(this.frame_, 0, 10);
						string label = Language.TranslateText("ｸｴｽﾄ経験値", true);
						int labelWidth = g.GetFont(null).StringWidth(label);
						int numWidth = Lib.GetNumWidth(this.questExp_) * 8;
						// The width adds 12 padding, the label, a 12 gap, 8 pixels per digit, 4,
						// and 12 for the icon. A 60-pixel label with a 3-digit amount gives 124.
						// The contents are drawn only after the window is fully open.
						int boxWidth = 12 + labelWidth + 12 + numWidth + 4 + 12;
						Lib.DrawWide(g, MyFormBase.apdat_.resWindow_, 10, TYPE_BATTLE_OPTION, TYPE_ALL_SIGNAL, Graph.Easing(0, boxWidth, 10, openFrame, 0), 2);
						if (10 <= openFrame)
						{
							int drawX = TYPE_BATTLE_OPTION - boxWidth / 2 + 12;
							g.SetColor(AppData.COLOR_FONT_BLACK);
							g.DrawString(Language.TranslateText("ｸｴｽﾄ経験値", true), (float)drawX, 90f);
							drawX += 8 + labelWidth;
							Lib.DrawCommaNum(g, (long)this.questExp_, (float)drawX, 91f, 1, 1, 1);
							drawX += numWidth + 4;
							MyFormBase.apdat_.resCom_.DrawSeb(g, (float)drawX, 95f, 20);
						}
					}
				}
				else if (this.processStep_ == 11)
				{
					// In step 11 the tens digit of value5_ is the stage, and each stage's window
					// opens over the remaining count clamped to 0–10. For example, value5_ 25
					// gives stage 2: the score window is fully open (15 clamps to 10) and the
					// total window is half open (5).
					int stage = (int)this.value5_ / 10;
					MyFormBase.apdat_.resCom_.DrawSeb(g, 104f, 74f, 9);
					if (1 <= stage)
					{
						int barFrame = AppData.Clamp((int)this.value5_ - 10, 0, 10);
						Lib.DrawWide(g, MyFormBase.apdat_.resWindow_, 10, TYPE_BATTLE_OPTION, TYPE_ALL_SIGNAL, Graph.Easing(0, TYPE_QUEST_BATTLE, 10, barFrame, 0), 2);
						if (10 <= barFrame)
						{
							g.SetColor(AppData.COLOR_FONT_BLACK);
							g.DrawString(LF("10,-2,+1"), MyFormBase.LT("ｸｴｽﾄｽｺｱ"), 72f, 90f);
							Lib.DrawCommaNum(g, (long)(int)this.value4_, 172f, 91f, 4, 0, 1);
						}
					}
					if (2 <= stage)
					{
						int barFrame = AppData.Clamp((int)this.value5_ - 20, 0, 10);
						Lib.DrawWide(g, MyFormBase.apdat_.resWindow_, 10, TYPE_BATTLE_OPTION, TYPE_CHECK_VERSION, Graph.Easing(0, 143, 10, barFrame, 0), 2);
						if (10 <= barFrame)
						{
							g.SetColor(AppData.COLOR_FONT_BLACK);
							g.DrawString(LF("10,-2,+1"), MyFormBase.LT("累計"), 59f, 110f);
							// The total shown is the player's stored total quest score plus this
							// quest's score in value4_.
							Lib.DrawCommaNum(g, (long)(MyFormBase.apdat_.player_.GetTotalQuestScore() + (int)this.value4_), 186f, 111f, 4, 1, 1);
						}
					}
					if (3 <= stage)
					{
						MyFormBase.apdat_.DrawSubBox(g, 14, 188, 213, 26);
						g.SetColor(255, 255, 255);
						// Stage 3 adds the bottom notice, and stage 4 adds the icon at its lower
						// right.
						g.DrawString(LF("10,,+1"), MyFormBase.LT("初ｸﾘｱ時 残りHP(%)×人数のｽｺｱ加算"), 120f, 195f, 2);
					}
					if (4 <= stage)
					{
						MyFormBase.apdat_.resCom_.DrawSeb(g, 214f, 207f, TYPE_INFORMATION);
					}
				}
			}
			else if (this.processStep_ == 200 && this.list1_ != null)
			{
				Lib.SetCenterOrigin(g);
				MyFormBase.apdat_.DrawSubBox(g, 14, TYPE_DECIDE_NEW_FRIEND, 213, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(Language.TranslateText("Net対戦勝利ボーナス", true), 120f, 46f, 2);
				this.resEvent_.DrawSeb(g, 0f, 83f, 0);
				this.crew_.Draw(g, TYPE_START_GAME, 154, 0, 26, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[26].GetMaxFrame());
				// For the net bonus, list1_ holds separate counters. Index 3 is the stage, index 0
				// is the window-opening frame, index 1 is the bonus animation frame, and index 2
				// is the effect frame.
				int stage = this.list1_[3];
				if (0 <= stage)
				{
					int barFrame = this.list1_[0];
					Lib.DrawWide(g, MyFormBase.apdat_.resWindow_, 10, TYPE_BATTLE_OPTION, TYPE_ALL_SIGNAL, Graph.Easing(0, TYPE_QUEST_BATTLE, 10, barFrame, 0), 2);
					if (10 <= barFrame)
					{
						g.SetColor(AppData.COLOR_FONT_BLACK);
						g.DrawString(Language.TranslateText("勝利ﾎﾞｰﾅｽ", true), 120f, 90f, 2);
					}
				}
				if (1 <= stage)
				{
					int bonusFrame = this.list1_[1];
					MyFormBase.apdat_.player_.netManager_.DrawBonus(g, this.netBattleBonus_, TYPE_BATTLE_OPTION, TYPE_FREE_EDIT_FORCE, bonusFrame);
				}
				if (2 <= stage)
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, 104f, 74f, 9);
					MyFormBase.apdat_.DrawEffect(g, 119f, 80f, 24, this.list1_[2]);
				}
				// The bottom notice is drawn at every stage. The icon at its lower right appears
				// only from stage 3.
				MyFormBase.apdat_.DrawSubBox(g, 14, 188, 213, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(Language.TranslateText("対戦するたびに賞品が変わります", true), 120f, 195f, 2);
				if (3 <= stage)
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, 214f, 207f, TYPE_INFORMATION);
				}
			}
		}

		/// <summary>
		/// The level is read from a ShipData or LandArea enemy level, or from a CourseData level.
		/// Only for a CourseData does it also call GetBattleOption(true). Any other object leaves
		/// the level at 0.
		/// </summary>
		public static SubForm CreateLose(int loseCount, object obj)
		{
			SubForm result = new SubForm(TYPE_LOSE);
			result.object_ = obj;
			result.value1_ = (XInt)loseCount;
			result.value2_ = (XInt)1;

			int level = 0;
			if (obj is ShipData)
			{
				level = (int)((ShipData)obj).enemyLv_;
			}
			else if (obj is LandArea)
			{
				level = (int)((LandArea)obj).enemyLv_;
			}
			else if (obj is CourseData)
			{
				level = (int)((CourseData)obj).lv_;
				result.GetBattleOption(true);
			}
			// Cost is (rank / 10 + 1) / 2 in integer arithmetic, with a minimum of 1. Rank 35
			// gives (3 + 1) / 2 = 2. Rank 5 gives (0 + 1) / 2 = 0, which is raised to 1.
			result.value2_ = (XInt)((CourseData.GetRank(level) / 10 + 1) / 2);
			if ((int)result.value2_ < 1)
			{
				result.value2_ = (XInt)1;
			}
			return result;
		}

		private void InitLose()
		{
			MyFormBase.apdat_.PlayBgm(-1);
			MyFormBase.apdat_.PlaySe(23);
		}

		/// <summary>
		/// Runs once per frame. It returns true to stay open, or returns the result of Push or Pop
		/// when it opens a child form or closes itself.
		/// </summary>
		private bool ProLose()
		{
			// Until event TYPE_FINAL_EVO_LIST reports done, this frame only executes that event.
			if (!MyFormBase.apdat_.eventList_[TYPE_FINAL_EVO_LIST].CheckEvent())
			{
				MyFormBase.apdat_.eventList_[TYPE_FINAL_EVO_LIST].ExeEvent();
				return true;
			}
			// Above five losses no choice is offered: event 177 runs and the form closes with
			// result 1, which is the same result as choosing retreat.
			if (5 < (int)this.value1_)
			{
				MyFormBase.apdat_.eventList_[177].ExeEvent();
				this.result_ = 1;
				return this.Pop();
			}
			// dialog_ is set only for the retreat confirmation. Its answer is read once on return
			// and then cleared. An answer of 0 confirms the retreat, and any other answer leaves
			// the player on the menu.
			if (this.dialog_ != null)
			{
				int answer = this.dialog_.result_;
				this.dialog_ = null;
				if (answer == 0)
				{
					this.result_ = 1;
					MyFormBase.apdat_.eventList_[TYPE_CHECK_VERSION].ExeEvent();
					return this.Pop();
				}
			}
			this.formMan_.DrawAllForms();
			// Up or down flips between the two options, because there are exactly two.
			if (this.canvas_.CheckKeyRepeat(Def.KY_UP) || this.canvas_.CheckKeyRepeat(Def.KY_DOWN))
			{
				this.select_ = (this.select_ + 1) % 2;
			}
			if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				// result_ is set to 1 first. Option 0 changes it to 0 only after the cost is paid.
				// If type-1 research points are below value2_, a low-cost dialog is pushed instead
				// and this form stays open.
				this.result_ = 1;
				if (this.select_ == 0)
				{
					if (MyFormBase.apdat_.player_.GetResearchPoint(1) < (int)this.value2_)
					{
						return this.Push(Player.CreateLowCostDialog(2, (int)this.value2_));
					}
					MyFormBase.apdat_.player_.AddResearchPoint(0, 1, -(int)this.value2_);
					MonkeyGameLog.SendPlayerCoinData("0", this.value2_ + string.Empty, MyFormBase.apdat_.GetMedal() + string.Empty, "subProLose", "2");
					this.result_ = 0;
					return this.Pop();
				}
				else
				{
					MyFormBase.apdat_.player_.reserveCasket_.Size();
					this.dialog_ = MakeDialog(Language.TranslateText("退却します", true), SubForm.BUTTONSTR_HAI_IIE);
					return this.Push(this.dialog_);
				}
			}
			else if (this.object_ is CourseData && this.battleOption_ != null && this.canvas_.CheckKeyPulse(2))
			{
				if (this.battleOption_.Size() == 1)
				{
					return this.Push(CreateFreeEditForce((int)this.value3_ == 0));
				}
				else
				{
					return this.Push(CreateBattleOption((int)this.value3_ == 0));
				}
			}
			return true;
		}

		private void DrawLose(Graphics g)
		{
			Lib.SetCenterOrigin(g);
			// The layout is lifted by 30, and by another 30 for a course while force free edit is
			// on.
			g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
			if (this.object_ is CourseData && MyFormBase.apdat_.player_.IsForceFreeEdit())
			{
				g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
			}
			this.DrawWinLoseBox(g, TYPE_GET_EVENT, TYPE_EGG_IN_ITEM);
			MyFormBase.apdat_.DrawSubBox(g, 13, 171, 213, TYPE_CITY_SIZE_UP);
			string[] labels = new string[]
			{
				Language.TranslateText("回復して再挑戦", true),
				Language.TranslateText("退却する", true)
			};
			for (int i = 0; i < labels.Length; i++)
			{
				// Rows are 24 pixels apart. Row 0 also shows the retry cost from value2_ next to
				// its icon.
				this.FillCommandArea(g, i == this.select_, 26, 185 + i * 24 - 6, 187, 16, MyFormBase.Drug(131072 | i));
				g.SetColor((i != this.select_) ? Graphics.GetColorOfRGB(255, 255, 255) : AppData.COLOR_FONT_BLACK);
				g.DrawString(labels[i], 120f, (float)(187 + i * 24 - 6), 2);
				if (i == 0)
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, 165f, 179f, TYPE_VISIT_CITY_EVENT, 1);
					MyFormBase.apdat_.DrawNumImage(g, 30, (long)(int)this.value2_, 181, SubForm.LIST_WINDOW_H);
				}
			}
			// The number drawn is 6 - value1_, so it reaches 1 at the fifth loss, and the sixth
			// loss triggers the automatic retreat in ProLose.
			int remain = 5 - (int)this.value1_;
			int offset = 0;
			// For non-Japanese text the number moves 5 pixels. It does not move for simplified or
			// traditional Chinese, and it moves by -4 for Korean.
			if (!MyFormBase.Jp())
			{
				offset = 5;
				if (AppData.isSC() || AppData.isTC())
				{
					offset = 0;
				}
				if (AppData.isKO())
				{
					offset = -4;
				}
			}
			MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(24 - ((!MyFormBase.Jp()) ? 5 : 0)), 176f, TYPE_PICTURE_BOOK_DETAIL);
			MyFormBase.apdat_.DrawNumImage(g, 31, (long)(remain + 1), TYPE_QUEST_CLEAR - offset, 175, 0);
			if (0 < MyFormBase.apdat_.player_.reserveCasket_.Size())
			{
				if (MyFormBase.Jp())
				{
					MyFormBase.DrawMiniBox(g, 22, 232, 196);
					g.SetColor(115, 138, 222);
					g.DrawString("宝箱はｸﾘｱすると獲得できます", 120f, 236f, 2);
				}
				else
				{
					MyFormBase.DrawMiniBox(g, 22, 232, 196, MyFormBase.LT("宝箱はｸﾘｱすると獲得できます"), Graphics.GetColorOfRGB(115, 138, 222));
				}
			}
			if (this.object_ is CourseData && this.battleOption_ != null && 0 < this.battleOption_.Size())
			{
				// The option button moves down 20 pixels when the casket notice above it is shown.
				int buttonY = 232;
				if (0 < MyFormBase.apdat_.player_.reserveCasket_.Size())
				{
					buttonY += 20;
				}
				string text = string.Empty;
				if (this.battleOption_.Size() == 1)
				{
					text = Language.TranslateText("<co=255,255,0>ｸｴｽﾄ</co>隊列変更", true);
				}
				else
				{
					text = Language.TranslateText("戦闘オプション", true);
				}
				if (0 < StringEx.Length(text))
				{
					this.DrawExButton(g, text, Graphics.GetColorOfRGB(255, 255, 255), TYPE_BATTLE_OPTION, buttonY, 2, true, 1);
				}
			}
		}

		private void DrawWinLoseBox(Graphics g, int x, int y)
		{
			this.DrawWinLoseBox(g, x, y, false);
		}

		/// <summary>
		/// Draws a 126×91 double frame, a title bar and a panel, using blue tones for a win and
		/// orange or grey tones for a loss.
		/// </summary>
		private void DrawWinLoseBox(Graphics g, int x, int y, bool win)
		{
			int left = x;
			int top = y;
			g.SetColor(163, 139, 89);
			g.DrawRect((float)left, (float)top, 126f, 91f);
			g.SetColor(252, 242, 187);
			g.DrawRect((float)(left + 1), (float)(top + 1), 124f, 89f);
			int titleColor = (!win) ? Graphics.GetColorOfRGB(188, TYPE_GET_EVENT, 0) : Graphics.GetColorOfRGB(0, TYPE_JOB_MASTER, 232);
			int barTop = (!win) ? Lib.GetColorOfRGB(236, TYPE_PICTURE_BOOK, 0) : Lib.GetColorOfRGB(24, 192, 255);
			int barBottom = (!win) ? Lib.GetColorOfRGB(139, TYPE_ADD_SHIP_SIZE, 0) : Lib.GetColorOfRGB(0, TYPE_MOVIE_STAMINA, 189);
			int panelTop = (!win) ? Lib.GetColorOfRGB(TYPE_DECIDE_NEW_FRIEND, TYPE_DECIDE_NEW_FRIEND, TYPE_DECIDE_NEW_FRIEND) : Lib.GetColorOfRGB(172, 216, 254);
			int panelBottom = (!win) ? Lib.GetColorOfRGB(147, 147, 147) : Lib.GetColorOfRGB(212, 235, 255);
			g.SetColor(titleColor);
			g.DrawRect((float)(left + 2), (float)(top + 2), 122f, 19f);
			Lib.FillGradationRectV(g, left + 3, top + 3, 121, 18, barTop, barBottom, 2);
			g.SetColor(255, 255, 255);
			g.DrawString((!win) ? Language.TranslateText("敗北…", true) : Language.TranslateText("勝利!!", true), 120f, (float)(top + 6), 2);
			Lib.FillGradationRectV(g, left + 2, top + 22, TYPE_MEDAL_HISTORY_2, TYPE_QUEST_CLEAR, panelTop, panelBottom, 2);
			MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(left + 2), (float)(top + TYPE_NET_BATTLE_RESULT - 2), TYPE_LOSE);
			Vector searceForce = MyFormBase.apdat_.player_.GetSearceForce(false);
			// At most the first two members of the search force are drawn, 20 pixels apart, and
			// only the first gets a speech balloon.
			for (int i = 0; i < 2; i++)
			{
				if (searceForce.Size() > i)
				{
					Human human = (Human)searceForce.ElementAt(i);
					int anim = (!win) ? TYPE_OPEN_QUEST : TYPE_LOSE;
					human.crew_.Draw(g, left + TYPE_LOG_PAGE - 20 * i, top + TYPE_TEAM_GET_EXP, 0, anim, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[anim].GetMaxFrame());
					if (i == 0)
					{
						Balloon.DrawFukidashi(g, (!win) ? 23 : TYPE_TREASURE_LV_UP_DIALOG, left + TYPE_LOG_PAGE, top + TYPE_OPEN_QUEST);
					}
				}
			}
			// On a loss, a casket icon with the reserved count is added only when at least one
			// casket is reserved.
			if (!win)
			{
				int casketCount = MyFormBase.apdat_.player_.reserveCasket_.Size();
				if (0 < casketCount)
				{
					int iconX = left + TYPE_MEDAL_SHOP;
					int iconY = top + TYPE_SURVEY_CLEAR;
					MyFormBase.apdat_.resGame_.DrawSeb(g, (float)iconX, (float)iconY, TYPE_START_GAME);
					MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(iconX + 14), (float)iconY, 30, 13);
					MyFormBase.apdat_.DrawNumImage(g, 30, (long)casketCount, iconX + 25, iconY);
				}
			}
		}

		private void InitAddShipSize()
		{
		}

		/// <summary>
		/// Step 0 runs event 5. Step 1 counts fadeFrame_ for 11 frames and then rebuilds the map.
		/// Step 2 counts another 11 frames. Step 3 closes the form and runs event 6.
		/// </summary>
		private bool ProAddShipSize()
		{
			this.formMan_.DrawAllForms();
			if (this.processStep_ == 0)
			{
				MyFormBase.apdat_.eventList_[5].ExeEvent();
				this.processStep_ = 1;
			}
			else if (this.processStep_ == 1)
			{
				this.fadeFrame_++;
				if (10 < this.fadeFrame_)
				{
					this.fadeFrame_ = 0;
					// The battle groups, drop items and merchants are replaced with empty
					// collections before the ship is rebuilt.
					MyFormBase.apdat_.player_.battleGroup_ = new Vector[2];
					MyFormBase.apdat_.player_.battleGroup_[0] = new Vector();
					MyFormBase.apdat_.player_.battleGroup_[1] = new Vector();
					MyFormBase.apdat_.player_.dropItems_ = new Vector();
					MyFormBase.apdat_.merchants_ = new Vector<Merchant>();

					Ship ship = MyFormBase.apdat_.player_.currentShip_.GetShip();
					// The deck is rebuilt from the first ship entry's deck map, chosen by the
					// current extension number.
					ship.deck_ = DeckMap.Create(ship, (int)MyFormBase.apdat_.shipList_[0].deckMapID_[MyFormBase.apdat_.player_.shipExtensionNum_.Get()], 0, 0);
					int[] connect = ship.deck_.connectPoint_[0];
					MyFormBase.apdat_.player_.currentShip_.AddCommandPlayerShipOpenSlope(3);
					Wharf wharf = MyFormBase.apdat_.player_.wharf_;
					// The wharf is placed relative to the deck's first connect point. It is offset
					// by the wharf's port point, and the net X shift is -1 after the -2 and +1.
					int dx = connect[0] - 2 - wharf.wharfMap_.portPoint_[0];
					int dy = connect[1] - wharf.wharfMap_.portPoint_[1];
					int[] cellPos = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellPos(dx + 1, dy);
					wharf.SetPosition(cellPos[0], cellPos[1], 0);
					this.AddShipInMap();
					// AddShipInMap runs once, or twice when the extension number is even.
					if (MyFormBase.apdat_.player_.shipExtensionNum_.Get() % 2 == 0)
					{
						this.AddShipInMap();
					}
					MyFormBase.apdat_.frmGame_.ResetOffscreen();
					this.processStep_ = 2;
				}
			}
			else if (this.processStep_ == 2)
			{
				this.fadeFrame_++;
				if (10 < this.fadeFrame_)
				{
					this.processStep_ = 3;
				}
			}
			else if (this.processStep_ == 3)
			{
				this.Pop();
				MyFormBase.apdat_.eventList_[6].ExeEvent();
				return true;
			}
			return true;
		}

		private void DrawAddShipSize(Graphics g)
		{
			if (this.processStep_ == 1 || this.processStep_ == 2)
			{
				// FadeEffect's flag is true only in step 1, so the two fade phases are drawn with
				// opposite flags, each driven by its own fadeFrame_ count.
				this.FadeEffect(g, this.processStep_ == 1, this.fadeFrame_);
			}
		}
	}
}
