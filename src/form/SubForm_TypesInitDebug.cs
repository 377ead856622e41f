/*
 * Defines the sub-form type codes as integer constants on the partial SubForm class and, in debug
 * builds, fills a table of debug menu entries. The constants run from 34 to 133 but skip many
 * numbers. InitDebug does nothing unless Config.DEBUG is true. When it runs, it first stores the
 * label/id table in object_ and then gives a set of XInt fields their starting values, taking
 * value7_ from the player's difficulty mode. Inside the table the type constants act only as
 * numbers, so each entry's id is the constant's value, whatever its name says.
 */
using System.Security.Cryptography;


using UnityEngine;
using UnityEngine.Purchasing;

using bririlin.common.cfg;
using common;

namespace form
{
    public partial class SubForm:MyFormBase
        , java.lang.JRunnable
    {
        /// <summary>
        /// The values rise but are not contiguous. For example, 52, 71, 72 and 75 to 78 have no
        /// constant, so code cannot assume every integer between 34 and 133 names a type.
        /// </summary>
        public const int TYPE_PRIZE_TERM_LIST = 34;
        public const int TYPE_TREASURE_LV_UP_DIALOG = 35;
        public const int TYPE_INFORMATION = 36;
        public const int TYPE_LOGIN_BONUS = 37;
        public const int TYPE_PRIZON_CREW_LIST = 38;
        public const int TYPE_DECIDE_NEW_FRIEND = 39;
        public const int TYPE_BUILD_INFO = 40;
        public const int TYPE_QUEST_CLEAR = 41;
        public const int TYPE_LOSE = 42;
        public const int TYPE_ADD_SHIP_SIZE = 43;
        public const int TYPE_VISIT_CITY_EVENT = 44;
        public const int TYPE_MEDAL_SHOP = 45;
        public const int TYPE_BUILD_WHARF_BLOCK = 46;
        public const int TYPE_WHARF_SHOP_SELECT = 47;
        public const int TYPE_WHARF_BUILD_END = 48;
        public const int TYPE_WHARF_BLOCK_LV_LIMIT = 49;
        public const int TYPE_WHARF_SHOP_BAR = 50;
        public const int TYPE_WHARF_QUEST = 51;
        public const int TYPE_WHARF_SMITH = 53;
        public const int TYPE_OPEN_QUEST = 54;
        public const int TYPE_OPEN_LAND_MAP = 55;
        public const int TYPE_GET_EVENT = 56;
        public const int TYPE_START_GAME = 57;
        public const int TYPE_CITY_SIZE_UP = 58;
        public const int TYPE_RANK_UP = 59;
        public const int TYPE_OPEN_LAND_AREA = 60;
        public const int TYPE_GOOD_BYE = 61;
        public const int TYPE_SET_SKILL = 62;
        public const int TYPE_JOB_CHANGE = 63;
        public const int TYPE_USE_DRUG_ITEM = 64;
        public const int TYPE_DEBUG = 65;
        public const int TYPE_LOW_COST_DIALOG = 66;
        public const int TYPE_INFO = 67;
        public const int TYPE_MOVE_CAMERA = 68;
        public const int TYPE_SUGOROKU = 69;
        public const int TYPE_SUGOROKU_ITEM = 70;
        public const int TYPE_LOG_PAGE = 73;
        public const int TYPE_EGG_IN_ITEM = 74;
        public const int TYPE_TEAM_GET_EXP = 79;
        public const int TYPE_PIRATE_SHIP = 81;
        public const int TYPE_WHARF_SMITH_2 = 83;
        public const int TYPE_SOFUKO_SHOP = 84;
        public const int TYPE_SELECT_CANNON = 85;
        public const int TYPE_ALL_SIGNAL = 86;
        public const int TYPE_NET_BATTLE_DATA = 87;
        public const int TYPE_NET_BATTLE_ENTRANCE = 88;
        public const int TYPE_NET_BATTLE_START = 89;
        public const int TYPE_MEDAL_BANK = 93;
        public const int TYPE_PICTURE_BOOK = 96;
        public const int TYPE_PICTURE_BOOK_DETAIL = 97;
        public const int TYPE_CAMPAIGN = 101;
        public const int TYPE_CAMPAIGN_FRIEND = 102;
        public const int TYPE_EGG_IN_ITEM_LIST = 103;
        public const int TYPE_NET_BATTLE_BONUS = 104;
        public const int TYPE_NET_BATTLE_GET_CREW = 105;
        public const int TYPE_CHECK_VERSION = 106;
        public const int TYPE_FREE_EDIT_FORCE = 109;
        public const int TYPE_NET_BATTLE_ITEM_LIST = 110;
        public const int TYPE_FINAL_EVO = 111;
        public const int TYPE_FINAL_EVO_EXE = 112;
        public const int TYPE_FINAL_EVO_LIST = 113;
        public const int TYPE_LOTTERY = 114;
        public const int TYPE_GET_OLD_CREW = 115;
        public const int TYPE_QUEST_BATTLE = 116;
        public const int TYPE_QUEST_BATTLE_LIST = 117;
        public const int TYPE_CHEER_CMD_LVUP = 118;
        public const int TYPE_CHEER_CMD_CHANGE = 119;
        public const int TYPE_MEDAL_HISTORY_2 = 123;
        public const int TYPE_RESTORE = 124;
        public const int TYPE_NEW_GAME_THREAD = 125;
        public const int TYPE_GET_TAP_JOY = 126;
        public const int TYPE_MIGRATION = 127;
        public const int TYPE_DEBUG_CAMPAIGN_LOG = 129;
        public const int TYPE_MIGRATION_STATE = 130;
        public const int TYPE_BAN_OFF = 131;
        public const int TYPE_AGREE_TO_HIGH_SCORE = 132;
        public const int TYPE_OPEN_MAIL = 133;
        
        /// <summary>
        /// Declared as plain object, so readers must cast it. After InitDebug it holds an
        /// object[][] in which each inner array is a string label followed by an int[] holding a
        /// single id. InitDebug does not assign it when Config.DEBUG is false.
        /// </summary>
        public object object_;

        /// <summary>
        /// Builds the debug menu table and resets the debug working values. It must run before
        /// anything reads object_ or these value fields as debug state.
        /// </summary>
        void InitDebug()
        {
            // This guard is the only thing that keeps a release build from building the table or
            // touching the value fields. Both steps below depend on passing it.
            if (!Config.DEBUG)
                return;

            // The entry ids come out as 0 to 21, then 23 to 65, in table order. No entry has id
            // 22. From 34 on, the ids are written as TYPE_ constants, so the entry tagged
            // TYPE_PRIZE_TERM_LIST carries id 34, continuing straight on from the literal 33
            // before it. Id 52 is written as a literal between TYPE_WHARF_QUEST (51) and
            // TYPE_WHARF_SMITH (53) because no constant has that value. Labels are not unique: the
            // same label appears with ids 15 and 34, so only the id tells those two entries apart.
            // Changing a TYPE_ constant's value also changes the id of the debug entry that uses
            // it.
            object_ = new object[][] {
                new object[]{"お金", new int[]{0}}
                , new object[]{"資材", new int[]{1}}
                , new object[]{"メダル", new int[]{2}}
                , new object[]{"アイテム(Item)99", new int[]{3}}
                , new object[]{"装備(Equip)+5", new int[]{4}}
                , new object[]{"勢力", new int[]{5}}
                , new object[]{"船内チップ+5", new int[]{6}}
                , new object[]{"桟橋チップ+5", new int[]{7}}
                , new object[]{"船速度", new int[]{8}}
                , new object[]{"知識フル", new int[]{9}}
                , new object[]{"スタミナ加算", new int[]{10}}
                , new object[]{"スタミナ急速回復モード", new int[]{11}}
                , new object[]{"スタミナランク編集", new int[]{12}}
                , new object[]{"船内増築", new int[]{13}}
                , new object[]{"スタジオポイント", new int[]{14}}
                , new object[]{"アドモブ", new int[]{15}}
                , new object[]{"スタミナ0", new int[]{16}}
                , new object[]{"実時間イベント加算", new int[]{17}}
                , new object[]{"船上にたまご", new int[]{18}}
                , new object[]{"全員の職業変更", new int[]{19}}
                , new object[]{"都市の活力0", new int[]{20}}
                , new object[]{"全員すごく強い", new int[]{21}}
                , new object[]{"桟橋チップ編集", new int[]{23}}
                , new object[]{"船内チップ編集", new int[]{24}}
                , new object[]{"アイテム編集", new int[]{25}}
                , new object[]{"装備編集", new int[]{26}}
                , new object[]{"ﾓﾝｽﾀｰｻｲｽﾞ確認 & 追加", new int[]{27}}
                , new object[]{"解析物追加", new int[]{28}}
                , new object[]{"職業全発見", new int[]{29}}
                , new object[]{"鍛冶屋経験値", new int[]{30}}
                , new object[]{"スゴロク一日の回数復活", new int[]{31}}
                , new object[]{"スゴロクデータ消去", new int[]{32}}
                , new object[]{"月額ボーナス", new int[]{33}}
                , new object[]{"アドモブ", new int[]{TYPE_PRIZE_TERM_LIST}}
                , new object[]{"船増築予定+1", new int[]{TYPE_TREASURE_LV_UP_DIALOG}}
                , new object[]{"キャンペーン編集", new int[]{TYPE_INFORMATION}}
                , new object[]{"BGM", new int[]{TYPE_LOGIN_BONUS}}
                , new object[]{"SE", new int[]{TYPE_PRIZON_CREW_LIST}}
                , new object[]{"ｽｺﾞﾛｸｱｲﾃﾑ編集", new int[]{TYPE_DECIDE_NEW_FRIEND}}
                , new object[]{"キャラクタ追加", new int[]{TYPE_BUILD_INFO}}
                , new object[]{"海賊船復活", new int[]{TYPE_QUEST_CLEAR}}
                , new object[]{"Netランク", new int[]{TYPE_LOSE}}
                , new object[]{"実行済みイベント編集", new int[]{TYPE_ADD_SHIP_SIZE}}
                , new object[]{"取得済み褒美編集", new int[]{TYPE_VISIT_CITY_EVENT}}
                , new object[]{"褒美条件解除", new int[]{TYPE_MEDAL_SHOP}}
                , new object[]{"時間", new int[]{TYPE_BUILD_WHARF_BLOCK}}
                , new object[]{"ゲームモード", new int[]{TYPE_WHARF_SHOP_SELECT}}
                , new object[]{"メダルアイテム編集", new int[]{TYPE_WHARF_BUILD_END}}
                , new object[]{"次回ﾈｯﾄﾗﾝｸｱｯﾌﾟ", new int[]{TYPE_WHARF_BLOCK_LV_LIMIT}}
                , new object[]{"クエストクリア解除", new int[]{TYPE_WHARF_SHOP_BAR}}
                , new object[]{"ｸｴｽﾄｲﾍﾞﾝﾄ初期化", new int[]{TYPE_WHARF_QUEST}}
                , new object[]{"会話(TALK)", new int[]{52}}
                , new object[]{"強制回転", new int[]{TYPE_WHARF_SMITH}}
                , new object[]{"プレー時間+200時間", new int[]{TYPE_OPEN_QUEST}}
                , new object[]{"イベント", new int[]{TYPE_OPEN_LAND_MAP}}
                , new object[]{"動画スタミナウェイト", new int[]{TYPE_GET_EVENT}}
                , new object[]{"解析速度", new int[]{TYPE_START_GAME}}
                , new object[]{"キャンペンログ", new int[]{TYPE_CITY_SIZE_UP}}
                , new object[]{"吹き出し", new int[]{TYPE_RANK_UP}}
                , new object[]{"コイン内容", new int[]{TYPE_OPEN_LAND_AREA}}
                , new object[]{"キャラ", new int[]{TYPE_GOOD_BYE}}
                , new object[]{"Prize", new int[]{TYPE_SET_SKILL}}
                , new object[]{"チートリセット", new int[]{TYPE_JOB_CHANGE}}
                , new object[]{"解像度変更", new int[]{TYPE_USE_DRUG_ITEM}}
                , new object[]{"チートにする", new int[]{TYPE_DEBUG}}
                    };
            // Each int is converted explicitly to bririlin.unity.secure.XInt. value1_ starts at 1,
            // while value2_ and value3_ start at 0.
            value1_ = (bririlin.unity.secure.XInt)1;
            value2_ = (bririlin.unity.secure.XInt)0;
            value3_ = (bririlin.unity.secure.XInt)0;

            // value7_ comes from the difficulty mode: 1 for hard mode and 2 for nightmare mode.
            // Because the nightmare check runs second, a player for whom both checks return true
            // ends with 2. If neither is true, value7_ is left as it was.
            if (apdat_.player_.IsHardMode())
                value7_ = (bririlin.unity.secure.XInt)1;

            if (apdat_.player_.IsNightmareMode())
                value7_ = (bririlin.unity.secure.XInt)2;

            // value8_ through value11_ are reset to 0 every time InitDebug passes the debug guard,
            // so any earlier values are lost.
            value8_ = (bririlin.unity.secure.XInt)0;
            value9_ = (bririlin.unity.secure.XInt)0;
            value10_ = (bririlin.unity.secure.XInt)0;
            value11_ = (bririlin.unity.secure.XInt)0;
        }
    }
}
