/*
 * Moves a ship across the world map and runs the sea sequences around it: undocking from and
 * docking at wharves, surveying an area, and pirate or net battles. Work is queued as int arrays.
 * Control looks at state_ only when the queue is empty and queues the next sequence. Script
 * executes the queue head each frame. Most sequences end with a state command (id 3), which gives
 * Control its next state. The Go* methods pick one destination plus a target cell and reset state_
 * to 0. Save and Load mirror each other field for field, so their order must change together.
 */
namespace game
{
	/// <summary>
	/// The first element of each queued int array is a command id; the remaining elements hold
	/// parameters or a step counter that Script advances across frames.
	/// </summary>
	public class WorldVehicle : ScriptObjectBase
	{
		/// <summary>
		/// Elsewhere the code compares type_ with the literal 0, not with this constant. Only type_
		/// 0 makes Update, Control, Save, Load and LoadFinal touch ship_ and makes RegistZSort draw
		/// anything.
		/// </summary>
		public const int TYPE_SHIP = 0;

		/// <summary>
		/// Values kept in state_. The methods test the literals: for example IsVisitCity checks 3,
		/// and Control has a branch for each of 0 through 8.
		/// </summary>
		public const int SHIP_STATE_NONE = 0;

		public const int SHIP_STATE_GO = 1;

		public const int SHIP_STATE_ARRIVE_CITY = 2;

		public const int SHIP_STATE_VISIT_CITY = 3;

		public const int SHIP_STATE_ARRIVE_AREA = 4;

		public const int SHIP_STATE_ARRIVE_PIRATE_SHIP = 5;

		public const int SHIP_STATE_PIRATE_BATTLE_SETUP = 6;

		public const int SHIP_STATE_PIRATE_BATTLE = 7;

		public const int SHIP_STATE_PIRATE_BATTLE_LEAVE = 8;

		/// <summary>
		/// Command ids stored in element 0 of each script array. Script switches on the literal
		/// values, and the AddCommand* helpers below build the arrays.
		/// </summary>
		public const int SCR_MOVE = 0;

		public const int SCR_MOVE_STEP = 1;

		public const int SCR_MOVE_ROUTE = 2;

		public const int SCR_STATE = 3;

		public const int SCR_WAIT = 4;

		public const int SCR_ARRIVE_CALL = 5;

		public const int SCR_STATE_CHANGE_SAILING_WINDOW = 6;

		public const int SCR_CALL_VISIT_CITY_EVENT = 7;

		public const int SCR_ARRIVE_AREA_EVENT = 8;

		public const int SCR_START_SURVERY = 9;

		public const int SCR_WHARF_LV = 10;

		public const int SCR_STATE_CLEAR = 11;

		public const int SCR_AUTO_SAVE = 12;

		/// <summary>
		/// Ids from 100 drive the player's wharf and deck slope, and ids from 200 drive the
		/// ship-to-ship pirate battle.
		/// </summary>
		public const int SCR_PLAYER_WHARF_MOVE = 100;

		public const int SCR_PLAYER_SHIP_OPEN_SLOPE = 101;

		public const int SCR_PLAYER_SHIP_CLOSE_SLOPE = 102;

		public const int SCR_PLAYER_WHARF_REMOVE = 103;

		public const int SCR_ENEMY_SHIP_APPROACH = 200;

		public const int SCR_START_SHIP_BATTLE = 201;

		public const int SCR_SHIP_BATTLE_FORMATION = 202;

		public const int SCR_SHIP_BATTLE_BOSS = 203;

		public const int SCR_ENEMY_SHIP_LEAVE = 204;

		public const int SCR_PIRATE_BATTLE_START = 205;

		public const int SCR_PIRATE_SHIP_POPUP = 206;

		public const int SCR_PIRATE_NEW_BATTLE = 207;

		/// <summary>
		/// Script has no case label for this id; its default branch checks for 300 explicitly.
		/// </summary>
		public const int SCR_NET_BATTLE = 300;

		/// <summary>
		/// Defaults to 0; in the shown code only Load assigns it.
		/// </summary>
		public int type_;

		/// <summary>
		/// Each destination index uses -1 for "none". Each Go* method sets at most one of the three
		/// indices, and Control checks them in the order city, area, pirate.
		/// </summary>
		public int arriveAreaIndex_ = -1;

		public int arriveCityIndex_ = -1;

		public int arrivePirateIndex_ = -1;

		/// <summary>
		/// Target cell in map array coordinates. Control converts it to a pixel centre with
		/// GetCellCenter before routing.
		/// </summary>
		public int arriveAx_ = -1;

		public int arriveAy_ = -1;

		/// <summary>
		/// Inverted flag: 0 means a net battle is the destination and 1 means it is not.
		/// GoNetBattle is the only setter of 0 here.
		/// </summary>
		public sbyte arriveNetBattle_ = 1;

		private Ship ship_;

		private NetBattle pirateBattle_;

		/// <summary>
		/// Counts lost pirate battles; it is passed to CreateLose. Control resets it to 0 when
		/// state 5 starts a ship battle, and it is saved with the vehicle.
		/// </summary>
		private int continueCount_;

		/// <summary>
		/// A sub form waiting for the player. While it is non-null, the state 7 branch and command
		/// 207 read its result_ on a later frame and then clear it. Save does not write it.
		/// </summary>
		private form.SubForm dialog_;

		/// <summary>
		/// Buffer that MoveStart reuses and returns, so every caller receives the same array
		/// object.
		/// </summary>
		private int[] moveStart_tmp = new int[2];

		/// <summary>
		/// Leaves ship_ null and every destination at its default.
		/// </summary>
		public WorldVehicle(bool classLoad)
			: base()
		{
		}

		public WorldVehicle(Ship ship)
			: base()
		{
			// Load passes null here and assigns ship_ itself afterwards.
			if (ship == null)
			{
				return;
			}
			this.ship_ = ship;
			// Gives the ship a link back to the vehicle that owns it.
			this.ship_.parent_ = this;
		}

		/// <summary>
		/// True only in states 6, 7 and 8. It is also false while the head command is 205, for
		/// example state 6 with the pirate battle start still at the queue head.
		/// </summary>
		public bool IsPirateBattle()
		{
			if (this.state_ == 5)
			{
				return false;
			}
			int[] firstScript = this.GetFirstScript();
			// GetFirstScript may be null when the queue is empty, so it is checked before
			// indexing.
			if (firstScript != null && firstScript[0] == 205)
			{
				return false;
			}
			return this.state_ == 6 || this.state_ == 7 || this.state_ == 8;
		}

		public data.LandArea GetLandArea()
		{
			// CheckLength guards the index, so -1 or an index past the list end yields null
			// instead of throwing.
			if (ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.landAreaList_, this.arriveAreaIndex_))
			{
				return ScriptObjectBase.apdat_.landAreaList_[this.arriveAreaIndex_];
			}
			return null;
		}

