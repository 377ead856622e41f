using java.util;
using ext.util;
using bririlin.unity.util;
using game.map;
using bririlin.unity.ui;

namespace game
{
	/// <summary>
	/// The player's money, points, stamina, event flags, parties, maps and deck battles.
	/// </summary>
	public partial class Player
	{
		public const int RP_IDX_MEDAL = POINT_MEDAL;
		public const int MN_VALUABLE = MONEY_TYPE_OTHER;
		public const int PRICE_FARM_SIZE_UP = FARM_MAX_SIZE_UP_COST;
		public const int BATTLE = CREW_STATE_BATTLE;
		/// <summary>Seconds for one stamina ring to come back.</summary>
		public const int STAMINA_RECOVERY_TIME = 180;

		// Kinds of MapIndexOf: a map of a ship (deck 0, rooms 1…), the wharf, the land.
		public const int MAP_INDEX_SHIP = 0;
		public const int MAP_INDEX_WHARF = 1;
		public const int MAP_INDEX_LAND = 2;

		//------------------------ money and points ------------------------

		public long GetMoney()
		{
			return money_.Get();
		}

		/// <summary>Adds value (or takes it, when negative) and books it under type in moneyTable_ [type][in 0/out 1][0].</summary>
		public void AddMoney(int type, long value)
		{
			money_.Add(value);
			if (moneyTable_ != null && Lib.CheckLength(moneyTable_, type))
			{
				moneyTable_[type][(value < 0) ? 1 : 0][0] += System.Math.Abs(value);
			}
		}

		/// <summary>Resources (POINT_RESOURCES) or medals (POINT_MEDAL, kept in the coin ledger).</summary>
		public int GetResearchPoint(int type)
		{
			if (type == POINT_MEDAL)
			{
				return apdat_.GetMedal();
			}
			return researchPoint_[type].Get();
		}

		public int GetResearchPointMax(int type)
		{
			if (type == POINT_MEDAL)
			{
				return 9999;
			}
			return POINT_MAX_RESOURCES + resourcesAdd_.Get();
		}

		/// <summary>
		/// Adds value to point type from source (RESEARCH_ADD_*). Medals go to the coin ledger,
		/// whose log types (MyCoin.LOGTYPE_*) are the sources shifted by one.
		/// </summary>
		public void AddResearchPoint(int source, int type, int value)
		{
			if (type == POINT_MEDAL)
			{
				apdat_.AddMedal(value, source + 1);
				return;
			}
			int v = researchPoint_[type].Get() + value;
			researchPoint_[type].Set(System.Math.Max(0, System.Math.Min(GetResearchPointMax(type), v)));
		}

		public void AddMedal(int source, int value)
		{
			AddResearchPoint(source, POINT_MEDAL, value);
		}

		//------------------------ event flags and modes ------------------------

		/// <summary>A flag is on when its byte is 0.</summary>
		public bool CheckEventFlag(int flag)
		{
			return eventFlag_[flag].Get() == 0;
		}

		public void EventFlagOn(int flag)
		{
			eventFlag_[flag].Set(0);
		}

		public void EventFlagOff(int flag)
		{
			eventFlag_[flag].Set(1);
		}

		public bool IsHardMode()
		{
			return CheckEventFlag(FLAG_HARD_MODE);
		}

		public bool IsNightmareMode()
		{
			return CheckEventFlag(FLAG_NIGHTMARE_MODE);
		}

		/// <summary>Factor on the enemies' levels: 1 normal, 2 hard, 3 nightmare.</summary>
		public int GetEnemyLvRatio()
		{
			if (IsNightmareMode())
			{
				return 3;
			}
			return IsHardMode() ? 2 : 1;
		}

		/// <summary>Extra enemies a nightmare battle at level lv brings (0 outside nightmare).</summary>
		public int GetNightmareCount(int lv)
		{
			return IsNightmareMode() ? 1 + lv / 50 : 0;
		}

		//------------------------ stamina (rings) ------------------------

		public int GetStamina()
		{
			return (int)stamina_[STAMINA_NOW].Get();
		}

		/// <summary>Spends value rings; a negative value gives them back.</summary>
		public void UseStamina(int value)
		{
			stamina_[STAMINA_NOW].Add(-value);
			if (stamina_[STAMINA_NOW].Get() < 0)
			{
				stamina_[STAMINA_NOW].Set(0);
			}
		}

		public int GetStaminaRank()
		{
			return (int)stamina_[STAMINA_RANK].Get();
		}

		/// <summary>Rings at most: 10, one more every second rank, and the extra rings bought.</summary>
		public int GetStaminaMax()
		{
			return 10 + (GetStaminaRank() - 1) / 2 + (int)stamina_[STAMINA_EX_ADD].Get();
		}

		/// <summary>Stamina experience in total that rank needs: 10 more for each rank.</summary>
		public int GetStaminaLvExp(int rank)
		{
			return 5 * (rank - 1) * rank;
		}

