/*
 * Holds the application-wide AppData and its system-level save. GetInstance builds the one
 * instance and runs Init, which prepares the record store, storage, encryption key, asset
 * security, surfaces and the boot, title and game forms. Static tables supply parameter ranks,
 * colors, resource names, direction steps and the default contents for the system Property
 * (sysSave_) and each game Property (save_). OnSaveSystem serializes sysSave_, including the
 * campaign log in bins[18] and the access log in bins[7], into records 0 and 5 and a preference.
 * LoadSystem rebuilds sysSave_ from record 0 or from supplied bytes. NewGame writes into sysSave_,
 * so a system save must exist first, then creates save_ and the player.
 */
using Assets.MonkeyScript;
using Assets.Scripts.data;
using data;
using ext.util;
using form;
using game;
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using surface;
using system;

namespace main
{
    public partial class AppData : SaveRecorder
    {
        /// <summary>
        /// GetInstance builds the shared instance through this constructor and then runs Init on
        /// it.
        /// </summary>
        public AppData() : base(false) { }

        //------------------------ 定数 ------------------------
        public static string[] PARAM_LIST = new string[] {
			Language.TranslateText("HP"), Language.TranslateText("SP"), Language.TranslateText("攻撃"), Language.TranslateText("守り"), Language.TranslateText("早さ"), Language.TranslateText("賢さ")
		};
        /// <summary>
        /// One row of six ascending thresholds for each of the six PARAM_LIST entries; GetParamRank
        /// finds where a value falls in a row.
        /// </summary>
        public static readonly int[][] PARAM_RANK = new int[][]{
			new int[]{85, 150, 230, 360, 620, 1145},
			new int[]{15, 20, 30, 50, 90, 170},
			new int[]{30, 55, 85, 130, 230, 395},
			new int[]{25, 35, 50, 75, 130, 240},
			new int[]{15, 25, 40, 70, 130, 255},
			new int[]{24, 46, 72, 106, 152, 220}
		};
        public static readonly string[] KNOW_STR_LIST = new string[] {
			"近接ﾊﾞﾄﾙ", "遠隔ﾊﾞﾄﾙ", "ふなのり",
			"探究心", "働く心", "勇敢戦士", "秘伝"
		};
        /// <summary>
        /// Seven colors, matching KNOW_STR_LIST index for index.
        /// </summary>
        public static readonly int[] KNOW_COLOR = new int[] {
			Graphics.GetColorOfRGB(0xf1, 0x42, 0xb),
			Graphics.GetColorOfRGB(0xf7, 0xa2, 0x21),
			Graphics.GetColorOfRGB(0x7b, 0xf5, 0x20),
			Graphics.GetColorOfRGB(0x37, 0xce, 0xf6),
			Graphics.GetColorOfRGB(0x13, 0x35, 0xf2),
			Graphics.GetColorOfRGB(0xf6, 0x2b, 0xd9), Graphics.GetColorOfRGB(0xd5, 0xd5, 0xd5)
		};

        /// <summary>
        /// Returns the index of the first threshold in row type that value is still below, so the
        /// result runs from 0 to 6. With row 0 (85, 150, ...), 84 gives 0, 100 passes 85 but not
        /// 150 and gives 1, and 1145 or more runs off the end and gives 6. A type outside 0..5
        /// throws on the array index.
        /// </summary>
        public static int GetParamRank(int type, int value)
        {
            int[] rank = PARAM_RANK[type];
            for (int i = 0; i < rank.Length; i++)
            {
                if (value < rank[i])
                {
                    return i;
                }
            }
            return rank.Length;
        }

        /// <summary>
        /// Draws the single entry of sprite block 62. sp[3] is moved by sp[5] for each step of
        /// type, so each type takes the next cell down the same strip; x and y are shifted by sp[6]
        /// and sp[7].
        /// </summary>
        public static void DrawKnowIcon(Graphics g, int type, int x, int y)
        {
            int[] sp = apdat_.resCom_.seb[62].GetSprite(0, 0);
            g.DrawImage(apdat_.resCom_.img[sp[1]], (float)(x + sp[6]), (float)(y + sp[7]), sp[2], sp[3] + sp[5] * type, sp[4], sp[5]);
        }

