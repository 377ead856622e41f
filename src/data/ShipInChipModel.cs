/*
 * Holds one ship-interior chip's master data and its per-save state. DataLoad reads the master
 * data once from a StringArrayStream. Save and Load write and read the count, level, experience
 * and flags in one fixed order. DataLoad also scans the chip's sprite set, turns marker sprites
 * into visit, node and option point tables, then calls NewGame, so master data must be loaded
 * before any saved state is applied. Add keeps the owned count within 0..MAX_NUM, and AddExp with
 * GetExpLv drives a linear curve of 150 experience per level capped at LV_MAX. The static apdat_
 * is filled by the first DataLoad and every draw helper reads it.
 */
#define UNITY_CHN
#define UNITY_LOG
using bririlin.unity.secure;
using bririlin.unity.util;
using bririlin.unity.ui;
using ext.util;
using java.io;
namespace data
{
    /// <summary>
    /// 船チップデータ
    /// </summary>
    public class ShipInChipModel : BaseData
    {
        public const int VISIT_SCR_BALLOON = 0;					// 訪問時スクリプト　吹き出し表示
        public const int VISIT_SCR_MOVE = 1;					// 訪問時スクリプト　移動
        public const int VISIT_SCR_END = 2;						// 訪問時スクリプト　終了
        public const int VISIT_SCR_GOTO = 3;					// 訪問時スクリプト　実行する行を指定
        public const int VISIT_SCR_WAIT = 4;					// 訪問時スクリプト　ウェイト
        public const int VISIT_SCR_CHIP_FRAME = 5;				// 訪問時スクリプト　チップのフレームを変更
        public const int VISIT_SCR_END_WAIT = 6;				// 訪問時スクリプト　モーション終了待機
        public const int VISIT_SCR_MOVE_LAST_STOP = 7;			// 訪問時スクリプト　移動の演出だけしてもとの位置にもどす
        public const int VISTT_SCR_CREATE_ARY = 8;				// 訪問時スクリプト　移動のコマンドが持っている二次元配列を指定長さに作る
        public const int VISIT_SCR_SET_ARY = 9;					// 訪問時スクリプト　移動のコマンドが持っている二次元配列[a][b]bにcをセット
        public const int VISIT_SCR_CHIP_FRAME_ADD = 10;			// 訪問時スクリプト　チップのフレームを足し算する
        public const int VISIT_SCR_COMP_ARY = 11;				// 訪問時スクリプト　移動のコマンドが持っている二次元配列にaryをセット。中身はaryにコピー
        public const int VISIT_SCR_FIX_MOVE = 12;				// 訪問時スクリプト　チップを固定してモーション再生
        public const int VISIT_SCR_FORCE_BALLOON = 13;			// 訪問時スクリプト　吹き出し強制表示
        public const int VISIT_SCR_CANCEL_FIX_MOVE = 14;		// 訪問時スクリプト　固定して再生しているモーションを解除

        /// <summary>
        /// Motion IDs taken by GetVisitMotionSeb; some resolve to a sprite set per direction,
        /// others to one fixed set.
        /// </summary>
        public const int VISIT_MOVE_SWORD					= 0;
        public const int VISIT_MOVE_SWIM					= 1;
        public const int VISIT_MOVE_DANCE					= 2;
        public const int VISIT_MOVE_COOKING					= 3;
        public const int VISIT_MOVE_GUN						= 4;
        public const int VISIT_MOVE_SWORD_DOUBLE			= 5;
        public const int VISIT_MOVE_SIT						= 6;
        public const int VISIT_MOVE_ARTIST					= 7;
        public const int VISIT_MOVE_WAIT					= 8;
        public const int VISIT_MOVE_BATH					= 9;
        public const int VISIT_MOVE_DRINK					= 10;
        public const int VISIT_MOVE_SIT_MOVE				= 11;
        public const int VISIT_MOVE_HARVEST					= 12;
        public const int VISIT_MOVE_PAT_ANIMAL				= 13;
        public const int VISIT_MOVE_WATER_DRINK				= 14;
        public const int VISIT_MOVE_PRAY					= 15;
        public const int VISIT_MOVE_CLEANING				= 16;
        public const int VISIT_MOVE_SWORD_GET				= 17;
        public const int VISIT_MOVE_SIT_JOY					= 18;
        public const int VISIT_MOVE_SIT_FALL_INTO			= 19;
        public const int VISIT_MOVE_DARTS_0					= 20;
        public const int VISIT_MOVE_DARTS_1					= 21;
        public const int VISIT_MOVE_DARTS_2					= 22;
        public const int VISIT_MOVE_SLEEP					= 23;

