/*
 * Adapts the shared billing manager to this game. A lazily created singleton builds a product
 * table and hands it to the base class with the product key strings, then reacts to purchase
 * tasks. ExecuteApplyTask routes each task by its gift text and type to a dialog, a confirmation
 * form, Provisioning or Cancel. Provisioning applies the game-side effect for the campaign, ad,
 * medal or subscription type, reports a recharge log entry, then passes the task to
 * base.Provisioning. Cancel undoes the ad effect and then calls base.Cancel. The constructor fills
 * three static fields that these methods share, so GetInstance must run before any of them.
 */
using form;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using system.billing.ui;
using system.form;

namespace system.billing
{
    /// <summary>
    /// 課金アイテム管理クラス
    /// </summary>
    public class MyBilling : BillingManager
    {
        
        /// <summary>
        /// Product type id of the ad-removal row. The default table's first row uses id "0", and
        /// CheckPaymentProduct_NonConsumable exempts this type from its exception.
        /// </summary>
        public const int ITEM_AD_OFF = 0;

        //ﾁｹｯﾄ
        public const int TICKET_MAX = 3000;

        //月額処理
        public const string TICKET_PRODUCT = "medal";
        /// <summary>
        /// 9999 days expressed in seconds: 9999 * 24 * 3600 = 863,913,600. The L suffix makes the
        /// product a long.
        /// </summary>
        public const long MONTH_PAY_TIME = 9999 * 24 * 3600L;

        /// <summary>
        /// Key string passed to base.Init alongside "ad". ExecuteApplyTask and Provisioning match
        /// task text against it, and the subscription row's product id "subscription_on_case0_00"
        /// contains it.
        /// </summary>
        public const string SUBSCRIPTION_PRODUCT = "subscription";
        /// <summary>
        /// Type id of the subscription row, whose first column is "1". Provisioning looks up this
        /// item to decide the medal bonus.
        /// </summary>
        public const int ITEM_SUBSCRIPTION = 1;

        /// <summary>
        /// Set by the constructor and shared statically. Cancel reads the screen orientation and
        /// size from it.
        /// </summary>
        static internal IApplication app_;
        /// <summary>
        /// Form stack on which every dialog, talk form and confirmation form in this class is
        /// pushed. CheckPlayingGame and Provisioning also inspect its top form, its first form and
        /// its form count.
        /// </summary>
        static internal FormManager fm_;
        /// <summary>
        /// Save data. Provisioning clears two of its system integers and reads active campaigns
        /// from its player, and both Provisioning and Cancel persist it with SaveSystem.
        /// </summary>
        static internal AppData apdat_;

        /// <summary>
        /// Set only by the two-argument Provisioning overload, before the task is applied.
        /// </summary>
        BillingForm bForm_ = null;

        /// <summary>
        /// Guards CheckPlayingGame, so that its reads of the form stack and the base check run as
        /// one block per caller.
        /// </summary>
        object CheckPlayingGameLock_ = new object();
 
        /// <summary>
        /// Private, so instances come only from GetInstance.
        /// </summary>
        MyBilling()
        {
            // These assignments overwrite the static fields on each construction. GetInstance
            // constructs only while the base instance is null.
            app_ = IApplication.GetCurrentApp();
            fm_ = (FormManager) app_.GetFormManager();
            apdat_ = AppData.GetInstance();

            // アプリの公開鍵に置き換えてください。
            BASE64_PUBLIC_KEY = new SecureString("YOUR_BASE64_PUBLIC_KEY_JA");
            // The key is first set for Japanese and replaced here for every other language, so
            // exactly one of the two strings ends up in BASE64_PUBLIC_KEY.
            if (!Language.Japanese())
            {
                // アプリの公開鍵に置き換えてください。
                BASE64_PUBLIC_KEY = new SecureString("YOUR_BASE64_PUBLIC_KEY");
            }
        }