        /// <summary>
        /// Draws a gauge filled to ratio percent. The long form uses block 63 and draws only entry
        /// 0 whole and entry 1 as the fill. The short form uses block 70, draws every entry whole
        /// except entry 4, which is the fill. Entries past index 1 are skipped in the long form.
        /// </summary>
        public static void DrawKnowMater(Graphics g, int type, int ratio, int x, int y, bool isShort)
        {
            // Row spacing always comes from block 63's entry 1 plus one pixel, even for the short
            // form, so both forms step through types by the same amount.
            int rowHeight = apdat_.resCom_.seb[63].GetSprite(0, 1)[5] + 1;
            int[][] sprites = apdat_.resCom_.seb[!isShort ? 63 : 70].GetSprites(0);
            bririlin.unity.ui.Image[] img = apdat_.resCom_.img;
            for (int i = 0; i < sprites.Length; i++)
            {
                int[] sp = sprites[i];
                if (isShort)
                {
                    if (i == 4)
                    {
                        // Integer division truncates the fill: sp[4] = 80 with ratio 37 gives 2960
                        // / 100 = 29.
                        int width = sp[4] * ratio / 100;
                        g.DrawImage(img[sp[1]], (float)(x + sp[6]), (float)(y + sp[7]), sp[2], sp[3] + type * rowHeight, width, sp[5]);
                    }
                    else
                    {
                        g.DrawImage(img[sp[1]], (float)(x + sp[6]), (float)(y + sp[7]), sp[2], sp[3], sp[4], sp[5]);
                    }
                }
                else if (i == 0)
                {
                    g.DrawImage(img[sp[1]], (float)(x + sp[6]), (float)(y + sp[7]), sp[2], sp[3], sp[4], sp[5]);
                }
                else if (i == 1)
                {
                    int width = sp[4] * ratio / 100;
                    g.DrawImage(img[sp[1]], (float)(x + sp[6]), (float)(y + sp[7]), sp[2], sp[3] + type * rowHeight, width, sp[5]);
                }
            }
        }

        /// <summary>
        /// Sent as ver= in every CGI URL, used as element 0 of defSysSaveI_, and written into
        /// sysSave_.ints[15] while that slot is still -1.
        /// </summary>
        public static int APPLI_VERSION = 100;
        public static readonly int[] APPLI_VERSION_RESOURCE = new int[1];
        //------------------------ ファイル ------------------------
        public static string[] strDatFileName_ = new string[] {
			"data1", "data2", "data3", "data4", "data5", "data6", "data7", "data8", "data9"
		};

        public static int[] dateFileHead_ = new int[] {
			0, 4, 8, 9, 11, 13, 14, 22, 25
		};
        /// <summary>
        /// Row 1 is handed to RecordStore.SetResourceFiles during Init.
        /// </summary>
        public static readonly string[][] RSFILENAMESS = new string[][]{
			new string[] {"system", "save1", "save2"},
			new string[] { "xls", 
						   "com", 
						   "sound", "event", "game", "title", 
						   "deck_map", "ship_in_map", "ship_in_chip", "deck_base", "deck_obj", "body", "head", "enemy", "window", "bullet", "effect",
						   "item_element", 
						   "land_chip", "land_map", 
						   "world_chip", "world_map", 
						   "wharf_chip", "wharf_map", 
						   "search_back", 
						   "weapon", "meal", "arm", "merchant", "egg", 
						   "lineup", 
						   "ex_event", 
						   "net_battle"
					}
		};

        public int[] addrSC_ = new int[33];
        /// <summary>
        /// playSeTable_, playSeTime_ and seCheck_ all have 52 slots.
        /// </summary>
        public int[] playSeTable_ = new int[52];
        public long[] playSeTime_ = new long[52];

        public static readonly int[] BGM = new int[] {
			0, 1, 2, 3, 4,
			6, 7, 8, 9, 10
        };

        public static readonly int[] SE = new int[]{
			20, 21, 22, 23, 24,
			25, 26, 27, 28, 29,
			30, 31, 32, 33, 34,
			35, 36, 37, 38, 39,
			40, 41, 42, 43, 44,
			45, 46, 47, 48, 50,
			49, 51
        };

        public static bool[] seCheck_ = new bool[52];

        //------------------------ 部品 ------------------------
        public static AppData GetInstance()
        {
            // The first call creates the instance and runs Init before returning it. Every later
            // call returns that same object without running Init again.
            if (apdat_ == null)
            {
                apdat_ = new AppData();
                apdat_.Init();
            }
            return apdat_;
        }

        static AppData apdat_ = null;
        static bririlin.unity.ui.Canvas canvas_ = null;

        void Init()
        {
            // platform_ is read at the end of Init to set p904_, so it is fetched here before
            // anything depends on it.
            canvas_ = Canvas.GetInstance();
            platform_ = Config.GetPlatform();
            Config.Init(GetProperty("MIDlet-Jar-URL"));

            // Resource file names are registered before the record store is set up.
            RecordStore.SetResourceFiles(RSFILENAMESS[1]);

            try
            {
                // When Setup returns false, a new record store is created and a flag is raised.
                // Any exception is only logged, so Init still goes on to storage, key and form
                // setup.
                RecordStore.SetPreferenceMode(true);
                if (!RecordStore.Setup())
                {
                    RecordStore.CreateRecordStore();
                    MonkeyForBanhao.IsCreateRecordStoreOK = true;
                }
            }
            catch (System.Exception e)
            {
                bririlin.unity.util.Log.Info(e);
            }
            Storage.Setup(2, 8, "welmelia/" + Config.APPLI_NAME);
            int[] keys = new int[11];
            byte[] encBuf = new byte[keys.Length * 4];
            // Packs the eleven ints into 44 bytes, low byte first. Byte i takes bits (i % 4) * 8
            // and up of keys[i / 4], so bytes 0 to 3 come from keys[0] and bytes 4 to 7 from
            // keys[1].
            for (int i = 0; i < encBuf.Length; i++)
            {
                encBuf[i] = (byte)(keys[i / 4] >> ((i % 4) * 8) & 0xff);
            }
            Encrypter.SetEncryptionKey(encBuf);
            // Debug builds give AssetReader no key table; other builds pass a 78-entry long array.
            if (Config.DEBUG)
            {
                AssetReader.SetSecurity(null, true);
            }
            else
            {
                long[] keys2 = new long[78];
                AssetReader.SetSecurity(keys2, true);
            }
            // The forms are built only after SurfaceManager and Lib, which receives this instance,
            // have been set up.
            SurfaceManager.Setup();
            Lib.Setup(this);
            frmBoot_ = new BootForm();
            frmTitle_ = new TitleForm();
            frmGame_ = new GameForm();

            // p904_ is only ever set here, never cleared.
            if (platform_.StartsWith("P904") || platform_.StartsWith("N904"))
            {
                // 904は白黒変換
                p904_ = true;
            }

            // The resume listener is attached last, once everything above is ready.
            RecordStore.SetListener(new RecordStoreResume());
        }

