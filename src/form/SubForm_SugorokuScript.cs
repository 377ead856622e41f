/*
 * Runs the sugoroku board game as a state machine over processStep_ plus a queue of int-array
 * commands in script_. ProSugoroku handles the opening, the play menu and free camera scrolling.
 * Once a throw is free or paid, it creates dice and hands control to SugorkuScript, which runs the
 * command at the head of script_ one frame at a time. AddCommand inserts follow-ups right after
 * the running command while StartScript and EndScript bracket it, so chains like throw, wait,
 * forward, landing, prize and end run in order. DrawSugoroku reads the same head command to pick
 * its overlays.
 */
namespace form
{
	using Assets.MonkeyScript;
	using ext;
	using ext.util;
	using game;
	using bririlin.unity.graph;
	using bririlin.unity.secure;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;
	using System;
	using java.lang;
	using java.util;
	using UnityEngine;

	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// Per-frame update. A player time of 0 closes the form with an error message before any
		/// step runs.
		/// </summary>
		private bool ProSugoroku()
		{
			if (MyFormBase.apdat_.player_.GetTime() == 0L)
			{
				this.Pop();
				return this.Push(MakeDialog(Language.TranslateText("時刻の取得に失敗しています<br>電波のよいとこで再起動してください。", true)));
			}
			this.formMan_.DrawAllForms();
			// Step 0 creates a board on first entry, starts the music and moves to the opening.
			if (this.processStep_ == 0)
			{
				if (MyFormBase.apdat_.player_.dice_ == null)
				{
					MyFormBase.apdat_.player_.dice_ = new Dice();
					MyFormBase.apdat_.player_.dice_.CreateSheet(true, 0);
				}
				MyFormBase.apdat_.PlayBgm(9);
				this.processStep_ = 1;
			}
			else if (this.processStep_ == 1)
			{
				// value1_ has three sub-stages. At 0 the board resources load, disposing any
				// previous set. At 1 frame_ counts through the window sprite 0x17 animation and
				// holds its last frame. At 2 the counters reset and the menu opens.
				if ((int)this.value1_ == 0)
				{
					this.frame_ = 0;
					if (this.resEvent_ != null)
					{
						this.resEvent_.Dispose();
					}
					this.resEvent_ = null;
					this.resEvent_ = MyFormBase.apdat_.player_.dice_.LoadResource();
					this.value1_ = (XInt)1;
				}
				else if ((int)this.value1_ == 1)
				{
					this.frame_++;
					if (MyFormBase.apdat_.resWindow_.seb[0x17].GetMaxFrame() <= this.frame_)
					{
						this.frame_ = MyFormBase.apdat_.resWindow_.seb[0x17].GetMaxFrame() - 1;
						this.value1_ = (XInt)2;
					}
				}
				else if ((int)this.value1_ == 2)
				{
					this.focus_ = 0;
					this.processStep_ = 2;
					this.frame_ = 0;
					this.value1_ = (XInt)0;
				}
			}
			else if (this.processStep_ == 2)
			{
				// Up and down wrap focus_ over sgPlayCommandStr_.
				int length = sgPlayCommandStr_.Length;
				if (this.canvas_.CheckKeyRepeat(0x20000))
				{
					this.focus_ = ((this.focus_ - 1) + length) % length;
				}
				if (this.canvas_.CheckKeyRepeat(0x80000))
				{
					this.focus_ = ((this.focus_ + 1) + length) % length;
				}
				if (this.canvas_.CheckKeyPulse(0x100000))
				{
					if (this.focus_ == 0)
					{
						// A throw is free while GetDicePlayNum is positive. Otherwise it is paid
						// if CheckThrowDice allows it and research point type 1 covers
						// GetSugorokuCost. Payment, log, access count and save all happen before
						// the dice appear.
						bool play = false;
						if (0 < this.GetDicePlayNum())
						{
							play = true;
						}
						else if (this.CheckThrowDice())
						{
							if (MyFormBase.apdat_.player_.GetResearchPoint(1) < this.GetSugorokuCost())
							{
								return this.Push(Player.CreateLowCostDialog(2, this.GetSugorokuCost()));
							}
							this.PaySugoroku();
							MyFormBase.apdat_.player_.AddResearchPoint(0, 1, -this.GetSugorokuCost());
							MonkeyGameLog.SendPlayerCoinData(string.Empty + 0, string.Empty + this.GetSugorokuCost(), string.Empty + MyFormBase.apdat_.GetMedal(), "ProSG_STEP_PLAY_SELECT", "2");
							BririlinBase instance = BririlinBase.GetInstance();
							instance.AccessCounter(0, "sugoroku");
							MyFormBase.apdat_.AutoSave();
							play = true;
						}
						if (play)
						{
							this.formMan_.DrawAllForms();
							// The first die uses dicePow_[0]. totalMoveNum_ takes the value
							// CreateDice returns, and each hop counts it down.
							this.totalMoveNum_ = this.CreateDice(new int[] { MyFormBase.apdat_.player_.dice_.dicePow_[0] });
							this.processStep_ = 3;
							this.ClearScript();
							// The double negation reduces to: at the goal, and either CheckLength
							// fails for level_ + 1 or event flag 12 is set. Then a map change is
							// queued ahead of the play prompt. Command 8 makes the same test after
							// raising the level.
							if (!(!MyFormBase.apdat_.player_.dice_.IsGoal() || (Lib.CheckLength(MyFormBase.apdat_.sugorokuList_, MyFormBase.apdat_.player_.dice_.level_ + 1) && !MyFormBase.apdat_.player_.CheckEventFlag(12))))
							{
								this.AddCommandMapChange();
							}
							this.AddCommandPlayStart(-1);
						}
						return true;
					}
					if (this.focus_ == 1)
					{
						// Viewing the map starts the camera on the character, clamped to
						// 0..GetSugorokuCameraMax. For example, pos_ 10 with no hop offset gives
						// 25 + 280 - 120 = 185.
						int playerX = (0x19 + (MyFormBase.apdat_.player_.dice_.pos_ * 0x1c)) + this.list1_[2];
						this.camX_ = playerX - 120f;
						if (this.GetSugorokuCameraMax() < this.camX_)
						{
							this.camX_ = this.GetSugorokuCameraMax();
						}
						if (this.camX_ < 0f)
						{
							this.camX_ = 0f;
						}
						this.processStep_ = 4;
						return true;
					}
					// The card list opens in mode 1, where cards can be viewed and bought only.
					if (this.focus_ == 2)
					{
						this.dialog_ = CreateLockSugorokuItem();
						return this.Push(this.dialog_);
					}
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return this.Pop();
				}
			}
			else if (this.processStep_ == 4)
			{
				// Holding a direction adds 0.5 per frame, and releasing divides the speed by 1.25
				// each frame. Pressing against the current motion stops it first. A speed whose
				// integer part is 0 counts as stopped, so slow drift can reverse at once. For
				// example, holding right from rest reaches the cap of 10 after 20 frames.
				float accel = 0f;
				if (this.canvas_.CheckKeyState(0x10000))
				{
					accel = -0.5f;
				}
				else if (this.canvas_.CheckKeyState(0x40000))
				{
					accel = 0.5f;
				}
				else
				{
					this.moveSpeed_ /= 1.25f;
				}
				if (accel != 0f)
				{
					if ((int)this.moveSpeed_ == 0)
					{
						this.moveSpeed_ += accel;
					}
					else if ((((0f < accel) && (0f < this.moveSpeed_)) || ((accel < 0f) && (this.moveSpeed_ < 0f))))
					{
						this.moveSpeed_ += accel;
					}
					else
					{
						this.moveSpeed_ = 0f;
					}
				}
				if (10f < JMath.Abs(this.moveSpeed_))
				{
					if (this.moveSpeed_ < 0f)
					{
						this.moveSpeed_ = -10f;
					}
					else
					{
						this.moveSpeed_ = 10f;
					}
				}
				this.camX_ += this.moveSpeed_;
				if (this.GetSugorokuCameraMax() < this.camX_)
				{
					this.camX_ = this.GetSugorokuCameraMax();
				}
				if (this.camX_ < 0f)
				{
					this.camX_ = 0f;
				}
				// Soft label 3 returns to the menu with the camera reset to 0.
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					this.moveSpeed_ = 0f;
					this.camX_ = 0f;
					this.processStep_ = 2;
					return true;
				}
			}
			else if (this.processStep_ == 3)
			{
				this.SugorkuScript();
			}
			return true;
		}

		/// <summary>
		/// A command is an int array [id, sub-state, counter, extra...]. SugorkuScript dispatches
		/// on the id and keeps each command's progress in the later slots.
		/// </summary>
		private void AddCommandPlayStart(int itemID)
		{
			this.AddCommand(new int[] { 0, itemID, 0 });
		}

		private void AddCommandThrowDice()
		{
			this.AddCommand(new int[] { 1, 0, 0 });
		}

		/// <summary>
		/// Wait counts command[1] down and ends once it drops below 0, so a wait of 10 lasts 11
		/// frames.
		/// </summary>
		private void AddCommandWait(int wait)
		{
			this.AddCommand(new int[] { 2, wait });
		}

		private void AddCommandForward()
		{
			this.AddCommand(new int[] { 3, 0, 0 });
		}

		private void AddCommandGetPrizeMotion()
		{
			this.AddCommand(new int[] { 4, 0, 0 });
		}

		private void AddCommandGoodBye()
		{
			this.AddCommand(new int[] { 5, 0 });
		}

		/// <summary>
		/// Puts a good-bye command ahead of the running one, so it runs before that command
		/// resumes.
		/// </summary>
		private void InsertCommandGoodBye()
		{
			this.script_.InsertElementAt(new int[] { 5, 0 }, 0);
		}

		/// <summary>
		/// mode 0 pays the goal prize from GetGoalPrize. mode 1 pays the prize of the current cell.
		/// </summary>
		private void AddCommandGetPrize(int mode)
		{
			this.AddCommand(new int[] { 6, 0, 0, mode });
		}

		private void AddCommandEnd()
		{
			this.AddCommand(new int[] { 7, 0 });
		}

		private void AddCommandMapChange()
		{
			this.AddCommand(new int[] { 8, 0, 0 });
		}

		private void AddCommandAddBririlinPoint(int point)
		{
			this.AddCommand(new int[] { 9, 0, 0, point });
		}

		private void AddCommandGetEnd(int pos)
		{
			this.AddCommand(new int[] { 10, pos });
		}

		/// <summary>
		/// command[3] is the step count, taken from field 6 of the cell state. Command 11 turns it
		/// into new forward hops.
		/// </summary>
		private void AddCommandBackMove(int backNum)
		{
			this.AddCommand(new int[] { 11, 0, 0, backNum, 0 });
		}

		/// <summary>
		/// Runs the head of script_. A command that finishes removes itself and continues, so
		/// several can complete in one frame. One that waits falls to the break and resumes next
		/// frame from its stored sub-state. finally resets the insert index even on continue. An
		/// exception is logged with the head command's values and rethrown.
		/// </summary>
		private bool SugorkuScript()
		{
			while (0 < this.script_.Size())
			{
				int[] command = this.StartScript();
				int commandID = command[0];
				try
				{
					if (commandID == 0)
					{
						// Play prompt: the first frame resets the choice. After that, either arrow
						// toggles between throw and card, and confirm acts on the choice. Soft
						// label 3 clears the script and returns to the menu.
						if (command[2] == 0)
						{
							this.select_ = 0;
							command[2]++;
						}
						else
						{
							this.SetSoftLabel(0, 3);
							if (this.canvas_.CheckKeyRepeat(0x20000) || this.canvas_.CheckKeyRepeat(0x80000))
							{
								this.select_ = (this.select_ + 1) % 2;
							}
							if (this.canvas_.CheckKeyPulse(0x100000))
							{
								if (this.select_ == 0)
								{
									this.AddCommandThrowDice();
									this.script_.RemoveElementAt(0);
									continue;
								}
								if (this.select_ == 1)
								{
									// The card list receives this form so that a used card can
									// replace this command with a throw.
									return this.Push(CreateUseSugorokuItem(this));
								}
							}
							else if (MyFormBase.apdat_.IsPushSoftLabel(3))
							{
								this.processStep_ = 2;
								this.script_.RemoveAllElements();
								continue;
							}
						}
					}
					else
					{
						if (commandID == 1)
						{
							// The dice fly through these four path points. Each die's array holds
							// its position in slots 1 and 2, step in 3, segment in 4, arrival flag
							// in 5, spin divisor in 6, start delay in 7, and a copy of the last
							// path position in 8 and 9.
							int[][] path = new int[][] { new int[] { 0xdd, 0x15 }, new int[] { 0xab, 0x34 }, new int[] { 0x85, 0x4a }, new int[] { 120, 0x55 } };
							if (command[1] == 0)
							{
								int arrivedCount = 0;
								for (int index = 0; index < this.dice_.Size(); index++)
								{
									int[] diceItem = this.dice_.ElementAt(index);
									// The delay in slot 7 keeps a die still until it reaches 0.
									diceItem[7]--;
									if (0 < diceItem[7])
									{
										continue;
									}
									if ((path.Length - 1) <= diceItem[4])
									{
										diceItem[5] = 1;
										arrivedCount++;
									}
									else
									{
										diceItem[3]++;
										int divisor = 1;
										// Segments 0 and 1 take steps of 512 and segment 2 steps
										// of 409. Progress must pass 0x1000, so segment 0 advances
										// on step 9 at 4608.
										if ((diceItem[4] == 0) || (diceItem[4] == 1))
										{
											divisor = 8;
										}
										if (diceItem[4] == 2)
										{
											divisor = 10;
										}
										int progress = ((0x1000 / divisor) * diceItem[3]);
										if (0x1000 < progress)
										{
											diceItem[4]++;
											diceItem[6]++;
											if ((diceItem[4] - 1) < path.Length)
											{
												diceItem[3] = 0;
											}
											else
											{
												diceItem[3] = 0;
												diceItem[4] = path.Length - 1;
											}
										}
										else
										{
											int startX = path[diceItem[4]][0];
											int startY = path[diceItem[4]][1];
											int endX = path[diceItem[4] + 1][0];
											int endY = path[diceItem[4] + 1][1];
											// Dice are spread 19 pixels per index, to the left for
											// earlier dice and downward for later ones. The arc's
											// middle point rises 60, 30 and 20 pixels above the
											// start on segments 0, 1 and 2.
											startX -= 0x13 * ((this.dice_.Size() - 1) - index);
											startY += 0x13 * index;
											endX -= 0x13 * ((this.dice_.Size() - 1) - index);
											endY += 0x13 * index;
											int[] point = Graph.Bezier(startX, startY, (((endX - startX) / 2) + startX), startY - (0x3c / (diceItem[4] + 1)), endX, endY, progress, null);
											// Each die moves by the difference to the arc point,
											// plus a further spread of 2 pixels per segment and
											// index.
											int moveX = point[0] - diceItem[1];
											int moveY = point[1] - diceItem[2];
											moveX -= (2 * (diceItem[4] + 1)) * ((this.dice_.Size() - 1) - index);
											moveY += (2 * (diceItem[4] + 1)) * index;
											diceItem[1] += moveX;
											diceItem[2] += moveY;
											diceItem[8] = diceItem[1];
											diceItem[9] = diceItem[2];
										}
									}
								}
								// Once every die has arrived, command[2] holds them for 11 more
								// frames. Sub-state 1 then releases them one frame apart.
								if (this.dice_.Size() <= arrivedCount)
								{
									command[2]++;
									if (10 < command[2])
									{
										command[1] = 1;
										for (int i = 0; i < this.dice_.Size(); i++)
										{
											int[] diceItem = this.dice_.ElementAt(i);
											diceItem[7] = 1 * i;
											diceItem[3] = 0;
										}
									}
								}
							}
							else if (command[1] == 1)
							{
								int settledCount = 0;
								for (int index = 0; index < this.dice_.Size(); index++)
								{
									int[] diceItem = this.dice_.ElementAt(index);
									diceItem[7]--;
									if (0 < diceItem[7])
									{
										continue;
									}
									// The dice settle in a row 30 pixels apart, centred on x 120
									// at y 72; three dice land at 90, 120 and 150. Each eases from
									// its saved arc position over 10 steps.
									int targetX = (120 - (0x1e * ((this.dice_.Size() - 1) - index))) + ((0x1e * (this.dice_.Size() - 1)) / 2);
									int targetY = 0x48;
									diceItem[3]++;
									if (diceItem[3] <= 10)
									{
										diceItem[1] = Graph.Easing(diceItem[8], targetX, 10, diceItem[3], 80);
										diceItem[2] = Graph.Easing(diceItem[9], targetY, 10, diceItem[3], 80);
										continue;
									}
									settledCount++;
								}
								// When every die has settled, a wait of 10 and a forward hop
								// follow this command.
								if (this.dice_.Size() <= settledCount)
								{
									this.AddCommandWait(10);
									this.AddCommandForward();
									this.script_.RemoveElementAt(0);
									continue;
								}
							}
						}
						else if (commandID == 2)
						{
							command[1]--;
							if (command[1] < 0)
							{
								this.script_.RemoveElementAt(0);
								continue;
							}
						}
						else if (commandID == 3)
						{
							// Forward hop with body animation 0x43. Counters 0 and 1 set the first
							// frames. Counters 2 to 10 move the hop offset along an arc to x 28,
							// one cell, with progress 512 × (counter - 2) reaching 0x1000 at 10.
							// Landing frames follow.
							this.list1_[4] = 0x43;
							if ((command[2] == 0) || (command[2] == 1))
							{
								if (command[2] == 0)
								{
									this.list1_[5] = 0;
								}
								if (command[2] == 1)
								{
									this.list1_[5] = 1;
								}
							}
							else if ((1 < command[2]) && (command[2] <= 10))
							{
								int step = command[2] - 2;
								if (step == 1)
								{
									this.list1_[5] = 2;
								}
								if (step == 2)
								{
									this.list1_[5] = 2;
								}
								if (step == 3)
								{
									this.list1_[5] = 3;
								}
								if (step == 4)
								{
									this.list1_[5] = 3;
								}
								if (step == 5)
								{
									this.list1_[5] = 3;
								}
								if (step == 6)
								{
									this.list1_[5] = 3;
								}
								if (step == 7)
								{
									this.list1_[5] = 4;
								}
								if (step == 8)
								{
									this.list1_[5] = 4;
								}
								int progress = 0x200 * (command[2] - 2);
								if (0x1000 < progress)
								{
									progress = 0x1000;
								}
								int[] point = Graph.Bezier(0, 0, 14, -30, 0x1c, 0, progress, null);
								this.list1_[2] = point[0];
								this.list1_[3] = point[1];
							}
							else if ((command[2] == 11) || (command[2] == 12))
							{
								if (command[2] == 10)
								{
									this.list1_[5] = 5;
								}
								if (command[2] == 11)
								{
									this.list1_[5] = 6;
								}
							}
							else
							{
								// The counter's final value lands the hop: the offsets reset and
								// pos_ advances one cell. Running past the last cell clamps to it
								// and ends the move. Otherwise the command restarts at counter 0
								// while steps remain, and the landing-cell motion follows when
								// they run out.
								this.list1_[2] = 0;
								this.list1_[3] = 0;
								command[2] = 0;
								MyFormBase.apdat_.player_.dice_.pos_++;
								this.totalMoveNum_--;
								if (!Lib.CheckLength(MyFormBase.apdat_.player_.dice_.GetSheet(), MyFormBase.apdat_.player_.dice_.pos_ + 1))
								{
									MyFormBase.apdat_.player_.dice_.pos_ = MyFormBase.apdat_.player_.dice_.GetSheet().Size() - 1;
									this.AddCommandGetPrizeMotion();
									this.script_.RemoveElementAt(0);
									continue;
								}
								if (this.totalMoveNum_ <= 0)
								{
									this.AddCommandGetPrizeMotion();
									this.script_.RemoveElementAt(0);
									continue;
								}
								return true;
							}
							command[2]++;
						}
						else if (commandID == 4)
						{
							// Landing-cell motion. A cell whose state field 0 is 0 goes straight
							// to the end of the turn. Otherwise body animation 0x45 plays.
							if (command[1] == 0)
							{
								this.frame_ = -1;
								this.list1_[4] = 0x45;
								this.list1_[5] = 0;
								this.list1_[6] = 0;
								command[1] = 1;
								int[] state = MyFormBase.apdat_.player_.dice_.GetPosState();
								if (state[0] == 0)
								{
									this.AddCommandEnd();
									this.script_.RemoveElementAt(0);
									continue;
								}
							}
							else if (command[1] == 1)
							{
								Seb seb = MyFormBase.apdat_.resBody_.seb[this.list1_[4]];
								this.list1_[5]++;
								if ((seb.GetMaxFrame() - 1) < this.list1_[5])
								{
									this.list1_[5] = seb.GetMaxFrame() - 1;
								}
								// A body frame whose first sprite carries -99 is the trigger
								// frame. It zeroes field 2 of the cell state when field 1 is 0 and
								// starts command[2] counting. Until then this step only advances
								// frames.
								if (seb.GetSprite(this.list1_[5], 0)[1] == -99)
								{
									int[] state = MyFormBase.apdat_.player_.dice_.GetPosState();
									if (state[1] == 0)
									{
										state[2] = 0;
									}
									command[2]++;
									return true;
								}
								if (command[2] == 0)
								{
									return true;
								}
								// The offset in list1_[6] follows an arc with progress 273 per
								// frame. It passes 0x1000 at counter 17 (273 × 16 = 4368), which
								// clears state field 3, plays sound 24 and starts the effect
								// sub-state.
								int progress = 0x111 * (command[2] - 1);
								this.list1_[6] = Lib.Bezier(0L, -60L, -28L, (long)progress);
								command[2]++;
								if (0x1000 < progress)
								{
									int[] state = MyFormBase.apdat_.player_.dice_.GetPosState();
									state[3] = 0;
									MyFormBase.apdat_.PlaySe(24);
									command[2] = 0;
									command[1] = 2;
									continue;
								}
							}
							else if (command[1] == 2)
							{
								command[2]++;
								this.frame_ = command[2];
								// After effect 0x18 plus 10 frames, the cell's outcome is queued
								// in order: its prize unless field 6 gives extra steps, points
								// when field 4 is non-zero, the extra move, the goal prize at the
								// goal, clearing the cell, and ending the turn. This returns
								// rather than continues, so the queue starts next frame.
								if (((MyFormBase.apdat_.GetEffectMaxFrame(0x18) - 1) + 10) < command[2])
								{
									command[2] = 0;
									int[] posInfo = MyFormBase.apdat_.player_.dice_.GetPosState();
									bool check = 0 < posInfo[6];
									if (!check)
									{
										this.AddCommandGetPrize(1);
									}
									if (posInfo[4] != 0)
									{
										this.AddCommandAddBririlinPoint(posInfo[4]);
									}
									if (check)
									{
										this.AddCommandBackMove(posInfo[6]);
									}
									if (MyFormBase.apdat_.player_.dice_.IsGoal())
									{
										this.AddCommandGetPrize(0);
									}
									this.AddCommandGetEnd(MyFormBase.apdat_.player_.dice_.pos_);
									this.AddCommandEnd();
									this.script_.RemoveElementAt(0);
									return true;
								}
							}
						}
						else if (commandID == 5)
						{
							// Crew-full flow. If room now exists, the friend form is pushed and
							// the command ends. Otherwise a two-button dialog asks. Button 1 leads
							// to a give-up confirmation in sub-state 1. Button 0 pushes the
							// farewell form and keeps this command, so on return dialog_ is null
							// and room is checked again.
							if (command[1] == 0)
							{
								if (this.dialog_ == null)
								{
									if (MyFormBase.apdat_.player_.IsCrewAddCheck())
									{
										object[] info = MyFormBase.apdat_.player_.dice_.GetPosInfo();
										int[][] cells = (int[][])info[0];
										int[] prize = cells[0];
										int[] cellState = cells[1];
										int prizeID = prize[0];
										int prizeType = prize[1];
										int prizeValue = prize[2];
										game.Character friend = new game.Character(MyFormBase.apdat_.charList_[prizeValue].CreateChar(), 1);
										MonkeyGameLog.SendPlayerCharacterData(friend.jobID_, friend.modelID_, MonkeyGameLog.CharacterDoType.@get, MonkeyGameLog.CharacterGetType.f0, "SCR_GOOD_BYE_0", (int)MyFormBase.apdat_.humans_[0].Size(), MyFormBase.apdat_.GetHumanSizeByZhiye(friend.jobID_));
										this.Push(CreateDecideNewFriend(friend));
										this.script_.RemoveElementAt(0);
										return true;
									}
									this.dialog_ = MakeDialog(Language.TranslateText("これ以上船員を増やせません<br>おわかれしますか", true), MyFormBase.LT("仲間とお別れ") + "\t" + MyFormBase.LT("獲得を諦める"));
									return this.Push(this.dialog_);
								}
								int result = this.dialog_.result_;
								this.dialog_ = null;
								if (result == 1)
								{
									object[] info = MyFormBase.apdat_.player_.dice_.GetPosInfo();
									int[][] cells = (int[][])info[0];
									int[] prize = cells[0];
									int[] cellState = cells[1];
									int prizeID = prize[0];
									int prizeType = prize[1];
									int prizeValue = prize[2];
									string message = MyFormBase.LT("<co=255,0,0><0>の獲得を<br>あきらめますか</co>", MyFormBase.apdat_.jobList_[MyFormBase.apdat_.charList_[prizeValue].jobID_].name_);
									this.dialog_ = MakeDialog(message, BUTTONSTR_HAI_IIE);
									command[1] = 1;
									return this.Push(this.dialog_);
								}
								if (result == 0)
								{
									return this.Push(CreateFriendGoodBye());
								}
							}
							else if (this.dialog_ != null)
							{
								int answer = this.dialog_.result_;
								this.dialog_ = null;
								// Confirming sets text_ and ends the command. Declining returns to
								// sub-state 0, which asks again.
								if (answer == 0)
								{
									this.text_ = Language.TranslateText("仲間にしませんでした", true);
									this.script_.RemoveElementAt(0);
									continue;
								}
								command[1] = 0;
								return false;
							}
						}
						else if (commandID == 6)
						{
							// The grant runs once. SubDicePlayNum is called, then the cell's
							// prize, or GetGoalPrize when command[3] is 0, is paid out. Its text
							// is stored for the box DrawSugoroku shows in sub-state 1. A prize
							// array is [id, type, value, count], with count 1 when absent.
							if (command[1] == 0)
							{
								this.SubDicePlayNum();
								command[1] = 1;
								object[] info = MyFormBase.apdat_.player_.dice_.GetPosInfo();
								int[][] cells = (int[][])info[0];
								int[] prize = cells[0];
								Egg egg = (Egg)info[1];
								if (command[3] == 0)
								{
									object[] goalPrize = MyFormBase.apdat_.player_.dice_.GetGoalPrize();
									prize = (int[])goalPrize[0];
									egg = (Egg)goalPrize[1];
								}
								int prizeID = prize[0];
								int prizeType = prize[1];
								int prizeValue = prize[2];
								int prizeCount = (prize.Length <= 3) ? 1 : prize[3];
								this.text_ = this.GetSugorokuPrizeStr(prize);
								if (prizeType == 0)
								{
									MyFormBase.apdat_.player_.AddMoney(2, prizeValue);
								}
								else if ((prizeType == 1) || (prizeType == 2))
								{
									// Type 1 pays research point type 1, and type 2 pays type 0.
									int pointType = (prizeType != 1) ? 0 : 1;
									MyFormBase.apdat_.player_.AddResearchPoint(0, pointType, prizeValue);
									if (prizeType == 1)
									{
										MonkeyGameLog.SendPlayerCoinData(string.Empty + 0, string.Empty + prizeValue, string.Empty + MyFormBase.apdat_.GetMedal(), "SFSCR_GET_PRIZE", "1");
									}
								}
								else if (prizeType == 3)
								{
									MyFormBase.apdat_.equipList_[prizeValue].Add(prizeCount);
								}
								else if (prizeType == 4)
								{
									MyFormBase.apdat_.itemList_[prizeValue].Add(prizeCount);
								}
								else if (prizeType == 5)
								{
									if (MyFormBase.apdat_.player_.IsCrewAddCheck())
									{
										game.Character friend = new game.Character(MyFormBase.apdat_.charList_[prizeValue].CreateChar(), 1);
										MonkeyGameLog.SendPlayerCharacterData(friend.jobID_, friend.modelID_, MonkeyGameLog.CharacterDoType.del, MonkeyGameLog.CharacterGetType.f0, "SCR_GET_PRIZE", (int)MyFormBase.apdat_.humans_[0].Size(), MyFormBase.apdat_.GetHumanSizeByZhiye(friend.jobID_));
										this.Push(CreateDecideNewFriend(friend));
									}
									else
									{
										// With no crew room, a good-bye command goes in front.
										// Sub-state is already 1, so after it this command only
										// waits for confirm.
										this.InsertCommandGoodBye();
										return true;
									}
								}
								else if (prizeType == 6)
								{
									MyFormBase.apdat_.sugorokuItem_[prizeValue].Add(prizeCount);
								}
								else if (prizeType == 7)
								{
									MyFormBase.apdat_.player_.AddWarehouseEgg(egg);
								}
							}
							else if ((command[1] == 1) && this.canvas_.CheckKeyPulse(0x100000))
							{
								this.text_ = string.Empty;
								this.script_.RemoveElementAt(0);
								continue;
							}
						}
						else
						{
							// Turn end: the pose is reset to animation 1. At the goal, a map
							// change is queued, followed by the leftover steps or another end.
							// Otherwise every dicePow_ slot is rerolled with Lib.GetRand(1, 6).
							// The script then restarts with a play prompt while free throws
							// remain, or returns to the menu, and progress is saved.
							if (commandID == 7)
							{
								this.list1_[2] = 0;
								this.list1_[3] = 0;
								this.list1_[4] = 1;
								this.list1_[5] = 0;
								this.list1_[6] = 0;
								if (MyFormBase.apdat_.player_.dice_.IsGoal())
								{
									this.AddCommandMapChange();
									if (0 < this.totalMoveNum_)
									{
										this.AddCommandWait(10);
										this.AddCommandForward();
									}
									else
									{
										this.AddCommandEnd();
									}
									this.script_.RemoveElementAt(0);
									continue;
								}
								this.SetSoftLabel(0, 3);
								for (int i = 0; i < MyFormBase.apdat_.player_.dice_.dicePow_.Length; i++)
								{
									MyFormBase.apdat_.player_.dice_.dicePow_[i] = Lib.GetRand(1, 6);
								}
								this.totalMoveNum_ = this.CreateDice(new int[] { MyFormBase.apdat_.player_.dice_.dicePow_[0] });
								// Inside a script run, ClearScript sets the insert index to 0, so
								// the play prompt lands at the head.
								this.ClearScript();
								if (0 < this.GetDicePlayNum())
								{
									this.AddCommandPlayStart(-1);
								}
								else
								{
									this.processStep_ = 2;
								}
								MyFormBase.apdat_.AutoSave();
								return false;
							}
							if (commandID == 8)
							{
								if (command[1] == 0)
								{
									// The counter runs past the window animation's frame count
									// while DrawSugoroku closes the window, and then level_ rises.
									// When CheckLength fails for the new level or event flag 12 is
									// set, form kind 0x62 is pushed. Sub-state 1 swaps the map and
									// resources, and sub-state 2 counts back down so the window
									// reopens.
									command[2]++;
									if (MyFormBase.apdat_.resWindow_.seb[0x17].GetMaxFrame() < command[2])
									{
										Dice levelUp = MyFormBase.apdat_.player_.dice_;
										levelUp.level_++;
										command[1] = 1;
										if (!Lib.CheckLength(MyFormBase.apdat_.sugorokuList_, levelUp.level_) || MyFormBase.apdat_.player_.CheckEventFlag(12))
										{
											return this.Push(new SubForm(0x62));
										}
									}
								}
								else if (command[1] == 1)
								{
									MyFormBase.apdat_.player_.dice_.ChangeMap();
									if (this.resEvent_ != null)
									{
										this.resEvent_.Dispose();
									}
									this.resEvent_ = MyFormBase.apdat_.player_.dice_.LoadResource();
									command[1] = 2;
								}
								else
								{
									command[2]--;
									if (command[2] < 0)
									{
										this.script_.RemoveElementAt(0);
										continue;
									}
								}
							}
							else if (commandID == 9)
							{
								if (command[1] == 0)
								{
									object[] info = MyFormBase.apdat_.player_.dice_.GetPosInfo();
									int[][] cells = (int[][])info[0];
									int[] cellState = cells[1];
									// Field 5 of the cell state times the point effect. On its
									// first frame the text and sound start. After the effect plus
									// 20 frames, payment begins.
									if (cellState[5] == 0)
									{
										if (command[3] < 0)
										{
											this.text_ = MyFormBase.LT("<co=255,0,0><0></co>pt失った", AppData.CommaSeparate(JMath.Abs(command[3])));
										}
										else
										{
											this.text_ = MyFormBase.LT("<0>pt獲得", AppData.CommaSeparate(command[3]));
										}
										MyFormBase.apdat_.PlaySe(0x18);
									}
									cellState[5]++;
									if (((MyFormBase.apdat_.GetEffectMaxFrame(0x18) - 1) + 20) < cellState[5])
									{
										command[1] = 1;
										command[2] = 0;
									}
								}
								else if (command[1] == 1)
								{
									command[2]++;
									if (command[2] <= 20)
									{
										// Over 20 frames the eased total is paid in slices. Each
										// frame adds the growth in magnitude from frame n - 1 to
										// frame n, with the reward's sign, so a negative reward
										// takes points away.
										int before = Graph.Easing(0, command[3], 20, command[2] - 1, 0);
										int after = Graph.Easing(0, command[3], 20, command[2], 0);
										int diff = JMath.Abs(after) - JMath.Abs(before);
										if (0 < diff)
										{
											if (after < 0)
											{
												diff = -diff;
											}
											MyFormBase.apdat_.player_.AddBririlinPoint(diff);
										}
									}
									else if (this.canvas_.CheckKeyPulse(0x100000))
									{
										this.script_.RemoveElementAt(0);
										continue;
									}
								}
							}
							else
							{
								if (commandID == 10)
								{
									// Zeroes field 0 of the state of the cell stored in
									// command[1].
									object[] info = MyFormBase.apdat_.player_.dice_.GetSheet().ElementAt(command[1]);
									int[][] cells = (int[][])info[0];
									int[] cellState = cells[1];
									cellState[0] = 0;
									this.script_.RemoveElementAt(0);
									continue;
								}
								if (commandID == 11)
								{
									if (command[1] == 0)
									{
										// Shows the step count, sets totalMoveNum_ to it, waits 11
										// frames and queues another hop.
										this.text_ = MyFormBase.LT("<0>歩進む", (long)command[3]);
										this.totalMoveNum_ = command[3];
										command[1]++;
									}
									else
									{
										command[2]++;
										if (10 < command[2])
										{
											this.AddCommandForward();
											this.script_.RemoveElementAt(0);
											continue;
										}
									}
								}
							}
						}
					}
				}
				catch (System.Exception exception)
				{
					this.ShowScriptException();
					throw exception;
				}
				finally
				{
					this.EndScript();
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Builds the prize text from [id, type, value, count]. The type chooses the template, and
		/// Jp() chooses layouts that include a type name.
		/// </summary>
		private string GetSugorokuPrizeStr(int[] get)
		{
			int prizeID = get[0];
			int prizeType = get[1];
			int prizeValue = get[2];
			int prizeCount = (get.Length <= 3) ? 1 : get[3];
			string text = string.Empty;
			if (prizeType == 0)
			{
				text = MyFormBase.LT("お金｢<0>G｣ ゲット", AppData.CommaSeparate(prizeValue));
			}
			else if ((prizeType == 1) || (prizeType == 2))
			{
				int pointType = (prizeType != 1) ? 0 : 1;
				if (MyFormBase.Jp())
				{
					text = Player.GetPointName(pointType) + MyFormBase.LT((pointType == 1) ? " ｢<0>枚｣ ゲット" : " ｢<0>個｣ ゲット", (long)prizeValue);
				}
				else if (pointType == 1)
				{
					text = MyFormBase.LT("", (long)prizeValue);
				}
				else
				{
					text = Player.GetPointName(pointType) + " " + MyFormBase.LT("", (long)prizeValue);
				}
			}
			else if (prizeType == 3)
			{
				text = MyFormBase.LT("装備 ｢<0>｣ <1>個ゲット", MyFormBase.apdat_.equipList_[prizeValue].name_ + "\t" + prizeCount);
			}
			else if (prizeType == 4)
			{
				if (MyFormBase.Jp())
				{
					text = MyFormBase.apdat_.itemList_[prizeValue].GetTypeName() + MyFormBase.LT(" ｢<0>｣ <1>個ゲット", MyFormBase.apdat_.itemList_[prizeValue].name_ + "\t" + prizeCount);
				}
				else
				{
					text = MyFormBase.LT(" ｢<0>｣ <1>個ゲット", MyFormBase.apdat_.itemList_[prizeValue].name_ + "\t" + prizeCount);
				}
			}
			else if (prizeType == 5)
			{
				text = MyFormBase.LT("仲間 ｢<0>｣ ゲット", MyFormBase.apdat_.jobList_[MyFormBase.apdat_.charList_[prizeValue].jobID_].name_);
			}
			else if (prizeType == 6)
			{
				text = MyFormBase.LT("カード ｢<0>｣ <1>個ゲット", MyFormBase.apdat_.sugorokuItem_[prizeValue].name_ + "\t" + prizeCount);
			}
			else if (prizeType == 7)
			{
				text = Language.TranslateText("たまごゲット", true);
			}
			return text;
		}

		/// <summary>
		/// Setting the index to 1 makes AddCommand insert right after the head command.
		/// </summary>
		internal int[] StartScript()
		{
			this.insertScriptIndex_ = 1;
			return this.GetFirstScript();
		}

		/// <summary>
		/// -1 returns AddCommand to appending at the end.
		/// </summary>
		internal void EndScript()
		{
			this.insertScriptIndex_ = -1;
		}

		/// <summary>
		/// Logs the head command's values joined by commas, so a failing command can be told apart
		/// by its id and sub-state.
		/// </summary>
		internal void ShowScriptException()
		{
			string text = string.Empty;
			if (this.script_.Size() > 0)
			{
				int[] command = (int[])this.script_.FirstElement();
				for (int i = 0; i < command.Length; i++)
				{
					if (i != 0)
					{
						text = text + ",";
					}
					text = text + command[i];
				}
			}
			Lib.Log("script err : " + this.ToString() + " : " + text);
		}

		public int[] GetFirstScript()
		{
			if (this.script_.Size() == 0)
			{
				return null;
			}
			return (int[])this.script_.FirstElement();
		}

		/// <summary>
		/// Inside a run, the insert index drops to 0, so new commands start at the head.
		/// </summary>
		public void ClearScript()
		{
			this.script_.RemoveAllElements();
			if (this.insertScriptIndex_ != -1)
			{
				this.insertScriptIndex_ = 0;
			}
		}

		/// <summary>
		/// Returns -1 on an empty script, so DrawSugoroku draws no command overlay.
		/// </summary>
		public int GetFirstScriptID()
		{
			if (this.script_.Size() == 0)
			{
				return -1;
			}
			int[] command = (int[])this.script_.FirstElement();
			return command[0];
		}

		public int SearchScript(int id)
		{
			for (int i = 0; i < this.script_.Size(); i++)
			{
				int[] command = (int[])this.script_.ElementAt(i);
				if (command[0] == id)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// For example, with head H running, adding A then B gives H, A, B and then the older
		/// entries. Removing H leaves A next.
		/// </summary>
		public void AddCommand(int[] script)
		{
			if (this.insertScriptIndex_ == -1)
			{
				this.script_.AddElement(script);
			}
			else
			{
				this.script_.InsertElementAt(script, this.insertScriptIndex_);
				this.insertScriptIndex_++;
			}
		}

        /// <summary>
        /// Largest camera offset: the strip width minus the 240-pixel view. For example, 20 cells
        /// give 20 × 28 + 25 - 240 = 345. A small board gives a negative value, which callers then
        /// clamp up to 0.
        /// </summary>
        private int GetSugorokuCameraMax()
        {
            if (MyFormBase.apdat_.player_.dice_ == null)
            {
                return 0;
            }
            return ((MyFormBase.apdat_.player_.dice_.GetSheet().Size() * 0x1c) + 0x19) - 240;
        }
	}
}
