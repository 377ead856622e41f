/*
 * Application object: OnCreate starts the plugin and data coroutines, shows the boot form and
 * loads the soft-key and text tables from record 1/0, OnUpdate runs the form stack each tick and
 * then reacts to global flags, and OnDraw draws the forms. Several flags set elsewhere
 * (multi-login, real-time error, restart, server full, ban, download URL) each show a dialog,
 * clear the form stack and terminate. The jingle fields are shared state: SetJingle mutes channel
 * 0 while a jingle is set, and OnUpdate clears the jingle a countdown after it stops.
 * RecordStoreResume frees resource managers until a failed write can flush, then reloads them.
 */
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using System;
using surface;
using system.billing.ui;
using UnityEngine;
using java.util;
using java.io;
using system;
using form;
using data;
using Assets.Scripts.data;
using Assets.MonkeyScript;
using Canvas = bririlin.unity.ui.Canvas;
using Graphics = bririlin.unity.ui.Graphics;
using Bririlin = bririlin.common.cfg;
 

namespace main
{
	
	public class Main:IApplication
	{
		/// <summary>
		/// Sound currently treated as a jingle; while it is non-null, SetJingle has set channel 0
		/// to volume 0.
		/// </summary>
		public static SoundBase jingle_ = null;
		
		
		/// <summary>
		/// Ticks to wait after the jingle stops before it is cleared; OnUpdate decrements it only
		/// while the jingle's state is 3 or 0.
		/// </summary>
		public static int jingleWait_ = 0;
		
         
		public Main ()
		{
			Init (this);
		}
		
		/// <summary>
		/// Casts whatever GetCurrentApp returns to Main, so it throws if the current app is another
		/// type.
		/// </summary>
		public static Main GetInstance ()
		{
			return (Main)GetCurrentApp ();
		}
		
		protected override void OnCreate ()
		{  
			base.OnCreate ();
			native.AppPlugin.Init (Language.Get (), Bririlin.Config.PRINT, Bririlin.Config.BASE64_PUBLIC_KEY);
			Starter.CreateGlobalScript();
			StreamingData streamDate=StreamingData.GetInstance();
			if (GameDefines.UseSplitUpdateData)
			{
				// These coroutines only start here and may still be running when OnCreate returns.
				StartCoroutine(MonkeyData.GetInstance().LoadBaseGameData());
			}
			StartCoroutine(streamDate.LoadBanWordData());
			StartCoroutine(MonkeyForBanhao.GetInstance().FirstTimeCopyStorage());
			SetViewport (240, 280);
			AppData at = AppData.GetInstance ();
			Canvas c = Canvas.GetInstance ();
			c.SetBackground (Graphics.GetColorOfRGB (0, 0, 0));
			FormManager form = FormManager.GetInstance ();
			c.SetDisplayCurrent (this);
			// The boot form is made current before the text tables below are loaded.
			form.ChangeCurrentForm (at.frmBoot_, false);


			#region In-App-Text
			
			JarInflater entries = null;

			// Language is forced to 1 in both configs and the language pack preference to the SC
			// pack, whatever the device locale; the locale is only stored alongside it.
			cfg.MyConfig.LANGUAGE = 1;
			Bririlin.Config.LANGUAGE = 1; 
			PlayerPrefs.SetString ("_language_pack", "HighSeaSaga_SC.csv" );
			
			
			
			string locale = JLocale.GetDefault().ToString();
			PlayerPrefs.SetString ("_language_pack_locale",locale);
			PlayerPrefs.Save ();
			try {
				string[] template;
				string[][] formats;
				// Record 1/0 is read as an archive; each line of softkey.txt and text.txt is split
				// on tabs into a row, and text.txt lines first have the two-character sequence
				// backslash-n turned into a real newline.
				entries = new JarInflater (RecordStore.ReadRecord (1, 0));
				template = StringUtil.LoadStringArray (entries, "softkey.txt");
				if (template != null) {
					formats = new string[template.Length][];
					for (int i = 0; i < formats.Length; i++) {
						formats [i] = (string[])StringUtil.Split (template [i], "\t", false, false, false);
					}
					
					Language.SetSoftLabelTable (formats);
				}
				template = StringUtil.LoadStringArray (entries, "text.txt");
				if (template != null) {
					formats = new string[template.Length][];
					for (int i = 0; i < formats.Length; i++) {
						template [i] = StringUtil.Replace (template [i], "\\n", "\n");
						formats [i] = (string[])StringUtil.Split (template [i], "\t", false, false, false);
					}
					
					Language.SetTextTable (formats);
				}
			} catch (Exception ex) {
				if (Bririlin.Config.PRINT)
					Log.Info (ex);
			} finally {
				if (entries != null)
					entries.Close ();
			}
			#endregion
			
		}
		