        public static string[] GET_LIST			    		= new string[]{ Language.TranslateText(" 知識", true), game.Player.GetPointName(0)};

        /** ペアの接続配管　種類 */
        public const int SP_CHIP_FLOOR	= 0;	// 床
        public const int SP_CHIP_STAIRWAY	= 1;	//　階段
        public const int SP_CHIP_PILLAR	= 2;	// 柱

        /** 配管の階段タイプ */
        public const int STAIRWAY_DOWN	= 0;		// 階段　→　　
        public const int STAIRWAY_UP		= 1;		// 階段　→　
        public const int STAIRWAY_FULL	= 2;		// 階段　→　

        public const int TYPE_FLOOR			=0;
        public const int TYPE_STAIRWAY		=1;
        public const int TYPE_FACILITY		=2;
        public const int TYPE_PLANT			=3;
        public const int TYPE_HOUSE			=4;
        public const int TYPE_RESTAURANT	=5;
        public const int TYPE_TRAINING_ROOM	=6;
        public const int TYPE_LABO			=7;
        public const int TYPE_FARM		  = 8;
        public const int TYPE_WOOD_TREE	  = 9;
        public const int TYPE_RANCH      = 10;
        public const int TYPE_MONSTER_HOUSE = 11;
        public const int TYPE_WAREHOUSE		 =12;//倉庫
        public const int TYPE_HUGE_WAREHOUSE = 13;//大型倉庫
        public const int TYPE_PRISON		= 14;//牢屋
        /// <summary>Names the bar draw uses: the road-dragged floor, and the houses of crew type 0 (people) and 1 (monsters).</summary>
        public const int CLASS = TYPE_FLOOR, KITCHEN = TYPE_HOUSE, AMUSEMENT = TYPE_MONSTER_HOUSE;

        public const int COST_TYPE_RESOURCES = 0;
        public const int COST_TYPE_MONEY     = 1;

        public const int PARAM_TYPE_COMFORTABLE = 0;//快適さ
        public const int PARAM_TYPE_TRAINING    = 1; //鍛錬
        public const int PARAM_TYPE_ANALYTICAL  = 2;//解析
        public const int PARAM_TYPE_HARVEST     = 3;//収穫

        /// <summary>
        /// Four labels in the same order as the PARAM_TYPE_* values, so a param type can index it
        /// directly.
        /// </summary>
        public static readonly string[] PARAM_LIST = new string[]{ Language.TranslateText("快適", true), Language.TranslateText("鍛錬", true), Language.TranslateText("解析", true), Language.TranslateText("収穫", true)};

        /// <summary>
        /// One color per PARAM_TYPE_* value, four entries in the PARAM_LIST order.
        /// </summary>
        private static int[] PARAM_COLOR = new int[]{Graphics.GetColorOfRGB(252,240,  0), 
													Graphics.GetColorOfRGB(168, 30,  0), 
													Graphics.GetColorOfRGB(255, 87,188), 
													Graphics.GetColorOfRGB( 49, 86, 24)};
        /** ベットタイプ通常*/
        public const int BED_TYPE_NORMAL = 0;
        /** ベットチェスト(アクセサリー)*/
        public const int BED_TYPE_ACCESORIES = 1;
        /** ベットチェスト(アイテム)*/
        public const int BED_TYPE_ITEM = 2;
        /** ベットチェスト(武器)*/
        public const int BED_TYPE_WEAPON = 3;
        /** ベットチェスト(ガード)*/
        public const int BED_TYPE_GUARD = 4;
        /** ベットタイプ数*/
        public const int BED_TYPE_END = 5;

        /// <summary>
        /// Column indexes into each visitPoint_ row as DataLoad builds it: x, y, direction, and a
        /// pair index relative to the first visit marker.
        /// </summary>
        public const int VISIT_X    = 0;
        public const int VISIT_Y    = 1;
        public const int VISIT_DIR  = 2;
        public const int VISIT_PAIR = 3;

        /// <summary>
        /// Column indexes into each nodePoint_ row: x, y and two pair indexes, both relative to the
        /// first node marker.
        /// </summary>
        public const int NODE_X      = 0;
        public const int NODE_Y      = 1;
        public const int NODE_PAIR_A = 2;
        public const int NODE_PAIR_B = 3;
        
        /** チップ交換必要航路ポイント */
        public const int REPLACE_COST = 20;
        /** チップ交換最大数 */
        public const int MAX_NUM = 99;

