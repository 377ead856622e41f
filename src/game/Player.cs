/*
 * Keeps one player's save state, which includes mode and flag tables, money, stamina, research
 * points, farm slots, carried-over crews and lottery picks, along with helpers that read or change
 * it. The parameterless constructor stores the shared main.AppData instance in the static apdat_.
 * Most methods then look values up in that object's lists (medals, cheers, enemy models, items,
 * courses, wharf areas), so that constructor must run before they are used. The lottery,
 * cheer-command and old-crew state is written to an output stream and read back from a byte array.
 * When a read throws, each loader replaces what it had with a default. Farm entries pair an
 * int[]{type, slot} with an Egg or Monster, and every slot lookup scans the whole list.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using ext.util;
using Object = UnityEngine.Object;
using data.battle;
using bririlin.common.cfg;
using bririlin.unity.secure;
using bririlin.unity.sound;
using bririlin.unity.ui;
using bririlin.unity.util;


namespace game
{
    public partial class Player
    {
	/// <summary>
	/// Mode indexes. PLAY_MODE_LIST, PLAY_MODE_HALF_LIST and SEND_PLAY_MODE each hold three entries
	/// in this same order, so a mode value selects the matching label or send string.
	/// </summary>
	public const int PLAY_MODE_NORMAL = 0;
	public const int PLAY_MODE_HARD = 1;
	public const int PLAY_MODE_NIGHTMARE = 2;
	public static readonly string[] PLAY_MODE_LIST = { "ノーマル", "<co=255,80,0>ハード</co>", "<co=64,0,128>ナイトメア</co>" };
	public static readonly string[] PLAY_MODE_HALF_LIST = { "ﾉｰﾏﾙ", "<co=255,80,0>ﾊｰﾄﾞ</co>", "<co=64,0,128>ﾅｲﾄﾒｱ</co>" };
	public static string[] SEND_PLAY_MODE = { "normal", "hard", "nightmare" };

	/// <summary>
	/// Static, so every Player reads whichever instance the latest parameterless constructor
	/// assigned. The Player(bool) constructor never sets it.
	/// </summary>
	private static main.AppData apdat_ = null;

	public static string defTeamName = "すこやか王国";
	public static string[] defLeaderName = { "船山のりお", "海原ふねみ" };

	/// <summary>
	/// Holds the enemy model ids drawn by InitLotteryState. It starts as five zeros and is replaced
	/// by an array sized to the picks. The step and index beside it are reset to 0 on each draw and
	/// saved and loaded together with it.
	/// </summary>
	public int[] lotteryList_ = new int[5];
	public int lotteryStep_;
	public int lotteryIndex_;

	public const int GAME_END_YEAR = 5;

	/// <summary>
	/// Slots of stamina_; STAMINA_END is its length.
	/// </summary>
	public const int STAMINA_RANK = 0;
	public const int STAMINA_EXP = 1;
	public const int STAMINA_NOW = 2;
	public const int STAMINA_TIME = 3;
	public const int STAMINA_EX_ADD = 4;
	private const int STAMINA_END = 5;
	public const int STAMINA_LV_MAX = 200;

	/// <summary>
	/// First dimension of moneyTable_; MONEY_TYPE_END gives its size.
	/// </summary>
	public const int MONEY_TYPE_GUEST = 0;
	public const int MONEY_TYPE_RUNNING = 1;
	public const int MONEY_TYPE_OTHER = 2;
	public const int MONEY_TYPE_END = 3;

	/// <summary>
	/// Index researchPoint_ and give the size of the last two dimensions of moneyTable_.
	/// </summary>
	public const int POINT_RESOURCES = 0;
	public const int POINT_MEDAL = 1;
	public const int POINT_END = 2;

	//ﾘｻｰﾁﾞ
	public const int RESEARCH_ADD_GAME = 0;
	public const int RESEARCH_ADD_BOOT = 1;
	public const int RESEARCH_ADD_SHOP = 2;
	public const int RESEARCH_ADD_NET = 3;
	public const int RESEARCH_ADD_DEBUG = 4;
	public const int RESEARCH_ADD_TAKE = 5;
	public const int RESEARCH_ADD_INSTALL = 6;
	public const int RESEARCH_ADD_TAPJOY = 7;
	public const int RESEARCH_ADD_DUIHUANMA = 8;
	public const int RESEARCH_ADD_MOVIEAD = 9;

	/// <summary>
	/// Eight labels for codes 0 through 7, with an empty debug entry at index 4. The last two
	/// choose their text by Language.Japanese() once, when the static array is initialised.
	/// </summary>
	public static readonly string[] RESEARCH_ADD_LIST = { "ｹﾞｰﾑ中".TranslateText(), "起動ﾎﾞｰﾅｽ".TranslateText(), "ﾒﾀﾞﾙｼｮｯﾌﾟ".TranslateText(), "通信関連".TranslateText(), "", "引継".TranslateText(), (Language.Japanese() ? "ｲﾝｽﾄｰﾙﾎﾞｰﾅｽ" : "bonus"), (Language.Japanese() ? "ﾘﾜｰﾄﾞ" : "reward") };
	/// <summary>
	/// Resources start at 100 and medals at 5. GetSmithCountLv also reuses 100 as its experience
	/// threshold.
	/// </summary>
	public const int POINT_MAX_RESOURCES = 100;
	public const int POINT_MEDAL_START = 5;

	public int countryIndex_ = -1;
	public int playTime_ = 0;
	public string saveName_ = defTeamName;
	public string humanName_ = defLeaderName[0];

	public int destroyTeam_ = 0;
	public WorldVehicle currentShip_ = null;
	/// <summary>
	/// Built in the constructor as a 3×2×2 array indexed [money type][point][point].
	/// </summary>
	public long[][][] moneyTable_ = null;
	private ext.util.ExLong[] stamina_ = null;
	public int cursorX_;
	public int cursorY_;
	public java.util.Vector<Character> takeCrews_ = new java.util.Vector<Character>();
	private ext.util.ExLong serverUnixTime_ = new ext.util.ExLong();
	private ext.util.ExLong appliUnixTime_ = new ext.util.ExLong();
	private ext.util.ExLong refreshUnixTime_ = new ext.util.ExLong();
	private ext.util.ExInt[] researchPoint_ = null;
	private ext.util.ExLong money_ = new ext.util.ExLong();

	public const int MAP_TYPE_SHIP = 0;
	public const int MAP_TYPE_WHARF = 1;

	public java.util.Vector ships_ = null;
	public java.util.Vector force_ = null;

	public const int CREW_STATE_NONE = 0;
	public const int CREW_STATE_BATTLE = 1;
	public int crewState_ = CREW_STATE_NONE;

	public java.util.Vector[] battleGroup_ = null;

	public java.util.Vector bullet_ = new java.util.Vector();
	public java.util.Vector effect_ = new java.util.Vector();
	public java.util.Vector dropItems_ = new java.util.Vector();

	public const int EFFECT_NORMAL_EFFECT = 0;
	public const int EFFECT_FLYING_SLOPE = 1;
	public const int EFFECT_UPPER_ENEMY = 2;
	public const int EFFECT_THROW_AWAY_ITEM = 3;
	public const int EFFECT_THROW_AWAY_CREW = 4;

	private bool vitalityDown_ = false;

	public Wharf wharf_ = null;
	public ext.util.ExInt medalBank_ = new ext.util.ExInt();
	public java.util.Vector<long[]> medalHistory_ = new java.util.Vector<long[]>();

	private bririlin.unity.ui.ResourceManager resSail_ = null;
	public int searchState_ = SEARCH_STATE_NONE;
	public SearchCourse searchCourse_ = null;
	public game.map.LandMap landMap_ = null;

	public const int SEARCH_STATE_NONE = 0;
	public const int SEARCH_STATE_GO = 1;
	public const int SEARCH_STATE_SEARCH = 2;

	private static int drawSailingAnime_;

	public const int UPPER_ENEMY_TIME_MAX = 900;

	public const int LOG_MAX = 50;
	public int analyzeTelopCount_ = 0;
	public int enemyDownAllNum_ = 0;

	public ext.util.ExInt[] paramAdd_;

	public float sailingMoveLengthNow_ =0;
	public float sailingMoveLengthMax_ =0;


	public int sailingWindowFrame_ = 0;
	public int sailingWindowWidth_ = 0;
	private int oldRatio_;
	public const int BATTLE_LOG_DOWN = 0;
	public const int BATTLE_LOG_ESCAPE = 1;
	public const int BATTLE_LOG_DROP_ITEM = 2;
	public int allWorkFlag_ = 0;

	public Dice dice_ = null;

	public SurveyCourse surveyCourse_ = null;

	public bool getServerTime_ = false;

	public const int LOGIN_BONUS_MAX = 10;
	public bool suspend_ = false;

	private long realTime_;
	private java.util.Vector loadFinalCrew_;
	private form.SubForm eventDialog_;

	/// <summary>
	/// Indexes into eventFlag_, which FLAG_END sizes. Index 3 has no name. wharfShopLv_ is also
	/// sized with FLAG_END.
	/// </summary>
	public const int FLAG_HIGH_SPEED = 0;
	public const int FLAG_ENDING = 1;
	public const int FLAG_HARD_MODE = 2;
	public const int FLAG_GET_SHIP = 4;
	public const int FLAG_NET_BATTLE = 5;
	public const int FLAG_NEW_BUILD = 6;
	public const int FLAG_WHARF_LIMIT = 7;
	public const int FLAG_FIRST_TALK = 8;
	public const int FLAG_LABEL_MENU_NEW = 9;
	public const int FLAG_LABEL_SHIP_NEW = 10;
	public const int FLAG_MONSTER_BOOK = 11;
	public const int FLAG_SG_STAGE_SELECT = 12;
	public const int FLAG_NIGHTMARE_MODE = 13;
	public const int FLAG_END = 14;
	/// <summary>
	/// The constructor sets each flag to 1, except that the high-speed flag becomes 0 when system
	/// save slot 9 holds 1.
	/// </summary>
	private ext.util.ExByte[] eventFlag_ = new ext.util.ExByte[FLAG_END];
	/// <summary>
	/// Starts at 1 and is read back by GetBattleForceLineNum.
	/// </summary>
	private ext.util.ExInt battleForceLineNum_ = new ext.util.ExInt(1);

	public NetBattleManager netManager_ = new NetBattleManager();

	public int shipStorey_ = STOREY_DECK_MAP;

	public const int HIGH_SPEED_TIME = 600;
	public const int WHISTLE_TIME = 180;

	public const int SAILING_BOTTOM_STATE_OPEN = 0;
	public const int SAILING_BOTTOM_STATE_CLOSE = 1;

	public const int SUGOROKU_PLAY_NUM = 3;
	public const int SUGOROKU_SET_NUM = 7;

	public const int FARM_TYPE_EGG = 0;
	public const int FARM_TYPE_MONSTER = 1;

	public const int FARM_MAX_SIZE_UP_COST = 300000;
	/// <summary>
	/// Upper bound for GetFarmMax. With a base of 20 and steps of 20 from AddFarmSizeMax, eleven
	/// calls reach it.
	/// </summary>
	private const int FARM_MAX_SIZE = 240;
	public const int FARM_STATE_TYPE = 0;
	public const int FARM_STATE_ARY_ID = 1;
	public ext.util.ExInt shipAddSpeed_ = new ext.util.ExInt();
	public ext.util.ExInt resourcesAdd_ = new ext.util.ExInt();
	public ext.util.ExInt shipExtensionNum_ = new ext.util.ExInt();
	public ext.util.ExInt shipExtensionReserveNum_ = new ext.util.ExInt();
	public ext.util.ExLong loginTime_ = new ext.util.ExLong();
	public ext.util.ExInt loginDays_ = new ext.util.ExInt(1);
	public sbyte loginAddBonus_ = 1;
	public ext.util.ExInt highSpeedTime_ = new ext.util.ExInt();
	/// <summary>
	/// Both enable bytes start at 1. IsHighSpeedMode and IsWhistleMode need the byte to equal
	/// ManageData.FALSE and the matching time to be positive.
	/// </summary>
	public ext.util.ExByte highSpeedEnable_ = new ext.util.ExByte(1);
	public ext.util.ExInt whistleTime_ = new ext.util.ExInt();
	public ext.util.ExByte whistleEnable_ = new ext.util.ExByte(1);
	public ext.util.ExInt itemMaxAddNum_ = new ext.util.ExInt();
	public int sailingWindowState_ = SAILING_BOTTOM_STATE_CLOSE;
	public java.util.Vector delayEventStock_ = new java.util.Vector();
	/// <summary>
	/// Storey indexes, in the same order as the STOREY_LIST labels. shipStorey_ starts at the deck
	/// map.
	/// </summary>
	public const int STOREY_LAND_MAP = 0;
	public const int STOREY_DECK_MAP = 1;
	public const int STOREY_IN_UP_MAP = 2;
	public const int STOREY_IN_DOWN_MAP = 3;
	public static string[] STOREY_LIST = { "世界地図".TranslateText(), "甲板".TranslateText(), "上階".TranslateText(), "下階".TranslateText() };
	public static readonly int[] damageTable = { 1, 1, 0, 0 };
	public int[] wharfShopLv_ = new int[FLAG_END];
	public ext.util.ExInt worldPow_ = new ext.util.ExInt();
	public ext.util.ExInt baseSizeUpReserveNum_ = new ext.util.ExInt();
	public sbyte allWorkEnable_ = 1;
	public java.util.Vector<object[]> eventStack_ = new java.util.Vector<object[]>();
	public java.util.Vector<int[]> searchForceIndex_ = new java.util.Vector<int[]>();
	public int searchAreaIndex_ = -1;


	public const int FORCE_STATE_NONE = 0;
	public const int FORCE_STATE_MEETING = 1;
	public const int FORCE_STATE_SEARCH = 2;
	public const int FORCE_STATE_EVENT_BATTLE = 3;
	public const int FORCE_STATE_DECK_BATTLE = 4;

	//ｻｽｹﾞﾛｸｲﾍﾞﾝﾄ用
	public ext.util.ExInt sugorokuPlayNum_ = new ext.util.ExInt();

	//ｻｽｹﾞﾛｸｲﾍﾞﾝﾄ用
	public ext.util.ExInt sugorokuSetNum_ = new ext.util.ExInt();

	//ｻｽｹﾞﾛｸｲﾍﾞﾝﾄ用
	public ext.util.ExLong sugorokuLastTime_ = new ext.util.ExLong();

	/// <summary>
	/// Each entry is object[]{int[]{type, slot}, Egg or Monster}. Slots are not kept in order.
	/// </summary>
	public java.util.Vector<object[]> farmMonsters_ = new java.util.Vector<object[]>();
	private ext.util.ExInt bririlinPoint_ = new ext.util.ExInt();
	/// <summary>
	/// Extra farm slots on top of the base 20. GetFarmMax clamps the total, but the raw value is
	/// stored unclamped.
	/// </summary>
	private ext.util.ExInt farmMaxSize_ = new ext.util.ExInt();

	public ext.util.ExInt smithCountExp_ = new ext.util.ExInt();

	public const int LOW_COST_MONEY = 0;
	public const int LOW_COST_RESOURCES = 1;
	public const int LOW_COST_MEDAL = 2;
	public const int LOW_COST_STAMINA = 3;

	public const int RESERVE_CASKET_NORMAL = 0;
	public const int RESERVE_CASKET_BATTLE = 1;
	public const int RESERVE_CASKET_EGG = 2;

	public java.util.Vector<object[]> reserveCasket_ = new java.util.Vector<object[]>();

	public ext.util.ExInt upperEnemyCountNow_ = new ext.util.ExInt();
	public ext.util.ExInt upperEnemyCountMax_ = new ext.util.ExInt();
	public ext.util.ExLong upperEnemyTime_ = new ext.util.ExLong();
	public java.util.Vector upperEnemys_ = new java.util.Vector();

	public ext.util.ExInt warehouseMax_ = new ext.util.ExInt();

	public ext.util.ExInt prizonCrewMax_ = new ext.util.ExInt();

	public java.util.Vector analyzeTelop_ = new java.util.Vector();

	public java.util.Vector logAnalyzeResult_ = new java.util.Vector();
	public java.util.Vector logBattleInfo_ = new java.util.Vector();

	private int[] corsorTmp_ = new[] { 2, 2 };
	private int[] mapIndexOf_tmp = new int[3];

	private java.util.Vector paramUpEffect_ = new java.util.Vector();

	private int getActiveCampaignOldDay_ = -1;

	private java.util.Vector<data.Campaign> getActiveCampaignTmp_ = new java.util.Vector<data.Campaign>();

	// ｳｨｰｸﾘｰﾎﾞｰﾅｽ
	public java.util.Vector<data.WeeklyBonus> weeklyBonusList_ = new java.util.Vector<data.WeeklyBonus>();
	private int weeklyBonusOldDay_ = -1;

	/// <summary>
	/// Leaves every field at its initializer and skips apdat_. Methods that read apdat_ depend on a
	/// parameterless Player having been built before.
	/// </summary>
	public Player(bool init)
	{
	}

	public Player()
	{
		// Has to come first, because the flag loop below reads apdat_.sysSave_.
		apdat_ = main.AppData.GetInstance();
		eventFlag_ = new ext.util.ExByte[FLAG_END];
		for (int i = 0; i < eventFlag_.Length; i++)
		{
			eventFlag_[i] = new ext.util.ExByte(1);
			if (i == FLAG_HIGH_SPEED && apdat_.sysSave_.ints[9] == 1)
			{
				eventFlag_[i].Set(0);
			}
		}
		
		appliUnixTime_ = new ext.util.ExLong();
		// Money starts at 500 before the zero-amount AddMoney call.
		money_ = new ext.util.ExLong(500);
		AddMoney(MONEY_TYPE_OTHER, 0);
		researchPoint_ = new ext.util.ExInt[POINT_END];
		researchPoint_[POINT_RESOURCES] = new ext.util.ExInt(POINT_MAX_RESOURCES);
		researchPoint_[POINT_MEDAL] = new ext.util.ExInt(POINT_MEDAL_START);
		moneyTable_ = java.util.JTool.MakeArray<long[][][]>(new int[] { MONEY_TYPE_END, POINT_END, POINT_END });
		stamina_ = new ext.util.ExLong[STAMINA_END];
		for (int i = 0; i < stamina_.Length; i++)
		{
			stamina_[i] = new ext.util.ExLong();
		}
		// The rank is set to 1 before current stamina is filled from GetStaminaMax(), so stamina
		// starts full.
		stamina_[STAMINA_RANK].Set(1);
		stamina_[STAMINA_EXP].Set(0);
		stamina_[STAMINA_NOW].Set(GetStaminaMax());
		stamina_[STAMINA_TIME].Set(0);
		stamina_[STAMINA_EX_ADD].Set(0);
		ships_ = new java.util.Vector();
		currentShip_ = null;
//		0:自分
//		1:敵
		battleGroup_ = new java.util.Vector[2];
		battleGroup_[0] = new java.util.Vector();
		battleGroup_[1] = new java.util.Vector();
		enemyDownAllNum_ = 0;
		shipAddSpeed_ = new ext.util.ExInt(0);
		// Six bonus slots, each starting at the ExInt default.
		paramAdd_ = new ext.util.ExInt[6];
		for (int i = 0; i < paramAdd_.Length; i++)
		{
			paramAdd_[i] = new ext.util.ExInt();
		}
		resourcesAdd_ = new ext.util.ExInt(0);
		shipExtensionNum_ = new ext.util.ExInt(0);
		wharfShopLv_ = new int[FLAG_END];
		searchForceIndex_ = new java.util.Vector<int[]>();
		// Search force indexes start with one entry, {0}.
		searchForceIndex_.Add(new int[] { 0 });
		netManager_ = new NetBattleManager();
	}

	/// <summary>
	/// Resets step and index, then draws five distinct models by rejection. It picks a random
	/// remaining model and keeps it only when Lib.Random(101) returns less than its prob. Kept
	/// models are removed, so none repeats, and the loop runs until five are kept.
	/// </summary>
	public void InitLotteryState()
	{
		lotteryStep_ = 0;
		lotteryIndex_ = 0;

		java.util.Vector<data.EnemyModel> eList = new java.util.Vector<data.EnemyModel>();
		// Starting at 1 means entry 0 of enemyModelList_ is never a candidate.
		for (int i = 1; i < apdat_.enemyModelList_.Length; i++)
		{
			eList.Add(apdat_.enemyModelList_[i]);
		}

		java.util.Vector<data.EnemyModel> pickList = new java.util.Vector<data.EnemyModel>();

		int attribute = data.EnemyModel.GetActiveAttribute();

		while (pickList.Size() < 5)
		{
			int index = ext.util.Lib.Random(eList.Size());
			data.EnemyModel model = eList.ElementAt(index);

			// The order matters. The base is 20, an evo rank 1 model drops to 10, and a match with
			// the active attribute adds 10, so a rank-1 model of that attribute gets 20. The last
			// check then forces rank-2 or non-birth models to 1, whatever bonus they had.
			int prob = 20;
			if (model.evoRank_ == 1)
			{
				prob = 10;
			}
			if (model.attribute_ == attribute)
			{
				prob += 10;
			}
			if (model.evoRank_ == 2 || !model.IsBirth())
			{
				prob = 1;
			}

			if (ext.util.Lib.Random(101) < prob)
			{
				pickList.Add(model);
				eList.RemoveElementAt(index);
			}
		}

		lotteryList_ = new int[pickList.Size()];
		for (int i = 0; i < pickList.Size(); i++)
		{
			lotteryList_[i] = pickList.ElementAt(i).id_;
		}
	}

	/// <summary>
	/// Writes the int array, then the step, then the index. LoadLottery reads them back in exactly
	/// this order.
	/// </summary>
	public void SaveLottery(java.io.OutputStream os)
	{
		Lib.WriteIntArray(os, lotteryList_);
		StreamUtil.WriteInt(os, lotteryStep_);
		StreamUtil.WriteInt(os, lotteryIndex_);
	}

	/// <summary>
	/// Drawing first means null or empty bytes leave a fresh draw. A read failure draws again and
	/// throws away any partly read values.
	/// </summary>
	public void LoadLottery(byte[] dat)
	{
		InitLotteryState();
		if (dat != null && 0 < dat.Length)
		{
			try
			{
				java.io.ByteArrayInputStream bis = new java.io.ByteArrayInputStream(dat);
				lotteryList_ = Lib.ReadIntArray(bis);
				lotteryStep_ = StreamUtil.ReadInt(bis);
				lotteryIndex_ = StreamUtil.ReadInt(bis);
			}
			catch (Exception e)
			{
				InitLotteryState();
			}
		}
	}

	/// <summary>
	/// Null until GetCheerCommand builds it or LoadCheerCommand fills it.
	/// </summary>
	private java.util.Vector<data.Cheer> cheerCommand_ = null;

	/// <summary>
	/// Builds the list once from cheers whose firstEquip_ is 0, then returns the same cached
	/// vector, so changes made by callers persist.
	/// </summary>
	public java.util.Vector<data.Cheer> GetCheerCommand()
	{
		if (cheerCommand_ == null)
		{
			cheerCommand_ = new java.util.Vector<data.Cheer>();
			for (int i = 0; i < apdat_.cheerList_.Length; i++)
			{
				data.Cheer cheer = apdat_.cheerList_[i];
				if (cheer.firstEquip_ == 0)
				{
					cheerCommand_.Add(cheer);
				}
			}
		}
		return cheerCommand_;
	}

	/// <summary>
	/// GetCheerCommand makes sure the list exists before the count and each cheer's id_ are
	/// written.
	/// </summary>
	public void SaveCheerCommand(java.io.OutputStream os)
	{
		GetCheerCommand();
		StreamUtil.WriteInt(os, cheerCommand_.Size());
		for (int i = 0; i < cheerCommand_.Size(); i++)
		{
			StreamUtil.WriteInt(os, (cheerCommand_.ElementAt(i)).id_);
		}
	}



	/// <summary>
	/// Null or empty input leaves the current list unchanged. Each saved id_ is used directly as an
	/// index into cheerList_, so the round trip restores the same cheers only when every id_ equals
	/// its position. A bad index or a truncated stream falls back to the default list.
	/// </summary>
	public void LoadCheerCommand(byte[] ary)
	{
		if (ary != null && 0 < ary.Length)
		{
			try
			{
				java.io.ByteArrayInputStream bis = new java.io.ByteArrayInputStream(ary);
				cheerCommand_ = new java.util.Vector<data.Cheer>();
				int size = StreamUtil.ReadInt(bis);
				for (int i = 0; i < size; i++)
				{
					cheerCommand_.Add(apdat_.cheerList_[StreamUtil.ReadInt(bis)]);
				}
			}
			catch (Exception e)
			{
				cheerCommand_ = null;
				GetCheerCommand();
			}
		}
	}

	public data.Cannon GetCannon()
	{
		// Returns the current ship's cannon only when its cannonID_ is within cannonList_ and that
		// cannon's effect_ is nonzero. Otherwise it returns null.
		if (currentShip_ != null && ext.util.Lib.CheckLength(apdat_.cannonList_, currentShip_.GetShip().cannonID_) && apdat_.cannonList_[currentShip_.GetShip().cannonID_].effect_ != 0)
		{
			return apdat_.cannonList_[currentShip_.GetShip().cannonID_];
		}
		return null;
	}

	public bool IsCheerBattle()
	{
		// Requires medal item type 9 to have been bought and save slot 23 to be zero.
		return CheerBattleEnable() && apdat_.save_.ints[23] == 0;
	}

	public bool CheerBattleEnable()
	{
		return CheckMedalItemType(9);
	}

	/// <summary>
	/// Writes the count, then each crew's SaveTake. LoadOldCrews reads these back with
	/// Character.Load, so the two formats must agree.
	/// </summary>
	public void SaveOldCrews(java.io.OutputStream os)
	{
		StreamUtil.WriteInt(os, takeCrews_.Size());
		for (int i = 0; i < takeCrews_.Size(); i++)
		{
			Character c = takeCrews_.ElementAt(i);
			c.SaveTake(os);
		}
	}

	public void LoadOldCrews(byte[] ary)
	{
		// Cleared first, and cleared again on failure, so a partly read list is never kept.
		takeCrews_ = new java.util.Vector<Character>();
		if (ary != null && 0 < ary.Length)
		{
			try
			{
				java.io.ByteArrayInputStream bis = new java.io.ByteArrayInputStream(ary);
				int size = StreamUtil.ReadInt(bis);
				for (int i = 0; i < size; i++)
				{
					Character c = new Character();
					c.Load(bis, null);
					takeCrews_.Add(c);
				}
			}
			catch (Exception e)
			{
				takeCrews_.RemoveAllElements();
			}
		}
	}

	public bool IsForceFreeEdit()
	{
		return CheckMedalItemType(7);
	}

	/// <summary>
	/// Only the first medal item of the given type decides, and it counts once bought at least
	/// once. Later items of the same type are ignored.
	/// </summary>
	private bool CheckMedalItemType(int type)
	{
		for (int i = 0; i < apdat_.medalList_.Length; i++)
		{
			data.MedalItem item = apdat_.medalList_[i];
			if (item.type_ == type)
			{
				return 0 < item.buyCount_;
			}
		}
		return false;
	}

	/// <summary>
	/// The buy count of the first type-11 medal item, or 0 when none exists.
	/// </summary>
	public int GetAnalysisUp()
	{
		for (int i = 0; i < apdat_.medalList_.Length; i++)
		{
			data.MedalItem item = apdat_.medalList_[i];
			if (item.type_ == 11)
			{
				return item.buyCount_;
			}
		}
		return 0;
	}

	public long GetTime()
	{
		return appliUnixTime_.Get();
	}

	/// <summary>
	/// Moves application time only in debug builds, and GetTime then reflects the shift.
	/// </summary>
	public void AddDebugTime(int add)
	{
		if (!Config.DEBUG)
		{
			return;
		}
		appliUnixTime_.Add(add);
	}

	/// <summary>
	/// Debug only. Sets the rank and sets experience to that rank's threshold from GetStaminaLvExp.
	/// </summary>
	public void SetStaminaRank(int rank)
	{
		if (!Config.DEBUG)
		{
			return;
		}
		stamina_[STAMINA_RANK].Set(rank);
		stamina_[STAMINA_EXP].Set(GetStaminaLvExp(rank));
	}

	/// <summary>
	/// Needs a current ship. After that it is true when the monster book flag is set or any farm
	/// entry holds a Monster; eggs alone do not count.
	/// </summary>
	public bool IsMonsterEnable()
	{
		if (currentShip_ == null)
		{
			return false;
		}
		if (CheckEventFlag(FLAG_MONSTER_BOOK))
		{
			return true;
		}
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (field[1] is Monster)
			{
				return true;
			}
		}
		return false;
	}

	public int GetBattleForceLineNum()
	{
		return battleForceLineNum_.Get();
	}

	public bool IsHighSpeedMode()
	{
		return (0 < highSpeedTime_.Get() && highSpeedEnable_.Get() == ManageData.FALSE);
	}

	public bool IsWhistleMode()
	{
		// A survey blocks whistle mode even while its time remains.
		if (IsSurvey())
		{
			return false;
		}
		return (0 < whistleTime_.Get() && whistleEnable_.Get() == ManageData.FALSE);
	}

	/// <summary>
	/// Reads apdat_.player_ rather than this instance. A survey course or a pirate battle on the
	/// current ship counts.
	/// </summary>
	public bool IsSurvey()
	{
		if (apdat_.player_.surveyCourse_ != null)
		{
			return true;
		}
		if (apdat_.player_.currentShip_ != null && apdat_.player_.currentShip_.IsPirateBattle())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Item and equipment caps share itemMaxAddNum_ on a base of 20.
	/// </summary>
	public int GetItemMaxNum()
	{
		return (20 + itemMaxAddNum_.Get());
	}

	public int GetEquipMaxNum()
	{
		return (20 + itemMaxAddNum_.Get());
	}

	public void AddBririlinPoint(int add)
	{
		// The sum is worked out in long so it cannot wrap, then clamped to 0..int.MaxValue. For
		// example, 2,147,483,000 plus 1,000 is stored as int.MaxValue, and subtracting more than
		// the balance stores 0.
		long num = (long)bririlinPoint_.Get() + add;
		if (int.MaxValue < num)
		{
			bririlinPoint_.Set(int.MaxValue);
		}
		else if (num < 0)
		{
			bririlinPoint_.Set(0);
		}
		else
		{
			bririlinPoint_.Add(add);
		}
	}

	public int GetBririlinPoint()
	{
		return bririlinPoint_.Get();
	}

	public void AddFarmSizeMax()
	{
		farmMaxSize_.Add(20);
	}

	/// <summary>
	/// The result is 20 plus the extra, clamped to 20..240. An extra of -30 gives 20, and an extra
	/// of 300 gives 240.
	/// </summary>
	public int GetFarmMax()
	{
		int num = 20 + farmMaxSize_.Get();
		if (num < 20)
		{
			num = 20;
		}
		if (FARM_MAX_SIZE < num)
		{
			num = FARM_MAX_SIZE;
		}
		return num;
	}

	public bool IsFarmSizeMax()
	{
		return FARM_MAX_SIZE <= GetFarmMax();
	}

	/// <summary>
	/// The raw, unclamped extra, paired with SetTakeFarmMax for carrying the value over.
	/// </summary>
	public int GetTakeFarmMax()
	{
		return farmMaxSize_.Get();
	}

	public void SetTakeFarmMax(int value)
	{
		farmMaxSize_.Set(value);
	}

	/// <summary>
	/// Level 1 once smith experience reaches 100, otherwise 0.
	/// </summary>
	public int GetSmithCountLv()
	{
		if (POINT_MAX_RESOURCES <= smithCountExp_.Get())
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Skips items whose find_ is TRUE or that have none in stock. Because the level does not
	/// depend on the item, this is false whenever the smith level is 0.
	/// </summary>
	public bool IsExtSmith()
	{
		for (int i = 0; i < apdat_.itemList_.Length; i++)
		{
			data.ItemData item = apdat_.itemList_[i];
			if (item.find_ == ManageData.TRUE || item.GetNum() <= 0)
			{
				continue;
			}
			if (item.IsSmithItem() && 0 < GetSmithCountLv())
			{
				return true;
			}
		}
		return false;
	}

	public void AddSmithCountExp()
	{
		smithCountExp_.Add(1);
	}

	/// <summary>
	/// Returns the first entry in the given slot, or null.
	/// </summary>
	public object[] GetFarmMonster(int index)
	{
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			int[] point = (int[])field[0];
			if (point[1] == index)
			{
				return field;
			}
		}
		return null;
	}

	public void RemoveFarmMonster(int index)
	{
		// Walks backward so that removing an entry never shifts ones not yet visited. Every entry
		// in the slot is removed.
		for (int i = farmMonsters_.Size() - 1; 0 <= i; i--)
		{
			object[] field = farmMonsters_.ElementAt(i);
			int[] point = (int[])field[0];
			if (point[1] == index)
			{
				farmMonsters_.RemoveElementAt(i);
			}
		}
	}

	/// <summary>
	/// Both lookups happen before either slot changes. Otherwise the second lookup could find the
	/// entry just moved. If one slot is empty, only the filled entry moves.
	/// </summary>
	public void ChangeFarmMonster(int index_1, int index_2)
	{
		object[] field_1 = GetFarmMonster(index_1);
		object[] field_2 = GetFarmMonster(index_2);
		if (field_1 != null)
		{
			int[] point_1 = (int[])field_1[0];
			point_1[1] = index_2;
		}
		if (field_2 != null)
		{
			int[] point_2 = (int[])field_2[0];
			point_2[1] = index_1;
		}
	}

	/// <summary>
	/// The slot range is half-open: min is included and max is not.
	/// </summary>
	public java.util.Vector<object[]> GetFarmMonsters(int min, int max)
	{
		java.util.Vector<object[]> result = new java.util.Vector<object[]>();
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			int[] point = (int[])field[0];
			int index = point[1];
			if (min <= index && index < max)
			{
				result.Add(field);
			}
		}
		return result;
	}

	/// <summary>
	/// Accepts only an Egg or a Monster and silently drops anything else. The slot is not checked
	/// for occupancy or range.
	/// </summary>
	public void AddFarmMonster(object obj, int index)
	{
		int type = -1;
		if (obj is Egg)
		{
			type = FARM_TYPE_EGG;
		}
		if (obj is Monster)
		{
			type = FARM_TYPE_MONSTER;
		}
		if (type == -1)
		{
			return;
		}
		farmMonsters_.Add(new object[] { new int[] { type, index }, obj });
	}

	/// <summary>
	/// Places the object in the lowest free slot below GetFarmMax. With slots 0, 1 and 3 taken it
	/// uses 2. When every slot is full nothing is added.
	/// </summary>
	public void AddFarmMonster(object obj)
	{
		int type = -1;
		if (obj is Egg)
		{
			type = FARM_TYPE_EGG;
		}
		if (obj is Monster)
		{
			type = FARM_TYPE_MONSTER;
		}
		if (type == -1)
		{
			return;
		}
		int index = -1;
		for (int i = 0; i < GetFarmMax(); i++)
		{
			bool flag = true;
			for (int j = 0; j < farmMonsters_.Size(); j++)
			{
				object[] field = farmMonsters_.ElementAt(j);
				int[] point = (int[])field[0];
				if (point[1] == i)
				{
					flag = false;
					break;
				}
			}
			if (flag == true)
			{
				index = i;
				break;
			}
		}
		if (index == -1)
		{
			return;
		}
		farmMonsters_.Add(new object[] { new int[] { type, index }, obj });
	}

	public bool IsAddFarmMonster()
	{
		// Counts all entries, eggs included, against the farm cap.
		return farmMonsters_.Size() + 1 <= GetFarmMax();
	}

	/// <summary>
	/// Counts monsters whose model id matches, skipping eggs. GetFarmMonsterNum2 does the same from
	/// a raw id.
	/// </summary>
	public int GetFarmMonsterNum(data.EnemyModel model)
	{
		int num = 0;
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (!(field[1] is Monster))
			{
				continue;
			}
			if (model.id_ == ((Monster)field[1]).GetModel().id_)
			{
				num += 1;
			}
		}
		return num;
	}

	public int GetFarmMonsterNum2(int modelID)
	{
		int num = 0;
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (!(field[1] is Monster))
			{
				continue;
			}
			if (modelID == ((Monster)field[1]).GetModel().id_)
			{
				num += 1;
			}
		}
		return num;
	}

	/// <summary>
	/// Integer mean level of the matching monsters: levels 3 and 6 give 4. Returns 0 when there are
	/// none, which avoids dividing by zero.
	/// </summary>
	public int GetFarmMonsterTypeLev(int modelID)
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (!(field[1] is Monster))
			{
				continue;
			}
			if (modelID == ((Monster)field[1]).GetModel().id_)
			{
				num += 1;
				num2 += ((Monster)field[1]).lv_;
			}
		}
		if (num == 0)
		{
			return 0;
		}
		return num2 / num;
	}

	public int GetFarmMonsterAllNum()
	{
		int num = 0;
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (!(field[1] is Monster))
			{
				continue;
			}
			num += 1;
		}
		return num;
	}

	/// <summary>
	/// Same integer mean, taken over every monster in the farm.
	/// </summary>
	public int GetFarmMonsterLev()
	{
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < farmMonsters_.Size(); i++)
		{
			object[] field = farmMonsters_.ElementAt(i);
			if (!(field[1] is Monster))
			{
				continue;
			}
			num += 1;
			num2 += ((Monster)field[1]).lv_;
		}
		if (num == 0)
		{
			return 0;
		}
		return num2 / num;
	}

	public int GetKeepMonsterMax()
	{
		return _getKeepMonsterMax(false);
	}

	/// <summary>
	/// The default is 1. With a ship whose maxForceNum_ has an entry at shipExtensionNum_, the
	/// value becomes that entry minus 1 plus the buy counts of all type-10 medal items. It is
	/// floored at 1 and then doubled. An entry of 4 with 2 bought gives (3+2)×2 = 10.
	/// </summary>
	private int _getKeepMonsterMax(bool battle)
	{
		int num = 1;
		if (currentShip_ != null && ext.util.Lib.CheckLength(bririlin.unity.secure.XInt.ToArray(currentShip_.GetShip().GetModel().maxForceNum_), shipExtensionNum_.Get()))
		{
			num = bririlin.unity.secure.XInt.ToArray(currentShip_.GetShip().GetModel().maxForceNum_)[shipExtensionNum_.Get()] - 1;
			for (int i = 0; i < apdat_.medalList_.Length; i++)
			{
				data.MedalItem item = apdat_.medalList_[i];
				if (item.type_ == 10)
				{
					num += item.buyCount_;
				}
			}
		}
		if (num < 1)
		{
			num = 1;
		}
		return num * 2;
	}

	public int GetBattleMonsterMax()
	{
		// Half the keep cap, so 10 becomes 5.
		return _getKeepMonsterMax(true) / 2;
	}

	public int GetBattleMonsterNum()
	{
		// Counts monsters in human group 0 that are not extra-force. GetKeepMonsterNum counts all
		// monsters in that group.
		int num = 0;
		for (int i = 0; i < apdat_.humans_[0].Size(); i++)
		{
			Human human = (Human)apdat_.humans_[0].ElementAt(i);
			if (human.crew_ is Monster && human.isExtForce_ == ManageData.FALSE)
			{
				num += 1;
			}
		}
		return num;
	}

	public bool CheckBattleMonsterAdd(int add)
	{
		return GetBattleMonsterNum() + add <= GetBattleMonsterMax();
	}

	public int GetKeepMonsterNum()
	{
		int num = 0;
		for (int i = 0; i < apdat_.humans_[0].Size(); i++)
		{
			Human human = (Human)apdat_.humans_[0].ElementAt(i);
			if (human.crew_ is Monster)
			{
				num += 1;
			}
		}
		return num;
	}

	public int GetTotalQuestScore()
	{
		// Sums questScore_ across every course and every land area.
		int num = 0;
		for (int i = 0; i < apdat_.courseDataList_.Length; i++)
		{
			num += apdat_.courseDataList_[i].questScore_.Get();
		}
		for (int j = 0; j < apdat_.landAreaList_.Length; j++)
		{
			num += apdat_.landAreaList_[j].questScore_.Get();
		}
		return num;
	}

	public int GetWorldPow()
	{
		// Stored base power plus each wharf area's GetPower().
		int num = worldPow_.Get();
		for (int i = 0; i < apdat_.wharfAreaList_.Length; i++)
		{
			data.WharfArea area = apdat_.wharfAreaList_[i];
			num += area.GetPower();
		}
		return num;
	}

	public static string GetPointName(int type)
	{
		// Any type other than the two point types returns an empty string.
		string str = string.Empty;
		if (type == POINT_RESOURCES)
		{
			str = "物資".TranslateText();
		}
		if (type == POINT_MEDAL)
		{
			str = "メダル".TranslateText();
		}
		return str;
	}

	public static string GetLowCostText(int type)
	{
		// An unknown type passes an empty string to LT.
		string str = string.Empty;
		if (type == LOW_COST_MONEY)
		{
			str = "お金".TranslateText();
		}
		if (type == LOW_COST_RESOURCES)
		{
			str = GetPointName(POINT_RESOURCES);
		}
		if (type == LOW_COST_MEDAL)
		{
			str = GetPointName(POINT_MEDAL);
		}
		if (type == LOW_COST_STAMINA)
		{
			str = "スタミナ".TranslateText();
		}
		return form.MyFormBase.LT("", str);
	}

	public static form.SubForm CreateLowMedalDialog()
	{
		return CreateLowCostDialog(LOW_COST_MEDAL, 0);
	}

	private object UpdateRealTimeData_lock = new object();

    }
}