		protected override void OnUpdate ()
        { 
			AppData at = AppData.GetInstance ();
			Canvas c = Canvas.GetInstance ();
			FormManager form = FormManager.GetInstance (); 
			try
			{  
				// Target FPS is reset to 20 each tick, may be raised or lowered by the
				// FPS_UNLIMITED and debug-key branches below, and the final value goes to Unity at
				// the end of the try.
				form.SetTargetFps(20);
				form.Execute ();
				// A form that leaves the stack empty (the support screen left with back, a finished
				// receive) ends the app, as the crash handler below does.
				if (form.GetFormsNum() == 0)
				{
					Terminate();
				}
				
				// These globals are overwritten on every tick, so setting them elsewhere lasts
				// only until the next update.
				cfg.MyConfig.ADMOB_ENABLE = GameDefines.ADMOBGOOLE_ENABLE;
				Bririlin.Config.ADMOB_ENABLE = GameDefines.ADMOBGOOLE_ENABLE;
				
		        GameDefines.GAME_ID = 100;
 
				AppData.APPLI_VERSION = GameDefines.GameShowVersion;
	
		        // Only zh-CN swaps in the CN name tables; this branch never restores the originals
		        // for another code.
		        string localStr = Language.GetLanguageCode();
		        if ("zh-CN".Equals(localStr)){
		            SubForm.CONFIG_VALUE_NAMES = SubForm.CONFIG_VALUE_NAMES_CN;
                    data.EnemyModel.SIZE_STR = data.EnemyModel.SIZE_STR_CN;
		        } 
				
				if (GameDefines.ISForShenHe)
				{
					SubForm.EGG_SHOP_MODE = SubForm.EGG_SHOP_MODE_CN;
				}
				
				// Each flag block below shows a dialog, clears the stack and terminates; most then
				// reset their flag, but isBeBanedLogin is not reset here.
				if (GameDefines.useMScript && GameDefines.isMultiPlayerLogin){
			        Dialog d = new Dialog(0, "账号问题");
			        d.SetText("账号重复登陆， 即将下线");
			        d.Show();
			        form.RemoveAllForms();
			        
			        Terminate();
			        GameDefines.isMultiPlayerLogin = false;
			    }
				
				if (CYReceiver.RealTimeError){
			        Dialog d = new Dialog(0, "错误");
			        d.SetText("错误信息：" + CYReceiver.RealTimeErrorMsg);
			        d.Show();
			        form.RemoveAllForms();
			        Terminate();
			        CYReceiver.RealTimeError = false;
			    }
				
				if (Singleton<Globals>.Instance.Is_NextFlagRestart){
			        Dialog d = new Dialog(0, "网络问题");
			        d.SetText("网络链接断开，需重新启动。请检查(" + CYReceiver.RealTimeErrorMsg + ")");
			        d.Show();
			        form.RemoveAllForms();
			        Terminate();
			        Singleton<Globals>.Instance.Is_NextFlagRestart = false;
			    }
				
				if (GameDefines.isServerFull){
			        Dialog d = new Dialog(0, "服务器问题");
			        d.SetText("大航海探险物语将于4月26日10:00正式开服，请各位玩家耐心等待。");
			        d.Show();
			        form.RemoveAllForms();
			        Terminate();
			        GameDefines.isServerFull = false;
				}
				
				if (GameDefines.isBeBanedLogin){
			        Dialog d = new Dialog(0, "账号问题");
			        d.SetText("您的账号已被封禁！ ");
			        d.Show();
			        form.RemoveAllForms();
			        Terminate();
				}
				
				// Any URL longer than one character is opened once; emptying it keeps this block
				// from running again on a later tick.
				if (GameDefines.DownloadSkipToUrl.Length > 1){
			        Dialog d = new Dialog(0, "版本问题");
			        d.SetText("需要更新最新的版本 ");
			        d.Show();

			        Application.OpenURL(GameDefines.DownloadSkipToUrl);
			        GameDefines.DownloadSkipToUrl = string.Empty;
			        form.RemoveAllForms();
			        Terminate();
				}
				
				#region GameUpdate
				// The timer accumulates Time.deltaTime while an update is pending and goes back to
				// 0 as soon as none is.
				if (MonkeyMC.B_GameUpdateWaiting)
				{
					MonkeyMC.F_GameUpdateWaitTime += Time.deltaTime;
					if (MonkeyMC.F_GameUpdateWaitTime > MonkeyMC.F_GameUpdateWaitLimitTime)
					{
					}
				}
				else
				{
					MonkeyMC.F_GameUpdateWaitTime = 0;
				}
				#endregion
				
				if (GameDefines.ADMOB_NEED_CLOSE_LIMIT){
					GameDefines.ADMOB_NEED_CLOSE_LIMIT = false;
					TalkingDataGA.AndroidADClose();
				}
				
				// The flag is cleared before Config.Init reloads from the MIDlet-Jar-URL property,
				// so the reload runs once per raised flag.
				if (GameDefines.PHP_Server_Url_Change){
					GameDefines.PHP_Server_Url_Change = false;
                    Bririlin.Config.Init(GetProperty("MIDlet-Jar-URL"));
				}
				//充值回调
				if (MonkeyGameLog.PlayerPayDataValue.state > 0){
					BillingManager manager = BillingManager.GetInstance ();
					if (manager.IsInitialized ()){
						if (MonkeyGameLog.PlayerPayDataValue.state == 1){
							manager.NetPayMedal (MonkeyGameLog.PlayerPayDataValue.AddCoinData.goodsID, MonkeyGameLog.PlayerPayDataValue.AddCoinData.goodsNum);
						}else if (MonkeyGameLog.PlayerPayDataValue.state == 2){
							manager.NetPayAD (MonkeyGameLog.PlayerPayDataValue.AdTime);
						}else if (MonkeyGameLog.PlayerPayDataValue.state == 3){
							manager.NetPayVIP (MonkeyGameLog.PlayerPayDataValue.VipTime);
						}else if (MonkeyGameLog.PlayerPayDataValue.state == 99){
							manager.NetFlashPayMedal ();
						}
						MonkeyGameLog.PlayerPayDataValue.state = 0;
					}
				}

				//Call Jingle
				if (jingle_ != null)
				{
					// Example with the default wait of 20: the test jingleWait_-- <= 0 fails at 20
					// down to 1 and passes at 0, so the jingle is cleared on the 21st tick in a
					// stopped state.
					if (jingle_.GetState() == 3
						|| jingle_.GetState() == 0)
					{
						if(jingleWait_-- <= 0)
						{
							SetJingle(null);
						}
					}
				}
				
				
				if (Bririlin.Config.FPS_UNLIMITED)
				{
					form.SetTargetFps(120);
				}
				if (Bririlin.Config.DEBUG_FAST &&
				         c.CheckKeyState(16))
				{
					form.SetTargetFps(400);
				}
				if (Bririlin.Config.DEBUG_SLOW &&
				         c.CheckKeyState(1024))
				{
					form.SetTargetFps(2);
				}
					
				// vSync is turned off so that Application.targetFrameRate, taken from the form
				// manager, governs the frame rate.
				QualitySettings.vSyncCount = 0;
				Application.targetFrameRate = form.GetTargetFps();
			}
			catch (NotPermitException npe)
			{
				// The exception's DisplayMessage is shown, the stack is cleared, and the app
				// terminates only if the stack is then empty.
				MonkeyGameLog.SendGameError("main NotPermitException error " + (npe == null ? string.Empty : npe.Message));
		        Dialog d = new Dialog(0, "確認");
                d.SetText(Language.LT("起動できません。", "") + "<br>"+npe.DisplayMessage);
                d.Show(); 
			    form.RemoveAllForms();
				if (form.GetFormsNum() == 0)
				{
					Terminate();
				}
			}
			catch (Exception ex)
			{  
				// Any other exception is reported; without save data only a dialog is shown, while
				// with it the form stack is logged and a system save is attempted, its own failure
				// ignored, before the same dialog.
				MonkeyGameLog.SendGameError("main Exception error " + (ex == null ? string.Empty : ex.Message));
			    if (Bririlin.Config.PRINT)
			        {
						Log.Info (ex);
					}
			    
			    // supu is set when keypad bit 2048 is held; the cleared stack then gets an SpForm
			    // for the exception, so it is not empty and the app does not terminate.
			    bool supu = false;
			    if (at.save_ == null)
			    {
				    Dialog d = new Dialog (0, "ｴﾗｰ");
					d.SetText ("エラーが発生しました。" + (Bririlin.Config.DEBUG ? "\n" + ex : ""));
					d.Show ();
					
					if ((c.GetKeypadState () & 2048) != 0) {
						supu = true;
					}
				}
				else
				{
#region ErrorLog
					string sb = string.Empty;
					for (int i = 0; i < form.GetFormsNum(); i++)
					{
						sb += form.GetForm (i) + "\n";
					}
					MonkeyGameLog.SendGameError("main formStack error " + sb);
					try
					{
						at.SaveSystem();
					}
					catch (Exception e)
					{ 
					}
					Dialog d = new Dialog (0, "ｴﾗｰ");
					d.SetText ("エラーが発生しました。" + (Bririlin.Config.DEBUG ? "\n" + ex : ""));
					d.Show ();
					
					if ((c.GetKeypadState () & 2048) != 0) {
						supu = true;
					}
#endregion
				}
				
				if (supu)
				{
					form.RemoveAllForms();
					form.Push(new SpForm(ex));
				}else
				{
					form.RemoveAllForms();
				}
					
				if (form.GetFormsNum() == 0)
					{
						Terminate();
					}
			}
        }
		
