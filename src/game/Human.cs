using game.map;
using data;
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;

namespace game
{
	/// <summary>
	/// A person on a map: a crew member (Character or Monster in crew_) walking the wharf, the
	/// deck and the rooms of the ship. It lives on commands like a Merchant; when its queue runs
	/// empty in state 0, Control gives it its next errand: building, harvesting or keeping its
	/// shop, going to bed, or a stroll.
	/// </summary>
	public class Human : ScriptObjectBase
	{
		// Commands; the ids that a Merchant shares keep its numbers.
		public const int SCR_MOVE = 0;
		public const int SCR_MOVE_ROUTE = 2;
		public const int SCR_STATE = 5;
		public const int SCR_WAIT = 7;
		/// <summary>{8, seb, first frame, frame count}: plays a body animation once.</summary>
		public const int SCR_ANIMATION = 8;
		public const int SCR_FUKIDASHI = 9;
		public const int SCR_HIDE = 10;
		/// <summary>{13, ax, ay}: moves to the map in changeMap_ and walks to cell (ax, ay).</summary>
		public const int SCR_CHANGE_MAP_ROUTE = 13;
		/// <summary>{202, time}: works at the visited chip (build or harvest).</summary>
		public const int SCR_VISIT_ACTION = 202;
		/// <summary>{203, time, item id, lv}: analyses an item from a warehouse in an analysis room.</summary>
		public const int SCR_ANALYZE = 203;
		/// <summary>{204, ship level, ax, ay}: takes the loot on the deck that the person went for, then goes
		/// back to cell (ax, ay) of the ship's storey it came from (level -1: stays on the deck).</summary>
		public const int SCR_PICK_UP = 204;
		/// <summary>{207, time}: keeps the shop in its own room; merchants are served meanwhile.</summary>
		public const int SCR_HOME_WORK = 207;
		/// <summary>{600, time}: serves a merchant.</summary>
		public const int SCR_MERCHANT_SHOP = 600;

		public const int STATE_NORMAL = 0;
		/// <summary>Leaving the wharf for a search.</summary>
		public const int STATE_SEARCH_WHARF = 4;
		/// <summary>Away in the search area.</summary>
		public const int STATE_SEARCH = 6;
		/// <summary>Leaving the ship for a search.</summary>
		public const int STATE_SEARCH_SHIP = 7;
		/// <summary>Going to, or standing on, the deck for a deck battle.</summary>
		public const int STATE_DECK_BATTLE = 8;

		/// <summary>Works a crew member may do: {label, work bit (JInteger), name}.</summary>
		public static readonly object[][] CREW_WORK_LIST = new object[][] {
			new object[] { "建築", new JInteger(0), "建築" },
			new object[] { "収穫", new JInteger(1), "収穫" },
			new object[] { "店番", new JInteger(2), "店番" },
			new object[] { "散歩", new JInteger(3), "散歩" },
		};
		public const int WORK_BUILD = 0;
		public const int WORK_HARVEST = 1;
		public const int WORK_SHOP = 2;
		public const int WORK_WALK = 3;

		private static int nextID_;

		public int id_;
		public Crew crew_;
		/// <summary>The map the person stands on; one set after a load stands, not the loaded one.</summary>
		public MapBase map_
		{
			get { return standMap_; }
			set { standMap_ = value; loadMap_ = null; }
		}
		/// <summary>Bedroom: ship level and cell of its parent chip.</summary>
		public int homeLevel_;
		public int homeX_ = -1;
		public int homeY_ = -1;
		/// <summary>Work bits (CREW_WORK_LIST) of this crew member; all on at first.</summary>
		public int crewWorkType_ = 0xf;
		/// <summary>Party number, -1 for none.</summary>
		public int forceID_ = -1;
		/// <summary>1 keeps a monster out of the battle parties.</summary>
		public sbyte isExtForce_;
		public bool isSearchFlag_;
		public Crew searchLeader_;
		/// <summary>Wharf area this carpenter builds, -1 for none.</summary>
		public int wharfBuildAreaID_ = -1;
		/// <summary>In the camera's view this frame.</summary>
		public bool isViewArea_ = true;
		/// <summary>The "new" mark of a crew list entry: every screen sets it to 1.</summary>
		public sbyte newDelete_ = 1;

