/*
 * Holds one cheer's static definition and its saved upgrade progress. DataLoad fills the
 * definition from the data table, and Save and Load carry only the new flag, the three levels and
 * the picked upgrade items. A cheer has three upgradable stats: cost, speed and effect. Callers
 * pick one with a STATE_ constant, and GetShowParam, Lvup, GetLv, IsLvMax and GetLvUpCostNum all
 * route on it. GetLvUpCost draws the required items randomly from apdat_.itemList_ by difficulty
 * tier and caches them in lvUpItems_ until the tier count changes or a reroll is asked for.
 */
using System;
using bririlin;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.secure;
using bririlin.unity.util;
using ext.util;
using ext;
using form;
using java.lang;
using java.util;
using java.io;

namespace data
{
	public class Cheer : BaseData
	{
		public const int TYPE_ATTACK_NUM_UP = 0;
		public const int TYPE_ATTACK_UP = 1;
		public const int TYPE_DEFENCE_UP = 2;
		public const int TYPE_HIT_UP = 3;
		public const int TYPE_USE_ITEM = 4;
		public const int TYPE_CHEER_UP = 5;
		public const int TYPE_HIT_DOWN = 6;
		public const int TYPE_ATTACK_DOWN = 7;
		public const int TYPE_DEFENCE_DOWN = 8;
		public const int TYPE_RANGE_UP = 9;
		public const int TYPE_GUARD = 10;
		public const int TYPE_MONEY = 11;

		public const int STATE_COST = 0;
		public const int STATE_SPEED = 1;
		public const int STATE_EFFECT = 2;
		public const int STATE_END = 3;

		/// <summary>
		/// Three labels, one for each stat state below STATE_END.
		/// </summary>
		public static String[] NAME_LIST =
		{
			"CP",
			"ﾘﾐｯﾄ",
			"効果",
		};

		/// <summary>
		/// Only two rows, so nameColor_ must be 0 or 1 or GetFullTagName indexes out of range.
		/// </summary>
		private static readonly int[][] COLOR = new int[][]
		{
			new int[]{236, 96, 52},
			new int[]{ 52, 96,236},
		};
		public sbyte		firstEquip_;
		public String		name_;
		public String		effectName_;
		public int			nameColor_;
		public int			type_;
		public String		explain_;

		public sbyte		new_;								// 新着フラグ

		public XInt			lvUpTypes_	= new XInt(0,"cheerlvUpTypes__");		// 何段階アイテムがあっているか
		public XInt			costDef_	= new XInt(0,"cheercostDef__");		// CPの初期値
		public XInt			costMax_	= new XInt(0,"cheercostMax__");		// 最大値
		public XInt			costMul_	= new XInt(0,"cheercostMul__");		// 強化コスト
		public XInt			speedDef_	= new XInt(0,"cheerspeedDef__");		// 初期値
		public XInt			speedMax_	= new XInt(0,"cheerspeedMax__");		// 最大値
		public XInt			speedMul_	= new XInt(0,"cheerspeedMul__");		// 強化コスト
		public XInt			effectDef_	= new XInt(0,"cheereffectDef__");		// 効果の初期値
		public XInt			effectMax_	= new XInt(0,"cheereffectMax__");	// 最大値
		public XInt			effectMul_	= new XInt(0,"cheereffectMul_");	// 強化コスト
		public XInt			costLv_		= new XInt(0,"cheercostLv_");		// CPのレベル
		public XInt			speedLv_	= new XInt(0,"cheerspeedLv_");		// 速度のレベル
		public XInt			effectLv_	= new XInt(0,"cheereffectLv_");		// 効果のレベル

		/// <summary>
		/// One row per upgrade state, each built empty so the first GetLvUpCost sees a length
		/// mismatch and draws items.
		/// </summary>
		public int [][]		lvUpItems_	= JTool.MakeArray<int[][]>(new int[]{3,0});	// 必要なアイテム

		public Cheer()
		{
		}

		// 効果一覧テキスト表示用色着き名前
		public String GetFullTagName()
		{
			// nameColor_ picks the RGB triple that is written into the <co> colour tag around
			// effectName_.
			int[] col = COLOR[nameColor_];
			if( Language.Japanese() )
			{ 
				return name_ + "<co=" + col[0] + "," + col[1] + "," + col[2] + ">" + effectName_ + "</co>";
			}
			else
			{
				// Same as the Japanese form but with a space between the name and the coloured
				// effect name.
				return name_ + " <co=" + col[0] + "," + col[1] + "," + col[2] + ">" + effectName_ + "</co>";
			}
		}

		//======================================================================
		// 強化関係
		//======================================================================

