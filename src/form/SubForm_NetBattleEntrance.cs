/*
 * Runs the net battle's network calls and the two screens around it: the entrance (type 88) and
 * the start and win screens (type 89). NetBattleThreadProcess does one blocking exchange, chosen
 * by mode_: upload the player's own data, pick a random opponent, report a result, collect the
 * ranking counters, or read one given player. It marks success by leaving threadState_ at 2.
 * ProNetBattleEntrance pushes helper forms made by CreateNetBattleData, reads their threadState_
 * (2 meaning done) or netBattleData_, and moves through its processStep_ values. It charges
 * stamina only once a fetch has worked and the stamina check has passed. The Draw methods show the
 * opponent, the player's searching party and the choice rows, whose touch areas write value1_.
 */
namespace form
{
	using System;
	using ext.util;
	using game;
	using game.map;
	using system;
	using bririlin.common.cfg;
	using bririlin.unity.io;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using bririlin.unity.secure;
	using system.friend.ui;
	using system.form;
	using java.util;
	using java.lang;

	using Assets.MonkeyScript;
	
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		/// <summary>
		/// The branch is chosen by mode_. threadState_ is 1 while the work runs and becomes 2 only
		/// when no exception escapes. Any failure propagates to the caller and leaves the state at
		/// 1. Some branches first set an error text through Http.
		/// </summary>
		private void NetBattleThreadProcess()
		{
			if (Config.DEBUG)
			{
				Lib.Log(" DB connect mode=" + this.mode_);
			}
			BririlinService instance = BririlinService.GetInstance();
			// Logs in first when needed, so that every later game-data call has a session.
			if(!instance.IsLogin()){instance.ConnectLogin(true,false);}
			this.threadState_ = 1;
			this.networkErr_ = null;
			NetBattleManager netBattleManager = MyFormBase.apdat_.player_.netManager_;
			// Reads the server's ban flag into apdat_.ban_ first. It then writes rank, local wins
			// and losses, the packed force d0 and is_alive=1 to the record opened with 0. These
			// are the fields mode 2's search filters and reads. A cheater also gets ban=1 in the
			// same write.
			if (mode_ == 1)
			{
				GameDataRecord gameDataRecord = new GameDataRecord(0, true);
				gameDataRecord.Add("ban");
				gameDataRecord = BririlinService.GetInstance().ConnectGameData(gameDataRecord);
				MyFormBase.apdat_.ban_.Set((int) gameDataRecord.GetValue("ban"));
				gameDataRecord = new GameDataRecord(0, true);
				gameDataRecord.Add("v0", (long) netBattleManager.netBattleRank_);
				gameDataRecord.Add("v1", (long) netBattleManager.localBattleWin_);
				gameDataRecord.Add("v2", (long) netBattleManager.localBattleLose_);
				gameDataRecord.Add("d0", NetBattleData.CreateSendData());
				gameDataRecord.Add("is_alive", 1L);
				if (MyFormBase.apdat_.IsCheater())
				{
					gameDataRecord.Add("ban", 1L);
				}
				BririlinService.GetInstance().ConnectGameData(gameDataRecord);
			}
			else if(mode_ == 2)
			{

                bririlin.unity.util.Log.Info("[ step 1 ]", null);
                
                // The search asks for friend id, record number and rank (v0). It keeps records of
                // this game's pid that are not banned, are alive, are registered as friends and
                // have data.
                string properties = "friendid, number, v0";
				string condition = "pid=" + Config.PID + ", ban=0, is_alive=1, reg_friend=1, d0=1";
				// The v0 arguments are the player's own rank and the ranks one below and one above
				// it. For example, rank 10 passes 10, 9 and 11. The remaining arguments go in as
				// they are.
				GameDataRecord[] array = BririlinService.GetInstance().ConnectGameDataSearch(properties, condition, null, "v0", (long)netBattleManager.netBattleRank_, (long)(netBattleManager.netBattleRank_ - 1), (long)(netBattleManager.netBattleRank_ + 1), "5,5", 2);

                bririlin.unity.util.Log.Info("[ step 2 ]", null);

				// The player's own friend id, as an int, so that it can be compared with each
				// record's GetFriendId.
				int num = JInteger.ParseInt(BririlinService.GetInstance().GetFriendId());
				Vector<GameDataRecord> vector = new Vector<GameDataRecord>();

				// Drops the player's own record and the current opponent
				// (netBattleData_.friendId_). Changing opponent therefore never returns the same
				// player.
				for (int i = 0; i < array.Length; i++) {
				int num2 = array [i].GetFriendId ();
					if (num2 == num) {
						continue;
					}
					if (MyFormBase.apdat_.netBattleData_.friendId_.Get () == num2) {
						continue;
					}
					vector.Add (array [i]);
				}

                bririlin.unity.util.Log.Info("[ step 3 ]", null);


                if (0 < vector.Size()) {

                    bririlin.unity.util.Log.Info("[ 0 ]", null);

                    GameDataRecord gameDataRecord2 = 
						vector.ElementAt (Lib.Random (vector.Size ()));
					// A request for exactly that record, by friend id and record number, so its
					// fields can be read.
					GameDataRecord gameDataRecord3 = new GameDataRecord (gameDataRecord2.GetFriendId (), 
						gameDataRecord2.GetNumber (), true);

                    bririlin.unity.util.Log.Info("[ 1 ]", null);

					// The shared opponent is cleared before it is filled. The catch clears it
					// again, so a failed read leaves no half-filled opponent.
					MyFormBase.apdat_.netBattleData_.Clear ();
					gameDataRecord3.Add ("v0");
					gameDataRecord3.Add ("v1");
					gameDataRecord3.Add ("v2");
					gameDataRecord3.Add ("v3");
					gameDataRecord3.Add ("v4");
					gameDataRecord3.Add ("d0");
					gameDataRecord3.Add ("t_user.name");

                    bririlin.unity.util.Log.Info("[ 2 ]", null);

					gameDataRecord3 = BririlinService.GetInstance ().ConnectGameData (gameDataRecord3);
					NetBattleData netBattleData = MyFormBase.apdat_.netBattleData_;

                    bririlin.unity.util.Log.Info("[ 3 ]", null);


					try {
							// v0 to v4 are rank, local wins and losses, and net wins and losses.
							// These are the slots mode 1 writes (v0 to v2) and modes 5 and 6 raise
							// (v3, v4).
							netBattleData.rank_ = (int)gameDataRecord3.GetValue ("v0");
							netBattleData.localWin_ = (int)gameDataRecord3.GetValue ("v1");
							netBattleData.localLose_ = (int)gameDataRecord3.GetValue ("v2");
							netBattleData.netWin_ = (int)gameDataRecord3.GetValue ("v3");
							netBattleData.netLose_ = (int)gameDataRecord3.GetValue ("v4");
							netBattleData.forceData_ = gameDataRecord3.GetData ("d0");
							netBattleData.name_ = Lib.ConvBlockWord (gameDataRecord3.GetString ("t_user.name"));
							
                            bririlin.unity.util.Log.Info("[ 4 ]", null);

							netBattleData.friendId_ = new ExInt (gameDataRecord3.GetFriendId ());
							netBattleData.recordNumber_ = new ExInt (gameDataRecord3.GetNumber ());

							bririlin.unity.util.Log.Info("[ 5 ]", null);

							// d0 arrives packed. A null result from Decompress counts as a failure
							// and is thrown into the catch below.
							netBattleData.forceData_ = netBattleData.Decompress (netBattleData.forceData_);

							bririlin.unity.util.Log.Info("[ 6 ]", null);


							if (netBattleData.forceData_ == null) {

							bririlin.unity.util.Log.Info("[ 7 ]", null);


							throw new System.Exception ();
							}
					} catch (System.Exception e) {
						MyFormBase.apdat_.netBattleData_.Clear ();
						throw e;
					}
				}
				else
				{
					// No candidate is left after filtering, so a message is set for the error
					// display and the thread fails with threadState_ still 1.
					Http.SetErrorText("没有找到对战方，请稍后再试!");
					throw new System.Exception();
				}
			}
			else if (mode_ == 5 || mode_ == 6)
			{
				// list1_ holds the result to report. [1] chooses the counters, [2] and [3] name
				// the opponent's record (friend id, number), and [4] is an amount added to the
				// player's own v8. A null list1_ sends nothing and still ends in success.
				if (list1_ != null)
				{
					bool flag = list1_[0] == 0;
					bool flag2 = list1_[1] == 0;
					int num3 = list1_[2];
					int num4 = list1_[3];
					int num5 = list1_[4];
					GameDataRecord gameDataRecord = new GameDataRecord(num3, num4, true);
					// [1] == 0 raises v4 and v7 on that record; any other value raises v3 and v6.
					// Each raise is sent as an expression such as "v4+1" instead of a number.
					if (flag2)
					{
						gameDataRecord.Add("v4", "v4+1");
						gameDataRecord.Add("v7", "v7+1");
					}
					else
					{
						gameDataRecord.Add("v3", "v3+1");
						gameDataRecord.Add("v6", "v6+1");
					}
					try
					{
						BririlinService.GetInstance().ConnectGameData(gameDataRecord);
					}
					catch (System.Exception ex)
					{
						// Only mode 5 hands the unsent list1_ to netManager_.AddSendInfo before
						// rethrowing. Mode 6 rethrows alone.
						if (this.mode_ == 5)
						{
							if (Config.DEBUG)
							{
								Lib.Log("------- 勝敗送信失敗 -------");
							}
							MyFormBase.apdat_.player_.netManager_.AddSendInfo(this.list1_);
						}
						throw ex;
					}
					// v8 is raised only after the counter write above has gone through, and only
					// for a positive amount.
					if (0 < num5)
					{
						gameDataRecord = new GameDataRecord(0, true);
						gameDataRecord.Add("v8", "v8+" + num5);
						BririlinService.GetInstance().ConnectGameData(gameDataRecord);
					}
				}
			}
			else if (this.mode_ == 3)
			{
				// Reads v3, v4, v6 and v7 into the manager's net and temporary win and loss
				// counts, then zeroes v5, v6 and v7. The read comes first, so the temporary counts
				// raised by others are taken before they are reset.
				GameDataRecord gameDataRecord = new GameDataRecord(0, true);
				gameDataRecord.Add("v3");
				gameDataRecord.Add("v4");
				gameDataRecord.Add("v6");
				gameDataRecord.Add("v7");
				gameDataRecord = BririlinService.GetInstance().ConnectGameData(gameDataRecord);
				netBattleManager.netBattleWin_ = (int) gameDataRecord.GetValue("v3");
				netBattleManager.netBattleLose_ = (int) gameDataRecord.GetValue("v4");
				netBattleManager.netBattleTmpWin_ = (int) gameDataRecord.GetValue("v6");
				netBattleManager.netBattleTmpLose_ = (int) gameDataRecord.GetValue("v7");
				gameDataRecord = new GameDataRecord(0, true);
				gameDataRecord.Add("v5", 0L);
				gameDataRecord.Add("v6", 0L);
				gameDataRecord.Add("v7", 0L);
				BririlinService.GetInstance().ConnectGameData(gameDataRecord);
			}
			else if (this.mode_ == 4)
			{
				// text_ is parsed as the friend id, with record number 0. The data goes into this
				// form's own netBattleData_, not the shared one; ProNetBattleEntrance step 1 picks
				// it up from there.
				GameDataRecord gameDataRecord = new GameDataRecord(JInteger.ParseInt(this.text_), 0, true);
				gameDataRecord.Add("v0");
				gameDataRecord.Add("v1");
				gameDataRecord.Add("v2");
				gameDataRecord.Add("v3");
				gameDataRecord.Add("v4");
				gameDataRecord.Add("d0");
				gameDataRecord.Add("t_user.name");
				gameDataRecord = BririlinService.GetInstance().ConnectGameData(gameDataRecord);
				NetBattleData netBattleData = new NetBattleData();
				netBattleData.rank_ = (int) gameDataRecord.GetValue("v0");
				netBattleData.localWin_ = (int) gameDataRecord.GetValue("v1");
				netBattleData.localLose_ = (int) gameDataRecord.GetValue("v2");
				netBattleData.netWin_ = (int) gameDataRecord.GetValue("v3");
				netBattleData.netLose_ = (int) gameDataRecord.GetValue("v4");
				netBattleData.forceData_ = gameDataRecord.GetData("d0");
				netBattleData.name_ = Lib.ConvBlockWord(gameDataRecord.GetString("t_user.name"));
				netBattleData.friendId_ = new ExInt(gameDataRecord.GetFriendId());
				netBattleData.recordNumber_ = new ExInt(gameDataRecord.GetNumber());
				netBattleData.forceData_ = netBattleData.Decompress(netBattleData.forceData_);
				// Unreadable force data fails with a translated message, and no data is stored on
				// the form.
				if (netBattleData.forceData_ == null)
				{
					Http.SetErrorText(Language.TranslateText("対戦相手の取得に失敗しました", true));
					throw new System.Exception();
				}
				this.netBattleData_ = netBattleData;
			}
			// The success marker that callers test as threadState_ == 2.
			this.threadState_ = 2;
		}