        //------------------------ PHP -------------
        public byte[][] PhpDlFile(string dir, string file)
        {
            // A null dir puts the file directly under URL_DATA. Otherwise dir "a" with file "b"
            // gives URL_DATA + "a/b.dat".
            string url = Config.URL_DATA + (dir == null ? "" : dir + "/") + file + ".dat";
            return Http.Connect(url, null, false, true);
        }

        public byte[] CgiRegist(string cm, string r)
        {
            string url = CgiRegistURL(cm, r);
            return Http.Connect(url, null, true);
        }

        public string CgiRegistURL(string cm, string r)
        {
            // Each key is passed to MakeQuery with its leading &, so the results are appended
            // directly after the base URL and ver=. The parameter order is cm, then r.
            cm = MakeQuery("&cm=", cm);
            r = MakeQuery("&r=", r);
            string url = Config.URL_REGIST + "&ver=" + APPLI_VERSION + cm + r;
            return url;
        }

        public byte[] CgiRegistScore(string m, string s, string r)
        {
            string url = CgiRegistScoreURL(m, s, r);
            return Http.Connect(url, null, false);
        }

        public string CgiRegistScoreURL(string m, string s, string r)
        {
            // The parameter order after ver= is fixed as m, s, r; the other URL builders follow
            // the same pattern.
            m = MakeQuery("&m=", m);
            s = MakeQuery("&s=", s);
            r = MakeQuery("&r=", r);

            string url = Config.URL_REGIST_SCORE + "&ver=" + APPLI_VERSION + m + s + r;
            return url;
        }

        public byte[] CgiGetScore(string m)
        {
            string url = CgiGetScoreURL(m);
            return Http.Connect(url, null, false);
        }

        public string CgiGetScoreURL(string m)
        {
            m = MakeQuery("&m=", m);
            string url = Config.URL_GET_SCORE + "&ver=" + APPLI_VERSION + m;
            return url;
        }

        public byte[] CgiRanking(string m, string r, string p)
        {
            string url = CgiRankingURL(m, r, p);
            return Http.Connect(url, null, false);
        }

        public string CgiRankingURL(string m, string r, string p)
        {
            // The parameter order here is m, r, p.
            m = MakeQuery("&m=", m);
            r = MakeQuery("&r=", r);
            p = MakeQuery("&p=", p);
            string url = Config.URL_RANKING + "&ver=" + APPLI_VERSION + m + r + p;
            return url;
        }

        //------------------------ システムセーブ ------------------------
        public static readonly Property[] defSysSaveP_ = new Property[0];

        /// <summary>
        /// Default ints for every new system Property. NewGame writes slots 8, 11, 22 and 23,
        /// OnSaveSystem fills 15, and InitSystemSaveData may zero slot 4. Element 0 reads
        /// APPLI_VERSION, which is declared above, so it gets 100.
        /// </summary>
        public static readonly int[] defSysSaveI_ = new int[] {
			APPLI_VERSION,	// バージョン
			0, 0, 3, 3, 0, -1, -1,
			0,	// セーブスロット
			0, 1, 0, 1, 0, 0,
			-1,	// DLするデータ
			0, 0, 1, 0, 0, 1,
			0,	// プレイ回数
			0,	// ゲーム開始モード
			0, 1, 0, 1, 1, -1, 1, 1
		};
        /// <summary>
        /// LoadSystem sets lngs[7], [8] and [9], and NewGame keeps the highest money in lngs[2].
        /// </summary>
        public static readonly long[] defSysSaveL_ = new long[10];

        /// <summary>
        /// strs[1] is replaced by the save name whenever a new game starts with more money than
        /// lngs[2].
        /// </summary>
        public static readonly string[] defSysSaveS_ = new string[] {
			Language.TranslateText("記録がありません"), Language.TranslateText("記録がありません"), "", "", "50", "50", "", "", ""
		};