		public data.ShipData GetPirateShip()
		{
			if (ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.shipList_, this.arrivePirateIndex_))
			{
				return ScriptObjectBase.apdat_.shipList_[this.arrivePirateIndex_];
			}
			return null;
		}

		/// <summary>
		/// The new ship starts at the pixel centre of the land map's base cell, basePos_.
		/// </summary>
		public static WorldVehicle CreatePlayerShip(int modelID)
		{
			WorldVehicle worldVehicle = new WorldVehicle(Ship.Create(0, 0, 0, 0));
			game.map.LandMap map = worldVehicle.GetMap();
			int[] cellCenter = map.GetCellCenter(map.basePos_[0], map.basePos_[1]);
			worldVehicle.x_ = cellCenter[0];
			worldVehicle.y_ = cellCenter[1];
			return worldVehicle;
		}

		public game.map.LandMap GetMap()
		{
			return ScriptObjectBase.apdat_.player_.GetLandMap();
		}

		public Ship GetShip()
		{
			return this.ship_;
		}

		/// <summary>
		/// Aims the ship at a city. City 0 targets the base cell directly. Any other city targets a
		/// cell next to its port chip. A null city changes nothing.
		/// </summary>
		public void GoCity(data.City city)
		{
			if (city == null)
			{
				return;
			}
			game.map.LandMap landMap = ScriptObjectBase.apdat_.player_.GetLandMap();
			game.map.LandChip portChip = landMap.GetPortChip(city.id_);
			this.arriveAreaIndex_ = -1;
			this.arriveCityIndex_ = city.id_;
			this.arrivePirateIndex_ = -1;
			this.arriveNetBattle_ = 1;
			if (city.id_ == 0)
			{
				this.arriveAx_ = landMap.basePos_[0];
				this.arriveAy_ = landMap.basePos_[1];
			}
			else
			{
				// Starts from the port chip. It then tries each DIR_LIST neighbour whose model is
				// missing or has sea_ other than 1, and keeps the one whose draw point, offset by
				// (10,5), is closest to the ship's pixel position. Strict < keeps the earlier
				// index on ties: distances 30, 12, 12 pick index 1. If no neighbour qualifies,
				// num2 stays 0 and DIR_LIST[0] is used.
				this.arriveAx_ = portChip.GetAX();
				this.arriveAy_ = portChip.GetAY();
				int num = int.MaxValue;
				int num2 = 0;
				for (int i = 0; i < ext.util.Lib.DIR_LIST.Length; i++)
				{
					game.map.LandChip landChip = (game.map.LandChip)landMap.GetAryBaseChip(this.arriveAx_ + ext.util.Lib.DIR_LIST[i][0], this.arriveAy_ + ext.util.Lib.DIR_LIST[i][1]);
					if (landChip != null)
					{
						data.LandChipModel model = landChip.GetModel();
						if (model == null || model.sea_ != 1)
						{
							int num3 = (int)ext.util.Lib.Length((long)(landChip.GetDrawX() + 10), (long)(landChip.GetDrawY() + 5), (long)((int)this.x_), (long)((int)this.y_));
							if (num3 < num)
							{
								num = num3;
								num2 = i;
							}
						}
					}
				}
				this.arriveAx_ += ext.util.Lib.DIR_LIST[num2][0];
				this.arriveAy_ += ext.util.Lib.DIR_LIST[num2][1];
			}
			// Returning to state 0 lets Control move to state 1 and queue the voyage once the
			// queue is empty.
			this.ChangeState(0);
		}

		public data.City GetCity()
		{
			if (ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.cityList_, this.arriveCityIndex_))
			{
				return ScriptObjectBase.apdat_.cityList_[this.arriveCityIndex_];
			}
			return null;
		}

		/// <summary>
		/// chip.GetArea() must be non-null here, because its id_ is read without a check.
		/// </summary>
		public void GoSearchArea(game.map.LandChip chip)
		{
			this.arriveAreaIndex_ = chip.GetArea().id_;
			this.arriveCityIndex_ = -1;
			this.arrivePirateIndex_ = -1;
			this.arriveNetBattle_ = 1;
			this.arriveAx_ = chip.GetAX();
			this.arriveAy_ = chip.GetAY();
			this.ChangeState(0);
		}

		public void GoPirateShip(game.map.LandChip chip)
		{
			this.arriveAreaIndex_ = -1;
			this.arriveCityIndex_ = -1;
			this.arrivePirateIndex_ = chip.GetEnemyPirate().id_;
			this.arriveNetBattle_ = 1;
			this.arriveAx_ = chip.GetAX();
			this.arriveAy_ = chip.GetAY();
			this.ChangeState(0);
		}

		/// <summary>
		/// A net battle has no index of its own; arriveNetBattle_ 0 marks it, and the chip supplies
		/// only the target cell.
		/// </summary>
		public void GoNetBattle(game.map.LandChip chip)
		{
			this.arriveAreaIndex_ = -1;
			this.arriveCityIndex_ = -1;
			this.arrivePirateIndex_ = -1;
			this.arriveNetBattle_ = 0;
			this.arriveAx_ = chip.GetAX();
			this.arriveAy_ = chip.GetAY();
			this.ChangeState(0);
		}

		/// <summary>
		/// Drops every destination but keeps arriveAx_/arriveAy_. With nothing set, Control stays
		/// in state 0 until a Go* method runs.
		/// </summary>
		public void StateClear()
		{
			this.arriveAreaIndex_ = -1;
			this.arriveCityIndex_ = -1;
			this.arrivePirateIndex_ = -1;
			this.arriveNetBattle_ = 1;
			this.ChangeState(0);
		}

		/// <summary>
		/// Only assigns state_; the map refresh that goes with a state change is done by command 3
		/// in Script.
		/// </summary>
		public override void ChangeState(int state)
		{
			this.state_ = state;
		}

		public bool IsVisitCity()
		{
			return this.state_ == 3;
		}

		/// <summary>
		/// Converts the pixel position to a cell. mapchips_ is indexed [y][x], so the pair is
		/// swapped when indexing.
		/// </summary>
		public game.map.LandChip GetUnderChip()
		{
			int[] cellLocation = this.GetMap().GetCellLocation(this.x_, this.y_);
			if (ext.util.Lib.CheckLength(this.GetMap().mapchips_, cellLocation[0], cellLocation[1]))
			{
				return this.GetMap().mapchips_[cellLocation[1]][cellLocation[0]];
			}
			return null;
		}

		/// <summary>
		/// Runs the script first, so the velocity that commands set this frame is applied below in
		/// the same frame.
		/// </summary>
		public override bool Update(int thisIndex)
		{
			bool flag = this.Script(thisIndex);
			if (!flag)
			{
				return false;
			}
			if (this.type_ == 0)
			{
				this.ship_.Update(thisIndex);
			}
			// The facing is derived from this frame's velocity before the velocity is added to the
			// position.
			this.dir_ = this.GetDir(this.dir_, this.vx_, this.vy_, this.GetMoveSpeed(), this.GetMap());
			this.x_ += this.vx_;
			this.y_ += this.vy_;
			// vx_/vy_ are one-frame deltas. They are cleared after use, so a command must set them
			// again on every frame it wants movement.
			this.vx_ = 0f;
			this.vy_ = 0f;
			// Only the player's current ship reveals the map.
			if (this == ScriptObjectBase.apdat_.player_.currentShip_)
			{
				game.map.LandChip underChip = this.GetUnderChip();
				// Entering a cell whose openState_ is not 0 sets it to 0 and turns each in-range
				// neighbour with openState_ 2 into 1. For example, a neighbour at 2 beside a newly
				// entered cell drops to 1. Map info and the offscreen buffer are rebuilt only when
				// this happens.
				if (underChip != null && underChip.openState_ != 0)
				{
					underChip.openState_ = 0;
					for (int i = 0; i < ext.util.Lib.DIR_LIST.Length; i++)
					{
						if (ext.util.Lib.CheckLength(this.GetMap().mapchips_, underChip.GetAX() + ext.util.Lib.DIR_LIST[i][0], underChip.GetAY() + ext.util.Lib.DIR_LIST[i][1]))
						{
							game.map.LandChip landChip = this.GetMap().mapchips_[underChip.GetAY() + ext.util.Lib.DIR_LIST[i][1]][underChip.GetAX() + ext.util.Lib.DIR_LIST[i][0]];
							if (landChip.openState_ == 2)
							{
								landChip.openState_ = 1;
							}
						}
					}
					this.GetMap().UpdataMapInfo();
					ScriptObjectBase.apdat_.frmGame_.ResetOffscreen();
				}
			}
			return true;
		}

		/// <summary>
		/// True while sailing (state 1) and the head command is a move, route, sailing-window or
		/// wharf command (ids 0, 1, 2, 6, 100, 102 and 103).
		/// </summary>
		public bool IsAutoSail()
		{
			if (this.state_ != 1)
			{
				return false;
			}
			int firstScriptID = this.GetFirstScriptID();
			if (firstScriptID == 102 || firstScriptID == 100 || firstScriptID == 103 || firstScriptID == 6 || firstScriptID == 2 || firstScriptID == 0 || firstScriptID == 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns at once while commands are queued. Each state's sequence is therefore queued
		/// once and runs to the end before Control looks at state_ again.
		/// </summary>
		public override void Control(int thisIndex)
		{
			if (0 < this.script_.Size())
			{
				return;
			}
			if (this.type_ == 0)
			{
				if (this.state_ == 0)
				{
					// Leaves state 0 only when some destination exists, so after StateClear the
					// vehicle rests in state 0.
					if (this.arriveCityIndex_ != -1 || this.arriveAreaIndex_ != -1 || this.arrivePirateIndex_ != -1 || this.arriveNetBattle_ == 0)
					{
						this.ChangeState(1);
					}
				}
				else if (this.state_ == 1)
				{
					// When a wharf exists, undocking is queued first: close the slope, move the
					// wharf one cell, slide it up past its own height, then remove it.
					if (ScriptObjectBase.apdat_.player_.wharf_ != null)
					{
						this.AddCommandPlayerShipCloseSlope(3);
						Wharf wharf2 = ScriptObjectBase.apdat_.player_.wharf_;
						Ship ship2 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip();
						int[] array2 = ship2.deck_.connectPoint_[0];
						// The offset aligns the deck's first connect point with the wharf's port
						// point, one cell further left.
						int num6 = array2[0] - 1 - wharf2.wharfMap_.portPoint_[0];
						int num7 = array2[1] - wharf2.wharfMap_.portPoint_[1];
						int[] cellPos2 = ship2.deck_.GetCellPos(num6, num7);
						this.AddCommandPlayerWharfMove(cellPos2[0], cellPos2[1] - 1, 75, 1);
						// Moving up by the wharf height plus one cell takes the wharf fully off
						// the deck before command 103 removes it.
						cellPos2 = ship2.deck_.GetCellPos(num6, num7 - 1 - wharf2.wharfMap_.GetHeightNum());
						this.AddCommandPlayerWharfMove(cellPos2[0], cellPos2[1], 250, 0);
						this.AddCommandPlayerWharfRemove();
					}
					// Each voyage follows the same order: sailing window state 0, route to the
					// target cell centre, autosave, then the arrival steps for the chosen
					// destination.
					this.AddCommandStateChangeSailingWindow(0);
					int[] cellCenter = this.GetMap().GetCellCenter(this.arriveAx_, this.arriveAy_);
					this.AddCommandMoveRoute(cellCenter[0], cellCenter[1]);
					this.AddCommandAutoSave();
					// City arrival just queues state 2, whose Control branch handles docking. Area
					// arrival queues the arrival popup, the area event, the survey start and state
					// 4.
					if (this.arriveCityIndex_ != -1)
					{
						this.AddCommandState(2);
					}
					else if (this.arriveAreaIndex_ != -1)
					{
						this.AddCommandArriveCall();
						this.AddArriveAreaEvent();
						this.AddCommandStartSurvery();
						this.AddCommandState(4);
					}
					else if (this.arrivePirateIndex_ != -1)
					{
						this.AddCommandPirateShipPopup();
						this.AddCommandStateChangeSailingWindow(1);
						this.AddCommandState(5);
						return;
					}
					else if (this.arriveNetBattle_ == 0)
					{
						this.AddCommandStateChangeSailingWindow(1);
						// No state command is queued for a net battle. Command 300 ends by
						// queueing a state clear instead.
						this.AddCommandNetBattle();
						return;
					}
					this.AddCommandStateChangeSailingWindow(1);
				}
				else if (this.state_ == 2)
				{
					// Docking runs only for the player's current ship; another vehicle in state 2
					// queues nothing and stays in state 2.
					if (this == ScriptObjectBase.apdat_.player_.currentShip_)
					{
						int num3 = -1;
						// Arriving at city 0 with a reserved size-up uses one reservation. If LvUp
						// succeeds, the city index is kept so that the size-up form replaces the
						// visit event.
						if (this.arriveCityIndex_ == 0 && 0 < ScriptObjectBase.apdat_.player_.baseSizeUpReserveNum_.Get())
						{
							ScriptObjectBase.apdat_.player_.baseSizeUpReserveNum_.Add(-1);
							if (ScriptObjectBase.apdat_.cityList_[this.arriveCityIndex_].LvUp())
							{
								num3 = this.arriveCityIndex_;
							}
						}
						ScriptObjectBase.apdat_.AddPopup(bririlin.unity.util.Language.TranslateText("島が見えてきました。", true));
						// The old wharf is dropped and collected before a new one is built for
						// this city.
						ScriptObjectBase.apdat_.player_.wharf_ = null;
						ext.util.Lib.Gc();
						ScriptObjectBase.apdat_.player_.wharf_ = Wharf.Create(this.arriveCityIndex_);
						Ship ship = ScriptObjectBase.apdat_.player_.currentShip_.GetShip();
						int[] array = ship.deck_.connectPoint_[0];
						Wharf wharf = ScriptObjectBase.apdat_.player_.wharf_;
						// The wharf starts three cells left of the aligned connect point and lower
						// by a quarter of its height. With a height of 8 it starts 2 cells further
						// down, then moves in two steps to two cells and one cell left.
						int num4 = array[0] - 3 - wharf.wharfMap_.portPoint_[0];
						int num5 = array[1] - wharf.wharfMap_.portPoint_[1];
						int[] cellPos = ship.deck_.GetCellPos(num4, num5 + wharf.wharfMap_.GetHeightNum() / 4);
						wharf.SetPosition(cellPos[0], cellPos[1], 0);
						ScriptObjectBase.apdat_.player_.UpdataMapInfo();
						num4 = array[0] - 2 - wharf.wharfMap_.portPoint_[0];
						num5 = array[1] - wharf.wharfMap_.portPoint_[1];
						cellPos = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellPos(num4, num5);
						this.AddCommandPlayerWharfMove(cellPos[0], cellPos[1], 250, 0);
						cellPos = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellPos(num4 + 1, num5);
						this.AddCommandWait(10);
						this.AddCommandPlayerWharfMove(cellPos[0], cellPos[1], 75, 1);
						// Opening the slope before entering state 3 means the slope is shown by
						// the time IsVisitCity turns true.
						this.AddCommandPlayerShipOpenSlope(3);
						this.AddCommandState(3);
						if (num3 != -1)
						{
							this.AddCommandWharfLv(num3);
						}
						else
						{
							this.AddCallVisitCityEvent();
						}
					}
				}
				else if (this.state_ == 4)
				{
					// When Process returns false the survey is over: it is disposed, the field is
					// cleared, and StateClear drops the destination.
					if (ScriptObjectBase.apdat_.player_.surveyCourse_ != null && !ScriptObjectBase.apdat_.player_.surveyCourse_.Process())
					{
						ScriptObjectBase.apdat_.player_.surveyCourse_.Dispose();
						ScriptObjectBase.apdat_.player_.surveyCourse_ = null;
						this.StateClear();
					}
				}
				else if (this.state_ == 5)
				{
					// While enemy groups (list 1) remain, each living, idle group in state 0 has
					// escapeCount_ set to 2400 and freeMoveNowCount_ reset. Control waits until
					// the enemy list and then the player list (list 0) are empty.
					if (0 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size())
					{
						for (int m = 0; m < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); m++)
						{
							BattleGroup battleGroup2 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(m);
							if (!battleGroup2.IsAllDead() && battleGroup2.script_.Size() <= 0 && battleGroup2.state_ == 0)
							{
								battleGroup2.freeMoveNowCount_ = 0;
								battleGroup2.escapeCount_ = 2400;
							}
						}
						return;
					}
					if (0 < ScriptObjectBase.apdat_.player_.battleGroup_[0].Size())
					{
						return;
					}
					// Before the ship battle, every human in humans_[0] gets battle HP and SP back
					// from GetParam(0) and GetParam(1).
					for (int n = 0; n < ScriptObjectBase.apdat_.humans_[0].Size(); n++)
					{
						Human human4 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(n);
						human4.crew_.battleHP_ = human4.crew_.GetParam(0);
						human4.crew_.battleSP_ = human4.crew_.GetParam(1);
					}
					this.continueCount_ = 0;
					this.AddCommandStartShipBattle();
				}
				else if (this.state_ == 6)
				{
					// Entering the battle queues the pirate start (205) before the formation
					// (202), so the enemy ship arrives before any group is placed.
					ScriptObjectBase.apdat_.player_.RemoveReserveCasket();
					this.AddCommandPirateBattleStart();
					this.AddCommandShipBattleFormation();
				}
				else if (this.state_ == 7)
				{
					// A pending lose dialog is resolved first. Any nonzero result runs event 101
					// and queues state 8. A zero result refills every force member to HP and MP
					// max and autosaves, so the battle goes on.
					if (this.dialog_ != null)
					{
						int result = this.dialog_.result_;
						this.dialog_ = null;
						if (result != 0)
						{
							ScriptObjectBase.apdat_.eventList_[101].ExeEvent();
							this.AddCommandState(8);
						}
						else
						{
							for (int i = 0; i < ScriptObjectBase.apdat_.humans_[0].Size(); i++)
							{
								Human human = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(i);
								if (human.IsForce())
								{
									human.crew_.battleHP_ = human.crew_.GetHPMax();
									human.crew_.battleSP_ = human.crew_.GetMPMax();
								}
							}
							this.AddCommandAutoSave();
						}
						return;
					}
					int num = 0;
					for (int j = 0; j < ScriptObjectBase.apdat_.humans_[0].Size(); j++)
					{
						Human human2 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(j);
						if (human2.IsForce() && !human2.crew_.IsDead())
						{
							num++;
						}
					}
					// A loss needs both no living force member and an empty player group list.
					if (num == 0 && ScriptObjectBase.apdat_.player_.battleGroup_[0].Size() == 0)
					{
						this.continueCount_++;
						this.dialog_ = form.SubForm.CreateLose(this.continueCount_, this.GetPirateShip());
						ScriptObjectBase.apdat_.Push(this.dialog_);
						return;
					}
					// Counts the enemy groups whose leader_ is not 0. When none are left, the
					// battle forces are removed and the boss stage is queued once the player group
					// list is empty.
					int num2 = 0;
					for (int k = 0; k < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); k++)
					{
						BattleGroup battleGroup = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(k);
						if (battleGroup.leader_ != 0)
						{
							num2++;
						}
					}
					if (num2 == 0)
					{
						ScriptObjectBase.apdat_.player_.RemoveAllBattleForce(8);
						if (0 < ScriptObjectBase.apdat_.player_.battleGroup_[0].Size())
						{
							return;
						}
						this.AddCommandShipBattleBoss();
					}
				}
				else if (this.state_ == 8)
				{
					// Hides every quest force member and resets its script and state, then clears
					// the enemy groups. The queue saves, closes slope 1, sends the last ship in
					// ships_ away, and clears the state.
					java.util.Vector questForce = ScriptObjectBase.apdat_.player_.GetQuestForce(true, false);
					for (int l = 0; l < questForce.Size(); l++)
					{
						Human human3 = (Human)questForce.ElementAt(l);
						human3.ClearScript();
						human3.ChangeState(0);
						human3.hide_ = 1;
					}
					ScriptObjectBase.apdat_.player_.battleGroup_[1].RemoveAllElements();
					this.AddCommandAutoSave();
					this.AddCommandPlayerShipCloseSlope(1);
					this.AddCommandEnemyShipLeave(ScriptObjectBase.apdat_.player_.ships_.Size() - 1);
					this.AddCommandStateClear();
				}
				// Skipped in frames where a branch above returned, for example the pirate and net
				// battle branches of state 1 and the waiting paths of states 5 and 7.
				this.ship_.Control(thisIndex);
			}
		}

		/// <summary>
		/// Runs the head command. A case that finishes removes it and continues with the next
		/// command in the same call. A case that must wait breaks, and the break after the try ends
		/// the loop for this frame.
		/// </summary>
		internal override bool Script(int thisIndex)
		{
			while (this.script_.Size() > 0)
			{
				try
				{
					int[] array = this.StartScript();
					// Multi-frame cases keep a step value inside the command array itself,
					// array[1] or array[2], and continue from that step on the next call.
					switch (array[0])
					{
					case 0:
					{
						if (this.Move((float)array[1], (float)array[2], (float)array[3]))
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 1:
					{
						// The step form expands into one or two straight moves through
						// AddMoveCommand. Side -1 chooses the side from the current facing, with 3
						// or 1 meaning true.
						bool side = array[4] == 1;
						if (array[4] == -1)
						{
							side = (this.dir_ == 3 || this.dir_ == 1);
						}
						this.AddMoveCommand((int)this.x_, (int)this.y_, array[1], array[2], array[3], side);
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 2:
					{
						// Expands the route into one command per waypoint; see MoveStart.
						this.MoveStart(array[1], array[2], array[3], array[4]);
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 3:
					{
						// A state change also refreshes map info and the offscreen buffer.
						this.ChangeState(array[1]);
						ScriptObjectBase.apdat_.player_.UpdataMapInfo();
						ScriptObjectBase.apdat_.frmGame_.ResetOffscreen();
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 4:
					{
						// The counter is decremented before the test. A wait of 10 is removed on
						// the 11th call, when it reaches -1, and the next command then runs in
						// that same call.
						array[1]--;
						if (array[1] < 0)
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 5:
					{
						if (this.arriveCityIndex_ != -1)
						{
							ScriptObjectBase.apdat_.AddPopup(form.MyFormBase.LT("<0>に到着です。", ScriptObjectBase.apdat_.cityList_[this.arriveCityIndex_].GetName()));
						}
						else if (this.arriveAreaIndex_ != -1)
						{
							ScriptObjectBase.apdat_.AddPopup(form.MyFormBase.LT("<0>に到着です。", ScriptObjectBase.apdat_.landAreaList_[this.arriveAreaIndex_].GetNameA()));
						}
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 6:
					{
						// Step 0 asks the player to change the sailing window state. Step 1 waits
						// until ProSailing reports completion.
						if (array[2] == 0)
						{
							ScriptObjectBase.apdat_.player_.SailingChangeState(array[1]);
							array[2] = 1;
						}
						else if (array[2] == 1 && ScriptObjectBase.apdat_.player_.ProSailing())
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 7:
					{
						ScriptObjectBase.apdat_.Push(new form.SubForm(44));
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 8:
					{
						// Every call sets enemy groups to escapeCount_ 2401 and returns while any
						// battle group list is non-empty, so the area event waits until all groups
						// are gone.
						for (int i = 0; i < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); i++)
						{
							BattleGroup battleGroup = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(i);
							battleGroup.escapeCount_ = 2401;
						}
						for (int j = 0; j < ScriptObjectBase.apdat_.player_.battleGroup_.Length; j++)
						{
							if (0 < ScriptObjectBase.apdat_.player_.battleGroup_[j].Size())
							{
								return true;
							}
						}
						// Starts the area's own arrive event when its index is in range, then
						// always event 100. Returning right away holds the following commands
						// until the next frame.
						int arriveEvent = ScriptObjectBase.apdat_.landAreaList_[this.arriveAreaIndex_].arriveEvent_;
						if (ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.eventList_, arriveEvent))
						{
							ScriptObjectBase.apdat_.StartEvent(arriveEvent, -99, -1, ScriptObjectBase.apdat_.landAreaList_[this.arriveAreaIndex_].GetNameA());
						}
						ScriptObjectBase.apdat_.StartEvent(100, -99, -1, string.Empty);
						this.script_.RemoveElementAt(0);
						return true;
					}
					case 9:
					{
						// Step 0 only moves to step 1, so the survey setup runs on the next frame.
						// Step 1 disposes any old course, refills force members whose head command
						// is 207, runs event 11 and pushes the survey start form. Step 2 creates
						// the new course.
						if (array[1] != 0)
						{
							if (array[1] != 1)
							{
								if (array[1] == 2)
								{
									ScriptObjectBase.apdat_.player_.surveyCourse_ = new SurveyCourse(this.arriveAreaIndex_);
									this.script_.RemoveElementAt(0);
									continue;
								}
							}
							else
							{
								if (ScriptObjectBase.apdat_.player_.surveyCourse_ != null)
								{
									ScriptObjectBase.apdat_.player_.surveyCourse_.Dispose();
								}
								for (int k = 0; k < ScriptObjectBase.apdat_.humans_[0].Size(); k++)
								{
									Human human = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(k);
									if (human.IsForce() && human.GetFirstScriptID() == 207)
									{
										human.crew_.battleHP_ = human.crew_.GetParam(0);
										human.crew_.battleSP_ = human.crew_.GetParam(1);
									}
								}
								ScriptObjectBase.apdat_.eventList_[11].ExeEvent();
								ScriptObjectBase.apdat_.Push(form.SubForm.CreateSurveyStart(true));
								array[1] = 2;
							}
						}
						else
						{
							array[1] = 1;
						}
						break;
					}
					case 10:
					{
						ScriptObjectBase.apdat_.Push(form.SubForm.CreateCitySizeUp(array[1]));
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 11:
					{
						this.StateClear();
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 12:
					{
						ScriptObjectBase.apdat_.AutoSave();
						this.script_.RemoveElementAt(0);
						continue;
					}
					// player_.wharf_ must exist while this command is queued; Move reports arrival
					// by returning true.
					case 100:
					{
						if (ScriptObjectBase.apdat_.player_.wharf_.Move(array[1], array[2], array[3]))
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 101:
					{
						// Only direction 3 shows a slope, at the first connect point. Other values
						// remove the command without changing anything.
						int num3 = array[1];
						if (num3 == 3)
						{
							int[] array3 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.connectPoint_[0];
							game.map.DeckChip deckChip = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.mapchips_[array3[1]][array3[0]];
							deckChip.showSlope_ = 1;
						}
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 102:
					{
						int num4 = array[1];
						// Direction 3 hides the slope at the first connect point; any other value
						// hides it at the second.
						int[] array4 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.connectPoint_[(num4 != 3) ? 1 : 0];
						game.map.DeckChip deckChip2 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.mapchips_[array4[1]][array4[0]];
						deckChip2.showSlope_ = 0;
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 103:
					{
						ScriptObjectBase.apdat_.player_.wharf_ = null;
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 200:
					{
						// array[1] is an index into ships_ taken when the command was queued.
						// Removing ships before the command runs would shift it.
						WorldVehicle worldVehicle = (WorldVehicle)ScriptObjectBase.apdat_.player_.ships_.ElementAt(array[1]);
						Ship ship = worldVehicle.GetShip();
						Ship ship2 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip();
						if (array[2] == 0)
						{
							int[] array5 = ship2.deck_.connectPoint_[1];
							int[] array6 = ship.deck_.connectPoint_[0];
							// Aligns the enemy's first connect point three cells beyond the
							// player's second connect point. The enemy moves there, waits, closes
							// in by one more cell, and lowers ladder 3. Step 1 waits until the
							// enemy ship's own queue is empty.
							int num5 = array5[0] + 3 - array6[0];
							int num6 = array5[1] - array6[1];
							int[] cellPos = ship.deck_.GetCellPos(num5, num6);
							ship.AddCommandMove(cellPos[0], cellPos[1], 125);
							cellPos = ship.deck_.GetCellPos(num5 - 1, num6);
							ship.AddCommandWait(20);
							ship.AddCommandMove(cellPos[0], cellPos[1], 70);
							ship.AddCommandWait(10);
							ship.AddCommandLadder(3);
							array[2] = 1;
						}
						else if (array[2] == 1 && ship.script_.Size() <= 0)
						{
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 201:
					{
						// Queues state 6 rather than setting it directly. Removing this command
						// and returning lets the state change run as a separate command on the
						// next frame.
						this.AddCommandState(6);
						this.script_.RemoveElementAt(0);
						return true;
					}
					case 202:
					{
						if (array[1] == 0)
						{
							// Refills every human's battle HP and SP. It then waits while any
							// human's head command is 302 or any player group's head command is
							// neither -1 nor 16.
							bool flag = true;
							for (int l = 0; l < ScriptObjectBase.apdat_.humans_[0].Size(); l++)
							{
								Human human2 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(l);
								human2.crew_.battleHP_ = human2.crew_.GetParam(0);
								human2.crew_.battleSP_ = human2.crew_.GetParam(1);
								if (human2.GetFirstScriptID() == 302)
								{
									flag = false;
								}
							}
							if (!flag)
							{
								return true;
							}
							java.util.Vector vector = ScriptObjectBase.apdat_.player_.battleGroup_[0];
							for (int m = 0; m < vector.Size(); m++)
							{
								BattleGroup battleGroup2 = (BattleGroup)vector.ElementAt(m);
								int firstScriptID = battleGroup2.GetFirstScriptID();
								if (firstScriptID != -1 && firstScriptID != 16)
								{
									return true;
								}
							}
							// Collects the player groups with free sides around them, checking
							// directions in the order 1, 2, 0, 3. A side counts as free (0 in
							// array8) when the route cost toward it is non-negative and the
							// neighbour has the same height or holds a stairway.
							java.util.Vector vector2 = new java.util.Vector();
							sbyte[] array7 = new sbyte[]
							{
								1,
								2,
								0,
								3
							};
							game.map.DeckMap deck_ = this.GetShip().deck_;
							for (int n = 0; n < vector.Size(); n++)
							{
								BattleGroup battleGroup3 = (BattleGroup)vector.ElementAt(n);
								sbyte[] array8 = new sbyte[]
								{
									1,
									1,
									1,
									1
								};
								bool flag2 = false;
								for (int num7 = 0; num7 < array7.Length; num7++)
								{
									int[] array9 = ext.util.Lib.DIR_LIST[(int)array7[num7]];
									game.map.DeckChip aryChip = deck_.GetAryChip(battleGroup3.ax_, battleGroup3.ay_);
									game.map.DeckChip aryChip2 = deck_.GetAryChip(battleGroup3.ax_ + array9[0], battleGroup3.ay_ + array9[1]);
									if (aryChip != null && aryChip.neighborRouteCost_[1][(int)array7[num7]] >= 0)
									{
										if (aryChip == null || aryChip.height_ == aryChip2.height_ || (aryChip2.building_ != null && aryChip2.building_.GetModel().IsStairway()))
										{
											array8[(int)array7[num7]] = 0;
											flag2 = true;
										}
									}
								}
								// CheckGroupDirInfo may close sides again, so the group is kept
								// only if at least one side is still 0 afterwards.
								if (flag2)
								{
									battleGroup3.CheckGroupDirInfo(array8);
									for (int n2 = 0; n2 < array8.Length; n2++)
									{
										if (array8[n2] == 0)
										{
											flag2 = true;
											break;
										}
									}
									if (flag2)
									{
										vector2.Add(new object[]
										{
											battleGroup3,
											array8
										});
									}
								}
							}
							// Exchange sort by playerForceID_ in ascending order. -99 counts as
							// int.MaxValue, so those groups go last.
							for (int num8 = 0; num8 < vector2.Size() - 1; num8++)
							{
								for (int num9 = vector2.Size() - 1; num9 > num8; num9--)
								{
									object[] array10 = (object[])vector2.ElementAt(num8);
									object[] array11 = (object[])vector2.ElementAt(num9);
									BattleGroup battleGroup4 = (BattleGroup)((object[])vector2.ElementAt(num8))[0];
									BattleGroup battleGroup5 = (BattleGroup)((object[])vector2.ElementAt(num9))[0];
									int num10 = (battleGroup4.playerForceID_ == -99) ? int.MaxValue : battleGroup4.playerForceID_;
									int num11 = (battleGroup5.playerForceID_ == -99) ? int.MaxValue : battleGroup5.playerForceID_;
									if (num10 > num11)
									{
										vector2.SetElementAt(array11, num8);
										vector2.SetElementAt(array10, num9);
									}
								}
							}
							// Each enemy group with a leader walks from its mother ship's first
							// connect point onto the player's deck. It then takes a free side of a
							// target group in round robin: with targets A and B, enemies 1, 2 and
							// 3 go to A, B, A.
							int num12 = 0;
							for (int num13 = 0; num13 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); num13++)
							{
								BattleGroup battleGroup6 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(num13);
								if (battleGroup6.leader_ != 0)
								{
									game.map.DeckMap deck_2 = battleGroup6.motherShip_.deck_;
									int num14 = deck_2.connectPoint_[0][0];
									int num15 = deck_2.connectPoint_[0][1];
									battleGroup6.AddCommandMoveRoute(deck_2.GetCellCenter(num14, num15), 1);
									int[] cellCenter = deck_2.GetCellCenter(num14 - 2, num15);
									battleGroup6.AddCommandDelayMove(0, cellCenter[0], cellCenter[1]);
									battleGroup6.AddCommandMoveEnd(1);
									battleGroup6.AddCommandChangeMap(ScriptObjectBase.apdat_.player_.MapIndexOf(ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_));
									if (0 < vector2.Size())
									{
										int index = num12 % vector2.Size();
										num12++;
										object[] array12 = (object[])vector2.ElementAt(index);
										BattleGroup battleGroup7 = (BattleGroup)array12[0];
										sbyte[] array13 = (sbyte[])array12[1];
										bool flag4 = false;
										// The first free side in 1, 2, 0, 3 order is marked taken.
										// The enemy moves onto that cell and faces the opposite
										// way, (d + 2) % 4, so direction 1 gives facing 3.
										for (int num16 = 0; num16 < array13.Length; num16++)
										{
											if (array13[(int)array7[num16]] != 1)
											{
												flag4 = true;
												array13[(int)array7[num16]] = 1;
												battleGroup6.ax_ = battleGroup7.ax_ + ext.util.Lib.DIR_LIST[(int)array7[num16]][0];
												battleGroup6.ay_ = battleGroup7.ay_ + ext.util.Lib.DIR_LIST[(int)array7[num16]][1];
												battleGroup6.AddCommandMoveRoute(deck_.GetCellCenter(battleGroup6.ax_, battleGroup6.ay_), 0);
												battleGroup6.AddCommandSetDir((array7[num16] + 2) % 4);
												break;
											}
										}
										// A target with no free side left is dropped from the
										// candidates. The enemy that found it full gets only its
										// boarding moves.
										if (!flag4)
										{
											vector2.RemoveElementAt(index);
										}
									}
								}
							}
							array[1] = 1;
						}
						else if (array[1] == 1)
						{
							// Step 1 waits until every enemy group's queue is empty, clears the
							// player groups' scripts, and resets state_ to 0 on all groups except
							// enemy groups without a leader. It then queues state 7.
							for (int num17 = 0; num17 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); num17++)
							{
								BattleGroup battleGroup8 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(num17);
								if (0 < battleGroup8.script_.Size())
								{
									return true;
								}
							}
							java.util.Vector vector3 = ScriptObjectBase.apdat_.player_.battleGroup_[0];
							for (int num18 = 0; num18 < vector3.Size(); num18++)
							{
								BattleGroup battleGroup9 = (BattleGroup)vector3.ElementAt(num18);
								battleGroup9.ClearScript();
							}
							for (int num19 = 0; num19 < ScriptObjectBase.apdat_.player_.battleGroup_.Length; num19++)
							{
								java.util.Vector vector4 = ScriptObjectBase.apdat_.player_.battleGroup_[num19];
								for (int num20 = 0; num20 < vector4.Size(); num20++)
								{
									BattleGroup battleGroup10 = (BattleGroup)vector4.ElementAt(num20);
									if (num19 != 1 || battleGroup10.leader_ != 0)
									{
										battleGroup10.state_ = 0;
									}
								}
							}
							this.AddCommandState(7);
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 203:
					{
						if (array[1] == 0)
						{
							// Living force members go back to the player deck's second connect
							// point in state 8. Enemy groups retreat to their own map's first
							// connect point and face direction 3.
							game.map.DeckMap deck_3 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_;
							int num21 = deck_3.connectPoint_[1][0];
							int num22 = deck_3.connectPoint_[1][1];
							for (int num23 = 0; num23 < ScriptObjectBase.apdat_.humans_[0].Size(); num23++)
							{
								Human human3 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(num23);
								if (human3.IsForce() && !human3.crew_.IsDead())
								{
									human3.ClearScript();
									human3.ChangeState(8);
									human3.AddCommandChangeMapRoute(deck_3, num21, num22);
								}
							}
							for (int num24 = 0; num24 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); num24++)
							{
								BattleGroup battleGroup11 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(num24);
								num21 = battleGroup11.map_.connectPoint_[0][0];
								num22 = battleGroup11.map_.connectPoint_[0][1];
								battleGroup11.ClearScript();
								battleGroup11.AddCommandMoveRoute(battleGroup11.map_.GetCellCenter(num21, num22), 0);
								battleGroup11.AddCommandSetDir(3);
							}
							array[1] = 1;
						}
						else if (array[1] == 1)
						{
							// Waits until both sides have finished moving, then queues the pirate
							// ship battle (207). It exits with break instead of continue, so that
							// command starts on the next frame.
							for (int num25 = 0; num25 < ScriptObjectBase.apdat_.humans_[0].Size(); num25++)
							{
								Human human4 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(num25);
								if (human4.IsForce() && !human4.crew_.IsDead() && 0 < human4.script_.Size())
								{
									return true;
								}
							}
							for (int num26 = 0; num26 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); num26++)
							{
								BattleGroup battleGroup12 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(num26);
								if (0 < battleGroup12.script_.Size())
								{
									return true;
								}
							}
							array[1] = 2;
							this.AddCommandPirateNewBattle();
							this.script_.RemoveElementAt(0);
						}
						break;
					}
					case 204:
					{
						WorldVehicle worldVehicle2 = (WorldVehicle)ScriptObjectBase.apdat_.player_.ships_.ElementAt(array[1]);
						Ship ship3 = worldVehicle2.GetShip();
						Ship ship4 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip();
						// Both ladders are set on every call, before the step check.
						ship3.ladderL_ = 1;
						ship3.ladderR_ = 1;
						if (array[2] == 0)
						{
							int[] array14 = ship4.deck_.connectPoint_[1];
							int[] array15 = ship3.deck_.connectPoint_[0];
							// Uses the same alignment as the approach. The ship then moves up by
							// the player deck's height in cells, at speed 350, and is removed from
							// ships_ once its own queue is empty.
							int num27 = array14[0] + 3 - array15[0];
							int num28 = array14[1] - array15[1];
							int[] cellPos2 = ship3.deck_.GetCellPos(num27, num28);
							ship3.AddCommandMove(cellPos2[0], cellPos2[1], 100);
							ship3.AddCommandWait(20);
							cellPos2 = ship3.deck_.GetCellPos(num27, num28 - ship4.deck_.GetHeightNum());
							ship3.AddCommandMove(cellPos2[0], cellPos2[1], 350);
							array[2] = 1;
						}
						else if (array[2] == 1 && ship3.script_.Size() <= 0)
						{
							ScriptObjectBase.apdat_.player_.ships_.RemoveElementAt(array[1]);
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 205:
					{
						// Step 0 runs the pirate ship's start event when its index is valid. Step
						// 1 pushes the battle start form and returns. Step 2 sets up the enemy
						// ship.
						if (array[1] == 0)
						{
							array[1] = 1;
							data.ShipData pirateShip = this.GetPirateShip();
							if (pirateShip != null && ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.eventList_, pirateShip.startEvent_))
							{
								ScriptObjectBase.apdat_.eventList_[pirateShip.startEvent_].ExeEvent();
							}
							break;
						}
						if (array[1] == 1)
						{
							array[1] = 2;
							ScriptObjectBase.apdat_.Push(form.SubForm.CreatePirateBattleStart(this.GetPirateShip()));
							return true;
						}
						if (array[1] == 2)
						{
							ScriptObjectBase.apdat_.player_.RemoveUpperEnemyEffect();
							// Walks ships_ backward so that removing ships of type 1 does not
							// shift indices that are still to be visited.
							for (int num29 = ScriptObjectBase.apdat_.player_.ships_.Size() - 1; 0 <= num29; num29--)
							{
								WorldVehicle worldVehicle3 = (WorldVehicle)ScriptObjectBase.apdat_.player_.ships_.ElementAt(num29);
								if (worldVehicle3.GetShip() != null && worldVehicle3.GetShip().type_ == 1)
								{
									ScriptObjectBase.apdat_.player_.ships_.RemoveElementAt(num29);
								}
							}
							game.map.DeckMap deck_4 = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_;
							int widthNum = deck_4.GetWidthNum();
							int heightNum = deck_4.GetHeightNum();
							// The new enemy ship is placed at the isometric point eight cells past
							// the player deck's width. Its approach command gets its index as the
							// last entry of ships_.
							int isometricX = deck_4.GetIsometricX(widthNum + 8, heightNum);
							int isometricY = deck_4.GetIsometricY(widthNum + 8, heightNum);
							WorldVehicle worldVehicle4 = new WorldVehicle(Ship.Create(1, this.arrivePirateIndex_, isometricX, isometricY));
							ScriptObjectBase.apdat_.player_.ships_.AddElement(worldVehicle4);
							for (int num30 = 0; num30 < ScriptObjectBase.apdat_.player_.battleGroup_[1].Size(); num30++)
							{
								BattleGroup battleGroup13 = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[1].ElementAt(num30);
								battleGroup13.AddCommandState(6);
							}
							this.AddCommandEnemyShipApproach(ScriptObjectBase.apdat_.player_.ships_.Size() - 1);
							this.script_.RemoveElementAt(0);
							continue;
						}
						break;
					}
					case 206:
					{
						ScriptObjectBase.apdat_.AddPopup(bririlin.unity.util.Language.TranslateText("敵船が見えてきました!!", true));
						this.script_.RemoveElementAt(0);
						continue;
					}
					case 207:
					{
						if (array[1] == 0)
						{
							// Step 0 creates and initialises the battle only when none exists, so
							// a loaded or continued battle is kept.
							ScriptObjectBase.apdat_.save_.ints[16] = 0;
							ScriptObjectBase.apdat_.player_.RemoveReserveCasket();
							if (this.pirateBattle_ == null)
							{
								this.pirateBattle_ = new NetBattle(this.GetPirateShip());
								this.pirateBattle_.Init();
							}
							array[1] = 1;
						}
						else if (array[1] == 1)
						{
							// With no dialog, step 1 pushes the battle form and waits. A nonzero
							// result means a loss: the count rises, the lose dialog is pushed, and
							// the command moves to step 2.
							if (this.dialog_ == null)
							{
								this.dialog_ = form.SubForm.CreatePirateShipBattle(this.pirateBattle_);
								ScriptObjectBase.apdat_.Push(this.dialog_);
								break;
							}
							int result2 = this.dialog_.result_;
							this.dialog_ = null;
							if (result2 != 0)
							{
								this.continueCount_++;
								this.dialog_ = form.SubForm.CreateLose(this.continueCount_, this.GetPirateShip());
								ScriptObjectBase.apdat_.Push(this.dialog_);
								array[1] = 2;
								return true;
							}
							// On a win, each drop item is added as a reserve casket before the
							// battle is disposed. The destroy form and end event follow, the ship
							// is marked with destroy_ 0, and state 8 is queued.
							for (int num31 = 0; num31 < this.pirateBattle_.dropItem_.Size(); num31++)
							{
								ScriptObjectBase.apdat_.player_.AddReserveCasketBattle((object[])this.pirateBattle_.dropItem_.ElementAt(num31));
							}
							if (this.pirateBattle_ != null)
							{
								this.pirateBattle_.Dispose();
							}
							this.pirateBattle_ = null;
							data.ShipData pirateShip2 = this.GetPirateShip();
							ScriptObjectBase.apdat_.Push(form.SubForm.CreatePirateDestroyShip(this.GetPirateShip()));
							if (pirateShip2 != null && ext.util.Lib.CheckLength(ScriptObjectBase.apdat_.eventList_, pirateShip2.endEvent_))
							{
								ScriptObjectBase.apdat_.eventList_[pirateShip2.endEvent_].ExeEvent();
							}
							this.GetPirateShip().destroy_ = 0;
							this.AddCommandState(8);
							this.script_.RemoveElementAt(0);
							return true;
						}
						else if (array[1] == 2)
						{
							if (this.dialog_ != null)
							{
								int result3 = this.dialog_.result_;
								this.dialog_ = null;
								// Result 0 continues the battle: force members and monster crews
								// are refilled, monsters are hidden, and the battle is
								// reinitialised at step 1. The autosave is inserted at the queue
								// head, so it runs first in this same call. Any other result
								// abandons the battle and queues state 8.
								if (result3 == 0)
								{
									java.util.Vector force = ScriptObjectBase.apdat_.player_.GetForce();
									for (int num32 = 0; num32 < force.Size(); num32++)
									{
										java.util.Vector vector5 = (java.util.Vector)force.ElementAt(num32);
										for (int num33 = 0; num33 < vector5.Size(); num33++)
										{
											Human human5 = (Human)vector5.ElementAt(num33);
											human5.crew_.battleHP_ = human5.crew_.GetHPMax();
											human5.crew_.battleSP_ = human5.crew_.GetMPMax();
										}
									}
									for (int num34 = 0; num34 < ScriptObjectBase.apdat_.humans_[0].Size(); num34++)
									{
										Human human6 = (Human)ScriptObjectBase.apdat_.humans_[0].ElementAt(num34);
										if (human6.crew_ is game.Monster)
										{
											human6.hide_ = 1;
											human6.crew_.battleHP_ = human6.crew_.GetHPMax();
											human6.crew_.battleSP_ = human6.crew_.GetMPMax();
										}
									}
									this.pirateBattle_.ContinueInit();
									array[1] = 1;
									this.InsertCommandAutoSave();
								}
								else
								{
									if (this.pirateBattle_ != null)
									{
										this.pirateBattle_.Dispose();
									}
									this.pirateBattle_ = null;
									this.AddCommandState(8);
									this.script_.RemoveElementAt(0);
								}
								continue;
							}
							// With no pending dialog at step 2, the lose dialog is pushed again
							// with the unchanged continueCount_.
							this.dialog_ = form.SubForm.CreateLose(this.continueCount_, this.GetPirateShip());
							ScriptObjectBase.apdat_.Push(this.dialog_);
							return true;
						}
						break;
					}
					default:
					{
						if (array[0] == 300)
						{
							// Step 0 sets netBattleStep_ to 1. The command then waits until
							// netBattleStep_ returns to 0 and ends by queueing a state clear.
							if (array[1] == 0)
							{
								ScriptObjectBase.apdat_.player_.netManager_.netBattleStep_ = 1;
								array[1] = 1;
							}
							else if (ScriptObjectBase.apdat_.player_.netManager_.netBattleStep_ == 0)
							{
								this.AddCommandStateClear();
								this.script_.RemoveElementAt(0);
								continue;
							}
						}
						break;
					}
					}
				}
				catch (System.Exception ex)
				{
					// EndScript still runs in the finally block after the exception is shown and
					// rethrown.
					this.ShowScriptException();
					throw ex;
				}
				finally
				{
					this.EndScript();
				}
				// Reached only when a case breaks out of the switch, so an unfinished command
				// stops the loop for this frame.
				break;
			}
			return true;
		}

		/// <summary>
		/// Move with rapid 0; the value is passed to MoveBase as the third argument.
		/// </summary>
		public void AddCommandMove(int x, int y)
		{
			this.AddCommand(new int[]
			{
				0,
				x,
				y,
				0
			});
		}

		public void AddCommandMove(int x, int y, int rapid)
		{
			this.AddCommand(new int[]
			{
				0,
				x,
				y,
				rapid
			});
		}

		/// <summary>
		/// The route array carries rapid 0 and offset 0 for MoveStart.
		/// </summary>
		public void AddCommandMoveRoute(int[] pos)
		{
			this.AddCommand(new int[]
			{
				2,
				pos[0],
				pos[1],
				0,
				0
			});
		}

		public void AddCommandMoveRoute(int x, int y)
		{
			this.AddCommand(new int[]
			{
				2,
				x,
				y,
				0,
				0
			});
		}

		public void AddCommandMoveStep(int x, int y, int rapid, bool side)
		{
			this.AddCommand(new int[]
			{
				1,
				x,
				y,
				rapid,
				(!side) ? 0 : 1
			});
		}

		/// <summary>
		/// Side -1 lets case 1 choose the side from the facing when the command runs.
		/// </summary>
		public void AddCommandMoveStep(int x, int y, int rapid)
		{
			this.AddCommand(new int[]
			{
				1,
				x,
				y,
				rapid,
				-1
			});
		}

		public void AddCommandMoveStep(int[] pos, bool side)
		{
			this.AddCommand(new int[]
			{
				1,
				pos[0],
				pos[1],
				0,
				(!side) ? 0 : 1
			});
		}

		/// <summary>
		/// Splits a move into two legs through the cross point and skips any zero-length leg. From
		/// (0,0) to (10,10) with cross point (10,0), both legs are queued; if the cross point
		/// equals the start, only the move to (x2,y2) is queued.
		/// </summary>
		public void AddMoveCommand(int x1, int y1, int x2, int y2, int rapid, bool side)
		{
			int[] crossPoint = ScriptObjectBase.apdat_.GetCrossPoint(x1, y1, x2, y2, side);
			if (crossPoint[0] != x1 || crossPoint[1] != y1)
			{
				this.AddCommandMove(crossPoint[0], crossPoint[1], rapid);
			}
			if (crossPoint[0] != x2 || crossPoint[1] != y2)
			{
				this.AddCommandMove(x2, y2, rapid);
			}
		}

		public void AddCommandState(int state)
		{
			this.AddCommand(new int[]
			{
				3,
				state
			});
		}

		public void AddCommandWait(int wait)
		{
			this.AddCommand(new int[]
			{
				4,
				wait
			});
		}

		/// <summary>
		/// Case 100 reads only elements 1 to 3; frameAdd and the trailing 0 are carried but not
		/// read there.
		/// </summary>
		public void AddCommandPlayerWharfMove(int x, int y, int speed, sbyte frameAdd)
		{
			this.AddCommand(new int[]
			{
				100,
				x,
				y,
				speed,
				frameAdd,
				0
			});
		}

		public void AddCommandPlayerShipOpenSlope(sbyte dir)
		{
			this.AddCommand(new int[]
			{
				101,
				dir
			});
		}

		public void AddCommandPlayerShipCloseSlope(sbyte dir)
		{
			this.AddCommand(new int[]
			{
				102,
				dir
			});
		}

		public void AddCommandPlayerWharfRemove()
		{
			this.AddCommand(new int[]
			{
				103
			});
		}

		public void AddCommandArriveCall()
		{
			this.AddCommand(new int[]
			{
				5
			});
		}

		/// <summary>
		/// The trailing 0 is the step counter that case 6 advances.
		/// </summary>
		public void AddCommandStateChangeSailingWindow(int state)
		{
			this.AddCommand(new int[]
			{
				6,
				state,
				0
			});
		}

		public void AddCallVisitCityEvent()
		{
			this.AddCommand(new int[]
			{
				7
			});
		}

		public void AddArriveAreaEvent()
		{
			this.AddCommand(new int[]
			{
				8
			});
		}

		/// <summary>
		/// Starts at step 0, so the survey setup runs one frame later.
		/// </summary>
		public void AddCommandStartSurvery()
		{
			this.AddCommand(new int[]
			{
				9,
				0
			});
		}

		public void AddCommandWharfLv(int cityIndex)
		{
			this.AddCommand(new int[]
			{
				10,
				cityIndex
			});
		}

		public void AddCommandEnemyShipApproach(int index)
		{
			this.AddCommand(new int[]
			{
				200,
				index,
				0
			});
		}

		private void AddCommandStartShipBattle()
		{
			this.AddCommand(new int[]
			{
				201
			});
		}

		private void AddCommandShipBattleFormation()
		{
			this.AddCommand(new int[]
			{
				202,
				0
			});
		}

		private void AddCommandShipBattleBoss()
		{
			this.AddCommand(new int[]
			{
				203,
				0
			});
		}

		private void AddCommandEnemyShipLeave(int index)
		{
			this.AddCommand(new int[]
			{
				204,
				index,
				0
			});
		}

		private void AddCommandStateClear()
		{
			this.AddCommand(new int[]
			{
				11
			});
		}

		private void AddCommandNetBattle()
		{
			this.AddCommand(new int[]
			{
				300,
				0
			});
		}

		private void AddCommandAutoSave()
		{
			this.AddCommand(new int[]
			{
				12
			});
		}

		/// <summary>
		/// Inserts at index 0, ahead of the running command, so case 207 runs the save first on the
		/// same call.
		/// </summary>
		private void InsertCommandAutoSave()
		{
			this.script_.InsertElementAt(new int[]
			{
				12
			}, 0);
		}

		private void AddCommandPirateBattleStart()
		{
			this.AddCommand(new int[]
			{
				205,
				0
			});
		}

		private void AddCommandPirateShipPopup()
		{
			this.AddCommand(new int[]
			{
				206
			});
		}

		private void AddCommandPirateNewBattle()
		{
			this.AddCommand(new int[]
			{
				207,
				0
			});
		}

		/// <summary>
		/// For the current ship, each movement frame adds the move speed to sailingMoveLengthNow_,
		/// capped at the maximum that MoveStart computed.
		/// </summary>
		public bool Move(float x, float y, float rapid)
		{
			bool result = base.MoveBase(x, y, rapid);
			if (ScriptObjectBase.apdat_.player_.currentShip_ == this)
			{
				ScriptObjectBase.apdat_.player_.sailingMoveLengthNow_ += this.GetMoveSpeed();
				if (ScriptObjectBase.apdat_.player_.sailingMoveLengthMax_ < ScriptObjectBase.apdat_.player_.sailingMoveLengthNow_)
				{
					ScriptObjectBase.apdat_.player_.sailingMoveLengthNow_ = ScriptObjectBase.apdat_.player_.sailingMoveLengthMax_;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts a route into straight or stepped moves and returns the last waypoint in the
		/// shared buffer. With no waypoints, the buffer keeps its previous contents.
		/// </summary>
		public int[] MoveStart(int x, int y, int rapid, int offset)
		{
			ext.util.CacheArray<int[]> cacheArray = game.map.MapBase.MoveStart(this.GetMap(), 1, (int)this.x_, (int)this.y_, x, y, this.dir_, offset, 0, 0);
			int num = (int)this.x_;
			int num2 = (int)this.y_;
			for (int i = 0; i < cacheArray.Size(); i++)
			{
				int[] array = cacheArray.ElementAt(i);
				// Each leg is measured from the previous waypoint. When | |dx/2| - |dy| | <= 4,
				// with integer division, one straight move is queued; otherwise a step move. For
				// example, dx 40 and dy 18 give |20 - 18| = 2, a straight move, while dx 40 and dy
				// 0 give 20, a step move.
				int num3 = array[0] - num;
				int num4 = array[1] - num2;
				int num5 = java.lang.JMath.Abs(java.lang.JMath.Abs(num3 / 2) - java.lang.JMath.Abs(num4));
				if (num5 <= 4)
				{
					this.AddCommandMove(array[0], array[1], rapid);
				}
				else
				{
					this.AddCommandMoveStep(array[0], array[1], rapid);
				}
				num = (this.moveStart_tmp[0] = array[0]);
				num2 = (this.moveStart_tmp[1] = array[1]);
			}
			// For the current ship, the progress meter is reset, and the maximum becomes the sum
			// of straight-line leg lengths from the ship through every waypoint. A single leg to
			// (30,40) from the origin gives 50.
			if (this == ScriptObjectBase.apdat_.player_.currentShip_)
			{
				ScriptObjectBase.apdat_.player_.sailingMoveLengthNow_ = 0f;
				ScriptObjectBase.apdat_.player_.sailingMoveLengthMax_ = 0f;
				for (int j = 0; j < cacheArray.Size(); j++)
				{
					if (j == 0)
					{
						int[] array2 = cacheArray.ElementAt(0);
						int num6 = array2[0] - (int)this.x_;
						int num7 = array2[1] - (int)this.y_;
						ScriptObjectBase.apdat_.player_.sailingMoveLengthMax_ += bririlin.unity.m3d4.util3d.FastMath.Sqrt(num6 * num6 + num7 * num7);
					}
					else
					{
						int[] array3 = cacheArray.ElementAt(j - 1);
						int[] array4 = cacheArray.ElementAt(j);
						int num8 = array4[0] - array3[0];
						int num9 = array4[1] - array3[1];
						ScriptObjectBase.apdat_.player_.sailingMoveLengthMax_ += bririlin.unity.m3d4.util3d.FastMath.Sqrt(num8 * num8 + num9 * num9);
					}
				}
			}
			return this.moveStart_tmp;
		}

		public override float GetMoveSpeed()
		{
			float num = 0.05575f;
			float num2 = 0f;
			if (ScriptObjectBase.apdat_.player_ != null && ScriptObjectBase.apdat_.player_.currentShip_ != null)
			{
				// Without a player or current ship, only the base speed applies. Otherwise each
				// point of speed bonus adds 0.0223, so 3 points give 0.05575 + 0.0669 = 0.12265.
				int num3 = ScriptObjectBase.apdat_.player_.shipAddSpeed_.Get() + ScriptObjectBase.apdat_.player_.GetShipSailorSpeed();
				num2 = 0.0223f * (float)num3;
			}
			return num + num2;
		}

		public void RegistZSort(int ofsX, int ofsY)
		{
			if (this.type_ == 0)
			{
				// Only ships register a draw entry; the sort key is the offset y.
				ScriptObjectBase.apdat_.InsertGameObject(0, 5, 0, (int)this.y_ + ofsY, 23, this.dir_, (int)this.x_ + ofsX, (int)this.y_ + ofsY);
			}
		}

		public void Save(java.io.OutputStream os)
		{
			this.SaveBase(os);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.type_);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.arriveAreaIndex_);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.arriveCityIndex_);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.arrivePirateIndex_);
			bririlin.unity.util.StreamUtil.WriteByte(os, this.arriveNetBattle_);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.arriveAx_);
			bririlin.unity.util.StreamUtil.WriteInt(os, this.arriveAy_);
			if (this.type_ == 0)
			{
				this.ship_.Save(os);
			}
			// The presence byte is inverted: 0 means battle data follows and 1 means none.
			if (this.pirateBattle_ != null)
			{
				bririlin.unity.util.StreamUtil.WriteByte(os, 0);
				this.pirateBattle_.Save(os);
			}
			else
			{
				bririlin.unity.util.StreamUtil.WriteByte(os, 1);
			}
			bririlin.unity.util.StreamUtil.WriteInt(os, this.continueCount_);
		}

		public static WorldVehicle Load(java.io.InputStream var_is)
		{
			WorldVehicle worldVehicle = new WorldVehicle(null);
			worldVehicle.LoadBase(var_is);
			worldVehicle.type_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			worldVehicle.arriveAreaIndex_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			worldVehicle.arriveCityIndex_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			worldVehicle.arrivePirateIndex_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			worldVehicle.arriveNetBattle_ = bririlin.unity.util.StreamUtil.ReadByte(var_is);
			worldVehicle.arriveAx_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			worldVehicle.arriveAy_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			if (worldVehicle.type_ == 0)
			{
				// Ship.Load receives the vehicle, and the parent link is set again after loading.
				worldVehicle.ship_ = Ship.Load(var_is, worldVehicle);
				worldVehicle.ship_.parent_ = worldVehicle;
			}
			worldVehicle.pirateBattle_ = null;
			// The NetBattle is built from GetPirateShip, which reads arrivePirateIndex_, so that
			// field must be loaded before this point.
			if (bririlin.unity.util.StreamUtil.ReadByte(var_is) == 0)
			{
				worldVehicle.pirateBattle_ = new NetBattle(worldVehicle.GetPirateShip());
				worldVehicle.pirateBattle_.Load(var_is);
			}
			worldVehicle.continueCount_ = bririlin.unity.util.StreamUtil.ReadInt(var_is);
			return worldVehicle;
		}

		/// <summary>
		/// Forwards final load handling to the ship, for ship vehicles only, and to any pirate
		/// battle read by Load.
		/// </summary>
		public void LoadFinal()
		{
			if (this.type_ == 0)
			{
				this.ship_.LoadFinal();
			}
			if (this.pirateBattle_ != null)
			{
				this.pirateBattle_.LoadFinal();
			}
		}
	}
}