        public const int EX_EFF_TYPE_PARAM_COMFORTABLE = 0;
        public const int EX_EFF_TYPE_PARAM_TRAINING    = 1;
        public const int EX_EFF_TYPE_PARAM_ANALYTICAL  = 2;
        public const int EX_EFF_TYPE_PARAM_HARVEST     = 3;
        public const int EX_EFF_TYPE_KNOW_NEAR         = 4;
        public const int EX_EFF_TYPE_KNOW_DISTANCE     = 5;
        public const int EX_EFF_TYPE_KNOW_SEAMAN       = 6;
        public const int EX_EFF_TYPE_KNOW_INQUIRER     = 7;
        public const int EX_EFF_TYPE_KNOW_WORKER       = 8;
        public const int EX_EFF_TYPE_KNOW_BRAVERY      = 9;
        public const int EX_EFF_TYPE_KNOW_SECRET       = 10;
        public const int EX_EFF_TYPE_SHOPPING          = 11;
        public const int EX_EFF_TYPE_RESOURCES         = 12;
        public const int EX_EFF_END                    = 13;

        /** 最大レベル */
        private const int LV_MAX = 300;

        /// <summary>
        /// Shared app data, set by the first DataLoad; the static draw helpers read it, so they
        /// must not run before any chip has been loaded.
        /// </summary>
        private static main.AppData apdat_ = null;

        public string name_;
        public int sortID_;
        public int menuPos_;
        public int type_;
        public sbyte visitNone_;
        public sbyte selectNone_;
        public sbyte buildNone_;
        public int sizeW_ = 1;
        public int sizeH_ = 1;
        /// <summary>
        /// Base point price used by GetBuyPoint; zero there makes the chip cost no points.
        /// </summary>
        private int bririlinPoint_;
        public ExInt buildCost_ = new ExInt();
        /** ベットの種類*/
        public int bedRoomType_ = -1;
        public int seb_;
        public sbyte noAnime_;
        public int[][] visitMotion_;
		public string explain_;
        public XInt firstGet_     = new XInt(0, "shipFirstGet");
        public XInt noNumLimit_   = new XInt(0, "shipnoNumLimit_");
        public XInt buildTime_    = new XInt(0, "shipbuildTime_");
        public XInt paramType_    = new XInt(0, "shipparamType_");
        public XInt paramValue_   = new XInt(0, "shipparamValue_");
        public XInt costType_     = new XInt(0, "shipcostType_");

        /// <summary>
        /// Private so callers get the level-adjusted price through GetUseCost rather than the raw
        /// value.
        /// </summary>
        private XInt costValue_   = new XInt(0, "shipcostValue_");

        public XInt[][] areaEffect_ ;
        public XInt[] exEffect_;

        public XInt getKnowTime_  = new XInt(0, "shipgetKnowTime_");
        public XInt[] getKnow_;

        public XInt harvestTime_  = new XInt(0, "shipharvestTime_");
        public XInt[] harvestNum_;

        public int workPow_;
        public sbyte healWorkPowFlag_;

        /** 見つかっているか */
        public sbyte find_ = 1;
        /// <summary>
        /// Private and changed only through Add, which clamps it to 0..MAX_NUM.
        /// </summary>
        private ExInt num_	          = new ExInt();
        public ExInt lv_		      = new ExInt();
        public ExInt exp_		      = new ExInt();

        public sbyte rebuild_             = 1;

        public sbyte workFlag_            = 1;
        /// <summary>
        /// Built by DataLoad from marker sprites; a set with no markers of a kind gives a
        /// zero-length array, which IsVisitModel relies on.
        /// </summary>
        public int [][] visitPoint_; 
        public int [][] nodePoint_;  
        public int [][] optPoint_;
        public sbyte new_;

        public int shopType_;

        public static string[] CATEGORY_STR  = new string[]{ Language.TranslateText("設備", true), Language.TranslateText("建物", true), Language.TranslateText("環境", true)};
        /// <summary>
        /// Stays -1 until a chip with BED_TYPE_NORMAL is loaded; being static, it keeps the id of
        /// the last such chip loaded.
        /// </summary>
        public static int BASE_ROOM_ID = -1;

        /// <summary>
        /// These numbers differ from the BED_TYPE_* values, so DataLoad maps one to the other case
        /// by case instead of casting.
        /// </summary>
        public const int SHOP_TYPE_NONE = -1;
        public const int SHOP_TYPE_ITEM = 0;
        public const int SHOP_TYPE_WEAPON = 1;
        public const int SHOP_TYPE_GUARD = 2;
        public const int SHOP_TYPE_ACCESORIES = 3;
        public const int SHOP_TYPE_ALL = 4;


        /****************************************
        * Motion
        ****************************************/

