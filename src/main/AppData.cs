/*
 * Defines AppData, a subclass of bririlin.unity.ui.SaveRecorder, which holds the game's integer
 * constants and its shared runtime fields. Constants are grouped by name prefix. Some groups
 * number resource sets, others number the entries whose prefixes echo those set names, and others
 * number save-record slots and time units. Many groups end in an _END value that is one past the
 * highest index and so sizes arrays and bounds loops. The fields hold form and ResourceManager
 * references, two Property save records, the data-table arrays, human and merchant lists, and
 * bookkeeping values. Only eventMsgs_, humans_ and p904_ get values here; every other field starts
 * null, zero or false.
 */
using UnityEngine;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using effect;
using game;
using form;

namespace main
{
	public partial class AppData : bririlin.unity.ui.SaveRecorder
	{

		#region 定数
		/// <summary>
		/// YES is 0 and NO is 1, so a stored zero means yes. A test written as value != 0 would
		/// treat NO as true, so compare against these names instead. The sbyte range of -128..127
		/// holds both values.
		/// </summary>
		public const sbyte YES = 0;
		public const sbyte NO = 1;

		/// <summary>
		/// The PARAM ids run 0..5 with no gaps, one per stat in the order shown. PARAM_END, which
		/// is 6, is one past the last id, so a loop with p from 0 while p &lt; PARAM_END visits HP
		/// through WISE, and an array of length PARAM_END has one slot per stat.
		/// </summary>
		public const int PARAM_HP = 0;
		public const int PARAM_SP = 1;
		public const int PARAM_ATK = 2;
		public const int PARAM_DEF = 3;
		public const int PARAM_SPD = 4;
		public const int PARAM_WISE = 5;
		public const int PARAM_END = 6;

		/// <summary>
		/// The KNOW ids run 0..6 with no gaps. Unlike most groups here they have no _END value, so
		/// a loop or array over them must be bounded by KNOW_SECRET + 1, which is 7.
		/// </summary>
		public const int KNOW_NEAR = 0;
		public const int KNOW_DISTANCE = 1;
		public const int KNOW_SEAMAN = 2;
		public const int KNOW_INQUIRER = 3;
		public const int KNOW_WORKER = 4;
		public const int KNOW_BRAVERY = 5;
		public const int KNOW_SECRET = 6;

		/// <summary>
		/// REGIST_WAIT is a plain value of 8. It is not the save-slot index SYSSAVEI_REGIST_WAIT,
		/// which is 5, and the two cannot be swapped without reading or writing the wrong number.
		/// </summary>
		public const int REGIST_WAIT = 8;

		/// <summary>
		/// The FORMID ids run 0..7 with no gaps. Only three form fields exist in this class
		/// (frmBoot_, frmTitle_ and frmGame_), so the other five ids have no matching field here.
		/// </summary>
		public const int FORMID_BOOT = 0;
		public const int FORMID_TITLE = 1;
		public const int FORMID_GAME = 2;
		public const int FORMID_RANK = 3;
		public const int FORMID_SUB = 4;
		public const int FORMID_DEBUG = 5;
		public const int FORMID_PRINT = 6;
		public const int FORMID_SUGOROKU = 7;







		/// <summary>
		/// The RES ids run 0..32 with no gaps, and each has a twin in the RSRES group below with
		/// the same value. For example, RES_XLS and RSRES_XLS are both 0, and RES_NET_BATTLE and
		/// RSRES_NET_BATTLE are both 32. Adding a resource set means adding the same number to both
		/// groups and moving RES_END, or the two groups stop lining up.
		/// </summary>
		public const int RES_XLS = 0;
		public const int RES_COM = 1;
		public const int RES_SOUND = 2;

		public const int RES_EVENT = 3;

		public const int RES_GAME = 4;

		public const int RES_TITLE = 5;
		public const int RES_DECK_MAP = 6;
		public const int RES_SHIP_IN_MAP = 7;
		public const int RES_SHIP_IN_CHIP = 8;
		public const int RES_DECK_BASE = 9;
		public const int RES_DECK_OBJ = 10;
		public const int RES_BODY = 11;
		public const int RES_HEAD = 12;
		public const int RES_ENEMY = 13;
		public const int RES_WINDOW = 14;
		public const int RES_BULLET = 15;
		public const int RES_EFFECT = 16;
		public const int RES_ITEM_ELEMENT = 17;
		public const int RES_LAND_CHIP = 18;
		public const int RES_LAND_MAP = 19;
		public const int RES_WORLD_CHIP = 20;
		public const int RES_WORLD_MAP = 21;
		public const int RES_WHARF_CHIP = 22;
		public const int RES_WHARF_MAP = 23;
		public const int RES_SEARCH_BACK = 24;
		public const int RES_WEAPON = 25;
		public const int RES_MEAL = 26;
		public const int RES_ARM = 27;
		public const int RES_MERCHANT = 28;
		public const int RES_EGG = 29;
		public const int RES_LINEUP = 30;
		public const int RES_EX_EVENT = 31;
		public const int RES_NET_BATTLE = 32;

		/// <summary>
		/// RES_END is 33, one past RES_NET_BATTLE. The RSRES group has no end value of its own, but
		/// because its values match, 33 is also one past RSRES_NET_BATTLE.
		/// </summary>
		public const int RES_END = 33;



		/// <summary>
		/// RS_SYSTEM and RS_RESOURCE are the two top-level ids, 0 and 1. The RSSYS and RSRES groups
		/// below echo their names and restart numbering at 0, so an RSSYS id and an RSRES id with
		/// the same value are different records.
		/// </summary>
		public const int RS_SYSTEM = 0;
		public const int RS_RESOURCE = 1;

		/// <summary>
		/// The RSSYS ids run 0..6. Slot numbers 1 and 2 go to the two game saves, so a game-slot
		/// number n equals RSSYS_SAVE1 + n - 1; slot 2 gives 1 + 1 = 2. Only one backup id and one
		/// mirror id exist for game saves, against two game slots, while the system save has its
		/// own backup (3) and mirror (5).
		/// </summary>
		public const int RSSYS_SYSSAVE = 0;
		public const int RSSYS_SAVE1 = 1;
		public const int RSSYS_SAVE2 = 2;

		public const int RSSYS_SYSSAVE_BACKUP = 3;
		public const int RSSYS_SAVE_BACKUP = 4;
		public const int RSSYS_SYSSAVE_MIRROR = 5;
		public const int RSSYS_SAVE_MIRROR = 6;

		/// <summary>
		/// These values must stay equal to their RES twins above. The group has no gaps from 0 to
		/// 32 and no end value, so RES_END bounds it.
		/// </summary>
		public const int RSRES_XLS = 0;
		public const int RSRES_COM = 1;
		public const int RSRES_SOUND = 2;
		public const int RSRES_EVENT = 3;
		public const int RSRES_GAME = 4;
		public const int RSRES_TITLE = 5;
		public const int RSRES_DECK_MAP = 6;
		public const int RSRES_SHIP_IN_MAP = 7;
		public const int RSRES_SHIP_IN_CHIP = 8;
		public const int RSRES_DECK_BASE = 9;
		public const int RSRES_DECK_OBJ = 10;
		public const int RSRES_BODY = 11;
		public const int RSRES_HEAD = 12;
		public const int RSRES_ENEMY = 13;
		public const int RSRES_WINDOW = 14;
		public const int RSRES_BULLET = 15;
		public const int RSRES_EFFECT = 16;
		public const int RSRES_ITEM_ELEMENT = 17;
		public const int RSRES_LAND_CHIP = 18;
		public const int RSRES_LAND_MAP = 19;
		public const int RSRES_WORLD_CHIP = 20;
		public const int RSRES_WORLD_MAP = 21;
		public const int RSRES_WHARF_CHIP = 22;
		public const int RSRES_WHARF_MAP = 23;
		public const int RSRES_SEARCH_BACK = 24;
		public const int RSRES_WEAPON = 25;
		public const int RSRES_MEAL = 26;
		public const int RSRES_ARM = 27;
		public const int RSRES_MERCHANT = 28;
		public const int RSRES_EGG = 29;
		public const int RSRES_LINEUP = 30;
		public const int RSRES_EX_EVENT = 31;
		public const int RSRES_NET_BATTLE = 32;

		/// <summary>
		/// The RESCOM ids are sparse. There is no 0, and 8, 14, 17, 22 to 25, 32, 34, 39 and 75 are
		/// skipped. The highest value is 101 (RESCOM_SEB_SYSTEM_BALLOON), so any array indexed
		/// directly by these ids needs at least 102 elements, with holes at the skipped values. No
		/// _END value exists, so a loop cannot be bounded by one.
		/// </summary>
		public const int RESCOM_SEB_CURSOR = 1;
		public const int RESCOM_SEB_FINGER_D = 2;
		public const int RESCOM_SEB_FINGER_L = 3;
		public const int RESCOM_SEB_FINGER_R = 4;
		public const int RESCOM_SEB_FOCUS = 5;
		public const int RESCOM_SEB_FUKIDASHI_BASE = 6;
		public const int RESCOM_SEB_FUKIDASHI = 7;

		public const int RESCOM_SEB_GET = 9;
		public const int RESCOM_SEB_MAX = 10;
		public const int RESCOM_SEB_NUM_SEARCH = 11;
		public const int RESCOM_SEB_MINI_ARW = 12;
		public const int RESCOM_SEB_NEW = 13;
		public const int RESCOM_SEB_POPUP = 15;
		public const int RESCOM_SEB_NUM1 = 16;
		public const int RESCOM_SEB_SCROLL_ARROW = 18;
		public const int RESCOM_SEB_SCROLL_UI = 19;
		public const int RESCOM_SEB_PUSH_BLINK = 20;
		public const int RESCOM_SEB_SURPRISE = 21;
		public const int RESCOM_SEB_NUM2 = 26;
		/// <summary>
		/// Variants sharing a stem are not always neighbours. NUM_3_0 is 27 while NUM_3_1 is 53,
		/// next to NUM_4_0 (54) and NUM_4_1 (55), so a variant id cannot be found by adding 1 to
		/// the _0 id of the 3 series.
		/// </summary>
		public const int RESCOM_SEB_NUM_3_0 = 27;
		public const int RESCOM_SEB_NUM_RED = 28;
		public const int RESCOM_SEB_DEVELOP_GAUGE = 29;
		public const int RESCOM_SEB_NUM_YELLOW_2 = 30;
		public const int RESCOM_SEB_NUM_BLUE = 31;
		public const int RESCOM_SEB_FEEL_ICON_BATU = 33;
		public const int RESCOM_SEB_NUM_CRITICAL = 35;
		public const int RESCOM_SEB_PUSHBLINK_2 = 36;
		public const int RESCOM_SEB_NUM_MINI = 37;
		public const int RESCOM_SEB_MATER = 38;
		public const int RESCOM_SEB_SIDE_BALLOON = 40;
		public const int RESCOM_SEB_MAPCHIP_CHANGE = 41;
		public const int RESCOM_SEB_DEVELOP_GAUGE_RED = 42;
		public const int RESCOM_SEB_RANK_ARW = 43;
		public const int RESCOM_SEB_RESEARCH_POINT_ICON = 44;
		public const int RESCOM_SEB_NUM_MINI_GREEN = 45;
		public const int RESCOM_SEB_NUM_MINI_RED = 46;
		public const int RESCOM_SEB_ICON_ACCESSORIES = 47;
		public const int RESCOM_SEB_ICON_BODY = 48;
		public const int RESCOM_SEB_ICON_HEAD = 49;
		public const int RESCOM_SEB_ICON_ITEM = 50;
		public const int RESCOM_SEB_ICON_WEAPON = 51;
		public const int RESCOM_SEB_COMPATI = 52;
		public const int RESCOM_SEB_NUM_3_1 = 53;
		public const int RESCOM_SEB_NUM_4_0 = 54;
		public const int RESCOM_SEB_NUM_4_1 = 55;
		public const int RESCOM_SEB_NUM_MINI_TIME = 56;
		public const int RESCOM_SEB_CHANGE_CURSOR = 57;
		public const int RESCOM_SEB_GRADE = 58;
		public const int RESCOM_SEB_ANALYZE_GAUGE = 59;
		public const int RESCOM_SEB_ROLL_MONEY = 60;
		public const int RESCOM_SEB_MINIMAX = 61;
		public const int RESCOM_SEB_KNOW_ICON = 62;
		public const int RESCOM_SEB_KNOW_MATER = 63;
		public const int RESCOM_SEB_SCROLLBAR_ARROW = 64;
		public const int RESCOM_SEB_BUILD_ICON = 65;
		public const int RESCOM_SEB_BUILD_GAUGE_ICON = 66;
		public const int RESCOM_SEB_UP_DOWN = 67;
		public const int RESCOM_SEB_BATTLE_GAUGE_PLAYER = 68;
		public const int RESCOM_SEB_BATTLE_GAUGE_ENEMY = 69;
		public const int RESCOM_SEB_KNOW_MATER_SHORT = 70;
		public const int RESCOM_SEB_LOCK = 71;
		public const int RESCOM_SEB_ICON_SKILL = 72;
		public const int RESCOM_SEB_WORK_POW = 73;
		public const int RESCOM_SEB_WEAPON_CLASS_ICON = 74;