		public int GetStaminaRecoveryTime()
		{
			return STAMINA_RECOVERY_TIME;
		}

		/// <summary>Adds experience; each rank reached queues the rank-up screen (SubForm 59), which
		/// refills the rings. Net battle opens at NetBattleManager.NET_BATTLE_OPEN_RANK.</summary>
		public void AddStaminaExp(int exp)
		{
			stamina_[STAMINA_EXP].Add(exp);
			while (GetStaminaRank() < STAMINA_LV_MAX && GetStaminaLvExp(GetStaminaRank() + 1) <= stamina_[STAMINA_EXP].Get())
			{
				stamina_[STAMINA_RANK].Add(1);
				AddEvent(form.SubForm.TYPE_RANK_UP);
			}
			if (NetBattleManager.NET_BATTLE_OPEN_RANK <= GetStaminaRank() && !CheckEventFlag(FLAG_NET_BATTLE))
			{
				EventFlagOn(FLAG_NET_BATTLE);
				netManager_.DecideNetShipPos();
			}
		}

		public void AddStaminaExAdd(int add)
		{
			stamina_[STAMINA_EX_ADD].Add(add);
		}

		//------------------------ maps ------------------------

		public data.Land GetCountry()
		{
			return apdat_.landList_[countryIndex_];
		}

		public LandMap GetLandMap()
		{
			return landMap_;
		}

		public void ChangeCountry(int index)
		{
			countryIndex_ = index;
			landMap_ = GetCountry().GetLandMap();
			UpdataMapInfo();
		}

		/// <summary>
		/// The map on screen for shipStorey_: the land, the deck (the wharf before there is a
		/// ship), or a floor of rooms.
		/// </summary>
		public MapBase GetCurrentMap()
		{
			if (shipStorey_ == STOREY_LAND_MAP && landMap_ != null)
			{
				return landMap_;
			}
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return (wharf_ == null) ? (MapBase)landMap_ : wharf_.wharfMap_;
			}
			Ship ship = currentShip_.GetShip();
			if (shipStorey_ == STOREY_IN_UP_MAP || shipStorey_ == STOREY_IN_DOWN_MAP)
			{
				MapBase map = ship.GetMap(shipStorey_ - STOREY_DECK_MAP);
				if (map != null)
				{
					return map;
				}
			}
			return ship.deck_;
		}

		public void SetShipStorey(int storey)
		{
			shipStorey_ = storey;
			MapBase map = GetCurrentMap();
			if (map != null)
			{
				map.UpdataMapInfo();
			}
		}

		/// <summary>One storey up (towards the land) or down (towards the lower rooms), within what there is.</summary>
		public void ChangeShipStorey(bool up)
		{
			int max = (currentShip_ == null || currentShip_.GetShip() == null) ? STOREY_DECK_MAP : STOREY_DECK_MAP + currentShip_.GetShip().inMap_.Length;
			int storey = shipStorey_ + (up ? -1 : 1);
			if (STOREY_LAND_MAP <= storey && storey <= max)
			{
				SetShipStorey(storey);
			}
		}

		/// <summary>Recomputes the land, the wharf (and its shops' levels) and every map of the player's ship.</summary>
		public void UpdataMapInfo()
		{
			if (landMap_ != null)
			{
				landMap_.UpdataMapInfo();
			}
			if (wharf_ != null && wharf_.wharfMap_ != null)
			{
				wharf_.wharfMap_.UpdataMapInfo();
				UpdateWharfShopLv();
			}
			if (currentShip_ != null && currentShip_.GetShip() != null)
			{
				currentShip_.GetShip().UpdataMapInfo();
			}
		}

		/// <summary>
		/// {kind (MAP_INDEX_*), index in ships_, Ship.IndexOf} of map, for saving a reference to
		/// it; a shared buffer, all -1 for an unknown map.
		/// </summary>
		public int[] MapIndexOf(MapBase map)
		{
			mapIndexOf_tmp[0] = mapIndexOf_tmp[1] = mapIndexOf_tmp[2] = -1;
			if (map is LandMap)
			{
				mapIndexOf_tmp[0] = MAP_INDEX_LAND;
			}
			else if (map is WharfMap)
			{
				mapIndexOf_tmp[0] = MAP_INDEX_WHARF;
			}
			for (int i = 0; i < ships_.Size() && mapIndexOf_tmp[0] == -1; i++)
			{
				Ship ship = ((WorldVehicle)ships_.ElementAt(i)).GetShip();
				int index = (ship == null) ? -1 : ship.IndexOf(map);
				if (index != -1)
				{
					mapIndexOf_tmp[0] = MAP_INDEX_SHIP;
					mapIndexOf_tmp[1] = i;
					mapIndexOf_tmp[2] = index;
				}
			}
			return mapIndexOf_tmp;
		}