		private MapBase standMap_;
		private MapBase changeMap_;
		/// <summary>Player.MapIndexOf of the map a loaded person stands on, until it is found or another is set.</summary>
		private int[] loadMap_;
		private ShipInChip workChip_;
		private ShipInChip visitChip_;
		private int[] drawPosTmp_ = new int[2];
		private int[] heightTmp_ = new int[2];

		public Human()
		{
			id_ = nextID_++;
		}

		public Human(Crew crew) : this()
		{
			crew_ = crew;
			crew.human_ = this;
		}

		public void SetMap(MapBase map)
		{
			map_ = map;
		}

		public void SetPosition(int[] pos, int dir)
		{
			SetPosition(pos[0], pos[1], dir);
		}

		public Character GetCharacter()
		{
			return crew_ as Character;
		}

		public bool Visible()
		{
			return hide_ != 0 && map_ != null;
		}

		/// <summary>In the player's battle parties.</summary>
		public bool IsForce()
		{
			return forceID_ != -1;
		}

		public int GetForceID()
		{
			return forceID_;
		}

		public void SetForceID(int id)
		{
			forceID_ = id;
		}

		public bool IsSearchState()
		{
			return state_ == STATE_SEARCH_WHARF || state_ == STATE_SEARCH || state_ == STATE_SEARCH_SHIP;
		}

		public bool IsDeckBattle()
		{
			return state_ == STATE_DECK_BATTLE;
		}

		public bool IsWharfBuilder()
		{
			return wharfBuildAreaID_ != -1;
		}

		/// <summary>What keeps the person busy, for messages; empty when free.</summary>
		public string GetStateString()
		{
			if (IsSearchState() || isSearchFlag_)
			{
				return Language.TranslateText("探索中", true);
			}
			if (IsDeckBattle())
			{
				return Language.TranslateText("戦闘中", true);
			}
			if (IsWharfBuilder())
			{
				return Language.TranslateText("建築中", true);
			}
			return "";
		}

		/// <summary>
		/// Whether the person does work work: with all alone false its own bits, otherwise the
		/// ship's common order while that is in force (allWorkEnable_ 0).
		/// </summary>
		public bool CheckWork(int work, bool all)
		{
			int flag = crewWorkType_;
			if (all && apdat_.player_ != null && apdat_.player_.allWorkEnable_ == 0)
			{
				flag = apdat_.player_.allWorkFlag_;
			}
			return Lib.BitCheck(flag, work);
		}

		public void ChangeWorkFlag(int work)
		{
			crewWorkType_ = Lib.BitCheck(crewWorkType_, work) ? Lib.BitOFF(crewWorkType_, work) : Lib.BitON(crewWorkType_, work);
		}

		/// <summary>Asks whether to call the carpenter back from the wharf site.</summary>
		public bool PushWharfBuilderDialog(global::form.SubForm form)
		{
			string name = "";
			if (Lib.CheckLength(apdat_.wharfAreaList_, wharfBuildAreaID_))
			{
				name = apdat_.wharfAreaList_[wharfBuildAreaID_].GetBlock().name_;
			}
			return form.Push(global::form.SubForm.MakeDialog(crew_.GetName() + Language.TranslateText("は", true) + name + Language.TranslateText("建築中です", true)));
		}

		/// <summary>The bedroom chip of the person on its ship level, or null.</summary>
		public ShipInChip GetHouseChip()
		{
			if (homeX_ < 0 || apdat_.player_ == null)
			{
				return null;
			}
			ShipInChip chip = apdat_.player_.GetShipInChip(homeLevel_, homeX_, homeY_);
			if (chip == null || chip.building_ == null || chip.building_.humanHouseID_ != id_)
			{
				return null;
			}
			return chip;
		}

		/// <summary>The chip the person is visiting to work at, or null.</summary>
		public ShipInChip GetVisitChip()
		{
			if (visitChip_ == null || visitChip_.building_ == null)
			{
				return null;
			}
			return visitChip_;
		}

		/// <summary>The building site the person is building, or null.</summary>
		public ShipInChip GetWorkBuildChip()
		{
			if (workChip_ == null || workChip_.building_ == null || !workChip_.building_.IsBuild())
			{
				return null;
			}
			return workChip_;
		}

		/// <summary>Leaves the visited chip; a building site gets free for another worker.</summary>
		public void ClearVisitQueue()
		{
			if (workChip_ != null && workChip_.building_ != null)
			{
				workChip_.building_.buildWorker_ = 1;
			}
			workChip_ = null;
			visitChip_ = null;
		}