		/// <summary>
		/// Friend battle entrance (mode 2). text_ is the friend id that step 1 fetches through a
		/// mode 4 thread.
		/// </summary>
		public static SubForm CreateMyFriendBattle(string ID)
		{
			SubForm subForm = new SubForm(88);
			subForm.mode_ = 2;
			subForm.text_ = ID;
			return subForm;
		}

		/// <summary>
		/// Ranking battle entrance (mode 3). It takes the same steps as mode 2, with a fixed
		/// stamina of 5 and no friend battle state set.
		/// </summary>
		public static SubForm CreateRankingBattle(string ID)
		{
			SubForm subForm = new SubForm(88);
			subForm.mode_ = 3;
			subForm.text_ = ID;
			return subForm;
		}

		/// <summary>
		/// Friend request screen (mode 1) for friend. It shows the shared opponent data.
		/// </summary>
		public static SubForm CreateNetBattleFriend(system.friend.ui.Friend friend)
		{
			SubForm subForm = new SubForm(88);
			subForm.mode_ = 1;
			subForm.friend_ = friend;
			subForm.netBattleData_ = MyFormBase.apdat_.netBattleData_;
			return subForm;
		}

		/// <summary>
		/// Entrance from a map square. landChip_ is where GoNetBattle sends the ship when mode_ is
		/// 0.
		/// </summary>
		public static SubForm CreateNetBattleEntrance(LandChip chip)
		{
			SubForm subForm = new SubForm(88);
			subForm.landChip_ = chip;
			subForm.netBattleData_ = MyFormBase.apdat_.netBattleData_;
			return subForm;
		}