        /** 訪問時モーション[0] = モーションID */
        public static int GetVisitMotionSeb(int motionID, int dir)
        {
            // Returns -1 for an unlisted motion ID, and for dance or pat-animal when dir is
            // outside 0..3. Entries that depend on direction add dir to a base, e.g.
            // VISIT_MOVE_GUN with dir 2 gives 164 + 2 = 166.
            int ret = -1;

            if(motionID == VISIT_MOVE_SWORD){
                return 104 + dir;
            }else if(motionID == VISIT_MOVE_SWIM){
                return 70 + dir;
            }else if(motionID == VISIT_MOVE_DANCE){
                // Dance uses one set for directions 2 and 3 and another for 0 and 1; any other dir
                // leaves ret at -1.
                if(dir == 3 || dir == 2){
                    return 75;
                }else if(dir == 1 || dir == 0){
                    return 74;
                }
            }else if(motionID == VISIT_MOVE_COOKING){
                ret = 76;
            }else if(motionID == VISIT_MOVE_GUN){
                ret = 164 + dir;
            }else if(motionID == VISIT_MOVE_SWORD_DOUBLE){
                ret = 116 + dir;
            }else if(motionID == VISIT_MOVE_SIT){
                ret = 8 + dir;
            }else if(motionID == VISIT_MOVE_ARTIST){
                ret = 83;
            }else if(motionID == VISIT_MOVE_WAIT){
                ret = 56 + dir;
            }else if(motionID == VISIT_MOVE_BATH){
                ret = 81;
            }else if(motionID == VISIT_MOVE_DRINK){
                ret = 82;
            }else if(motionID == VISIT_MOVE_SIT_MOVE){
                ret = 77 + dir;
            }else if(motionID == VISIT_MOVE_HARVEST){
                ret = 84;
            }else if(motionID == VISIT_MOVE_PAT_ANIMAL){
                if(dir == 3 || dir == 2){
                    return 85;
                }else if(dir == 1 || dir == 0){
                    return 86;
                }
            }else if(motionID == VISIT_MOVE_WATER_DRINK){
                ret = 87;
            }else if(motionID == VISIT_MOVE_PRAY){
                ret = 88;
            }else if(motionID == VISIT_MOVE_CLEANING){
                ret = 89;
            }else if(motionID == VISIT_MOVE_SWORD_GET){
                ret = 90;
            }else if(motionID == VISIT_MOVE_SIT_JOY){
                ret = 95;
            }else if(motionID == VISIT_MOVE_SIT_FALL_INTO){
                ret = 96;
            }else if(motionID == VISIT_MOVE_DARTS_0 || motionID == VISIT_MOVE_DARTS_1 || motionID == VISIT_MOVE_DARTS_2){
                if(motionID == VISIT_MOVE_DARTS_0){
                    return 97;
                }else if(motionID == VISIT_MOVE_DARTS_1){
                    return 98;
                }else if(motionID == VISIT_MOVE_DARTS_2){
                    return 99;
                }
            }else if(motionID == VISIT_MOVE_SLEEP){
                return 18;
            }

            return ret;
        }


        /** パラメータラベルを描画する */
        public static  void DrawParamGaugeIcon(Graphics g, int type, int x, int y, bool on)
        {
            // The source x is spr[4] when on and 0 when off, and the row is type * spr[5], so the
            // sheet holds an off and an on cell per param type, one row per type.
            int[] spr = apdat_.resCom_.seb[66].GetSprite(0, 0);
            g.DrawImage(apdat_.resCom_.img[spr[1]],  x + spr[6], y + spr[7],
                                                                 (on) ? spr[4] : 0,
                                                                 type * spr[5], spr[4], spr[5]);
        }

        /** パラメータラベルを描画する */
        public static  void DrawParamIcon(Graphics g, int type, int x, int y)
        {
            // Same sheet layout without the on/off choice: the source x stays spr[2] and type only
            // picks the row.
            int[] spr = apdat_.resCom_.seb[65].GetSprite(0, 0);
            g.DrawImage(apdat_.resCom_.img[spr[1]], x + spr[6], y + spr[7], spr[2], type * spr[5], spr[4], spr[5]);
        }