		public int GetShowParam(int state)
		{
			// Speed goes through GetShowSpeed so the displayed number rises as the value gets
			// faster; any other state shows 0.
			if( state == STATE_COST		)		return GetCost();
			else if( state == STATE_SPEED	)		return GetShowSpeed();
			else if( state == STATE_EFFECT	)		return GetEffectRatio();
			else return 0;
		}

		/// <summary>
		/// STATE_END or an unknown state changes nothing.
		/// </summary>
		public void Lvup(int state)
		{
			if( state == STATE_COST		)			costLv_++;
			else if( state == STATE_SPEED	)			speedLv_++;
			else if( state == STATE_EFFECT	)			effectLv_++;
		}

		public int GetLv(int state)
		{
			if( state == STATE_COST		)		return costLv_;
			else if( state == STATE_SPEED	)		return speedLv_;
			else if( state == STATE_EFFECT	)		return effectLv_;
			else return 0;
		}

		/// <summary>
		/// Price rises with the next level and is cut by 25% per item level, using integer maths.
		/// Example: cost level 2, costMul_ 10, itemLv 2 gives lv 3 and iv 30, ov goes 100 to 75 to
		/// 56, and the result is 30*56/100 = 16.
		/// </summary>
		public int GetLvUpCostNum(int state, int itemLv)
		{
			int lv = GetLv(state) + 1;

			int mul = 0;
			if( state == STATE_COST		)			mul = costMul_;
			if( state == STATE_SPEED	)			mul = speedMul_;
			if( state == STATE_EFFECT	)			mul = effectMul_;
			// A multiplier of 0 or below from the data is raised to 1 so the price never drops to
			// zero just from the table.
			if( mul < 1 )		mul = 1;

			int iv = lv * mul;

			// アイテムレベルによる補正
			int ov = 100;
			for( int i=0; i<itemLv; i++ )
			{
				ov = ov * 75 / 100;
			}
			if( ov < 1 )	ov = 1;

			return iv * ov / 100;
		}
		
		public bool IsLvMax(int state)
		{
			if( state == STATE_COST		)	return IsCostLvMax();
			if( state == STATE_SPEED	)	return IsSpeedLvMax();
			if( state == STATE_EFFECT	)	return IsEffectRatioMax();
			return false;
		}

		public bool IsCostLvMax()
		{
			// Cost goes down as it levels up. Example: costDef_ 5 and costLv_ 2 give 3, which is
			// max when costMax_ is 3.
			return (int)costDef_ - (int)costLv_<= (int)costMax_;
		}

		public bool IsShowCost()
		{
			// A cost fixed at 1 in both default and max has nothing to upgrade, so it is hidden.
			if( (int)costMax_==1 && (int)costDef_==1 )	return false;
			return true;
		}

		public bool IsSpeedLvMax()
		{
			return (int)speedMax_ == GetSpeed();
		}

		public bool IsEffectRatioMax()
		{
			return (int)effectMax_ <= 	(int)effectDef_ + (int)effectLv_;
		}

		//	速い値が溜まりやすく見えるように戻して返す
		public int GetShowSpeed()
		{
			// Speed is stored as a smaller-is-faster value, so it is flipped against 20. A speed
			// of 7 shows as 13.
			return 20 - GetSpeed();
		}

		public bool IsShowSpeed()
		{
			if( (int)speedDef_==1 && (int)speedMax_==1 )	return false;
			return true;
		}

		public bool IsShowEffectRatio()
		{
			return 0 < (int)effectDef_ && 0 < (int)effectMax_;
		}

		public int GetCost()
		{
			// Clamped so a level past the default never yields a cost below 1. Example: costDef_ 5
			// and costLv_ 6 give 1, not -1.
			int ret = (int)costDef_ - (int)costLv_;
			if( ret<1 )	ret = 1;
			return ret;
		}

		public int GetSpeed()
		{
			// Each level moves speed one step toward speedMax_, up or down depending on which side
			// of speedDef_ the max lies. Example: def 10, max 4, lv 3 gives 7.
			int ret = (int)speedDef_ + (int)speedLv_ * ((int)speedMax_ >= (int)speedDef_ ? 1 : -1);
			if( ret<1 )	ret = 1;
			return ret;
		}