		private void InitNetBattleEntrance()
		{
			// Loads event background set 1 into resEvent_. The Draw method draws it at y 81.
			this.SetEvent(1);
		}

		/// <summary>
		/// Stamina for a battle (half of the maximum) or for a search (a third), halved again by
		/// weekly bonus 0, and never below 1. For example, a maximum of 40 gives 20 and 13, or 10
		/// and 6 with the bonus. A maximum of 2 gives a search cost of 0, raised to 1.
		/// </summary>
		private int GetNetBattleStamina(bool battle)
		{
			int num = 1;
			if (battle)
			{
				num = MyFormBase.apdat_.player_.GetStaminaMax() / 2;
			}
			else
			{
				num = MyFormBase.apdat_.player_.GetStaminaMax() / 3;
			}
			if (MyFormBase.apdat_.player_.CheckWeeklyBonus(0))
			{
				num /= 2;
			}
			return (num >= 1) ? num : 1;
		}

		/// <summary>
		/// Ranking battle costs a flat 5. Any other mode costs half the maximum, halved by weekly
		/// bonus 1, and at least 1. For example, a maximum of 30 gives 15, or 7 with the bonus.
		/// </summary>
		private int GetFriendBattleStamina()
		{
			if (this.mode_ == 3)
			{
				return 5;
			}
			int num = MyFormBase.apdat_.player_.GetStaminaMax() / 2;
			if (MyFormBase.apdat_.player_.CheckWeeklyBonus(1))
			{
				num /= 2;
			}
			return (num >= 1) ? num : 1;
		}