        /** データロード */
        public override void DataLoad(StringArrayStream sa)
        {
            // Set once on the first call, so later chips and the static helpers reuse the same
            // instance.
            if (apdat_ == null) {	apdat_ = main.AppData.GetInstance();};
            bririlin.unity.ui.ResourceManager resShip     = apdat_.resShipInChip_;

            buildTime_    = new XInt(0, "buildTime");

            // Values are read in the fixed order the data stream stores them; adding or reordering
            // a read shifts every value after it.
            id_					= sa.GetInt();
            name_				= sa.GetString();
            sortID_				= sa.GetInt();
            menuPos_	        = sa.GetInt();
            type_				= sa.GetInt();
            visitNone_			= sa.GetByte();
            selectNone_			= sa.GetByte();
            buildNone_			= sa.GetByte();
            bririlinPoint_			= sa.GetInt();
            sizeW_				= sa.GetInt();
            sizeH_				= sa.GetInt();
            seb_				= sa.GetInt();
            noAnime_			= sa.GetByte();
            visitMotion_		= sa.GetDoubleArray();
			explain_			= sa.GetString();

            firstGet_     = sa.GetInt();
            noNumLimit_   = sa.GetInt();
            buildCost_.Set(sa.GetInt());
            buildTime_    = sa.GetInt();
            paramType_    = sa.GetInt();
            paramValue_   = sa.GetInt();
            costType_     = sa.GetInt();
            costValue_    = sa.GetInt();
            areaEffect_   = XInt.ToArray(sa.GetDoubleArray(), "modelEffect");
            exEffect_     = XInt.ToArray(OrEmpty(sa.GetIntArray()), "modelEffect");
            getKnowTime_  = sa.GetInt();
            getKnow_      = XInt.ToArray(OrEmpty(sa.GetIntArray()), "modelgetKnow_");
            harvestTime_  = sa.GetInt();
            harvestNum_   = XInt.ToArray(sa.GetIntArray(), "modelharvestNum_");
            workPow_      = sa.GetInt();
            healWorkPowFlag_ = sa.GetByte();
            bedRoomType_      = sa.GetInt();

            // チップから、アイテムタイプに返還
            shopType_ = SHOP_TYPE_NONE;
            // Mapped case by case because the numbering differs, e.g. BED_TYPE_ITEM is 2 but
            // SHOP_TYPE_ITEM is 0; every other bed type keeps SHOP_TYPE_NONE.
            if (bedRoomType_ == BED_TYPE_ACCESORIES) {
                shopType_ = SHOP_TYPE_ACCESORIES;
            }
            if (bedRoomType_ == BED_TYPE_ITEM) {
                shopType_ = SHOP_TYPE_ITEM;
            }
            if (bedRoomType_ == BED_TYPE_WEAPON) {
                shopType_ = SHOP_TYPE_WEAPON;
            }
            if (bedRoomType_ == BED_TYPE_GUARD) {
                shopType_ = SHOP_TYPE_GUARD;
            }
            if (bedRoomType_ == BED_TYPE_NORMAL) {
                BASE_ROOM_ID = id_;
            }
            // Frame 0 of the chip's sprite set mixes drawn parts with marker entries. Column 1
            // holds the image index for a drawn part and a negative code for a marker: -99 visit,
            // -2 node, -3 option. Draw skips every negative entry.
            int[][] sprite = resShip.seb[seb_].GetSprites(0);
            java.util.Vector vVisit=new java.util.Vector();
            java.util.Vector vNode=new java.util.Vector();
            java.util.Vector vOpt=new java.util.Vector();
            int firstPosV = -1;//上部の座標位置VISIT_POINT,と共通に参照するため。
            int firstPosN = -1;
            for(int i = 0; i < sprite.Length; i++){
                // Column 3 of a visit marker names its paired sprite by absolute index.
                // Subtracting the first visit marker's index makes it relative, e.g. a first
                // marker at index 4 and a pair value of 6 give 2.
                if(sprite[i][1] == -99){
                    if(firstPosV == -1){
                        firstPosV = i;
                    }
                    vVisit.AddElement(new int[]{sprite[i][6], sprite[i][7], sprite[i][2], sprite[i][3]-firstPosV});
                }else if(sprite[i][1] == -2){
                    if(firstPosN == -1){
                        firstPosN = i;
                    }
                    // Both pair columns of a node marker are rebased on the first node marker in
                    // the same way.
                    vNode.AddElement(new int[]{sprite[i][6], sprite[i][7], sprite[i][2]-firstPosN, sprite[i][3]-firstPosN});
                }else if(sprite[i][1] == -3){
                    // Option markers keep only x, y and column 2.
                    vOpt.AddElement(new int[]{sprite[i][6], sprite[i][7], sprite[i][2]});
                }
            }

            // Copies each collected row out of the Vector into a jagged array of the same count.
            visitPoint_ = new int[vVisit.Size()][];
            for(int i = 0; i < vVisit.Size(); i++){
                int[] s = (int[])vVisit.ElementAt(i);
                visitPoint_[i] = new int[s.Length];
                java.lang.JSystem.Arraycopy(s, 0, visitPoint_[i], 0, s.Length);
            }

            nodePoint_ = new int[vNode.Size()][];
            for(int i = 0; i < vNode.Size(); i++){
                int[] s = (int[])vNode.ElementAt(i);
                nodePoint_[i] = new int[s.Length];
                java.lang.JSystem.Arraycopy(s, 0, nodePoint_[i], 0, s.Length);
            }

            optPoint_ = new int[vOpt.Size()][];
            for(int i = 0; i < vOpt.Size(); i++){
                int[] s = (int[])vOpt.ElementAt(i);
                optPoint_[i] = new int[s.Length];
                java.lang.JSystem.Arraycopy(s, 0, optPoint_[i], 0, s.Length);
            }
			// Resets the runtime state and grants the firstGet_ copies, so running DataLoad again
			// wipes any loaded save state; Load has to follow DataLoad.
			NewGame();
		}
			/** データセーブ */
		public override void Save(OutputStream os){
			// Write order is new_, find_, count, level, experience, rebuild_, and it must match
			// Load exactly.
			StreamUtil.WriteByte (os, new_);
			StreamUtil.WriteByte (os, find_);
			StreamUtil.WriteInt (os, num_.Get ());
			StreamUtil.WriteInt (os, lv_.Get ());
			StreamUtil.WriteInt (os, exp_.Get ());
			StreamUtil.WriteByte (os, rebuild_);
		}