		/// <summary>Stops all errands: commands, visits, balloon and animation.</summary>
		public void Clear()
		{
			ClearScript();
			ClearVisitQueue();
			fukidashiNo_ = -1;
			overwriteSeb_ = -1;
			drawH_ = 0;
			hide_ = 1;
		}

		/// <summary>Drops what the person carries (nothing is carried between maps).</summary>
		public void DisposeItem()
		{
			overwriteSeb_ = -1;
		}

		public override void ChangeState(int state)
		{
			state_ = state;
			frame_ = 0;
			switch (state)
			{
			case STATE_SEARCH_WHARF:
			case STATE_SEARCH_SHIP:
				// Walks off towards the port, then is away in the search area.
				ClearScript();
				ClearVisitQueue();
				if (map_ is WharfMap)
				{
					WharfMap wm = (WharfMap)map_;
					AddCommandMoveRoute(wm.GetCellCenter(wm.portPoint_[0], wm.portPoint_[1]));
				}
				else
				{
					AddCommandWait(20);
				}
				AddCommandHide(0);
				AddCommand(new int[] { SCR_STATE, STATE_SEARCH });
				break;
			}
		}

		/// <summary>Sends the person to its bedroom; with warp it is put there at once.</summary>
		public void GoHome(bool warp)
		{
			ClearScript();
			ClearVisitQueue();
			ShipInChip house = GetHouseChip();
			if (house == null || apdat_.player_.currentShip_ == null)
			{
				return;
			}
			ShipInMap inMap = apdat_.player_.currentShip_.GetShip().inMap_[homeLevel_];
			int[] cen = inMap.GetCellCenter(house.GetAX(), house.GetAY());
			if (warp || map_ != inMap)
			{
				SetMap(inMap);
				SetPosition(cen[0], cen[1], DIR.DOWN);
				return;
			}
			AddCommandMoveRoute(cen);
		}

		public void AddCommandMove(int x, int y, int rapid)
		{
			AddCommand(new int[] { SCR_MOVE, x, y, rapid });
		}

		public void AddCommandMoveRoute(int[] pos)
		{
			AddCommand(new int[] { SCR_MOVE_ROUTE, pos[0], pos[1], 0, 0 });
		}

		public void AddCommandWait(int wait)
		{
			AddCommand(new int[] { SCR_WAIT, wait });
		}

		public void AddCommandState(int state)
		{
			AddCommand(new int[] { SCR_STATE, state });
		}

		/// <summary>hide 0 hides the person, 1 shows it.</summary>
		public void AddCommandHide(int hide)
		{
			AddCommand(new int[] { SCR_HIDE, hide });
		}

		public void AddCommandAnimation(int seb, int frame, int frameNum)
		{
			AddCommand(new int[] { SCR_ANIMATION, seb, frame, frameNum });
		}

		/// <summary>Goes over to map and walks to its cell (ax, ay).</summary>
		public void AddCommandChangeMapRoute(MapBase map, int ax, int ay)
		{
			changeMap_ = map;
			AddCommand(new int[] { SCR_CHANGE_MAP_ROUTE, ax, ay });
		}

		/// <summary>A merchant is at the shop: the shopkeeper serves it before going on.</summary>
		public void InsertCommandMerchantShop()
		{
			script_.InsertElementAt(new int[] { SCR_MERCHANT_SHOP, 40 }, 0);
			SetFukidashi(54, 40);
		}

		public override float GetMoveSpeed()
		{
			return Merchant.BASE_SPEED;
		}

		public override bool Update(int index)
		{
			if (loadMap_ != null)
			{
				map_ = apdat_.player_.GetMap(loadMap_[0], loadMap_[1], loadMap_[2]);
			}
			Script(index);
			dir_ = GetDir(dir_, vx_, vy_, GetMoveSpeed(), map_);
			if (vx_ != 0f || vy_ != 0f)
			{
				frame_ = (frame_ + 1) % int.MaxValue;
			}
			x_ += vx_;
			y_ += vy_;
			vx_ = 0f;
			vy_ = 0f;
			if (fukidashiNo_ != -1 && fukidashiTimeMax_ <= ++fukidashiTime_)
			{
				fukidashiNo_ = -1;
			}
			return crew_ != null;
		}