        /// <summary>
        /// Twenty byte arrays. bins[7] holds the service access log and bins[18] the campaign log,
        /// and LoadSystem reads bins[18].Length directly.
        /// </summary>
        public static readonly byte[][] defSysSaveB_ = JTool.MakeArray<byte[][]>(20, 0);

        //------------------------ データセーブ ------------------------
        public static readonly Property[] defSaveP_ = new Property[] { new Property() };
        /// <summary>
        /// Default ints for each new save_ built in NewGame, which zeroes ints[6] on some
        /// platforms.
        /// </summary>
        public static readonly int[] defSaveI_ = new int[] {
			1, 1, 4, 25200, 30, 150, 1, 0, 0, 0,
			1, 1, -1, -1, 1, 0, 0, 0, 15, 1,
			-1, 50, 2, 0, 0, 1, 1
		};
        public static readonly long[] defSaveL_ = new long[2];

        public static readonly string[] defSaveS_ = new string[] { "", "" };

        /// <summary>
        /// NewGame sizes the split-update arrays from this length, which is 33.
        /// </summary>
        public static readonly byte[][] defSaveB_ = JTool.MakeArray<byte[][]>(33, 0);


        public static string NEWS_NAME = Language.TranslateText("南国トロピカル新聞");
        public static int COLOR_COMMAND_BG = Graphics.GetColorOfRGB(245, 181, 105);
        public static int COLOR_COMMAND_TEXT = Graphics.GetColorOfRGB(0, 0, 0);
        public static int COLOR_SELECT_BG = Graphics.GetColorOfRGB(245, 181, 105);
        public static int COLOR_SELECT_TEXT = Graphics.GetColorOfRGB(0, 0, 0);
        public static int COLOR_FONT_BLACK = Graphics.GetColorOfRGB(30, 30, 30);
        public static int COLOR_FONT_LIGHTBLUE = Graphics.GetColorOfRGB(60, 100, 200);
        public static int COLOR_FONT_GRAY = Graphics.GetColorOfRGB(128, 128, 128);
        public static int COLOR_RULED_LINE = Graphics.GetColorOfRGB(201, 195, 9);
        public static int COLOR_OLD_SELECT_BG = Graphics.GetColorOfRGB(168, 168, 255);
        public static int COLOR_COMMAND_BOLD = Graphics.GetColorOfRGB(200, 119, 41);
        public static int COLOR_FONT_BLUE = Graphics.GetColorOfRGB(0, 132, 255);
        public static int COLOR_FONT_RED = Graphics.GetColorOfRGB(255, 0, 0);
        public static int COLOR_FONT_WHITE = Graphics.GetColorOfRGB(255, 255, 255);
        public static int DEF_COLOR_BLACK = Graphics.GetColorOfRGB(30, 30, 30);

        public static readonly string[] SEASONNAME = new string[] {
			Language.TranslateText("春"), Language.TranslateText("夏"), Language.TranslateText("秋"), Language.TranslateText("冬")
		};
        //------------------------ ソフトキー ------------------------
        public static readonly string[] softLabels_ = new string[] {
			"",
			"決定"		,"終了"		,"戻る"		,"はい"			,"いいえ" ,
			"確認"		,"ｾｰﾌﾞ"		,"ﾒﾆｭｰ"		,"自分"			,"上位" ,
			"ｻｲﾄ"		,"捕捉"		,"解除"		,"詳細"			,"外す" ,
			"改名"		,"回転"		,"開始"		,"切替"			,"省略",
			"地図"		,"ｽﾃｰﾀｽ"		,"説明"		,"自動"			,"解除" ,
			"設定"		,"下へ"		,"上へ"		,"清算"			,"合成" ,
			"仲間"		,"追跡"		,"最大"		,"褒美"			,"船へ",
			"牢屋"		,"ｼﾞｮﾌﾞ"	,"改名"		,"ﾊﾟｽﾜｰﾄﾞ"		,"GET!!",
			"ｵｽｽﾒ"		,"閉じる"		,"行動"		,"倉庫"			,"効果" ,
			"同意"		,"規約"		,"ｼｬｯﾌﾙ"	,"停止"			,"履歴" ,
			"投入"		,"初期化"	,"停止"		,"復元"			,"中止"
		};

        static int[] commandArea_ = new int[4];

        //------------------------ その他 ------------------------

        static float[] getInscribedCircle_result = new float[3];
        static float[] getCircumscribedCircle_result = new float[3];
        static float[] getEscribedCircle_result = new float[3];


        static int drawHorizontallScrollTmp_ = 0;
        static int drawSlipScrollTmp_ = 0;

        public static bool returnSetMedalFlag_ = false;
        static java.util.JRandom random = new java.util.JRandom();

        static int[] getImageRect_tmp = new int[4];