		/** データロード */
		public override void Load(InputStream  var_is){
			// Reads in the same order Save writes, so the two must change together.
			new_ = StreamUtil.ReadByte (var_is);
			find_ = StreamUtil.ReadByte (var_is);
			num_.Set(StreamUtil.ReadInt (var_is));
			lv_.Set(StreamUtil.ReadInt (var_is));
			exp_.Set(StreamUtil.ReadInt (var_is));
			rebuild_ = StreamUtil.ReadByte (var_is);
		}

		/** ゲーム開始時 */
		public override void NewGame(){
			// find_ starts at 1, and the Add call below sets it to 0 when firstGet_ is positive.
			new_			= 0;
			find_			= 1;
			num_.Set(0);
			rebuild_		= 1;
            lv_.Set(1);
            exp_.Set(0);
            Add((int)firstGet_);
		}

        /// <summary>
        /// Clamps the new count to 0..MAX_NUM, e.g. 95 + 10 gives 99 and 3 - 5 gives 0. find_ goes
        /// to 0 once the count is positive and Add never sets it back to 1. Event flag 6 is
        /// therefore raised only on that first change, and only when the player object exists.
        /// </summary>
        public void Add(int num){
			num = num_.Get() + num;
			if(num < 0){  num = 0;};
			if(MAX_NUM < num){  num = MAX_NUM;};
			int beforeNum = find_;
			num_.Set(num);
			if(0 < num_.Get()){   find_= 0;};
			if(beforeNum != find_ && apdat_ != null && apdat_.player_ != null){
				apdat_.player_.EventFlagOn(6);
			};
		}

		public int GetNum(){
			return num_.Get();
		}

        public bool IsMaxNum(){
            return MAX_NUM <= num_.Get();
        }

		/// <summary>
		/// True when the chip spans more than one tile in either direction.
		/// </summary>
		public bool IsBigChip() {
            return 1 < sizeW_ || 1 < sizeH_;
        }

        /** ノード始まりのインデックス（大きなチップで上から２行分がビジット）*/
        public int GetNodeStartIndex(int mode){
            return -1;
        }

        public int Category() {
            return menuPos_;
        }

        /// <summary>
        /// A zero base cost stays zero at any level. Money cost adds level / 2 and resource cost
        /// adds level / 45, e.g. base 10 at level 90 gives 55 as money or 12 as resources. Other
        /// cost types get no level bonus.
        /// </summary>
        public int GetUseCost(){
            int cost = costValue_;

            if(costValue_ == 0){ return 0;}
            if(costType_ == COST_TYPE_MONEY){
                cost += lv_.Get() / 2;
            }else if(costType_ == COST_TYPE_RESOURCES){
                cost += lv_.Get() / 45;
            }

            return cost;
        }

		/** 監獄チップか */
		public bool IsPrizon(){
			return type_ == TYPE_PRISON;
		}
		
		/** 収穫チップか */
		public bool IsHarvestChip(){
            return type_ == TYPE_FARM || type_ == TYPE_WOOD_TREE || type_ == TYPE_RANCH;
		}