		public int GetEffectRatio()
		{
			return (int)effectDef_ + (int)effectLv_;
		}
		// 必要アイテム
		public int[] GetLvUpCost( int type )
		{
			return GetLvUpCost(type, false);
		}
		/// <summary>
		/// The cached row is redrawn when its length no longer matches lvUpTypes_ or when init asks
		/// for a reroll.
		/// </summary>
		public int[] GetLvUpCost( int type, bool init )
		{
			if( lvUpItems_[type].Length != (int)lvUpTypes_ || init )
			{
				lvUpItems_[type] = _getLvUpCost(lvUpItems_, type);
			}
			return lvUpItems_[type];
		}
		/// <summary>
		/// Builds one item id per tier j, drawing from items whose difficulty_ is j+1. A tier with
		/// no such items gets 0.
		/// </summary>
		private int[] _getLvUpCost( int[][] oldList, int type )
		{
			int[] ret = new int[lvUpTypes_];
			for( int j=0; j<ret.Length; j++ )
			{
				Vector<ItemData> itemList = new Vector<ItemData>();
				for( int i=0; i<apdat_.itemList_.Length; i++ )
				{
					ItemData data = apdat_.itemList_[i];
					if( data.difficulty_ == j+1 )
					{
						itemList.Add(data);
					}
				}
				ret[j] = 0;
				if( 0 < itemList.Size() )
				{
					// 上限に達しているならフレッシュにして候補を選ぶ
					int[] nowIds = new int[oldList.Length];
					for( int i=0; i<nowIds.Length; i++ )
					{
						nowIds[i] = -1;
						if( Lib.CheckLength(oldList[i], j) )
						{
							nowIds[i] = oldList[i][j];
						}
					}
					// With earlier picks present, up to 1000 random draws look for an id not
					// already used by any state at this tier. If every draw collides, one more
					// unchecked random draw is used.
					if( Lib.CheckLength(oldList, j) )
					{
						// リセットすることで
						ret[j] = -1;
						// 候補リストから適当に選び
						for( int i=0; i<1000; i++ )
						{						
							int id = itemList.ElementAt(Lib.Random(itemList.Size())).id_;
							// かつ、現在持っているアイテムと被らなければ
							bool ok = true;
							for( int k=0; k<nowIds.Length; k++ )
							{
								if( nowIds[k] == -1 )	continue;
								if( nowIds[k] == id )
								{
									ok = false;
									break;
								}
							}
							if( ok )
							{
								//	採用する。
								ret[j] = id;
								break;
							}
						}
						// 候補リストから適当に選び
						if( ret[j] == -1 )	ret[j] = itemList.ElementAt(Lib.Random(itemList.Size())).id_;
					}
					// 登録されて無ければ抽選する
					else
					{
						// No earlier picks to avoid, so a single random candidate is taken.
						ret[j] = itemList.ElementAt(Lib.Random(itemList.Size())).id_;
					}
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Fields are read in the exact order of the data row. Adding or moving a field means
		/// changing the table too.
		/// </summary>
		public override void DataLoad( StringArrayStream sa )
		{
			// データを格納する場合は上限値もリセットが走らないように予め初期化しておく。
			costLv_		= new XInt(0,"cheercostLv_");
			speedLv_	= new XInt(0,"cheerspeedLv_");
			effectLv_	= new XInt(0,"cheereffectLv_");

			id_					= sa.GetInt();
			firstEquip_			= sa.GetByte();
			name_				= sa.GetString();
			effectName_			= sa.GetString();
			nameColor_			= sa.GetInt();
			type_				= sa.GetInt();
			explain_			= sa.GetString();
			lvUpTypes_			= sa.GetInt();
			costDef_			= sa.GetInt();
			costMax_			= sa.GetInt();
			costMul_			= sa.GetInt();
			speedDef_			= sa.GetInt();
			speedMax_			= sa.GetInt();
			speedMul_			= sa.GetInt();
			effectDef_			= sa.GetInt();
			effectMax_			= sa.GetInt();
			effectMul_			= sa.GetInt();
		}

		public override void NewGame()
		{
			new_			= 0;
			
			if( firstEquip_ != -1 )
			{
				new_		= 1;
			}
			// Clearing the rows makes the next GetLvUpCost draw fresh items.
			lvUpItems_		= JTool.MakeArray<int[][]>(new int[]{3,0});
		}

		public override void Save( OutputStream os )
		{
			// Save and Load must keep this order: new flag, cost, speed and effect levels, then
			// the item rows.
			StreamUtil.WriteByte(	os, new_);
			StreamUtil.WriteInt(	os, costLv_);
			StreamUtil.WriteInt(	os, speedLv_);
			StreamUtil.WriteInt(	os, effectLv_);
			Lib.WriteIntDoubleArray(os, lvUpItems_);
		}
		
		public override void Load( InputStream var_is )
		{
			costLv_ =	new XInt(0,"cheercostLv_");
			speedLv_ =	new XInt(0,"cheerspeedLv_");
			effectLv_ =	new XInt(0,"cheereffectLv_");
			
			new_			= StreamUtil.ReadByte(var_is);
			costLv_			= StreamUtil.ReadInt(var_is);
			speedLv_		= StreamUtil.ReadInt(var_is);
			effectLv_		= StreamUtil.ReadInt(var_is);
			
			lvUpItems_		= Lib.ReadIntDoubleArray(var_is);
		}
	}
}