        /// <summary>
        /// Returns the product rows given to base.Init. Each row has seven strings: an id, a
        /// four-digit code, the store product id, a name, a price label, a numeric field ("1", "20"
        /// or "0") and a description. When GameDefines.ISForShenHe is set, only medal rows are
        /// returned, and every price label is the localized "価格を見る" text instead of a fixed price.
        /// </summary>
        string[][] GetBillingTable()
        {
            // Only the default table uses this, to pick the price labels of its first two rows:
            // "210" and "525" in Japanese, the ￥ labels otherwise.
            bool jp = Language.Japanese();

            // This branch returns early, so the rows with ids 0 and 1 (ad removal and
            // subscription) are absent from the table in this mode.
            if (GameDefines.ISForShenHe) {

                // Rows are grouped by id hundreds, one block per number in the product id: 10–24
                // for medal_10, 100–114 for medal_35 and 200–219 for medal_100, then 300–319,
                // 400–419 and 500–519 for the larger numbers. Each of these rows has code "0100"
                // and a two-digit suffix. The closing rows 610–615 use code "1100" and have no
                // suffix.
                return new string[][] {
                    new string[] {"10", "0100", "medal_10_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"11", "0100", "medal_10_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"12", "0100", "medal_10_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"13", "0100", "medal_10_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"14", "0100", "medal_10_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"15", "0100", "medal_10_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"16", "0100", "medal_10_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"17", "0100", "medal_10_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"18", "0100", "medal_10_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"19", "0100", "medal_10_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"20", "0100", "medal_10_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"21", "0100", "medal_10_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"22", "0100", "medal_10_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"23", "0100", "medal_10_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"24", "0100", "medal_10_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"100", "0100", "medal_35_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"101", "0100", "medal_35_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"102", "0100", "medal_35_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"103", "0100", "medal_35_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"104", "0100", "medal_35_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"105", "0100", "medal_35_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"106", "0100", "medal_35_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"107", "0100", "medal_35_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"108", "0100", "medal_35_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"109", "0100", "medal_35_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"110", "0100", "medal_35_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"111", "0100", "medal_35_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"112", "0100", "medal_35_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"113", "0100", "medal_35_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"114", "0100", "medal_35_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"200", "0100", "medal_100_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"201", "0100", "medal_100_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"202", "0100", "medal_100_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"203", "0100", "medal_100_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"204", "0100", "medal_100_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"205", "0100", "medal_100_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"206", "0100", "medal_100_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"207", "0100", "medal_100_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"208", "0100", "medal_100_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"209", "0100", "medal_100_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"210", "0100", "medal_100_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"211", "0100", "medal_100_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"212", "0100", "medal_100_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"213", "0100", "medal_100_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"214", "0100", "medal_100_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"215", "0100", "medal_100_case0_15", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"216", "0100", "medal_100_case0_16", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"217", "0100", "medal_100_case0_17", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"218", "0100", "medal_100_case0_18", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"219", "0100", "medal_100_case0_19", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"300", "0100", "medal_200_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"301", "0100", "medal_200_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"302", "0100", "medal_200_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"303", "0100", "medal_200_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"304", "0100", "medal_200_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"305", "0100", "medal_200_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"306", "0100", "medal_200_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"307", "0100", "medal_200_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"308", "0100", "medal_200_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"309", "0100", "medal_200_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"310", "0100", "medal_200_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"311", "0100", "medal_200_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"312", "0100", "medal_200_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"313", "0100", "medal_200_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"314", "0100", "medal_200_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"315", "0100", "medal_200_case0_15", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"316", "0100", "medal_200_case0_16", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"317", "0100", "medal_200_case0_17", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"318", "0100", "medal_200_case0_18", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"319", "0100", "medal_200_case0_19", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"400", "0100", "medal_500_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"401", "0100", "medal_500_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"402", "0100", "medal_500_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"403", "0100", "medal_500_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"404", "0100", "medal_500_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"405", "0100", "medal_500_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"406", "0100", "medal_500_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"407", "0100", "medal_500_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"408", "0100", "medal_500_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"409", "0100", "medal_500_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"410", "0100", "medal_500_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"411", "0100", "medal_500_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"412", "0100", "medal_500_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"413", "0100", "medal_500_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"414", "0100", "medal_500_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"415", "0100", "medal_500_case0_15", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"416", "0100", "medal_500_case0_16", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"417", "0100", "medal_500_case0_17", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"418", "0100", "medal_500_case0_18", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"419", "0100", "medal_500_case0_19", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"500", "0100", "medal_800_case0_00", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"501", "0100", "medal_800_case0_01", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"502", "0100", "medal_800_case0_02", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"503", "0100", "medal_800_case0_03", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"504", "0100", "medal_800_case0_04", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"505", "0100", "medal_800_case0_05", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"506", "0100", "medal_800_case0_06", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"507", "0100", "medal_800_case0_07", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"508", "0100", "medal_800_case0_08", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"509", "0100", "medal_800_case0_09", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"510", "0100", "medal_800_case0_10", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"511", "0100", "medal_800_case0_11", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"512", "0100", "medal_800_case0_12", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"513", "0100", "medal_800_case0_13", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"514", "0100", "medal_800_case0_14", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"515", "0100", "medal_800_case0_15", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"516", "0100", "medal_800_case0_16", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"517", "0100", "medal_800_case0_17", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"518", "0100", "medal_800_case0_18", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"519", "0100", "medal_800_case0_19", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},

                    new string[] {"610", "1100", "medal_10_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"611", "1100", "medal_35_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"612", "1100", "medal_100_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"613", "1100", "medal_200_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"614", "1100", "medal_500_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty},
                    new string[] {"615", "1100", "medal_800_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), Language.LT("価格を見る"), "0", string.Empty}
                };

            }

            // Default table. Ids 0 and 1 match ITEM_AD_OFF and ITEM_SUBSCRIPTION, and the medal
            // rows carry fixed price labels. It lists 610–613, 615 and 616, so 614 appears only in
            // the ISForShenHe table and 616 only here. The subscription description passes "20" to
            // Language.LT for its <0> placeholder, the same value as the row's sixth field.
            return new string[][] {
                new string[] {"0", "0000", "ad_off_case0", "広告OFF+横回転", !jp ? "￥12" : "210", "1", Language.LT("月額 ") + "： " + Language.LT("画面下部の広告を解除し<br>さらに横画面を設定可能です。")},
                new string[] {"1", "0100", "subscription_on_case0_00", "ゴールドパス", !jp ? "￥38" : "525", "20", Language.LT("月額 ") + "： " + Language.LT("連日起動でﾒﾀﾞﾙ+<0>枚付加<br>さらにﾊﾟﾜｰｱｯﾌﾟ経験値がUP", "20")},
                new string[] {"610", "1100", "medal_10_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "6RMB", "0", string.Empty},
                new string[] {"611", "1100", "medal_35_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "18RMB", "0", string.Empty},
                new string[] {"612", "1100", "medal_100_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "50RMB", "0", string.Empty},
                new string[] {"613", "1100", "medal_200_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "98RMB", "0", string.Empty},
                new string[] {"615", "1100", "medal_800_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "348RMB", "0", string.Empty},
                new string[] {"616", "1100", "medal_1500_case0", Language.LT("ﾒﾀﾞﾙ|枚|枚ｾｯﾄ"), "648RMB", "0", string.Empty}

            };
        }

        /// <summary>
        /// Hides the base GetInstance and returns a lazily created instance stored in
        /// BillingManager.instance_.
        /// </summary>
        new static public MyBilling GetInstance()
        {
            // The first call runs the constructor, which fills the static fields; later calls
            // reuse the stored object.
            if (BillingManager.instance_ == null) BillingManager.instance_ = new MyBilling();
            // The cast throws InvalidCastException if instance_ already holds a different
            // BillingManager subtype.
            return (MyBilling)BillingManager.instance_;
        }

        /// <summary>
        /// The table is built at call time, so the ISForShenHe flag and the language are read when
        /// Init runs, not when the instance is created.
        /// </summary>
        public void Init()
        {

            // TICKET_PRODUCT and the pair "ad" and SUBSCRIPTION_PRODUCT go to the base as product
            // key strings. The row product ids contain them: medal_..., ad_off_... and
            // subscription_....
            base.Init(GetBillingTable(), TICKET_PRODUCT, new string[] { "ad", SUBSCRIPTION_PRODUCT});
        }

		/// <summary>
		/// 購入してからも再度登録すると失敗する
		/// 商品リストの正確性を求める
		/// 非消費型とかを
		/// </summary>
		 public override bool CheckPaymentProduct_NonConsumable(int productType, string productID, string paymentProduct)
		{
            //ｺﾝﾘﾝ回数券
            if (productID.Contains(paymentProduct) && productType == ITEM_SUBSCRIPTION && productID.Split(new char[] { '_' }).Length == 4) {
            } else if (productType != ITEM_AD_OFF && productID.Contains(paymentProduct)) {
                // Throws for any product whose id contains paymentProduct, unless its type is
                // ITEM_AD_OFF or it is a subscription id of exactly four underscore-separated
                // parts. For example, type 1 with "subscription_on_case0_00" and "subscription"
                // splits into subscription, on, case0 and 00, so it passes. Type 1 with
                // "subscription_on" splits into two parts and throws. Type 0 with "ad_off_case0"
                // and "ad" passes.
                throw new System.Exception("非消費型の資金決済アイテムが存在します。" + productID);
            }

			// Every input that does not throw returns false, including ids that do not contain
			// paymentProduct.
			return false;
		}


		/// <summary>
		/// Routes one task and returns true on every path, including task types other than TYPE_ADD
		/// and TYPE_SUB, which do nothing here.
		/// </summary>
		public override bool ExecuteApplyTask(ApplyTask task)
		{
            // A gift carrying talk text is applied right after its talk form is pushed, skipping
            // the gift-text checks below.
            if (task.IsGift() && task.talkText_ != null)
            {
                fm_.Push(SubForm.MakeTalkForm(task.talkCharaId_, SecureString.ToString(task.talkText_), string.Empty));
                Provisioning(task);
            }
			else if (task.type_ == ApplyTask.TYPE_ADD)
			{

				// A null gift becomes empty, so none of the substring tests below match and the
				// task falls through to the notice check.
				string gift = string.Empty;
				if(task.gift_ != null){
					gift = task.gift_.Get();
				}
				string releaseTag = "release";
                // Checked before the campaign and ad tests, so a gift text containing both "BAN"
                // and "ad" opens the ban-off form. Contains is case-sensitive, so "ban" does not
                // match.
                if (gift.Contains (releaseTag) || gift.Contains ("BAN")) {
                    // The third argument is 1 when the text contains "BAN" and 0 when only
                    // "release" matched. The task is handed to the form and not provisioned in
                    // this method.
                    fm_.Push(SubForm.CreateBanOff( Language.English() ? "You got the data from supports." : "サポートから<br>データが届きました", gift, gift.Contains("BAN")? 1 : 0, task));

				}else if (gift.Contains ("campaign") || gift.Contains ("ad") || gift.Contains(SUBSCRIPTION_PRODUCT)) {
					// These gifts are applied before the dialog is pushed. Contains("ad") matches
					// any gift text with that substring anywhere.
					Provisioning( task );

					fm_.Push(SubForm.MakeDialog( Language.English() ? "You got the data from supports." : "サポートから<br>データが届きました" ));

				} else {
					// With notice_ set, the task goes to a BillingForm constructed with 3 instead
					// of being applied here; without it, the task is applied directly.
					if(task.notice_){
                        fm_.Push(new  BillingForm ( 3, task));
					} else {
						Provisioning( task );
					}
				}


			}
			else if (task.type_ == ApplyTask.TYPE_SUB)
			{
				// Subtraction tasks are undone through the overridden Cancel, which then calls
				// base.Cancel.
				Cancel(task);
			}
			return true;
		}

        /// <summary>
        /// Records the calling form in bForm_ first, then applies the task as the one-argument
        /// overload does.
        /// </summary>
        public void Provisioning(ApplyTask task, BillingForm form)
        {
            bForm_ = form;
            Provisioning(task);
        }


        /// <summary>
        /// Applies the game-side effect for the task's provision type, then passes the task to
        /// base.Provisioning, including types that match none of the branches. Each recharge log
        /// call sits in its own try with an empty catch. A failing log call, or a null item_ while
        /// its arguments are built, therefore does not stop provisioning.
        /// </summary>
        public override void Provisioning(ApplyTask task)
        {
			string provisionType = SecureString.ToString( task.provisionType_);
			// Read once and used by the campaign and medal branches.
			int provisionValue = task.provisionValueI_.Get();


            if (provisionType.Equals("campaign"))
            {

                java.util.Vector<data.Campaign> campaigns = apdat_.player_.GetActiveCampaign();
                // Total added over all campaigns; it is reported to the recharge log as a string.
                int true_num = 0;
                for (int i = 0; i < campaigns.Size(); i++)
                {
                    data.Campaign campaign = campaigns.ElementAt(i);
                    // Each active campaign gets targetNum_ * provisionValue / 100, truncated by
                    // integer division, with a floor of 5. For example, a target of 200 with value
                    // 10 adds 20, while a target of 30 with value 10 computes 3 and is raised to
                    // 5.
                    int num = (int)campaign.targetNum_ * provisionValue / 100;
                    if (num < 5)
                    {
                        num = 5;
                    }
                    true_num += num;
                    campaign.AddNum(num);
                }

                try {
                    // Reports the price, the channel id, the total added and the product id. Any
                    // exception here is swallowed.
                    Assets.MonkeyScript.MonkeyGameLog.SendPlayerRechargeData(task.item_.price_, ThirdPartyPlatform.ChannelId, true_num + string.Empty,
                                                                         "campaign", (string)task.productId_);

                    
                } catch (System.Exception) {
                }


            }
            else if (provisionType.Equals("ad"))
            {
                // Captured before any form is pushed, so the three notice talk forms below are all
                // pushed against this same form.
                FormBase tForm = fm_.GetTopForm();
                // Cancel writes the same key with a value derived from the screen orientation;
                // here -1 is written.
                tForm.SetTouchValue(720896, -1);

                // This system integer is cleared before SaveSystem below persists it.
                apdat_.sysSave_.ints[28] = 0;

                try {
                    Assets.MonkeyScript.MonkeyGameLog.SendPlayerRechargeData(task.item_.price_, ThirdPartyPlatform.ChannelId, "1",
                                                                           "ad", (string)task.productId_);

                    
                } catch (System.Exception) {
                }

                // These static flags are changed only in memory here.
                GameDefines.ADMOB_ENABLE = false;
                GameDefines.ADMOBGOOLE_ENABLE = false;

                try {

                    // Save failures are swallowed, so the notice forms still appear and
                    // base.Provisioning still runs.
                    apdat_.SaveSystem();
                } catch (System.Exception) {
                }

                // The three talk forms are pushed in order over tForm only when the task asks for
                // a notice.
                if (task.notice_) {
                    fm_.Push(tForm, SubForm.MakeTalkForm(0, BririlinText.LT("無事に広告表示が解除されたようですね！"), string.Empty));
                    fm_.Push(tForm, SubForm.MakeTalkForm(0, BririlinText.LT("さらに、画面の回転に対応しました!!ﾒﾆｭｰ｢ｼｽﾃﾑ｣-｢設定変更｣から横回転のON/OFFが切り替えられます。"), string.Empty));
                    fm_.Push(tForm, SubForm.MakeTalkForm(0, BririlinText.LT("画面も変わって新しい気分で<br>経営を進めていきましょう!"), string.Empty));
                }

            }
            else if (provisionType.Equals(TICKET_PRODUCT))
            {

                // チケットの追加
                int bonus = 0; 
                // A bonus is computed only for purchased items, not gifts. The item's info_ is
                // cleared first.
                if ( task.item_ != null && !task.IsGift()) {
                task.item_.info_ = null;
                    // GetItem must return an item for ITEM_SUBSCRIPTION, since its result is used
                    // without a null check.
                    BillingItem monthItem = GetItem( MyBilling.ITEM_SUBSCRIPTION );
                    if(monthItem.CheckProvision(false) && monthItem.GetPurchase () != null){
                        long payTime = monthItem.GetPurchase ().GetPurchaseTime ();
                        long purchaseTime = task.item_.GetPurchase () == null? 0 : task.item_.GetPurchase ().GetPurchaseTime ();
                        // The bonus applies only when this purchase has a non-zero time that is at
                        // or after the subscription purchase time. A missing purchase counts as 0
                        // and gets no bonus.
                        if(purchaseTime != 0 &&  payTime <= purchaseTime){
                            // For a provision value of 100 and a BONUS_RATIO of 20, the bonus is
                            // 20. Integer division drops fractions, so a value of 3 with the same
                            // ratio gives 0.
                            bonus = (provisionValue * ext.util.ConsumeInfo.BONUS_RATIO) / 100;
						}
                    }
                }
				try {
				// The logged amount is provisionValue plus bonus; bonus is not used anywhere else
				// in this method.
				Assets.MonkeyScript.MonkeyGameLog.SendPlayerRechargeData(task.item_.price_, ThirdPartyPlatform.ChannelId, (provisionValue + bonus) + string.Empty,
				                                                       TICKET_PRODUCT, (string)task.productId_);

				} catch (System.Exception) {
				}

            }
            else if (provisionType.Equals(SUBSCRIPTION_PRODUCT))
            {

                // Cleared and then saved before logging; a save failure is swallowed.
                apdat_.sysSave_.ints[27] = 0;
                try
                {
                    apdat_.SaveSystem();
                }
                catch (System.Exception)
                {
                }


                try {
                    // Logged with the uppercase label "SUBSCRIPTION". The other branches log
                    // "campaign", "ad" and TICKET_PRODUCT.
                    Assets.MonkeyScript.MonkeyGameLog.SendPlayerRechargeData(task.item_.price_, ThirdPartyPlatform.ChannelId, "1",
                                                                          "SUBSCRIPTION", (string)task.productId_);

                } catch (System.Exception) {
                }
            
            
            }

            // Runs for every provision type, after the type-specific effect above.
            base.Provisioning(task);
        }


        /// <summary>
        /// Reverses the ad effect by restoring the touch value from the screen orientation and
        /// saving. The medal branch does nothing, and every type then goes to base.Cancel.
        /// </summary>
        public override void Cancel(ApplyTask task)
        {
			string provisionType = SecureString.ToString( task.provisionType_);
			int provisionValue = task.provisionValueI_.Get();
 
 
            if (provisionType.Equals("ad"))
            {

                int screenRatio = app_.GetOrientation();
                if (app_.GetWidth() > app_.GetHeight())
                { //ランドスケープ
                    // In landscape the orientation index is shifted by one and wrapped modulo 4:
                    // orientation 1 becomes 2, and 3 becomes 0.
                    screenRatio = ((screenRatio + 1) % 4);
                }
                FormBase tForm = fm_.GetTopForm();
                // Same key that Provisioning set to -1.
                tForm.SetTouchValue(720896, screenRatio);
                try {
                
                    // Save failures are swallowed, so base.Cancel still runs.
                    apdat_.SaveSystem();
                } catch (System.Exception) {
                }
            }
            else if (provisionType.Equals(TICKET_PRODUCT))
            {

            
            }

            base.Cancel(task);
        }

		/// <summary>
		/// Reports whether a game is in progress. It returns false when there are no forms and true
		/// when the base check is true. Otherwise it returns true only when the first form is alive
		/// and its id is neither 0 nor 1. For example, an alive first form with id 5 gives true,
		/// and one with id 1 gives false.
		/// </summary>
		public override bool CheckPlayingGame(){
			lock (CheckPlayingGameLock_) {
				// Checked first, so GetForm(0) below is reached only when at least one form
				// exists.
				if(fm_.GetFormsNum() <= 0 ){
					return false;
				}

				if(base.CheckPlayingGame()){
					return true;
				}
				// A null or dead first form falls through to false.
				FormBase form0 = fm_.GetForm (0);
				if (form0 != null && form0.IsAlive()){
					int id =form0.GetId();
					if(id != 0 && id != 1){
						return true;
					}
				}
			}
			return false;
		}
    }

}