		/// <summary>The map MapIndexOf named, or null.</summary>
		public MapBase GetMap(int kind, int ship, int index)
		{
			if (kind == MAP_INDEX_LAND)
			{
				return landMap_;
			}
			if (kind == MAP_INDEX_WHARF)
			{
				return (wharf_ == null) ? null : wharf_.wharfMap_;
			}
			if (kind == MAP_INDEX_SHIP && Lib.CheckLength(ships_, ship))
			{
				Ship s = ((WorldVehicle)ships_.ElementAt(ship)).GetShip();
				return (s == null) ? null : s.GetMap(index);
			}
			return null;
		}

		/// <summary>The room chip at (ax, ay) on floor level of the player's ship, or null.</summary>
		public ShipInChip GetShipInChip(int level, int ax, int ay)
		{
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return null;
			}
			ShipInMap[] inMap = currentShip_.GetShip().inMap_;
			if (!Lib.CheckLength(inMap, level))
			{
				return null;
			}
			return inMap[level].GetAryChip(ax, ay);
		}

		/// <summary>The deck chip of any ship under the point (x, y), or null.</summary>
		public DeckChip GetDeckChip(float x, float y)
		{
			Ship ship = GetDeckParentShip((int)x, (int)y);
			return (ship == null) ? null : ship.deck_.GetChip((int)x, (int)y);
		}

		/// <summary>The ship whose deck has a chip under the point (x, y), or null.</summary>
		public Ship GetDeckParentShip(int x, int y)
		{
			for (int i = 0; i < ships_.Size(); i++)
			{
				Ship ship = ((WorldVehicle)ships_.ElementAt(i)).GetShip();
				if (ship == null || ship.deck_ == null)
				{
					continue;
				}
				DeckChip chip = ship.deck_.GetChip(x, y);
				if (chip != null && chip.GetModel() != null)
				{
					return ship;
				}
			}
			return null;
		}

		public void SetCursor(int x, int y)
		{
			cursorX_ = x;
			cursorY_ = y;
		}

		/// <summary>The cursor {x, y}, in a shared buffer.</summary>
		public int[] GetCursor()
		{
			corsorTmp_[0] = cursorX_;
			corsorTmp_[1] = cursorY_;
			return corsorTmp_;
		}

		//------------------------ crew and parties ------------------------

		/// <summary>Crew members (characters) on board.</summary>
		public int GetCrewNum()
		{
			int num = 0;
			for (int i = 0; i < apdat_.humans_[0].Size(); i++)
			{
				if (((Human)apdat_.humans_[0].ElementAt(i)).crew_ is Character)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>Crew the ship can hold at its extension level (ShipData.maxCrew_); 5 before there is a ship.</summary>
		public int GetCrewMax()
		{
			if (currentShip_ == null || !Lib.CheckLength(currentShip_.GetShip().GetModel().maxCrew_, shipExtensionNum_.Get()))
			{
				return 5;
			}
			return (int)currentShip_.GetShip().GetModel().maxCrew_[shipExtensionNum_.Get()];
		}

		public bool IsCrewAddCheck()
		{
			return GetCrewNum() < GetCrewMax();
		}

		/// <summary>Parties the ship has room for at its extension level (ShipData.maxForceNum_); 1 before there is a ship.</summary>
		public int GetForceMax()
		{
			if (currentShip_ == null || !Lib.CheckLength(currentShip_.GetShip().GetModel().maxForceNum_, shipExtensionNum_.Get()))
			{
				return 1;
			}
			return System.Math.Max(1, (int)currentShip_.GetShip().GetModel().maxForceNum_[shipExtensionNum_.Get()]);
		}

		/// <summary>The parties (Vectors of Human), GetForceMax of them; each member's forceID_ is its party.</summary>
		public Vector GetForce()
		{
			if (force_ == null)
			{
				force_ = new Vector();
			}
			while (force_.Size() < GetForceMax())
			{
				force_.AddElement(new Vector());
			}
			for (int i = 0; i < force_.Size(); i++)
			{
				Vector party = (Vector)force_.ElementAt(i);
				for (int j = 0; j < party.Size(); j++)
				{
					((Human)party.ElementAt(j)).forceID_ = i;
				}
			}
			return force_;
		}

		public void AddForce(int index, Human human)
		{
			RemoveForce(human);
			Vector force = GetForce();
			while (force.Size() <= index)
			{
				force.AddElement(new Vector());
			}
			((Vector)force.ElementAt(index)).AddElement(human);
			human.forceID_ = index;
		}

		public void RemoveForce(Human human)
		{
			Vector force = GetForce();
			for (int i = 0; i < force.Size(); i++)
			{
				((Vector)force.ElementAt(i)).RemoveElement(human);
			}
			human.forceID_ = -1;
		}

		/// <summary>Parties with members.</summary>
		public int GetEffectiveForceNum()
		{
			int num = 0;
			Vector force = GetForce();
			for (int i = 0; i < force.Size(); i++)
			{
				if (0 < ((Vector)force.ElementAt(i)).Size())
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>People in no party: crew members (character) or monsters.</summary>
		public int GetUnbelongedMember(bool character)
		{
			GetForce();
			int num = 0;
			for (int i = 0; i < apdat_.humans_[0].Size(); i++)
			{
				Human h = (Human)apdat_.humans_[0].ElementAt(i);
				if (h.forceID_ == -1 && (h.crew_ is Character) == character)
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>What party index is doing: 0 free, 1 away on a search, 2 in a deck battle.</summary>
		public int GetForceState(int index)
		{
			if (searchState_ != SEARCH_STATE_NONE)
			{
				for (int i = 0; i < searchForceIndex_.Size(); i++)
				{
					if (searchForceIndex_.ElementAt(i)[0] == index)
					{
						return 1;
					}
				}
			}
			for (int i = 0; i < battleGroup_[0].Size(); i++)
			{
				if (((BattleGroup)battleGroup_[0].ElementAt(i)).playerForceID_ == index)
				{
					return 2;
				}
			}
			return 0;
		}

		/// <summary>Why party index cannot be changed now, or null.</summary>
		public string GetForceStateStr(int index)
		{
			switch (GetForceState(index))
			{
			case 1:
				return Language.TranslateText("探索中のチームは変更できません", true);
			case 2:
				return Language.TranslateText("戦闘中のチームは変更できません", true);
			}
			return null;
		}

		/// <summary>Why the monsters' battle entry cannot be changed now, or null.</summary>
		public string GetMonsterStateStr()
		{
			if (IsEventBattle())
			{
				return Language.TranslateText("戦闘中は変更できません", true);
			}
			if (searchState_ != SEARCH_STATE_NONE)
			{
				return Language.TranslateText("探索中は変更できません", true);
			}
			return null;
		}

		/// <summary>A survey, a pirate battle or a boarding battle is going on.</summary>
		public bool IsEventBattle()
		{
			return IsSurvey() || 0 < battleGroup_[1].Size();
		}

		/// <summary>
		/// Gives the person a free finished bedroom (a monster a monster room) if it has none;
		/// with newRoom it chooses again. A crew member takes the room of its job's model first.
		/// </summary>
		public void SetMyRoom(Human human, bool newRoom)
		{
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return;
			}
			if (!newRoom && human.GetHouseChip() != null)
			{
				return;
			}
			ShipInChip old = human.GetHouseChip();
			if (old != null)
			{
				old.building_.humanHouseID_ = -1;
			}
			data.ShipInChipModel wish = (human.crew_ is Character) ? ((Character)human.crew_).GetBedRoomModel() : null;
			ShipInMap[] inMap = currentShip_.GetShip().inMap_;
			for (int pass = (wish == null) ? 1 : 0; pass < 2; pass++)
			{
				for (int level = 0; level < inMap.Length; level++)
				{
					Vector rooms = (human.crew_ is Monster) ? inMap[level].monsterBedRoomChips_ : inMap[level].bedRoomChips_;
					for (int i = 0; rooms != null && i < rooms.Size(); i++)
					{
						ShipInChip chip = (ShipInChip)rooms.ElementAt(i);
						if (chip.building_.IsBuild() || chip.building_.humanHouseID_ != -1 || (pass == 0 && chip.GetModel() != wish))
						{
							continue;
						}
						chip.building_.humanHouseID_ = human.id_;
						human.homeLevel_ = level;
						human.homeX_ = chip.GetAX();
						human.homeY_ = chip.GetAY();
						return;
					}
				}
			}
		}

		public void SetMyRoom(Human human)
		{
			SetMyRoom(human, false);
		}

		//------------------------ warehouse and prison ------------------------

		/// <summary>Every building of the player's ship that passes check.</summary>
		private Vector GetBuildings(System.Func<ShipInBuild, bool> check)
		{
			Vector result = new Vector();
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return result;
			}
			ShipInMap[] inMap = currentShip_.GetShip().inMap_;
			for (int level = 0; level < inMap.Length; level++)
			{
				ShipInChip[][] chips = inMap[level].mapchips_;
				for (int y = 0; y < chips.Length; y++)
				{
					for (int x = 0; x < chips[y].Length; x++)
					{
						if (chips[y][x].IsBuildParentChip() && !chips[y][x].building_.IsBuild() && check(chips[y][x].building_))
						{
							result.AddElement(chips[y][x].building_);
						}
					}
				}
			}
			return result;
		}

		/// <summary>Entries of kind type (ShipInBuild.WAREHOUSE_ITEM_TYPE_*) in all warehouses.</summary>
		private int GetWarehouseNum(int type)
		{
			int num = 0;
			Vector list = GetBuildings(b => b.IsWarehouseModel());
			for (int i = 0; i < list.Size(); i++)
			{
				Vector<object[]> items = ((ShipInBuild)list.ElementAt(i)).GetWarehouseItem();
				for (int j = 0; j < items.Size(); j++)
				{
					if (((java.lang.JInteger)items.ElementAt(j)[0]).IntValue() == type)
					{
						num++;
					}
				}
			}
			return num;
		}

		public int GetWarehouseItemNum()
		{
			return GetWarehouseNum(ShipInBuild.WAREHOUSE_ITEM_TYPE_ANALYZE);
		}

		public int GetWarehouseEggNum()
		{
			return GetWarehouseNum(ShipInBuild.WAREHOUSE_ITEM_TYPE_EGG);
		}

		/// <summary>Puts the egg in a warehouse with room; false when every one is full.</summary>
		public bool AddWarehouseEgg(Egg egg)
		{
			Vector list = GetBuildings(b => b.IsWarehouseModel() && b.IsWarehouseEmpty());
			if (list.Size() == 0)
			{
				return false;
			}
			((ShipInBuild)list.ElementAt(0)).AddWarehouseEgg(egg);
			return true;
		}

		/// <summary>Puts an analysed item (id, level lv) in a warehouse with room; false when every one is full.</summary>
		public bool AddAnalyzeItem(int id, int lv, int rank)
		{
			Vector list = GetBuildings(b => b.IsWarehouseModel() && b.IsWarehouseEmpty());
			if (list.Size() == 0)
			{
				return false;
			}
			((ShipInBuild)list.ElementAt(0)).AddWarehouseAnalyze(id, lv);
			return true;
		}

		/// <summary>Puts a captive in a prison with room; false when every one is full.</summary>
		public bool AddPrisonCrew(Crew crew)
		{
			Vector list = GetBuildings(b => b.IsPrizonModel() && b.IsPrizonEmpty());
			if (list.Size() == 0)
			{
				return false;
			}
			((ShipInBuild)list.ElementAt(0)).captureCrew_.AddElement(crew);
			return true;
		}

		/// <summary>Takes the first analysis item ({id, lv}) out of the ship's warehouses; null when none holds one.</summary>
		public int[] TakeAnalyzeItem()
		{
			Vector list = GetBuildings(b => b.GetWarehouseInAnalyzeIndex() != -1);
			if (list.Size() == 0)
			{
				return null;
			}
			ShipInBuild building = (ShipInBuild)list.ElementAt(0);
			int index = building.GetWarehouseInAnalyzeIndex();
			int[] item = (int[])building.GetWarehouseItem().ElementAt(index)[1];
			building.GetWarehouseItem().RemoveElementAt(index);
			return item;
		}

		/// <summary>
		/// crew has analysed the item (id, lv): its telop (state block; header job, gender, item id,
		/// level, analysis count) holds GetAnalyzeNum rewards of 物資, GetAnalyzePow for each level,
		/// which UpdateAnalyzeTelop grants and logs.
		/// </summary>
		public void AddAnalyzeTelop(Character crew, int id, int lv)
		{
			Vector rewards = new Vector();
			for (int i = crew.GetAnalyzeNum(); 0 < i; i--)
			{
				rewards.AddElement(new int[] { 0, POINT_RESOURCES, crew.GetAnalyzePow() * (lv + 1) });
			}
			analyzeTelop_.AddElement(new object[] { new int[5], new int[] { crew.GetJob().id_, crew.gender_, id, lv, analyzeTelopCount_++ }, rewards });
		}

		/// <summary>Captives held in the ship's prisons.</summary>
		public int GetPrisonCrewNum()
		{
			int num = 0;
			Vector list = GetBuildings(b => b.IsPrizonModel());
			for (int i = 0; i < list.Size(); i++)
			{
				num += ((ShipInBuild)list.ElementAt(i)).captureCrew_.Size();
			}
			return num;
		}

		/// <summary>The ship's room capacities, under the names that the lists read: the places of its
		/// warehouses (warehouseMax_) and prisons (prizonCrewMax_).</summary>
		private void UpdateRoomMax()
		{
			int warehouse = 0;
			int prison = 0;
			Vector list = GetBuildings(b => true);
			for (int i = 0; i < list.Size(); i++)
			{
				warehouse += ((ShipInBuild)list.ElementAt(i)).GetWareHouseStockMax();
				prison += ((ShipInBuild)list.ElementAt(i)).GetPrizonCrewMax();
			}
			warehouseMax_.Set(warehouse);
			prizonCrewMax_.Set(prison);
		}

		public void RemoveReserveCasket()
		{
			reserveCasket_.RemoveAllElements();
		}

		/// <summary>Level (1…) of the best built shop of each shop type at the wharf.</summary>
		public void UpdateWharfShopLv()
		{
			for (int i = 0; i < wharfShopLv_.Length; i++)
			{
				wharfShopLv_[i] = 0;
			}
			if (wharf_ == null || wharf_.wharfMap_.shopChips_ == null)
			{
				return;
			}
			Vector shops = wharf_.wharfMap_.shopChips_;
			for (int i = 0; i < shops.Size(); i++)
			{
				data.WharfArea area = ((WharfChip)shops.ElementAt(i)).GetArea();
				int type = area.GetBlock().shopType_;
				if (0 <= type && type < wharfShopLv_.Length)
				{
					wharfShopLv_[type] = System.Math.Max(wharfShopLv_[type], area.lv_.Get() + 1);
				}
			}
		}

		/// <summary>
		/// The prize shown over a chest or a bonus: kind type 0 points (index 0 resources, 1
		/// medals), 1 equipment index, 2 item index, 3 money, 4 a room model index, 5 Bririlin
		/// points; value is the amount. The icon grows in over easingLength frames
		/// (easingFrame of them passed); with showNum the amount follows, in font fontType
		/// (Lib.DrawCommaNum's bold).
		/// </summary>
		public static void DrawGetCasketBox(Graphics g, int type, int index, int value, int x, int y, int easingLength, int easingFrame, int fontType, bool showNum)
		{
			int per = bririlin.unity.graph.Graph.Easing(0, 100, easingLength, easingFrame, 0);
			int iconX = x - 24;
			int iconY = y + 4 - 8 * (100 - per) / 100;
			switch (type)
			{
			case 0:
				apdat_.resCom_.DrawSeb(g, iconX, iconY, main.AppData.RESCOM_SEB_RESEARCH_POINT_ICON, index);
				break;
			case 1:
				if (Lib.CheckLength(apdat_.equipList_, index))
				{
					apdat_.equipList_[index].DrawIcon(g, iconX, iconY);
				}
				break;
			case 2:
				if (Lib.CheckLength(apdat_.itemList_, index))
				{
					apdat_.itemList_[index].DrawIcon(g, iconX, iconY);
				}
				break;
			case 3:
				apdat_.resCom_.DrawSeb(g, iconX, iconY, main.AppData.RESCOM_SEB_ROLL_MONEY, 0);
				break;
			case 4:
				apdat_.resCom_.DrawSeb(g, iconX, iconY, main.AppData.RESCOM_SEB_BUILD_ICON, 0);
				break;
			default:
				apdat_.resCom_.DrawSeb(g, iconX, iconY, main.AppData.RESCOM_SEB_GET, 0);
				break;
			}
			if (showNum && per == 100)
			{
				Lib.DrawCommaNum(g, value, x + 28, y + 6, 4, (sbyte)1, (sbyte)fontType);
			}
		}

		//------------------------ deck battles ------------------------

		public void AddBattleForce(int type, BattleGroup group)
		{
			battleGroup_[type].AddElement(group);
		}

		public int GetDeckBattleForceNum(int type)
		{
			return battleGroup_[type].Size();
		}

		/// <summary>Takes the player's group out, freeing its enemy's aim.</summary>
		private void DropBattleGroup(BattleGroup group)
		{
			if (group.targetGroup_ != null && group.targetGroup_.targetGroup_ == group)
			{
				group.targetGroup_.targetGroup_ = null;
			}
			group.targetGroup_ = null;
			battleGroup_[0].RemoveElement(group);
		}

		/// <summary>The person leaves its fighter and stands on the deck where it fought.</summary>
		private void ReturnHuman(Human human, DeckFighter fighter, BattleGroup group, int state)
		{
			if (human == null)
			{
				return;
			}
			human.Clear();
			if (fighter != null && group.map_ != null)
			{
				human.SetMap(group.map_);
				human.SetPosition(fighter.x_, fighter.y_, fighter.dir_);
			}
			human.ChangeState(state);
		}

		/// <summary>Ends the deck battle of a party: its group is taken out and its people come back.</summary>
		public void RemoveBattleGroup(Vector force)
		{
			int index = GetForce().IndexOf(force);
			for (int i = battleGroup_[0].Size() - 1; 0 <= i; i--)
			{
				BattleGroup group = (BattleGroup)battleGroup_[0].ElementAt(i);
				if (group.playerForceID_ != index)
				{
					continue;
				}
				for (int j = 0; j < force.Size(); j++)
				{
					Human h = (Human)force.ElementAt(j);
					ReturnHuman(h, group.GetDeckFighter(h), group, Human.STATE_NORMAL);
				}
				DropBattleGroup(group);
			}
		}

		/// <summary>Takes one person out of group; a group left empty is taken out too.</summary>
		public void RemoveBattleGroupProcess(BattleGroup group, Human human)
		{
			DeckFighter fighter = group.GetDeckFighter(human);
			for (int i = 0; i < group.line_.Length; i++)
			{
				for (int j = group.line_[i].Size() - 1; 0 <= j; j--)
				{
					if (((DeckFighter)group.line_[i].ElementAt(j)).crew_ == human.crew_)
					{
						group.line_[i].RemoveElementAt(j);
					}
				}
			}
			for (int j = group.deadFighter_.Size() - 1; 0 <= j; j--)
			{
				if (((DeckFighter)group.deadFighter_.ElementAt(j)).crew_ == human.crew_)
				{
					group.deadFighter_.RemoveElementAt(j);
				}
			}
			ReturnHuman(human, fighter, group, Human.STATE_NORMAL);
			bool empty = group.deadFighter_.Size() == 0;
			for (int i = 0; i < group.line_.Length; i++)
			{
				empty = empty && group.line_[i].Size() == 0;
			}
			if (empty)
			{
				DropBattleGroup(group);
			}
		}

		public void RemoveAllBattleForce()
		{
			RemoveAllBattleForce(Human.STATE_NORMAL);
		}

		/// <summary>Ends every player's group; their people come back in state state.</summary>
		public void RemoveAllBattleForce(int state)
		{
			for (int i = battleGroup_[0].Size() - 1; 0 <= i; i--)
			{
				BattleGroup group = (BattleGroup)battleGroup_[0].ElementAt(i);
				for (int l = 0; l < group.line_.Length; l++)
				{
					for (int j = 0; j < group.line_[l].Size(); j++)
					{
						DeckFighter f = (DeckFighter)group.line_[l].ElementAt(j);
						ReturnHuman((f.crew_ == null) ? null : f.crew_.human_, f, group, state);
					}
				}
				for (int j = 0; j < group.deadFighter_.Size(); j++)
				{
					DeckFighter f = (DeckFighter)group.deadFighter_.ElementAt(j);
					ReturnHuman((f.crew_ == null) ? null : f.crew_.human_, f, group, state);
				}
				DropBattleGroup(group);
			}
		}

		/// <summary>
		/// Enemies of the surveyed area board the player's deck at its boss cell (one group of
		/// the area's enemy list at its level).
		/// </summary>
		public void CallUpperDeckEnemy(data.LandArea area)
		{
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return;
			}
			DeckMap deck = currentShip_.GetShip().deck_;
			int[] pos = deck.GetCellCenter(deck.bossPos_[0], deck.bossPos_[1]);
			AddBattleForce(Ship.TYPE_ENEMY, BattleGroup.CreateEnemyGroup(deck, (sbyte)1, (int)area.enemyListID_, pos[0], pos[1], (int)area.enemyLv_));
			upperEnemyCountNow_.Add(1);
			effect_.AddElement(new int[] { EFFECT_UPPER_ENEMY, main.AppData.RESEFFECT_SEB_UPPER_SMOKE, pos[0], pos[1], 0 });
		}

		public void RemoveUpperEnemyEffect()
		{
			for (int i = effect_.Size() - 1; 0 <= i; i--)
			{
				if (((int[])effect_.ElementAt(i))[0] == EFFECT_UPPER_ENEMY)
				{
					effect_.RemoveElementAt(i);
				}
			}
			upperEnemyCountNow_.Set(0);
		}

		/// <summary>Queues the battle groups, the loot and the shells on the deck, and the deck effects.</summary>
		public void RegistBattleGroupZSort(int ofsX, int ofsY)
		{
			for (int t = 0; t < battleGroup_.Length; t++)
			{
				for (int i = 0; i < battleGroup_[t].Size(); i++)
				{
					((BattleGroup)battleGroup_[t].ElementAt(i)).RegistZSort(ofsX, ofsY);
				}
			}
			for (int i = 0; i < dropItems_.Size(); i++)
			{
				((DeckFighter)dropItems_.ElementAt(i)).RegistZSort(ofsX, ofsY);
			}
			for (int i = 0; i < bullet_.Size(); i++)
			{
				Bullet b = (Bullet)bullet_.ElementAt(i);
				apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_BULLET, (int)b.y_ + 1000, (int)b.x_ + ofsX, (int)(b.y_ - b.h_) + ofsY, b);
			}
			for (int i = 0; i < effect_.Size(); i++)
			{
				int[] e = (int[])effect_.ElementAt(i);
				int type = (e[0] == EFFECT_FLYING_SLOPE) ? main.AppData.GOBJTYPE_DECK_SLOPE : main.AppData.GOBJTYPE_EFFECT;
				int frame = (e[0] == EFFECT_FLYING_SLOPE) ? e[5] : e[4];
				apdat_.InsertGameObject(0, type, 0, int.MaxValue, e[1], frame, e[2] + ofsX, e[3] + ofsY);
			}
		}

		//------------------------ effects ------------------------

		/// <summary>An effect of resEffect_ sprite seb at (x, y) on the deck.</summary>
		public void AddEffect(int seb, int x, int y)
		{
			apdat_.AddEffect(0, MapBase.DECK, x, y, seb);
		}

		/// <summary>A slope (deck side wall) shot off: sprite seb frame frame flies away from (x, y) along dir.</summary>
		public void AddEffectFlyingSlope(int seb, int frame, int x, int y, int dir)
		{
			effect_.AddElement(new int[] { EFFECT_FLYING_SLOPE, seb, x, y, 0, frame, dir });
		}

		/// <summary>Shows over each room of colParam ({chip, {param type, change}}) how its parameter changed.</summary>
		public void AddEffectChipParamUp(ShipInMap map, Vector colParam)
		{
			if (colParam == null)
			{
				return;
			}
			for (int i = 0; i < colParam.Size(); i++)
			{
				object[] o = (object[])colParam.ElementAt(i);
				ShipInChip chip = (ShipInChip)o[0];
				int[] param = (int[])o[1];
				paramUpEffect_.AddElement(new object[] { map, new int[] { chip.GetDrawX() + 30, chip.GetDrawY(), param[0], param[1], 0 } });
			}
		}

		/// <summary>
		/// Parameter changes of rooms (paramUpEffect_ entries {map, {x, y, type, change, frame}})
		/// last 40 frames; each is told once as a popup.
		/// </summary>
		public void UpdateParamUpEffect()
		{
			for (int i = paramUpEffect_.Size() - 1; 0 <= i; i--)
			{
				int[] e = (int[])((object[])paramUpEffect_.ElementAt(i))[1];
				if (e[4] == 0 && Lib.CheckLength(main.AppData.PARAM_LIST, e[2]))
				{
					apdat_.AddPopup(main.AppData.PARAM_LIST[e[2]] + ((0 < e[3]) ? "+" : "") + e[3]);
				}
				if (40 <= ++e[4])
				{
					paramUpEffect_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>
		/// One frame of the player's world: the search, the deck battle (parties that reached the
		/// deck form their groups), the groups, loot, shells and deck effects.
		/// </summary>
		public void Updata(ChipBase cursorChip, bool normalFrame)
		{
			UpdateRoomMax();
			ProSearch();
			if (0 < battleGroup_[1].Size())
			{
				FormDeckBattleGroups();
				crewState_ = CREW_STATE_BATTLE;
			}
			else if (battleGroup_[0].Size() == 0)
			{
				crewState_ = CREW_STATE_NONE;
			}
			for (int t = 0; t < battleGroup_.Length; t++)
			{
				for (int i = battleGroup_[t].Size() - 1; 0 <= i; i--)
				{
					BattleGroup group = (BattleGroup)battleGroup_[t].ElementAt(i);
					group.Control(i);
					if (!group.Update(i))
					{
						if (t == 0)
						{
							// A beaten party's people come back, so that it can form again.
							if (0 <= group.playerForceID_)
							{
								RemoveBattleGroup((Vector)GetForce().ElementAt(group.playerForceID_));
							}
							DropBattleGroup(group);
						}
						else
						{
							battleGroup_[t].RemoveElementAt(i);
							enemyDownAllNum_++;
						}
					}
				}
			}
			for (int i = dropItems_.Size() - 1; 0 <= i; i--)
			{
				if (!((DeckFighter)dropItems_.ElementAt(i)).Update(i))
				{
					dropItems_.RemoveElementAt(i);
				}
			}
			for (int i = bullet_.Size() - 1; 0 <= i; i--)
			{
				if (((Bullet)bullet_.ElementAt(i)).Updata())
				{
					bullet_.RemoveElementAt(i);
				}
			}
			for (int i = effect_.Size() - 1; 0 <= i; i--)
			{
				int[] e = (int[])effect_.ElementAt(i);
				if (e[0] == EFFECT_UPPER_ENEMY)
				{
					e[4]++;
					continue;
				}
				if (e[0] == EFFECT_FLYING_SLOPE)
				{
					// Flies off 3 pixels sideways and 4 up a frame, for 30 frames.
					e[2] += (e[6] == 3) ? -3 : 3;
					e[3] -= 4;
					if (30 <= ++e[4])
					{
						effect_.RemoveElementAt(i);
					}
					continue;
				}
				if (apdat_.GetEffectMaxFrame(e[1]) <= ++e[4])
				{
					effect_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>
		/// People of a party who stand on the player's deck in state 8 with nothing queued form
		/// its battle group there; the people are hidden while their fighters fight.
		/// </summary>
		private void FormDeckBattleGroups()
		{
			if (currentShip_ == null || currentShip_.GetShip() == null)
			{
				return;
			}
			DeckMap deck = currentShip_.GetShip().deck_;
			for (int i = 0; i < apdat_.humans_[0].Size(); i++)
			{
				Human h = (Human)apdat_.humans_[0].ElementAt(i);
				if (h.map_ != deck || h.state_ != Human.STATE_DECK_BATTLE || 0 < h.script_.Size() || h.hide_ == 0 || h.crew_.IsDead())
				{
					continue;
				}
				BattleGroup group;
				if (h.IsForce())
				{
					group = BattleGroup.CreatePlayerGroup(h.forceID_, h.x_, h.y_);
					Vector party = (Vector)GetForce().ElementAt(h.forceID_);
					for (int j = 0; j < party.Size(); j++)
					{
						((Human)party.ElementAt(j)).hide_ = 0;
					}
				}
				else if (h.isExtForce_ == 0 && h.crew_ is Monster)
				{
					group = BattleGroup.CreatePlayerGroup(h, h.x_, h.y_);
					h.hide_ = 0;
				}
				else
				{
					continue;
				}
				AddBattleForce(0, group);
			}
		}
	}
}