		protected override void OnDraw ()
		{
			try
			{
				FormManager form = FormManager.GetInstance ();
				form.OnDraw ();
			} catch (Exception ex)
			{
				// Drawing errors are logged and swallowed, so a failing frame does not stop later
				// updates.
				Log.Info (ex);
			}
		}
		
		protected override void OnResume ()
		{ 
		}
		
		
		
		protected override void OnSuspend ()
		{
		    analytics.AnalyticsTracker.DispatchPageView();
		}

		protected override void OnDestroy()
		{
            native.AppPlugin.Finish();
        }

        /// <summary>
        /// Restores channel 0 to sysSave_.ints[3]*51 when cleared (ints[3] of 5 gives 255) and sets
        /// it to 0 while a jingle is set; wait counts ticks after the jingle stops.
        /// </summary>
        public static void SetJingle(SoundBase sound, int wait = 20)
        {
			AppData @as = AppData.GetInstance ();
			SoundPlayer m = SoundPlayer.GetInstance();
			jingle_ = sound;
			jingleWait_ = wait;
			if (jingle_ == null){
				m.SetVolume(0, @as.sysSave_.ints[3] * 51);
			}else{
				m.SetVolume(0, 0);
			}
		}

		public static SoundBase GetJingle()
		{
			return jingle_;
		}
		
