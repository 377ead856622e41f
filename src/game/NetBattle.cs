/*
 * Runs one battle between the player's force (index 0 of force_) and an enemy force (index 1),
 * which is built from a network opponent's data or from a ship's enemy groups. Init, or Load
 * followed by LoadFinal, builds both fighter lists and hpMax_. Update is then called every frame:
 * it steps effects, dead fighters and live fighters, then works through script_, a queue of
 * int-array commands that also drives the cut-in and HP-bar easing in Draw. During updates, state_
 * changes only through queued change-state commands. It goes start, battle, possibly stuff and
 * back to battle, then end, and Update returns false once end is reached.
 */
namespace game
{
	public class NetBattle : FieldBase
	{
		/// <summary>
		/// Sprite indices into res_ used by Draw: the sea is drawn once, and the ship sprite is
		/// drawn twice, once per side.
		/// </summary>
		public const int RESNETBATTLE_SEB_SEA = 0;

		public const int RESNETBATTLE_SEB_SHIP = 1;

		private const int RESNETBATTLE_SEB_EFFECT = 2;

		/// <summary>
		/// Values of state_. IsBattleState tests battle (1) and stuff (2) as literals, so these
		/// numbers must stay as they are.
		/// </summary>
		public const int STATE_BATTLE = 1;

		private const int STATE_STUFF = 2;

		public bririlin.unity.ui.ResourceManager res_ = null;

		/// <summary>
		/// Battle clock, counted down in _update only in net battles. When it reaches 0, the battle
		/// ends the same way as when the player's force is empty.
		/// </summary>
		public int battleTime_ = 6000;

		private NetBattleData.NetForce netForce_ = null;

		private const int STATE_BATTLE_START = 0;

		private const int STATE_BATTLE_END = 3;

		/// <summary>
		/// Command codes, stored as element 0 of each int[] in script_. The layout of the other
		/// elements depends on the code and is set by the matching AddCommand method.
		/// </summary>
		private const int SCR_BATTLE_START = 0;

		private const int SCR_CHANGE_STATE = 1;

		private const int SCR_LINE_STUFF = 2;

		private const int SCR_BATTLE_END = 3;

		private const int SCR_START_TALK = 4;

		private const int SCR_END_TALK = 5;

		public const int SCR_BATTLE_COMMAND = 6;

		public const int SCR_BATTLE_ITEM = 7;

		public const int SCR_RESERVE_CLEAR = 8;

		public int state_ = STATE_BATTLE_START;

		/// <summary>
		/// 1 on a fresh battle and 0 after ContinueInit. The start talk is queued only while this
		/// is 1, and it is written out by Save.
		/// </summary>
		public sbyte isContinue_ = 1;

		/// <summary>
		/// Set only by the network constructor. When non-null, Init builds the enemy from it
		/// instead of from shipData_.
		/// </summary>
		private NetBattleData netBattleData_ = null;

		/// <summary>
		/// Set only by the ship constructor. It supplies the enemy groups, level, cannons and the
		/// start/end talk lookups.
		/// </summary>
		public data.ShipData shipData_ = null;

		private long startTime_ = 0;

		/// <summary>
		/// Time of the last clock tick in milliseconds. 0 means the clock has not started yet.
		/// </summary>
		private long timeTmp_ = 0;

		/// <summary>
		/// Draw returns without drawing anything while this is non-null.
		/// </summary>
		private java.lang.JThread th_ = null;

		public NetBattle(NetBattleData dat)
		{
			this.netBattleData_ = dat;
			apdat_ = global::main.AppData.GetInstance();
		}

		public NetBattle(data.ShipData ship)
		{
			this.shipData_ = ship;
			apdat_ = global::main.AppData.GetInstance();
		}

		/// <summary>
		/// False when either side has no fighters. Otherwise true in battle or stuff state, or when
		/// the head script is a line-stuff command (code 2) still waiting to switch state.
		/// </summary>
		public override bool IsBattleState()
		{
			if (((this.force_[0].Size() <= 0) || (this.force_[1].Size() <= 0)))
			{
				return false;
			}
			if (((this.state_ == 1) || (this.state_ == 2)))
			{
				return true;
			}
			if (0 < this.script_.Size())
			{
				int[] f = (int[])this.script_.ElementAt(0);
				if (f[0] == 2)
				{
					return true;
				}
			}
			return false;
		}

		public int GetTotalForceNum(int type)
		{
			return this.force_[type].Size();
		}

		/// <summary>
		/// Sums each fighter's maximum HP, not its current HP. The result fills hpMax_, which Draw
		/// uses as the denominator of the HP bars.
		/// </summary>
		public int GetTotalHP(int type)
		{
			int total = 0;
			for (int i = 0; i < this.force_[type].Size(); i++)
			{
				SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
				total += sf.crew_.GetHPMax();
			}
			return total;
		}

		/// <summary>
		/// Init and CreatePlayerForce call this while adding fighters, which caps the fighters
		/// given a cannon id at 3 per side.
		/// </summary>
		public int GetCannonForceNum(int type)
		{
			int total = 0;
			for (int i = 0; i < this.force_[type].Size(); i++)
			{
				SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
				if (sf.IsCannon())
				{
					total++;
				}
			}
			return total;
		}