        /// <summary>
        /// Each entry is an x, y step. DIRECT1 runs (0,-1), (1,0), (0,1), (-1,0), and DIRECT2 is
        /// the same cycle starting one place later.
        /// </summary>
        public static readonly int[][] DIRECT1 = new int[][] { new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 } };
        public static readonly int[][] DIRECT2 = new int[][] { new int[] { 1, 0 }, new int[] { 0, 1 }, new int[] { -1, 0 }, new int[] { 0, -1 } };
        public static readonly int[][] DIRECT3 = new int[][] { new int[] { 0, 1 }, new int[] { 0, -1 }, new int[] { 1, 0 }, new int[] { -1, 0 } };
        /// <summary>
        /// For each DIRECT3 entry this gives the index of the same step in DIRECT1. DIRECT3[0] =
        /// (0,1) is DIRECT1[2], [1] = (0,-1) is DIRECT1[0], [2] = (1,0) is DIRECT1[1], and [3] =
        /// (-1,0) is DIRECT1[3].
        /// </summary>
        public static readonly int[] DIRECT3_DIR = new int[] { 2, 0, 1, 3 };
        public static readonly int[][] DIRECT4 = new int[][] { new int[] { 1, 0 } };

        /// <summary>
        /// Rises from 2 to 6, holds at 6, falls back to 0, and then stays at 0 for the last six
        /// entries.
        /// </summary>
        static readonly int[] jumpTable_ = new int[] { 2, 3, 4, 5, 6, 6, 6, 5, 4, 3, 2, 1, 0, 0, 0, 0, 0, 0 };

        /// <summary>
        /// Entry k is (0, -k) for k from 0 to 4.
        /// </summary>
        public static readonly int[][] VISIT_QUEUE_OFFSET = new int[][] {
			new int[2], new int[] { 0, -1 }, new int[] { 0, -2 }, new int[] { 0, -3 }, new int[] { 0, -4 }
		};

        public static readonly int[][] SHORTCUT_ICON = new int[][] {
			new int[2], new int[] { 0, 1 }, new int[] { 0, 2 },
			new int[] { 1, 0 }, new int[] { 1, 1 }, new int[] { 1, 2 },
			new int[] { 2, 1 }, new int[] { 2, 2 },
			new int[] { 3, 0 }, new int[] { 3, 1 },
			new int[] { 4, 0 }, new int[] { 4, 1 }, new int[] { 4, 2 },
			new int[] { 5, 0 }, new int[] { 5, 1 }, new int[] { 5, 2 },
			new int[] { 6, 0 }, new int[] { 6, 1 }, new int[] { 6, 2 }
		};

        static int[] shortcutArea_ = new int[4];
        static int[] drawSubscriptionAd_tmp = new int[4];

        public System.Collections.Generic.List<CampaignLog> campaignLog_ = new System.Collections.Generic.List<CampaignLog>();

        //ゲーム進行中に対人戦に遭遇したら、相手のデータはここにいれる
        public game.NetBattleData netBattleData_ = new NetBattleData();

        int[] crossPointTmp_ = new int[2];
        int[][] crossPoint2Tmp_ = JTool.MakeArray<int[][]>(2, 2);
        int[] rotatePoint_tmp = new int[2];
        float[] rotatePointF_tmp = new float[2];
        int[] rotateCellPoint_tmp = new int[2];
        int[] getEvenlyDivisionArea_tmp_ = new int[2];
        int[] gameObjectSize_ = new int[4];
        int[][][] gameObjects_ = JTool.MakeArray<int[][][]>(4, 100, 11);
        /// <summary>
        /// gameOptObj_ shares the first two dimensions (4 by 100) of gameObjects_.
        /// </summary>
        object[][] gameOptObj_ = JTool.MakeArray<object[][]>(4, 100);
        public long[] gameObjectDepth_ = new long[0];
        int[] getContainRect_tmp = new int[4];
        int[] compositeRect_ = new int[4];
        short[] compositeRectShort_ = new short[4];
        int[] getWindowOrigin_tmp = new int[2];
        int[] windowBarPos_ = new int[3];
        int[] drawSeb_tmp = new int[4];
        int[] getBRectSeb_tmp = new int[4];
        int[] transormTopView_tmp = new int[2];
        int[] transormIsometricView_tmp = new int[2];
        int[] getNearNeighborNode_list = new int[2];
        public java.util.Vector effect_ = new java.util.Vector();
        public java.util.Vector popupBuff_ = new java.util.Vector();
        public java.util.Vector eventFormStock_ = new java.util.Vector();
        int[] getVisitOrderPosition_tmp = new int[2];
        java.util.JDate date_ = new java.util.JDate();
        public ExInt ban_ = new ExInt();

        /// <summary>
        /// OnSaveSystem holds this lock for its whole run, so two system saves cannot interleave
        /// their record writes. LoadSystem does not take it.
        /// </summary>
        object SaveSystemLockObj_ = new object();

        public void InitSystemSaveData()
        {
            // Discards the current sysSave_ and rebuilds it from the default tables.
            sysSave_ = new Property(defSysSaveP_, defSysSaveI_, defSysSaveL_, defSysSaveS_, defSysSaveB_);
            // When SE muting is configured and the platform string starts with "ap", ints[4] is
            // forced to 0.
            if (Config.MUTE_SE && platform_.StartsWith("ap"))
            {
                sysSave_.ints[4] = 0;
            }
        }