		public override FormManagerBase GetFormManager()
		{
			return FormManager.GetInstance();
		}
	}
	
	/// <summary>
	/// Called on a failed record write: frees one loaded resource at a time in table order,
	/// collects garbage and retries dos.Flush, stopping at the first flush that succeeds.
	/// </summary>
	public class RecordStoreResume:RecordStoreListener
	{
		
		public RecordStoreResume () : base()
		{
		}
		
		
		public System.Boolean OnWriteRecordError (DataOutputStream dos, Exception err)
		{
			AppData at = AppData.GetInstance();
			object[][] pairs = new object[][] {
				new object[] {
					new int[] { 1 },
					at.resCom_
				},
				new object[] {
					new int[] { 4 },
					at.resGame_
				},
				new object[] {
					new int[] { 9 },
					at.resDeckBase_
				},
				new object[] {
					new int[] { 10 },
					at.resDeckObj_
				},
				new object[] {
					new int[] { 8 },
					at.resShipInChip_
				},
				new object[] {
					new int[] { 12 },
					at.resHead_
				},
				new object[] {
					new int[] { 27 },
					at.resArm_
				},
				new object[] {
					new int[] { 26 },
					at.resMeal_
				},
				new object[] {
					new int[] { 14 },
					at.resWindow_
				},
				new object[] {
					new int[] { 15 },
					at.resBullet_
				},
				new object[] {
					new int[] { 16 },
					at.resEffect_
				},
				new object[] {
					new int[] { 17 },
					at.resItemElement_
				},
				new object[] {
					new int[] { 18 },
					at.resLandMap_
				},
				#region YangInfo
				new object[] {
					new int[] { 22 },
					at.resWharfChip_
				},
				#endregion YangInfo
			};
			
			// step counts the table entries visited and can run one past the table when the loop
			// ends without a break, hence the clamp; finally reloads exactly those entries,
			// skipping nulls, from their record IDs with mode 3, ignoring load errors.
			int step = 1;
			try
			{
				for (int i = 0; i < pairs.Length; i++, step++)
				{
					if (Bririlin.Config.PRINT)
						ext.util.Lib.Log ("書き込み失敗:step-" + i);
					
					ResourceManager res = (ResourceManager)pairs [i] [1];
					int[] recordIDs = (int[])pairs [i] [0];
					
					if (res == null)
						continue;
					
					res.Dispose ();
					AppData.Gc ();
					try
					{
						dos.Flush ();
						break;
					} catch (Exception e)
					{ 
						// Only a flush failure after freeing the last entry returns false, and the
						// finally block still reloads everything that was freed first.
						if (i == pairs.Length - 1)
							return false;
					}
				}
			}
			finally {
				if(step > pairs.Length)
				{
					step = pairs.Length;
				}
				for (int i = 0; i < step; i++)
				{
					ResourceManager res = (ResourceManager)pairs [i] [1];
					int[] recordIDs = (int[])pairs [i] [0];
					
					if (res == null)
						continue;
					
					for (int j = 0; j < recordIDs.Length; j++)
					{
						try
						{
							res.Load (RecordStore.ReadRecord (1, recordIDs [j]), 3);
						} catch (Exception e)
						{ 
						}
					}
				}
			}
			
			return true;
		}
	}
}