		/// <summary>Gives a free person (state 0, nothing queued) its next errand.</summary>
		public override void Control(int index)
		{
			if (map_ == null || state_ != STATE_NORMAL || 0 < script_.Size() || crew_ == null)
			{
				return;
			}
			// Enemies on board: a force member goes up to the deck's boarding point to fight there
			// (Player.FormDeckBattleGroups forms its party's group once it stands on the deck).
			WorldVehicle ship = apdat_.player_.currentShip_;
			if (IsForce() && !crew_.IsDead() && 0 < apdat_.player_.battleGroup_[1].Size() && ship != null && ship.GetShip() != null)
			{
				DeckMap deck = ship.GetShip().deck_;
				ChangeState(STATE_DECK_BATTLE);
				AddCommandChangeMapRoute(deck, deck.connectPoint_[1][0], deck.connectPoint_[1][1]);
				return;
			}
			// No enemies on board: a ship member in no party, or a monster, aboard goes to the deck for
			// loot that nobody else is going for, takes it there and comes back.
			if ((crew_ is Monster || !IsForce()) && !crew_.IsDead() && (map_ is ShipInMap || map_ is DeckMap)
				&& apdat_.player_.battleGroup_[1].Size() == 0 && ship != null && ship.GetShip() != null)
			{
				for (int i = 0; i < apdat_.player_.dropItems_.Size(); i++)
				{
					DeckFighter item = (DeckFighter)apdat_.player_.dropItems_.ElementAt(i);
					if (item.itemCatchHumanID_ == -1 || item.itemCatchHumanID_ == id_)
					{
						DeckMap deck = ship.GetShip().deck_;
						int[] cell = deck.GetCellLocation(item.x_, item.y_);
						item.itemCatchHumanID_ = id_;
						AddCommandChangeMapRoute(deck, cell[0], cell[1]);
						int[] at = map_.GetCellLocation(x_, y_);
						AddCommand(new int[] { SCR_PICK_UP, (map_ is ShipInMap) ? ((ShipInMap)map_).level_ : -1, at[0], at[1] });
						return;
					}
				}
			}
			if (map_ is ShipInMap)
			{
				ShipInMap inMap = (ShipInMap)map_;
				ShipInChip chip = null;
				if (CheckWork(WORK_BUILD, true) && crew_ is Character && ((Character)crew_).IsCarpenter())
				{
					chip = FindChip(inMap, true);
					if (chip != null)
					{
						workChip_ = chip;
						chip.building_.buildWorker_ = 0;
					}
				}
				if (chip == null && CheckWork(WORK_HARVEST, true))
				{
					chip = FindChip(inMap, false);
				}
				int[] work = { SCR_VISIT_ACTION, 200 };
				// A ship member (in no party) takes an item out of a warehouse and analyses it in an
				// analysis room of its storey.
				int[] item;
				if (chip == null && crew_ is Character && !IsForce() && inMap.analyzeChips_ != null && 0 < inMap.analyzeChips_.Size()
					&& (item = apdat_.player_.TakeAnalyzeItem()) != null)
				{
					chip = (ShipInChip)inMap.analyzeChips_.ElementAt(0);
					work = new int[] { SCR_ANALYZE, 600, item[0], item[1] };
				}
				if (chip != null)
				{
					visitChip_ = chip;
					AddCommandMoveRoute(inMap.GetCellCenter(chip.GetAX(), chip.GetAY()));
					AddCommand(work);
					return;
				}
				ShipInChip house = GetHouseChip();
				if (house != null && homeLevel_ == inMap.level_)
				{
					AddCommandMoveRoute(inMap.GetCellCenter(house.GetAX(), house.GetAY()));
					if (CheckWork(WORK_SHOP, true) && house.GetModel().IsShop())
					{
						AddCommand(new int[] { SCR_HOME_WORK, 400 });
						return;
					}
				}
			}
			if (CheckWork(WORK_WALK, true) || !(map_ is ShipInMap))
			{
				ChipBase[][] chips = map_.GetMapChips();
				int ay = Lib.Random(chips.Length);
				int ax = Lib.Random(chips[ay].Length);
				if (!chips[ay][ax].IsNullModel())
				{
					AddCommandMoveRoute(map_.GetCellCenter(ax, ay));
				}
			}
			AddCommandWait(40 + Lib.Random(80));
		}