		public const int RESCOM_SEB_HARD_MODE = 76;
		public const int RESCOM_SEB_PUSH = 77;
		public const int RESCOM_SEB_NUM18 = 78;

		public const int RESCOM_SEB_BARW = 79;

		public const int RESCOM_SEB_SIDE_VIEW_PAD_BACK = 80;
		public const int RESCOM_SEB_SIDE_VIEW_PAD_BUTTON = 81;
		public const int RESCOM_SEB_SIDE_VIEW_PAD_OPEN = 82;
		public const int RESCOM_SEB_SAVELOAD = 83;

		public const int RESCOM_SEB_CITY_PRIZE_ICON = 84;

		public const int RESCOM_SEB_GOODS = 85;
		public const int RESCOM_SEB_NUM_DICE = 86;
		public const int RESCOM_SEB_ROLLMONEY_3 = 87;

		public const int RESCOM_SEB_SELECT_BUTTON = 88;
		public const int RESCOM_SEB_BACK_BUTTON = 89;

		public const int RESCOM_SEB_SHORTCUT_ICON = 90;

		public const int RESCOM_SEB_FUKIDASHI_LONG = 91;
		public const int RESCOM_SEB_AUTO_SAVE = 92;
		public const int RESCOM_SEB_HIGH_SPEED_BUTTON = 93;
		public const int RESCOM_SEB_WHISTLE_BUTTON = 94;
		public const int RESCOM_SEB_HAND_CATCH = 95;
		public const int RESCOM_SEB_ATTRIBUTE_ICON = 96;
		public const int RESCOM_SEB_CHEER_BUTTON = 97;
		public const int RESCOM_SEB_NIGHTMARE_MODE = 98;
		public const int RESCOM_SEB_ICON_DATATRANSFER = 99;
		public const int RESCOM_SEB_MIGRATION = 100;
		public const int RESCOM_SEB_SYSTEM_BALLOON = 101;

		/// <summary>
		/// The two cursor values are 0 for CURSOR_NORMAL and 1 for CURSOR_NO. They are independent
		/// of the RESCOM cursor entries above.
		/// </summary>
		public const int CURSOR_NORMAL = 0;
		public const int CURSOR_NO = 1;

		/// <summary>
		/// The RESTITLE group has only two ids, 0 and 1, and restarts at 0. It shares values with
		/// RESGAME and RESCOM, but those are different entries.
		/// </summary>
		public const int RESTITLE_SEB_BG = 0;
		public const int RESTITLE_SEB_MENU = 1;

		/// <summary>
		/// The RESGAME ids run 0..101 with 8, 24, 31 and 33 skipped. There is no _END value, so
		/// code that walks them must bound on RESGAME_SEB_MOVIE_HEAL_STAMINA + 1, which is 102, and
		/// expect holes.
		/// </summary>
		public const int RESGAME_SEB_DESTRUCT = 0;
		public const int RESGAME_SEB_BUILD = 1;
		public const int RESGAME_SEB_POINT_BAR = 2;
		public const int RESGAME_SEB_UPINFOBAR = 3;
		public const int RESGAME_SEB_OPERATOR = 4;
		public const int RESGAME_SEB_SEA = 5;
		public const int RESGAME_SEB_NODE = 6;
		public const int RESGAME_SEB_LADDER = 7;

		public const int RESGAME_SEB_BTMBAR = 9;
		public const int RESGAME_SEB_CHAR_CIRCLE = 10;
		public const int RESGAME_SEB_SELECT = 11;
		public const int RESGAME_SEB_AURA = 12;
		public const int RESGAME_SEB_BATTLE_MISS = 13;
		public const int RESGAME_SEB_BATTLE_STAN = 14;
		public const int RESGAME_SEB_HOUSE_WAIT = 15;
		public const int RESGAME_SEB_MAP_CHANGE = 16;
		public const int RESGAME_SEB_INFO_FRAME = 17;
		public const int RESGAME_SEB_CURSOR_INFO = 18;
		public const int RESGAME_SEB_KINGS_WAIT = 19;
		public const int RESGAME_SEB_KINGS_SIT = 20;
		public const int RESGAME_SEB_LAND_PARENT_CURSOR = 21;
		public const int RESGAME_SEB_LAND_CURSOR = 22;
		public const int RESGAME_SEB_PIRATE_SHIP = 23;

		public const int RESGAME_SEB_STAMINA_GAUGE = 25;
		public const int RESGAME_SEB_STAMINA = 26;
		public const int RESGAME_SEB_RANK = 27;
		public const int RESGAME_SEB_ROLL_MONEY = 28;
		public const int RESGAME_SEB_RANK_GAUGE = 29;
		public const int RESGAME_SEB_TIME_BALLOON = 30;

		public const int RESGAME_SEB_SELECT_2_2 = 32;

		public const int RESGAME_SEB_SEARCH_FRAME = 34;
		public const int RESGAME_SEB_CASKET_LEFT = 35;
		public const int RESGAME_SEB_CASKET_RIGHT = 36;
		public const int RESGAME_SEB_DISCOVERY = 37;

		public const int RESGAME_SEB_SEARCH_BATTLE_GAUGE_PLAYER = 38;
		public const int RESGAME_SEB_SEARCH_BATTLE_GAUGE_ENEMY = 39;

		public const int RESGAME_SEB_VS = 40;
		public const int RESGAME_SEB_DUST = 41;
		public const int RESGAME_SEB_WIN_LOSE = 42;
		public const int RESGAME_SEB_GOAL_FLAG = 43;
		public const int RESGAME_SEB_BOAT = 44;
		public const int RESGAME_SEB_ZZZ = 45;
		public const int RESGAME_SEB_EMPTY_ROOM = 46;
		public const int RESGAME_SEB_ANALYZE_BOX = 47;
		public const int RESGAME_SEB_BIG_MONEY_BAG = 48;

		public const int RESGAME_SEB_MAP_CHANGE_BALLOON_ENEMY = 49;
		public const int RESGAME_SEB_MAP_CHANGE_BALLOON_WAREHOUSE = 50;
		public const int RESGAME_SEB_EVENT_SHIP = 51;
		public const int RESGAME_SEB_EVENT_WAVE = 52;
		public const int RESGAME_SEB_MAP_CHANGE_FONT = 53;
		public const int RESGAME_SEB_EFFECT_BALLOON = 54;
		public const int RESGAME_SEB_BUILD_EFFECT = 55;
		public const int RESGAME_SEB_CASKET_BAG = 56;
		public const int RESGAME_SEB_QUEST_GET_CASKET = 57;
		public const int RESGAME_SEB_EVENT_WHARF = 58;
		public const int RESGAME_SEB_DIV_INFORBAR = 59;
		public const int RESGAME_SEB_FRIEND_WAIT = 60;
		public const int RESGAME_SEB_WHARF_CURSOR = 61;
		public const int RESGAME_SEB_ANCHORING = 62;
		public const int RESGAME_SEB_HIDE_CHIP = 63;
		public const int RESGAME_SEB_HIDE_HEIGHT = 64;
		public const int RESGAME_SEB_EXP = 65;

		public const int RESGAME_SEB_CHARACTER = 66;
		public const int RESGAME_SEB_SKILL_FONT = 67;
		public const int RESGAME_SEB_TOUCH_ARROW = 68;

		public const int RESGAME_SEB_TOUCH_SCR_ARW = 69;
		public const int RESGAME_SEB_TOUCH_SCR_BAR = 70;
		public const int RESGAME_SEB_AREA_CURSOR = 71;

		public const int RESGAME_SEB_OPE_SURVEY = 72;

		public const int RESGAME_SEB_PIRATE_ENEMY_SHIP = 73;

		public const int RESGAME_SEB_BOSS_BATTLE = 74;
		public const int RESGAME_SEB_REFORM = 75;

		public const int RESGAME_SEB_RARE = 76;
		public const int RESGAME_SEB_NET_SHIP = 77;
		public const int RESGAME_SEB_NET_SHIP_RIGHT = 78;

		public const int RESGAME_SEB_SHOPPING = 79;
		public const int RESGAME_SEB_EVENT_DAY = 80;
		public const int RESGAME_SEB_WEEKLY_BONUS_ADD = 81;
		public const int RESGAME_SEB_WEEKLY_BONUS_SALE = 82;
		public const int RESGAME_SEB_BONUS_MONTH = 83;
		public const int RESGAME_SEB_BONUS_WEEKLY = 84;

		public const int RESGAME_SEB_CHARACTER_MONSTER = 85;

		public const int RESGAME_SEB_ACTIVE_GAUGE = 86;
		public const int RESGAME_SEB_AURA_GAUGE = 87;
		public const int RESGAME_SEB_AURA_ACTIVE_GAUGE = 88;
		public const int RESGAME_SEB_BUILD_BONUS = 89;
		public const int RESGAME_SEB_NETBATTLE_BONUS = 90;
		public const int RESGAME_SEB_SHOP_MATER_TYPE = 91;
		public const int RESGAME_SEB_SHOP_MATER = 92;
		public const int RESGAME_SEB_SHOP_FONT = 93;
		public const int RESGAME_SEB_MAP_CHANGE_CURSOR = 94;
		public const int RESGAME_SEB_GOLD_PASS = 95;
		public const int RESGAME_SEB_ON_OFF = 96;
		public const int RESGAME_SEB_CAMPAINGN_TARGET = 97;
		public const int RESGAME_SEB_GOODS_FONT = 98;
		public const int RESGAME_SEB_MAP_EFFECT = 99;
		public const int RESGAME_SEB_BALLOON_NEW = 100;
		public const int RESGAME_SEB_MOVIE_HEAL_STAMINA = 101;



		/// <summary>
		/// The RESLANDMAP ids run 0..13 without gaps, then jump to 37 for MAP_SIDE. The RESWHARF
		/// ids go on from 14 and later use 77..82, so the land-map and wharf groups never share a
		/// value.
		/// </summary>
		public const int RESLANDMAP_SEB_HEIGHT = 0;
		public const int RESLANDMAP_SEB_BASE_CHIP = 1;
		public const int RESLANDMAP_SEB_BG = 2;
		public const int RESLANDMAP_SEB_CLOUD = 3;
		public const int RESLANDMAP_SEB_CHIP_HOME = 4;
		public const int RESLANDMAP_SEB_CHIP_00 = 5;
		public const int RESLANDMAP_SEB_WAVE_S = 6;
		public const int RESLANDMAP_SEB_WAVE_L = 7;
		public const int RESLANDMAP_SEB_SHOAL_L = 8;
		public const int RESLANDMAP_SEB_SHOAL_R = 9;
		public const int RESLANDMAP_SEB_CHIP_LAND = 10;
		public const int RESLANDMAP_SEB_HIDE_CHIP = 11;
		public const int RESLANDMAP_SEB_PORT = 12;
		public const int RESLANDMAP_SEB_MOVE_POINT = 13;
		public const int RESLANDMAP_SEB_MAP_SIDE = 37;

