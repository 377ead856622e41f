/*
 * Runs one survey voyage across a land area as a frame-driven state machine. Process moves
 * processStep_ through four stages: sliding the progress panel open, sailing, sliding it closed,
 * and reporting the outcome; Draw renders that panel with the ship placed by the current ratio.
 * While sailing, progress_ grows by one on each frame with no queued command, and the ratio
 * thresholds held in event_ queue commands into script_. Script drains those commands: enemy
 * calls, a boss call that waits for the deck to clear, a staged boss battle, and autosaves. Save
 * and Load must handle the same fields in the same order, including any running battle.
 */
using bririlin.unity.util;
using System;
using form;
using java.util;
using java.io;
using bririlin.unity.ui;
using data;
using main;
using bririlin.unity.io;
using game.map;
using bririlin.unity.graph;
using ext.util;
using java.@lang;
using bririlin.unity.secure;


namespace game
{

	public class SurveyCourse
	{

		private const int OPEN_STATE_OPEN = 0;

		private const int OPEN_STATE_CLOSE = 1;

		private const int WINDOW_WIDTH = 105;

		private const int PRO_OPEN_WINDOW = 0;

		private const int PRO_SURVEY = 1;

		private const int PRO_CLOSE_WINDOW = 2;

		private const int PRO_END = 3;
		
		/// <summary>
		/// Static, so every constructor reassigns it and all instances share it.
		/// </summary>
		private static AppData apdat_;
		
		/// <summary>
		/// Index into apdat_.landAreaList_, read by GetLandArea.
		/// </summary>
		private int landAreaIndex_;
		
		/// <summary>
		/// Sailing distance so far, clamped in Process to the area's length_.
		/// </summary>
		private int progress_;
		
		/// <summary>
		/// Stage of Process: 0 opening, 1 sailing, 2 closing, 3 reporting, the same values as the
		/// PRO_ constants.
		/// </summary>
		private int processStep_;
		
		/// <summary>
		/// Starts at 1 and is set to 0 in this class only when the boss battle is won; stage 3 uses
		/// it to choose the win or fail report.
		/// </summary>
		public sbyte clearFlag_ = (sbyte)1;
		
		/// <summary>
		/// Queue of int[] commands whose element 0 is an SCR_ type; the boss battle command keeps
		/// its sub-stage in element 1.
		/// </summary>
		private Vector script_ = new Vector();
		
		/// <summary>
		/// -1 outside Script, so AddCommand appends; inside Script it is the position just after
		/// the running command.
		/// </summary>
		private int insertScriptIndex_ = -1;
		
		/// <summary>
		/// Pending triggers stored as {type, ratio threshold}, each removed once it fires.
		/// </summary>
		private Vector event_ = new Vector();
		
		/// <summary>
		/// 0 while opening and 1 while closing; a change restarts openFrame_ in MoveWindow.
		/// </summary>
		private int openState_;
		
		private int openFrame_;
		
		/// <summary>
		/// Visible panel width from 0 to WINDOW_WIDTH; Draw shifts the panel left by the hidden
		/// part.
		/// </summary>
		private int openWidth_;
		
		/// <summary>
		/// Grows with each defeat and is passed to every lose dialog.
		/// </summary>
		private int continueCount_;
		
		/// <summary>
		/// Lose dialog pushed after a defeat; its result_ is read on a later frame, and 0 means
		/// continue.
		/// </summary>
		private SubForm dialog_;
		
		public SearchBattle battle_;
		
		private ResourceManager resBattle_;
		
		private const int SCR_CALL_ENEMY = 0;
		
		private const int SCR_CALL_BOSS = 1;
		
		public const int SCR_BOSS_BATTLE = 2;
		
		private const int SCR_AUTO_SAVE = 3;
		
		/// <summary>
		/// Static frame counter shared by all instances; Draw divides it to pace the sailing
		/// animation.
		/// </summary>
		private static int drawSailingAnime_;
		
