/*
 * Runs two screens of this form: a daily login-bonus popup and a list of captured prisoners. The
 * login bonus steps through three timed animation stages in ProLoginBonus, which DrawLoginBonus
 * renders from processStep_ and frame_, then waits for input to grant value2_ research points. The
 * prisoner list is built once by InitPrizonCrewList into ary1_, whose rows are either null (the
 * leading bulk-action row or padding) or {crew, prison location, one-byte check flag}.
 * ProPrizonCrewList is a state machine on processStep_: step 0 handles selection, step 1 recruits
 * or releases one prisoner, step 2 exchanges many for money and step 3 moves them onto the ship.
 * Each confirmation dialog is pushed and stored in dialog_, and its result_ is read on a later
 * call in the step that pushed it.
 */
using System;

namespace form
{
	public partial class SubForm : MyFormBase, global::java.lang.JRunnable
	{
		private bool ProLoginBonus()
		{
			// value1_ acts as a one-shot flag, so sound 26 plays only on the first call.
			if ((int)this.value1_ == 0)
			{
				this.value1_ = (global::bririlin.unity.secure.XInt)1;
				MyFormBase.apdat_.PlaySe(26);
			}
			this.formMan_.DrawAllForms();
			// Steps 0 to 2 advance on their own. Starting from frame_ 0, each call adds one, and
			// when frame_ reaches 11 it resets and the step moves on. DrawLoginBonus therefore
			// sees frame_ values 0 to 10 in each step.
			if (this.processStep_ < 3)
			{
				this.frame_++;
				if (10 < this.frame_)
				{
					this.frame_ = 0;
					this.processStep_++;
				}
			}
			else
			{
				// Key pulse 2 counts as accepting only without the subscription bonus, and in that
				// case the subscription page is opened afterwards.
				bool flag = this.canvas_.CheckKeyPulse(2) && !MyFormBase.apdat_.IsSubscriptionBonus();
				if (this.canvas_.CheckKeyPulse(game.Def.KY_ACTION) || MyFormBase.apdat_.IsPushSoftLabel(3) || flag)
				{
					if (MyFormBase.apdat_.IsSubscriptionBonus())
					{
						// The 20 added here matches the +20 badge drawn in DrawLoginBonus. For
						// example, a bonus of 10 is granted as 30.
						this.value2_ = (global::bririlin.unity.secure.XInt)((int)this.value2_ + 20);
					}
					MyFormBase.apdat_.player_.AddResearchPoint(1, 1, (int)this.value2_);
					// The form pops before the billing page is pushed, so that page follows the
					// bonus rather than sitting under it.
					this.Pop();
					Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(1 + string.Empty, this.value2_ + string.Empty, MyFormBase.apdat_.GetMedal() + string.Empty, "subProLoginBonus", "1");
					if (flag)
					{
						this.Push(system.form.BillingForm.CreateSubscriptionPage());
					}
					MyFormBase.apdat_.AutoSave();
				}
			}
			return true;
		}