		/// <summary>
		/// SHOP_LV_00 to SHOP_LV_04 are the consecutive values 15..19. The level-n id is therefore
		/// RESWHARF_SEB_SHOP_LV_00 + n; level 3 gives 15 + 3 = 18, which is SHOP_LV_03.
		/// </summary>
		public const int RESWHARF_SEB_SIGNBORD = 14;
		public const int RESWHARF_SEB_SHOP_LV_00 = 15;
		public const int RESWHARF_SEB_SHOP_LV_01 = 16;
		public const int RESWHARF_SEB_SHOP_LV_02 = 17;
		public const int RESWHARF_SEB_SHOP_LV_03 = 18;
		public const int RESWHARF_SEB_SHOP_LV_04 = 19;

		/// <summary>
		/// The SOFUKO, EGG and BRIRILIN variants each have only LV_00 and LV_01, at 77/78, 79/80
		/// and 81/82. Each LV_01 is its LV_00 plus 1, but the 15 + n formula above does not reach
		/// them.
		/// </summary>
		public const int RESWHARF_SEB_SHOP_LV_00_SOFUKO = 77;
		public const int RESWHARF_SEB_SHOP_LV_01_SOFUKO = 78;
		public const int RESWHARF_SEB_SHOP_LV_00_EGG = 79;
		public const int RESWHARF_SEB_SHOP_LV_01_EGG = 80;
		public const int RESWHARF_SEB_SHOP_LV_00_BRIRILIN = 81;
		public const int RESWHARF_SEB_SHOP_LV_01_BRIRILIN = 82;


		/// <summary>
		/// The directional groups come in fours, in the order up, right, down, left. So base + d
		/// for d = 0..3 picks a direction; for example, EQUIP_WALK_UP 4 + 2 = 6, which is
		/// EQUIP_WALK_DOWN. This holds for the WALK, EQUIP_WALK, SIT, EQUIP_SHOCK, EQUIP_DASH,
		/// BOAT, LIFT_WALK, BANZAI, DOWN, WAIT, EQUIP_WAIT, SWIM_WALK, SIT_MOVE and EQUIP_GUARD
		/// groups.
		/// </summary>
		public const int RESBODY_SEB_WALK_UP = 0;
		public const int RESBODY_SEB_WALK_RIGHT = 1;
		public const int RESBODY_SEB_WALK_DOWN = 2;
		public const int RESBODY_SEB_WALK_LEFT = 3;
		public const int RESBODY_SEB_EQUIP_WALK_UP = 4;
		public const int RESBODY_SEB_EQUIP_WALK_RIGHT = 5;
		public const int RESBODY_SEB_EQUIP_WALK_DOWN = 6;
		public const int RESBODY_SEB_EQUIP_WALK_LEFT = 7;
		public const int RESBODY_SEB_SIT_UP = 8;
		public const int RESBODY_SEB_SIT_RIGHT = 9;
		public const int RESBODY_SEB_SIT_DOWN = 10;
		public const int RESBODY_SEB_SIT_LEFT = 11;
		/// <summary>
		/// MEAL has only UP (12) and DOWN (13). Adding a four-way direction offset to MEAL_UP would
		/// land in the EQUIP_SHOCK ids, so the base + d rule does not apply here.
		/// </summary>
		public const int RESBODY_SEB_MEAL_UP = 12;
		public const int RESBODY_SEB_MEAL_DOWN = 13;
		public const int RESBODY_SEB_EQUIP_SHOCK_UP = 14;
		public const int RESBODY_SEB_EQUIP_SHOCK_RIGHT = 15;
		public const int RESBODY_SEB_EQUIP_SHOCK_DOWN = 16;
		public const int RESBODY_SEB_EQUIP_SHOCK_LEFT = 17;
		public const int RESBODY_SEB_SLEEP = 18;
		/// <summary>
		/// BUILD_MOTION_LEFT is 19 but BUILD_MOTION_RIGHT is 33, so the two sides are not one
		/// apart. Code that turns one side into the other must name both constants.
		/// </summary>
		public const int RESBODY_SEB_BUILD_MOTION_LEFT = 19;
		/// <summary>
		/// For two-sided pairs that are neighbours, the order is RIGHT then LEFT. This covers
		/// CASKET_OPEN (20, 21), JOY_JUMP (26, 27), THROW (52, 53), LOSE (54, 55), HAND (65, 66)
		/// and DANCE (74, 75). PAT_ANIMAL below reverses it.
		/// </summary>
		public const int RESBODY_SEB_CASKET_OPEN_RIGHT = 20;
		public const int RESBODY_SEB_CASKET_OPEN_LEFT = 21;
		public const int RESBODY_SEB_EQUIP_DASH_UP = 22;
		public const int RESBODY_SEB_EQUIP_DASH_RIGHT = 23;
		public const int RESBODY_SEB_EQUIP_DASH_DOWN = 24;
		public const int RESBODY_SEB_EQUIP_DASH_LEFT = 25;
		public const int RESBODY_SEB_JOY_JUMP_RIGHT = 26;
		public const int RESBODY_SEB_JOY_JUMP_LEFT = 27;
		public const int RESBODY_SEB_FLAG_ON = 28;

		public const int RESBODY_SEB_BOAT_UP = 29;
		public const int RESBODY_SEB_BOAT_RIGHT = 30;
		public const int RESBODY_SEB_BOAT_DOWN = 31;
		public const int RESBODY_SEB_BOAT_LEFT = 32;

		public const int RESBODY_SEB_BUILD_MOTION_RIGHT = 33;

		public const int RESBODY_SEB_LIFT_WALK_UP = 34;
		public const int RESBODY_SEB_LIFT_WALK_RIGHT = 35;
		public const int RESBODY_SEB_LIFT_WALK_DOWN = 36;
		public const int RESBODY_SEB_LIFT_WALK_LEFT = 37;
		public const int RESBODY_SEB_RESEARCH_GLASS = 38;
		public const int RESBODY_SEB_RESEARCH_HAMMER = 39;
		public const int RESBODY_SEB_RESEARCH_POWER_BOMB = 40;
		public const int RESBODY_SEB_BANZAI_UP = 41;
		public const int RESBODY_SEB_BANZAI_RIGHT = 42;
		public const int RESBODY_SEB_BANZAI_DOWN = 43;
		public const int RESBODY_SEB_BANZAI_LEFT = 44;

		public const int RESBODY_SEB_GET_ITEM = 45;
		public const int RESBODY_SEB_DOWN_UP = 46;
		public const int RESBODY_SEB_DOWN_RIGHT = 47;
		public const int RESBODY_SEB_DOWN_DOWN = 48;
		public const int RESBODY_SEB_DOWN_LEFT = 49;
		public const int RESBODY_SEB_CAPTURE = 50;
		public const int RESBODY_SEB_CAPTIVE_RAFT = 51;
		public const int RESBODY_SEB_THROW_RIGHT = 52;
		public const int RESBODY_SEB_THROW_LEFT = 53;
		public const int RESBODY_SEB_LOSE_RIGHT = 54;
		public const int RESBODY_SEB_LOSE_LEFT = 55;
		public const int RESBODY_SEB_WAIT_UP = 56;
		public const int RESBODY_SEB_WAIT_RIGHT = 57;
		public const int RESBODY_SEB_WAIT_DOWN = 58;
		public const int RESBODY_SEB_WAIT_LEFT = 59;
		public const int RESBODY_SEB_EQUIP_WAIT_UP = 60;
		public const int RESBODY_SEB_EQUIP_WAIT_RIGHT = 61;
		public const int RESBODY_SEB_EQUIP_WAIT_DOWN = 62;
		public const int RESBODY_SEB_EQUIP_WAIT_LEFT = 63;
		public const int RESBODY_SEB_LONG_WAIT = 64;
		public const int RESBODY_SEB_HAND_RIGHT = 65;
		public const int RESBODY_SEB_HAND_LEFT = 66;
		public const int RESBODY_SEB_SG_JUMP = 67;
		public const int RESBODY_SEB_SG_JUMP_LEFT = 68;
		public const int RESBODY_SEB_GET_ITEM_RIGHT = 69;
		public const int RESBODY_SEB_SWIM_WALK_UP = 70;
		public const int RESBODY_SEB_SWIM_WALK_RIGHT = 71;
		public const int RESBODY_SEB_SWIM_WALK_DOWN = 72;
		public const int RESBODY_SEB_SWIM_WALK_LEFT = 73;
		public const int RESBODY_SEB_DANCE_RIGHT = 74;
		public const int RESBODY_SEB_DANCE_LEFT = 75;
		public const int RESBODY_SEB_COOKING_UP = 76;
		public const int RESBODY_SEB_SIT_MOVE_UP = 77;
		public const int RESBODY_SEB_SIT_MOVE_RIGHT = 78;
		public const int RESBODY_SEB_SIT_MOVE_DOWN = 79;
		public const int RESBODY_SEB_SIT_MOVE_LEFT = 80;
		public const int RESBODY_SEB_BATH_BODY = 81;
		public const int RESBODY_SEB_DRINK = 82;
		public const int RESBODY_SEB_ARTIST = 83;
		public const int RESBODY_SEB_HARVEST = 84;
		/// <summary>
		/// This pair puts LEFT first: PAT_ANIMAL_LEFT is 85 and PAT_ANIMAL_RIGHY is 86. That is the
		/// opposite order from the other right/left pairs in this group.
		/// </summary>
		public const int RESBODY_SEB_PAT_ANIMAL_LEFT = 85;
		public const int RESBODY_SEB_PAT_ANIMAL_RIGHY = 86;
		public const int RESBODY_SEB_DRINK_WATER = 87;
		public const int RESBODY_SEB_PRAY = 88;
		public const int RESBODY_SEB_CLEANING = 89;
		public const int RESBODY_SEB_SWORD_GET = 90;
		public const int RESBODY_SEB_EQUIP_GUARD_UP = 91;
		public const int RESBODY_SEB_EQUIP_GUARD_RIGHT = 92;
		public const int RESBODY_SEB_EQUIP_GUARD_DOWN = 93;
		public const int RESBODY_SEB_EQUIP_GUARD_LEFT = 94;
		public const int RESBODY_SEB_SIT_UP_JOY = 95;
		public const int RESBODY_SEB_SIT_UP_FALL_INTO = 96;
		public const int RESBODY_SEB_DARTS_0 = 97;
		public const int RESBODY_SEB_DARTS_1 = 98;
		public const int RESBODY_SEB_DARTS_2 = 99;

