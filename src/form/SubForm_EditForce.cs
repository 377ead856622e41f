/*
 * Runs a team-editing screen as a per-frame state machine chosen by processStep_, alongside
 * helpers that draw small info boxes and factory methods that preset fields on a SubForm built
 * with type 17. On each call, ProEditForce redraws every form and then handles one step. Step 0
 * browses teams and their slots, 1 removes a member, 2 toggles teams in searchForceIndex_, 3 fills
 * slots one after another, 4 confirms disbanding a team, and 5 runs a command menu. The steps
 * share select_ (the team index), value1_ (the slot cursor), value2_ (the step to go back to after
 * a removal) and dialog_, whose result is read and cleared on the next call. InitEditForce has to
 * run before step 5 because step 5 reads the ary1_ menu it builds.
 */
using data;
using game;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	public partial class SubForm : MyFormBase, global::java.lang.JRunnable
	{
		/// <summary>
		/// Draws a 232-wide box whose left edge is 9 px left of x and shows the job explanation in
		/// it. The Jp branch draws the label itself, centred at x+107. Otherwise the box overload
		/// is given the translated label and the colour.
		/// </summary>
		private static void DrawJobExSkillBox(Graphics g, Character c, int x, int y)
		{
			if (MyFormBase.Jp())
			{
				MyFormBase.DrawMiniBox(g, x - 9, y, 232);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2("特殊技能:" + c.GetJobExplain(), (float)(x + 107), (float)(y + 4), 2);
			}
			else
			{
				MyFormBase.DrawMiniBox(g, x - 9, y, 232, MyFormBase.LT("特殊技能:") + c.GetJobExplain(), AppData.COLOR_FONT_BLACK);
			}
		}

		private static void DrawJobExSkillBox2(Graphics g, Character c, int x, int y, int w)
		{
			// The box's left edge is x - (w - num)/2, which is x - 9 for every w. The text is
			// centred at x + (w-18)/2, so w=232 gives x-9 and x+107, the same placement as
			// DrawJobExSkillBox.
			int num = w - 18;
			if (MyFormBase.Jp())
			{
				MyFormBase.DrawMiniBox(g, x - (w - num) / 2, y, w);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2("特殊技能:" + c.GetJobExplain(), (float)(x + num / 2), (float)(y + 4), 2);
			}
			else
			{
				MyFormBase.DrawMiniBox(g, x - (w - num) / 2, y, w, MyFormBase.LT("特殊技能:") + c.GetJobExplain(), AppData.COLOR_FONT_BLACK);
			}
		}

		private void DrawUseItemNumBox(Graphics g, int x, int y, BaseDataExt item)
		{
			// The shift is undone inside the calls below, so the box is still drawn at the
			// caller's x and y, and the text and number offsets are measured from the shifted
			// origin.
			x -= 7;
			y -= 157;
			MyFormBase.DrawMiniBox(g, 7 + x, 157 + y, 214);
			// Plain text with no colour tags, used only to measure width. The tagged version below
			// is what gets drawn.
			string text = MyFormBase.LT("ﾀｯﾁで｢<0>｣使用 残", item.GetName());
			g.DrawString2(MyFormBase.LT("<co=128,128,128>ﾀｯﾁで｢</co><co=30,30,30><0></co><co=128,128,128>｣使用</co><co=0,132,255>残</co>", item.GetName()), (float)(x + 120 - 10), (float)(y + 160), 2);
			// Computes the right end of the centred label: its left edge is 120 - (width+21)/2,
			// then the width is added. Example: a width of 100 gives 120 - 60 + 100 = 160, so the
			// count image starts at x+162.
			int num = 120 - (g.GetFont(null).StringWidth(text) + 21) / 2 + g.GetFont(null).StringWidth(text);
			MyFormBase.apdat_.DrawNumImage(g, 31, item.GetNum(), x + num + 2, y + 161, 0, 1);
		}

		public static SubForm CreateSelectSearchTeam()
		{
			// Opens directly on step 2, the team search selection.
			return new SubForm(17)
			{
				processStep_ = 2
			};
		}

		public static SubForm CreateSurveyStart(bool mode)
		{
			// Any nonzero mode_ makes IsSurveyEdit true. That changes the soft labels and skips
			// the event-battle refusal in step 0.
			return new SubForm(17)
			{
				mode_ = (mode ? 1 : 2)
			};
		}

		private static SubForm CreateQuestEdit()
		{
			return new SubForm(17)
			{
				value6_ = (XInt)1
			};
		}

		private void InitEditForce()
		{
			Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("openForce");
			this.select_ = 0;
			MyFormBase.apdat_.player_.GetSearceForce(false);
			global::java.util.Vector force = MyFormBase.apdat_.player_.GetForce();
			global::java.util.Vector<int[]> searchForceIndex_ = MyFormBase.apdat_.player_.searchForceIndex_;
			// Of the searchForceIndex_ entries whose first value passes CheckLength against the
			// team list, the last one checked becomes the initial team.
			for (int i = 0; i < searchForceIndex_.Size(); i++)
			{
				int num = ((int[])searchForceIndex_.ElementAt(i))[0];
				if (ext.util.Lib.CheckLength(force, num))
				{
					this.select_ = num;
				}
			}
			// Builds the step-5 command menu in display order 0, 8, 1, 2, 7. Step 5 reads each
			// entry as an object[] holding a label string and an int[] whose first value is the
			// command id.
			this.ary1_ = new global::java.util.Vector();
			this.ary1_.AddElement(SubForm.friendCommand[0]);
			this.ary1_.AddElement(SubForm.friendCommand[8]);
			this.ary1_.AddElement(SubForm.friendCommand[1]);
			this.ary1_.AddElement(SubForm.friendCommand[2]);
			this.ary1_.AddElement(SubForm.friendCommand[7]);
			ScrollControl(MyFormBase.apdat_.player_.GetForce().Size(), 3);
			MyFormBase.apdat_.eventList_[155].ExeEvent();
		}

		private bool IsSurveyEdit()
		{
			return this.mode_ != 0;
		}

		private bool ProEditForce()
		{
			// Every other form is redrawn before input is handled, so dialogs and sub-forms stay
			// visible behind this one.
			base.formMan_.DrawAllForms();
			if (this.processStep_ == 0)
			{
				// A normal edit (mode_ 0) during an event battle closes this form and shows a
				// message instead.
				if (MyFormBase.apdat_.player_.IsEventBattle() && this.mode_ == 0)
				{
					base.Pop();
					return base.Push(MakeDialog(Language.TranslateText("現在チーム編集できません", true)));
				}
				if (this.IsSurveyEdit())
				{
					base.SetSoftLabel(15, 18);
				}
				else
				{
					base.SetSoftLabel(15, 3);
				}
				// Handles the dialog pushed on an earlier call. dialog_ is cleared first so each
				// result is handled only once. A type 15 pick adds the chosen human to the current
				// team. Type 19 with result 0 enters removal and returns to step 0 afterwards.
				if (base.dialog_ != null)
				{
					Human human = (Human)base.dialog_.object_;
					int result_ = base.dialog_.result_;
					int type_ = base.dialog_.type_;
					base.dialog_ = null;
					if (type_ == 15)
					{
						if (human != null)
						{
							MyFormBase.apdat_.player_.AddForce(this.select_, human);
						}
					}
					else if (type_ == 19 && result_ == 0)
					{
						this.value2_ = (XInt)0;
						this.processStep_ = 1;
						return false;
					}
				}
				// select_ is saved before SlipScrollControl can change it, so the slot cursor can
				// be clamped when the team changes.
				int num = this.select_;
				base.SlipScrollControl(MyFormBase.apdat_.player_.GetForce().Size(), 3, 40);
				global::java.util.Vector vector = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
				int num2 = 0;
				if (0 < vector.Size())
				{
					// num2 is the number of selectable slots: the members, plus one empty slot
					// when the leader's GetReaderLv is greater than the member count. Example:
					// level 4 with 3 members gives 4, level 3 with 3 members gives 3, and an empty
					// team gives 0.
					num2 = vector.Size() + ((0 >= ((Human)vector.ElementAt(0)).crew_.GetReaderLv() - vector.Size()) ? 0 : 1);
				}
				// On a team change, the cursor is clamped to the new team's last slot, or reset to
				// 0 for an empty team.
				if (num != this.select_)
				{
					if (0 < vector.Size())
					{
						if (num2 <= (int)this.value1_)
						{
							this.value1_ = (XInt)(num2 - 1);
						}
					}
					else
					{
						this.value1_ = (XInt)0;
					}
				}
				if (0 < num2)
				{
					if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT))
					{
						// Adding num2 keeps the modulus non-negative. Example: value1_=0 and
						// num2=4 gives (0-1+4)%4 = 3, which wraps to the last slot.
						this.value1_ = (XInt)(((int)this.value1_ - 1 + num2) % num2);
					}
					if (this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
					{
						this.value1_ = (XInt)(((int)this.value1_ + 1 + num2) % num2);
					}
				}
				if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					// On an empty team with the cursor at 0, the friend list opens and step 3
					// takes over to fill slots one after another.
					if (vector.Size() == 0 && (int)this.value1_ == 0)
					{
						MyFormBase.apdat_.eventList_[156].ExeEvent();
						base.dialog_ = CreateFriendListSelect((int)this.value1_);
						base.Push(base.dialog_);
						this.processStep_ = 3;
						return true;
					}
					// An occupied slot opens the step-5 menu with the row and the item-target
					// toggle reset. value4_ is set to 1 when the force state is anything other
					// than 0 or 4.
					if (ext.util.Lib.CheckLength(vector, (int)this.value1_))
					{
						this.value2_ = (XInt)0;
						this.processStep_ = 5;
						this.value3_ = (XInt)0;
						this.value5_ = (XInt)0;
						int forceState = MyFormBase.apdat_.player_.GetForceState(this.select_);
						SubForm self = this;
						int num3;
						if (forceState != 0 && forceState != 4)
						{
							num3 = 1;
						}
						else
						{
							num3 = 0;
						}
						self.value4_ = (XInt)num3;
						return true;
					}
					// On an empty slot, a nonzero force state blocks adding and shows the text
					// from GetForceStateStr. Otherwise the friend list opens.
					int num4 = MyFormBase.apdat_.player_.GetForceState(this.select_);
					if (num4 != 0)
					{
						return base.Push(MakeDialog(MyFormBase.apdat_.player_.GetForceStateStr(this.select_)));
					}
					base.dialog_ = CreateFriendListSelect((int)this.value1_);
					return base.Push(base.dialog_);
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(15))
				{
					// State 4 asks whether to disband through step 4. State 0 with an occupied
					// slot goes to removal, returning to step 0. Any other state only shows its
					// message.
					int forceState2 = MyFormBase.apdat_.player_.GetForceState(this.select_);
					if (forceState2 == 4)
					{
						this.processStep_ = 4;
						base.dialog_ = MakeDialog(Language.TranslateText("部隊を解除しますか", true), SubForm.BUTTONSTR_HAI_IIE);
						return base.Push(base.dialog_);
					}
					if (forceState2 == 0)
					{
						if (ext.util.Lib.CheckLength(vector, (int)this.value1_))
						{
							this.value2_ = (XInt)0;
							this.processStep_ = 1;
							return false;
						}
					}
					else
					{
						return base.Push(MakeDialog(MyFormBase.apdat_.player_.GetForceStateStr(this.select_)));
					}
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3) || MyFormBase.apdat_.IsPushSoftLabel(18))
				{
					// The form can close only when at least one team has members. Otherwise a
					// message dialog is pushed.
					for (int i = 0; i < MyFormBase.apdat_.player_.GetForce().Size(); i++)
					{
						global::java.util.Vector vector2 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(i);
						if (0 < vector2.Size())
						{
							return base.Pop();
						}
					}
					return base.Push(MakeDialog(Language.TranslateText("部隊を設定してください", true)));
				}
			}
			else
			{
				if (this.processStep_ == 1)
				{
					// This dialog is the removal confirmation. Result 0 removes the member under
					// the cursor. Afterwards an empty team goes to step 0, and any other team goes
					// back to the step saved in value2_.
					if (base.dialog_ != null)
					{
						int result_2 = base.dialog_.result_;
						base.dialog_ = null;
						if (result_2 == 0)
						{
							global::java.util.Vector vector3 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
							MyFormBase.apdat_.player_.RemoveForce((Human)vector3.ElementAt((int)this.value1_));
						}
						if (((global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_)).Size() <= 0)
						{
							this.processStep_ = 0;
						}
						else
						{
							this.processStep_ = (int)this.value2_;
						}
						return true;
					}
					global::java.util.Vector vector4 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
					if (ext.util.Lib.CheckLength(vector4, (int)this.value1_))
					{
						// Removing the slot-0 member while others remain asks for confirmation
						// first. The answer is handled by the branch above on a later call.
						if ((int)this.value1_ == 0 && 1 < vector4.Size())
						{
							base.dialog_ = MakeDialog(Language.TranslateText("チームが解散しますが\nよろしいですか", true), SubForm.BUTTONSTR_HAI_IIE);
							base.Push(base.dialog_);
						}
						else
						{
							MyFormBase.apdat_.player_.RemoveForce((Human)vector4.ElementAt((int)this.value1_));
							if (((global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_)).Size() <= 0)
							{
								this.processStep_ = 0;
							}
							else
							{
								this.processStep_ = (int)this.value2_;
							}
						}
					}
					else if (vector4.Size() <= 0)
					{
						this.processStep_ = (int)this.value2_;
					}
					return false;
				}
				else if (this.processStep_ == 2)
				{
					base.SetSoftLabel(0, 3);
					global::java.util.Vector force2 = MyFormBase.apdat_.player_.GetForce();
					base.SlipScrollControl(force2.Size(), 3, 40);
					// Action toggles the current team in searchForceIndex_. If the team is found
					// there, its entry is set to -1. Otherwise a non-empty team takes the first -1
					// entry, and nothing changes when no free entry exists.
					if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						global::java.util.Vector<int[]> searchForceIndex_ = MyFormBase.apdat_.player_.searchForceIndex_;
						for (int j = 0; j < searchForceIndex_.Size(); j++)
						{
							int[] array = (int[])searchForceIndex_.ElementAt(j);
							if (array[0] == this.select_)
							{
								array[0] = -1;
								return true;
							}
						}
						if (((global::java.util.Vector)force2.ElementAt(this.select_)).Size() <= 0)
						{
							return true;
						}
						for (int k = 0; k < searchForceIndex_.Size(); k++)
						{
							if (((int[])searchForceIndex_.ElementAt(k))[0] == -1)
							{
								((int[])searchForceIndex_.ElementAt(k))[0] = this.select_;
								return true;
							}
						}
						return true;
					}
					else if (MyFormBase.apdat_.IsPushSoftLabel(3))
					{
						// The form can close only when GetSearceForce returns at least one team.
						if (0 < MyFormBase.apdat_.player_.GetSearceForce(false).Size())
						{
							return base.Pop();
						}
						return base.Push(MakeDialog(Language.TranslateText("所属メンバーがいません", true)));
					}
				}
				else
				{
					if (this.processStep_ == 3)
					{
						base.SetSoftLabel(15, 3);
						if (base.dialog_ != null)
						{
							Human human2 = (Human)base.dialog_.object_;
							int result_3 = base.dialog_.result_;
							int type_2 = base.dialog_.type_;
							base.dialog_ = null;
							// After a friend is added, the cursor moves to the next slot, capped
							// at the last one. Example: num5=4 and value1_=3 gives 4, which is
							// capped to 3.
							if (type_2 == 15)
							{
								if (human2 != null)
								{
									MyFormBase.apdat_.player_.AddForce(this.select_, human2);
									global::java.util.Vector vector5 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
									int num5 = 0;
									if (0 < vector5.Size())
									{
										num5 = vector5.Size() + ((0 >= ((Human)vector5.ElementAt(0)).crew_.GetReaderLv() - vector5.Size()) ? 0 : 1);
									}
									if (0 < num5)
									{
										this.value1_++;
										if (num5 - 1 < (int)this.value1_)
										{
											this.value1_ = (XInt)(num5 - 1);
										}
									}
								}
							}
							else if (type_2 == 19 && result_3 == 0)
							{
								this.value2_ = (XInt)3;
								this.processStep_ = 1;
								return false;
							}
						}
						global::java.util.Vector vector6 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
						int num2 = 0;
						if (0 < vector6.Size())
						{
							num2 = vector6.Size() + ((0 >= ((Human)vector6.ElementAt(0)).crew_.GetReaderLv() - vector6.Size()) ? 0 : 1);
						}
						if (0 < num2)
						{
							if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT))
							{
								this.value1_ = (XInt)(((int)this.value1_ - 1 + num2) % num2);
							}
							if (this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
							{
								this.value1_ = (XInt)(((int)this.value1_ + 1 + num2) % num2);
							}
						}
						if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
						{
							// An occupied slot opens the step-5 menu. An empty slot opens the
							// friend list again.
							if (ext.util.Lib.CheckLength(vector6, (int)this.value1_))
							{
								this.processStep_ = 5;
								this.value3_ = (XInt)0;
								this.value4_ = (XInt)0;
								return true;
							}
							base.dialog_ = CreateFriendListSelect((int)this.value1_);
							return base.Push(base.dialog_);
						}
						else
						{
							// The back label returns to step 0. Label 15 on an occupied slot
							// removes that member, with value2_=3 so control comes back to this
							// step.
							if (MyFormBase.apdat_.IsPushSoftLabel(3))
							{
								this.processStep_ = 0;
								return true;
							}
							if (MyFormBase.apdat_.IsPushSoftLabel(15) && ext.util.Lib.CheckLength(vector6, (int)this.value1_))
							{
								this.value2_ = (XInt)3;
								this.processStep_ = 1;
								return false;
							}
						}
					}
					else
					{
						if (this.processStep_ == 4)
						{
							if (base.dialog_ != null)
							{
								int result_4 = base.dialog_.result_;
								base.dialog_ = null;
								// Result 0 removes the battle group, resets each member's force ID
								// to -1, empties the team and resets the cursor. With any result,
								// control goes back to step 0.
								if (result_4 == 0)
								{
									global::java.util.Vector vector7 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
									MyFormBase.apdat_.player_.RemoveBattleGroup(vector7);
									for (int l = 0; l < vector7.Size(); l++)
									{
										Human human3 = (Human)vector7.ElementAt(l);
										human3.SetForceID(-1);
									}
									vector7.RemoveAllElements();
									this.value1_ = (XInt)0;
								}
							}
							this.processStep_ = 0;
							return false;
						}
						if (this.processStep_ == 5)
						{
							base.formMan_.DrawAllForms();
							// Label 32, the pursuit action, is offered only outside survey
							// editing.
							base.SetSoftLabel((!this.IsSurveyEdit()) ? 32 : 0, 3);
							global::java.util.Vector vector8 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
							if (this.canvas_.CheckKeyRepeat(Def.KY_UP))
							{
								// Up and down move through the menu rows of ary1_ with wraparound.
								this.value3_ = (XInt)(((int)this.value3_ - 1 + this.ary1_.Size()) % this.ary1_.Size());
							}
							else if (this.canvas_.CheckKeyRepeat(Def.KY_DOWN))
							{
								this.value3_ = (XInt)(((int)this.value3_ + 1 + this.ary1_.Size()) % this.ary1_.Size());
							}
							object[] array2 = (object[])this.ary1_.ElementAt((int)this.value3_);
							string text = (string)array2[0];
							int num6 = ((int[])array2[1])[0];
							// On command 8, left and right flip value5_ between 0 (the selected
							// member) and 1 (the whole team) instead of moving the member.
							if (num6 == 8)
							{
								if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT) || this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
								{
									this.value5_ = (XInt)(((int)this.value5_ + 1) % 2);
								}
							}
							else
							{
								if (this.canvas_.CheckKeyRepeat(Def.KY_LEFT))
								{
									// On other commands, left and right cycle only through
									// occupied slots, because vector8.Size() is used here and not
									// the slot count num2.
									this.value1_ = (XInt)(((int)this.value1_ - 1 + vector8.Size()) % vector8.Size());
								}
								if (this.canvas_.CheckKeyRepeat(Def.KY_RIGHT))
								{
									this.value1_ = (XInt)(((int)this.value1_ + 1 + vector8.Size()) % vector8.Size());
								}
							}
							if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
							{
								SubForm subForm = null;
								global::java.util.Vector vector9 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
								int index = (int)this.value1_;
								// Dispatch on the command id. Commands 0 and 3 open the parameter
								// detail with different first arguments, 1 opens skills, 2 opens
								// job change (for Character crews only), 7 removes the member or
								// disbands the team, and 8 uses an item.
								if (num6 == 0)
								{
									MyFormBase.apdat_.eventList_[153].ExeEvent();
									subForm = CreateFriendParamDetail(1, vector9, index);
								}
								else if (num6 == 1)
								{
									subForm = CreateSetSkill(vector9, index);
								}
								else if (num6 == 2)
								{
									if (((Human)vector9.ElementAt(index)).crew_ is Character)
									{
										subForm = CreateJobChange((Character)((Human)vector9.ElementAt(index)).crew_);
									}
									else
									{
										return base.Push(MakeDialog(Language.TranslateText("モンスターは\nｼﾞｮﾌﾞﾁｪﾝｼﾞできません", true)));
									}
								}
								else if (num6 == 3)
								{
									subForm = CreateFriendParamDetail(0, vector9, index);
								}
								else
								{
									if (num6 == 7)
									{
										int forceState = MyFormBase.apdat_.player_.GetForceState(this.select_);
										if (forceState == 4)
										{
											this.processStep_ = 4;
											base.dialog_ = MakeDialog(Language.TranslateText("部隊を解除しますか", true), SubForm.BUTTONSTR_HAI_IIE);
											return base.Push(base.dialog_);
										}
										if (forceState != 0)
										{
											return base.Push(MakeDialog(MyFormBase.apdat_.player_.GetForceStateStr(this.select_)));
										}
										else
										{
											this.processStep_ = 1;
											return false;
										}
									}
									else if (num6 == 8)
									{
										MyFormBase.apdat_.eventList_[154].ExeEvent();
										if ((int)this.value5_ == 0)
										{
											subForm = CreateDirectUseItem((Human)vector9.ElementAt(index));
										}
										else
										{
											subForm = CreateTeamUseItem(vector9);
										}
									}
								}
								// Pushing a sub-form resets the step to 0, so returning from it
								// lands on the team browser.
								if (subForm != null)
								{
									this.processStep_ = 0;
									return base.Push(subForm);
								}
							}
							else
							{
								if (MyFormBase.apdat_.IsPushSoftLabel(32))
								{
									global::java.util.Vector vector10 = (global::java.util.Vector)MyFormBase.apdat_.player_.GetForce().ElementAt(this.select_);
									// Calls SetPursuit with the selected member, then closes this
									// form.
									SetPursuit((Human)vector10.ElementAt((int)this.value1_));
									return base.Pop();
								}
								if (MyFormBase.apdat_.IsPushSoftLabel(3))
								{
									this.processStep_ = 0;
								}
							}
						}
					}
				}
			}
			return true;
		}
	}
}