        /// <summary>
        /// True only when getKnow_ has entries; GetKnowValue then reads its indexes 0 and 1.
        /// </summary>
        public bool IsGetKnowChip() {
            return 0 < getKnow_.Length;
        }

        /// <summary>
        /// Shared by every instance: each GetKnowValue call overwrites it, so callers must copy the
        /// values before the next call.
        /// </summary>
        private static int[] getKnowValue_tmp = new int[2];

        public int[] GetKnowValue() {
            if (!IsGetKnowChip()) {
                return null;
            }
            getKnowValue_tmp[0] = getKnow_[0];
            // Index 0 is copied as is; index 1 grows with level, e.g. base 20 at level 10 gives 20
            // + 10 / 2 + 20 * 10 / 100 = 27.
            getKnowValue_tmp[1] = (int)getKnow_[1] + lv_.Get() / 2 + (int)getKnow_[1] * lv_.Get() / 100;

            return getKnowValue_tmp;
        }

		/** レベルアップできるチップか */
		public bool IsLvup(){
			// The excluded types are the IsParamUpChip list plus TYPE_HOUSE, so a house can raise
			// a parameter but never levels.
			if( 
				type_ == TYPE_HOUSE || 
				type_ == TYPE_STAIRWAY ||
				type_ == TYPE_MONSTER_HOUSE || 
				type_ == TYPE_WAREHOUSE || 
				type_ == TYPE_HUGE_WAREHOUSE || 
				type_ == TYPE_PRISON ||
				type_ == TYPE_FLOOR){
				return false;
			}
			return true;
		}
		
		/** パラメーターを上げるチップか */
		public bool IsParamUpChip(){
			if( 
				type_ == TYPE_STAIRWAY ||
				type_ == TYPE_MONSTER_HOUSE || 
				type_ == TYPE_WAREHOUSE || 
				type_ == TYPE_HUGE_WAREHOUSE || 
				type_ == TYPE_PRISON ||
				type_ == TYPE_FLOOR ){
				return false;
			}
			return true;
		}

		/** レベル取得 */
		public int GetLv(){
			return lv_.Get();
		}

		/** 経験値を追加する */
		public int AddExp(int exp){
			// At the cap the grant is dropped, experience is pinned to the top threshold of 44850,
			// and 0 is returned.
			if(LV_MAX <= lv_.Get()){
				exp_.Set(GetLvExp(LV_MAX));
				lv_.Set(LV_MAX);
				return 0;
			}
			exp_.Add(exp);
			// Returns the number of levels gained, which can exceed 1 for a large grant; the level
			// stops at LV_MAX.
			int expLv = GetExpLv();
			if(LV_MAX < expLv){
				expLv = LV_MAX;
			}
			// Example: level 1, experience 0, grant 400. GetExpLv stops at level 3 because 300 <=
			// 400 < 450, so lv_ becomes 3 and 2 is returned.
			int addLv = expLv - lv_.Get();
			if(0 < addLv){
				lv_.Set(expLv);
				return addLv;
			}
			return 0;
		}
			
		/** 経験値から現在のレベルを取得する */
		public int GetExpLv(){
			// Walks the levels upward from 2 until a threshold exceeds the stored experience, so
			// the loop runs about as many times as the level. It has no cap of its own; AddExp
			// clamps the result to LV_MAX.
			int retLv = 1;
			int baseLv = 1;
			while(true){
				baseLv++;
				if(GetLvExp(baseLv) <= exp_.Get()){
					retLv = baseLv;
				}else{
					break;
				}
			}
			return retLv;
		}

		/** 次のレベルまでが現在のレベルで何パーセント有るか */
		public int GetNextExpRatio(){
			// At the cap the bar shows as full.
			if(LV_MAX <= lv_.Get()){
				return 100;
			}
			int lv = lv_.Get();
			int exp = exp_.Get();
			// On this linear curve the span is always 150, e.g. level 3 with 375 experience passes
			// 75 of 150 to Lib.GetRatio.
			int serchAreaExp = GetLvExp(lv + 1) - GetLvExp(lv);
			int searchedAreaExp = exp - GetLvExp(lv);
			return Lib.GetRatio(searchedAreaExp, serchAreaExp);
		}

		/** 次のレベルまで足りない経験値 */
		public int GetNextExp(){
			if(LV_MAX <= lv_.Get()){
				return 0;
			}
			int lv = lv_.Get();
			int exp = exp_.Get();
			// Same span math as GetNextExpRatio, e.g. level 3 with 375 experience leaves 150 - 75
			// = 75.
			int serchAreaExp = GetLvExp(lv + 1) - GetLvExp(lv);
			int searchedAreaExp = exp - GetLvExp(lv);
			return serchAreaExp - searchedAreaExp;
		}


			
		private static int GetLvExp(int lv){
			// Threshold for reaching a level: level 1 needs 0, level 2 needs 150, and level n
			// needs (n - 1) * 150.
			int expArea = (lv - 1) * 150;
			return expArea;
		}
		