		/// <summary>
		/// The facing attacks fill 100..171. Within each weapon, each strength (light, normal,
		/// heavy) has a block of four directions. Sword (100..123) and spear (124..147) add DOUBLE
		/// blocks after the single ones, while bow (148..159) and gun (160..171) have none. For
		/// example, SPEAR_HEAVY_DOWN = 124 + 2×4 + 2 = 134.
		/// </summary>
		public const int RESBODY_SEB_ATK_SWORD_LIGHT_UP = 100;
		public const int RESBODY_SEB_ATK_SWORD_LIGHT_RIGHT = 101;
		public const int RESBODY_SEB_ATK_SWORD_LIGHT_DOWN = 102;
		public const int RESBODY_SEB_ATK_SWORD_LIGHT_LEFT = 103;
		public const int RESBODY_SEB_ATK_SWORD_NORMAL_UP = 104;
		public const int RESBODY_SEB_ATK_SWORD_NORMAL_RIGHT = 105;
		public const int RESBODY_SEB_ATK_SWORD_NORMAL_DOWN = 106;
		public const int RESBODY_SEB_ATK_SWORD_NORMAL_LEFT = 107;
		public const int RESBODY_SEB_ATK_SWORD_HEAVY_UP = 108;
		public const int RESBODY_SEB_ATK_SWORD_HEAVY_RIGHT = 109;
		public const int RESBODY_SEB_ATK_SWORD_HEAVY_DOWN = 110;
		public const int RESBODY_SEB_ATK_SWORD_HEAVY_LEFT = 111;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_LIGHT_UP = 112;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_LIGHT_RIGHT = 113;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_LIGHT_DOWN = 114;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_LIGHT_LEFT = 115;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_NORMAL_UP = 116;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_NORMAL_RIGHT = 117;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_NORMAL_DOWN = 118;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_NORMAL_LEFT = 119;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_HEAVY_UP = 120;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_HEAVY_RIGHT = 121;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_HEAVY_DOWN = 122;
		public const int RESBODY_SEB_ATK_SWORD_DOUBLE_HEAVY_LEFT = 123;
		public const int RESBODY_SEB_ATK_SPEAR_LIGHT_UP = 124;
		public const int RESBODY_SEB_ATK_SPEAR_LIGHT_RIGHT = 125;
		public const int RESBODY_SEB_ATK_SPEAR_LIGHT_DOWN = 126;
		public const int RESBODY_SEB_ATK_SPEAR_LIGHT_LEFT = 127;
		public const int RESBODY_SEB_ATK_SPEAR_NORMAL_UP = 128;
		public const int RESBODY_SEB_ATK_SPEAR_NORMAL_RIGHT = 129;
		public const int RESBODY_SEB_ATK_SPEAR_NORMAL_DOWN = 130;
		public const int RESBODY_SEB_ATK_SPEAR_NORMAL_LEFT = 131;
		public const int RESBODY_SEB_ATK_SPEAR_HEAVY_UP = 132;
		public const int RESBODY_SEB_ATK_SPEAR_HEAVY_RIGHT = 133;
		public const int RESBODY_SEB_ATK_SPEAR_HEAVY_DOWN = 134;
		public const int RESBODY_SEB_ATK_SPEAR_HEAVY_LEFT = 135;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_LIGHT_UP = 136;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_LIGHT_RIGHT = 137;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_LIGHT_DOWN = 138;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_LIGHT_LEFT = 139;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_NORMAL_UP = 140;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_NORMAL_RIGHT = 141;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_NORMAL_DOWN = 142;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_NORMAL_LEFT = 143;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_HEAVY_UP = 144;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_HEAVY_RIGHT = 145;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_HEAVY_DOWN = 146;
		public const int RESBODY_SEB_ATK_SPEAR_DOUBLE_HEAVY_LEFT = 147;
		public const int RESBODY_SEB_ATK_BOW_LIGHT_UP = 148;
		public const int RESBODY_SEB_ATK_BOW_LIGHT_RIGHT = 149;
		public const int RESBODY_SEB_ATK_BOW_LIGHT_DOWN = 150;
		public const int RESBODY_SEB_ATK_BOW_LIGHT_LEFT = 151;
		public const int RESBODY_SEB_ATK_BOW_NORMAL_UP = 152;
		public const int RESBODY_SEB_ATK_BOW_NORMAL_RIGHT = 153;
		public const int RESBODY_SEB_ATK_BOW_NORMAL_DOWN = 154;
		public const int RESBODY_SEB_ATK_BOW_NORMAL_LEFT = 155;
		public const int RESBODY_SEB_ATK_BOW_HEAVY_UP = 156;
		public const int RESBODY_SEB_ATK_BOW_HEAVY_RIGHT = 157;
		public const int RESBODY_SEB_ATK_BOW_HEAVY_DOWN = 158;
		public const int RESBODY_SEB_ATK_BOW_HEAVY_LEFT = 159;
		public const int RESBODY_SEB_ATK_GUN_LIGHT_UP = 160;
		public const int RESBODY_SEB_ATK_GUN_LIGHT_RIGHT = 161;
		public const int RESBODY_SEB_ATK_GUN_LIGHT_DOWN = 162;
		public const int RESBODY_SEB_ATK_GUN_LIGHT_LEFT = 163;
		public const int RESBODY_SEB_ATK_GUN_NORMAL_UP = 164;
		public const int RESBODY_SEB_ATK_GUN_NORMAL_RIGHT = 165;
		public const int RESBODY_SEB_ATK_GUN_NORMAL_DOWN = 166;
		public const int RESBODY_SEB_ATK_GUN_NORMAL_LEFT = 167;
		public const int RESBODY_SEB_ATK_GUN_HEAVY_UP = 168;
		public const int RESBODY_SEB_ATK_GUN_HEAVY_RIGHT = 169;
		public const int RESBODY_SEB_ATK_GUN_HEAVY_DOWN = 170;
		public const int RESBODY_SEB_ATK_GUN_HEAVY_LEFT = 171;

		/// <summary>
		/// The side attacks fill 200..223 in R/L pairs, with R even and L = R + 1. The order is
		/// bow, spear (including its DOUBLE pairs), then gun, and there are no sword ids. Because
		/// the front block above runs sword, spear, bow, gun, a side id cannot be reached from a
		/// front id by one fixed offset.
		/// </summary>
		public const int RESBODY_SEB_SIDE_ATK_BOW_LIGHT_R = 200;
		public const int RESBODY_SEB_SIDE_ATK_BOW_LIGHT_L = 201;
		public const int RESBODY_SEB_SIDE_ATK_BOW_NORMAL_R = 202;
		public const int RESBODY_SEB_SIDE_ATK_BOW_NORMAL_L = 203;
		public const int RESBODY_SEB_SIDE_ATK_BOW_HEAVY_R = 204;
		public const int RESBODY_SEB_SIDE_ATK_BOW_HEAVY_L = 205;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_LIGHT_R = 206;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_LIGHT_L = 207;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_NORMAL_R = 208;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_NORMAL_L = 209;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_HEAVY_R = 210;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_HEAVY_L = 211;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_LIGHT_R = 212;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_LIGHT_L = 213;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_NORMAL_R = 214;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_NORMAL_L = 215;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_HEAVY_R = 216;
		public const int RESBODY_SEB_SIDE_ATK_SPEAR_DOUBLE_HEAVY_L = 217;
		public const int RESBODY_SEB_SIDE_ATK_GUN_LIGHT_R = 218;
		public const int RESBODY_SEB_SIDE_ATK_GUN_LIGHT_L = 219;
		public const int RESBODY_SEB_SIDE_ATK_GUN_NORMAL_R = 220;
		public const int RESBODY_SEB_SIDE_ATK_GUN_NORMAL_L = 221;
		public const int RESBODY_SEB_SIDE_ATK_GUN_HEAVY_R = 222;
		public const int RESBODY_SEB_SIDE_ATK_GUN_HEAVY_L = 223;

		/// <summary>
		/// The ids 300..305 are three RIGHT/LEFT pairs, with RIGHT even and LEFT one higher.
		/// </summary>
		public const int RESBODY_SEB_PIPE_RIGHT = 300;
		public const int RESBODY_SEB_PIPE_LEFT = 301;
		public const int RESBODY_SEB_MINI_DANCE_RIGHT = 302;
		public const int RESBODY_SEB_MINI_DANCE_LEFT = 303;

		public const int RESBODY_SEB_PARAM_DOWN_RIGHT = 304;
		public const int RESBODY_SEB_PARAM_DOWN_LEFT = 305;


		/// <summary>
		/// SHADOW takes 0, so every four-way enemy group starts one later than its body twin. WALK
		/// is 1..4, ATTACK 5..8, BORT 14..17, DOUBLE_ATTACK 19..22, ALL_ATTACK 23..26, MAGIC_ATTACK
		/// 27..30, LIFT_WALK 32..35 and DASH 36..39, each ordered up, right, down, left. Walk-up is
		/// 0 in RESBODY but 1 here, so ids from one group cannot stand in for the other.
		/// </summary>
		public const int RESENEMY_SEB_SHADOW = 0;
		public const int RESENEMY_SEB_WALK_UP = 1;
		public const int RESENEMY_SEB_WALK_RIGHT = 2;
		public const int RESENEMY_SEB_WALK_DOWN = 3;
		public const int RESENEMY_SEB_WALK_LEFT = 4;
		public const int RESENEMY_SEB_ATTACK_UP = 5;
		public const int RESENEMY_SEB_ATTACK_RIGHT = 6;
		public const int RESENEMY_SEB_ATTACK_DOWN = 7;
		public const int RESENEMY_SEB_ATTACK_LEFT = 8;
		/// <summary>
		/// The casket pair is RIGHT (9) then LEFT (10), and JOY_JUMP is RIGHT (12) then LEFT (13).
		/// The left-hand casket name is spelled CESKET and must be used as written.
		/// </summary>
		public const int RESENEMY_SEB_CASKET_OPEN_RIGHT = 9;
		public const int RESENEMY_SEB_CESKET_OPEN_LEFT = 10;
		public const int RESENEMY_SEB_FLAG_ON = 11;
		public const int RESENEMY_SEB_JOY_JUMP_RIGHT = 12;
		public const int RESENEMY_SEB_JOY_JUMP_LEFT = 13;
		public const int RESENEMY_SEB_BORT_UP = 14;
		public const int RESENEMY_SEB_BORT_RIGHT = 15;
		public const int RESENEMY_SEB_BORT_DOWN = 16;
		public const int RESENEMY_SEB_BORT_LEFT = 17;
		public const int RESENEMY_SEB_MAP_SLEEP = 18;
		public const int RESENEMY_SEB_DOUBLE_ATTACK_UP = 19;
		public const int RESENEMY_SEB_DOUBLE_ATTACK_RIGHT = 20;
		public const int RESENEMY_SEB_DOUBLE_ATTACK_DOWN = 21;
		public const int RESENEMY_SEB_DOUBLE_ATTACK_LEFT = 22;
		public const int RESENEMY_SEB_ALL_ATTACK_UP = 23;
		public const int RESENEMY_SEB_ALL_ATTACK_RIGHT = 24;
		public const int RESENEMY_SEB_ALL_ATTACK_DOWN = 25;
		public const int RESENEMY_SEB_ALL_ATTACK_LEFT = 26;
		public const int RESENEMY_SEB_MAGIC_ATTACK_UP = 27;
		public const int RESENEMY_SEB_MAGIC_ATTACK_RIGHT = 28;
		public const int RESENEMY_SEB_MAGIC_ATTACK_DOWN = 29;
		public const int RESENEMY_SEB_MAGIC_ATTACK_LEFT = 30;
		public const int RESENEMY_SEB_GET_ITEM = 31;
		/// <summary>
		/// These four names lack the SEB_ part, yet they continue the same numbering at 32..35. A
		/// search on the RESENEMY_SEB_ prefix will not find them.
		/// </summary>
		public const int RESENEMY_LIFT_WALK_UP = 32;
		public const int RESENEMY_LIFT_WALK_RIGHT = 33;
		public const int RESENEMY_LIFT_WALK_DOWN = 34;
		public const int RESENEMY_LIFT_WALK_LEFT = 35;
		public const int RESENEMY_SEB_DASH_UP = 36;
		public const int RESENEMY_SEB_DASH_RIGHT = 37;
		public const int RESENEMY_SEB_DASH_DOWN = 38;
		public const int RESENEMY_SEB_DASH_LEFT = 39;


		/// <summary>
		/// The RESEFFECT ids run 0..49 with no gaps and have no _END value, so
		/// RESEFFECT_SEB_ATK_WIND_ALL + 1, which is 50, bounds them.
		/// </summary>
		public const int RESEFFECT_SEB_EXPLOSION = 0;
		public const int RESEFFECT_SEB_SLASH_DOWN = 1;
		public const int RESEFFECT_SEB_SLASH_UP = 2;
		public const int RESEFFECT_SEB_HIT = 3;
		public const int RESEFFECT_SEB_SLASH_POW_DOWN = 4;
		public const int RESEFFECT_SEB_POW_LEFT_SLASH = 5;
		public const int RESEFFECT_SEB_POW_RIGHT_SLASH = 6;
		public const int RESEFFECT_SEB_STAB_POW_LEFT = 7;
		public const int RESEFFECT_SEB_STAB_POW_RIGHT = 8;
		public const int RESEFFECT_SEB_SLASH_NORMAL_LEFT = 9;
		public const int RESEFFECT_SEB_SLASH_NORMAL_RIGHT = 10;
		public const int RESEFFECT_SEB_STAB_NORMAL_LEFT = 11;
		public const int RESEFFECT_SEB_STAB_NORMAL_RIGHT = 12;
		public const int RESEFFECT_SEB_ARROW_STAB_UP = 13;
		public const int RESEFFECT_SEB_ARROW_STAB_RIGHT = 14;
		public const int RESEFFECT_SEB_ARROW_STAB_DOWN = 15;
		public const int RESEFFECT_SEB_ARROW_STAB_LEFT = 16;
		public const int RESEFFECT_SEB_GUN_SMOKE = 17;
		public const int RESEFFECT_SEB_GUN_HIT_SMOKE = 18;
		public const int RESEFFECT_SEB_GUN_HIT_HEAVY_SMOKE = 19;
		public const int RESEFFECT_SEB_PARALYSIS = 20;
		public const int RESEFFECT_SEB_DOWN_SMOKE = 21;
		public const int RESEFFECT_SEB_HIT_ALPHA = 22;
		public const int RESEFFECT_SEB_DESTRUCT_SMOKE = 23;
		public const int RESEFFECT_SEB_GET_EFFECT = 24;
		public const int RESEFFECT_SEB_SEA_UPPER = 25;
		public const int RESEFFECT_SEB_SEA_SPRAY = 26;
		public const int RESEFFECT_SEB_UPPER_SMOKE = 27;
		public const int RESEFFECT_SEB_UPPER_SHORT_SMOKE = 28;
		public const int RESEFFECT_SEB_KIRAN_0 = 29;
		public const int RESEFFECT_SEB_KIRAN_1 = 30;
		public const int RESEFFECT_SEB_HEAL = 31;
		public const int RESEFFECT_SEB_FLAME = 32;
		public const int RESEFFECT_SEB_SPEED_UP = 33;
		public const int RESEFFECT_SEB_THUNDER = 34;
		public const int RESEFFECT_SEB_CANNON_EXPLOSION_L = 35;
		public const int RESEFFECT_SEB_CANNON_EXPLOSION_R = 36;
		public const int RESEFFECT_SEB_EXPLOSION_2 = 37;