		private bool ProNetBattleEntrance()
		{
			// The forms below are drawn every frame, because this screen covers only part of the
			// view.
			this.formMan_.DrawAllForms();
			if (this.mode_ == 0)
			{
				bool flag = this.netBattleData_.IsEffectiveData();
				// A search dialog has come back. On success with a valid opponent, the search
				// stamina is charged, logged and saved before the force screen opens. A completed
				// search without valid data shows the failure message. An unfinished search falls
				// through quietly.
				if (this.dialog_ != null)
				{
					int num = this.dialog_.threadState_;
					this.dialog_ = null;
					if (num == 2)
					{
						if (flag)
						{
							MyFormBase.apdat_.player_.UseStamina(this.GetNetBattleStamina(false));
							MonkeyGameLog.SendPlayerMoney("netBattle", (this.GetNetBattleStamina(false)).ToString(), (MyFormBase.apdat_.player_.GetStamina()).ToString(), "5", this.netBattleData_.name_, "2");
							MyFormBase.apdat_.AutoSave();
							return this.Push(CreateChangeNetForce(this.netBattleData_));
						}
						return this.Push(MakeDialog(Language.TranslateText("対戦相手の取得に失敗しました", true)));
					}
				}
				if (flag)
				{
					// The two rows toggle, because value1_ only ever takes the values 0 and 1.
					if (base.canvas_.CheckKeyPulse(Def.KY_UP) || base.canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						this.value1_ = (this.value1_ + 1) % 2;
					}
					if (base.canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						// A pending event-area change takes over before any stamina is used.
						SubForm subForm = MyFormBase.apdat_.player_.CheckChangeEventArea();
						if (subForm != null)
						{
							return this.Push(subForm);
						}
						// Row 0 (battle) checks half the maximum and row 1 (change opponent)
						// checks a third. A shortfall opens the low-cost dialog with that amount.
						int num2 = this.GetNetBattleStamina(this.value1_ == 0);
						if (MyFormBase.apdat_.player_.GetStamina() < num2)
						{
							return this.Push(Player.CreateLowCostDialog(3, num2));
						}
						// The battle is paid here. The ship is sent to landChip_, and the sail
						// screen (type 28) is pushed before this form returns Pop.
						if (this.value1_ == 0)
						{
							BririlinBase instance = BririlinBase.GetInstance();
							instance.AccessCounter(0, "netbattle");
							MyFormBase.apdat_.player_.UseStamina(num2);
							MonkeyGameLog.SendPlayerMoney("netBattle2", (num2).ToString(), (MyFormBase.apdat_.player_.GetStamina()).ToString(), "5", this.netBattleData_.name_, "2");
							MyFormBase.apdat_.player_.currentShip_.GoNetBattle(this.landChip_);
							this.Push(new SubForm(28));
							return this.Pop();
						}
						if (this.value1_ == 1)
						{
							// A change of opponent is only checked here. Its stamina is charged at
							// the search's return, when the search has succeeded.
							this.dialog_ = CreateNetBattleData(2);
							return this.Push(this.dialog_);
						}
					}
				}
				else if (base.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					// With no valid opponent, the search starts without a stamina check. It is
					// still charged on success.
					this.dialog_ = CreateNetBattleData(2);
					this.Push(this.dialog_);
				}
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return this.Pop();
				}
			}
			else if (this.mode_ == 1)
			{
				// While the friend request thread is out, input is ignored.
				if (this.th_ != null)
				{
					return true;
				}
				if (base.canvas_.CheckKeyPulse(Def.KY_UP) || base.canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					this.value1_ = (this.value1_ + 1) % 2;
				}
				if (base.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					if (this.value1_ != 0)
					{
						return this.Pop();
					}

					// The thread applies for friendship with friend_. On success it shows
					// FriendForm(5) and closes; on failure it shows an error dialog with the
					// popped error text. finally clears th_, so input resumes either way.
					this.th_ = new java.lang.JThread(new System.Threading.ThreadStart(
						() => {

							NetBattleData netBattleData = MyFormBase.apdat_.netBattleData_;
							FriendData instance = FriendData.GetInstance();
							try {
							instance.CgiApplyFriend(SecureString.ToString(this.friend_.friendId_));
							system.form.FriendForm friendForm = new system.form.FriendForm(5);
							friendForm.friend_ = this.friend_;
							this.Push(friendForm);
							this.Pop();
							} catch (System.Exception exception) {
							if (Config.PRINT)
							{
							Log.Info(exception);
							}
							this.Push(FriendForm.MakeErrorDialog(Http.PopErrorText(), SecureString.ToString(this.friend_.name_), instance));
							} finally {
							this.th_ = null;
							}

							}
					));
					this.th_.Start();
					return true;
				}
				else if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					return this.Pop();
				}
			}
			else if (this.mode_ == 2 || this.mode_ == 3)
			{
				// result_ stays -1 until an outcome is chosen: 0 for start, 1 for back. A closed
				// fetch leaves -1.
				this.result_ = -1;
				// Step 0 uploads the player's own data (thread mode 1). Success moves to step 1 on
				// the next frame; anything else closes the entrance.
				if (this.processStep_ == 0)
				{
					if (this.dialog_ == null)
					{
						this.dialog_ = CreateNetBattleData(1);
						return this.Push(this.dialog_);
					}
					int num3 = this.dialog_.threadState_;
					this.dialog_ = null;
					if (num3 == 2)
					{
						this.processStep_ = 1;
					}
					else
					{
						return this.Pop();
					}
				}
				else if (this.processStep_ == 1)
				{
					// Step 1 fetches the friend named by text_ (thread mode 4). It goes on only
					// when that thread succeeded and left its data.
					if (this.dialog_ == null)
					{
						this.dialog_ = CreateNetBattleData(4, this.text_);
						return this.Push(this.dialog_);
					}
					int num4 = this.dialog_.threadState_;
					NetBattleData netBattleData2 = this.dialog_.netBattleData_;
					this.dialog_ = null;
					if (num4 == 2 && netBattleData2 != null)
					{
						this.netBattleData_ = netBattleData2;
						this.processStep_ = 2;
					}
					else
					{
						return this.Pop();
					}
				}
				else if (this.processStep_ == 2)
				{
					// Step 2 reads the team edit dialog's answer; 0 starts the battle. Any other
					// answer falls through to the choice rows.
					if (this.dialog_ != null)
					{
						int num5 = this.dialog_.result_;
						this.dialog_ = null;
						if (num5 == 0)
						{
							this.processStep_ = 3;
							return true;
						}
					}
					if (base.canvas_.CheckKeyPulse(Def.KY_UP) || base.canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						this.value1_ = (this.value1_ + 1) % 2;
					}
					if (base.canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						if (this.value1_ == 0)
						{
							this.processStep_ = 3;
						}
						else if (this.value1_ == 1)
						{
							// The team edit title follows the mode: ranking battle for 3, friend
							// battle otherwise.
							string text = (this.mode_ != 3) ? Language.TranslateText("フレンドバトル", true) : Language.TranslateText("腕だめしバトル", true);
							this.dialog_ = CreateEditQuestForce(text, Language.TranslateText("対決開始!", true), false, false);
							return this.Push(this.dialog_);
						}
					}
					else if (MyFormBase.apdat_.IsPushSoftLabel(3))
					{
						this.result_ = 1;
						return this.Pop();
					}
				}
				else if (this.processStep_ == 3)
				{
					// Step 3 pays. A shortfall returns to step 2 behind the low-cost dialog, so
					// the choice is shown again afterwards.
					int friendBattleStamina = this.GetFriendBattleStamina();
					if (MyFormBase.apdat_.player_.GetStamina() < friendBattleStamina)
					{
						this.processStep_ = 2;
						return this.Push(Player.CreateLowCostDialog(3, friendBattleStamina));
					}
					BririlinBase instance2 = BririlinBase.GetInstance();
					// A ranking battle charges its flat 5, counts the access and saves. It uses no
					// weekly bonus and sets no friend battle state.
					if (this.mode_ == 3)
					{
						MyFormBase.apdat_.player_.UseStamina(friendBattleStamina);
						MonkeyGameLog.SendPlayerMoney("RANKINGBATTLE", (friendBattleStamina).ToString(), (MyFormBase.apdat_.player_.GetStamina()).ToString(), "5", this.netBattleData_.name_, "2");
						this.result_ = 0;
						instance2.AccessCounter(0, "rankbattle");
						MyFormBase.apdat_.AutoSave();
						return this.Pop();
					}
					instance2.AccessCounter(0, "friendbattle");
					// Weekly bonus 1 sets system save slot 16 to 180 and bonus 2 to 300. Bonus 2
					// wins when both hold, because it is written last.
					if (MyFormBase.apdat_.player_.CheckWeeklyBonus(1))
					{
						MyFormBase.apdat_.sysSave_.ints[16] = 180;
					}
					if (MyFormBase.apdat_.player_.CheckWeeklyBonus(2))
					{
						MyFormBase.apdat_.sysSave_.ints[16] = 300;
					}
					MyFormBase.apdat_.player_.UseStamina(friendBattleStamina);
					MonkeyGameLog.SendPlayerMoney("RANKINGBATTLE2", (friendBattleStamina).ToString(), (MyFormBase.apdat_.player_.GetStamina()).ToString(), "5", this.netBattleData_.name_, "2");
					// The fetched opponent is handed to the net manager before the form closes
					// with result 0.
					MyFormBase.apdat_.player_.netManager_.SetFriendBattleState(this.netBattleData_);
					this.result_ = 0;
					return this.Pop();
				}
			}
			return true;
		}

		private void DrawNetBattleEntrance(Graphics g)
		{
			// Nothing is drawn until an opponent record exists.
			NetBattleData netBattleData = this.netBattleData_;
			if (netBattleData == null)
			{
				return;
			}
			Lib.SetCenterOrigin(g);
			string text = Language.TranslateText("Net対戦", true);
			bool flag = netBattleData.IsEffectiveData();
			// The title is the opponent's name when the data is valid in modes 0 and 2, and a
			// fixed label in mode 3. Mode 1 keeps the default.
			if (this.mode_ == 0 || this.mode_ == 2)
			{
				if (flag)
				{
					text = MyFormBase.LT("<0>と対戦", netBattleData.GetName());
				}
			}
			else if (this.mode_ == 3)
			{
				text = Language.TranslateText("腕だめしバトル", true);
			}
			else if (this.mode_ == 1)
			{
			}
			MyFormBase.apdat_.DrawSubBox(g, 13, 39, 213, 26);
			int num = g.GetFont(null).StringWidth(text);
			// A title wider than 188 pixels is laid out into a box 188 wide. num is capped to 188,
			// so the side ornaments at 120 ± num/2 stay inside the bar.
			if (188 < num)
			{
				num = 188;
				int x = 120 - num / 2;
				int y = 45;
				int width = num;
				int height = 14;
				TextLayout.Draw(g, text, (float)x, (float)y, (float)width, (float)height, Graphics.GetColorOfRGB(255, 255, 255), 0, 34);
			}
			else
			{
				g.SetColor(255, 255, 255);
				g.DrawString(text, 120f, 46f, 2);
			}
			MyFormBase.apdat_.resWindow_.DrawSeb(g, 100f, 22f, 26);
			MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(120 - num / 2 - 24 - 2), 34f, 12, 0);
			MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(120 + num / 2 + 2), 34f, 12, 1);
			// The net manager's summary is left out of friend and ranking battles and when
			// ISForShenHe is set.
			if (this.mode_ != 2 && this.mode_ != 3 && !GameDefines.ISForShenHe)
			{
				MyFormBase.apdat_.player_.netManager_.DrawNetBattleInfo(g, 239, -2, 4);
			}
			this.resEvent_.DrawSeb(g, 0f, 81f, 0);
			MyFormBase.apdat_.player_.GetSearceForce(false);
			Vector force = MyFormBase.apdat_.player_.GetForce();
			Vector vector = new Vector();
			// Each searchForceIndex_ entry's first value indexes the force list. Entries that
			// CheckLength rejects are skipped.
			for (int i = 0; i < MyFormBase.apdat_.player_.searchForceIndex_.Size(); i++)
			{
				int num2 = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(i)[0];
				if (Lib.CheckLength(force, num2))
				{
					vector.Add(force.ElementAt(num2));
				}
			}
			for (int j = 0; j < vector.Size(); j++)
			{
				Vector vector2 = (Vector)vector.ElementAt(j);
				for (int k = vector2.Size() - 1; 0 <= k; k--)
				{
					Human human = (Human)vector2.ElementAt(k);
					// Each group is drawn as a diagonal row. For example, group 1 with 3 members
					// and k=2 is placed at x 33+0-10 = 23, y 150. The last member gets the
					// smallest offset and is drawn first.
					int x2 = 33 + (vector2.Size() - k - 1) * 16 - j * 10;
					int y2 = 143 + j * 7;
					int num3 = 0;
					int frame = 0;
					// Characters loop body sprite set 61 and monsters loop enemy set 2, with the
					// frame taken from loopCounter_ modulo that set's frame count.
					if (human.crew_ is Character)
					{
						num3 = 61;
						frame = this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[num3].GetMaxFrame();
					}
					else if (human.crew_ is Monster)
					{
						num3 = 2;
						frame = this.loopCounter_ % MyFormBase.apdat_.resEnemy_.seb[num3].GetMaxFrame();
					}
					human.crew_.Draw(g, x2, y2, 0, num3, frame);
				}
			}
			if (this.mode_ == 0)
			{
				if (flag)
				{
					string[] array = new string[]
					{
						MyFormBase.LT("挑戦する"),
						MyFormBase.LT("相手を変える")
					};
					for (int l = 0; l < array.Length; l++)
					{
						// 917504 is 0xE0000. The touch group 0xE writes the tapped row index into
						// value1_, which the Pro method reads as the choice.
						this._drawSelectBox(g, array[l], 116, 95 + l * 27, l == this.value1_, MyFormBase.Slist(917504 | l, 0));
					}
				}
				else
				{
					this._drawSelectBox(g, Language.TranslateText("探す", true), 116, 110, true, MyFormBase.Slist(917504, 0));
				}
			}
			else if (this.mode_ == 1)
			{
				string[] array2 = new string[]
				{
					Language.TranslateText("ﾌﾚﾝﾄﾞ申請する", true),
					Language.TranslateText("やめる", true)
				};
				for (int m = 0; m < array2.Length; m++)
				{
					this._drawSelectBox(g, array2[m], 116, 95 + m * 27, m == this.value1_, MyFormBase.Slist(917504 | m, 0));
				}
			}
			else if (this.mode_ == 2 || this.mode_ == 3)
			{
				string[] array3 = new string[]
				{
					MyFormBase.LT("ｽﾀﾐﾅ<0>で挑戦", this.GetFriendBattleStamina()),
					Language.TranslateText("チーム編集", true)
				};

				for (int n = 0; n < array3.Length; n++)
				{
					this._drawSelectBox(g, array3[n], 116, 95 + n * 27, n == this.value1_, MyFormBase.Slist(917504 | n, 0));
				}
				if (this.mode_ == 2 && MyFormBase.apdat_.player_.CheckWeeklyBonus(1))
				{
					MyFormBase.apdat_.resGame_.DrawSeb(g, 167f, 78f, 84);
				}
			}
			// The rank and record box appears only for a valid opponent.
			if (!flag)
			{
				return;
			}
			MyFormBase.apdat_.DrawSubBox(g, 13, 165, 213, 61);
			g.SetColor(255, 255, 255);
			int num4 = 0;
			string text2 = string.Empty;
			if (this.mode_ == 0)
			{
				// In mode 0 the footer follows the focused row's cost: battle when value1_ is 0,
				// search otherwise.
				num4 = this.GetNetBattleStamina(this.value1_ == 0);
				text2 = MyFormBase.LT("", num4);
			}
			else if (this.mode_ == 1)
			{
				text2 = Language.TranslateText("勝ちました", true);
			}
			else if (this.mode_ == 2)
			{
				text2 = Language.TranslateText("※ Net海賊ﾗﾝｸには反映されません ※", true);
			}
			else if (this.mode_ == 3)
			{
				text2 = Language.TranslateText("※ 勝敗は何にも反映されません ※", true);
			}
			// Win and loss totals are passed as one tab-joined argument for the <0> and <1> slots.
			string[] array4 = new string[]
			{
				Language.TranslateText("Net海賊ﾗﾝｸ ", true) + netBattleData.rank_,
				MyFormBase.LT("通算 <0>勝 <1>敗", netBattleData.GetTotalWin() + "\t" + netBattleData.GetTotalLose()),
				text2
			};
			for (int num5 = 0; num5 < array4.Length; num5++)
			{
				g.DrawString(array4[num5], 120f, (float)(173 + num5 * 16), 2);
			}
			// The weekly bonus 0 mark sits above the box, as the stamina for mode 0 is halved.
			if (this.mode_ == 0 && MyFormBase.apdat_.player_.CheckWeeklyBonus(0))
			{
				MyFormBase.apdat_.resGame_.DrawSeb(g, 120f, 156f, 84);
			}
		}

		/// <summary>
		/// Win screen (type 89, mode 1) for the given opponent.
		/// </summary>
		public static SubForm CreateNetBattleWin(NetBattleData dat)
		{
			SubForm subForm = new SubForm(89);
			subForm.mode_ = 1;
			subForm.netBattleData_ = dat;
			return subForm;
		}

		private void InitNetBattleStart()
		{
			// Falls back to the shared opponent when none was given, then builds the enemy force
			// from its data.
			if (this.netBattleData_ == null)
			{
				this.netBattleData_ = MyFormBase.apdat_.netBattleData_;
			}
			this.netForce_ = this.netBattleData_.CreateNetForce();
			if (this.mode_ == 89)
			{
				this.jingle_ = 37;
			}
			this.SetEvent(3);
		}

		/// <summary>
		/// The forms below are drawn every frame, as in the entrance.
		/// </summary>
		private bool ProNetBattleStart()
		{
			this.formMan_.DrawAllForms();
			if (this.mode_ == 0)
			{
				// Steps 0 and 1 each last 13 frames: frame_ counts 1 to 13 and resets when it
				// passes 12.
				if (this.processStep_ == 0)
				{
					this.frame_++;
					if (12 < this.frame_)
					{
						this.frame_ = 0;
						this.processStep_ = 1;
					}
				}
				else if (this.processStep_ == 1)
				{
					this.frame_++;
					if (12 < this.frame_)
					{
						this.frame_ = 0;
						this.processStep_ = 2;
					}
				}
				else if (this.processStep_ == 2)
				{
					if (this.dialog_ != null)
					{
						int result_ = this.dialog_.result_;
						this.dialog_ = null;
						if (result_ == 0)
						{
							this.processStep_ = 3;
							return true;
						}
					}
					// Up or down toggles between start (0) and team edit (1).
					if (base.canvas_.CheckKeyRepeat(Def.KY_UP) || base.canvas_.CheckKeyRepeat(Def.KY_DOWN))
					{
						this.value1_ = (this.value1_ + 1) % 2;
					}
					if (base.canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						if (this.value1_ == 0)
						{
							this.processStep_ = 3;
						}
						else if (this.value1_ == 1)
						{
							string text = Language.TranslateText("ﾗﾝｸ", true) + this.netBattleData_.rank_ + " " + this.netBattleData_.GetName();
							this.dialog_ = CreateEditQuestForce(text, Language.TranslateText("対決開始!", true), false, false);
							return this.Push(this.dialog_);
						}
					}
					else if (base.canvas_.CheckKeyPulse(2) && MyFormBase.apdat_.player_.IsForceFreeEdit())
					{
						return this.Push(CreateFreeEditForce(false));
					}
				}
				else if (this.processStep_ == 3)
				{
					return this.Pop();
				}
			}
			else if (this.mode_ == 1)
			{
				if (this.processStep_ == 0)
				{
					this.SetSoftLabel(0, 3);
					// Action closes only after more than 40 frames, so the win screen is not
					// skipped at once. Back closes at any time.
					if (MyFormBase.apdat_.IsPushSoftLabel(3) || (40 < this.loopCounter_ && base.canvas_.CheckKeyPulse(Def.KY_ACTION)))
					{
						// Cleared before the thread starts, so only a friend that the thread
						// itself set opens the friend request screen.
						this.netBattleWinFriend_ = null;
						this.th_ = new java.lang.JThread(this);
						this.th_.Start();
						this.processStep_ = 1;
					}
				}
				else if (this.processStep_ == 1 && this.th_ == null)
				{
					this.Pop();
					if (this.netBattleWinFriend_ != null)
					{
						return this.Push(CreateNetBattleFriend(this.netBattleWinFriend_));
					}
				}
			}
			return true;
		}
	}
}
