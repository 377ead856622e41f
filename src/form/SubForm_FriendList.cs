/*
 * Runs the crew list screen of this form: GetFriendList splits the first human list into pages,
 * ProFriendList handles input each frame, and DrawFriendList renders the result. ProFriendList is
 * a state machine on processStep_: step 0 browses pages and picks a row, step 1 runs a per-crew
 * command menu held in ary2_, step 2 confirms a farewell, and step 3 toggles work flags. Both
 * handler and renderer read the shared fields page_, select_, scrollValue_, camY_ and the valueN_
 * counters, so a change in one must be matched in the other. mode_ decides which pages, keys and
 * actions apply.
 */
namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Builds the pages of the list: page 0 holds force members sorted by ascending forceID_,
		/// page 1 the other humans sorted by descending level, and page 2, when it exists, the
		/// monster crew padded with null empty slots up to the keep limit.
		/// </summary>
		private java.util.Vector[] GetFriendList()
		{
			// A third (monster) page is made only when the player has monsters enabled.
			int pageNum = (!apdat_.player_.IsMonsterEnable()) ? 2 : 3;
			if (mode_ == 3 && useItem_ != null
				&& (useItem_.IsKnowUp() || useItem_.type_ == 3))
			{
				// In item-use mode, a know-up item or an item of type 3 limits the list to the
				// first two pages.
				pageNum = 2;
			}
			
			java.util.Vector[] friends = new java.util.Vector[pageNum];
			
			for (int i = 0; i < friends.Length; i ++)
			{
				friends[i] = new java.util.Vector();
			}
			
			for (int i = 0; i < apdat_.humans_[0].Size(); i ++)
			{
				game.Human human = (game.Human)apdat_.humans_[0].ElementAt(i);
				
				// Modes 1 and 2 leave wharf builders out of the list entirely.
				if ((mode_ == 1 || mode_ == 2 ) && human.IsWharfBuilder())
				{
					continue;
				}
				
				int pageIndex = -1;
				// The monster test comes first, so a monster-crewed human lands on page 2 even if
				// IsForce would also hold. With only two pages, index 2 reaches the CheckLength
				// gate below.
				if (human.crew_ is game.Monster)
				{
					pageIndex = 2;
				}
				else if (human.IsForce())
				{
					pageIndex = 0;
				}
				else
				{
					pageIndex = 1;
				}
				
				if (ext.util.Lib.CheckLength(friends, pageIndex))
				{
					friends[pageIndex].Add(human);
				}
			}
			
			java.util.Vector v = (java.util.Vector)friends[0];
			// Exchange sort by ascending forceID_: for each i the j loop walks back from the end
			// and swaps whenever slot i holds the larger ID. Example [3,1,2]: j=2 gives [2,1,3],
			// j=1 gives [1,2,3].
			for (int i = 0; i < v.Size() - 1; i ++)
			{
				for (int j = v.Size() - 1; j > i; j --)
				{
					game.Human a = (game.Human)v.ElementAt(i);
					game.Human b = (game.Human)v.ElementAt(j);
					
					if (a.forceID_ > b.forceID_)
					{
						v.SetElementAt(b, i);
						v.SetElementAt(a, j);
					}
				}
			}
			
			// Type 0 orders page 1 by level, highest first; the call also resets cursor and
			// scroll.
			SortCrewList(friends[1], 0);
			
			if (ext.util.Lib.CheckLength(friends, 2))
			{
				v = (java.util.Vector)friends[2];
				// Fills the monster page with null slots up to GetKeepMonsterMax. Example: max 5
				// with 3 monsters adds 2 nulls; a page already at or above max gets none, since
				// num is 0 or negative.
				int num = apdat_.player_.GetKeepMonsterMax() - v.Size();
				for (int i = 0; i < num; i ++)
				{
					v.AddElement(null);
				}
			}
			
			return friends;
		}
		
		/// <summary>
		/// Sorts vec in place, descending by the key chosen by type: level, leader level, a sum of
		/// four parameters, or job ID. Cursor, scroll and slip camera are reset first because the
		/// selected index would otherwise point at a different human after reordering. A pair is
		/// only compared and swapped when neither crew is a monster, so monster entries keep their
		/// positions.
		/// </summary>
		private void SortCrewList(java.util.Vector vec, int type)
		{
			this.select_ = 0;
			this.scrollValue_ = 0;
			this.camY_ = 0;
			ResetSlipCameraValue();
			
			// Parameter indices that are summed for type 2.
			int[] params_ = {2, 3, 4, 0};
			for (int i = 0; i < vec.Size() - 1; i ++)
			{
				for (int j = vec.Size() - 1; j > i; j --)
				{
					game.Human a = (game.Human)vec.ElementAt(i);
					game.Human b = (game.Human)vec.ElementAt(j);
					if (a.crew_ is game.Monster){
						continue;
					}
					if (b.crew_ is game.Monster){
						continue;
					}
					
					int a2 = 0;
					int b2 = 0;
					if (type == 0){
						a2 = a.crew_.GetLv();
						b2 = b.crew_.GetLv();
					}else if (type == 1){
						a2 = a.crew_.GetReaderLv();
						b2 = b.crew_.GetReaderLv();
					}else if (type == 2){
						for (int p = 0; p < params_.Length; p ++){
							a2 += a.crew_.GetParam(params_[p]);
							b2 += b.crew_.GetParam(params_[p]);
						}
					}else if (type == 3){
						// Type 3 casts every non-monster crew to game.Character, so it relies on
						// them all being Characters.
						a2 = ((game.Character)a.crew_).GetJob().id_;
						b2 = ((game.Character)b.crew_).GetJob().id_;
					}
					
					// Swapping when the earlier key is smaller gives descending order. Example:
					// levels [5,9] become [9,5].
					if (a2 < b2)
					{
						vec.SetElementAt(b, i);
						vec.SetElementAt(a, j);
					}
				}
			}
		}
		
		//-----------------------------------------------------------------------------
		private bool ProFriendList()
		{
			// Every frame starts by redrawing all forms, and only then handles input.
			formMan_.DrawAllForms();
			
			string str;
			// Outside modes 0 and 3, an empty page 1 only shows a mode-specific message dialog,
			// then pops the form.
			if (mode_ != 0 && mode_ != 3 && friendList_[1].Size() <= 0)
			{
				str = bririlin.unity.util.Language.TranslateText("仲間がいません", true);
				
				if (mode_ == 1){
					str = bririlin.unity.util.Language.TranslateText("未所属の仲間がいません", true);
				}
				if (mode_ == 2){
					str = bririlin.unity.util.Language.TranslateText("別れられる仲間がいません", true);
				}
				
				Push(MakeDialog(str));
				return Pop();
			}
			
			// The modulo keeps the counter from overflowing: at int.MaxValue - 1 the next value is
			// int.MaxValue % int.MaxValue = 0. The selected row receives this counter for drawing.
			this.frame_ = (int)((this.frame_ + 1) % int.MaxValue);
			
			if (processStep_ == 0)
			{
				// Runs on return from the item detail dialog pushed below. It reselects the row of
				// the human who used the item, and once the item count reaches zero it records
				// that human and pops the form.
				if (mode_ == 3 && this.dialog_ != null)
				{
					for(int i=0;i<friendList_[page_].Size();i++)
					{
						if(friendList_[page_].ElementAt(i) == this.dialog_.itemUseHuman_)
						{
							this.select_ = i;
							this.ScrollUpdate(this.friendList_[page_].Size(), 4);
							break;
						}
					}
					
					data.ItemData item = (data.ItemData)this.dialog_.object_;
					
					if (item.GetNum() <= 0)
					{
						this.itemUseHuman_ = this.dialog_.itemUseHuman_;
						this.dialog_ = null;
						return this.Pop();
					}
					
					this.dialog_ = null;
				}
				
				SetSoftLabel(19, 3);
				
				game.Player player = apdat_.player_;

				// With page 1 empty and event flag 4 set, the campaign event may take over this
				// frame.
				if (page_ == 1 && friendList_[page_].Size() <= 0)
				{
					if(player.CheckEventFlag(4))
					{
						if (apdat_.eventList_[SubForm.TYPE_CAMPAIGN_FRIEND].ExeEvent())
						{
							return true;
						}
					}
				}

				//page
				if (mode_ == 0 
					|| mode_ == 3)
				{
					// Page changes wrap around. Example: with 3 pages, LEFT on page 0 gives (0 - 1
					// + 3) % 3 = 2. Any change of page resets selection and scroll.
					int pageOld = page_;
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
					{
						page_ = (int)((page_ - 1 + friendList_.Length) % friendList_.Length);
					}
					if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						page_ = (int)((page_ + 1 + friendList_.Length) % friendList_.Length);
					}
					
					if (pageOld != page_)
					{
						select_ = 0;
						scrollValue_ = 0;
						ResetSlipCameraValue();
					}
				}
				else if (mode_ == 1)
				{
					// Mode 1 has no paging; left and right instead cycle the sort type in value7_
					// over CREW_SORT_LIST and re-sort the shown page with it.
					int sortTypeOld = (int)value7_;
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
					{
						value7_ = (bririlin.unity.secure.XInt)(((int)value7_ - 1 + CREW_SORT_LIST.Length) % CREW_SORT_LIST.Length);
					}
					else if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						value7_ = (bririlin.unity.secure.XInt)(((int)value7_ + 1 + CREW_SORT_LIST.Length) % CREW_SORT_LIST.Length);
					}
					if (sortTypeOld != (int)value7_)
					{
						SortCrewList(friendList_[page_], (int)value7_);
					}
				}

				SlipScrollControl(friendList_[page_].Size(), 4, TYPE_BUILD_INFO);
				
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					// Action only acts on a valid row; a null row is an empty monster slot and
					// does nothing.
					if (ext.util.Lib.CheckLength(friendList_[page_], select_))
					{
						if (friendList_[page_].ElementAt(select_) == null){
							return true;
						}
						// Mode 4 builds a fixed three-entry command menu. Mode 0 builds its menu
						// from the crew type (Character or Monster).
						if (mode_ == 4)
						{
							value5_ = (bririlin.unity.secure.XInt)0;
							value1_ = (bririlin.unity.secure.XInt)0;

							processStep_ = 1;
							this.ary2_ = new java.util.Vector();
							
							this.ary2_.AddElement(friendCommand[8]);
							this.ary2_.AddElement(friendCommand[3]);
							this.ary2_.AddElement(friendCommand[10]);
						}
						else if (mode_ == 0 || mode_ == 2)
						{
							value5_ = (bririlin.unity.secure.XInt)0;
							value1_ = (bririlin.unity.secure.XInt)0;
							
							processStep_ = 1;
							
							if (mode_ == 0)
							{
								game.Human human = (game.Human)friendList_[page_].ElementAt(select_);
								this.ary2_ = new java.util.Vector();
								if (human.crew_ is game.Character)
								{
									this.ary2_.AddElement(friendCommand[0]);
									this.ary2_.AddElement(friendCommand[8]);
									this.ary2_.AddElement(friendCommand[1]);
									this.ary2_.AddElement(friendCommand[2]);
									this.ary2_.AddElement(friendCommand[11]);
								}
								else if (human.crew_ is game.Monster)
								{
									this.ary2_.AddElement(friendCommand[8]);
									this.ary2_.AddElement(friendCommand[3]);
									this.ary2_.AddElement(friendCommand[10]);
								}
							}
						}
						else if (mode_ == 1)
						{
							// Mode 1 hands the chosen human back through object_ and closes the
							// list.
							this.object_ = friendList_[page_].ElementAt(select_);
							Pop();
						}
						else if (mode_ == 3)
						{
							data.ItemData useItem = (data.ItemData)useItem_;
							// A type 5 item renames the crew member through a text input limited
							// to lengthMemo * 2 = 12. The callback rejects names that fail the
							// ban-word check. A cancelled input (null) or an unchanged name uses
							// nothing. A real change consumes one item, pops this form and pushes
							// the name-change result.
							if (useItem.type_ == 5)
							{
								game.Human human = (game.Human)friendList_[page_].ElementAt(select_);

								int lengthMemo = 6;
								string labelName = bririlin.unity.util.Language.TranslateText("仲間の名前", true);
								string initText = human.crew_.GetName();
								form.panel.MainPanel input = new form.panel.MainPanel (labelName, initText, lengthMemo * 2);
								input.Show(canvas_, delegate(string name) {
									if (name != null)
									{
										data.StreamingData dataObj = data.StreamingData.GetInstance();
										if (dataObj.CheckIfHaveBanWord(name))
										{
											Push("不可使用禁用词，请重试");
										}
										else{
											human.crew_.SetName(name);
										}
									}
									
									if (initText.Equals(human.crew_.GetName()))
									{
									}
									else
									{
										useItem_.Add(-1);
										Pop();
										Push(CreateNameChange(human.crew_, initText, human.crew_.GetName()));
									}
									return;
								});
								return true;
							}
							else
							{
								// Other items open a detail dialog that carries the item in
								// object_; its starting cursor depends on the item kind. The
								// dialog's return is handled at the top of step 0.
								dialog_ = CreateFriendParamDetail(2, friendList_[page_], select_);
								dialog_.object_ = useItem_;
								
								if ((useItem.type_ == 2 && (int)useItem.allType_ == 4) || useItem.type_ == 3)
								{
								}
								else if (useItem.IsKnowUp())
								{
									dialog_.select_ = 1;
									dialog_.ScrollUpdate(2, 1);
								}
								else
								{
									dialog_.processStep_ = -1;
									dialog_.selectX_ = useItem.GetNum();
									dialog_.selectY_ = 0;
								}
								
								return Push(dialog_);
							}
						}
						
						return true;
					}
				}
				else if (apdat_.IsPushSoftLabel(19))
				{
					// Soft label 19 cycles value3_, the display variant passed to DrawCharLongBox:
					// 5 variants for characters, 2 for monsters. Example: value3_ 4 on a monster
					// row becomes (4 + 1) % 2 = 1.
					int top = 5;
					if (ext.util.Lib.CheckLength(friendList_[page_], select_))
					{
						game.Human human = (game.Human)friendList_[page_].ElementAt(select_);
						if (human != null && human.crew_ is game.Monster)
						{
							top = 2;
						}
					}
					value3_ = (bririlin.unity.secure.XInt)(((int)value3_ + 1) % top);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					// On cancel, mode 3 reports the highlighted human through itemUseHuman_; other
					// modes clear object_ so no choice is returned.
					if (mode_ == 3)
					{
						itemUseHuman_ = null;
						if (ext.util.Lib.CheckLength(friendList_[page_], select_))
						{
							itemUseHuman_ = (game.Human)friendList_[page_].ElementAt(select_);
						}
					}
					else
					{
						this.object_ = null;
					}
					
					return Pop();
				}
			}
			else if (processStep_ == 1)
			{
				if (mode_ == 4)
				{
					SetSoftLabel(0, 3);
				}
				else
				{
					SetSoftLabel(32, 3);
				}
				
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP))
				{
					value1_ = (bririlin.unity.secure.XInt)(((int)value1_ - 1 + this.ary2_.Size()) % this.ary2_.Size());
				}
				
				if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
				{
					value1_ = (bririlin.unity.secure.XInt)(((int)value1_ + 1 + this.ary2_.Size()) % this.ary2_.Size());
				}
				
				// Each ary2_ entry is an object array whose second element is an int array; its
				// first value is the command ID tested below.
				object[] obj = (object[])this.ary2_.ElementAt((int)value1_);
				int command = ((int[])obj[1])[0];
				
				// On the item command with more than one row, left/right toggles value5_ between
				// single-target (0) and team (1) use. Otherwise left/right moves to the next
				// non-null row, and num caps the loop so an all-null page still ends. Example: 5
				// rows, select 0, LEFT tries 4, then 3 if 4 is null.
				if (command == 8 && 1 < friendList_[page_].Size()) 
				{
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT) || canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						this.value5_ = (bririlin.unity.secure.XInt)(((int)value5_ + 1) % 2);
					}
				}
				else if (0 < friendList_[page_].Size())
				{
					int num = friendList_[page_].Size();
					
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
					{
						for (int i = 0; i < num; i ++)
						{
							this.select_ = (int)((this.select_ - 1 + num) % num);
							if (friendList_[page_].ElementAt(this.select_) != null)
							{
								break;
							}
						}
					}
					
					if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
					{
						for (int i = 0; i <	num; i ++)
						{
							this.select_ = (int)((this.select_ + 1 + num) % num);
							if (friendList_[page_].ElementAt(this.select_) != null)
							{
								break;
							}
						}
					}
					
					SlipScrollUpdate(friendList_[page_].Size(), 4, TYPE_BUILD_INFO);
				}
				
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					if (!ext.util.Lib.CheckLength(friendList_[page_], select_))
					{
						return false;
					}
					
					form.SubForm dialog = null;
					java.util.Vector friends = (java.util.Vector)friendList_[page_];
					int select = this.select_;

					if (command == 0)
					{
						MyFormBase.apdat_.eventList_[153].ExeEvent();
						dialog = CreateFriendParamDetail(1, friends, select);
					}
					else if (command == 1)
					{
						dialog = CreateSetSkill(friends, select);
					}
					else if (command == 2)
					{
						// Job change applies only to Characters; wharf builders get their own
						// dialog instead.
						if (((game.Human)friends.ElementAt(select)).crew_ is game.Character)
						{
							if (((game.Human)friends.ElementAt(select)).IsWharfBuilder())
							{
								return ((game.Human)friends.ElementAt(select)).PushWharfBuilderDialog(this);
							}
							else
							{
								dialog = CreateJobChange((game.Character)((game.Human)friends.ElementAt(select)).crew_);
							}
						}
						else
						{
							return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("モンスターは\nｼﾞｮﾌﾞﾁｪﾝｼﾞできません", true)));
						}
					}
					else if (command == 3)
					{
						// Builds a copy without null slots and remaps select to the same human's
						// index in it. Example: [A, null, B] with select 2 gives [A, B] with
						// select 1.
						java.util.Vector friend = new java.util.Vector();
						for (int i = 0; i < friends.Size(); i ++)
						{
							if (friends.ElementAt(i) == null)
							{
								continue;
							}
							if (friends.ElementAt(i) == friendList_[page_].ElementAt(select_))
							{
								select = i;
							}
							friend.Add(friends.ElementAt(i));
						}
						dialog = CreateFriendParamDetail(0, friend, select);
					}
					else if(command == 4)
					{
					}
					else if (command == 5)
					{
						java.util.Vector tmpFriends = new java.util.Vector();
						tmpFriends.AddElement(friends.ElementAt(select));
						dialog = CreateLookSkill(tmpFriends, 0);
					}
					else if (command == 6)
					{
						// Switches to the farewell confirmation in step 2.
						value4_ = (bririlin.unity.secure.XInt)0;
						
						processStep_ = 2;
						return true;
					}
					else if (command == 8)
					{
						MyFormBase.apdat_.eventList_[154].ExeEvent();
						
						// value5_ 0 uses the item on one human. Pages 0 and 1 pass the whole page,
						// and page 2 first drops its null slots.
						if ((int)value5_ == 0)
						{
							dialog = CreateDirectUseItem((game.Human)friends.ElementAt(select));
						}
						else if (page_ == 0 || page_ == 1)
						{
							dialog = CreateTeamUseItem(friends);
						}
						else if (page_ == 2)
						{
							java.util.Vector v2 = new java.util.Vector();
							for (int i = 0; i < friends.Size(); i ++)
							{
								game.Human human = (game.Human)friends.ElementAt(i);
								if (human == null)
								{
									continue;
								}
								v2.Add(human);
							}
							dialog = CreateTeamUseItem(v2);
						}
					}
					else if (command == 9)
					{
						dialog = CreateDirectUseItem((game.Human)friends.ElementAt(select));
					}
					else if (command == 10)
					{
						// Toggles isExtForce_ between 0 and 1. A monster state message blocks this
						// outside mode 4. A monster failing CheckSortie is set to 1 and shown a
						// message without toggling. Flipping a monster from 1 to 0 is refused when
						// CheckBattleMonsterAdd(1) fails.
						string stateStr = MyFormBase.apdat_.player_.GetMonsterStateStr();
						if (stateStr != null && mode_ != 4)
						{
							return Push(MakeDialog(stateStr));
						}
						
						game.Human human = (game.Human)friends.ElementAt(select);
						if (human.crew_ is game.Monster)
						{
							if (!((game.Monster)human.crew_).CheckSortie()){
								human.isExtForce_ = 1;
								return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("船団ランクがたりないため<br>戦闘に参加できません", true)));
							}
							
							//check can setmonster given full battle member
							if (!MyFormBase.apdat_.player_.CheckBattleMonsterAdd(1)
									&& human.isExtForce_ == 1){
								return Push(MakeDialog(bririlin.unity.util.Language.TranslateText("戦闘参加が最大です<br>他のﾓﾝｽﾀｰの設定を<br>OFFにしてください", true)));
							}
						}
						
						if (human.isExtForce_ == 0)
						{
							game.BattleGroup bg2 = null;
							// Before flipping from 0, looks in battleGroup_[0] for the first group
							// with playerForceID_ -99 that holds this human in its deck or dead
							// list. That group's links on both sides are cleared, and it is then
							// removed.
							for (int i = 0; i < MyFormBase.apdat_.player_.battleGroup_[0].Size(); i ++)
							{
								game.BattleGroup bg = (game.BattleGroup)MyFormBase.apdat_.player_.battleGroup_[0].ElementAt(i);
								if (bg.playerForceID_ != -99)
								{
									continue;
								}
								if (bg.GetDeckFighter(human) != null || bg.IsInDeadFighter(human))
								{
									bg2 = bg;
									break;
								}
							}
							if (bg2 != null)
							{
								MyFormBase.apdat_.player_.RemoveBattleGroupProcess(bg2, human);
								if (bg2.targetGroup_ != null){
									bg2.targetGroup_.targetGroup_ = null;
								}
								bg2.targetGroup_ = null;
								MyFormBase.apdat_.player_.battleGroup_[0].RemoveElement(bg2);
							}							
						}
						
						human.isExtForce_ = (human.isExtForce_ == 0 ? (sbyte)1 : (sbyte)0);
						return true;
					}
					else if (command == 11)
					{
						// Opens the work-flag editor in step 3 with its cursor at the top.
						value6_ = (bririlin.unity.secure.XInt)0;
						MyFormBase.apdat_.eventList_[163].ExeEvent();
						this.processStep_ = 3;
						return true;
					}
					
					// Returning to step 0 before pushing means that closing the dialog lands back
					// on the list, not on the menu.
					if (dialog != null)
					{
						this.processStep_ = 0;
						return Push(dialog);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 0;
					return true;
				}
				else if (apdat_.IsPushSoftLabel(32))
				{
					// Soft label 32 focuses the game camera on the selected human and closes the
					// list; wharf builders get their own dialog instead.
					if (!ext.util.Lib.CheckLength(friendList_[page_], select_))
					{
						return false;
					}
					
					if (((game.Human)friendList_[page_].ElementAt(select_)).IsWharfBuilder())
					{
						return ((game.Human)friendList_[page_].ElementAt(select_)).PushWharfBuilderDialog(this);
					}
					
					SetPursuit((game.Human)friendList_[page_].ElementAt(select_));
					return Pop();
				}
			}
			else if (processStep_ == 2)
			{
				SetSoftLabel(0, 3);
				
				game.Human human = (game.Human)friendList_[page_].ElementAt(select_);
				
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION))
				{
					// Pops this form before pushing the farewell screen, so the farewell screen
					// replaces it.
					Pop();
					return Push(CreateGoodBye(human));
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					processStep_ = 0;
					return true;
				}
			}
			else if (processStep_ == 3)
			{
				SetSoftLabel(0, 3);
				
				// Up/down picks an entry of CREW_WORK_LIST, and left/right changes the human
				// without skipping nulls.
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP))
				{
					value6_ = (bririlin.unity.secure.XInt)(((int)value6_ - 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length);
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN))
				{
					value6_ = (bririlin.unity.secure.XInt)(((int)value6_ + 1 + game.Human.CREW_WORK_LIST.Length) % game.Human.CREW_WORK_LIST.Length);
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT))
				{
					select_ = (int)((select_ - 1 + friendList_[page_].Size()) % friendList_[page_].Size());
				}
				else if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT))
				{
					select_ = (int)((select_ + 1 + friendList_[page_].Size()) % friendList_[page_].Size());
				}
			
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) && ext.util.Lib.CheckLength(game.Human.CREW_WORK_LIST, (int)value6_))
				{
					game.Human crew = (game.Human)friendList_[page_].ElementAt(select_);
					// The second element of the chosen work entry is the flag handed to
					// ChangeWorkFlag.
					int work = ((java.lang.JInteger)game.Human.CREW_WORK_LIST[(int)value6_][1]).IntValue();
					crew.ChangeWorkFlag(work);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 0;
					return true;
				}
			}
			
			return true;
		}
		
		//-----------------------------------------------------------------------------
		private void SetPursuit(game.Human h)
		{
			// Points the game view at h: it picks the storey (1 by default; inside a ShipInMap,
			// level 0 gives 2 and any other level gives 3) and puts the player cursor above the
			// draw position by the first height value. The game form then copies the player's
			// cursor, redraws off-screen and focuses on h.
			MyFormBase.apdat_.frmGame_.cameraMode_ = 1;
			
			int storey = 1;
			
			if (h.map_ is game.map.ShipInMap)
			{
				storey = (((game.map.ShipInMap)h.map_).level_ == 0 ? 2 : 3);
			}
			
			MyFormBase.apdat_.player_.SetShipStorey(storey);
			
			int[] hPos = h.GetDrawPos();
			MyFormBase.apdat_.player_.SetCursor(hPos[0], hPos[1] - h.GetHeight()[0]);
			
			int[] pos = MyFormBase.apdat_.player_.GetCursor();
			MyFormBase.apdat_.frmGame_.SetCursor(pos[0], pos[1]);
			
			MyFormBase.apdat_.frmGame_.ResetOffscreen();
			
			MyFormBase.apdat_.frmGame_.focus_ = h;
		}
		
		//-----------------------------------------------------------------------------
		private void DrawFriendList(bririlin.unity.ui.Graphics g)
		{
			// Steps 0, 1 and 3 draw the list; step 2 draws the farewell screen instead.
			if (processStep_ == 0 || processStep_ == 1 || processStep_ == 3)
			{
				{
					string str = bririlin.unity.util.Language.TranslateText("仲間一覧", true);
					if (mode_ == 1)
					{
						str = bririlin.unity.util.Language.TranslateText("仲間を選択してください", true);
					}
					if (mode_ == 2)
					{
						str = bririlin.unity.util.Language.TranslateText("別れる仲間の選択", true);
					}
					
					if (mode_ == 0)
					{
						if (page_ == 0) {
							str = bririlin.unity.util.Language.TranslateText("戦闘ﾒﾝﾊﾞｰ ", true) + friendList_[0].Size() + MyFormBase.LT("人  ");
						}
						if (page_ == 1) {
							str = bririlin.unity.util.Language.TranslateText("船内ﾒﾝﾊﾞｰ ", true) + friendList_[1].Size() + MyFormBase.LT("人  ");
						}
						if (page_ == 2) {
							// Counts only non-null entries against the padded slot total. Example:
							// 3 monsters padded to 5 slots gives 3 of 5.
							int monsterNum = 0;
							for (int i = 0; i < friendList_[2].Size(); i ++)
							{
								if (friendList_[2].ElementAt(i) != null)
								{
									monsterNum ++;
								}
							}
							// The four numbers go in as one tab-separated string for the numbered
							// placeholders.
							str = bririlin.unity.util.StringUtil.Replace(MyFormBase.LT("ﾓﾝｽﾀｰ <0>/<1>体 戦闘 <2>/<3>体 "), string.Empty + monsterNum + "\t" + friendList_[2].Size() + "\t" + MyFormBase.apdat_.player_.GetBattleMonsterNum() + "\t" + MyFormBase.apdat_.player_.GetBattleMonsterMax());
						}
						DrawWindow(g, LIST_WINDOW_W, 181, 0, WINDOW_OFFSET_Y, str, page_, friendList_.Length, true, true, (processStep_ == 0));
					}
					else if (mode_ == 3)
					{
						str = MyFormBase.LT("アイテムを使う");
						
						DrawWindow(g, LIST_WINDOW_W, 181, 0, WINDOW_OFFSET_Y, str
									, page_, friendList_.Length, true, true, (processStep_ == 0));
					}
					else
					{
						int plusY = 0;
						// Mode 1 lifts the window 13 pixels to leave room for the sort label drawn
						// below.
						if (mode_ == 1 ) plusY = -13;
						DrawWindow(g, LIST_WINDOW_W, 181, 0, WINDOW_OFFSET_Y + plusY, str
									, 0, 0, true, true, (processStep_ == 0));
					}
					
					DrawWindowSubFrame(g, 4, 14, 216, 164);
					
					java.util.Vector friends = (java.util.Vector)friendList_[page_];
					if (processStep_ == 0)
					{
						// Touch scrolling is active only while browsing in step 0.
						AddTouchSlipScroll(g, 2, 16, 219, 160, TYPE_BUILD_INFO, friends.Size(), 5);
						DrawSlipScroll(g, 223, 16, 162, friends.Size(), 5);
					}
					
					g.SetClip(2f, 16f, 219f, 160f);
					int cursorY = 0;
					// Draws at most five rows from scrollValue_: four full rows plus one partly
					// visible during slip scrolling. Each row is offset by camY_ and clipped to
					// the list area.
					for (int i = scrollValue_; i < scrollValue_ + 4 + 1 && i < friends.Size(); i ++)
					{
						game.Human human = (game.Human)friends.ElementAt(i);
						
						DrawCharLongBox(g, human, 2, 16 + i * TYPE_BUILD_INFO - (int) camY_, select_ == i, (int)value3_, select_ != i ? 0 : frame_, useItem_);
						
						if (processStep_ == 0)
						{
							AddTouchSlipClick(g, 2, 16 + i * TYPE_BUILD_INFO - (int) camY_, 219, TYPE_BUILD_INFO, 131072 | i);
						}
						
						if (select_ == i)
						{
							cursorY = i;
						}
					}
				
					if (0 < friends.Size())
					{
						// Draws the highlight frame around the selected row, offset by the same
						// camera value as the rows.
						int y = (int)(cursorY*TYPE_BUILD_INFO + 16 - 1 - (int) camY_);
						g.SetColor(236, 130, 61);
						g.DrawRect(2f, y, 218f, 42f);
						g.DrawRect(4f, y+2, 214f, 38f);
						g.SetColor(255, 211, TYPE_QUEST_BATTLE_LIST);
						g.DrawRect(3f, y+1, 216f, 40f);
						
						if (processStep_ == 0)
						{
							MyFormBase.apdat_.resCom_.DrawSeb(g, 8f, (float)(y+24), 4);
						}
					}
					else
					{
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						g.DrawString(bririlin.unity.util.Language.TranslateText("船内ﾒﾝﾊﾞｰがいません", true), 114f, 90f, 2);
					}
					g.ClearClip();
				}
				
				//window label
				if (mode_ == 3)
				{
					DrawUseItemNumBox(g, 7, 181, useItem_);
				}
				else if (mode_ == 1)
				{
					MyFormBase.apdat_.DrawSubBox(g, 8, 183, 213, 26);
					g.SetColor(255, 255, 255);
					g.DrawString(CREW_SORT_LIST[(int)value7_], 114f, 190f, 2);
					this.DrawLRArrow (g, 54, 195, 120);
				}
				else
				{
					MyFormBase.DrawMiniBox(g, 7, 181, 214);
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					
					string str = string.Empty;
					if (page_ == 0) {
						str = bririlin.unity.util.Language.TranslateText("ｸｴｽﾄや甲板で戦闘をするﾒﾝﾊﾞｰ", true);
					}
					if (page_ == 1) {
						str = bririlin.unity.util.Language.TranslateText("ｱｲﾃﾑを拾い・解析もするﾒﾝﾊﾞｰ", true);
					}
					if (page_ == 2) {
						str = bririlin.unity.util.Language.TranslateText("戦闘やｱｲﾃﾑを拾うﾒﾝﾊﾞｰ", true);
					}
					g.DrawString(str, 114f, 185f, 2);
				}
				
				if (processStep_ == 1)
				{
					// The command panel needs a valid selection; passing value5_ == 1 tells it
					// team use is chosen.
					if (!ext.util.Lib.CheckLength(friendList_[page_], select_))
					{
						return;
					}
					DrawSubCommand(g, this.ary2_, 917504, (int)value1_, friendList_[page_], select_, (int)value5_ == 1);
				}
				else if (processStep_ == 3)
				{
					this.DrawSubCommandCheckBox(g, (string)null, (game.Human)friendList_[page_].ElementAt(select_), (int)value6_, 1245184);
				}
			}
			else if (processStep_ == 2)
			{
				// Full-screen overlay for the farewell confirmation of the selected crew member.
				MyFormBase.FillFullAlpha(g);
				
				ext.util.Lib.SetCenterOrigin(g);
				
				MyFormBase.apdat_.DrawSubBox(g, 24, TYPE_SUGOROKU, 193, 26);
				MyFormBase.apdat_.resWindow_.DrawSeb(g, 102f, 54f, 26);
				
				MyFormBase.apdat_.resWindow_.DrawSeb(g, 41f, 70f, 12, 0);
				MyFormBase.apdat_.resWindow_.DrawSeb(g, 178f, 70f, 12, 1);
				
				g.SetColor(233, 167, 39);
				g.FillRect(0f, 96f, 240f, 59f);
				g.SetColor(249, 237, 113);
				g.FillRect(1f, 97f, 238f, 57f);
				
				ext.util.Lib.FillGradationRectV(g, 2, TYPE_SUGOROKU_STAGE_SELECT, 236, TYPE_OPEN_LAND_MAP, 
				                                ext.util.Lib.GetColorOfRGB(255, 240, 154), ext.util.Lib.GetColorOfRGB(248, 213, 43), 
				                                2);
				ext.util.Lib.FillGradationRectV(g, 3, TYPE_WEB, 234, TYPE_WHARF_SMITH, 
				                                ext.util.Lib.GetColorOfRGB(255, 253, 217), ext.util.Lib.GetColorOfRGB(255, 250, 118), 
				                                2);

				game.Human friend = (game.Human)friendList_[page_].ElementAt(select_);
				
				g.SetColor(255, 255, 255);
				g.DrawString(friend.crew_.GetName(), 120f, 77f, 2);

				// Crew of type 0 gets a sprite plus the farewell command box, and type 1 gets only
				// its sprite.
				if (friend.crew_.type_ == 0)
				{
					friend.crew_.Draw(g, TYPE_SUGOROKU_ITEM, 136, 0, 6, 0);

					DrawGoodByeCommandBox(g, bririlin.unity.util.Language.TranslateText("別れる…", true), 106, 
										  114, true);
				}
				else if (friend.crew_.type_ == 1)
				{
					friend.crew_.Draw(g, TYPE_SUGOROKU_ITEM, 136, 0, 3, 0);
				}
			}
		}
	}
}
