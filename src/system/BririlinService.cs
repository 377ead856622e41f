/*
 * Hooks the game's own modules (billing, friends, lineup, coin and install) into the BririlinBase
 * service lifecycle and adds game-data server calls. The base calls OnInit, OnStart, Update and
 * the load, write and new-game hooks, and this class passes each on to the modules in a fixed
 * order. A load must therefore read blocks in the order the matching write put them. OnStart runs
 * blocking start-up steps: version check, billing refresh and friend registration. Update starts a
 * background thread to deliver pending purchases when the top form changes, and the
 * ConnectGameData methods parse split server answers into GameDataRecord objects.
 */
using java.io;
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using form;
using system.billing;
using system.billing.ui;
using system.coin;
using system.friend;
using system.install;
using system.lineup;
using system.notification;
using system.form;
namespace system
{
    public class BririlinService : BririlinBase
    {
        /// <summary>
        /// Bits of base.flag_; FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA is set in OnInit and after each
        /// load.
        /// </summary>
        public const int FLAG_BILLING_LIST_ERR = 65536;
        public const int FLAG_BILLING_IN = 131072;
        public const int FLAG_BILLING_OUT = 262144;
        public const int FLAG_BILLING_NOTES = 524288;
        public const int FLAG_BILLING_CONFIRM = 1048576;
        public const int FLAG_INSTALL_BONUS_GAME_SAVE_DATA = 2097152;
        public const int FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA = 1;
        private static AppData apdat_;
        private static MyBilling billing_;
        private static MyFriend friend_;
        private static MyLineup lineup_;
        private static MyCoin coin_;
        private static MyNotify notify_;
        private static MyInstall install_;
        /// <summary>
        /// Non-null while a delivery thread runs. Update starts no other until the thread's finally
        /// clears it.
        /// </summary>
        private JThread provideThread_;
        /// <summary>
        /// Turned off when a delivery attempt fails or leaves a purchase still to consume. That
        /// stops further automatic attempts until Reboot.
        /// </summary>
        private bool autoProvision_ = true;
        /// <summary>
        /// Id of the top form at the previous Update; a delivery attempt happens only when it
        /// changes.
        /// </summary>
        private int lastFormId_ = -1;
        private BririlinService()
        {
            BririlinService.apdat_ = AppData.GetInstance();
            BririlinService.billing_ = MyBilling.GetInstance();
            BririlinService.friend_ = MyFriend.GetInstance();
            BririlinService.lineup_ = MyLineup.GetInstance();
            BririlinService.coin_ = MyCoin.GetInstance();
            BririlinService.notify_ = MyNotify.GetInstance();
            BririlinService.install_ = MyInstall.GetInstance();
        }
        public static BririlinService GetInstance()
        {
            // The singleton lives in BririlinBase.instance_, so the base class and GetInstance
            // share one object.
            if (BririlinBase.instance_ == null)
            {
                BririlinBase.instance_ = new BririlinService();
            }
            return (BririlinService)BririlinBase.instance_;
        }
        protected override void OnInit()
        {
            // Modules are initialised in the order billing, friend, lineup, coin, install.
            // appliVersion_ comes from AppData for the version check in OnStart.
            BririlinService.billing_.Init();
            BririlinService.friend_.Init();
            BririlinService.lineup_.Init();
            BririlinService.coin_.Init();
            BririlinService.install_.Init();
            base.appliVersion_ = AppData.APPLI_VERSION;
            base.flag_ |= FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA;
        }
        public override void OnStart()
        {
            FormManager instance = FormManager.GetInstance();
            if (GameDefines.ISForShenHe)
            {
                return;
            }
            // An outdated app shows a notice and waits in 10 ms sleeps until the user closes it.
            // It then opens the download page and removes every form, and OnStart ends without the
            // steps below.
            if (this.appliVersion_ < this.GetLatestVersion())
            {
                SubForm subForm = SubForm.MakeDialog(BririlinText.LT("ｱﾌﾟﾘのﾊﾞｰｼﾞｮﾝｱｯﾌﾟを行います"));
                instance.Push(subForm);
                while (subForm.CheckUsable())
                {
                    try
                    {
                        JThread.Sleep(10L);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                Canvas.OpenBrowser("http://www.game-portal.example/media.php?s=/Game/game_detail/id/53.html");
                instance.RemoveAllForms();
                return;
            }
            // Billing items and apply tasks are fetched up to three times, one second apart after
            // each failure. After the third failure start-up goes on without them.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    BririlinService.billing_.UpdateBillingItems(false);
                    BririlinService.billing_.UpdateApplyTask(false);
                }
                catch (System.Exception ex)
                {
                    if (Config.DEBUG)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                    JThread.Sleep(1000L);
                    continue;
                }
                break;
            }
            // With a user id but no friend registration, the FriendForm is shown and the thread
            // waits for it to close before random friends are fetched.
            if (this.CheckUserId() && !BririlinService.friend_.CheckRegistFriend())
            {
                FriendForm friendForm = new FriendForm(0);
                instance.Push(friendForm);
                while (friendForm.CheckUsable())
                {
                    try
                    {
                        JThread.Sleep(10L);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                BririlinService.friend_.UpdateRandomFriend();
            }
            // Registration is sent again on every start with the saved strs[0] and ints[1] values;
            // a failure is only logged. Random friends then top up a list below FRIEND_MAX.
            if (BririlinService.friend_.CheckRegistFriend())
            {
                try
                {
                    BririlinService.friend_.CgiRegistFriend(SecureString.ToString(BririlinService.friend_.friSave_.strs[0]), BririlinService.friend_.friSave_.ints[1].Get());
                    BririlinService.friend_.RefreshFriendList();
                }
                catch (System.Exception ex2)
                {
                    if (Config.PRINT)
                    {
                        Log.Info(ex2);
                    }
                }
                if (BririlinService.friend_.friendList_.Size() < BririlinService.friend_.FRIEND_MAX)
                {
                    BririlinService.friend_.UpdateRandomFriend();
                }
            }
        }
        protected override void Connected(string cgi, byte[] send, bool split)
        {
            base.Connected(cgi, send, split);
            // After a logged-in connection, market purchases are registered; any error there is
            // ignored.
            if (!base.login_)
            {
                return;
            }
            try
            {
                BillingManager instance = BillingManager.GetInstance();
                instance.ConnectRegistMarketPurchase();
            }
            catch (System.Exception)
            {
            }
        }
        public override void Update()
        {
            base.Update();
            if (!base.start_)
            {
                return;
            }
            FormManager instance = FormManager.GetInstance();
            FormBase form = instance.GetForm(0);
            // One attempt per change of top form, skipping form id 0, and only while no thread
            // runs and auto delivery is on.
            if (this.autoProvision_ && this.provideThread_ == null && form.GetId() != this.lastFormId_ && form.GetId() != 0)
            {
                if (BririlinService.billing_.CheckNextConsume())
                {
                    // The thread registers and runs apply tasks. A purchase still awaiting
                    // consumption afterwards, or an error, turns auto delivery off. Its finally
                    // sets ConnectForm.close_ and clears provideThread_.
                    this.provideThread_ = new JThread(delegate
                    {
                        try
                        {
                            BillingManager instance2 = BillingManager.GetInstance();
                            instance2.RegistApplyTask(true);
                            instance2.UpdateApplyTask(true);
                            if (instance2.CheckNextConsume())
                            {
                                this.autoProvision_ = false;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            if (Config.PRINT)
                            {
                                Log.Info(ex);
                            }
                            this.autoProvision_ = false;
                        }
                        finally
                        {
                            ConnectForm.close_ = true;
                            this.provideThread_ = null;
                        }
                    });
                    this.provideThread_.Start();
                    // After 20 ms, a thread still running gets a ConnectForm pushed on top; a
                    // thread that finished in that time shows none.
                    try
                    {
                        JThread.Sleep(20L);
                    }
                    catch (System.Exception)
                    {
                    }
                    if (this.provideThread_ != null)
                    {
                        instance.Push(new ConnectForm());
                    }
                }
                else
                {
                    // With nothing to consume, apply tasks are updated on this thread.
                    BririlinService.billing_.UpdateApplyTask(true);
                }
            }
            // Recorded on every started Update, so the same form does not trigger again.
            this.lastFormId_ = form.GetId();
        }
        public override void Finish()
        {
            if (BririlinService.billing_ != null)
            {
                BririlinService.billing_.Finish();
            }
            base.Finish();
        }
        protected override void OnLoad(InputStream stream)
        {
            // Blocks are read in OnWrite's order: billing, friend, lineup, then install when
            // Check(1) passes.
            BririlinService.billing_.Load(StreamUtil.Read(stream, true));
            BririlinService.friend_.Load(StreamUtil.Read(stream, true));
            BririlinService.lineup_.Load(StreamUtil.Read(stream, true));
            if (this.Check(1))
            {
                BririlinService.install_.Load(StreamUtil.Read(stream, true));
            }
            // OnWrite always writes the install block, so the next load reads it.
            base.flag_ |= FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA;
            // Coin data is kept in sysSave_.bins[19]. When that is empty, a coin block left at the
            // end of the stream is read instead.
            if (0 < BririlinService.apdat_.sysSave_.bins[19].Length)
            {
                BririlinService.coin_.LoadGame(BririlinService.apdat_.sysSave_.bins[19]);
                return;
            }
            if (stream.Available() > 0)
            {
                BririlinService.coin_.Load(StreamUtil.Read(stream, true));
            }
        }
        protected override void OnWrite(OutputStream os)
        {
            // Coin data is not written to the stream but into sysSave_.bins[19].
            StreamUtil.Write(os, BririlinService.billing_.Write(), true);
            StreamUtil.Write(os, BririlinService.friend_.Write(), true);
            StreamUtil.Write(os, BririlinService.lineup_.Write(), true);
            StreamUtil.Write(os, BririlinService.install_.Write(), true);
            BririlinService.apdat_.sysSave_.bins[19] = BririlinService.coin_.WriteGame();
        }
        protected override void OnNewGame(bool take)
        {
            // Modules reset in the order coin, billing, friend, install. An exception is logged
            // and skips the modules after it.
            try
            {
                BririlinService.coin_.NewGame(take);
                BririlinService.billing_.NewGame(take);
                BririlinService.friend_.NewGame(take);
                BririlinService.install_.NewGame(take);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }
        protected override void OnLoadGame(InputStream stream)
        {
            // Order matches OnWriteGame: billing, friend, then install when bytes remain.
            BririlinService.billing_.LoadGame(StreamUtil.Read(stream, true));
            BririlinService.friend_.LoadGame(StreamUtil.Read(stream, true));
            if (stream.Available() > 0)
            {
                BririlinService.install_.LoadGame(StreamUtil.Read(stream, true));
            }
            // As in OnLoad, coin data from bins[19] takes precedence over a trailing stream block.
            if (0 < BririlinService.apdat_.sysSave_.bins[19].Length)
            {
                BririlinService.coin_.LoadGame(BririlinService.apdat_.sysSave_.bins[19]);
                return;
            }
            if (stream.Available() > 0)
            {
                BririlinService.coin_.LoadGame(StreamUtil.Read(stream, true));
            }
        }
        public void UpdatePlayerInfo(string userID)
        {
            base.userId_ = (SecureString)userID;
        }
        protected override void OnWriteGame(OutputStream os)
        {
            StreamUtil.Write(os, BririlinService.billing_.WriteGame(), true);
            StreamUtil.Write(os, BririlinService.friend_.WriteGame(), true);
            StreamUtil.Write(os, BririlinService.install_.WriteGame(), true);
            BririlinService.apdat_.sysSave_.bins[19] = BririlinService.coin_.WriteGame();
        }
        public override void Save()
        {
            BririlinService.apdat_.SaveSystem();
        }
        public override void SaveAll()
        {
            // Both game save slots are written only when a game save is loaded; the system save is
            // always written.
            if (BririlinService.apdat_.save_ != null)
            {
                BririlinService.apdat_.SaveGame(true);
                BririlinService.apdat_.SaveGame(false);
            }
            BririlinService.apdat_.SaveSystem();
        }
        public override void OnSaveGameBegin()
        {
            MyCoin instance = MyCoin.GetInstance();
            instance.SendPaymentRecord(true);
        }
        public bool CheckAppliVersion()
        {
            // Connects for the latest version first, then returns true when this app is older.
            this.ConnectVersion();
            return this.appliVersion_ < this.GetLatestVersion();
        }
        public void ResetCheatCount()
        {
            this.cheat_ = 0L;
        }

        /// <summary>
        /// Reads and writes the records on the game server ("game_data.php"): the post is the
        /// records' request texts (GameDataRecord) joined by a blank line; the answer holds one
        /// block per record (Http split), in the same order.
        /// </summary>
        public GameDataRecord[] ConnectGameData(GameDataRecord[] records)
        {
            // Each record makes its own request text; an empty array still posts an empty body.
            string[] texts = new string[records.Length];
            for (int i = 0; i < records.Length; i++)
            {
                texts[i] = records[i].MakeRequest();
            }
            byte[][] blocks = this.ConnectSplit("game_data.php", System.Text.Encoding.UTF8.GetBytes(string.Join("\n\n", texts)), null);
            GameDataRecord[] result = new GameDataRecord[records.Length];
            for (int i = 0; i < result.Length; i++)
            {
                // Answers pair with requests by index; a missing block parses as an empty text.
                result[i] = records[i].Parse(i < blocks.Length ? System.Text.Encoding.UTF8.GetString(blocks[i]) : string.Empty);
            }
            return result;
        }

        public GameDataRecord ConnectGameData(GameDataRecord record)
        {
            return this.ConnectGameData(new GameDataRecord[] { record })[0];
        }

        /// <summary>
        /// Records whose <paramref name="key"/> is near <paramref name="value"/> ("game_data_search.php"):
        /// <paramref name="properties"/> are the fields to read, <paramref name="condition"/> the
        /// "field=value, ..." filter, <paramref name="group"/> an optional grouping field; rows with
        /// key from <paramref name="lower"/> to <paramref name="upper"/>, <paramref name="limit"/>
        /// "below,above" rows around the value, in search <paramref name="mode"/>.
        /// </summary>
        public GameDataRecord[] ConnectGameDataSearch(string properties, string condition, string group, string key, long value, long lower, long upper, string limit, int mode)
        {
            // Numbers are sent as decimal text.
            string query = Query("properties", properties) + "&" + Query("condition", condition) + "&" + Query("group", group)
                + "&" + Query("key", key) + "&" + Query("value", "" + value) + "&" + Query("lower", "" + lower)
                + "&" + Query("upper", "" + upper) + "&" + Query("limit", limit) + "&" + Query("mode", "" + mode);
            return this.ParseRecords(this.ConnectSplit("game_data_search.php", null, query));
        }

        /// <summary>
        /// The ranking by <paramref name="key"/> ("game_data_ranking.php"): [0] the top
        /// <paramref name="limit"/> records (fields <paramref name="properties"/>, filter
        /// <paramref name="condition"/>, <paramref name="order"/> "DESC" or "ASC"); [1] with
        /// <paramref name="self"/>, the record of <paramref name="friendId"/> with its place as "_rank".
        /// </summary>
        public GameDataRecord[][] ConnectGameDataRanking(string friendId, string properties, string condition, string key, string limit, bool self, string order)
        {
            string query = Query("friendid", friendId) + "&" + Query("properties", properties) + "&" + Query("condition", condition)
                + "&" + Query("key", key) + "&" + Query("limit", limit) + "&" + Query("self", self ? "1" : "0") + "&" + Query("order", order);
            byte[][] blocks = this.ConnectSplit("game_data_ranking.php", null, query);
            // Slots without a matching block stay null.
            GameDataRecord[][] result = new GameDataRecord[2][];
            // The answer is two blocks, each a run of records (Http split again).
            for (int i = 0; i < result.Length && i < blocks.Length; i++)
            {
                result[i] = this.ParseRecords(SplitBlocks(blocks[i]));
            }
            return result;
        }

        /// <summary>
        /// True when a purchase kept by the billing items was made by another package than this
        /// application's (a copy under another name): its purchases are not this app's to report.
        /// </summary>
        public bool IsIllegalPackage()
        {
            // Null items, purchases and package names are skipped; the first purchase from another
            // package returns true.
            string package = this.GetPackageId();
            BillingItem[] items = BririlinService.billing_.GetItems();
            for (int i = 0; items != null && i < items.Length; i++)
            {
                system.billing.util.Purchase purchase = (items[i] == null) ? null : items[i].GetPurchase();
                if (purchase != null && purchase.GetPackageName() != null && !purchase.GetPackageName().Equals(package))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the device's country pays in another currency than the billing table's prices:
        /// yen for the Japanese table, yuan (RMB) for the other.
        /// </summary>
        public bool IsIllegalCountry()
        {
            string currency;
            try
            {
                currency = System.Globalization.RegionInfo.CurrentRegion.ISOCurrencySymbol;
            }
            catch (System.Exception)
            {
                // A region that cannot be read counts as a wrong country.
                return true;
            }
            return !currency.Equals(Language.Japanese() ? "JPY" : "CNY");
        }

        /// <summary>Ends the service's session before the boot form starts it again (after a data migration).</summary>
        public void Reboot()
        {
            // Fields go back to their constructor values after Finish, so the next start runs as
            // the first did.
            this.Finish();
            base.login_ = false;
            this.provideThread_ = null;
            this.autoProvision_ = true;
            this.lastFormId_ = -1;
        }

        private byte[][] ConnectSplit(string cgi, byte[] post, string query)
        {
            // The optional query is appended with '&' after the URL that MakeUrl builds, and the
            // answer comes back split into blocks. The Connected hook then runs as for other
            // connections, registering market purchases when logged in.
            byte[][] blocks = bririlin.unity.io.Http.Connect(this.MakeUrl(cgi, post) + (query == null ? string.Empty : "&" + query), post, true, true);
            this.Connected(cgi, post, true);
            return blocks;
        }

        private GameDataRecord[] ParseRecords(byte[][] blocks)
        {
            GameDataRecord[] records = new GameDataRecord[blocks.Length];
            for (int i = 0; i < records.Length; i++)
            {
                // Each block becomes a fresh GameDataRecord(0, false) filled by Parse.
                records[i] = new GameDataRecord(0, false).Parse(System.Text.Encoding.UTF8.GetString(blocks[i]));
            }
            return records;
        }

        /// <summary>The blocks of <paramref name="data"/>, each an int length (big-endian) and that many bytes.</summary>
        private static byte[][] SplitBlocks(byte[] data)
        {
            java.util.Vector<byte[]> list = new java.util.Vector<byte[]>();
            ByteArrayInputStream stream = new ByteArrayInputStream(data);
            // Stops when fewer than four bytes remain, so a trailing fragment shorter than a
            // length prefix is ignored.
            while (stream.Available() >= 4)
            {
                list.Add(StreamUtil.Read(stream, true));
            }
            byte[][] result = new byte[list.Size()][];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = list.ElementAt(i);
            }
            return result;
        }

        private static string Query(string key, string value)
        {
            // Callers join pairs with '&' themselves, so the first character of MakeQuery's text
            // is dropped.
            return BririlinBase.MakeQuery(key, value).Substring(1);
        }
    }
}