        public override void OnSaveSystem()
        {
            lock (SaveSystemLockObj_)
            {
                RecordStore rs = null;
                try
                {
                    // && binds tighter than ||, so this reads (useMScript && loginFinish) ||
                    // !useMScript. Without script mode records are always written; with it, only
                    // after login.
                    if (GameDefines.useMScript && GameDefines.loginFinish || !GameDefines.useMScript)
                    {
                        rs = RecordStore.OpenRecordStore(0);
                        try
                        {
                            // Before record 0 is overwritten, its bytes are copied into record 3,
                            // but only if they are non-empty and Load accepts them. Any failure is
                            // swallowed, so the save goes ahead without a backup.
                            byte[] backupBin = rs.ReadRecord(0);
                            Property backupProp = new Property(defSysSaveP_, defSysSaveI_, defSysSaveL_, defSysSaveS_, defSysSaveB_);
                            if (backupBin != null && backupBin.Length > 0)
                            {
                                backupProp.Load(backupBin);
                                rs.WriteRecord(3, backupBin);
                            }
                        }
                        catch (System.Exception e) { }
                    }

                    system.BririlinService service = system.BririlinService.GetInstance();
                    byte[] accessLog = service.Write();
                    // Only a non-empty access log replaces bins[7]; otherwise the earlier one is
                    // kept.
                    if (accessLog != null && 0 < accessLog.Length)
                    {
                        sysSave_.bins[7] = accessLog;
                    }

                    if (sysSave_.ints[15] == -1)
                    {				// DLするデータの初期化
                        sysSave_.ints[15] = APPLI_VERSION;
                    }

                    {
                        try
                        {
                            // The campaign log is stored as an int count followed by each entry's
                            // own Save output, and LoadSystem reads it back in that order. On
                            // failure bins[18] keeps its old bytes and the save continues.
                            ByteArrayOutputStream os = new ByteArrayOutputStream();
                            StreamUtil.WriteInt(os, campaignLog_.Count);
                            for (int i = 0; i < campaignLog_.Count; i++)
                                campaignLog_[i].Save(os);
                            sysSave_.bins[18] = os.ToByteArray();
                        }
                        catch (System.Exception e)
                        {
                            MonkeyGameLog.SendGameError("OnSaveSystem Exception error 1 " + (e == null ? "" : e.Message));
                        }
                    }

                    // Serialized once; the same bytes go to records 0 and 5, the "sys" preference
                    // and the script-mode upload.
                    byte[] systemData = sysSave_.ToByteArray();
                    if (GameDefines.useMScript && GameDefines.loginFinish || !GameDefines.useMScript)
                    {
                        refreshLocalSaveTime();
                        rs = RecordStore.OpenRecordStore(0);
                        rs.WriteRecord(0, systemData);
                        rs.WriteRecord(5, systemData);
                        BririlinPlugin.PutPreference("sys", systemData);
                    }

                    if (GameDefines.useMScript)
                    {
                        // .Date drops the time of day, so the string is the tick count of today's
                        // local midnight.
                        string saveTime = System.DateTime.Now.Date.Ticks.ToString();
                        MonkeyData.SaveData(systemData, 99, 0, saveTime, "sys", 1);
                    }
                }
                catch (System.Exception e)
                {
                    // Any failure is logged. The finally block still closes the last opened store.
                    MonkeyGameLog.SendGameError("OnSaveSystem Exception error  " + (e == null ? "" : e.Message));
                }
                finally
                {
                    if (rs != null)
                    {
                        rs.CloseRecordStore();
                    }
                    rs = null;
                }
            }
        }