		/// <summary>
		/// The element attacks come in pairs from 38: SINGLE at an even id and ALL at the next odd
		/// id. The element order is fire, water, green, thunder, dark, wind, so element k (0-based)
		/// has SINGLE at 38 + 2k. Thunder, with k = 3, gives 44 and 45.
		/// </summary>
		public const int RESEFFECT_SEB_ATK_FIRE_SINGLE = 38;
		public const int RESEFFECT_SEB_ATK_FIRE_ALL = 39;
		public const int RESEFFECT_SEB_ATK_WATER_SINGLE = 40;
		public const int RESEFFECT_SEB_ATK_WATER_ALL = 41;
		public const int RESEFFECT_SEB_ATK_GREEN_SINGLE = 42;
		public const int RESEFFECT_SEB_ATK_GREEN_ALL = 43;
		public const int RESEFFECT_SEB_ATK_THUNDER_SINGLE = 44;
		public const int RESEFFECT_SEB_ATK_THUNDER_ALL = 45;
		public const int RESEFFECT_SEB_ATK_DARK_SINGLE = 46;
		public const int RESEFFECT_SEB_ATK_DARK_ALL = 47;
		public const int RESEFFECT_SEB_ATK_WIND_SINGLE = 48;
		public const int RESEFFECT_SEB_ATK_WIND_ALL = 49;


		/// <summary>
		/// The SKILL_EFF ids run 0..11. The element order among the hit effects (flame, water,
		/// wind, stone, thunder) differs from the RESEFFECT element order, so a skill effect id
		/// cannot be turned into an effect entry id by arithmetic.
		/// </summary>
		public const int SKILL_EFF_DEAD_EFFECT = 0;		//遺物発動

		public const int SKILL_EFF_HIT_NORMAL = 1;		//攻撃 通常
		public const int SKILL_EFF_HIT_FLAME = 2;		//攻撃 炎
		public const int SKILL_EFF_HIT_WATER = 3;		//攻撃 水
		public const int SKILL_EFF_HIT_WIND = 4;		//攻撃 風
		public const int SKILL_EFF_HIT_STONE = 5;		//攻撃 地
		public const int SKILL_EFF_HIT_THUNDER = 6;		//攻撃 雷

		public const int SKILL_EFF_HP_HEAL = 7;			//HP回復
		public const int SKILL_EFF_MP_HEAL = 8;			//MP回復

		//撃累系
		public const int SKILL_EFF_NAIL = 9;			//投げる
		public const int SKILL_EFF_EDGE = 10;			//切る
		public const int SKILL_EFF_BIG_HIT = 11;			//力打撃系

		/// <summary>
		/// The RESWINDOW ids start at 2, leaving 0 and 1 unused, and skip 39. The highest is 102,
		/// so an array indexed directly by them needs 103 elements with those holes left empty.
		/// </summary>
		public const int RESWINDOW_SEB_FUKI = 2;
		public const int RESWINDOW_SEB_MENU = 3;
		public const int RESWINDOW_SEB_BOX_CORNER = 4;
		public const int RESWINDOW_SEB_WNDCORNER = 5;
		public const int RESWINDOW_SEB_WNDBACK = 6;
		public const int RESWINDOW_SEB_RANK_STAR = 7;
		public const int RESWINDOW_SEB_EXP_GAUGE_S = 8;
		public const int RESWINDOW_SEB_EXP_GAUGE_L = 9;
		public const int RESWINDOW_SEB_MINI_BOX = 10;
		public const int RESWINDOW_SEB_SKILL_ICON_BASE = 11;
		public const int RESWINDOW_SEB_CUTLASS = 12;
		public const int RESWINDOW_SEB_LV = 13;
		public const int RESWINDOW_SEB_PARAM_STR_SHORT_BOLD = 14;
		public const int RESWINDOW_SEB_PARAM_STR_SHORT = 15;
		public const int RESWINDOW_SEB_SKULL_BG = 16;
		public const int RESWINDOW_SEB_KING = 17;
		public const int RESWINDOW_SEB_BATTLE_NOW = 18;
		public const int RESWINDOW_SEB_NEWS_TITLE = 19;
		public const int RESWINDOW_SEB_NEWS_ITEM = 20;
		public const int RESWINDOW_SEB_INTRODUCTION_ICON = 21;
		public const int RESWINDOW_SEB_SHOP_DESK = 22;
		public const int RESWINDOW_SEB_CURTAIN = 23;
		public const int RESWINDOW_SEB_KEGA = 24;
		public const int RESWINDOW_SEB_QUEST = 25;
		public const int RESWINDOW_SEB_PIRATE_HUT = 26;
		public const int RESWINDOW_SEB_MENU_BAR = 27;
		public const int RESWINDOW_SEB_MENU_BACK = 28;
		public const int RESWINDOW_SEB_BIG_CASKET = 29;
		public const int RESWINDOW_SEB_WAIRO_SHOP = 30;
		public const int RESWINDOW_SEB_KO = 31;
		public const int RESWINDOW_SEB_BATTLE_INSHIP = 32;
		public const int RESWINDOW_SEB_BUILD_FRAME = 33;
		public const int RESWINDOW_SEB_BUILD_TAB = 34;
		public const int RESWINDOW_SEB_CLEAR = 35;
		public const int RESWINDOW_SEB_TRESURE_BACK = 36;
		public const int RESWINDOW_SEB_TRESURE_ICON = 37;
		public const int RESWINDOW_SEB_FOUNDATION = 38;
		public const int RESWINDOW_SEB_QUEST_ICON = 40;
		public const int RESWINDOW_SEB_QUEST_CLEAR = 41;
		public const int RESWINDOW_SEB_LOSE_BACK = 42;
		public const int RESWINDOW_SEB_DOWN_ARROW = 43;
		public const int RESWINDOW_SEB_EQUIP_WEIGHT = 44;
		public const int RESWINDOW_SEB_INVEST_GAUGE = 45;
		public const int RESWINDOW_SEB_LV_UP = 46;
		public const int RESWINDOW_SEB_ISLAND_AREA = 47;
		public const int RESWINDOW_SEB_QUEST_FONT = 48;
		public const int RESWINDOW_SEB_INFINITY = 49;
		public const int RESWINDOW_SEB_AISYO_BALLOON = 50;
		public const int RESWINDOW_SEB_RANK_UP = 51;
		public const int RESWINDOW_SEB_GOOD_BYE_RAFT = 52;
		public const int RESWINDOW_SEB_MASTER_STAR = 53;
		public const int RESWINDOW_SEB_BIG_ARROW = 54;
		public const int RESWINDOW_SEB_PARAM_ARROW = 55;
		public const int RESWINDOW_SEB_PRIZE_FONT = 56;
		public const int RESWINDOW_SEB_NEW_RECORD = 57;
		public const int RESWINDOW_SEB_ALPHA_BACK = 58;
		public const int RESWINDOW_SEB_DICE = 59;			//マススゴロク
		public const int RESWINDOW_SEB_SQUARE = 60;
		public const int RESWINDOW_SEB_START_GOAL = 61;
		public const int RESWINDOW_SEB_WIDE_MENU = 62;
		public const int RESWINDOW_SEB_MINI_BUTTON = 63;
		public const int RESWINDOW_SEB_DICE_ROLE = 64;
		public const int RESWINDOW_SEB_CARD_BUTTON = 65;
		public const int RESWINDOW_SEB_BRIRILIN_POINT = 66;
		public const int RESWINDOW_SEB_BRIRILIN_POINT_BAR = 67;
		public const int RESWINDOW_SEB_EMBLEM = 68;
		public const int RESWINDOW_SEB_INSTALL_BONUS = 69;
		public const int RESWINDOW_SEB_BRIRILIN_WAIT = 70;
		public const int RESWINDOW_SEB_SOFUKO_WAIT = 71;
		public const int RESWINDOW_SEB_LVUP_GAUGE = 72;
		public const int RESWINDOW_SEB_DICE_ICON = 73;
		public const int RESWINDOW_SEB_SOFUKO_SHOP = 74;
		public const int RESWINDOW_SEB_BRIRILIN_PT = 75;
		public const int RESWINDOW_SEB_SHOP_BRIRILIN = 76;
		public const int RESWINDOW_SEB_WAIRO_SHOP_LEFT = 77;
		public const int RESWINDOW_SEB_EX_SHOP_FRAME = 78;
		public const int RESWINDOW_SEB_EX_SHOP_FONT = 79;
		public const int RESWINDOW_SEB_EX_SHOP_BOX = 80;
		public const int RESWINDOW_SEB_EX_SHOP_ICON = 81;
		public const int RESWINDOW_SEB_HAMU_SHOP = 82;
		public const int RESWINDOW_SEB_CHECK_BOX = 83;
		public const int RESWINDOW_SEB_HEAL_STAMINA_BALLOON = 84;
		public const int RESWINDOW_SEB_MENU_NEW = 85;
		public const int RESWINDOW_SEB_HAMU_SHOP_LEFT = 86;
		public const int RESWINDOW_SEB_SEARCH_START_BUTTON = 87;
		public const int RESWINDOW_SEB_NEW_GAME_BUTTON = 88;
		public const int RESWINDOW_SEB_CREW_MENU_ICON = 89;
		public const int RESWINDOW_SEB_KOYU = 90;
		public const int RESWINDOW_SEB_SUBSCRIPTION_AD = 91;
		public const int RESWINDOW_SEB_JOB_MASTER = 92;
		public const int RESWINDOW_SEB_STAMINA = 93;
		public const int RESWINDOW_SEB_COLOR_GAUGE = 94;
		public const int RESWINDOW_SEB_COLOR_GAUGE_PALETTE = 95;
		public const int RESWINDOW_SEB_INSTALL_BONUS_CAMPAIGN = 96;
		public const int RESWINDOW_SEB_CONTINUE_NUM = 97;
		public const int RESWINDOW_SEB_TAI = 98;
		public const int RESWINDOW_SEB_UP_OR_DOWN = 99;
		public const int RESWINDOW_SEB_CP = 100;
		public const int RESWINDOW_SEB_CLASS = 101;
		public const int RESWINDOW_SEB_TODOKANAI = 102;

		/// <summary>
		/// WALK (0..3) and SHIP_WALK (5..8) are both ordered up, right, down, left. RECEIPT sits at
		/// 4 between them, so SHIP_WALK_UP is WALK_UP + 5, not WALK_UP + 4.
		/// </summary>
		public const int RESMERCHANT_SEB_WALK_UP = 0;
		public const int RESMERCHANT_SEB_WALK_RIGHT = 1;
		public const int RESMERCHANT_SEB_WALK_DOWN = 2;
		public const int RESMERCHANT_SEB_WALK_LEFT = 3;
		public const int RESMERCHANT_SEB_RECEIPT = 4;
		public const int RESMERCHANT_SEB_SHIP_WALK_UP = 5;
		public const int RESMERCHANT_SEB_SHIP_WALK_RIGHT = 6;
		public const int RESMERCHANT_SEB_SHIP_WALK_DOWN = 7;
		public const int RESMERCHANT_SEB_SHIP_WALK_LEFT = 8;