		/// <summary>
		/// Loaded lazily on the first Draw and released in Dispose.
		/// </summary>
		private ResourceManager resSail_;
		
		public SurveyCourse()
		{
			apdat_ = AppData.GetInstance();
		}
		
		/// <summary>
		/// The five events fire at thresholds 20, 40, 60, 80 and 100: four enemy calls and then the
		/// boss call.
		/// </summary>
		public SurveyCourse(int index)
		{
			apdat_ = AppData.GetInstance();
			landAreaIndex_ = index;
			progress_ = 0;
			processStep_ = 0;
			event_ = new Vector();
			int i = 0;
			while (i < 5)
			{
				int eventType;
				// Only the last entry (i == 4) is the boss trigger; its threshold is (4 + 1) * 20
				// = 100.
				if (i == 4)
				{
					eventType = 1;
				}
				else
				{
					eventType = 0;
				}
				int eventLength;
				eventLength = (i + 1) * 20;
				event_.AddElement(new int[]
				{
					eventType,
					eventLength
				});
				i++;
			}
			// Battle resources must exist before Script constructs a SearchBattle with resBattle_.
			LoadResBattle();
			apdat_.player_.RemoveReserveCasket();
			apdat_.save_.ints[16] = (0);
		}
		
		public int GetFirstScriptID()
		{
			if (script_.Size() <= 0)
			{
				return -1;
			}
			return ((int[])script_.FirstElement())[0];
		}
		
		/// <summary>
		/// Disposes any earlier manager before replacing it, so a repeated call from Load does not
		/// leave the old one loaded; the name pads 2 to "02".
		/// </summary>
		private void LoadResBattle()
		{
			if (resBattle_ != null)
			{
				resBattle_.Dispose();
			}
			resBattle_ = new ResourceManager("img" + StringUtil.FormatString(string.Concat((object)string.Empty, (object)2), 2, '0') + ".inf", "seb.inf", null, null, null, null, null);
			resBattle_.Load(RecordStore.ReadRecord(1, 24), 3);
		}
		
		public LandArea GetLandArea()
		{
			return apdat_.landAreaList_[landAreaIndex_];
		}
		
