using bririlin.unity.ui;
using bririlin.unity.secure;

namespace form
{
	/// <summary>
	/// The fields the screens share that no other part declares.
	/// </summary>
	public partial class SubForm
	{
		/// <summary>Width of the crew parameter box.</summary>
		public const int PARAM_BOX_W = 166;

		/// <summary>Sub-menu row code of "メダルを獲得" (the movie ad / offer wall); also read as -10 px.</summary>
		public readonly int m_click_SeeMoveAd = -10;

		/// <summary>Called once the player agrees to send the high score.</summary>
		public delegate void SentHighScore();

		//------------------------ 表示 ------------------------

		/// <summary>Position of the form (MakeEvent, the (type, x, y) constructor).</summary>
		public int x_;
		public int y_;
		/// <summary>Hidden until the form is first updated on top.</summary>
		public bool untilActiveHide_;
		/// <summary>Draws even when the visibility checks would hide the form.</summary>
		public bool forceDraw_;
		public int darkFadeStep_;
		public int darkFadeFrame_;
		public int fadeFrame_;
		public bool blink_;
		public int draw_;
		public int windowAddX_;
		public float camX_;
		public int endX_;
		public int endY_;
		public int orgScale_;
		public int scaleFrame_;
		/// <summary>BGM jingle to play once, -1 for none.</summary>
		public int jingle_ = -1;
		/// <summary>State of the type 6 save dialog (2: done, the buttons show).</summary>
		public int saveState_;
		/// <summary>The dialog shows the terms soft key.</summary>
		public bool dialogKiyaku_;
		public string[] selectButtons_;
		public bririlin.unity.ui.IApplication app_ = bririlin.unity.ui.IApplication.GetCurrentApp();
		/// <summary>The form that opened this one (the main menu of a sub-menu).</summary>
		public bririlin.unity.form.FormBase parent_;
		/// <summary>The form opened once the version check has passed.</summary>
		public bririlin.unity.form.FormBase nextForm_;
		public bririlin.unity.ui.Offscreen offScreen_;
		public ResourceManager resEvent_;
		public ResourceManager resWorldMap_;
		public int[][][] worldChips_;
		public bool isFirstProFamily;

		//------------------------ リスト ------------------------

		public int page_;
		public int pagesNum_;
		public int tab_;
		public int select2_;
		public int[] list2_;
		public java.util.Vector ary2_;
		public java.util.Vector ary3_;
		public java.util.Vector ary4_;
		public java.util.Vector ary5_;
		public java.util.Vector[] qary1_;
		public int[][] qlist1_;
		public java.util.Vector[] friendList_;
		public string[] textAry_;
		public string[] textAry2_;
		public int textIdx_;
		public TextLayout textLay_;

		//------------------------ 会話・イベント ------------------------

		public string eventText_;
		public int eventType_;
		public int[] eventAnim_;
		public int talkType_;
		public string talkArg_;
		public string newsHeadLine_;
		public int humanCharaIndex_ = -1;

		//------------------------ 仲間・アイテム ------------------------

		public game.Human goodByeHuman_;
		public game.Human itemUseHuman_;
		/// <summary>The crew member an item is used on, kept across the item list forms.</summary>
		public static game.Human useItemHuman_;
		public game.Human sampleHuman_;
		public game.Human leftHuman_;
		public game.Human rightHuman_;
		public game.Human[] campaignChar_;
		public game.Crew[] joys_;
		public game.Character jobChangeChar_;
		public game.Monster evoMonster_;
		public data.ItemData useItem_;
		public data.EquipData mainEquip_;
		public data.EquipData focusEquip_;
		public data.Treasure treasure_;
		public data.Cannon lvupCannon_;
		public data.Cheer lvupCheer_;
		public game.Egg eggData_;
		public data.BaseDataExt inItemData_;
		public game.map.ShipInBuild shipInBuild_;
		public game.map.LandChip landChip_;
		public game.map.MapBase map_;
		public game.Wharf tmpWharf_;

		//------------------------ 戦闘 ------------------------

		public game.SearchCourse cource_;
		public game.SearchBattle searchBattle_;
		public game.SearchBattle dummyField_;
		public game.FieldBase battleBase_;
		public bool battleStop_;
		public java.util.Vector<int[]> battleOption_;
		public game.NetBattle netBattle_;
		public game.NetBattleData netBattleData_;
		public game.NetBattleData.NetForce netForce_;
		public system.friend.ui.Friend netBattleWinFriend_;
		public system.friend.ui.Friend friend_;
		public java.util.Vector<game.CampaignFriend> campaignFriend_;

		//------------------------ すごろく ------------------------

		public java.util.Vector<int[]> dice_;
		public int totalMoveNum_;
		public float moveSpeed_;
		public int insertScriptIndex_ = -1;
		public SubForm sugorokuForm_;

		//------------------------ 新規ゲーム・スコア ------------------------

		public bool takeData_;
		public int startMode_;
		public long[] playPoint_;
		public long playPointAll_;
		public SentHighScore sentHighScore_;
		public system.billing.ui.ApplyTask task_;

		//------------------------ 通信スレッド ------------------------

		public java.lang.JThread th_;
		/// <summary>0 running, 1 working, 2 done, 3 failed.</summary>
		public int threadState_;
		public int thMode_;
		public object thArguments_;
		public object thResult_;
		public System.Exception thException_;
		public string networkErr_;
		public bool networkInfo_;
		public long serverTime_;
		public int weeklyBonusFocus_;
	}
}
