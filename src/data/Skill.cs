/*
 * Holds one skill's master data, read in a fixed order by DataLoad. Its helpers work out the
 * skill's SP cost, classify it as an attack or magic skill, and draw its cost and icon.
 * GetEquipShieldName searches the app's loaded skill list for the shield-equip skill.
 */
#define UNITY_LOG
using bririlin.unity.util;
using bririlin.unity.ui;
using ext.util;
using java.io;
namespace data
{
    // スキルデータ
    public class Skill : BaseData
    {
        public const int TYPE_DOUBLE_ATTACK	       = 0;
        public const int TYPE_FRONT_ATTAK	       = 1;
        public const int TYPE_ALL_ATTACK	       = 2;
        public const int TYPE_HEAL		           = 3;
        public const int TYPE_SPEED_UP		       = 4;
        public const int TYPE_CAPTURE	           = 5;

        public const int TYPE_PARAM_HP	           = 6;
        public const int TYPE_PARAM_SP	           = 7;
        public const int TYPE_PARAM_ATK            = 8;
        public const int TYPE_PARAM_DEF	           = 9;
        public const int TYPE_PARAM_SPD	           = 10;
        public const int TYPE_PARAM_WZE            = 11;
        public const int TYPE_PARAM_ALL            = 12;

        public const int TYPE_COM_SWORD            = 13;
        public const int TYPE_COM_WAND	           = 14;
        public const int TYPE_COM_AX	           = 15;
        public const int TYPE_COM_SPEAR	           = 16;
        public const int TYPE_COM_FIST             = 17;
        public const int TYPE_COM_GUN	           = 18;
        public const int TYPE_COM_BOW	           = 19;
        public const int TYPE_COM_ALL              = 20;
        
        public const int TYPE_WEIGHT_CANCEL        = 21;
        public const int TYPE_PICK_MONEY           = 22;
        public const int TYPE_PICK_RES             = 23;
        public const int TYPE_BILKING              = 24;
        public const int TYPE_WHARF_EXP_UP         = 25;
        public const int TYPE_SHIP_IN_EXPUP        = 26;
        public const int TYPE_DASH                 = 27;
        public const int TYPE_EQUIP_SHIELD         = 28;
        public const int TYPE_SUPER_DASH           = 29;
        public const int TYPE_GUARD_UP             = 30;
        public const int TYPE_HP_BOOST	           = 31;
		public const int TYPE_SP_BOOST	           = 32;
		public const int TYPE_SPEED_BOOST          = 33;

        /// <summary>
        /// Covers the six single-stat types and leaves out TYPE_PARAM_ALL; equipList below likewise
        /// leaves out TYPE_COM_ALL.
        /// </summary>
        public static int[] paramUpList     = new int[]{TYPE_PARAM_HP, TYPE_PARAM_SP, TYPE_PARAM_ATK, TYPE_PARAM_DEF, TYPE_PARAM_SPD, TYPE_PARAM_WZE};
        public static int[] equipList       = new int[]{TYPE_COM_SWORD, TYPE_COM_WAND,TYPE_COM_AX ,TYPE_COM_SPEAR ,TYPE_COM_FIST ,TYPE_COM_GUN ,TYPE_COM_BOW };
        public string name_;
        public int type_;
        private int useSP_;
        public int cost_;
        public int moveRatio_;
        public int value_;
        public int iconU_;
        public int iconV_;
        public string explain_;

        public static string GetEquipShieldName() {
            main.AppData apdat = main.AppData.GetInstance();
            // Returns the name of the first TYPE_EQUIP_SHIELD entry in list order, or an empty
            // string when none is loaded.
            for (int i = 0; i < apdat.skillList_.Length; i++) {
                if (apdat.skillList_[i].type_ == TYPE_EQUIP_SHIELD) {
                    return apdat.skillList_[i].name_;
                }
            }
            return "";
        }

		/** データロード */
		public override void DataLoad(StringArrayStream sa){
			// The read order must match the data stream. useSP_ stays private and is reached
			// through GetUseSP.
			id_					= sa.GetInt();
            name_	        	= sa.GetString();
			type_				= sa.GetInt();
			useSP_				= sa.GetInt();
			cost_				= sa.GetInt();
			moveRatio_			= sa.GetInt();
			value_				= sa.GetInt();
			iconU_				= sa.GetInt();
			iconV_				= sa.GetInt();
			explain_			= sa.GetString();
		}
		
        public int GetUseSP(){
            // Passing null skips the crew adjustment, giving the base cost floored at 5, or 0 when
            // the base is not positive.
            return GetUseSP(null);
        }

		/// <summary>
		/// スキル使用時消費SP
		/// </summary>
		public int GetUseSP(game.Crew crew){
			// A zero or negative base cost means the skill is free, and the minimum of 5 is
			// skipped.
			if(useSP_ <= 0){
				return 0;
            }
            int retSP = useSP_;
            // Only a crew that is a game.Monster with human_ set gets the reduction. Example: base
            // 50 with GetParam(1) of 250 gives 50 / 5 = 10, plus (250 / 100) * 5 = 10, for 20,
            // which is under the cap of 50.
            if (crew != null && crew.human_ != null && crew is game.Monster) {
                // 仲間の場合、1/5にしてSP/100*5を加算。元の値は超えない。
                retSP /= 5;
                retSP += (crew.GetParam(1) / 100) * 5;
                if (useSP_ < retSP) {
                    retSP = useSP_;
                }
            }
            // Any positive base cost ends at 5 or more, even after the crew reduction.
            if (retSP < 5) { retSP = 5; }
            return retSP;
		}
		
		/// <summary>
		/// 攻撃スキルか
		/// </summary>
		/// <returns>攻撃スキルならtrue</returns>
		public bool IsAttackSkill(){
			if( type_ == TYPE_DOUBLE_ATTACK || 
			    type_ == TYPE_FRONT_ATTAK	|| 
			    type_ == TYPE_ALL_ATTACK){
			    return true;
			}
			return false;
		}
		
		/// <summary>
		/// 魔力がらみの行動に加算されるスキルか
		/// </summary>
		public bool IsMagicSkill(){
			return type_ == TYPE_HEAL || type_ == TYPE_SPEED_UP;
		}

        public void DrawCost(Graphics g, int x, int y) {
            apdat_.resWindow_.DrawSeb(g, x, y, 7/* スキル数字 */, 1);
            // The cost number is drawn only when the cost is above 1; the background sprite is
            // drawn for every skill.
            if (1 < cost_) {
				apdat_.DrawNumImage(g, 37, cost_, x + 11, y + 9);
            }
        }

        public void DrawIcon(Graphics g, int x, int y) {
            int[] sprite = apdat_.resCom_.seb[72].GetSprite(0, 0);
            // iconU_ and iconV_ pick a cell of the icon sheet in cell units, scaled by the
            // sprite's width and height.
            g.DrawImage(apdat_.resCom_.img[sprite[1]], x, y, sprite[4] * iconU_, sprite[5] * iconV_, sprite[4], sprite[5]);
        }

	}
}
