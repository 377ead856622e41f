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
        /// Billing flags sit at bit 16 and above; the system-save install flag is bit 0.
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
        private JThread provideThread_;
        private bool autoProvision_ = true;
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
            if (BririlinBase.instance_ == null)
            {
                BririlinBase.instance_ = new BririlinService();
            }
            return (BririlinService)BririlinBase.instance_;
        }
        protected override void OnInit()
        {
            BririlinService.billing_.Init();
            BririlinService.friend_.Init();
            BririlinService.lineup_.Init();
            BririlinService.coin_.Init();
            BririlinService.install_.Init();
        }
        public override void OnStart()
        {
            FormManager instance = FormManager.GetInstance();
            // When this flag is set, the version check, billing and friend setup at start are
            // skipped.
            if (GameDefines.ISForShenHe)
            {
                return;
            }
            if (this.appliVersion_ < this.GetLatestVersion())
            {
                SubForm subForm = SubForm.MakeDialog(BririlinText.LT("ｱﾌﾟﾘのﾊﾞｰｼﾞｮﾝｱｯﾌﾟを行います"));
                instance.Push(subForm);
                // Blocks this thread, polling every 10 ms, until the dialog is closed; this
                // assumes another thread runs the forms.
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
                // After the update prompt the store page is opened and all forms are cleared, so
                // start-up goes no further.
                Canvas.OpenBrowser("http://www.game-portal.example/media.php?s=/Game/game_detail/id/53.html");
                instance.RemoveAllForms();
                return;
            }
            // Billing refresh is tried up to three times with 1 s between failures; if all three
            // fail start-up still carries on.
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
            // Checked again because the friend form above may have just registered a friend.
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
                // The list is topped up with random friends while below the limit.
                if (BririlinService.friend_.friendList_.Size() < BririlinService.friend_.FRIEND_MAX)
                {
                    BririlinService.friend_.UpdateRandomFriend();
                }
            }
        }
        protected override void Connected(string cgi, byte[] send, bool split)
        {
            base.Connected(cgi, send, split);
            // Market purchases are sent only once logged in.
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
            // Delivery of pending purchases starts at most once per form change, never on form id
            // 0, and only while no delivery thread runs.
            if (this.autoProvision_ && this.provideThread_ == null && form.GetId() != this.lastFormId_ && form.GetId() != 0)
            {
                if (BririlinService.billing_.CheckNextConsume())
                {
                    this.provideThread_ = new JThread(delegate
                    {
                        try
                        {
                            BillingManager instance2 = BillingManager.GetInstance();
                            instance2.RegistApplyTask(true);
                            instance2.UpdateApplyTask(true);
                            if (instance2.CheckNextConsume())
                            {
                                // If items are still waiting after a delivery, automatic delivery
                                // stops so it does not repeat forever; an error does the same.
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
                    try
                    {
                        // Short wait so a quick delivery can finish before the connecting form is
                        // shown.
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
                    BririlinService.billing_.UpdateApplyTask(true);
                }
            }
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
            BririlinService.billing_.Load(StreamUtil.Read(stream, true));
            BririlinService.friend_.Load(StreamUtil.Read(stream, true));
            BririlinService.lineup_.Load(StreamUtil.Read(stream, true));
            // The install block exists only when system flag 1 is set; the read order must match
            // OnWrite.
            if (this.Check(1))
            {
                BririlinService.install_.Load(StreamUtil.Read(stream, true));
            }
            // Coin data kept in bins[19] of the system save overrides the older copy kept in the
            // stream.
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
            StreamUtil.Write(os, BririlinService.billing_.Write(), true);
            StreamUtil.Write(os, BririlinService.friend_.Write(), true);
            StreamUtil.Write(os, BririlinService.lineup_.Write(), true);
            StreamUtil.Write(os, BririlinService.install_.Write(), true);
            // Coin data goes into the system save, not the stream, so loaders read it from
            // bins[19] first.
            BririlinService.apdat_.sysSave_.bins[19] = BririlinService.coin_.WriteGame();
        }
        protected override void OnNewGame(bool take)
        {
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
            BririlinService.billing_.LoadGame(StreamUtil.Read(stream, true));
            BririlinService.friend_.LoadGame(StreamUtil.Read(stream, true));
            // Older game saves may end before the install block.
            if (stream.Available() > 0)
            {
                BririlinService.install_.LoadGame(StreamUtil.Read(stream, true));
            }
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
            if (BririlinService.apdat_.save_ != null)
            {
                // Both game save slots are written, then the system save.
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
            this.ConnectVersion();
            return this.appliVersion_ < this.GetLatestVersion();
        }
        public void ResetCheatCount()
        {
            this.cheat_ = 0L;
        }
    }
}
