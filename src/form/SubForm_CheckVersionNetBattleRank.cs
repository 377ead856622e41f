/*
 * Implements several SubForm screens, each a set of Create, Init, Pro and Draw methods keyed on
 * processStep_: a bounty crew picker, a version check, a camera move to a map event, a net battle
 * BP ranking list, and setup for a free force edit. Each Pro method runs once per frame, moves
 * processStep_ forward and returns the result of Push or Pop when it opens or closes a form. The
 * Draw methods read the same processStep_ together with the shared fields value1_, value2_, ary1_,
 * select_, scrollValue_ and camY_. The network screens start a JThread on this JRunnable, then
 * wait until th_ is null and read threadState_ to see how the work ended.
 */
using Balloon = data.Balloon;
using form;
using game;
using game.map;
using main;
using ext.util;
using system;
using java.lang;
using bririlin.unity;
using bririlin.unity.io;
using bririlin.unity.secure;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.common.cfg;
using data;
using Assets.MonkeyScript;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Step 0 browses the bounty list in ary1_, and step 1 shows the choice between recruiting
		/// and cashing in the crew at select_; value1_ holds which of the two is chosen.
		/// </summary>
		private bool ProNetBattleGetCrew()
		{
			formMan_.DrawAllForms();
			if (processStep_ == 0)
			{
				SetSoftLabel(19, 0);
				SlipScrollControl(ary1_.Size(), 5, 24);
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					value1_ = (XInt)0;
					processStep_ = 1;
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
				else if (apdat_.IsPushSoftLabel(19))
				{
					// Cycles the sort or display column, so value2_ alternates between 0 (prize
					// amount) and 1 (master job count).
					value2_ = (XInt)(((int)value2_ + 1) % 2);
				}
			}
			else if (processStep_ == 1)
			{
				// A dialog left in dialog_ means the crew-full question was answered; result 0
				// opens the goodbye form so a crew member can be let go, and either answer returns
				// to the list.
				if (dialog_ != null)
				{
					int result = dialog_.result_;
					dialog_ = null;
					if (result == 0)
					{
						Push(CreateFriendGoodBye());
					}
					processStep_ = 0;
					return true;
				}
				SetSoftLabel(0, 3);
				formMan_.DrawAllForms();
				if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					// Adding 1 and taking modulo 2 toggles the two-option cursor whichever key is
					// pressed: 0 becomes 3 % 2 = 1, and 1 becomes 4 % 2 = 0.
					value1_ = (XInt)(((int)value1_ + 1 + 2) % 2);
				}
				else if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					Character crew = (Character)ary1_.ElementAt(select_);
					if ((int)value1_ == 0)
					{
						// Checks run in this order: crew room, then money, then medals. Nothing is
						// deducted until all three pass, so any failed check leaves the player's
						// money and medals unchanged.
						if (!apdat_.player_.IsCrewAddCheck())
						{
							dialog_ = MakeDialog(Language.TranslateText("これ以上船員を増やせません\n船員と別れますか", true), BUTTONSTR_HAI_IIE);
							return Push(dialog_);
						}
						long price = crew.GetPrizeFriendPrice();
						int medal = crew.GetFriendMedalCost();
						if (apdat_.player_.GetMoney() < price)
						{
							processStep_ = 0;
							// Not enough money runs event 107 from the event list rather than
							// opening a dialog from this form.
							apdat_.eventList_[107].ExeEvent();
							return true;
						}
						if (apdat_.player_.GetResearchPoint(1) < medal)
						{
							processStep_ = 0;
							return Push(Player.CreateLowCostDialog(2, medal));
						}
						// Both costs are taken only after both checks have passed; the medal cost
						// comes out of research point slot 1.
						apdat_.player_.AddMoney(2, -price);
						apdat_.player_.AddResearchPoint(0, 1, -medal);
						MonkeyGameLog.SendPlayerCoinData(0 + "", medal + "", apdat_.GetMedal() + "", "SFPRIZON_CREW_LIST_FRIEND", "2");
						// This form is popped before the confirmation form is pushed, so the
						// decide form replaces the list instead of opening on top of it.
						Pop();
						MonkeyGameLog.SendPlayerCharacterData(crew.jobID_, crew.modelID_, MonkeyGameLog.CharacterDoType.@get, default(MonkeyGameLog.CharacterGetType), "SFPRIZON_CREW_LIST_FRIEND", apdat_.humans_[0].Size(), apdat_.GetHumanSizeByZhiye(crew.jobID_));
						return Push(CreateDecideNewFriend(crew));
					}
					else if ((int)value1_ == 1)
					{
						// Cashing in adds the crew's prize price, which is a different amount from
						// the recruit price GetPrizeFriendPrice, and closes the form.
						apdat_.player_.AddMoney(2, crew.GetPrizePrice());
						return Pop();
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					processStep_ = 0;
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the bounty list window. In step 1 it also draws a full-screen overlay for the
		/// selected crew, with the two choices and the cost line for the highlighted choice.
		/// </summary>
		private void DrawNetBattleGetCrew(Graphics g)
		{
			DrawWindow(g, 229, 181, 0, WINDOW_OFFSET_Y, Language.TranslateText("賞金首", true));
			g.SetColor(255, 255, 255);
			string title = "";
			if ((int)value2_ == 0)
			{
				title = LT("賞金額");
			}
			if ((int)value2_ == 1)
			{
				title = LT("ｼﾞｮﾌﾞﾏｽﾀｰ");
			}
			if ((int)value2_ == 2)
			{
				title = LT("職業");
			}
			if (Jp())
			{
				g.DrawString(title, 169, 27);
			}
			else
			{
				g.DrawString(title, 217, 27, 4);
			}
			g.SetColor(191, 172, 147);
			g.DrawRect(10, 44, 208, 128);
			g.SetColor(219, 208, 196);
			g.DrawRect(11, 45, 206, 126);
			g.SetColor(246, 247, 243);
			g.FillRect(12, 46, 205, 125);
			int y = 51;
			int top = y + 1;
			if (processStep_ == 0)
			{
				AddTouchSlipScroll(g, 0, top, 228, 114, 24, ary1_.Size(), 6);
				DrawSlipScroll(g, 221, 44, 128, ary1_.Size(), 6);
			}
			g.SetClip(0, top, 228, 114);
			// Draws one row more than the five that fit, so a row that is only partly scrolled
			// into view is still drawn; the clip set just above trims it.
			for (int i = scrollValue_; i < scrollValue_ + 5 + 1 && i < ary1_.Size(); i++)
			{
				// Rows are 24 px apart and shifted by camY_; for example, i = 3 with camY_ = 48
				// gives y = 52 + 72 - 48 - 2 = 74.
				y = top + 24 * i - (int)camY_ - 2;
				Character crew = (Character)ary1_.ElementAt(i);
				if (processStep_ == 0)
				{
					FillCommandArea(g, select_ == i, 16, y + 1, 196, 15, Camera(131072 | i));
				}
				int offsetX = -12;
				g.ClipRect(21 + offsetX, y, 21, 17, true);
				// Only the selected crew animates, using loopCounter_ wrapped to the body sprite's
				// frame count; every other crew stays on frame 0.
				crew.Draw(g, 33 + offsetX, y + 24, 0, 5, select_ != i ? 0 : loopCounter_ % apdat_.resBody_.seb[5].GetMaxFrame());
				g.PopClip();
				apdat_.resWindow_.DrawSeb(g, 45 + offsetX, y + 2, 7, 1);
				apdat_.DrawNumImage(g, 37, crew.GetReaderLv(), 54 + offsetX, y + 4 + 8 - 2);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(crew.GetJobName(), 62 + offsetX, y + 4);
				if ((int)value2_ == 0)
				{
					Lib.DrawMoney(g, crew.GetPrizePrice(), 203, y + 4, 4, 1);
				}
				else if ((int)value2_ == 1)
				{
					int masterCount = crew.masterJob_.Size();
					// The master job badge is drawn only when the crew has at least one master
					// job.
					if (0 < masterCount)
					{
						int mx = 171;
						int my = y + 4;
						apdat_.resWindow_.DrawSeb(g, mx, my, 53);
						apdat_.DrawNumImage(g, 30, masterCount, mx + 18, my, 0, 2);
					}
				}
				g.SetColor(241, 232, 216);
				g.FillRect(12, y + 18, 205, 1);
			}
			g.ClearClip();
			DrawMiniBox(g, 8, 177, 214);
			g.SetColor(AppData.COLOR_FONT_BLACK);
			g.DrawString2(LF("10,,+1"), LT("１人だけ仲間or清算できます"), 114, 181, 2);
			if (processStep_ == 1)
			{
				g.SetOrigin(0, 0);
				FillFullAlpha(g);
				Lib.SetCenterOrigin(g);
				int offsetY = -20;
				apdat_.DrawSubBox(g, 24, 81 + offsetY, 193, 26);
				Character crew = (Character)ary1_.ElementAt(select_);
				g.SetColor(255, 255, 255);
				g.DrawString(crew.GetJobName(), 120, 89 + offsetY, 2);
				int bx = 0;
				int by = 111 + offsetY;
				int bw = 240;
				// With offsetY = -20 the gold band starts at y 91 and is 73 px tall, so it sits
				// under the two choice boxes.
				int bh = 53 + JMath.Abs(offsetY);
				Lib.FillGradationRectV(g, bx, by, bw, bh, Lib.GetColorOfRGB(247, 218, 114), Lib.GetColorOfRGB(255, 253, 201), 2);
				g.SetColor(214, 152, 41);
				g.FillRect(bx, by, bw, 1);
				g.FillRect(bx, by + bh, bw, 1);
				apdat_.jobList_[0].DrawSample(g, 0, 37, 159, 5, 0);
				apdat_.jobList_[0].DrawSample(g, 0, 87, 159, 6, 0);
				crew.Draw(g, 62, 153, 0, 50, 0);
				Balloon.DrawFukidashi(g, 21, 62, 134);
				int masterCount = crew.masterJob_.Size();
				if (0 < masterCount)
				{
					int mx = 26;
					int my = 118 + offsetY;
					int shift = 0;
					if (!Jp())
					{
						shift = -10;
					}
					apdat_.resWindow_.DrawSeb(g, mx + shift, my, 92);
					int[] sprite = apdat_.resWindow_.seb[92].GetSprite(0, 1);
					if (AppData.isKO())
					{
						my--;
					}
					// The number is placed from the badge sprite's own data (entries 6 and 7 of
					// GetSprite), so it follows the badge. The same -10 shift used for the badge
					// is applied here when the language is not Japanese.
					apdat_.DrawNumImage(g, 30, masterCount, mx - (!Jp() ? 10 : 0) + sprite[6] + 1, my + sprite[7] + 2, 0, 2);
				}
				// With offsetY = -20, cy starts at 115 - 20 + 5 = 100, and each box moves 23 + 10
				// = 33 px down, which puts the second box at 133.
				int cy = 115 + offsetY + JMath.Abs(offsetY) / 4;
				for (int i = 0; i < 2; i++)
				{
					_drawSelectBox(g, i != 0 ? Language.TranslateText("清算する", true) : Language.TranslateText("仲間にひきこむ", true), 106, cy, i == (int)value1_, Slist(917504 | i, 0));
					cy += 23 + JMath.Abs(offsetY) / 2;
				}
				apdat_.DrawSubBox(g, 2, 168, 236, 26);
				g.SetColor(255, 255, 255);
				if ((int)value1_ == 0)
				{
					int medal = crew.GetFriendMedalCost();
					long price = crew.GetPrizeFriendPrice();
					if (0 < medal)
					{
						string head = LT("<0>Ｇと", AppData.CommaSeparate(price));
						string tail = Language.TranslateText("で「仲間」にします", true);
						int headWidth = g.GetFont(null).StringWidth(head);
						int tailWidth = g.GetFont(null).StringWidth(tail);
						int medalWidth = 18 + Lib.GetNumWidth(medal) * 8;
						// Centers the mixed line of text, medal icon and number on x 120 by adding
						// up all the widths first. If headWidth is 60, GetNumWidth(medal) is 2
						// (medalWidth 34) and tailWidth is 80, the total is 178 and dx starts at
						// 31.
						int dx = 120 - (headWidth + 2 + medalWidth + 2 + tailWidth) / 2;
						g.DrawString(head, dx, 176);
						dx += headWidth + 2;
						apdat_.resCom_.DrawSeb(g, dx, 174, 44, 1);
						dx += 18;
						apdat_.DrawNumImage(g, 30, medal, dx, 177);
						dx += Lib.GetNumWidth(medal) * 8 + 2;
						g.DrawString(tail, dx, 176);
					}
					else
					{
						g.DrawString2(LT("<0>Ｇで「仲間」にします", AppData.CommaSeparate(price)), 120, 176, 2);
					}
				}
				else
				{
					g.DrawString2(LT("<0>Ｇで「<co=255,25,25>清算</co>」します", AppData.CommaSeparate(crew.GetPrizePrice())), 120, 176, 2);
				}
				DrawJobExSkillBox(g, crew, 14, 198);
			}
		}

		/// <summary>
		/// Keeps the form to open after a successful check in nextForm_; the check itself begins in
		/// step 0 of ProCheckVersion.
		/// </summary>
		public static SubForm CreateCheckVersion(FormBase form)
		{
			SubForm subForm = new SubForm(TYPE_CHECK_VERSION);
			subForm.nextForm_ = form;
			return subForm;
		}

		private void InitCheckVersion()
		{
		}

		private bool ProCheckVersion()
		{
			if (processStep_ == 0)
			{
				th_ = new JThread(this);
                th_.Start();
				processStep_ = 1;
			}
			else if (processStep_ == 1)
			{
				// The update dialog has been answered: this form is popped in every case, and
				// result 0 also opens the app-exit form.
				if (dialog_ != null)
				{
					int result_ = dialog_.result_;
					dialog_ = null;
					Pop();

                    if (result_ == 0)
                    {
                        return Push(CreateAppliEnd());
                    }
                    return true;
				}

				// A null th_ is taken to mean the background work has finished. threadState_ 2
				// counts as success, and any other state is treated as failure.
				if (th_ == null)
				{
					if (threadState_ == 2)
					{
						// After a successful check, value1_ 0 leads to the update prompt, and any
						// other value moves on to nextForm_.
						if ((int)value1_ == 0)
						{
							dialog_ = MakeDialog(Language.TranslateText("最新版があります<br>アプリを再起動して下さい", true), Language.TranslateText("アプリ終了\tあとで", true), 1);
                            return Push(dialog_);
						}
						else
						{
							Pop();
							return Push(nextForm_);
						}
					}
					else
					{
						Pop();
						// A non-empty networkErr_ is shown as it is; otherwise a generic
						// connection failure message is shown.
						if (networkErr_ != null && 0 < StringEx.Length(networkErr_))
						{
							return Push(MakeDialog(networkErr_));
						}
						else
						{
							return Push(MakeDialog(Language.TranslateText("通信に失敗しました", true)));
						}
					}
				}
			}

			return true;
		}

		private void DrawCheckVersion(Graphics g)
		{
            DrawConnect(g, Language.TranslateText("通信中", true), frame_);
		}		

		/// <summary>
		/// The event id goes into value1_, and the target cursor position is truncated to whole
		/// numbers in endX_ and endY_.
		/// </summary>
		public static SubForm CreateCameraMoveToEvent(int eventID, MapBase map, float x, float y)
		{
			SubForm subForm = new SubForm(TYPE_CAMERA_MOVE_TO_EVENT);
			subForm.map_ = map;
			subForm.value1_ = (XInt)eventID;
			subForm.endX_ = (int)x;
			subForm.endY_ = (int)y;

			return subForm;
		}		

		/// <summary>
		/// orgScale_ is saved so that step 3 can ease the zoom back to it. If the target map is
		/// already the current one, the fade-out and fade-in steps are skipped and the move starts
		/// at step 2.
		/// </summary>
		private void InitCameraMoveToEvent()
		{
			backAlpha_ = false;
			orgScale_ = apdat_.frmGame_.GetScale();
			if (apdat_.player_.GetCurrentMap() == map_)
			{
				processStep_ = 2;
			}
		}

		private bool ProCameraMoveToEvent()
		{
			formMan_.DrawAllForms();
			if (processStep_ == 0)
			{
				// The fade takes 11 frames, because the switch happens only once fadeFrame_ goes
				// past 10.
				fadeFrame_++;
				if (10 < fadeFrame_)
				{
                    apdat_.frmGame_.ChangeState(0);
					
					int[] arr = apdat_.player_.MapIndexOf(map_);
					// The ship storey comes from MapIndexOf. When arr[0] is 0, arr[2] values 0, 1
					// and 2 map to storeys 1, 2 and 3, and any other arr[2] leaves the storey as
					// it was; a nonzero arr[0] always gives storey 1.
					if (arr[0] == 0)
					{
						if (arr[2] == 0)
						{
							apdat_.player_.SetShipStorey(1);
						}
						else if (arr[2] == 1)
						{
							apdat_.player_.SetShipStorey(2);
						}
						else if (arr[2] == 2)
						{
							apdat_.player_.SetShipStorey(3);
						}
					}
					else
					{
						apdat_.player_.SetShipStorey(1);
					}
					
					if (map_ is ShipInMap)
					{
						int[] pos = map_.GetCellCenter(0, 0);
						selectX_ = pos[0];
						selectY_ = pos[1];
					}
					else if (map_ is DeckMap)
					{
						// The start cell is taken from the deck of the player's current ship, not
						// from map_; it is the center of the first door chip, made relative to the
						// wharf when one is set.
						DeckMap deck = apdat_.player_.currentShip_.GetShip().deck_;
						DeckChip doorChip = (DeckChip)deck.doorChips_.ElementAt(0);
						int[] pos = deck.GetCellCenter((int)doorChip.GetAX(), (int)doorChip.GetAY());
						selectX_ = pos[0];
						selectY_ = pos[1];
						if(apdat_.player_.wharf_!=null)
						{
							selectX_ -= (int)apdat_.player_.wharf_.x_;
							selectY_ -= (int)apdat_.player_.wharf_.y_;
						}
					}
					fadeFrame_ = 0;
					apdat_.frmGame_.SetCursor(selectX_, selectY_);
					processStep_ = 1;
				}
			}
			else if (processStep_ == 1)
			{
				fadeFrame_++;
				if (10 < fadeFrame_)
				{
					processStep_ = 2;
				}
			}
			else if (processStep_ == 2)
			{
				// Spends 10 frames easing the zoom from the current scale toward 100. Each of
				// those frames copies the player cursor into selectX_ and selectY_, so the pan
				// that follows starts from wherever the cursor is when the zoom ends.
				scaleFrame_++;
				if (10 >= scaleFrame_)
				{
					int scaleValue = apdat_.frmGame_.GetScale();
					apdat_.frmGame_.SetScale(Graph.Easing(scaleValue, 100, 10, scaleFrame_, 100));
					int[] c = apdat_.player_.GetCursor();
					selectX_ = c[0];
					selectY_ = c[1];
					return true;
				}
				// Pans the cursor from the selection to endX_ and endY_ over frames 1 to 39. At
				// frame 40 the event in value1_ runs, but only if Lib.CheckLength accepts that
				// index.
				frame_++;
				if (frame_ < 40)
				{
					int x = Graph.Easing(selectX_, endX_, 40, frame_, 80);
					int y = Graph.Easing(selectY_, endY_, 40, frame_, 80);
					apdat_.player_.SetCursor(x, y);
					apdat_.frmGame_.SetCursor(x, y);
				}
				else
				{
					if (Lib.CheckLength(apdat_.eventList_, (int)value1_))
					{
						apdat_.eventList_[(int)value1_].ExeEvent();
					}
					scaleFrame_ = 0;
					processStep_ = 3;
				}
			}
			else if (processStep_ == 3)
			{
				// Eases the zoom back to the scale saved in Init over 10 frames, then refreshes
				// the map info and the offscreen buffer before closing the form.
				scaleFrame_++;
				if (10 >= scaleFrame_)
				{
					apdat_.frmGame_.SetScale(Graph.Easing(apdat_.frmGame_.GetScale(), orgScale_, 10, scaleFrame_, 100));
					return true;
				}
				apdat_.player_.UpdataMapInfo();
                apdat_.frmGame_.ResetOffscreen();
                return Pop();
			}
			return true;
		}

		private void DrawCameraMoveToEvent(Graphics g)
		{
			// Step 0 passes true to fade out before the map change, and step 1 passes false to
			// fade back in.
			if (processStep_ == 0 || processStep_ == 1)
			{
                FadeEffect(g, processStep_ == 0, fadeFrame_);
			}
		}
		
		private void InitNetBattleRank()
		{
		}
		
		private bool ProNetBattleRank()
		{
			// dialog_ here is the battle dialog from CreateRankingBattle. Answer 0 together with
			// non-null battle data opens the challenge form and then returns the result of Pop;
			// any other answer just clears the dialog.
			if (dialog_ != null)
			{
				int result = dialog_.result_;
				NetBattleData netBattleData = dialog_.netBattleData_;
				dialog_ = null;
				if (0 == result && netBattleData != null)
				{
					Push(CreateChallengeBattle(netBattleData));
					return Pop();
				}
			}
			
			if (processStep_ == 0)
			{
				th_ = new JThread(this);
				th_.Start();
				processStep_ = 1;
			}
			else if (processStep_ == 1)
			{
				if (th_ == null)
				{
					// A null ary1_ means ReloadNetRankData threw, so it is treated the same as
					// threadState_ 3, as a connection failure.
					if (threadState_ == 3 || ary1_ == null)
					{
						Pop();
						return Push(MakeDialog(Language.TranslateText("通信に失敗しました", true)));
					}
					else if (threadState_ == 2)
					{
						// A successful load that returns no entries closes the form and shows a
						// no-data message instead of an empty list.
						if (ary1_.Size() <= 0)
						{
							Pop();
							return Push(MakeDialog(Language.TranslateText("没有数据", true)));
						}
						processStep_ = 2;
					}
					else
					{
						return Pop();
					}
				}
			}
			else if (processStep_ == 2)
			{
				// Rows are 40 px tall and four fit on screen, which matches the row height and the
				// scroll call in DrawNetBattleRank.
				SlipScrollControl(ary1_.Size(), 4, 40);
				
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					// A challenge is refused during a quest, during a survey and during a pirate
					// battle; the checks run in that order and the first one that matches supplies
					// the message.
					if (apdat_.player_.searchCourse_ != null)
					{
						return Push(MakeDialog(Language.TranslateText("クエスト中は<br>対戦できません", true)));
					}
					else if (apdat_.player_.surveyCourse_ != null)
					{
						return Push(MakeDialog(Language.TranslateText("測量中は<br>対戦できません", true)));
					}
					else if (apdat_.player_.currentShip_ != null && apdat_.player_.currentShip_.IsPirateBattle())
					{
						return Push(MakeDialog(Language.TranslateText("対戦中は<br>対戦できません", true)));
					}
					object[] obj = ((object[])ary1_.ElementAt(select_));
					string name = (string)obj[0];
					int[] data = (int[])obj[1];
					BririlinService service = BririlinService.GetInstance();
					// Compares the player's friend id with the row's id, both as strings, so the
					// player cannot challenge themselves.
					if (service.GetFriendId().Equals("" + data[0]))
					{
						return Push(Language.TranslateText("自分には挑戦できません", true));
					}
					dialog_ = CreateRankingBattle("" + data[0]);
					return Push(dialog_);
				}
				else if(apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			return true;
		}
		
		private void DrawNetBattleRank(Graphics g)
		{
			if (processStep_ == 0 || processStep_ == 1)
			{
                DrawConnect(g, Language.TranslateText("通信中", true), loopCounter_);
			}
			else
			{
                DrawWindow(g, 229, 181, 0, WINDOW_OFFSET_Y - 16, Language.TranslateText("Net対戦ﾊﾞﾄﾙﾎﾟｲﾝﾄランキング", true), 0, 0, true, true, true);
                DrawWindowSubFrame(g, 4, 14, 216, 164);
				AddTouchSlipScroll(g, 2, 16, 219, 160, 40, ary1_.Size(), 5);
                DrawSlipScroll(g, 223, 16, 162, ary1_.Size(), 5);
				g.SetClip(2, 16, 219, 160);
				int selectIndex = 0;
				for (int i = scrollValue_; i < scrollValue_ + (4 + 1) && i < ary1_.Size(); i++)
				{
					object[] obj = (object[])ary1_.ElementAt(i);
					DrawNetRankBox(g, i, obj, 2, 16 + i * 40 - (int)camY_);
					AddTouchSlipClick(g, 2, 16 + i * 40 - (int)camY_, 219, 40, 131072 | i);
					if (select_ == i)
					{
						selectIndex = i;
					}
				}
				// selectIndex stays 0 unless select_ is among the rows drawn, and the orange
				// highlight frame is drawn at that row's position.
				int sy = selectIndex * 40 + 16 - 1 - (int)camY_;
				g.SetColor(236, 130, 61);
				g.DrawRect(2, sy, 218, 42);
				g.DrawRect(4, sy + 2, 214, 38);
				g.SetColor(255, 211, 117);
				g.DrawRect(3, sy + 1, 216, 40);
				apdat_.resCom_.DrawSeb(g, 8, sy + 24, 4);
				g.ClearClip();
				DrawMiniBox(g, 0, 182, 229);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				int y = 185;
				g.DrawString(Language.TranslateText("自分", true), 4, y);
				// list1_ holds the player's own rank and BP; without exactly two values a
				// placeholder rank is shown instead.
				if (list1_ != null && list1_.Length == 2)
				{
					g.DrawString(LT("BP <0>pt", AppData.CommaSeparate(list1_[1])), 52, y);
					g.DrawString(LT("<0>位", (long)list1_[0]), 211, y, 4);
				}
				else
				{
					g.DrawString(LT("--位"), 211, y, 4);
				}
			}
		}
		
		/// <summary>
		/// The rank parameter is overwritten with data[6], the shared-rank index made in
		/// ReloadNetRankData. Index 0 uses number sprite 53, indexes 1 to 4 use 27, and all others
		/// use 31; the number shown is that index plus 1.
		/// </summary>
		private void DrawNetRankBox(Graphics g, int rank, object[] obj, int x, int y)
		{
			string name = (string)obj[0];
			int[] data= (int[])obj[1];
			rank = data[6];
			g.SetColor(174, 205, 232);
			g.FillRect(x + 2, y, 216, 1);
			DrawCharBox(g, null, 0, x + 3, y + 1, 0);
			int seType = 31;
			if (rank == 0)
			{
				seType = 53;
			}
			else if(rank <= 4)
			{
				seType = 27;
			}
			if (Jp() || Language.GetLanguageCode().Equals("ko"))
			{
				//ランキング
				apdat_.DrawNumImage(g, seType, rank + 1, x + 21 + 3 - 3, y + 19 + 1, 0, 34);
                ResourceManager obj2 = apdat_.resWindow_;
                Graphics g2 = g;
                float x2 = x + 21 + 3 + 5 + Lib.GetNumWidth(rank);
                int y2 = y + 19 + 1 - 6;
				int frame;
				// Number sprite 31 draws its badge one pixel higher than sprites 53 and 27 do.
				if(seType == 31)
				{
					frame = 0;
				}
				else
				{
					frame = 1;
				}
				obj2.DrawSeb(g2, x2, y2 + frame, 101);
			}
			else
			{
				//ランキング
				int ar = rank+1;
				apdat_.DrawNumImage(g, seType, ar, x + 17 + 10, y + 19 + 1, 0, 34);
                ResourceManager obj2 = apdat_.resWindow_;
                Graphics g2 = g;
				// In other languages the badge is centered on x + 17 using the width of the
				// displayed rank, while the number starts at x + 27.
				float x2 = x + 17 - Lib.GetNumWidth(ar) * 8 / 2;
                int y2 = y + 19 + 1 - 6;
				int frame;
				if (seType == 31)
				{
					frame = 0;
				}
				else
				{
					frame = 1;
				}
				obj2.DrawSeb(g2, x2, y2 + frame, 101);
			}
			g.SetColor(AppData.COLOR_FONT_BLACK);
			//名前
			g.DrawString(LF("10,,+1"), name, x + 50, y + 5);
			g.DrawString(LF("10,+4,+1"), LT("ランク:") + data[2], x + 2 + 219 - 12, y + 5, 4);
			g.DrawString(LF("10,,+1"), LT("BP <0>pt", AppData.CommaSeparate(data[5])), x + 50, y + 24);
			g.DrawString(LF("10,+4,+1"), LT("<0>勝 <1>敗", data[3] + "\t" + data[4]), x + 2 + 219 - 12, y + 24, 4);
		}
		
		/// <summary>
		/// Runs on the worker thread. It fills ary1_ with up to 100 entries ordered by v8 (BP) from
		/// high to low, each as {name, int[7]}, and fills list1_ with the player's own rank and BP.
		/// </summary>
		private void ReloadNetRankData()
		{
			BririlinService service = BririlinService.GetInstance();
			// Logs in first when needed, so the ranking query runs with a session.
			if (!service.IsLogin())
			{
				service.ConnectLogin(true, false);
			}
            threadState_ = 1;
            try
			{
				string val = "friendid, number, v0, v1, v2, v3, v4, v8, t_user.name";
				string hantei = "pid=" + Config.PID + ", ban=0, is_alive=1, reg_friend=1, d0=1, pkgid=" + service.GetPackageId();
				GameDataRecord[][] result = service.ConnectGameDataRanking(service.GetFriendId(), val, hantei, "v8", "100", true, "DESC");
				ary1_ = new java.util.Vector();
				int rank = 0;
				int lastData = -1;
				if (result[0] != null)
				{
					for(int i=0; i<result[0].Length; i++)
					{
						int[] data = new int[7];
						string name = Lib.ConvBlockWord(result[0][i].GetString("t_user.name"));
						data[0] = result[0][i].GetFriendId();
						data[1] = result[0][i].GetNumber();
						data[2] = (int)result[0][i].GetValue("v0"); // ランク
						data[3] = (int)result[0][i].GetValue("v1") + (int)result[0][i].GetValue("v3");     // 勝ち数
						data[4] = (int)result[0][i].GetValue("v2") + (int)result[0][i].GetValue("v4");     // 負け数
						data[5] = (int)result[0][i].GetValue("v8");     // BP
						// Entries with equal BP share a rank, and the next different BP moves up
						// by one without gaps; BP values 500, 500, 420 give indexes 0, 0, 1, shown
						// as ranks 1, 1, 2.
						if (lastData == -1)
						{
							rank = 0;
							lastData = data[5];
						}
						else if (lastData != data[5])
						{
							rank++;
							lastData = data[5];
						}
						data[6] = rank;
						ary1_.Add(new object[]{name, data});
					}
				}
				// result[1] holds the player's own record. If reading _rank or v8 fails, list1_ is
				// set to null so the footer shows the placeholder rank instead.
				if (result[1] != null && result[1].Length > 0 && result[1][0] != null)
				{
					try
					{
						//ランキング順位
						//自分のBP
						list1_ = new int[]{(int)result[1][0].GetValue("_rank"), (int)result[1][0].GetValue("v8")};
					}
					catch (System.Exception e)
					{
						if (Config.DEBUG)
							Log.Info(e);
						list1_ = null;
					}
				}
				
			}
			catch (System.Exception e)
			{
				// Clearing ary1_ before rethrowing lets ProNetBattleRank see the failure through
				// the null list.
				ary1_ = null;
                throw e;
            }
		}
		
		private static SubForm CreateFreeEditForce(bool quest)
		{
			SubForm subForm = new SubForm(TYPE_FREE_EDIT_FORCE);
			// mode_ is 0 for a quest edit and 1 otherwise.
			subForm.mode_ = ((!quest) ? 1 : 0);
			return subForm;
		}
		
		private void InitFreeEditForce()
		{
			// Releases the images in use before loading the event resources from record (1, 32).
			// It also resets the ForceEditData singleton, so each edit starts from its Init state.
			Lib.AllUnuseImage();
			resEvent_ = new ResourceManager(null, null, null, null, null, null, null);
			resEvent_.Load(RecordStore.ReadRecord(1, 32), 3);
			ForceEditData.GetInstance().Init();
		}
	}
}