		public bool Process()
		{
			// Taking the sum modulo int.MaxValue wraps the counter to 0 when it reaches MaxValue,
			// so the increment never overflows.
			drawSailingAnime_ = (drawSailingAnime_ + 1) % 2147483647;
			if (processStep_ == 0)
			{
				// Sailing starts only after the 20-frame opening slide, and one enemy call is
				// queued at once.
				if (OpenWindow(20))
				{
					processStep_ = 1;
					AddCommandCallEnemy();
				}
			}
			else if (processStep_ == 1)
			{
				if (battle_ == null)
				{
					// A dialog here is the lose dialog pushed below; it is consumed once and then
					// cleared.
					if (dialog_ != null)
					{
						int result;
						result = dialog_.result_;
						dialog_ = null;
						// Continuing restores full HP and SP to every force member and saves, but
						// sailing stays in stage 1.
						if (result == 0)
						{
							int i;
							i = 0;
							while (i < apdat_.humans_[0].Size())
							{
								Human human;
								human = (Human)apdat_.humans_[0].ElementAt(i);
								if (human.IsForce())
								{
									XInt battleHP;
									battleHP = (XInt)human.crew_.GetHPMax();
									XInt battleSP;
									battleSP = (XInt)human.crew_.GetMPMax();
									human.crew_.battleHP_ = battleHP;
									human.crew_.battleSP_ = battleSP;
								}
								i++;
							}
							apdat_.AutoSave();
							return true;
						}
						// Any other answer runs event 101 and ends the survey through the closing
						// stage.
						apdat_.eventList_[101].ExeEvent();
						processStep_ = 2;
						return true;
					}
					// Defeat check: no living force member and nothing left in battleGroup_[0].
					int onlyForce;
					onlyForce = 0;
					int i2;
					i2 = 0;
					while (i2 < apdat_.humans_[0].Size())
					{
						Human human2;
						human2 = (Human)apdat_.humans_[0].ElementAt(i2);
						if (human2.IsForce() && !human2.crew_.IsDead())
						{
							onlyForce++;
						}
						i2++;
					}
					if (onlyForce == 0 && apdat_.player_.battleGroup_[0].Size() == 0)
					{
						continueCount_++;
						dialog_ = SubForm.CreateLose(continueCount_, GetLandArea());
						apdat_.Push(dialog_);
						return true;
					}
				}
				// Queued commands run before any progress is made, so sailing pauses until Script
				// has drained them.
				if (0 < script_.Size())
				{
					// Script returns false after the boss battle ends in a win or a refused
					// continue, which moves to closing.
					if (!Script())
					{
						processStep_ = 2;
					}
					return true;
				}
				// Example: with length_ 300, progress_ stops at 300 however many more frames pass.
				progress_++;
				if ((int)GetLandArea().length_ < progress_)
				{
					progress_ = (int)GetLandArea().length_;
				}
				int ratio;
				ratio = GetRatio();
				int i3;
				// Iterating from the end lets RemoveElementAt work without skipping entries; a
				// jump past two thresholds fires both in one frame.
				i3 = event_.Size() - 1;
				while (0 <= i3)
				{
					int[] eventData;
					eventData = (int[])event_.ElementAt(i3);
					if (eventData[1] <= ratio)
					{
						if (eventData[0] == 0)
						{
							AddCommandCallEnemy();
						}
						else if (eventData[0] == 1)
						{
							AddCommandCallBoss();
						}
						event_.RemoveElementAt(i3);
					}
					i3--;
				}
			}
			else if (processStep_ == 2)
			{
				// The report runs only after the 20-frame closing slide, with an autosave between
				// them.
				if (CloseWindow(20))
				{
					processStep_ = 3;
					apdat_.AutoSave();
				}
			}
			else if (processStep_ == 3)
			{
				// A win logs the result, shows the clear form, and hides the quest force with its
				// scripts cleared and its state reset to 0.
				if (clearFlag_ == 0)
				{
					try
					{
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerBattleData(apdat_.player_.GetLandMap(), (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetUnderChip() : null, (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetCity() : null, GetLandArea().id_ + string.Empty, GetLandArea().GetNameA(true), "ProcessArea", GetLandArea().bossGroup_ + string.Empty, "win");
					}
					catch (System.Exception)
					{
					}
					apdat_.Push(SubForm.CreateSurveyClear(GetLandArea()));
					Vector forceList;
					forceList = apdat_.player_.GetQuestForce(true, false);
					int i4;
					i4 = 0;
					while (i4 < forceList.Size())
					{
						Human human3;
						human3 = (Human)forceList.ElementAt(i4);
						human3.ClearScript();
						human3.ChangeState(0);
						human3.hide_ = (sbyte)1;
						i4++;
					}
				}
				else if (clearFlag_ == 1)
				{
					try
					{
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerBattleData(apdat_.player_.GetLandMap(), (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetUnderChip() : null, (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetCity() : null, GetLandArea().id_ + string.Empty, GetLandArea().GetNameA(true), "ProcessArea", GetLandArea().bossGroup_ + string.Empty, "fail");
					}
					catch (System.Exception)
					{
					}
				}
				// Only this stage returns false; every other path through Process returns true.
				return false;
			}
			return true;
		}
		
		private int GetRatio()
		{
			int ratio;
			// The ratio is compared with event thresholds up to 100 and scales the ship's x
			// position in Draw.
			ratio = Lib.GetRatio((long)progress_, (long)(int)GetLandArea().length_);
			// It is held at 99 while battleGroup_[1] is not empty, so the boss trigger at 100
			// waits.
			if (100 <= ratio && 0 < apdat_.player_.battleGroup_[1].Size())
			{
				ratio = 99;
			}
			return ratio;
		}
		
		private bool OpenWindow(int openLength)
		{
			return MoveWindow(0, openLength);
		}
		
		private bool CloseWindow(int closeLength)
		{
			return MoveWindow(1, closeLength);
		}
		
		/// <summary>
		/// Advances one frame per call and returns true once openFrame_ reaches length; for
		/// example, OpenWindow(20) eases on frames 1 to 19 and finishes on frame 20 with width 105.
		/// </summary>
		private bool MoveWindow(int state, int length)
		{
			// Switching direction restarts the frame count so the new slide runs its full length.
			if (openState_ != state)
			{
				openState_ = state;
				openFrame_ = 0;
			}
			openFrame_++;
			int goalWidth;
			int startWidth;
			goalWidth = ((openState_ == 0) ? WINDOW_WIDTH : 0);
			startWidth = ((openState_ == 0) ? 0 : WINDOW_WIDTH);
			if (openFrame_ < length)
			{
				openWidth_ = Graph.Easing(startWidth, goalWidth, length, openFrame_, 80);
				if (JMath.Abs(WINDOW_WIDTH - openWidth_) <= 2)
				{
					openWidth_ = goalWidth;
				}
				return false;
			}
			// Pinning openFrame_ keeps later calls in the same state returning true at once.
			openWidth_ = goalWidth;
			openFrame_ = length;
			return true;
		}
		
		public bool Draw(Graphics g, int ofsX, int ofsY)
		{
			if (resSail_ == null)
			{
				resSail_ = new ResourceManager("img" + StringUtil.FormatString(string.Concat((object)string.Empty, (object)3), 2, '0') + ".inf", "seb.inf", null, null, null, null, null);
				resSail_.Load(RecordStore.ReadRecord(1, 24), 3);
			}
			// At openWidth_ 0 the panel sits WINDOW_WIDTH pixels left of ofsX; at 105 it sits at
			// ofsX.
			ofsX += openWidth_ - WINDOW_WIDTH;
			int ratio;
			ratio = GetRatio();
			// The label changes to the boss text only when the ratio is exactly 100.
			Player.DrawSearchBack(g, resSail_, ofsX, ofsY, ratio, drawSailingAnime_ / 4, (ratio != 100) ? Language.TranslateText("測量中", true) : Language.TranslateText("ボス", true));
			g.SetClip(ofsX + 2, ofsY + 18, 101f, 32f);
			int x;
			// Example: ratio 50 places the ship 60 * 50 / 100 = 30 pixels into the track.
			x = ofsX + 60 * ratio / 100;
			int y;
			// drawSailingAnime_ / 20 % 2 alternates between 0 and 1 every 20 frames, bobbing the
			// ship by one pixel.
			y = ofsY + 50 + drawSailingAnime_ / 20 % 2;
			apdat_.resGame_.DrawSeb(g, x, y, 51, 1);
			g.SetClip(ofsX + 2, ofsY + 18 + drawSailingAnime_ / 20 % 2, 101f, 18f);
			apdat_.resGame_.DrawSeb(g, x + 13, y - 9, 72);
			g.SetClip(ofsX + 2, ofsY + 18, 101f, 32f);
			int baseX;
			baseX = ofsX + 2;
			int baseY;
			baseY = ofsY + 18;
			apdat_.DrawRepeat(g, resSail_, 0, 0, baseX, baseY - 16 + drawSailingAnime_ / 20 % 2 - 20, 1, 102, drawSailingAnime_ / 8);
			g.ClearClip();
			if (battle_ != null)
			{
				battle_.Draw(g, 0, 240);
			}
			// Returns whether any part of the panel is still visible.
			return 0 < openWidth_;
		}
		
		private void Control()
		{
		}
		
		/// <summary>
		/// Executes queued commands from the head until one must wait; it returns false only when
		/// the boss battle ends the survey, and true otherwise.
		/// </summary>
		private bool Script()
		{
			while (0 < script_.Size())
			{
				try
				{
					// Commands added while a command is running go in right after it, ahead of the
					// older queue.
					insertScriptIndex_ = 1;
					int[] script;
					script = (int[])script_.FirstElement();
					int scriptType;
					scriptType = script[0];
					if (scriptType == 0)
					{
						LandChip landChip;
						// Calls enemies for the area under the ship; the command is dropped
						// without effect when there is no chip or area.
						landChip = apdat_.player_.currentShip_.GetUnderChip();
						if (landChip == null)
						{
							script_.RemoveElementAt(0);
							continue;
						}
						LandArea landArea;
						landArea = landChip.GetArea();
						if (landArea == null)
						{
							script_.RemoveElementAt(0);
							continue;
						}
						apdat_.player_.CallUpperDeckEnemy(landArea);
						script_.RemoveElementAt(0);
						continue;
					}
					else if (scriptType == 1)
					{
						// The boss call waits while battleGroup_[1] is not empty, then removes all
						// battle forces and waits again while battleGroup_[0] is not empty.
						if (0 < apdat_.player_.battleGroup_[1].Size())
						{
							return true;
						}
						apdat_.player_.RemoveAllBattleForce();
						if (0 < apdat_.player_.battleGroup_[0].Size())
						{
							return true;
						}
						apdat_.AddPopup(Language.TranslateText("ボス出現!!", true));
						// Because of insertScriptIndex_, the boss battle goes in at index 1 and
						// becomes the head once this command is removed.
						AddCommandBossBattle();
						script_.RemoveElementAt(0);
						continue;
					}
					else if (scriptType == 2)
					{
						// Stage 0 sends every living force member along a route to the deck's boss
						// position.
						if (script[1] == 0)
						{
							DeckMap bossDeck;
							bossDeck = apdat_.player_.currentShip_.GetShip().deck_;
							int i;
							i = 0;
							while (i < apdat_.humans_[0].Size())
							{
								Human human;
								human = (Human)apdat_.humans_[0].ElementAt(i);
								if (human.IsForce() && !human.crew_.IsDead())
								{
									human.ClearScript();
									human.ChangeState(8);
									human.AddCommandChangeMapRoute((MapBase)bossDeck, bossDeck.bossPos_[0], bossDeck.bossPos_[1]);
								}
								i++;
							}
							script[1] = 1;
						}
						else if (script[1] == 1)
						{
							// Stage 1 waits until no living force member has a route script left.
							int isMove;
							isMove = 0;
							int i2;
							i2 = 0;
							while (i2 < apdat_.humans_[0].Size())
							{
								Human human2;
								human2 = (Human)apdat_.humans_[0].ElementAt(i2);
								if (human2.IsForce() && !human2.crew_.IsDead())
								{
									if (0 < human2.script_.Size())
									{
										isMove++;
									}
								}
								i2++;
							}
							if (isMove == 0)
							{
								script[1] = 2;
							}
						}
						else if (script[1] == 2)
						{
							if (battle_ == null)
							{
								// Stage 2 builds the battle from the area's bossGroup_ and
								// enemyLv_, keeping a battle restored by Load.
								battle_ = new SearchBattle(resBattle_, GetLandArea().bossGroup_, (int)GetLandArea().enemyLv_, (sbyte)0);
							}
							script[1] = 3;
						}
						else if (script[1] == 3)
						{
							// Stage 3 slides the panel shut over 10 frames while the battle
							// updates, and the result is checked once Update returns false.
							CloseWindow(10);
							if (!battle_.Update(null))
							{
								int result;
								result = battle_.battleEndState_;
								// Result 1 is a win: drops go to the reserve casket, and clearing
								// the queue with a false return sends Process to closing.
								if (result == 1)
								{
									int j;
									j = 0;
									while (j < battle_.dropItem_.Size())
									{
										object[] dropItem;
										dropItem = (object[])battle_.dropItem_.ElementAt(j);
										apdat_.player_.AddReserveCasketBattle(dropItem);
										j++;
									}
									clearFlag_ = (sbyte)0;
									battle_.Dispose();
									battle_ = null;
									script_.RemoveAllElements();
									return false;
								}
								// Result 2 is a defeat: the lose dialog is shown and stage 4 waits
								// for its answer.
								if (result == 2)
								{
									continueCount_++;
									dialog_ = SubForm.CreateLose(continueCount_, GetLandArea());
									apdat_.Push(dialog_);
									script[1] = 4;
									return true;
								}
							}
						}
						else if (script[1] == 4)
						{
							if (dialog_ != null)
							{
								int result2;
								result2 = dialog_.result_;
								dialog_ = null;
								// Continuing restores full HP and SP to every force member and to
								// every hidden monster human.
								if (result2 == 0)
								{
									Vector forceList;
									forceList = apdat_.player_.GetForce();
									int i3;
									i3 = 0;
									while (i3 < forceList.Size())
									{
										Vector force;
										force = (Vector)forceList.ElementAt(i3);
										int i4;
										i4 = 0;
										while (i4 < force.Size())
										{
											Human human3;
											human3 = (Human)force.ElementAt(i4);
											XInt battleHP2;
											battleHP2 = (XInt)human3.crew_.GetHPMax();
											XInt battleSP2;
											battleSP2 = (XInt)human3.crew_.GetMPMax();
											human3.crew_.battleHP_ = battleHP2;
											human3.crew_.battleSP_ = battleSP2;
											i4++;
										}
										i3++;
									}
									int i5;
									i5 = 0;
									while (i5 < apdat_.humans_[0].Size())
									{
										Human human4;
										human4 = (Human)apdat_.humans_[0].ElementAt(i5);
										if (human4.crew_ is Monster)
										{
											human4.hide_ = (sbyte)1;
											XInt battleHP3;
											battleHP3 = (XInt)human4.crew_.GetHPMax();
											XInt battleSP3;
											battleSP3 = (XInt)human4.crew_.GetMPMax();
											human4.crew_.battleHP_ = battleHP3;
											human4.crew_.battleSP_ = battleSP3;
										}
										i5++;
									}
									// Runs the 10-frame opening in one go; a switch from closing
									// restarts the count, so this takes 10 iterations.
									while (!OpenWindow(10))
									{
									}
									battle_.ContinueInit(0);
									script[1] = 0;
									// The autosave goes to the front, so it runs before the battle
									// restarts at stage 0.
									InsertCommandAutoSave();
									continue;
								}
								// Refusing to continue ends the battle without setting clearFlag_,
								// so the fail report follows.
								battle_.Dispose();
								battle_ = null;
								script_.RemoveAllElements();
								return false;
							}
							else
							{
								// No dialog is pending in stage 4 (dialog_ is not saved), so the
								// lose dialog is shown again with the same count.
								dialog_ = SubForm.CreateLose(continueCount_, GetLandArea());
								apdat_.Push(dialog_);
								return true;
							}
						}
					}
					else if (scriptType == 3)
					{
						apdat_.AutoSave();
						script_.RemoveElementAt(0);
						continue;
					}
				}
				finally
				{
					insertScriptIndex_ = -1;
				}
				// Reached when the head command must wait for a later frame.
				break;
			}
			return true;
		}
		
		private void AddCommandCallEnemy()
		{
			AddCommand(new int[1]);
		}
		
		private void AddCommandCallBoss()
		{
			AddCommand(new int[]
			{
				1
			});
		}
		
		private void AddCommandBossBattle()
		{
			AddCommand(new int[]
			{
				2,
				0,
				0
			});
		}
		
		private void AddCommandAutoSave()
		{
			AddCommand(new int[]
			{
				3
			});
		}
		
		private void InsertCommandAutoSave()
		{
			script_.InsertElementAt(new int[]
			{
				3
			}, 0);
		}
		
		/// <summary>
		/// Each insertion bumps the index, so several commands added during one Script step keep
		/// their order.
		/// </summary>
		private void AddCommand(int[] script)
		{
			if (insertScriptIndex_ == -1)
			{
				script_.AddElement(script);
			}
			else
			{
				script_.InsertElementAt(script, insertScriptIndex_);
				insertScriptIndex_++;
			}
		}
		
		public void ClearScript()
		{
			script_.RemoveAllElements();
			// Resetting to 0 makes commands added later in the running step go to the front of the
			// emptied queue.
			if (insertScriptIndex_ != -1)
			{
				insertScriptIndex_ = 0;
			}
		}
		
		public void Dispose()
		{
			if (resSail_ != null)
			{
				resSail_.Dispose();
			}
			resSail_ = null;
			if (resBattle_ != null)
			{
				resBattle_.Dispose();
			}
			resBattle_ = null;
		}
		
		/// <summary>
		/// The field order here must match Load exactly; each script and event entry is written as
		/// an int array.
		/// </summary>
		public void Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, landAreaIndex_);
			StreamUtil.WriteInt(os, progress_);
			StreamUtil.WriteInt(os, processStep_);
			StreamUtil.WriteInt(os, openState_);
			StreamUtil.WriteInt(os, openFrame_);
			StreamUtil.WriteInt(os, openWidth_);
			StreamUtil.WriteInt(os, insertScriptIndex_);
			StreamUtil.WriteInt(os, script_.Size());
			int i;
			i = 0;
			while (i < script_.Size())
			{
				Lib.WriteIntArray(os, (int[])script_.ElementAt(i));
				i++;
			}
			StreamUtil.WriteInt(os, event_.Size());
			int i2;
			i2 = 0;
			while (i2 < event_.Size())
			{
				Lib.WriteIntArray(os, (int[])event_.ElementAt(i2));
				i2++;
			}
			StreamUtil.WriteInt(os, continueCount_);
			StreamUtil.WriteByte(os, clearFlag_);
			// Writes 1 for no battle and 0 when the battle's own data follows.
			StreamUtil.WriteByte(os, (battle_ == null) ? (sbyte)1 : (sbyte)0);
			if (battle_ != null)
			{
				battle_.Save(os);
			}
		}
		
		public void Load(InputStream var_is)
		{
			// The battle resources are reloaded first because a restored SearchBattle is built on
			// resBattle_.
			LoadResBattle();
			landAreaIndex_ = StreamUtil.ReadInt(var_is);
			progress_ = StreamUtil.ReadInt(var_is);
			processStep_ = StreamUtil.ReadInt(var_is);
			openState_ = StreamUtil.ReadInt(var_is);
			openFrame_ = StreamUtil.ReadInt(var_is);
			openWidth_ = StreamUtil.ReadInt(var_is);
			insertScriptIndex_ = StreamUtil.ReadInt(var_is);
			script_ = new Vector();
			int scriptNum;
			scriptNum = StreamUtil.ReadInt(var_is);
			int i;
			i = 0;
			while (i < scriptNum)
			{
				script_.AddElement(Lib.ReadIntArray(var_is));
				i++;
			}
			event_ = new Vector();
			scriptNum = StreamUtil.ReadInt(var_is);
			int i2;
			i2 = 0;
			while (i2 < scriptNum)
			{
				event_.AddElement(Lib.ReadIntArray(var_is));
				i2++;
			}
			continueCount_ = StreamUtil.ReadInt(var_is);
			clearFlag_ = StreamUtil.ReadByte(var_is);
			if (StreamUtil.ReadByte(var_is) == 0)
			{
				battle_ = new SearchBattle(resBattle_);
				battle_.Load(var_is);
			}
		}
		
		/// <summary>
		/// Forwards the final load step to a restored battle, if there is one.
		/// </summary>
		public void LoadFinal()
		{
			if (battle_ != null)
			{
				battle_.LoadFinal();
			}
		}
	}
}