		private void DrawLoginBonus(global::bririlin.unity.ui.Graphics g)
		{
			ext.util.Lib.SetCenterOrigin(g);
			// In step 0 the banner grows from the centre point (120, 120 + offset), with Easing
			// given 1 to 240 for width and 1 to 60 for height over 10 frames.
			if (this.processStep_ == 0)
			{
				int num = 120;
				int num2 = 120 + MyFormBase.WINDOW_OFFSET_Y;
				int num3 = 1;
				int num4 = 1;
				if (this.frame_ <= 10)
				{
					num3 = global::bririlin.unity.graph.Graph.Easing(1, 240, 10, this.frame_, 80);
					num4 = global::bririlin.unity.graph.Graph.Easing(1, 60, 10, this.frame_, 80);
				}
				// The corner is the centre minus half the size. At full size 240x60 this gives x 0
				// and y 90 + offset, which is exactly the fixed banner drawn from step 1 on, so
				// the switch between steps does not jump.
				ext.util.Lib.FillGradationRectV(g, num - num3 / 2, num2 - num4 / 2, num3, num4, ext.util.Lib.GetColorOfRGB(247, 218, 114), ext.util.Lib.GetColorOfRGB(255, 253, 201), 2);
				g.SetColor(214, 152, 41);
				g.FillRect((float)(num - num3 / 2), (float)(num2 - num4 / 2), (float)num3, 1f);
				g.FillRect((float)(num - num3 / 2), (float)(num2 + num4 / 2), (float)num3, 1f);
				return;
			}
			if (0 < this.processStep_)
			{
				int num5 = 0;
				int num6 = 90 + MyFormBase.WINDOW_OFFSET_Y;
				int num7 = 240;
				int num8 = 60;
				ext.util.Lib.FillGradationRectV(g, num5, num6, num7, num8, ext.util.Lib.GetColorOfRGB(247, 218, 114), ext.util.Lib.GetColorOfRGB(255, 253, 201), 2);
				g.SetColor(214, 152, 41);
				g.FillRect((float)num5, (float)num6, (float)num7, 1f);
				g.FillRect((float)num5, (float)(num6 + num8), (float)num7, 1f);
				int num9 = 13;
				int num10 = 70;
				// Only in step 1 does the title box slide in from x 240 to its resting x 13. In
				// later steps it stays at 13.
				if (this.processStep_ == 1)
				{
					num9 = global::bririlin.unity.graph.Graph.Easing(240, 13, 10, this.frame_, 100);
				}
				MyFormBase.apdat_.DrawSubBox(g, num9, num10, 213, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(global::bririlin.unity.util.Language.TranslateText("毎日起動 ボーナス", true), (float)(num9 + 106), (float)(num10 + 8), 2);
				MyFormBase.apdat_.jobList_[0].DrawSample(g, 0, num9 + 18, num10 + 23, 26, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[26].GetMaxFrame());
				MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(num9 + 193), (float)(num10 + 23), 4);
				g.SetColor(main.AppData.COLOR_FONT_GRAY);
				g.DrawString(MyFormBase.LT("<0> 日連続!!", string.Empty + MyFormBase.apdat_.player_.loginDays_), (float)(num5 + num7 / 2), (float)(num6 + 4), 2);
				g.SetColor(254, 250, 246);
				g.DrawRect((float)(num5 + 73), (float)(num6 + 18), 82f, 20f);
				g.SetColor(255, 246, 108);
				g.FillRect((float)(num5 + 73 + 1), (float)(num6 + 18 + 1), 81f, 19f);
				MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num5 + 81 - 4), (float)(num6 + 22 - 1), 44, 1);
				// The displayed amount is 0 in step 1, counts up toward value2_ during step 2, and
				// shows value2_ in full from step 3 on.
				int num11 = 0;
				if (this.processStep_ == 2)
				{
					num11 = global::bririlin.unity.graph.Graph.Easing(0, (int)this.value2_, 10, this.frame_, 100);
				}
				if (2 < this.processStep_)
				{
					num11 = (int)this.value2_;
				}
				MyFormBase.apdat_.DrawNumImage(g, 27, (long)num11, num5 + 108 - 3, num6 + 23, 0, 2);
				MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num5 + 120), (float)(num6 + 24 - 1), 9);
				int num12 = 87;
				// A two-digit amount pushes the subscription badge right, from 87 to 106. Sprite
				// 10 blinks in 12-tick halves of loopCounter_, so it shows for ticks 0 to 11,
				// hides for 12 to 23, and so on.
				if (10 <= num11)
				{
					if (this.loopCounter_ / 12 % 2 == 0)
					{
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num5 + 151), (float)(num6 + 24), 10);
					}
					num12 = 106;
				}
				if (MyFormBase.apdat_.IsSubscriptionBonus())
				{
					MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num12 + 73 + num5), (float)(26 + num6), 31, 14);
					MyFormBase.apdat_.DrawNumImage(g, 31, 20L, num12 + 73 + 8 + num5, 25 + num6);
				}
				// Step 3 is the waiting state in which ProLoginBonus accepts input, so the touch
				// area over the 240x60 banner is registered only here.
				if (this.processStep_ == 3)
				{
					g.SetColor(main.AppData.COLOR_COMMAND_BG);
					g.FillRect((float)(num5 + 74), (float)(num6 + 41), 82f, 15f);
					surface.GameView.AddTouch(g, 4, num5, num6, num7, num8);
					MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num5 + 159 + 3), (float)(num6 + 49), 3);
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString(global::bririlin.unity.util.Language.TranslateText("反映済み", true), (float)(num5 + num7 / 2 - 4), (float)(num6 + 43), 2);
					MyFormBase.apdat_.DrawSubscriptionAd(g, num5 + num7 / 2, num6 + num8 + 4, 1);
				}
			}
		}

		/// <summary>
		/// ary1_ and ary2_ start as the same vector. InitPrizonCrewList replaces ary1_ with wrapped
		/// rows for mode 1, leaving ary2_ as the caller's list, from which a recruited crew is also
		/// removed.
		/// </summary>
		public static SubForm CreateQuestClearPrizon(java.util.Vector v)
		{
			return new SubForm(38)
			{
				ary1_ = v,
				ary2_ = v,
				mode_ = 1
			};
		}

		public static SubForm CreatVisitCityPrizon()
		{
			return new SubForm(38)
			{
				mode_ = 2
			};
		}

		public static SubForm CreatePrizonShop()
		{
			return new SubForm(38)
			{
				mode_ = 3
			};
		}

		private void InitPrizonCrewList()
		{
			// isBase_ starts at 1 and is cleared in three cases: docked (state_ 3) at city id 0,
			// no current ship, or mode 3. When it is 0, releasing a prisoner pays out and bulk
			// exchange is offered; otherwise the bulk action moves prisoners onto the ship.
			this.isBase_ = 1;
			Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("prizecrew");
			if (MyFormBase.apdat_.player_.currentShip_ != null && MyFormBase.apdat_.player_.currentShip_.state_ == 3)
			{
				data.City city = MyFormBase.apdat_.player_.currentShip_.GetCity();
				if (city != null && city.id_ == 0)
				{
					this.isBase_ = 0;
				}
			}
			if (MyFormBase.apdat_.player_.currentShip_ == null)
			{
				this.isBase_ = 0;
			}
			if (this.mode_ == 3)
			{
				this.isBase_ = 0;
			}
			// Modes 0 and 3 rebuild the list from every prison chip on the current ship.
			if (this.mode_ == 0 || this.mode_ == 3)
			{
				this.ary1_ = new java.util.Vector();
				if (MyFormBase.apdat_.player_.currentShip_ != null)
				{
					game.Ship ship = MyFormBase.apdat_.player_.currentShip_.GetShip();
					for (int i = 0; i < ship.inMap_.Length; i++)
					{
						for (int j = 0; j < ship.inMap_[i].prisonChips_.Size(); j++)
						{
							game.map.ShipInChip shipInChip = (game.map.ShipInChip)ship.inMap_[i].prisonChips_.ElementAt(j);
							for (int k = 0; k < shipInChip.building_.captureCrew_.Size(); k++)
							{
								game.Crew crew = (game.Crew)shipInChip.building_.captureCrew_.ElementAt(k);
								// Each row holds the crew, its {map index, chip index} so later
								// steps can remove it from that chip's captureCrew_, and a
								// one-byte flag that left and right toggle in step 0.
								this.ary1_.AddElement(new object[]
								{
									crew,
									new int[]
									{
										i,
										j
									},
									new sbyte[1]
								});
							}
						}
					}
					// The list is padded with nulls up to prizonCrewMax_. For example, 3 prisoners
					// with a maximum of 5 adds 2 nulls, and nothing is added if the prisoners
					// already reach the maximum.
					for (int l = this.ary1_.Size(); l < MyFormBase.apdat_.player_.prizonCrewMax_.Get(); l++)
					{
						this.ary1_.AddElement(null);
					}
					// The null inserted at index 0 is the row that, when chosen in step 0,
					// triggers the bulk action.
					if (this.isBase_ == 0)
					{
						this.ary1_.InsertElementAt(null, 0);
					}
				}
			}
			else if (this.mode_ == 1)
			{
				// In mode 1 the passed crews get an empty location array. This marks them as held
				// in no ship prison, so removal is skipped for them and step 3 will place them.
				java.util.Vector vector = new java.util.Vector();
				vector.AddElement(null);
				for (int m = 0; m < this.ary1_.Size(); m++)
				{
					game.Crew crew2 = (game.Crew)this.ary1_.ElementAt(m);
					vector.AddElement(new object[]
					{
						crew2,
						new int[0],
						new sbyte[1]
					});
				}
				this.ary1_ = vector;
			}
			else if (this.mode_ == 2)
			{
				// Mode 2 lists the current ship's prisoners behind a leading null, without
				// padding.
				this.ary1_ = new java.util.Vector();
				this.ary1_.AddElement(null);
				if (MyFormBase.apdat_.player_.currentShip_ != null)
				{
					game.Ship ship2 = MyFormBase.apdat_.player_.currentShip_.GetShip();
					for (int n = 0; n < ship2.inMap_.Length; n++)
					{
						for (int num = 0; num < ship2.inMap_[n].prisonChips_.Size(); num++)
						{
							game.map.ShipInChip shipInChip2 = (game.map.ShipInChip)ship2.inMap_[n].prisonChips_.ElementAt(num);
							for (int num2 = 0; num2 < shipInChip2.building_.captureCrew_.Size(); num2++)
							{
								game.Crew crew3 = (game.Crew)shipInChip2.building_.captureCrew_.ElementAt(num2);
								this.ary1_.AddElement(new object[]
								{
									crew3,
									new int[]
									{
										n,
										num
									},
									new sbyte[1]
								});
							}
						}
					}
				}
			}
		}

		private bool ProPrizonCrewList()
		{
			// In modes 0 and 3 the form closes and shows a message when there is no ship or when
			// every row is null.
			if (this.mode_ == 0 || this.mode_ == 3)
			{
				if (MyFormBase.apdat_.player_.currentShip_ == null)
				{
					this.Pop();
					return this.Push(MakeDialog(global::bririlin.unity.util.Language.TranslateText("船がありません", true)));
				}
				bool flag = false;
				for (int i = 0; i < this.ary1_.Size(); i++)
				{
					if (this.ary1_.ElementAt(i) != null)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					this.Pop();
					return this.Push(MakeDialog(global::bririlin.unity.util.Language.TranslateText("牢屋に囚人がいません", true)));
				}
			}
			// The all-null check is repeated for every mode, so an empty list in modes 1 and 2
			// simply pops.
			if (this.processStep_ == 0)
			{
				bool flag2 = false;
				for (int i = 0; i < this.ary1_.Size(); i++)
				{
					if (this.ary1_.ElementAt(i) != null)
					{
						flag2 = true;
						break;
					}
				}
				if (!flag2)
				{
					return this.Pop();
				}
				// In mode 1, soft label 36 appears only with a ship. Label 35 becomes 29 when
				// there is no ship and isBase_ is 0, and 29 is the label read below as the
				// bulk-exchange shortcut.
				if (this.mode_ == 1)
				{
					int num = (MyFormBase.apdat_.player_.currentShip_ != null) ? 36 : 0;
					int num2 = 35;
					if (MyFormBase.apdat_.player_.currentShip_ == null && this.isBase_ == 0)
					{
						num2 = 29;
					}
					base.SetSoftLabel(num, num2);
				}
				else
				{
					base.SetSoftLabel(19, 3);
				}
				bool flag3 = MyFormBase.apdat_.IsPushSoftLabel(29);
				base.SlipScrollControl(this.ary1_.Size(), 5, 24);
				// Check flags can be edited only when isBase_ is 0 and a ship exists. Left or
				// right flips the selected row's flag between 0 and 1, and CheckLength keeps
				// select_ within the list.
				bool flag4 = this.isBase_ == 0 && MyFormBase.apdat_.player_.currentShip_ != null;
				if (flag4)
				{
					object[] array = null;
					if (ext.util.Lib.CheckLength(this.ary1_, this.select_))
					{
						array = (object[])this.ary1_.ElementAt(this.select_);
					}
					if (array != null && (this.canvas_.CheckKeyRepeat(game.Def.KY_LEFT) || this.canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)))
					{
						sbyte[] array3 = (sbyte[])array[2];
						array3[0] = (sbyte)((array3[0] == 0) ? 1 : 0);
					}
				}
				string text = global::bririlin.unity.util.Language.TranslateText("まとめて船へ移します<br><co=128,128,128>※拠点に連れていきましょう※</co>", true);
				if (this.canvas_.CheckKeyPulse(game.Def.KY_ACTION) || flag3)
				{
					object[] array4 = (object[])this.ary1_.ElementAt(this.select_);
					// Because of operator precedence, soft label 29 starts the bulk action
					// whatever row is selected. Otherwise the selected row must be index 0 and
					// null.
					if (this.select_ == 0 && array4 == null || flag3)
					{
						if (this.isBase_ == 0 || MyFormBase.apdat_.player_.currentShip_ == null)
						{
							// Only rows whose flag is 0 are counted, matching step 2, which skips
							// rows flagged 1. If every row is flagged, the action ends with no
							// dialog.
							int num3 = 0;
							if (flag4)
							{
								for (int j = 0; j < this.ary1_.Size(); j++)
								{
									object[] array5 = (object[])this.ary1_.ElementAt(j);
									if (array5 != null)
									{
										if (((sbyte[])array5[2])[0] == 0)
										{
											num3++;
										}
									}
								}
								if (num3 == 0)
								{
									return true;
								}
							}
							this.dialog_ = MakeDialog((flag4 ? global::bririlin.unity.util.Language.TranslateText("チェックした敵を<br>", true) : string.Empty) + global::bririlin.unity.util.Language.TranslateText(" まとめて賞金と交換します", true), SubForm.BUTTONSTR_HAI_IIE);
							this.processStep_ = 2;
						}
						else
						{
							this.dialog_ = MakeDialog(text, SubForm.BUTTONSTR_HAI_IIE);
							this.processStep_ = 3;
						}
						// dialog_ stays set so that step 2 or 3 can read its result_ on a later
						// call. A result of 0 goes ahead and any other value returns to step 0.
						return this.Push(this.dialog_);
					}
					// Choosing a prisoner row opens the per-prisoner menu in step 1, with option 0
					// selected.
					if (array4 != null)
					{
						this.value1_ = (global::bririlin.unity.secure.XInt)0;
						this.processStep_ = 1;
					}
				}
				else
				{
					if (MyFormBase.apdat_.IsPushSoftLabel(3))
					{
						return this.Pop();
					}
					if (MyFormBase.apdat_.IsPushSoftLabel(36))
					{
						return this.Push(new SubForm(38));
					}
					if (MyFormBase.apdat_.IsPushSoftLabel(35))
					{
						this.dialog_ = MakeDialog(text, SubForm.BUTTONSTR_HAI_IIE);
						this.processStep_ = 3;
						return this.Push(this.dialog_);
					}
					if (MyFormBase.apdat_.IsPushSoftLabel(19))
					{
						// Soft label 19 cycles value2_ through 0, 1 and 2, so 2 wraps to 0.
						this.value2_ = (global::bririlin.unity.secure.XInt)(((int)this.value2_ + 1) % 3);
					}
				}
			}
			else if (this.processStep_ == 1)
			{
				// A pending dialog from this step is resolved here. value1_ still records which
				// option raised it: 0 is the full-crew confirmation, which leads to
				// CreateFriendGoodBye, and 1 is the release confirmation.
				if (this.dialog_ != null)
				{
					int result_ = this.dialog_.result_;
					this.dialog_ = null;
					if (result_ == 0)
					{
						if ((int)this.value1_ == 0)
						{
							this.Push(CreateFriendGoodBye());
						}
						else if ((int)this.value1_ == 1)
						{
							object[] array6 = (object[])this.ary1_.ElementAt(this.select_);
							game.Crew crew2 = (game.Crew)array6[0];
							int[] array7 = (int[])array6[1];
							long prizePrice = ((game.Character)(object)crew2).GetPrizePrice();
							int num4 = ((game.Character)(object)crew2).GoodByePow();
							// An empty location array means the crew is in no prison chip, so
							// there is nothing to remove it from.
							if (0 < array7.Length)
							{
								game.Ship ship = MyFormBase.apdat_.player_.currentShip_.GetShip();
								game.map.ShipInChip shipInChip = (game.map.ShipInChip)ship.inMap_[array7[0]].prisonChips_.ElementAt(array7[1]);
								if (shipInChip.building_.captureCrew_.RemoveElement(crew2) && global::bririlin.common.cfg.Config.DEBUG)
								{
									ext.util.Lib.Log("remove ok");
								}
							}
							// Removing the row and appending a null keeps the list length
							// constant, so the padding and the scroll range stay the same.
							this.ary1_.RemoveElementAt(this.select_);
							this.ary1_.AddElement(null);
							// Prize money and worldPow_ are granted only when isBase_ is 0.
							// Otherwise the prisoner is just dropped from the list.
							if (this.isBase_ == 0)
							{
								MyFormBase.apdat_.player_.AddMoney(2, prizePrice);
								MyFormBase.apdat_.player_.worldPow_.Add(num4);
								// A failure in logging is swallowed so that it cannot interrupt
								// the reward that has already been applied.
								try
								{
									Assets.MonkeyScript.MonkeyGameLog.SendGameSHILIData("PRIZON_CREW_LIST_FRIEND", num4, MyFormBase.apdat_.player_.worldPow_.Get());
								}
								catch (Exception)
								{
								}
								this.Push(MakeDialog(global::bririlin.unity.util.StringUtil.Replace(this.BASE_DIALOG_TEXT, main.AppData.CommaSeparate(prizePrice) + "\t" + num4)));
							}
						}
					}
					this.processStep_ = 0;
					return true;
				}
				base.SetSoftLabel(0, 3);
				this.formMan_.DrawAllForms();
				if (this.canvas_.CheckKeyRepeat(game.Def.KY_UP) || this.canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
				{
					// Adding 3 modulo 2 flips value1_ between 0 and 1 for either key: 0 becomes 1
					// and 1 becomes 0.
					this.value1_ = (global::bririlin.unity.secure.XInt)(((int)this.value1_ + 1 + 2) % 2);
				}
				else if (this.canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					if ((int)this.value1_ == 0)
					{
						// When the crew is full, recruiting turns into a confirmation whose yes
						// answer leads to the goodbye form.
						if (!MyFormBase.apdat_.player_.IsCrewAddCheck())
						{
							this.dialog_ = MakeDialog(global::bririlin.unity.util.Language.TranslateText("これ以上船員を増やせません\n船員と別れますか", true), SubForm.BUTTONSTR_HAI_IIE);
							return this.Push(this.dialog_);
						}
						object[] array8 = (object[])this.ary1_.ElementAt(this.select_);
						game.Crew crew3 = (game.Crew)array8[0];
						int[] array9 = (int[])array8[1];
						long prizeFriendPrice = ((game.Character)(object)crew3).GetPrizeFriendPrice();
						int friendMedalCost = ((game.Character)(object)crew3).GetFriendMedalCost();
						// Money is checked first, then research point 1, and both checks happen
						// before anything is removed. A failed recruit therefore leaves the list
						// and the prisons unchanged.
						if (MyFormBase.apdat_.player_.GetMoney() < prizeFriendPrice)
						{
							this.processStep_ = 0;
							MyFormBase.apdat_.eventList_[107].ExeEvent();
							return true;
						}
						if (MyFormBase.apdat_.player_.GetResearchPoint(1) < friendMedalCost)
						{
							this.processStep_ = 0;
							return this.Push(game.Player.CreateLowCostDialog(2, friendMedalCost));
						}
						if (0 < array9.Length)
						{
							game.Ship ship2 = MyFormBase.apdat_.player_.currentShip_.GetShip();
							game.map.ShipInChip shipInChip2 = (game.map.ShipInChip)ship2.inMap_[array9[0]].prisonChips_.ElementAt(array9[1]);
							if (shipInChip2.building_.captureCrew_.RemoveElement(crew3) && global::bririlin.common.cfg.Config.DEBUG)
							{
								ext.util.Lib.Log("remove ok");
							}
						}
						this.ary1_.RemoveElementAt(this.select_);
						this.ary1_.AddElement(null);
						// ary2_ is non-null when the form was built by CreateQuestClearPrizon, so
						// the crew is also removed from the caller's vector.
						if (this.ary2_ != null && this.ary2_.RemoveElement(crew3) && global::bririlin.common.cfg.Config.DEBUG)
						{
							ext.util.Lib.Log("----- remove ok -----");
						}
						MyFormBase.apdat_.player_.AddMoney(2, -prizeFriendPrice);
						MyFormBase.apdat_.player_.AddResearchPoint(0, 1, -friendMedalCost);
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData(0 + string.Empty, friendMedalCost + string.Empty, MyFormBase.apdat_.GetMedal() + string.Empty, "subPRIZON_CREW_LIST_FRIEND", "2");
						// The job id falls back to 0 when the crew has no human or the human has
						// no character.
						int num5 = (crew3.human_ == null) ? 0 : ((crew3.human_.GetCharacter() == null) ? 0 : crew3.human_.GetCharacter().jobID_);
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCharacterData(num5, crew3.modelID_, Assets.MonkeyScript.MonkeyGameLog.CharacterDoType.get, Assets.MonkeyScript.MonkeyGameLog.CharacterGetType.bar, "PRIZON_CREW_LIST_FRIEND", MyFormBase.apdat_.humans_[0].Size(), MyFormBase.apdat_.GetHumanSizeByZhiye(num5));
						this.processStep_ = 0;
						return this.Push(CreateDecideNewFriend((game.Crew)crew3));
					}
					else if ((int)this.value1_ == 1)
					{
						string str = global::bririlin.unity.util.Language.TranslateText("仲間にせず<br>", true) + ((this.isBase_ != 0) ? global::bririlin.unity.util.Language.TranslateText("逃がしますか", true) : global::bririlin.unity.util.Language.TranslateText("清算しますか", true));
						this.dialog_ = MakeDialog(str, SubForm.BUTTONSTR_HAI_IIE);
						return this.Push(this.dialog_);
					}
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 0;
					return true;
				}
			}
			else if (this.processStep_ == 2)
			{
				if (this.dialog_ != null)
				{
					int result_2 = this.dialog_.result_;
					this.dialog_ = null;
					if (result_2 != 0)
					{
						this.processStep_ = 0;
						return true;
					}
					// The totals include every non-null row whose flag is not 1, including rows
					// without a prison location. Only rows that have a location and a current ship
					// are removed from a chip.
					int num6 = 0;
					int num7 = 0;
					for (int j = 0; j < this.ary1_.Size(); j++)
					{
						object[] array10 = (object[])this.ary1_.ElementAt(j);
						if (array10 != null)
						{
							game.Crew crew4 = (game.Crew)array10[0];
							int[] array11 = (int[])array10[1];
							sbyte b = ((sbyte[])array10[2])[0];
							if (b != 1)
							{
								num6 += (int)((game.Character)(object)crew4).GetPrizePrice();
								num7 += ((game.Character)(object)crew4).GoodByePow();
								if (0 < array11.Length && MyFormBase.apdat_.player_.currentShip_ != null)
								{
									game.Ship ship3 = MyFormBase.apdat_.player_.currentShip_.GetShip();
									game.map.ShipInChip shipInChip3 = (game.map.ShipInChip)ship3.inMap_[array11[0]].prisonChips_.ElementAt(array11[1]);
									shipInChip3.building_.captureCrew_.RemoveElement(crew4);
								}
							}
						}
					}
					MyFormBase.apdat_.player_.AddMoney(2, num6);
					MyFormBase.apdat_.player_.worldPow_.Add(num7);
					try
					{
						Assets.MonkeyScript.MonkeyGameLog.SendGameSHILIData("PRIZON_CREW_LIST_TO_MONEY", num7, MyFormBase.apdat_.player_.worldPow_.Get());
					}
					catch (Exception)
					{
					}
					// The summary dialog is pushed and then this form pops, closing the list after
					// the exchange.
					this.Push(MakeDialog(global::bririlin.unity.util.StringUtil.Replace(this.BASE_DIALOG_TEXT, main.AppData.CommaSeparate(num6) + "\t" + num7)));
					return this.Pop();
				}
			}
			else if (this.processStep_ == 3 && this.dialog_ != null)
			{
				int result_3 = this.dialog_.result_;
				this.dialog_ = null;
				if (result_3 != 0)
				{
					this.processStep_ = 0;
					return true;
				}
				// Every listed prisoner not already held in a ship prison is collected, whether
				// checked or not.
				java.util.Vector vector = new java.util.Vector();
				for (int i = 0; i < this.ary1_.Size(); i++)
				{
					object[] array12 = (object[])this.ary1_.ElementAt(i);
					if (array12 != null && ((int[])array12[1]).Length == 0)
					{
						vector.AddElement((game.Crew)array12[0]);
					}
				}
				// Prison chips that are empty at this moment are collected before any prisoner is
				// placed.
				java.util.Vector vector2 = new java.util.Vector();
				for (int k = 0; k < MyFormBase.apdat_.player_.currentShip_.GetShip().inMap_.Length; k++)
				{
					java.util.Vector vector3 = MyFormBase.apdat_.player_.currentShip_.GetShip().inMap_[k].prisonChips_;
					for (int l = 0; l < vector3.Size(); l++)
					{
						game.map.ShipInChip shipInChip4 = (game.map.ShipInChip)vector3.ElementAt(l);
						if (shipInChip4.building_.IsPrizonEmpty())
						{
							vector2.AddElement(shipInChip4);
						}
					}
				}
				// Prisoners are taken from the end of the vector, so RemoveElementAt does not
				// shift the indices still to be visited. A chip keeps accepting prisoners for as
				// long as IsPrizonEmpty reports true.
				for (int i = 0; i < vector2.Size(); i++)
				{
					game.map.ShipInChip shipInChip5 = (game.map.ShipInChip)vector2.ElementAt(i);
					for (int m = vector.Size() - 1; 0 <= m; m--)
					{
						if (shipInChip5.building_.IsPrizonEmpty())
						{
							shipInChip5.building_.captureCrew_.AddElement(vector.ElementAt(m));
							vector.RemoveElementAt(m);
						}
					}
				}
				// Prisoners that no prison could take are dropped at the centre of a randomly
				// chosen empty deck cell. Each pick is independent, so two prisoners can land on
				// the same cell.
				game.map.DeckMap deck = MyFormBase.apdat_.player_.currentShip_.GetShip().deck_;
				java.util.Vector emptyChip = deck.GetEmptyChip();
				for (int n = 0; n < vector.Size(); n++)
				{
					game.map.DeckChip deckChip = (game.map.DeckChip)emptyChip.ElementAt(ext.util.Lib.Random(emptyChip.Size()));
					int[] cellCenter = deck.GetCellCenter((int)deckChip.GetAX(), (int)deckChip.GetAY());
					game.DeckFighter.CreateCaptureCrew(MyFormBase.apdat_.player_.dropItems_, (game.Crew)vector.ElementAt(n), cellCenter[0], cellCenter[1]);
				}
				return this.Pop();
			}
			// Steps waiting for a dialog result, and steps where no input arrived, keep the form
			// open.
			return true;
		}
	}
}