		public bool IsLvMax(){
			return LV_MAX <= lv_.Get();
		}

        public void Draw(Graphics g, int x, int y, int frame, int layer)
        {
            // Draws one frame and layer of the chip's sprite set through the resource manager; the
            // overload below draws frame 0 part by part instead.
            apdat_.resShipInChip_.DrawSeb(g, x, y, seb_, frame, layer);
        }

		/** 描画 */
		public void Draw(Graphics g, int x, int y){
            bririlin.unity.ui.ResourceManager resShip = apdat_.resShipInChip_;
			int[][] spr = resShip.seb[seb_].GetSprites(0);
            Image[] imgs = resShip.img;
            for (int i = 0; i < spr.Length; i++)
            {
                int[] s = spr[i];
                // Negative image indexes are the marker entries DataLoad collects, not drawable
                // parts.
                if (s[1] < 0) {
                    continue;
                }
                // Columns 8 and 9 combine into a flip bitmask, bit 0 from column 8 and bit 1 from
                // column 9. The mode is reset to 0 after the part so it does not carry over to the
                // next one.
                int flip = s[8] * 1 + s[9] * 2;
                if (flip != 0)
                {
                    g.SetFlipMode(flip);
                }
                g.DrawImage(imgs[s[1]], x + s[6], y + s[7], s[2], s[3], s[4], s[5]);
                if (flip != 0)
                {
                    g.SetFlipMode(0);

                }
            }
		}
		public bool IsVisitModel() {
            // Depends on DataLoad having built visitPoint_; it is empty when the sprite set has no
            // -99 markers.
            return 0 < visitPoint_.Length;
		}
		
		/// <summary>
		/// ショップのベッドの種類か
		/// </summary>
		/// <returns>アイテム/防具/装備/ガードショップならtrue</returns>
		public bool IsShop(){
			// The same four bed types that DataLoad gives a shop type.
			if(bedRoomType_ == BED_TYPE_ACCESORIES ||
			   bedRoomType_ == BED_TYPE_ITEM ||
			   bedRoomType_ == BED_TYPE_WEAPON ||
			   bedRoomType_ == BED_TYPE_GUARD ){
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// ベッドのタイプか
		/// </summary>
		/// <param name="type">ベッドの種類（BED_TYPE_?? or 0〜4）</param>
		public bool CheckBedType(int type) {
            return bedRoomType_ == type;
		}
		
		/// <summary>
		/// 購入に必要な交換ポイント
		/// </summary>
		/// <returns>交換ポイント</returns>
		public int GetBuyPoint(){
			// A zero base price returns 0 and skips the minimum of 5.
			if (bririlinPoint_ == 0){
				return 0;
			}
			int pointVal = bririlinPoint_;
			int discount = 0;
			// The weekly bonus takes 25% off, rounded down, e.g. 100 becomes 75. Any nonzero price
			// still ends at no less than 5, so 6 with the bonus becomes 6 - 1 = 5.
			if(apdat_.player_.CheckWeeklyBonus(VISIT_MOVE_SWORD_GET)) {
				discount = bririlinPoint_ * 25 / 100;
			}
			pointVal -= discount;
			// 最低5
			if(pointVal < 5 ){
				pointVal = 5;
			}
			return pointVal;
		}
		
		/// <summary>
		/// 売却で得られる船内航路ポイント
		/// </summary>
		/// <returns>船内航路ポイント</returns>
		public int GetSalePoint(){
			// Math.Ceilの代替
			int ret = GetBuyPoint() * 2 / 100;
			// 5の倍数にする
			ret = Lib.GetPageMax(ret, 5) * 5;
			// 最低でも5ポイント
			if(ret < 5){
				// Any result under 5, including when GetBuyPoint returns 0, is raised to 5, so a
				// sale always yields at least 5. The 2% share truncates first, e.g. 300 buy points
				// give 6 before the multiple-of-5 step.
				ret = 5;
			}
			return ret;
		}
		
		/// <summary>
		/// 幅数
		/// </summary>
		/// <returns>横のiconタイル数</returns>
		public int GetWidthNum(){
			return sizeW_;
		}
		
		/// <summary>
		/// 高さ数
		/// </summary>
		/// <returns>縦のiconタイル数</returns>
		public int GetHeightNum(){
			return sizeH_;
		}
        
    }
}