        /// <summary>
        /// Returns false only when there is nothing to load or decompression fails; other failures
        /// are logged and it still returns true. In script mode record 0 is loaded into sysSave_
        /// only after login. Before login it returns true early, leaving supplied data untouched.
        /// </summary>
        public bool LoadSystem(byte[] data = null)
        {
            RecordStore rs = null;
            try
            {
                if (GameDefines.useMScript)
                {
                    rs = RecordStore.OpenRecordStore(0);
                    // An empty store is acceptable only when data was supplied; otherwise there is
                    // nothing to load.
                    if (rs.GetNumRecords() == 0)
                    {
                        if (data == null) return false;
                    }
                    else
                    {
                        byte[] bin = RecordStore.ReadRecord(0, 0);//恢复系统存档
                        if (bin == null || bin.Length <= 0)
                        {
                            if (data == null) return false;
                        }
                        else
                        {
                            InitSystemSaveData();
                            if (GameDefines.loginFinish)
                            {
                                sysSave_.Load(bin);
                            }
                        }
                    }
                    // Everything below, including the campaign log, waits until login has
                    // finished.
                    if (!GameDefines.loginFinish)
                    {
                        return true;
                    }
                    // The difference between the local and remote save times is only logged.
                    long t2Time = sysSave_.lngs[7] - OssManager.LastSaveDataTime;
                    MonkeyGameLog.SendGameError("_use oss_sub=" + t2Time + "_localtime=" + sysSave_.lngs[7] + "_osstime=" +
                                                OssManager.LastSaveDataTime + "_gametimeL=" + sysSave_.ints[6] + "_gametimeN=" + OssManager.LastSaveGameTime + "_step=" + sysSave_.lngs[9]);


                    //进入游戏后标示该玩家可以访问oss了
                    OssManager.IsUseOss = true;

                    if (data != null)
                    {
                        try
                        {
                            // Supplied data arrives compressed. A failure raises the real-time
                            // error flags and ends the load with false before sysSave_ is touched.
                            data = CompressioManager.Instance.DecompressionMemoryData(data);
                        }
                        catch (System.Exception e)
                        {
                            MonkeyGameLog.SendGameError("LoadSystem DecompressionMemoryData error " + (e == null ? "" : e.Message));
                            CYReceiver.RealTimeError = true;
                            CYReceiver.RealTimeErrorMsg = "LoadSystem DecompressionMemoryData error " + (e == null ? "" : e.Message);
                            return false;
                        }
                        if (GameDefines.UseSplitUpdateData)
                        {
                            MonkeyMC.LastSystemData = data;
                        }
                    }

                    // Supplied data overrides whatever came from record 0: sysSave_ is rebuilt
                    // from the defaults and loaded from it.
                    if (data != null)
                    {
                        InitSystemSaveData();
                        sysSave_.Load(data);
                    }
                    // After loading, lngs[8], [7] and [9] are stamped with the player id, the
                    // current clock time and 1.
                    sysSave_.lngs[8] = Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID;
                    sysSave_.lngs[7] = ClockTime.GetTime();
                    sysSave_.lngs[9] = 1;
                }
                else if (data == null)
                {
                    rs = RecordStore.OpenRecordStore(0);
                    if (rs.GetNumRecords() == 0)
                    {
                        return false;
                    }
                    data = RecordStore.ReadRecord(0, 0);
                    InitSystemSaveData();
                    sysSave_.Load(data);
                }

                try
                {
                    //campaignLog_
                    if (0 < sysSave_.bins[18].Length)
                    {
                        ByteArrayInputStream istr = new ByteArrayInputStream(sysSave_.bins[18]);

                        int len = StreamUtil.ReadInt(istr);
                        // campaignLog_ is replaced before parsing. If an entry fails partway, the
                        // list keeps the entries read so far and the error is logged.
                        campaignLog_ = new System.Collections.Generic.List<CampaignLog>();
                        for (int i = 0; i < len; i++)
                        {
                            CampaignLog log = new CampaignLog();
                            log.Load(istr);
                            campaignLog_.Add(log);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    MonkeyGameLog.SendGameError("LoadSystem CampaignLog Exception error " + (e == null ? "" : e.Message));
                    Log.Info(e);
                }
            }
            catch (System.Exception e)
            {
                MonkeyGameLog.SendGameError("LoadSystem Exception error " + (e == null ? "" : e.Message));
            }
            finally
            {
                if (rs != null)
                {
                    rs.CloseRecordStore();
                }
                rs = null;
            }
            return true;
        }

        public void NewGame(int slot, string saveName, string humanName, bool takeData, int startMode, int jobID, int gender)
        {
            // The slot goes both into the field and into sysSave_.ints[8], so it survives a system
            // save.
            currentSaveSlot_ = slot;
            sysSave_.ints[8] = slot;

            save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);

            // With split updates, the tracking arrays are recreated empty, one slot per save bin.
            if (GameDefines.UseSplitUpdateData)
            {
                MonkeyMC.GameLastDataBins = new byte[defSaveB_.Length][];
                MonkeyMC.GameUpdateDataBinNode = new MonkeyMC.BinPatchNode[defSaveB_.Length];
            }

            // InitGameData runs before the player is created. It rebuilds the game form and the
            // human lists and calls NewGame on every master list.
            InitGameData();
            player_ = new Player();
            player_.NewGame(0, humanName, jobID, gender);
            player_.saveName_ = saveName;
            player_.humanName_ = humanName;
            // The story opens with fixed event 0.
            player_.AddEvent(-4, new java.lang.JInteger(0));

            // ints[6] is zeroed when the platform string contains "903" or "703", or when alpha
            // rectangles are unavailable.
            if (platform_.IndexOf("903") != -1 || platform_.IndexOf("703") != -1 || !Graphics.CheckAlphaRectEnable())
            {
                save_.ints[6] = 0;
            }

            // Keeps a best record: a player starting with more money than lngs[2] replaces both
            // that figure and the name in strs[1].
            if (player_.GetMoney() > sysSave_.lngs[2])
            {
                sysSave_.strs[1] = player_.saveName_;
                sysSave_.lngs[2] = player_.GetMoney();
            }
            // startMode 1 sets event flag 2 and 2 sets flag 13; any other mode sets none.
            // startMode also indexes SEND_PLAY_MODE, so it must fall within that array.
            if (startMode == 1)
            {
                player_.EventFlagOn(2);
            }
            else if (startMode == 2)
            {
                player_.EventFlagOn(13);
            }
            system.BririlinService.GetInstance().AccessCounter(0, Player.SEND_PLAY_MODE[startMode]);
            sysSave_.ints[22]++;
            sysSave_.ints[23] = startMode;

            // Carrying data over needs both the argument and IsTakeData(). LoadNextGame runs
            // before ReturnSetMedal.
            if (takeData && apdat_.IsTakeData())
            {
                LoadNextGame();
                //次期開始時の引継ぎ時

                ReturnSetMedal();
            }
            sysSave_.ints[11] = 0;

            receiveMedalDialog_ = null;
            // The dialog is cleared on every new game and created only for a fresh start whose
            // research point 1 is not 5.
            if (!takeData && player_.GetResearchPoint(1) != 5)
            {
                receiveMedalDialog_ = SubForm.CreateBuyedMedalReceive();
            }

            // The new game is saved right away, before the first-entry flag is raised.
            SaveGame();
            MonkeyGameLog.FirstEnterGame = true;

        }

        public void InitCheckScriptData()
        {

        }

        public object[][] GetDataList()
        {
            // Pairs each master data list with an int tag. InitGameData casts every first element
            // to BaseData[], so each list must be an array of BaseData or one of its subtypes.
            object[][] dataList = new object[][]{
				new object[]{ equipList_, 		new java.lang.JInteger(2)		},
				new object[]{ jobList_,			new java.lang.JInteger(3)		},
				new object[]{ itemList_,		new java.lang.JInteger(4)		},
				new object[]{ shipInChipModel_,	new java.lang.JInteger(5)		},
				new object[]{ eventList_,		new java.lang.JInteger(6)		},
				new object[]{ wharfAreaList_,	new java.lang.JInteger(7)		},
				new object[]{ searchEventList_,	new java.lang.JInteger(8)		},
				new object[]{ courseDataList_,	new java.lang.JInteger(9)		},
				new object[]{ wharfHideList_,	new java.lang.JInteger(10)		},
				new object[]{ landAreaList_,	new java.lang.JInteger(11)		},
				new object[]{ cityList_,		new java.lang.JInteger(12)		},
				new object[]{ prizeList_,		new java.lang.JInteger(13)		},
				new object[]{ enemyModelList_,	new java.lang.JInteger(14)		},
				new object[]{ treasureList_,	new java.lang.JInteger(15)		},
				new object[]{ wharfBlockList_,	new java.lang.JInteger(16)		},
				new object[]{ sugorokuItem_,	new java.lang.JInteger(19)		},
				new object[]{ installList_,		new java.lang.JInteger(21)		},
				new object[]{ shipList_,		new java.lang.JInteger(22)		},
				new object[]{ medalList_,		new java.lang.JInteger(23)		},
				new object[]{ campaignList_,	new java.lang.JInteger(25)		},
				new object[]{ landList_,		new java.lang.JInteger(26)		},
				new object[]{ cheerList_,		new java.lang.JInteger(29)		},
				new object[]{ cannonList_,		new java.lang.JInteger(31)		},
			};
            return dataList;
        }

        public void InitGameData()
        {
            frmGame_ = new GameForm();

            int i = 0;

            // humans_ always gets exactly one empty Vector here.
            apdat_.humans_ = new java.util.Vector[1];
            for (i = 0; i < apdat_.humans_.Length; i++)
            {
                apdat_.humans_[i] = new java.util.Vector();
            }
            allHumans_ = new java.util.Vector();
            merchants_ = new java.util.Vector<Merchant>();

            // Null entries are skipped; every other entry of each list gets NewGame.
            foreach (object[] pair in GetDataList())
            {
                BaseData[] list = (BaseData[])(pair[0]);
                for (i = 0; i < list.Length; i++)
                {
                    if (list[i] == null)
                    {
                        continue;
                    }
                    list[i].NewGame();
                }
            }
        }

        public bool AutoSave()
        {
            return AutoSave(null);
        }

        //自动存档
        public bool AutoSave(MyFormBase form)
        {
            // SubForm 95 is pushed onto the given form, or onto this object when form is null, and
            // Push's result is returned.
            if (form != null)
            {
                return form.Push(new SubForm(95));
            }

            return Push(new SubForm(95));
        }

        public void OnSaveGame()
        {
            OnSaveGame(false);
        }

        public override void OnSaveGame(bool auto)
        {
            try
            {
                _saveGame();
            }
            catch (System.OutOfMemoryException oom)
            {
                MonkeyGameLog.SendGameError("OnSaveSystem OutOfMemoryException error  " + (oom == null ? "" : oom.Message));

                if (Config.DEBUG)
                {
                    Lib.Log("------ oom save ------");
                }
                // After an out-of-memory failure, unused images are released and a collection is
                // run before one retry. The retry has no handler, so a second failure propagates
                // to the caller.
                Lib.AllUnuseImage();
                Lib.Gc();
                _saveGame();
            }
        }
    }
}