		public override bool IsTripleLine()
		{
			if (3 <= apdat_.player_.GetBattleForceLineNum())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds the player force first, then the enemy, then sets the enemy formation and hpMax_.
		/// A constructor must have supplied either netBattleData_ or shipData_.
		/// </summary>
		public void Init()
		{
			this.effect_ = new java.util.Vector();
			this.script_ = new java.util.Vector();
			this.force_ = new java.util.Vector<SearchFighter>[2];
			this.force_[0] = new java.util.Vector<SearchFighter>();
			this.force_[1] = new java.util.Vector<SearchFighter>();
			this.CreatePlayerForce();
			java.util.Vector enemy_force_array = new java.util.Vector();
			if (this.netBattleData_ != null)
			{
				this.netForce_ = this.netBattleData_.CreateNetForce();
				enemy_force_array.Add(this.netForce_.human_);
				enemy_force_array.Add(this.netForce_.monster_);
				// A cannon id is used only if it indexes cannonList_ and that cannon's effect_ is
				// nonzero. Otherwise it stays -1 and no fighter gets a cannon.
				int cannon_id = -1;
				if ((ext.util.Lib.CheckLength(apdat_.cannonList_, this.netForce_.cannonID_) && (((data.Cannon)apdat_.cannonList_[this.netForce_.cannonID_]).effect_ != 0)))
				{
					cannon_id = this.netForce_.cannonID_;
				}
				// Humans are added before monsters. The indices in freeForceLineIDs_ refer to
				// positions in this combined order.
				for (int i = 0; i < this.netForce_.human_.Size(); i++)
				{
					Character ch = (Character)this.netForce_.human_.ElementAt(i);
					if (ch.IsCannon() && (cannon_id != -1) && (this.GetCannonForceNum(1) < 3))
					{
						this.force_[1].Add(SearchFighter.CreateNetFighter(this, ch, cannon_id));
					}
					else
					{
						this.force_[1].Add(SearchFighter.CreateNetFighter(this, ch, -1));
					}
				}
				for (int i = 0; i < this.netForce_.monster_.Size(); i++)
				{
					this.force_[1].Add(SearchFighter.CreateNetFighter(this, this.netForce_.monster_.ElementAt(i), -1));
				}
				// Fighters named in freeForceLineIDs_ move to the front in that order, and the
				// rest keep their order behind them. Indices out of range are skipped. Example:
				// with 5 fighters and ids {3,0}, the new order is 3,0,1,2,4.
				if (null != this.netForce_.freeForceLineIDs_)
				{
					int i;
					for (i = 0; i < this.force_[1].Size(); i++)
					{
						SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(i);
						// Clearing delete_ first stops a flag left over from earlier use from
						// dropping a fighter in the second pass.
						sf.sortID_ = 0;
						sf.delete_ = false;
					}
					int[] freeForceLineIDs_ = this.netForce_.freeForceLineIDs_;
					java.util.Vector<SearchFighter> sortedFreeForces = new java.util.Vector<SearchFighter>();
					for (int p = 0; p < freeForceLineIDs_.Length; p++)
					{
						int idx = freeForceLineIDs_[p];
						if (ext.util.Lib.CheckLength((java.util.Vector)this.force_[1], idx))
						{
							SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(idx);
							sf.sortID_ = idx;
							sf.delete_ = true;
							sortedFreeForces.Add(sf);
						}
					}
					for (i = 0; i < this.force_[1].Size(); i++)
					{
						SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(i);
						if (!(sf.delete_))
						{
							sortedFreeForces.Add(sf);
						}
					}
					this.force_[1] = sortedFreeForces;
				}
			}
			else
			{
				// The ship's enemy level is scaled by the player's ratio and truncated. Example:
				// 40 × 1.5 gives 60.
				int enemyLv = (int)(((((int)this.shipData_.enemyLv_))) * apdat_.player_.GetEnemyLvRatio());
				if (bririlin.common.cfg.Config.DEBUG)
				{
					ext.util.Lib.Log("海賊戦Lv=" + enemyLv + ":" + apdat_.player_.GetEnemyLvRatio() + "倍");
				}
				java.util.Vector battleGroups = new java.util.Vector();
				java.util.Vector freeForceList = new java.util.Vector();
				// The leader group is always the first battle group.
				battleGroups.AddElement((data.EnemyGroup)apdat_.enemyGroupList_[(int)this.shipData_.groupLeader_]);
				int rank = data.CourseData.GetRank(enemyLv);
				// Integer division: rank 25 gives 25/10*2 = 4, and any rank below 10 gives 0.
				int rankFlag = rank / 10 * 2;
				// Free groups are collected only when the level reaches the limit, in hard mode,
				// or when rankFlag exceeds 1.
				if ((cfg.MyConfig.ENEMY_LV_LIMIT_BREAK <= enemyLv) || (apdat_.player_.IsHardMode()) || (1 < rankFlag))
				{
					for (int j = 0; j < this.shipData_.groupFree_.Length; j++)
					{
						int groupID = (int)this.shipData_.groupFree_[j][1];
						if (ext.util.Lib.CheckLength(apdat_.enemyGroupList_, groupID))
						{
							freeForceList.Add(apdat_.enemyGroupList_[groupID]);
						}
					}
				}
				// Target number of groups, counting the leader: at least 4 in hard mode, and
				// otherwise rankFlag if larger. Random free groups, repeats allowed, are added
				// until the target is met. Example: rank 25 gives the leader plus 3 random free
				// groups.
				int freeForceCount = 0;
                if (apdat_.player_.IsHardMode())
				{
					if (freeForceCount < 4)
					{
						freeForceCount = 4;
					}
				}
				if (freeForceCount < rankFlag)
				{
					freeForceCount = rankFlag;
				}
				while (battleGroups.Size() < freeForceCount)
				{
					battleGroups.Add(freeForceList.ElementAt(ext.util.Lib.Random(freeForceList.Size())));
				}
				int i = 0;
				for (i = 0; i < battleGroups.Size(); i++)
				{
					this.AddEnemyGroup((data.EnemyGroup)battleGroups.ElementAt(i), enemyLv);
				}
				// Every enemy gets isLeader_ 1 except the first fighter the leader group's
				// IsGroupLeaderCapture accepts, which gets 0.
				bool captureOK = false;
				for (i = 0; i < this.force_[1].Size(); i++)
				{
					SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(i);
					sf.isLeader_ = 1;
					if (((!captureOK) && (((data.EnemyGroup)apdat_.enemyGroupList_[(int)this.shipData_.groupLeader_]).IsGroupLeaderCapture(sf))))
					{
						captureOK = true;
						sf.isLeader_ = 0;
					}
				}
				// hide_ is set before the cannon fighters are added, so only group fighters get
				// it.
				for (i = 0; i < this.force_[1].Size(); i++)
				{
					SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(i);
					sf.hide_ = 1;
				}
				int cannon_id = -1;
				if ((ext.util.Lib.CheckLength(apdat_.cannonList_, (int)this.shipData_.cannonID_) && (((data.Cannon)apdat_.cannonList_[(int)this.shipData_.cannonID_]).effect_ != 0)))
				{
					cannon_id = (int)this.shipData_.cannonID_;
				}
				// One cannon fighter is created per entry of shipData_.cannon_, all with the same
				// cannon id. The 3-cannon cap does not apply here.
				if (cannon_id != -1)
				{
					for (i = 0; i < this.shipData_.cannon_.Length; i++)
					{
						SearchFighter cf = SearchFighter.CreateEnemy(this, 0, (int)this.shipData_.cannon_[i], enemyLv);
						cf.cannonID_ = cannon_id;
						this.force_[1].Add(cf);
					}
				}
			}
			// The formation is set only after the final order is fixed. The player formation was
			// already set in CreatePlayerForce.
			this.SetFormation(1, this.force_[1], false);
			if (bririlin.common.cfg.Config.DEBUG)
			{
				for (int j = 0; j < this.force_[1].Size(); j++)
				{
					SearchFighter sf = (SearchFighter)this.force_[1].ElementAt(j);
					string name = sf.crew_.GetName();
					bool isMonster = ((sf.crew_ is Monster) && (((int)((Monster)sf.crew_).nightmareFlag_)) == 0);
					ext.util.Lib.Log("i=" + j + ":" + name + ":" + isMonster + ":" + "HP" + sf.crew_.battleHP_ + "/" + sf.GetParam(0) + ":" + "SP" + sf.GetParam(1) + ":" + "atk=" + sf.GetParam(2) + ":" + "def=" + sf.GetParam(3) + ":" + "spd=" + sf.GetParam(4) + ":" + "wiz=" + sf.GetParam(5));
				}
			}
			// hpMax_ is computed after both forces are complete, so it reflects the maximum HP of
			// every fighter added above.
			this.hpMax_ = new int[2];
			int h;
			for (h = 0; h < this.hpMax_.Length; h++)
			{
				this.hpMax_[h] = this.GetTotalHP(h);
			}
		}

		/// <summary>
		/// Fills force_[0] from the player's search force in a net battle, or otherwise from the
		/// living crew in humans_[0] that IsForce marks, then sets its formation.
		/// </summary>
		private void CreatePlayerForce()
		{
			java.util.Vector players = null;
			if (this.IsNetBattle())
			{
				players = apdat_.player_.GetSearceForce(false);
			}
			else
			{
				players = new java.util.Vector();
				for (int i = 0; i < apdat_.humans_[0].Size(); i++)
				{
					Human hu = (Human)apdat_.humans_[0].ElementAt(i);
					if (hu.IsForce() && !(hu.crew_.IsDead()))
					{
						players.Add(hu);
					}
				}
			}
			bool exMonster = false;
			int cannon_id = -1;
			// Same cannon-id rule as for the enemy, applied to the player's current ship.
			if ((ext.util.Lib.CheckLength(apdat_.cannonList_, apdat_.player_.currentShip_.GetShip().cannonID_) && (((data.Cannon)apdat_.cannonList_[apdat_.player_.currentShip_.GetShip().cannonID_]).effect_ != 0)))
			{
				cannon_id = apdat_.player_.currentShip_.GetShip().cannonID_;
			}
			for (int ii = 0; ii < players.Size(); ii++)
			{
				Human hu = (Human)players.ElementAt(ii);
				if (hu.crew_ is Character)
				{
					if (((Character)hu.crew_).IsMonsterMaster())
					{
						exMonster = true;
					}
					// A cannon character beyond the third, or any character when no cannon id is
					// valid, joins through the constructor without a cannon id.
					if ((((Character)hu.crew_).IsCannon() && (cannon_id != -1)) && (this.GetCannonForceNum(0) < 3))
					{
						this.force_[0].Add(new SearchFighter(hu, this, cannon_id));
						continue;
					}
				}
				this.force_[0].Add(new SearchFighter(hu, this));
			}
			// In a net battle with a character for which IsMonsterMaster is true, every monster in
			// humans_[0] whose isExtForce_ is not 1 is appended.
			if (exMonster && this.IsNetBattle())
			{
				for (int i = 0; i < apdat_.humans_[0].Size(); i++)
				{
					Human hu = (Human)apdat_.humans_[0].ElementAt(i);
					if (!(hu.crew_ is Monster))
					{
						continue;
					}
					if (((int)hu.isExtForce_) == 1)
					{
						continue;
					}
					this.force_[0].Add(new SearchFighter(hu, this));
				}
			}
			if (this.IsNetBattle())
			{
				// Net battles reset aura, HP and SP to full from the crew's parameters, so damage
				// taken elsewhere does not carry into this fight.
				for (int i = 0; i < this.force_[0].Size(); i++)
				{
					SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
					sf.crew_.battleAura_ = (bririlin.unity.secure.XInt)0;
					sf.crew_.battleHP_ = (bririlin.unity.secure.XInt)(sf.crew_.GetParam(0));
					sf.crew_.battleSP_ = (bririlin.unity.secure.XInt)(sf.crew_.GetParam(1));
				}
				// Same front-first reordering as the enemy's free line, using ForceEditData's
				// pirateForce_[0] as the index list.
				if (apdat_.player_.IsForceFreeEdit())
				{
					ForceEditData fe = ForceEditData.GetInstance();
					fe.Init();
					int i;
					for (i = 0; i < this.force_[0].Size(); i++)
					{
						SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
						sf.sortID_ = 0;
						sf.delete_ = false;
					}
					java.util.Vector<SearchFighter> sortedFreeForces = new java.util.Vector<SearchFighter>();
					for (int ii = 0; ii < fe.pirateForce_[0].Length; ii++)
					{
						int idx = fe.pirateForce_[0][ii];
						if (ext.util.Lib.CheckLength((java.util.Vector)this.force_[0], idx))
						{
							SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(idx);
							sf.sortID_ = idx;
							sf.delete_ = true;
							sortedFreeForces.Add(sf);
						}
					}
					for (i = 0; i < this.force_[0].Size(); i++)
					{
						SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
						if (!(sf.delete_))
						{
							sortedFreeForces.Add(sf);
						}
					}
					this.force_[0] = sortedFreeForces;
				}
			}
			this.SetFormation(0, this.force_[0], false);
		}

		/// <summary>
		/// Rebuilds only the player side and keeps the enemy fighters and hpMax_[1]. It must follow
		/// Init or LoadFinal, because it writes into the existing force_ and hpMax_ arrays. Because
		/// isContinue_ becomes 0, the restart replays the cut-in but no start talk.
		/// </summary>
		public void ContinueInit()
		{
			this.isContinue_ = 0;
			this.effect_ = new java.util.Vector();
			this.script_ = new java.util.Vector();
			this.state_ = STATE_BATTLE_START;
			this.force_[0] = new java.util.Vector<SearchFighter>();
			this.CreatePlayerForce();
			java.util.Vector players = (java.util.Vector)this.force_[0];
			this.hpMax_[0] = 0;
			for (int i = 0; i < players.Size(); i++)
			{
				SearchFighter sf = (SearchFighter)players.ElementAt(i);
				this.hpMax_[0] += sf.crew_.GetHPMax();
			}
			// Re-applies the enemy formation around the remaining enemy fighters.
			this.SetFormation(1, this.force_[1], false);
		}

		/// <summary>
		/// Steps every fighter and returns the side that needs re-forming, or -1. Each list is
		/// walked backwards so that RemoveElementAt does not skip the next fighter.
		/// </summary>
		private int ForceUpdate()
		{
			// True only in battle state with no queued script.
			bool lastBlow = (this.state_ == STATE_BATTLE) && (!(0 < this.script_.Size()));
			int stuffType = -1;
			for (int f = 0; f < this.force_.Length; f++)
			{
				for (int sfI = this.force_[f].Size() - 1; 0 <= sfI; sfI--)
				{
					SearchFighter sf = (SearchFighter)this.force_[f].ElementAt(sfI);
					// For a fighter of side f, "me" receives the opposite side's list and "you"
					// receives its own side's list.
					java.util.Vector me = (java.util.Vector)((f != 0) ? this.force_[0] : this.force_[1]);
					java.util.Vector you = (java.util.Vector)((f != 0) ? this.force_[1] : this.force_[0]);
					// A false return means the fighter is finished. Dead crew go to deadFighter_,
					// where _update keeps stepping them, and others are simply removed.
					if (!sf.Update(sfI, me, you, lastBlow))
					{
						if (sf.crew_.IsDead())
						{
							// Rewards and sending crew home apply only outside net battles.
							// Enemies (groupType_ 1) add points and stamina exp, and own crew
							// (groupType_ 0) go home.
							if (!(this.IsNetBattle()))
							{
                                if (1 == sf.groupType_)
								{
									apdat_.save_.ints[16] += main.AppData.ClampMin(sf.GetDefExp() / 50, 5);
									apdat_.player_.AddStaminaExp(sf.GetStaminaExp());
									if (sf.crew_ is Monster)
									{
										((Monster)sf.crew_).CampaignCount();
									}
								}
                                if (0 == sf.groupType_)
								{
									sf.crew_.human_.ChangeState(0);
									sf.crew_.human_.GoHome(true);
								}
							}
							this.deadFighter_.AddElement(sf);
						}
						this.force_[f].RemoveElementAt(sfI);
					}
				}
                if (0 == this.GetForceLineNum((java.util.Vector)this.force_[f], 0))
				{
					stuffType = f;
				}
                if (0 == this.GetCannonForceNum((java.util.Vector)this.force_[f], 0))
				{
					stuffType = f;
				}
			}
			// A fighter still in a list whose crew is dead has its script replaced by a dead
			// command, unless its first script id equals 4.
			for (int f = 0; f < this.force_.Length; f++)
			{
				java.util.Vector t = (java.util.Vector)this.force_[f];
				for (int i = 0; i < t.Size(); i++)
				{
					SearchFighter sf = (SearchFighter)t.ElementAt(i);
					if (sf.crew_.IsDead() && (sf.GetFirstScriptID() != SCR_START_TALK))
					{
						if (bririlin.common.cfg.Config.DEBUG)
						{
							ext.util.Lib.Log("強制死亡 scrID=" + sf.GetFirstScriptID());
						}
						sf.script_.RemoveAllElements();
						sf.AddCommandIsDead(0, (sbyte)1);
					}
				}
			}
			return stuffType;
		}

		/// <returns>返り値:更新終了ならfalse</returns>
		public bool Update(form.SubForm form)
		{
			// Runs _update as many times as frmGame_'s frame-skip count, calling
			// BattleCommandUpdate(2) before each run. It stops early once another form is on top,
			// such as a pushed talk form. It returns false only when _update reports the end.
			int fps = 1;
			apdat_.frmGame_.CheckFpsBoost();
			fps = apdat_.frmGame_.GetFpsSkipNum();
			for (int i = 0; i < fps; i++)
			{
				this.BattleCommandUpdate(2);
				if (!this._update(form))
				{
					return false;
				}
				if (!(apdat_.IsTopForm(form)))
				{
					break;
				}
			}
			return true;
		}

		private bool _update(form.SubForm form)
		{
			// The per-tick order is effects, dead fighters, live fighters, then scripts. While any
			// script is queued, the state logic below is skipped.
			this.UpdateEffect();
			int ii;
			for (ii = this.deadFighter_.Size() - 1; 0 <= ii; ii--)
			{
				SearchFighter sf = (SearchFighter)this.deadFighter_.ElementAt(ii);
				if (!(sf.Update(ii, (java.util.Vector)null, (java.util.Vector)null, false)))
				{
					this.deadFighter_.RemoveElementAt(ii);
				}
			}
			int stuffType = this.ForceUpdate();
			this.Script(form);
			if (0 < this.script_.Size())
			{
				return true;
			}
			// These commands take effect over the following ticks: the cut-in, the optional talk,
			// and then the switch to battle.
			if (this.state_ == STATE_BATTLE_START)
			{
				this.AddCommandBattleStart();
				if ((this.isContinue_ == 1) && (!(this.IsNetBattle())))
				{
					this.AddCommandStartTalk();
				}
				this.AddCommandChangeState(NetBattle.STATE_BATTLE);
			}
			else
			{
                if (NetBattle.STATE_BATTLE == this.state_)
				{
					// The loss check comes first, so if both sides are empty on the same tick the
					// end command gets 1.
					if ((this.force_[0].Size() == 0) || (this.battleTime_ <= 0))
					{
						this.AddCommandBattleEnd(1);
						this.AddCommandChangeState(STATE_BATTLE_END);
						return true;
					}
					// An empty enemy side queues the end talk (outside net battles) and an end
					// command with 0.
					if ((this.force_[1].Size() == 0))
					{
						if (!(this.IsNetBattle()))
						{
							this.AddCommandEndTalk();
						}
						this.AddCommandBattleEnd(0);
						this.AddCommandChangeState(STATE_BATTLE_END);
						return true;
					}
					if (stuffType != -1)
					{
                        this.AddCommandStuff(stuffType);
						this.AddCommandChangeState(STATE_STUFF);
						return true;
					}
					if (this.IsNetBattle())
					{
						// The clock ticks at most once per call, and only when more than 10 ms
						// have passed since the last tick.
						if (this.timeTmp_ == 0)
						{
							this.timeTmp_ = java.lang.JSystem.CurrentTimeMillis();
						}
                        if (10L < (java.lang.JSystem.CurrentTimeMillis() - this.timeTmp_))
						{
							this.timeTmp_ = java.lang.JSystem.CurrentTimeMillis();
							this.battleTime_--;
						}
					}
				}
				else if (this.state_ == STATE_STUFF)
				{
					this.AddCommandChangeState(STATE_BATTLE);
				}
				else if (this.state_ == STATE_BATTLE_END)
				{
					// The end command has finished its celebration, so the battle loop ends.
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Handles the head command. A finished command is removed and the loop moves to the next
		/// one in the same tick. A waiting command returns or breaks, leaving itself at the head.
		/// The return value is always true.
		/// </summary>
		private bool Script(form.SubForm form)
		{
			while (0 < this.script_.Size())
			{
				try
				{
					// insertScriptIndex_ is 1 while a command is being handled and is reset to -1
					// in finally, even after an exception.
					this.insertScriptIndex_ = 1;
					int[] scr = null;
					scr = (int[])this.script_.FirstElement();
					int cmd = scr[0];
					if (cmd == SCR_BATTLE_START)
					{
						// scr[2] counts ticks, and the command is dropped after 21 ticks. Draw
						// eases the cut-in using this counter.
						scr[2]++;
						if (20 < scr[2])
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else if (cmd == SCR_CHANGE_STATE)
					{
						this.state_ = scr[1];
						this.script_.RemoveElementAt(0);
						continue;
					}
					else if (cmd == SCR_LINE_STUFF)
					{
						// scr[2] is the side and scr[1] is the phase. Phase 0 splits cannons from
						// the others and repositions both groups. Phase 1 waits while any
						// fighter's first script id is 0.
						java.util.Vector<SearchFighter> line = this.force_[scr[2]];
						int stuffType = scr[2];
						if (scr[1] == 0)
						{
							java.util.Vector<SearchFighter> vTmpSeaLine = new java.util.Vector<SearchFighter>();
							java.util.Vector<SearchFighter> vTmpCannon = new java.util.Vector<SearchFighter>();
							for (int i = 0; i < line.Size(); i++)
							{
								SearchFighter sf = (SearchFighter)line.ElementAt(i);
								if (sf.IsCannon())
								{
									vTmpCannon.Add(sf);
								}
								else
								{
									vTmpSeaLine.Add(sf);
								}
							}
							this.SetForcePosition(stuffType, (java.util.Vector)vTmpSeaLine, false, true);
							this.SetCannonFormation(vTmpCannon, stuffType, true);
							scr[1] = 1;
						}
						else
						{
							for (int i = 0; i < line.Size(); i++)
							{
								SearchFighter sf = (SearchFighter)line.ElementAt(i);
                                if (0 == sf.GetFirstScriptID())
								{
									return true;
								}
							}
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else if (cmd == SCR_BATTLE_END)
					{
						// scr[2] 0 means the enemy side emptied, so the player side celebrates
						// with the sound effect. Otherwise the enemy side celebrates. Each fighter
						// queues three joy commands.
						int type = (scr[2] == 0) ? 0 : 1;
						if (scr[1] == 0)
						{
							if (scr[2] == 0)
							{
								apdat_.PlaySe(29);
							}
							for (int i = 0; i < this.force_[type].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
								sf.ClearScript();
								sf.AddCommandJoy();
								sf.AddCommandJoy();
								sf.AddCommandJoy();
							}
							scr[1] = 1;
						}
						else if (scr[1] == 1)
						{
							// Waits until every celebrating fighter's script is empty.
							// battleEndState_ then becomes 1 for scr[2] 0 and 2 otherwise.
							for (int i = 0; i < this.force_[type].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
								if (0 < sf.script_.Size())
								{
									return true;
								}
							}
							this.battleEndState_ = (scr[2] != 0) ? 2 : 1;
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else if ((cmd == SCR_START_TALK) || (cmd == SCR_END_TALK))
					{
						// Pushes a talk form only when the leader group exists and its talk id is
						// not -1. The person id depends on the leader position. It returns true
						// even when no talk is shown, so nothing else runs this tick.
						if (null != shipData_)
						{
							data.EnemyGroup eg = null;
							if (ext.util.Lib.CheckLength(apdat_.enemyGroupList_, (int)this.shipData_.groupLeader_))
							{
								eg = (data.EnemyGroup)apdat_.enemyGroupList_[(int)this.shipData_.groupLeader_];
							}
							if (null != eg)
							{
								int talkID = (cmd == SCR_START_TALK) ? eg.battleStartTalk_ : eg.battleEndTalk_;
								if (-1 != talkID)
								{
									int[] leaderPos = eg.GetGroupLeader();
									int personID = (leaderPos[0] == 1) ? -96 : -97;
									int subType = leaderPos[1];
									apdat_.Push(global::form.SubForm.MakeTalkForm(talkID, personID, subType));
								}
							}
						}
						this.script_.RemoveElementAt(0);
						return true;
					}
					else if (cmd == SCR_BATTLE_COMMAND)
					{
						// The side is chosen by CheckCommandEffectType, and scr[3] counts ticks.
						// Phase 0 inserts an effect command on each fighter. Phase 1 waits until
						// each fighter's first script has element 2 equal to 1, then removes that
						// script from all of them.
						int type = this.CheckCommandEffectType(scr[1]) ? 0 : 1;
						scr[3]++;
						if (scr[2] == 0)
						{
							bool isMe = (type == 0);
							for (int i = 0; i < this.force_[type].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
                                sf.InsertCommandCommandEffect(isMe, 0);
							}
							scr[2] = 1;
						}
						else if (scr[2] == 1)
						{
							for (int i = 0; i < this.force_[type].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
								int[] sc = sf.GetFirstScript();
								if (sc[2] != 1)
								{
									return true;
								}
							}
							for (int i = 0; i < this.force_[type].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[type].ElementAt(i);
								sf.script_.RemoveElementAt(0);
							}
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else if (cmd == SCR_BATTLE_ITEM)
					{
						// Same two phases as the battle command, but always on the player side
						// with effect kind 1.
						scr[3]++;
						if (scr[2] == 0)
						{
							for (int i = 0; i < this.force_[0].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
                                sf.InsertCommandCommandEffect(true, 1);
							}
							scr[2] = 1;
						}
						else if (scr[2] == 1)
						{
							for (int i = 0; i < this.force_[0].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
								int[] sc = sf.GetFirstScript();
								if (sc[2] != 1)
								{
									return true;
								}
							}
							for (int i = 0; i < this.force_[0].Size(); i++)
							{
								SearchFighter sf = (SearchFighter)this.force_[0].ElementAt(i);
								sf.script_.RemoveElementAt(0);
							}
							this.script_.RemoveElementAt(0);
							continue;
						}
					}
					else if (cmd == SCR_RESERVE_CLEAR)
					{
						// form may be null, and the command is consumed either way.
						if (null != form)
						{
							form.cheerCommandReserve_ = -1;
						}
						this.script_.RemoveElementAt(0);
						continue;
					}
					// Reached by a battle-start command still counting, or by an unmatched code.
					// The head stays queued.
					break;
				}
				catch (System.Exception)
				{
					string nes = string.Empty;
					if (this.script_.Size() > 0)
					{
						int[] header = (int[])this.script_.FirstElement();
						for (int j = 0; j < header.Length; j++)
						{
							if (j != 0)
							{
								nes += ",";
							}
							nes += header[j];
						}
						this.script_.RemoveElementAt(0);
					}
					ext.util.Lib.Log("script err : " + this.ToString() + " : " + nes);
					continue;
				}
				finally
				{
					this.insertScriptIndex_ = -1;
				}
			}
			return true;
		}

		private void AddCommandBattleStart()
		{
			// Layout {code, unused, tick counter}.
			this.AddCommand(new int[]{0,0,0});
		}

		private void AddCommandChangeState(int state)
		{
			this.AddCommand(new int[]{SCR_CHANGE_STATE,state});
		}

		private void AddCommandStuff(int type)
		{
			this.AddCommand(new int[]{SCR_LINE_STUFF,0,type});
		}

		private void AddCommandBattleEnd(sbyte win)
		{
			// Layout {code, phase, side flag, 0, 0}.
			this.AddCommand(new int[]{SCR_BATTLE_END,0,win,0,0});
		}

		private void AddCommandStartTalk()
		{
			this.AddCommand(new int[]{SCR_START_TALK});
		}

		private void AddCommandEndTalk()
		{
			this.AddCommand(new int[]{SCR_END_TALK});
		}

		public override void AddCommandBattleCommand(int type)
		{
			// Layout {code, command type, phase, tick counter}.
			this.AddCommand(new int[]{SCR_BATTLE_COMMAND,type,0,0});
		}

		public void AddCommandBattleItem(int itemID)
		{
			this.AddCommand(new int[]{SCR_BATTLE_ITEM,itemID,0,0});
		}

		public override void AddCommandCheerReserveClear()
		{
			this.AddCommand(new int[]{SCR_RESERVE_CLEAR});
		}

		/// <summary>
		/// Loads res_ from the record store on first use. Both ships sit 120 pixels further apart
		/// in start state, and the gap eases to 0 over the battle-start command's 20 ticks while
		/// both HP bars ease up from 0.
		/// </summary>
		public void Draw(bririlin.unity.ui.Graphics g, int ofsX, int ofsY)
		{
			if (this.th_ != (java.lang.JThread)null)
			{
				return;
			}
			if (null == this.res_)
			{
				this.res_ = new bririlin.unity.ui.ResourceManager(null,null,null,null,null,null,null);
				this.res_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 32), 3);
			}
			this.res_.DrawSeb(g, ofsX, ofsY, NetBattle.RESNETBATTLE_SEB_SEA);
			int[] scr = null;
			if (0 < this.script_.Size())
			{
				scr = (int[])this.script_.FirstElement();
			}
			int cutInOfsX = (this.state_ == STATE_BATTLE_START) ? 120 : 0;
			if ((scr != null) && (scr[0] == 0))
			{
				cutInOfsX = bririlin.unity.graph.Graph.Easing(120, 0, 20, scr[2], 80);
			}
            ext.util.Lib.DrawScaleSeb(g, this.res_, ofsX - cutInOfsX, ofsY - 12, RESNETBATTLE_SEB_SHIP, 0, 1f, 1.2f);
            ext.util.Lib.DrawScaleSeb(g, this.res_, ofsX + 240 + cutInOfsX, ofsY - 12, RESNETBATTLE_SEB_SHIP, 0, 1f, 1.2f);

			apdat_.resGame_.DrawSeb(g, ofsX + 108, ofsY + 2, 40);
			int hpForce0 = 0;
			int hpForce1 = 0;
			if ((scr != null) && (scr[0] == 0))
			{
				hpForce0 = bririlin.unity.graph.Graph.Easing(0, this.GetForceHP(0), 20, scr[2], 80);
				hpForce1 = bririlin.unity.graph.Graph.Easing(0, this.GetForceHP(1), 20, scr[2], 80);
			}
			else
			{
				hpForce0 = this.GetForceHP(0);
				hpForce1 = this.GetForceHP(1);
			}
			// Bars show current force HP over hpMax_, so Init or LoadFinal must run before Draw.
			ext.util.Lib.DrawMater(g, apdat_.resGame_, 38, ofsX + 11, ofsY + 4, ext.util.Lib.GetRatio(hpForce0, this.hpMax_[0]), (int[])null);
			ext.util.Lib.DrawMaterReverse(g, apdat_.resGame_, 39, ofsX + 145, ofsY + 4, ext.util.Lib.GetRatio(hpForce1, this.hpMax_[1]));
			apdat_.ClearZSortObjects();
			this.RegistZSort(ofsX, ofsY, cutInOfsX, 0, 0, true);
			apdat_.Zsort(0);
			apdat_.DrawZSortObjects(g, 0, -1, false);
		}

		/// <summary>
		/// Write order: for each side a count and its fighters, then the drop-item count with each
		/// int array followed by byte 0, crew type and crew data, or byte 1 for no crew, then
		/// isContinue_, then the dead fighters. Load reads the same order.
		/// </summary>
		public void Save(java.io.OutputStream os)
		{
			for (int i = 0; i < this.force_.Length; i++)
			{
				bririlin.unity.util.StreamUtil.WriteInt(os,this.force_[i].Size());
				for (int j = 0; j < this.force_[i].Size(); j++)
				{
					((SearchFighter)this.force_[i].ElementAt(j)).Save(os);
				}
			}
			bririlin.unity.util.StreamUtil.WriteInt(os,this.dropItem_.Size());
			for (int i = 0; i < this.dropItem_.Size(); i++)
			{
			object[] pair =(object[]) this.dropItem_.ElementAt(i);
			int[] item =(int[]) pair[0];
			Crew crew =(Crew) pair[1];
			ext.util.Lib.WriteIntArray(os,item);
			if (null != crew)
			{
				bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)0);
				bririlin.unity.util.StreamUtil.WriteInt(os,crew.type_);
				crew.Save(os);
			}
			else
			{
				bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)1);
			}
			}
			bririlin.unity.util.StreamUtil.WriteByte(os,this.isContinue_);
			bririlin.unity.util.StreamUtil.WriteInt(os,this.deadFighter_.Size());
			for (int i = 0; i < this.deadFighter_.Size(); i++)
			{
				((SearchFighter)this.deadFighter_.ElementAt(i)).Save(os);
			}
		}


		/// <summary>
		/// Rebuilds force_, dropItem_, isContinue_ and deadFighter_ from the stream. LoadFinal must
		/// follow, because hpMax_ and the enemy formation are not set here.
		/// </summary>
		public void Load(java.io.InputStream _in)
		{
			this.force_ = new java.util.Vector<SearchFighter>[2];
			this.force_[0] = new java.util.Vector<SearchFighter>();
			this.force_[1] = new java.util.Vector<SearchFighter>();
			for (int i = 0; i < this.force_.Length; i++)
			{
				int max = bririlin.unity.util.StreamUtil.ReadInt(_in);
				for (int j = 0; j < max; j++)
				{
					SearchFighter sf = new SearchFighter();
					sf.Load(_in, this);
					this.force_[i].AddElement(sf);
				}
			}
			this.dropItem_ = new java.util.Vector();
			int sum = bririlin.unity.util.StreamUtil.ReadInt(_in);
			for (int i = 0; i < sum; i++)
			{
				int[] item = ext.util.Lib.ReadIntArray(_in);
				Crew crew = null;
				// Crew type 0 becomes a Character and type 1 a Monster.
				if (bririlin.unity.util.StreamUtil.ReadByte(_in) == 0)
				{
					int type = bririlin.unity.util.StreamUtil.ReadInt(_in);
					if (type == 0)
					{
						crew = new Character();
					}
			        if (type == 1)
					{
						crew = new Monster();
					}
					((Crew)crew).Load(_in, null);
				}
				this.dropItem_.AddElement(new object[]{item,(Crew)crew});
			}
			this.isContinue_ = bririlin.unity.util.StreamUtil.ReadByte(_in);
			this.deadFighter_ = new java.util.Vector();
			sum = bririlin.unity.util.StreamUtil.ReadInt(_in);
			for (int i = 0; i < sum; i++)
			{
				SearchFighter sf = new SearchFighter();
				sf.Load(_in, this);
				this.deadFighter_.AddElement(sf);
			}
		}

		/// <summary>
		/// Finishes each loaded fighter, re-applies only the enemy formation, and recomputes hpMax_
		/// from the sums of maximum HP.
		/// </summary>
		public void LoadFinal()
		{
			for (int i = 0; i < this.force_.Length; i++)
			{
				for (int j = 0; j < this.force_[i].Size(); j++)
				{
					SearchFighter sf = (SearchFighter)this.force_[i].ElementAt(j);
					sf.LoadFinal();
				}
			}
			this.SetFormation(1, this.force_[1], false);
			this.hpMax_ = new int[2];
			for (int i = 0; i < this.hpMax_.Length; i++)
			{
				this.hpMax_[i] = this.GetTotalHP(i);
			}
		}

		/// <summary>
		/// Releases the lazily loaded resources. Draw reloads them if it is called again.
		/// </summary>
		public void Dispose()
		{
			if (this.res_ != null)
			{
				this.res_.Dispose();
			}
			this.res_ = null;
		}
	}
}
