/*
 * Draws the banner announcing a cheer command or item used in battle, and runs several small
 * sub-forms that share this partial class: the crew status list, the cheer command or cannon
 * level-up screen, the cheer command slot editor, the battle options menu, the update info list
 * and the start of the monster lottery. Each screen follows a Create, Init, Pro, Draw pattern.
 * Create fills the instance fields, Init runs once, Pro handles input each frame and returns true
 * to stay open or the result of Push or Pop, and Draw renders from the same fields. The shared
 * fields value1_, value2_, value3_, select_, scrollValue_, camY_, frame_ and battleOption_ mean
 * something different on each screen.
 */
using System;
using game;
using ext.util;
using main;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.native;
using java.lang;
using java.util;
using data;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		/// <summary>
		/// Looks only at the first queued script entry. Entry [0] is the telop type, [1] is the
		/// cheer type or item index, and [3] is a frame counter. The type codes for a cheer or item
		/// telop depend on the field: 7 and 8 for SearchBattle, 6 and 7 for NetBattle. For any
		/// other field both codes stay -1.
		/// </summary>
		private void DrawBattleCommandTelop(Graphics g, FieldBase field)
		{
			// The origin is saved first because SetCenterOrigin and the SearchBattle shift both
			// change it; the finally block restores it even if drawing throws.
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			try
			{
				Lib.SetCenterOrigin(g);
				int cheerTelopType = -1;
				int itemTelopType = -1;
				if (field is SearchBattle)
				{
					cheerTelopType = 7;
					itemTelopType = 8;
					g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
				}
				else if (field is NetBattle)
				{
					cheerTelopType = 6;
					itemTelopType = 7;
				}
				if (0 < field.script_.Size())
				{
					int[] telop = (int[])field.script_.FirstElement();
					if (telop[0] == cheerTelopType || telop[0] == itemTelopType)
					{
						int offsetX = 0;
						// The banner slides in from x offset -193 to 0 over counter values 0 to 5,
						// stays still through 24, then slides right by up to 193 from 25 on.
						if (telop[3] <= 5)
						{
							offsetX = bririlin.unity.graph.Graph.Easing(-193, 0, 5, telop[3], 0);
						}
						else
						{
							if (25 <= telop[3])
							{
								offsetX = bririlin.unity.graph.Graph.Easing(0, 193, 5, telop[3] - 25, 0);
							}
						}
						MyFormBase.apdat_.DrawSubBox(g, 24 + offsetX, TYPE_PIRATE_SHIP, 193, 26);
						string text = string.Empty;
						if (telop[0] == cheerTelopType)
						{
							// Searches the player's cheer commands for the one whose type_ matches
							// entry [1]. If none matches, the text is only the translated suffix.
							for (int i = 0; i < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i++)
							{
								Cheer cheer = MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i);
								if (cheer.type_ == telop[1])
								{
									// A space separates the name from the effect name only in
									// languages other than Japanese.
									text = cheer.name_ + ((!Jp()) ? " " : string.Empty) + cheer.effectName_;
									break;
								}
							}
							text += Language.TranslateText("発動!!", true);
							// The text colour is red when CheckCommandEffectType rejects the
							// command type and blue otherwise; item telops are always blue.
							bool effective = field.CheckCommandEffectType(telop[1]);
							g.SetColor((!effective) ? Graphics.GetColorOfRGB(255, 0, 0) : Graphics.GetColorOfRGB(0, 0, 255));
						}
						else
						{
							// An out-of-range item index leaves the text empty, so only the box is
							// drawn.
							if (Lib.CheckLength(MyFormBase.apdat_.itemList_, telop[1]))
							{
								text = LT("<0>を使用!!", new object[]
								{
									MyFormBase.apdat_.itemList_[telop[1]].name_
								});
							}
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
						}
						g.DrawStringBold(text, (float)(TYPE_BATTLE_OPTION + offsetX), 89f, Graphics.GetColorOfRGB(255, 255, 255), 2);
					}
				}
			}
			finally
			{
				g.SetOrigin(originX, originY);
			}
		}

		/// <summary>
		/// The vector must hold SearchFighter objects, because DrawQuestBattleList casts each
		/// element to that type.
		/// </summary>
		private static SubForm CreateQuestBattleList(Vector vec)
		{
			return new SubForm(117)
			{
				ary1_ = vec
			};
		}

		private void InitQuestBattleList()
		{
			// value3_ is a display mode passed to DrawCharLongBox. It starts at 1 and soft label
			// 19 flips it between 0 and 1.
			this.value3_ = new XInt(1);
		}

		private bool ProQuestBattleList()
		{
			// Scrolls over ary1_ with 4 visible rows of 40 pixels.
			this.SlipScrollControl(this.ary1_.Size(), 4, 40);
			if (MyFormBase.apdat_.IsPushSoftLabel(3))
			{
				return Pop();
			}
			if (MyFormBase.apdat_.IsPushSoftLabel(19))
			{
				this.value3_.Set((int)((this.value3_.Get() + 1) % 2));
			}
			return true;
		}

		private void DrawQuestBattleList(Graphics g)
		{
			string title = Language.TranslateText("戦闘員の状態", true);
			DrawWindow(g, 229, 181, 0, MyFormBase.WINDOW_OFFSET_Y - 13, title, 0, 0, true, true, true);
			DrawWindowSubFrame(g, 4, 14, 216, 164);
			AddTouchSlipScroll(g, 2, 16, 219, 160, 40, ary1_.Size(), 5);
			DrawSlipScroll(g, 223, 16, 162, ary1_.Size(), 5);
			g.SetClip(2f, 16f, 219f, 160f);
			// Draws one row past the 4 visible ones so that a partly scrolled row still appears
			// inside the clip. Each row's y position is shifted up by camY_.
			for (int i = this.scrollValue_; i < this.scrollValue_ + 4 + 1 && i < ary1_.Size(); i = i + 1)
			{
				SearchFighter searchFighter = (SearchFighter)ary1_.ElementAt(i);
				DrawCharLongBox(g, searchFighter.crew_.human_, 2, 16 + i * TYPE_BUILD_INFO - (int)camY_, this.select_ == i, (int)this.value3_.Get(), (this.select_ != i) ? 0 : this.loopCounter_, null);
			}
		}

		/// <summary>
		/// Both level-up constructors create form 118 and set exactly one of lvupCheer_ and
		/// lvupCannon_. value1_ indexes the stat name list and value2_ holds the value before the
		/// level-up.
		/// </summary>
		private static SubForm CreateCheerCmdLvUp(Cheer cheer, int state, int oldParam)
		{
			return new SubForm(118)
			{
				lvupCheer_ = cheer,
				value1_ = new XInt(state),
				value2_ = new XInt(oldParam)
			};
		}

		private static SubForm CreateCannonLvUp(Cannon cannon, int state, int oldParam)
		{
			return new SubForm(118)
			{
				lvupCannon_ = cannon,
				value1_ = new XInt(state),
				value2_ = new XInt(oldParam)
			};
		}

		private void InitCheerCmdLvUp()
		{
			// Picks two crew at random from the search force; the same one can be picked twice.
			// Each element is cast to Human.
			Vector searceForce = MyFormBase.apdat_.player_.GetSearceForce(false);
			this.joys_ = new Crew[2];
			this.joys_[0] = ((Human)searceForce.ElementAt(Lib.Random(searceForce.Size()))).crew_;
			this.joys_[1] = ((Human)searceForce.ElementAt(Lib.Random(searceForce.Size()))).crew_;
			MyFormBase.apdat_.PlayBgm(-1);
			MyFormBase.apdat_.PlaySe(44);
			this.SetEvent(5);
			// A cheer takes precedence. The cannon branch below assumes lvupCannon_ is set.
			if (this.lvupCheer_ != null)
			{
				this.text_ = this.lvupCheer_.GetFullTagName() + " " + MyFormBase.LT(Cheer.NAME_LIST[(int)this.value1_.Get()]) + ((!Jp()) ? " " : string.Empty) + MyFormBase.LT("レベルアップ");
				// The four template values are passed as one tab-joined string: tag name, stat
				// name, old value, new value.
				this.eventText_ = LT("<0><br><1> <2> ⇒ <3>に<br>レベルアップ!!", new object[]
				{
					this.lvupCheer_.GetFullTagName() + "\t" + MyFormBase.LT(Cheer.NAME_LIST[(int)this.value1_.Get()]) + "\t" + this.value2_ + "\t" + this.lvupCheer_.GetShowParam((int)this.value1_.Get())
				});
				return;
			}
			this.text_ = this.lvupCannon_.name_ + " " + MyFormBase.LT(Cannon.STATE_LIST[(int)this.value1_.Get()]) + ((!Jp()) ? " " : string.Empty) + MyFormBase.LT("レベルアップ");
			this.eventText_ = LT("<0><br><1> <2> ⇒ <3>に<br>レベルアップ!!", new object[]
			{
				this.lvupCannon_.name_ + "\t" + MyFormBase.LT(Cannon.STATE_LIST[(int)this.value1_.Get()]) + "\t" + this.value2_ + "\t" + this.lvupCannon_.GetState((int)this.value1_.Get())
			});
		}

		private bool ProCheerCmdLvUp()
		{
			// All forms are redrawn each update, so the screens underneath stay visible behind
			// this one.
			formMan_.DrawAllForms();
			this.frame_++;
			// While frame_ is 17 or less after the increment, the method returns true and ignores
			// the action key. After that, an action key pulse closes the form through Pop.
			return 17 >= this.frame_ || !canvas_.CheckKeyPulse(Def.KY_ACTION) || Pop();
		}

		private void DrawCheerCmdLvUp(Graphics g)
		{
			GameView.AddTouch(4);
			Lib.SetCenterOrigin(g);
			MyFormBase.apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			g.SetColor(255, 255, 255);
			g.DrawString2(this.text_, 119f, 46f, 2);
			this.resEvent_.DrawSeb(g, 0f, 82f, 0);
			MyFormBase.apdat_.resWindow_.DrawSeb(g, 81f, 84f, TYPE_PRIZON_CREW_LIST);
			if (this.lvupCheer_ != null)
			{
				DrawCheerCommandBox(g, TYPE_NET_BATTLE_GET_CREW, TYPE_CAMERA_MOVE_TO_EVENT, this.lvupCheer_, null);
			}
			else
			{
				this.lvupCannon_.Draw(g, TYPE_RESTORE, 149, true, -1);
			}
			MyFormBase.apdat_.DrawEffect(g, 123f, 110f, 24, this.loopCounter_);
			// The modulo keeps each crew animation inside its sprite's frame count, so the two
			// animations loop.
			this.joys_[0].Draw(g, TYPE_LOGIN_BONUS, 157, 0, 26, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[26].GetMaxFrame());
			this.joys_[1].Draw(g, 210, 157, 0, 27, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[27].GetMaxFrame());
			MyFormBase.apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
			// The clip height grows with frame_ relative to 17, which reveals the event text from
			// the top as the frames advance.
			g.SetClip(13f, 168f, 213f, (float)(TYPE_LOW_COST_DIALOG * Lib.GetRatio((long)this.frame_, 17L) / TYPE_MEDAL_HISTORY));
			TextLayout.Draw(g, this.eventText_, 13f, 168f, 213f, 66f, Graphics.GetColorOfRGB(255, 255, 255), 4, TYPE_PRIZE_TERM_LIST);
			MyFormBase.apdat_.resCom_.DrawSeb(g, 215f, 225f, TYPE_INFORMATION);
			g.ClearClip();
		}

		/// <summary>
		/// Draws a 30 by 30 tile with a flat fill on weak devices and a vertical gradient
		/// elsewhere. The effect name is coloured by nameColor_ and the cost is drawn in the
		/// corner. A touch region is added only when touch is not null.
		/// </summary>
		private void DrawCheerCommandBox(Graphics g, int x, int y, Cheer c, int[] touch)
		{
			int left = x;
			int top = y;
			g.SetColor(120, 229, 255);
			g.DrawRect(left, top, 29f, 29f);
			int topColor = Lib.GetColorOfRGB(193, 243, 255);
			int bottomColor = Lib.GetColorOfRGB(54, 215, 255);
			if (BririlinPlugin.IsWeakDrawDevice())
			{
				g.SetColor(193, 243, 255);
				g.FillRect(left + 1, top + 1, 28f, 28f);
			}
			else
			{
				Lib.FillGradationRectV(g, left + 1, top + 1, 28, 28, topColor, bottomColor, 2);
			}
			if (Jp())
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(c.name_, (float)(left + 15), (float)(top + 3), 2);
				g.SetColor((c.nameColor_ != 0) ? Graphics.GetColorOfRGB(52, 96, 236) : Graphics.GetColorOfRGB(236, 96, 52));
				g.DrawString(c.effectName_, (float)(left + 15), (float)(top + 16), 2);
			}
			else
			{
				int textX = left + 1 + 14;
				int textY = top + 5;
				// Non-Japanese text uses a font size of 9 when AppData.isTH() is true and 8
				// otherwise.
				int fontSize = (!AppData.isTH()) ? 8 : 9;
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(LF(fontSize + ",,+2"), c.name_, (float)textX, (float)textY, 2);
				g.SetColor((c.nameColor_ != 0) ? Graphics.GetColorOfRGB(52, 96, 236) : Graphics.GetColorOfRGB(236, 96, 52));
				g.DrawString(LF(fontSize + ",,+2"), c.effectName_, (float)(left + 15), (float)(top + 16), 2);
			}
			MyFormBase.apdat_.DrawNumImage(g, 45, (long)c.GetCost(), left + 26, top + 24);
			if (touch != null)
			{
				this.AddTouch(g, left, top, 30, 30, touch);
			}
		}

		private void InitCheerCmdChange()
		{
		}

		/// <summary>
		/// value1_ is the selected command slot and select_ is the selected row in cheerList_. The
		/// list scrolls in steps of 5 rows of 22 pixels, matching the row height in
		/// DrawCheerCmdList.
		/// </summary>
		private bool ProCheerCmdChange()
		{
			formMan_.DrawAllForms();
			this.SlipScrollControl(MyFormBase.apdat_.cheerList_.Length, 5, 22);
			int commandCount = MyFormBase.apdat_.player_.GetCheerCommand().Size();
			Vector<Cheer> cheerCommand = MyFormBase.apdat_.player_.GetCheerCommand();
			if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
			{
				// Adding commandCount keeps the result non-negative. For example, with 3 slots, 0
				// - 1 + 3 = 2 wraps to the last slot.
				this.value1_.Set((int)((this.value1_.Get() - 1 + commandCount) % commandCount));
			}
			if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
			{
				this.value1_.Set((int)((this.value1_.Get() + 1 + commandCount) % commandCount));
			}
			if (canvas_.CheckKeyPulse(Def.KY_ACTION) && Lib.CheckLength(cheerCommand, (int)this.value1_.Get()) && Lib.CheckLength(MyFormBase.apdat_.cheerList_, this.select_))
			{
				// If the chosen cheer already sits in a slot, the two slots swap. For example,
				// with [A, B, C], slot 0 selected and C chosen, the result is [C, B, A]. Otherwise
				// the slot is overwritten and its old cheer leaves the command set.
				int index = cheerCommand.IndexOf(MyFormBase.apdat_.cheerList_[this.select_]);
				if (Lib.CheckLength(cheerCommand, index))
				{
					Cheer swapped = cheerCommand.ElementAt((int)this.value1_.Get());
					cheerCommand.SetElementAt(MyFormBase.apdat_.cheerList_[this.select_], (int)this.value1_.Get());
					cheerCommand.SetElementAt(swapped, index);
				}
				else
				{
					cheerCommand.SetElementAt(MyFormBase.apdat_.cheerList_[this.select_], (int)this.value1_.Get());
				}
			}
			else
			{
				// Soft label 3 is checked only on frames where no assignment happened.
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			return true;
		}

		/// <summary>
		/// Draws the command slots side by side, each numbered from 1 with touch code 917504 | i,
		/// and places the left-right arrow on the selected slot. The origin is then moved down 22
		/// pixels to draw the full list below.
		/// </summary>
		private void DrawCheerCmdChange(Graphics g)
		{
			Lib.SetCenterOrigin(g);
			MyFormBase.apdat_.DrawSubBox(g, 13, 9, 213, 26);
			g.SetColor(255, 255, 255);
			g.DrawString(SOFUKO_SHOP_MODE[2], 120f, 17f, 2);
			int left = 10;
			int arrowX = 0;
			for (int i = 0; i < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i++)
			{
				if (i == (int)this.value1_.Get())
				{
					arrowX = left + i * TYPE_PRIZON_CREW_LIST;
				}
				this.DrawCheerCommandBox(g, left + i * TYPE_PRIZON_CREW_LIST, TYPE_ADD_SHIP_SIZE, MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i), MyFormBase.Enter(917504 | i));
				MyFormBase.apdat_.DrawNumImage(g, 30, (long)(i + 1), left + i * TYPE_PRIZON_CREW_LIST + 15, TYPE_LOGIN_BONUS, 0, 2);
			}
			DrawLRArrow(g, arrowX, TYPE_CITY_SIZE_UP, 30, false);
			g.SetOrigin(g.GetOriginX(), g.GetOriginY() + 16 + 6);
			DrawCheerCmdList(g, 0, TYPE_OPEN_LAND_AREA, true);
		}

		/// <summary>
		/// Pairs each cheer in cheerList_ with its slot in the player's commands, then draws the
		/// visible rows. When front is true, it also registers scroll touch, the scroll bar and the
		/// row hit areas. It returns the cheer at select_ if that row was drawn, otherwise null.
		/// </summary>
		private Cheer DrawCheerCmdList(Graphics g, int px, int py, bool front)
		{
			int left = px;
			int top = py;
			int width = 240;
			int height = TYPE_NET_BATTLE_RESULT + System.Math.Abs(-30) - 4;
			g.SetColor(252, 145, 229);
			g.FillRect(left, top, width, height);
			g.SetColor(255, 226, 214);
			g.FillRect(left, top + 3, width, height - 6);
			Lib.FillGradationRectV(g, left, top + 6 - 3, width, height - 12, Lib.GetColorOfRGB(232, TYPE_NEW_GAME_THREAD, 209), Lib.GetColorOfRGB(255, 226, 214), 2);
			int rowOffset = -30;
			// The row height is 16 + 30 / 5 = 22, so the clip shows 5 rows, 110 pixels tall.
			int rowHeight = 16 + System.Math.Abs(-30) / 5;
			int clipX = 4;
			int clipY = TYPE_PICTURE_BOOK + rowOffset;
			int clipW = 260;
			int clipH = rowHeight * 5;
			Vector list = new Vector();
			for (int i = 0; i < MyFormBase.apdat_.cheerList_.Length; i++)
			{
				Cheer cheer = MyFormBase.apdat_.cheerList_[i];
				int slotIndex = MyFormBase.apdat_.player_.GetCheerCommand().IndexOf(cheer);
				list.Add(new object[]
				{
					cheer,
					new int[]
					{
						slotIndex
					}
				});
			}
			if (front)
			{
				AddTouchSlipScroll(g, clipX, clipY, clipW, clipH, rowHeight, list.Size(), 6);
				DrawSlipScroll(g, 236, TYPE_LOW_COST_DIALOG, TYPE_JOB_MASTER + System.Math.Abs(-30), list.Size(), 6);
			}
			g.SetClip((float)clipX, (float)clipY, (float)clipW, (float)clipH);
			Cheer selected = null;
			// Draws rows scrollValue_ to scrollValue_ + 5. The extra row covers partial scrolling.
			for (int j = this.scrollValue_; j < this.scrollValue_ + 5 + 1 && j < list.Size(); j++)
			{
				int shiftX = -20;
				// rowOffset is recomputed for each row from its index, minus the camera scroll.
				rowOffset = -30 + j * rowHeight - (int)this.camY_;
				object[] entry = (object[])list.ElementAt(j);
				Cheer item = (Cheer)entry[0];
				int slot = ((int[])entry[1])[0];
				int frameOffset = 8;
				if (AppData.isTH())
				{
					frameOffset = 9;
				}
				if (j == this.select_)
				{
					selected = item;
				}
				if (front)
				{
					this.FillCommandArea(g, j == this.select_, 24 + shiftX - 8, TYPE_PICTURE_BOOK + rowOffset, 236, 17, MyFormBase.Camera(131072 | j, 0));
				}
				// The slot number badge appears only for cheers that are currently in a command
				// slot.
				if (Lib.CheckLength(MyFormBase.apdat_.player_.GetCheerCommand(), slot))
				{
					MyFormBase.apdat_.DrawNumImage(g, 30, (long)(slot + 1), 28 + shiftX, TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1);
				}
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(MyFormBase.LF(frameOffset + ",-2,+2"), item.GetFullTagName(), (float)(TYPE_BUILD_WHARF_BLOCK + shiftX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1));
				if (item.IsShowCost())
				{
					MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(TYPE_MEDAL_HISTORY + shiftX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2), 100);
					MyFormBase.apdat_.DrawNumImage(g, 45, (long)item.GetCost(), TYPE_QUEST_BATTLE + shiftX, TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2);
					if (item.IsCostLvMax())
					{
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(TYPE_MEDAL_HISTORY_2 + shiftX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2), 61);
					}
				}
				if (item.IsShowSpeed())
				{
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(MyFormBase.LF(frameOffset + ",,+2"), Cheer.NAME_LIST[1], (float)(140 + shiftX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1));
					MyFormBase.apdat_.DrawNumImage(g, 45, (long)item.GetShowSpeed(), 175 + shiftX, TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2, 0, 4);
					if (item.IsSpeedLvMax())
					{
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(177 + shiftX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2), 61);
					}
				}
				if (item.IsShowEffectRatio())
				{
					int ratioX = TYPE_GET_EVENT + shiftX;
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawString(MyFormBase.LF(frameOffset + ",,+2"), Cheer.NAME_LIST[2], (float)(140 + ratioX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1));
					MyFormBase.apdat_.DrawNumImage(g, 45, (long)item.GetEffectRatio(), 165 + ratioX + 10, TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2, 0, 4);
					if (item.IsEffectRatioMax())
					{
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(177 + ratioX), (float)(TYPE_SUGOROKU_STAGE_SELECT + rowOffset + 1 + 2), 61);
					}
				}
			}
			g.ClearClip();
			DrawMiniBox(g, 13, top + height + 4, 214);
			// The explanation of the selected cheer is drawn whether or not its row is visible,
			// with its effect ratio substituted into the text.
			if (Lib.CheckLength(MyFormBase.apdat_.cheerList_, this.select_))
			{
				Cheer current = MyFormBase.apdat_.cheerList_[this.select_];
				string text = StringUtil.Replace(current.explain_, current.GetEffectRatio() + string.Empty);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(text, 120f, (float)(top + height + 8), 2);
			}
			return selected;
		}

		/// <summary>
		/// Builds the option list once and caches it in battleOption_, so later calls ignore
		/// isQuest. The codes are 1 for formation edit, 0 for the cheer toggle (quest only), 2 for
		/// cheer command change and 3 for cannon change (only when a current ship exists). They are
		/// added in that order.
		/// </summary>
		private Vector<int[]> GetBattleOption(bool isQuest)
		{
			if (this.battleOption_ == null)
			{
				this.battleOption_ = new Vector<int[]>();
				if (MyFormBase.apdat_.player_.IsForceFreeEdit())
				{
					this.battleOption_.Add(new int[]
					{
						1
					});
				}
				if (MyFormBase.apdat_.player_.CheerBattleEnable())
				{
					if (isQuest)
					{
						this.battleOption_.Add(new int[1]);
					}
					this.battleOption_.Add(new int[]
					{
						2
					});
					if (MyFormBase.apdat_.player_.currentShip_ != null)
					{
						this.battleOption_.Add(new int[]
						{
							3
						});
					}
				}
			}
			return this.battleOption_;
		}

		public static SubForm CreateBattleOption(bool isQuest)
		{
			SubForm subForm = new SubForm(120);
			// value1_ is 0 for a quest and 1 for a net battle. ProBattleOption and
			// DrawBattleOption both read it.
			subForm.value1_ = new XInt((!isQuest) ? 1 : 0);
			// The list is built at creation because ProBattleOption and DrawBattleOption read
			// battleOption_ directly.
			subForm.GetBattleOption(isQuest);
			return subForm;
		}

		private void InitBattleOption()
		{
		}

		private bool ProBattleOption()
		{
			if (canvas_.CheckKeyRepeat(Def.KY_UP))
			{
				this.select_ = (this.select_ - 1 + this.battleOption_.Size()) % this.battleOption_.Size();
			}
			if (canvas_.CheckKeyRepeat(Def.KY_DOWN))
			{
				this.select_ = (this.select_ + 1 + this.battleOption_.Size()) % this.battleOption_.Size();
			}
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				int option = this.battleOption_.ElementAt(this.select_)[0];
				if (option == 0)
				{
					// Toggles save slot 23 between 0 and 1. DrawBattleOption shows 0 as ON.
					MyFormBase.apdat_.save_.ints[23] = ((MyFormBase.apdat_.save_.ints[23] == 0) ? 1 : 0);
				}
				else
				{
					if (option == 1)
					{
						// Passes true to the formation editor when the menu was opened for a
						// quest.
						return Push(SubForm.CreateFreeEditForce((int)this.value1_.Get() == 0));
					}
					if (option == 2)
					{
						return Push(new SubForm(119));
					}
					if (option == 3)
					{
						return Push(new SubForm(85));
					}
				}
			}
			else
			{
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			return true;
		}

		private void DrawBattleOption(Graphics g)
		{
			string[] labels = new string[this.battleOption_.Size()];
			for (int i = 0; i < labels.Length; i++)
			{
				int option = this.battleOption_.ElementAt(i)[0];
				switch (option)
				{
				case 0:
				{
					string languageCode = Language.GetLanguageCode();
					if ("zh-CN".Equals(languageCode))
					{
						// Simplified Chinese gets its own on and off words. Every other language
						// uses ON and OFF.
						labels[i] = LT("声援 ") + ((!Jp()) ? " " : string.Empty) + ((apdat_.save_.ints[23] == 0) ? "开" : "关");
					}
					else
					{
						labels[i] = LT("声援 ") + ((!Jp()) ? " " : string.Empty) + ((apdat_.save_.ints[23] == 0) ? "ON" : "OFF");
					}
					break;
				}
				case 1:
					// In Japanese, the label is prefixed by the battle kind taken from value1_.
					labels[i] = ((!Jp()) ? LT("隊列変更") : (((int)this.value1_.Get() == 0) ? "ｸｴｽﾄ" : "Net") + " 隊列変更");
					break;
				case 2:
					labels[i] = SubForm.SOFUKO_SHOP_MODE[2];
					break;
				case 3:
					labels[i] = Language.TranslateText("大砲変更", true);
					break;
				}
			}
			this.DrawSubCommandBox(g, LT("戦闘オプション"), labels, this.select_, 131072);
		}

		private void InitUpdateInfo()
		{
		}

		private bool ProUpdateInfo()
		{
			// Scrolls the update lines with 8 visible rows of 16 pixels each.
			this.SlipScrollControl(MyFormBase.apdat_.updateInfo_.Length, 8, 16);
			if (canvas_.CheckKeyPulse(Def.KY_ACTION) || MyFormBase.apdat_.IsPushSoftLabel(3))
			{
				// Sets flag 20 in the system save before closing, whether the form is closed by
				// the action key or by soft label 3.
				MyFormBase.apdat_.sysSave_.ints[20] = 1;
				return Pop();
			}
			return true;
		}

		private void DrawUpdateInfo(Graphics g)
		{
			DrawWindowBase(g, 220, 199, 0, MyFormBase.WINDOW_OFFSET_Y - 10, Language.TranslateText("更新情報", true), 0, true);
			MyFormBase.apdat_.DrawBox(g, 12, 27, 197, 147);
			if (0 < MyFormBase.apdat_.updateInfo_.Length)
			{
				AddTouchSlipScroll(g, 12, 36, 197, 127, 16, MyFormBase.apdat_.updateInfo_.Length, 9);
				DrawSlipScroll(g, 211, 28, 146, MyFormBase.apdat_.updateInfo_.Length, 9);
			}
			g.SetClip(12f, 36f, 197f, 127f);
			for (int i = this.scrollValue_; i < this.scrollValue_ + 8 + 1 && i < MyFormBase.apdat_.updateInfo_.Length; i++)
			{
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(MyFormBase.LF("9,,+2"), MyFormBase.apdat_.updateInfo_[i], 110f, (float)(TYPE_PRIZON_CREW_LIST + i * 16 - (int)this.camY_), 2);
			}
			g.ClearClip();
			FillCommandArea(g, true, 59, 176, 109, 18, Click());
			g.SetColor(255, 255, 255);
			g.DrawString(Language.TranslateText("了解", true), 110f, 179f, 2);
		}

		/// <summary>
		/// A lotteryStep_ of 1 starts the form at processStep_ 1. A value of 2 starts at
		/// processStep_ 5 with select_ restored from lotteryIndex_. Any other value keeps the
		/// defaults.
		/// </summary>
		public static SubForm CreateMonsterLottery()
		{
			SubForm subForm = new SubForm(122);
			int lotteryStep_ = MyFormBase.apdat_.player_.lotteryStep_;
			if (lotteryStep_ != 1)
			{
				if (lotteryStep_ == 2)
				{
					subForm.processStep_ = 5;
					subForm.select_ = MyFormBase.apdat_.player_.lotteryIndex_;
				}
			}
			else
			{
				subForm.processStep_ = 1;
			}
			return subForm;
		}

		private void InitMonsterLottery()
		{
			this.SetEvent(5);
			// frame_ starts at the last frame of window sprite 23.
			this.frame_ = MyFormBase.apdat_.resWindow_.seb[23].GetMaxFrame() - 1;
		}
	}
}