		/// <summary>
		/// The three RESEGG ids run 0..2 and restart at 0, like the other per-set groups.
		/// </summary>
		public const int RESEGG_SEB_EGG = 0;
		public const int RESEGG_SEB_EGG_PLACE = 1;
		public const int RESEGG_SEB_EGG_BREAK = 2;

		/// <summary>
		/// The BGM ids use 0..10 with 5 skipped, and the SE ids use 20..51, leaving 11..19 unused.
		/// The group names 10 BGM and 32 SE ids, 42 in all. RESSOUND_SND_END is 52, one past the
		/// highest SE id, so it bounds an id-indexed table rather than counting sounds.
		/// </summary>
		public const int RESSND_BGM_BATTLE_NORMAL = 0;
		public const int RESSND_BGM_BATLLE_INTRO = 1;
		public const int RESSND_BGM_MAIN = 2;
		public const int RESSND_BGM_TITLE_MAE = 3;
		public const int RESSND_BGM_TITLE_USHIRO = 4;
		public const int RESSND_BGM_SATUBATU = 6;
		public const int RESSND_BGM_MAIN_INTRO = 7;
		public const int RESSND_BGM_KINGS_ROOM = 8;
		public const int RESSND_BGM_HONOBONO = 9;
		public const int RESSND_BGM_UKIUKI = 10;
		public const int RESSND_SE_01 = 20;
		public const int RESSND_SE_ATTACK_ENEMY = 21;
		public const int RESSND_SE_ATTACK_HERO = 22;
		public const int RESSND_SE_KANASHIMI = 23;
		public const int RESSND_SE_KIRAN = 24;
		public const int RESSND_SE_LVUP = 25;
		public const int RESSND_SE_PINGPONG = 26;
		public const int RESSND_SE_RUNAWAY = 27;
		public const int RESSND_SE_YOROKOBI = 28;
		public const int RESSND_SE_WIN = 29;
		public const int RESSND_SE_MORNING = 30;
		public const int RESSND_SE_NIGHT = 31;
		public const int RESSND_SE_DAMAGE = 32;
		public const int RESSND_SE_DEATH = 33;
		public const int RESSND_SE_SECCHI = 34;
		public const int RESSND_SE_DESTRUCT = 35;
		public const int RESSND_SE_AURA = 36;
		public const int RESSND_SE_PERFECT = 37;
		public const int RESSND_SE_MAGIC = 38;
		public const int RESSND_SE_HEAL = 39;
		public const int RESSND_SE_SLASH = 40;
		public const int RESSND_SE_WAVE = 41;
		public const int RESSND_SE_SMOKE = 42;
		public const int RESSND_SE_FANFALE_L = 43;
		public const int RESSND_SE_FANFALE_S = 44;
		public const int RESSND_SE_HORAGAI = 45;
		public const int RESSND_SE_INSEKI = 46;
		public const int RESSND_SE_MISS = 47;
		public const int RESSND_SE_CRITICAL = 48;
		public const int RESSND_SE_ARROW = 49;
		public const int RESSND_SE_GUN = 50;
		public const int RESSND_SE_GUARD = 51;

		public const int RESSOUND_SND_END = 52;

		/// <summary>
		/// The SOFT ids run 0..55 with no gaps. SOFT_NONE takes 0, so a zeroed int field reads as
		/// SOFT_NONE. No _END value exists; SOFT_CANCEL + 1, which is 56, bounds the group.
		/// </summary>
		public const int SOFT_NONE = 0;
		public const int SOFT_KETTEI = 1;
		public const int SOFT_SYURYOU = 2;
		public const int SOFT_MODORU = 3;
		public const int SOFT_HAI = 4;
		public const int SOFT_IIE = 5;
		public const int SOFT_KAKUNIN = 6;
		public const int SOFT_SAVE = 7;
		public const int SOFT_MENU = 8;
		public const int SOFT_MY = 9;
		public const int SOFT_HIGH_RANK = 10;
		public const int SOFT_SITE = 11;
		public const int SOFT_HOSOKU = 12;
		public const int SOFT_KAIZYO = 13;
		public const int SOFT_SYOUSAI = 14;
		public const int SOFT_HAZUSU = 15;
		public const int SOFT_KAIMEI = 16;
		public const int SOFT_ROTATE = 17;
		public const int SOFT_KAISI = 18;
		public const int SOFT_KIRIKAE = 19;
		public const int SOFT_SKIP = 20;
		public const int SOFT_MAP = 21;
		public const int SOFT_STATUS = 22;
		public const int SOFT_HELP = 23;
		public const int SOFT_AUTO = 24;
		public const int SOFT_KAIJO = 25;
		public const int SOFT_SETTEI = 26;
		public const int SOFT_SHITAHE = 27;
		public const int SOFT_UEE = 28;
		public const int SOFT_SEISAN = 29;
		public const int SOFT_GOUSEI = 30;
		public const int SOFT_NAKAMA = 31;
		public const int SOFT_TUISEKI = 32;
		public const int SOFT_SAIDAI = 33;
		public const int SOFT_HOUBI = 34;
		public const int SOFT_HUNEHE = 35;
		public const int SOFT_ROUYA = 36;
		public const int SOFT_JOB = 37;
		public const int SOFT_RENAME = 38;
		public const int SOFT_PASSWORD = 39;
		public const int SOFT_GET = 40;
		public const int SOFT_OSUSUME = 41;
		public const int SOFT_TOJIRU = 42;
		public const int SOFT_ACTION = 43;
		public const int SOFT_SOUKO = 44;
		public const int SOFT_KOUKA = 45;
		public const int SOFT_DOUI = 46;
		public const int SOFT_KIYAKU = 47;
		public const int SOFT_SUFFLE = 48;
		public const int SOFT_TEISHI = 49;
		public const int SOFT_RIREKI = 50;
		public const int SOFT_TOUNYUU = 51;
		public const int SOFT_INIT = 52;
		public const int SOFT_STOP = 53;
		public const int SOFT_RESTORE = 54;
		public const int SOFT_CANCEL = 55;


		/// <summary>
		/// The save-slot groups share one pattern: indices from 0 and an _END one past the highest.
		/// SYSSAVEP_END is 0, so that group has no slots at all, and an array sized by it has
		/// length 0.
		/// </summary>
		public const int SYSSAVEP_END = 0;
		/// <summary>
		/// The SYSSAVEI slots run 0..31 with no gaps, and SYSSAVEI_END is 32. The per-game dates
		/// are neighbours, so game slot n's date index is SYSSAVEI_SAVE1_DATE + n - 1; slot 2 gives
		/// 6 + 1 = 7, which is SYSSAVEI_SAVE2_DATE.
		/// </summary>
		public const int SYSSAVEI_VER = 0;
		public const int SYSSAVEI_FLAG = 1;
		public const int SYSSAVEI_DLCNT = 2;
		public const int SYSSAVEI_BGM_LEVEL = 3;
		public const int SYSSAVEI_SE_LEVEL = 4;
		public const int SYSSAVEI_REGIST_WAIT = 5;
		public const int SYSSAVEI_SAVE1_DATE = 6;
		public const int SYSSAVEI_SAVE2_DATE = 7;
		public const int SYSSAVEI_CURRENT_SAVE = 8;
		public const int SYSSAVEI_OPEN_HIGHSPEED = 9;
		public const int SYSSAVEI_PADMODE = 10;
		public const int SYSSAVEI_SCREEN_ORIENTATION = 11;
		public const int SYSSAVEI_VIEW_MODE = 12;
		public const int SYSSAVEI_DOUBLE_BONUS = 13;
		public const int SYSSAVEI_FRIEND_WAIT = 14;
		public const int SYSSAVEI_FIRST_VERSION = 15;
		public const int SYSSAVEI_FRIEND_BATTLE_WAIT = 16;
		public const int SYSSAVEI_OLD_SCREEN_ORIENTATION = 17;
		public const int SYSSAVEI_ADD_TAKE_SAVE_DATA = 18;
		public const int SYSSAVEI_UPDATE_INFO_VER = 19;
		public const int SYSSAVEI_UPDATE_INFO_NEW = 20;
		public const int SYSSAVEI_ROOT_FLAG = 21;
		public const int SYSSAVEI_NEW_GAME_COUNT = 22;
		public const int SYSSAVEI_GAME_MODE = 23;
		public const int SYSSAVEI_TAPJOY_GET_MEDAL = 24;
		public const int SYSSAVEI_IRREGULAR_PURCHASE = 25;
		public const int SYSSAVEI_INTERSTITIAL = 26;
		public const int SYSSAVEI_SUBSCRIPTION_ENABLE = 27;
		public const int SYSSAVEI_AD_OFF_ENABLE = 28;
		public const int SYSSAVEI_MIGRATION_STATE = 29;
		public const int SYSSAVEI_JAVA_TO_UNITY = 30;
		public const int SYSSAVEI_AGREE_TO_HIGH_SCORE = 31;
		public const int SYSSAVEI_END = 32;

		/// <summary>
		/// The SYSSAVEL slots run 0..9 with no gaps, and SYSSAVEL_END is 10.
		/// </summary>
		public const int SYSSAVEL_HIGHSCORE = 0;
		public const int SYSSAVEL_NET_HIGHSCORE = 1;
		public const int SYSSAVEL_MONEY_HIGHSCORE = 2;
		public const int SYSSAVEL_MONEY_NET_HIGHSCORE = 3;
		public const int SYSSAVEL_TAKE_DATA_SAVE_TIME = 4;
		public const int SYSSAVEL_MOVIE_WAIT = 5;
		public const int SYSSAVEL_LOGIN_CHECK_TIME = 6;
		public const int SYSSAVEL_DATATIMES_WAIT = 7;
		public const int SYSSAVEL_YZ_ID = 8;
		public const int SYSSAVEL_OSS_STEP_ID = 9;
		public const int SYSSAVEL_END = 10;

		/// <summary>
		/// Both this value and SYSSAVEI_FLAG equal 1, but one is a flag value and the other a slot
		/// index. Using one in place of the other still compiles and behaves the same by chance, so
		/// changing either number would expose the mix-up. The value 1 is only the lowest bit.
		/// </summary>
		public const int SYSSAVE_FLAG_RES_DOWNLOADED = 1;

		/// <summary>
		/// The SYSSAVES slots run 0..8 and SYSSAVES_END is 9. The per-game name (2, 3) and money
		/// (4, 5) indices are neighbours, so game slot n maps to SAVE1_NAME + n - 1 and SAVE1_MONEY
		/// + n - 1.
		/// </summary>
		public const int SYSSAVES_HIGHSCORE_NAME = 0;
		public const int SYSSAVES_MONEY_HIGHSCORE_NAME = 1;
		public const int SYSSAVES_SAVE1_NAME = 2;
		public const int SYSSAVES_SAVE2_NAME = 3;
		public const int SYSSAVES_SAVE1_MONEY = 4;
		public const int SYSSAVES_SAVE2_MONEY = 5;
		public const int SYSSAVES_ERROR = 6;
		public const int SYSSAVES_TIME_ZONE = 7;
		public const int SYSSAVES_MIGRATION_CODE = 8;
		public const int SYSSAVES_END = 9;

		/// <summary>
		/// The SYSSAVEB slots run 0..19 with no gaps, and SYSSAVEB_END is 20.
		/// </summary>
		public const int SYSSAVEB_FIND_JOB = 0;
		public const int SYSSAVEB_EQUIP = 1;
		public const int SYSSAVEB_ITEM = 2;
		public const int SYSSAVEB_CHIP = 3;
		public const int SYSSAVEB_JOB = 4;
		public const int SYSSAVEB_MONSTER_BOOK = 5;
		public const int SYSSAVEB_PLAYER = 6;
		public const int SYSSAVEB_BRIRILIN_SERVICE = 7;
		public const int SYSSAVEB_FRIEND = 8;
		public const int SYSSAVEB_SUGOROKU = 9;
		public const int SYSSAVEB_HAMU_SHOP = 10;
		public const int SYSSAVEB_PRIZE = 11;
		public const int SYSSAVEB_INSTALL = 12;
		public const int SYSSAVEB_OLD_CREW = 13;
		public const int SYSSAVEB_CHEER_COMMAND = 14;
		public const int SYSSAVEB_CHEER = 15;
		public const int SYSSAVEB_CANNON = 16;
		public const int SYSSAVEB_IMG_ATLAS = 17;
		public const int SYSSAVEB_CAMPAIGN_LOG = 18;
		public const int SYSSAVEB_COIN = 19;
		public const int SYSSAVEB_END = 20;