		/// <summary>A chip of the map to work at: a site without a worker, or a harvest that is not full.</summary>
		private ShipInChip FindChip(ShipInMap map, bool build)
		{
			for (int y = 0; y < map.mapchips_.Length; y++)
			{
				for (int x = 0; x < map.mapchips_[y].Length; x++)
				{
					ShipInChip chip = map.mapchips_[y][x];
					if (!chip.IsBuildParentChip())
					{
						continue;
					}
					ShipInBuild b = chip.building_;
					if (build ? (b.IsBuild() && b.buildWorker_ == 1)
						: (!b.IsBuild() && b.GetModel().IsHarvestChip() && !b.IsHarvestMax()))
					{
						return chip;
					}
				}
			}
			return null;
		}

		internal override bool Script(int thisIndex)
		{
			while (0 < script_.Size())
			{
				int[] a = StartScript();
				try
				{
					switch (a[0])
					{
					case SCR_MOVE:
						if (MoveBase(a[1], a[2], (a[3] <= 0) ? GetMoveSpeed() : GetMoveSpeed() * a[3] / 100f))
						{
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					case SCR_MOVE_ROUTE:
					{
						script_.RemoveElementAt(0);
						CacheArray<int[]> route = MapBase.MoveStart(map_, 0, (int)x_, (int)y_, a[1], a[2], dir_, a[4], 0, 0);
						for (int i = route.Size() - 1; 0 <= i; i--)
						{
							int[] p = route.ElementAt(i);
							script_.InsertElementAt(new int[] { SCR_MOVE, p[0], p[1], a[3] }, 0);
						}
						continue;
					}
					case SCR_STATE:
						script_.RemoveElementAt(0);
						state_ = a[1];
						continue;
					case SCR_WAIT:
					case SCR_MERCHANT_SHOP:
						if (--a[1] < 0)
						{
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					case SCR_ANIMATION:
						overwriteSeb_ = a[1];
						frame_ = a[2];
						if (a[3] <= ++a[2])
						{
							overwriteSeb_ = -1;
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					case SCR_FUKIDASHI:
						SetFukidashi(a[1], a[2]);
						script_.RemoveElementAt(0);
						continue;
					case SCR_HIDE:
						hide_ = (sbyte)a[1];
						script_.RemoveElementAt(0);
						continue;
					case SCR_CHANGE_MAP_ROUTE:
					{
						script_.RemoveElementAt(0);
						if (changeMap_ != null && changeMap_ != map_)
						{
							// Enters the other map at its door (a deck) or its arrival cell.
							int[] pos = changeMap_.GetCellCenter(a[1], a[2]);
							if (changeMap_ is DeckMap && 0 < ((DeckMap)changeMap_).doorChips_.Size())
							{
								DeckChip door = (DeckChip)((DeckMap)changeMap_).doorChips_.ElementAt(0);
								pos = changeMap_.GetCellCenter(door.GetAX(), door.GetAY());
							}
							SetMap(changeMap_);
							SetPosition(pos[0], pos[1], dir_);
						}
						changeMap_ = null;
						script_.InsertElementAt(new int[] { SCR_MOVE_ROUTE, map_.GetCellCenter(a[1], a[2])[0], map_.GetCellCenter(a[1], a[2])[1], 0, 0 }, 0);
						continue;
					}
					case SCR_VISIT_ACTION:
						if (!Work() || --a[1] < 0)
						{
							ClearVisitQueue();
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					case SCR_ANALYZE:
						// The analysis speed bought with medals (GetAnalysisUp) shortens it.
						a[1] -= 1 + apdat_.player_.GetAnalysisUp();
						if (a[1] < 0)
						{
							apdat_.player_.AddAnalyzeTelop((Character)crew_, a[2], a[3]);
							ClearVisitQueue();
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					case SCR_PICK_UP:
						PickUp();
						script_.RemoveElementAt(0);
						if (0 <= a[1])
						{
							AddCommandChangeMapRoute(apdat_.player_.currentShip_.GetShip().inMap_[a[1]], a[2], a[3]);
						}
						continue;
					case SCR_HOME_WORK:
						if (--a[1] < 0 || GetHouseChip() == null)
						{
							script_.RemoveElementAt(0);
							continue;
						}
						return true;
					default:
						script_.RemoveElementAt(0);
						continue;
					}
				}
				catch (System.Exception e)
				{
					ShowScriptException();
					throw e;
				}
				finally
				{
					EndScript();
				}
			}
			return true;
		}

		/// <summary>
		/// Takes the loot that the person went for: an analysis item goes into a warehouse, a mini
		/// item gives its drop (money, 補給品 or an item, as a quest's), a captive goes into an empty
		/// prison. Loot with no room for it stays where it lies.
		/// </summary>
		private void PickUp()
		{
			Player player = apdat_.player_;
			for (int i = player.dropItems_.Size() - 1; 0 <= i; i--)
			{
				DeckFighter item = (DeckFighter)player.dropItems_.ElementAt(i);
				if (item.itemCatchHumanID_ != id_)
				{
					continue;
				}
				item.itemCatchHumanID_ = -1;
				bool taken = true;
				if (item.itemType_ == DeckFighter.ITEM_TYPE_ANALYZE)
				{
					taken = player.AddAnalyzeItem(item.itemID_, item.itemLv_, 1);
				}
				else if (item.itemType_ == DeckFighter.ITEM_TYPE_DROP)
				{
					int[] drop = apdat_.dropItemList_[item.itemLv_].Get(item.itemID_);
					if (drop[0] == DropItem.SCR_MONEY)
					{
						player.AddMoney(2, drop[2]);
					}
					else if (drop[0] == DropItem.SCR_RESOURCES)
					{
						player.AddResearchPoint(0, Player.POINT_RESOURCES, drop[2]);
					}
					else if (drop[0] == DropItem.SCR_ITEM)
					{
						apdat_.itemList_[drop[1]].Add(drop[2]);
					}
				}
				else if (item.itemType_ == DeckFighter.ITEM_TYPE_CAPTURE)
				{
					taken = player.AddPrisonCrew(item.itemCapture_);
				}
				if (taken)
				{
					player.dropItems_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>
		/// One frame of work at the visited chip: a site grows by the worker's power and is
		/// finished at its full build time; a harvest grows the same way. False when done.
		/// </summary>
		private bool Work()
		{
			ShipInChip chip = GetVisitChip();
			if (chip == null)
			{
				return false;
			}
			ShipInBuild b = chip.building_;
			int pow = 1 + crew_.GetWorkPowMax() / 20;
			overwriteSeb_ = (crew_.type_ == Crew.TYPE_HUMAN) ? 27 : -1;
			if (b.IsBuild())
			{
				b.buildTime_ += pow;
				if (b.GetBuildTimeMax() <= b.buildTime_)
				{
					b.build_ = 1;
					b.buildWorker_ = 1;
					overwriteSeb_ = -1;
					ShipInMap inMap = b.GetMap();
					if (inMap != null)
					{
						inMap.UpdataMapInfo();
					}
					return false;
				}
				return true;
			}
			if (b.IsHarvestMax())
			{
				overwriteSeb_ = -1;
				return false;
			}
			b.AddHarvest(pow);
			return true;
		}

		/// <summary>Where the person is drawn, in the pixels of the screen's map (deck and wharf shifted by their ship).</summary>
		public int[] GetDrawPos()
		{
			drawPosTmp_[0] = drawX_;
			drawPosTmp_[1] = drawY_;
			if (map_ is DeckMap)
			{
				drawPosTmp_[0] += (int)((DeckMap)map_).parentShip_.GetX();
				drawPosTmp_[1] += (int)((DeckMap)map_).parentShip_.GetY();
			}
			else if (map_ is WharfMap)
			{
				drawPosTmp_[0] += (int)((WharfMap)map_).parent_.x_;
				drawPosTmp_[1] += (int)((WharfMap)map_).parent_.y_;
			}
			return drawPosTmp_;
		}

		public ChipBase GetUnderChip()
		{
			int[] loc = map_.GetCellLocation(x_, y_);
			return map_.GetAryBaseChip(loc[0], loc[1]);
		}

		/// <summary>{height above the map, extra sort depth} of where the person stands.</summary>
		public int[] GetHeight()
		{
			int h = drawH_ / 4096;
			ChipBase chip = (map_ == null) ? null : GetUnderChip();
			if (chip != null)
			{
				h += chip.GetHeight();
			}
			if (map_ is DeckMap)
			{
				h -= ((DeckMap)map_).waveHeight_;
			}
			heightTmp_[0] = h;
			heightTmp_[1] = 0;
			return heightTmp_;
		}

		/// <summary>Queues the person for the z-sorted draw (GOBJTYPE_CREW, drawn by Draw).</summary>
		public void RegistZSort(MapBase map, int index, int ofX, int ofY)
		{
			if (!Visible() || map_ != map)
			{
				return;
			}
			int[] pos = GetDrawPos();
			int[] h = GetHeight();
			int depth = map_.GetDepth(pos[0], pos[1]) + h[0] + h[1];
			apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_CREW, depth, pos[0] + ofX, pos[1] + ofY - h[0], this);
		}

		/// <summary>The body at (x, y): a crew member by its direction (or an animation), a monster walking.</summary>
		public void Draw(Graphics g, int x, int y)
		{
			if (crew_ == null)
			{
				return;
			}
			int seb;
			ResourceManager res;
			if (crew_.type_ == Crew.TYPE_MONSTER)
			{
				res = apdat_.resEnemy_;
				seb = crew_.GetMotionToSeb(Crew.MOTION_WALK);
			}
			else
			{
				res = apdat_.resBody_;
				seb = (overwriteSeb_ != -1) ? overwriteSeb_ : dir_;
			}
			int max = res.seb[seb].GetMaxFrame();
			crew_.Draw(g, x, y, 0, seb, (max <= 0) ? 0 : (frame_ / 4) % max);
		}

		/// <summary>The balloon over the person.</summary>
		public void DrawOpt(Graphics g, int ofX, int ofY)
		{
			DrawOpt(g, ofX, ofY, false);
		}

		/// <summary>With force the balloon shows even while the person is hidden.</summary>
		public void DrawOpt(Graphics g, int ofX, int ofY, bool force)
		{
			if (!force && !Visible())
			{
				return;
			}
			int[] pos = GetDrawPos();
			int x = pos[0] + ofX;
			int y = pos[1] + ofY - GetHeight()[0];
			if (fukidashiNo_ != -1)
			{
				data.Balloon.DrawFukidashi(g, fukidashiNo_, x, y - 28 + 10 + fukidashiTime_ / 4 % 8 % 4);
			}
		}

		/// <summary>
		/// The crew (kind byte, 1 = Monster, then Crew.Save), the person's state and commands,
		/// its map (Player.MapIndexOf), id, home, works and party flags. Load reads the same.
		/// </summary>
		public void Save(java.io.OutputStream os)
		{
			StreamUtil.WriteByte(os, (crew_ is Monster) ? (sbyte)1 : (sbyte)0);
			crew_.Save(os);
			SaveBase(os);
			// A person loaded, and neither updated nor placed since, keeps the map it was loaded on.
			int[] map = loadMap_ ?? apdat_.player_.MapIndexOf(map_);
			for (int i = 0; i < 3; i++)
			{
				StreamUtil.WriteInt(os, map[i]);
			}
			StreamUtil.WriteInt(os, id_);
			StreamUtil.WriteInt(os, homeLevel_);
			StreamUtil.WriteInt(os, homeX_);
			StreamUtil.WriteInt(os, homeY_);
			StreamUtil.WriteInt(os, crewWorkType_);
			StreamUtil.WriteInt(os, forceID_);
			StreamUtil.WriteByte(os, isExtForce_);
			StreamUtil.WriteInt(os, wharfBuildAreaID_);
		}

		/// <summary>The map is found on the first Update, once the player's ships are loaded, unless one is set before.</summary>
		public void Load(java.io.InputStream var_in)
		{
			Crew crew = (StreamUtil.ReadByte(var_in) == 1) ? (Crew)new Monster() : new Character();
			crew.Load(var_in, this);
			crew_ = crew;
			LoadBase(var_in);
			loadMap_ = new int[3];
			for (int i = 0; i < 3; i++)
			{
				loadMap_[i] = StreamUtil.ReadInt(var_in);
			}
			id_ = StreamUtil.ReadInt(var_in);
			if (nextID_ <= id_)
			{
				nextID_ = id_ + 1;
			}
			homeLevel_ = StreamUtil.ReadInt(var_in);
			homeX_ = StreamUtil.ReadInt(var_in);
			homeY_ = StreamUtil.ReadInt(var_in);
			crewWorkType_ = StreamUtil.ReadInt(var_in);
			forceID_ = StreamUtil.ReadInt(var_in);
			isExtForce_ = StreamUtil.ReadByte(var_in);
			wharfBuildAreaID_ = StreamUtil.ReadInt(var_in);
		}
	}
}