		/// <summary>
		/// The per-game P group has exactly one slot, SAVEP_EVENT_NUM, so SAVEP_END is 1.
		/// </summary>
		public const int SAVEP_EVENT_NUM = 0;
		public const int SAVEP_END = 1;

		/// <summary>
		/// The SAVEI slots skip 15 and 20..22. SAVEI_END is 27, one past SAVEI_CHEER_ADD_LOAD, not
		/// the count of names, which is 23. An array sized by SAVEI_END keeps four unused slots, at
		/// 15, 20, 21 and 22.
		/// </summary>
		public const int SAVEI_INIT = 0;
		public const int SAVEI_YEAR = 1;
		public const int SAVEI_MONTH = 2;
		public const int SAVEI_SEC = 3;
		public const int SAVEI_CURSOR_X = 4;
		public const int SAVEI_CURSOR_Y = 5;
		public const int SAVEI_QUALITY = 6;
		public const int SAVEI_GAME_SPEED = 7;
		public const int SAVEI_ENDING = 8;
		public const int SAVEI_HUMAN_COUNT = 9;
		public const int SAVEI_SAVEDATA_VERSION = 10;
		public const int SAVEI_TIMEZONE_EFFECT = 11;
		public const int SAVEI_FIRSTNAME_SEED = 12;
		public const int SAVEI_LASTNAME_SEED = 13;
		public const int SAVEI_BUILD_ASSIST = 14;
		public const int SAVEI_QUEST_EXP = 16;
		public const int SAVEI_PLAY_TIME = 17;
		public const int SAVEI_LOGIN_FOLLOW = 18;
		public const int SAVEI_ADD_SAVE_DATA = 19;
		public const int SAVEI_CHEER_BATTLE = 23;
		public const int SAVEI_QUEST_START_COUNT = 24;
		public const int SAVEI_JAVA_TO_UNITY = 25;
		public const int SAVEI_CHEER_ADD_LOAD = 26;
		public const int SAVEI_END = 27;

		/// <summary>
		/// The SAVEL and SAVES groups each hold two slots, 0 and 1, so both _END values are 2.
		/// </summary>
		public const int SAVEL_MONEY = 0;
		public const int SAVEL_FAILURE_TIME = 1;
		public const int SAVEL_END = 2;

		public const int SAVES_NAME = 0;
		public const int SAVES_NOTIFY_BONUS = 1;
		public const int SAVES_END = 2;

		/// <summary>
		/// The SAVEB slots run 0..32 with no gaps, and SAVEB_END is 33.
		/// </summary>
		public const int SAVEB_PLAYER = 0;
		public const int SAVEB_HUMAN = 1;
		public const int SAVEB_EQUIP = 2;
		public const int SAVEB_JOB = 3;
		public const int SAVEB_ITEM = 4;
		public const int SAVEB_SHIP_IN_CHIP = 5;
		public const int SAVEB_EVENT = 6;
		public const int SAVEB_WAHRF_AREA = 7;
		public const int SAVEB_SEARCH_EVENT = 8;
		public const int SAVEB_SEARCH_COURCE = 9;
		public const int SAVEB_WHARF_HIDE = 10;
		public const int SAVEB_LAND_AREA = 11;
		public const int SAVEB_CITY = 12;
		public const int SAVEB_PRIZE = 13;
		public const int SAVEB_ENEMY = 14;
		public const int SAVEB_TREASURE = 15;
		public const int SAVEB_WHARF_BLOCK = 16;
		public const int SAVEB_BRIRILIN_SERVICE = 17;
		public const int SAVEB_MERCHANT = 18;
		public const int SAVEB_SUGOROKU_ITEM = 19;
		public const int SAVEB_DATA_SIZE = 20;
		public const int SAVEB_INSTALL = 21;
		public const int SAVEB_SHIP = 22;
		public const int SAVEB_MEDAL_ITEM = 23;
		public const int SAVEB_NET_BATTLE = 24;
		public const int SAVEB_CAMPAINGN = 25;
		public const int SAVEB_LAND = 26;
		public const int SAVEB_EDIT_FORCE_DATA = 27;
		public const int SAVEB_OLD_CREW = 28;
		public const int SAVEB_CHEER = 29;
		public const int SAVEB_CHEER_COMMAND = 30;
		public const int SAVEB_CANNON = 31;
		public const int SAVEB_LOTTERY_LIST = 32;
		public const int SAVEB_END = 33;

		public const int DAY_SECOND = 320;
		public const int FRAME_TIME = 13;
		public const int ONE_DAY_WEEK = 4;
		public const int ENDING_YEAR = 15;

		/// <summary>
		/// The units nest. TIME_HOUR = 60 × TIME_MINUTE = 3600; TIME_WEEK = 24 × TIME_HOUR = 86400;
		/// TIME_MONTH = 4 × TIME_WEEK = 345600; TIME_YEAR = 12 × TIME_MONTH = 4147200. For example,
		/// 400000 splits into 1 month (345600), leaving 54400, which is 0 weeks, 15 hours (54000)
		/// and 6 minutes (360), with 40 left over. In int, n × TIME_YEAR overflows once n exceeds
		/// 517.
		/// </summary>
		public const int TIME_MINUTE = 60;
		public const int TIME_HOUR = 3600;
		public const int TIME_WEEK = 86400;
		public const int TIME_MONTH = 345600;
		public const int TIME_YEAR = 4147200;

		/// <summary>
		/// The three timezone values run 0..2 and have no _END value. Cycling through them needs a
		/// modulus of 3.
		/// </summary>
		public const int TIMEZONE_MORNING = 0;
		public const int TIMEZONE_EVENING = 1;
		public const int TIMEZONE_NIGHT = 2;





		/// <summary>
		/// The ID values run 0..15 with no gaps and have no _END value. ID_CITY_HIDE_OPEN + 1,
		/// which is 16, bounds them.
		/// </summary>
		public const int ID_GET_NUMS = 0;
		public const int ID_GET_SINGLE = 1;
		public const int ID_PARAM_UP = 2;
		public const int ID_RESOURCES_UP = 3;
		public const int ID_SHIP_SPEED_UP = 4;
		public const int ID_STAMINA_UP = 5;
		public const int ID_WHARF_BLOCK_LIMIT = 6;
		public const int ID_BASE_SIZE_UP = 7;
		public const int ID_JOB_CHANGE = 8;
		public const int ID_USE_ITEM_HEAL = 9;
		public const int ID_USE_ITEM_AURA = 10;
		public const int ID_USE_ITEM_SPEED = 11;
		public const int ID_USE_ITEM_STAR = 12;
		public const int ID_JOB_MASTER = 13;
		public const int ID_SURVEY_CLEAR = 14;
		public const int ID_CITY_HIDE_OPEN = 15;

		/// <summary>
		/// HUMAN_END is 1, and it sizes humans_. That leaves HUMAN_CREW (0) as the only index that
		/// array accepts.
		/// </summary>
		public const int HUMAN_CREW = 0;
		public const int HUMAN_END = 1;

		/// <summary>
		/// The two values are a fixed width of 194 and a fixed height of 148, given as plain ints
		/// with no scaling applied here.
		/// </summary>
		public const int WINDOW1_WIDTH = 194;
		public const int WINDOW1_HEIGHT = 148;

		/// <summary>
		/// These are slot indices for a four-element rectangle array, in left, top, right, bottom
		/// order. RECT_END, which is 4, is the array length.
		/// </summary>
		public const int RECT_LEFT = 0;
		public const int RECT_TOP = 1;
		public const int RECT_RIGHT = 2;
		public const int RECT_BOTTOM = 3;
		public const int RECT_END = 4;

		/// <summary>
		/// The season ids run 0..3 and SEASON_END is 4. The next season is (s + 1) % SEASON_END,
		/// which takes SEASON_WINTER (3) back to SEASON_SPRING (0).
		/// </summary>
		public const int SEASON_SPRING = 0;
		public const int SEASON_SUMMER = 1;
		public const int SEASON_AUTUMN = 2;
		public const int SEASON_WINTER = 3;
		public const int SEASON_END = 4;

		/// <summary>
		/// The TIMING values run 0..5 with TIMING_NONE at 0, so a zeroed field reads as none.
		/// TIMING_END is 6.
		/// </summary>
		public const int TIMING_NONE = 0;
		public const int TIMING_FRAME = 1;
		public const int TIMING_DAY = 2;
		public const int TIMING_WEEK = 3;
		public const int TIMING_MONTH = 4;
		public const int TIMING_3MONTH = 5;
		public const int TIMING_END = 6;

		/// <summary>
		/// There are two private states, 0 and 1, for sendState_. Because an int field starts at 0,
		/// sendState_ starts as SENDSTATE_WAIT.
		/// </summary>
		private const int SENDSTATE_WAIT = 0;
		private const int SENDSTATE_CONNECTING = 1;
		#endregion
		#region モデル

		/// <summary>
		/// The GOBJTYPE values run 0..33 and skip 4 and 7. GOBJYUPE_ENEMY_MODEL (19) belongs to the
		/// same sequence despite its different spelling, so a search on GOBJTYPE_ misses it.
		/// </summary>
		public const int GOBJTYPE_EFFECT = 0;
		public const int GOBJTYPE_SHIP_IN_CHIP = 1;
		public const int GOBJTYPE_COM = 2;
		public const int GOBJTYPE_CREW = 3;
		public const int GOBJTYPE_GAME = 5;
		public const int GOBJTYPE_DECK_BASE = 6;
		public const int GOBJTYPE_DECK_FIGHTER = 8;
		public const int GOBJTYPE_SHIP = 9;
		public const int GOBJTYPE_DECK_BUILD = 10;
		public const int GOBJTYPE_BULLET = 11;
		public const int GOBJTYPE_ANIME_NUM = 12;
		public const int GOBJTYPE_LAND_CHIP = 13;
		public const int GOBJTYPE_WHARF_CHIP = 14;
		public const int GOBJTYPE_WHARF_CHIP_HEIGHT = 15;
		public const int GOBJTYPE_SEARCH_FIGHTER = 16;
		public const int GOBJTYPE_LAND_SEARCH = 17;
		public const int GOBJTYPE_LAND_SEARCH_SELECT = 18;
		public const int GOBJYUPE_ENEMY_MODEL = 19;
		public const int GOBJTYPE_ITEM_ELEMENT = 20;
		public const int GOBJTYPE_DECK_SLOPE = 21;
		public const int GOBJTYPE_DECK_BUILD_LAYER = 22;
		public const int GOBJTYPE_JOB = 23;
		public const int GOBJTYPE_CREW_OBJ = 24;
		public const int GOBJTYPE_SEARCH_DROP_ITEM = 25;
		public const int GOBJTYPE_WHARF_BUILD = 26;
		public const int GOBJTYPE_WHARF_HIDE = 27;
		public const int GOBJTYPE_MERCHANT = 28;
		public const int GOBJTYPE_BALLOON = 29;
		public const int GOBJTYPE_EGG = 30;
		public const int GOBJTYPE_CREW_DIV = 31;
		public const int GOBJTYPE_DECK_FIGHTER_DIV = 32;
		public const int GOBJTYPE_NET_BONUS = 33;

		/// <summary>
		/// In two's complement, -1 has all 32 bits set, so a mask ANDed with GOBJTYPEBITS_ALL is
		/// returned unchanged. GOBJTYPEBITS_2D is bit 0 alone.
		/// </summary>
		public const int GOBJTYPEBITS_ALL = -1;
		public const int GOBJTYPEBITS_2D = 1;

		/// <summary>
		/// These are slot indices 0..10 for one object's record of GOBJP_END (11) values. Adding a
		/// slot means placing it before GOBJP_END and raising GOBJP_END, or arrays sized by it will
		/// be one element short.
		/// </summary>
		public const int GOBJP_TYPE = 0;
		public const int GOBJP_ID = 1;
		public const int GOBJP_DEPTH = 2;
		public const int GOBJP_SEB = 3;
		public const int GOBJP_FRAME = 4;
		public const int GOBJP_X = 5;
		public const int GOBJP_Y = 6;
		public const int GOBJP_FLAG = 7;
		public const int GOBJP_LAYER = 8;
		public const int GOBJP_ALPHA = 9;
		public const int GOBJP_INDEX = 10;
		public const int GOBJP_END = 11;

		/// <summary>
		/// ZSCALE is a plain multiplier of 100. Any product built with it grows a hundredfold.
		/// </summary>
		public const int ZSCALE = 100;

		/// <summary>
		/// The four ZLIST ids run 0..3, and ZLIST_END (4) gives the count for arrays holding one
		/// list each.
		/// </summary>
		public const int ZLIST_NORMAL = 0;
		public const int ZLIST_OFFSCREEN1 = 1;
		public const int ZLIST_OFFSCREEN2 = 2;
		public const int ZLIST_TMP = 3;
		public const int ZLIST_END = 4;

		/// <summary>
		/// QUALITY_HI is 0, so a smaller value means a higher setting. For example, q &lt;=
		/// QUALITY_MIDDLE selects HI and MIDDLE.
		/// </summary>
		public const int QUALITY_HI = 0;
		public const int QUALITY_MIDDLE = 1;
		public const int QUALITY_LOW = 2;

		/// <summary>
		/// These are eight slot indices, 0..7, for one node record, and NODE_END is 8. Each record
		/// needs NODE_END values, in the order listed.
		/// </summary>
		public const int NODE_COST = 0;
		public const int NODE_HCOST = 1;
		public const int NODE_X = 2;
		public const int NODE_Y = 3;
		public const int NODE_FROM_X = 4;
		public const int NODE_FROM_Y = 5;
		public const int NODE_FIX = 6;
		public const int NODE_QUEUE = 7;
		public const int NODE_END = 8;

		/// <summary>
		/// These are six slot indices, 0..5, for one effect record, and EFFECT_END is 6.
		/// </summary>
		public const int EFFECT_ID = 0;
		public const int EFFECT_MAP_ID = 1;
		public const int EFFECT_X = 2;
		public const int EFFECT_Y = 3;
		public const int EFFECT_SEB = 4;
		public const int EFFECT_FRAME = 5;
		public const int EFFECT_END = 6;

		/// <summary>
		/// These two type values are 0 and 1. EFFECT_CHIP_PARAM_UP shares the EFFECT_ prefix with
		/// the slot indices above and equals EFFECT_MAP_ID (1), so the prefix alone does not tell a
		/// type value from a slot index.
		/// </summary>
		public const int EFF_TYPE_DESTRUCT = 0;
		public const int EFFECT_CHIP_PARAM_UP = 1;

		/// <summary>
		/// These are five slot indices, 0..4, for one popup record, and POPUP_END is 5.
		/// </summary>
		public const int POPUP_CHAR = 0;
		public const int POPUP_X = 1;
		public const int POPUP_FRAME = 2;
		public const int POPUP_STEP = 3;
		public const int POPUP_END_TIME = 4;
		public const int POPUP_END = 5;

		/// <summary>
		/// The SHORTCUT values run 0..18 with no gaps and no _END value. ASSIST_ON (12) and
		/// ASSIST_OFF (15) are not neighbours.
		/// </summary>
		public const int SHORTCUT_CHAT = 0;
		public const int SHORTCUT_EXTEND = 1;
		public const int SHORTCUT_MONSTER = 2;
		public const int SHORTCUT_MAP = 3;
		public const int SHORTCUT_ITEM = 4;
		public const int SHORTCUT_BACK = 5;
		public const int SHORTCUT_EQUIP = 6;
		public const int SHORTCUT_DECIDE = 7;
		public const int SHORTCUT_STATE = 8;
		public const int SHORTCUT_JOB_CHANGE = 9;
		public const int SHORTCUT_POWERUP = 10;
		public const int SHORTCUT_MEDAL = 11;
		public const int SHORTCUT_ASSIST_ON = 12;
		public const int SHORTCUT_TEAM_POWERUP = 13;
		public const int SHORTCUT_MEDAL_SHOP = 14;
		public const int SHORTCUT_ASSIST_OFF = 15;
		public const int SHORTCUT_SINGLE_POWERUP = 16;
		public const int SHORTCUT_SKILL = 17;
		public const int SHORTCUT_BONUS = 18;

		/// <summary>
		/// This value continues the SHORTCUT numbering at 19, one past SHORTCUT_BONUS. Its name
		/// does not carry the SHORTCUT_ prefix, so a search on that prefix misses it.
		/// </summary>
		public const int m_ZhouBianShop = 19;
		#endregion

		#region static変数

		/// <summary>
		/// There are three form references, null until assigned. Although the region is labelled
		/// static, these and almost every field below are instance fields. Only eventMsgs_,
		/// currentSaveSlot_, p904_ and getCalendar_result are static, and those are shared by every
		/// AppData instance.
		/// </summary>
		public form.BootForm frmBoot_;
		public form.TitleForm frmTitle_;
		public form.GameForm frmGame_;

		/// <summary>
		/// There is one ResourceManager reference per named set: 21 fields against 33 RES ids.
		/// RES_XLS, RES_EVENT and RES_LAND_CHIP, among others, have no field here. Each reference
		/// starts null.
		/// </summary>
		public ResourceManager resCom_;
		public ResourceManager resTitle_;
		public ResourceManager resGame_;
		public ResourceManager resDeckBase_;
		public ResourceManager resDeckObj_;
		public ResourceManager resShipInChip_;
		public ResourceManager resItemElement_;
		public ResourceManager resLandMap_;
		public ResourceManager resWharfChip_;
		public ResourceManager resHead_;
		public ResourceManager resBody_;
		public ResourceManager resArm_;
		public ResourceManager resWeapon_;
		public ResourceManager resMeal_;
		public ResourceManager resEnemy_;
		public ResourceManager resBullet_;
		public ResourceManager resEffect_;
		public ResourceManager resWindow_;
		public ResourceManager resMerchant_;
		public ResourceManager resEgg_;
		public ResourceManager resSound_;

		/// <summary>
		/// This count is an instance int that starts at 0. Nothing here bounds or resets it.
		/// </summary>
		public int playSeCount_;

		/// <summary>
		/// The two Property references are independent and start null. save_ belongs to each
		/// instance, while currentSaveSlot_ is static and shared.
		/// </summary>
		public Property sysSave_;
		public Property save_;

		/// <summary>
		/// The buffer starts null and must be created before anything is added to it.
		/// </summary>
		public java.util.Vector popupScriptBuffer_;

		/// <summary>
		/// The static array has two elements and is created when the type initializes. Indices 0
		/// and 1 can therefore be read before any other code runs, and replacing an element changes
		/// it for every instance.
		/// </summary>
		public static string[] eventMsgs_ = new string[] { "", "" };

		/// <summary>
		/// The static int starts at 0 and is shared by all instances, so setting it through one
		/// AppData changes what every other one reads.
		/// </summary>
		public static int currentSaveSlot_;

		/// <summary>
		/// These string arrays start null. Their lengths come from whatever code assigns them.
		/// </summary>
		public string[] characterSource_;
		public string[] newsText_;
		public string[] newsHeadLine_;

		public string[] helpText_;

		/// <summary>
		/// There is one array per data kind, all null until assigned. Each is an instance field, so
		/// two AppData objects keep separate tables.
		/// </summary>
		public data.Talk[] talkList_;
		public data.FixEvent[] eventList_;
		public data.ShipData[] shipList_;
		public data.DeckChipModel[] deckChipModel_;
		public data.DeckObjModel[] deckObjModel_;
		public data.ShipInChipModel[] shipInChipModel_;
		public data.CharModel[] charList_;
		public data.EquipData[] equipList_;
		public data.EnemyModel[] enemyModelList_;
		public data.EnemyGroup[] enemyGroupList_;
		public data.Skill[] skillList_;
		public data.Job[] jobList_;
		public data.BulletData[] bulletData_;
		public data.ItemData[] itemList_;
		public data.ItemElement[] itemElementList_;
		public data.LandChipModel[] landChipModel_;
		public data.Land[] landList_;
		public data.City[] cityList_;
		public data.WharfChipModel[] wharfChipModelList_;
		public data.WharfArea[] wharfAreaList_;
		public data.WharfBlock[] wharfBlockList_;
		public data.SearchEvent[] searchEventList_;
		public data.CourseData[] courseDataList_;
		public data.JobRank[] jobRankList_;
		public data.NameData[] nameList_;
		public data.WharfHide[] wharfHideList_;
		public data.LandArea[] landAreaList_;
		public data.DropItem[] dropItemList_;
		public data.Prize[] prizeList_;
		public data.Treasure[] treasureList_;
		public data.MerchantData[] merchantList_;
		public data.SugorokuData[] sugorokuList_;
		public data.SugorokuItem[] sugorokuItem_;
		public data.Balloon[] fukidashiList_;
		public data.Install[] installList_;
		public data.MedalItem[] medalList_;
		public data.Cannon[] cannonList_;
		public data.WeeklyBonus[] weeklyBonusList_;
		public data.NetBonus[] netBonusList_;
		public data.Campaign[] campaignList_;
		public data.Cheer[] cheerList_;

		/// <summary>
		/// These three lists start null, like the tables above.
		/// </summary>
		public string[] evMessageList_;
		public data.Information[] informationList_;
		public data.Resident[] residentList_;

		/// <summary>
		/// updateInfo_ starts null and updateInfoVer_ starts at 0. The version number and the text
		/// array are stored separately and must be set together to stay in step.
		/// </summary>
		public string[] updateInfo_;
		public int updateInfoVer_;

		/// <summary>
		/// The outer array is created here with length HUMAN_END (1), but its single element starts
		/// null. humans_[HUMAN_CREW] must be assigned a Vector before use, and any index other than
		/// 0 throws.
		/// </summary>
		public java.util.Vector[] humans_ = new java.util.Vector[HUMAN_END];	//クルーと従者。
		/// <summary>
		/// allHumans_, merchants_ and player_ all start null. merchants_ is the only list here
		/// typed by its element, game.Merchant.
		/// </summary>
		public java.util.Vector allHumans_;
		public java.util.Vector<game.Merchant> merchants_;
		public game.Player player_;

		/// <summary>
		/// This string starts null until assigned.
		/// </summary>
		public string platform_;

		// フォームで使うシステムメッセージを纏めたテーブルを使うために_01,_02,_03分を格納（フォーム内では）
		public java.util.Vector strTable_;

		/// <summary>
		/// checkScriptWait_ starts at 0, and both arrays start null. checkScriptData_ is jagged, so
		/// the outer array and every inner BaseData array are separate objects that each have to be
		/// created before indexing.
		/// </summary>
		public int checkScriptWait_;
		public int[] checkScriptIndex_;
		public data.BaseData[][] checkScriptData_;
		/// <summary>
		/// This static bool starts false and is shared by every instance.
		/// </summary>
		public static bool p904_ = false;

		/// <summary>
		/// receiveMedalDialog_ starts null, and both line counters start at 0.
		/// </summary>
		public SubForm receiveMedalDialog_;
		public int saveLine_;
		public int saveErrLine_;

		#endregion

		#region 内部変数

		/// <summary>
		/// This private table starts null until assigned.
		/// </summary>
		private int[] playSeFinal_table;

		#endregion

		#region メソッド


		/// <summary>
		/// Its default of 0 equals SENDSTATE_WAIT, so a new instance begins in the waiting state
		/// without any assignment.
		/// </summary>
		private int sendState_;

		/// <summary>
		/// depthCheck_ is public and quickSortBuffer_ is private. Both start null and must be
		/// created before use.
		/// </summary>
		public java.util.Vector depthCheck_;
		private java.util.Vector quickSortBuffer_;
		#endregion


		/// <summary>
		/// This private static array is shared by all instances and starts null. Any caller that
		/// keeps a reference to it sees later writes to the same array.
		/// </summary>
		private static int[] getCalendar_result;
	}
}
