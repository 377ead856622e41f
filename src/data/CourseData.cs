/*
 * Holds one quest's fixed definition, read by DataLoad from a string stream, and its per-save
 * progress (hide flag, clear count, new flag, score), which Save writes and Load reads back in the
 * same order. The other methods answer questions against the shared apdat_ state: whether
 * nightmare mode applies, the entry cost, whether the stamina rank locks the quest, and which
 * reward a chest gives. GetCasketInfo draws a weighted random row from getCasket_ and turns it
 * into a short reward array. GetRank maps a level onto RANK_LIST, and GetEggRank builds on that
 * result.
 */
using data;
using main;
using game;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.io;
using bririlin.unity.util;
using ext.util;
using java.io;

using Graphics_T = bririlin.unity.ui.Graphics;
using SoundManager_T = bririlin.unity.sound.UnitySoundManager;
using ChannelSE_T = bririlin.unity.sound.UnityChannelSE;

namespace data
{
/// <summary>
/// クエストデータ
/// </summary>
public class CourseData : BaseData
{
	public const int IMG_GRASSLAND		= 0;// 草原
	public const int IMG_CAVE			= 1;// 洞窟
	public const int IMG_DECK			= 2;// 甲板
	public const int IMG_SEA			= 3;// 海
	public const int IMG_MARINE			= 4;// 海
	public const int IMG_MOUNTAIN		= 5;// 山岳
	public const int IMG_DESERT			= 6;// 砂漠
	public const int IMG_CASTLE			= 7;// 城塞都市
	public const int IMG_WALL			= 8;// 城砦
	public const int IMG_FOREST			= 9;// 森林
	public const int IMG_SNOW			= 10;// 雪原
	
	public const int GET_EVENT_POINT = 0;
	public const int GET_EVENT_EQUIP = 1;
	public const int GET_EVENT_ITEM = 2;
	public const int GET_EVENT_SHIP_IN_CHIP = 3;

    public const int GET_EVENT_MONEY = 4;

    public const int COST_TYPE_RESOURCES    = 0; //コスト消費タイプ：補給品
	public const int COST_TYPE_STAMINA    = 1; //コスト消費タイプ：体力

	public const int RANK_F	= 0;
	public const int RANK_E	= 10;
	public const int RANK_D	= 20;
	public const int RANK_C	= 30;
	public const int RANK_B	= 40;
	public const int RANK_A	= 50;
	public const int RANK_S	= 60;

	/// <summary>
	/// Indexed by GetRank(lv) / 10, so its seven entries line up with the seven rows of RANK_LIST.
	/// </summary>
	public static			int[]	EGG_RANK_LIST	= new int[]{ 0,0,1,2,3,4,4 };
    /// <summary>
    /// Each row covers ten rank values, and each entry is the highest level for that sub-step;
    /// level 30 fails row 0 and meets 33 in row 1 at column 1, giving rank 11.
    /// </summary>
    public static readonly int[][]  RANK_LIST       = new int[][] {
					new int[]{  1,   5,  12,  19 },// E	0
					new int[]{ 26,  33,  40,  50 },// D	10
					new int[]{ 70,  90, 120, 168 },// C	20
					new int[]{216, 264, 312, 360 },// B	30
					new int[]{408, 456, 504, 552 },// A	40
					new int[]{600, 648, 696, 744 },// S	50
					new int[]{792, 840, 888, 936 },// SS	60
	};

	public XInt		type_			= new XInt(0, "CourseDataType"); //クエストタイプ
	public XInt		lv_				= new XInt(0, "CourseDatalv_"); //クエストレベル
	public XInt		costRank_		= new XInt(0, "CourseDatalcostRank_"); //消費コストランク
	public XInt		costType_		= new XInt(0, "CourseDatacostType_"); //コスト消費タイプ
	private XInt	costValue_		= new XInt(0, "CourseDatacostValue_"); //コスト消費数
	public XInt		length_			= new XInt(0, "CourseDatalength_"); //ステージの長さ
	public XInt		surpriseEnemy_	= new XInt(0, "CourseDatasurpriseEnemy_"); //先制攻撃の確率(%)
	public XInt		battleGroupID_	= new XInt(0, "CourseDatbattleGroupID_");

	public XInt		clearNum_		= new XInt(0, "CourseclearNum_");// クリアした回数

	public string	name_;
	public string	explain_;
	public sbyte	infinity_;
	public sbyte	defHide_;// 0非表示,1非表示(次は表示)2表示,3表示(次は非表示)
	public sbyte	new_		= 1;// 未挑戦か
	public sbyte	hide_		= 1;// データ上の非表示
	public int		imgID_;
	public XInt[]	eventNum_;// 条件毎の数
	public XInt[]	eventInterval_;// 条件毎の発動間隔
	public XInt[][]					fixEvent_;// 固定で起こるイベント
	public XInt[][]					randomEvent_;// ランダムで起こるイベント
	public ExInt	questScore_	= new ExInt();
	public sbyte	newDelete_	= 1;
	public XInt[][]					getCasket_;// 宝箱に入っている

	public int		areaIndex_		= -1;// AreaDataの配列のインデックス参照用

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CourseData()
	{
	}

	/// <summary>
	/// ナイトメアか
	/// </summary>
	public bool IsNightmare()
	{
		// An endless quest that has already been cleared never counts as nightmare.
		if(infinity_ == 1 && IsClear())
		{
			return	false;
		}
		if(0 < apdat_.player_.GetNightmareCount(lv_))
		{
			// The quest id and save value ints[24] are compared modulo 4; id 7 with a value of 3
			// gives 3 on both sides, so the result is true.
			if(id_ % 4 == apdat_.save_.ints[24] % 4)
			{
				return	true;
			}
			// For type 4 quests, nightmare also holds when a fixed event that has not run and has
			// no one-time limit contains a script line whose first value is 4; column 1 of each
			// fixEvent_ row indexes searchEventList_.
			if(type_ == 4)
			{
				for(int i = fixEvent_.Length - 1; 0 <= i; i--)
				{
					int			eventID = fixEvent_[i][1];
					SearchEvent	ev = apdat_.searchEventList_[eventID];
					if(ev.exeNum_ == 0 && ev.oneLimit_ == 0)
					{
						for(int j = 0; j < ev.script_.Length; j++)
						{
							if(ev.script_[j][0] == 4)
							{
								return	true;
							}
						}
					}
				}
			}
		}
		return	false;
	}

	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="sa">ストリーム</param>
	public override void DataLoad(StringArrayStream sa)
	{
		// セーブデータを読み込んだときではなく、
		// 起動したタイミングで statics.apdat_ が読み込まれずにnullになる
		// その対策
		if(apdat_ == null)
		{
			apdat_	= AppData.GetInstance();
		}

		// The read order must match the column order of the data source, because the stream has no
		// field names.
		id_				= sa.GetInt();
		name_			= sa.GetString();
		explain_		= sa.GetString();
		type_			= sa.GetInt();
		lv_				= sa.GetInt();
		infinity_		= sa.GetByte();
		defHide_		= sa.GetByte();
		imgID_			= sa.GetInt();
		costRank_		= sa.GetInt();
		costType_		= sa.GetInt();
		costValue_		= sa.GetInt();
		length_			= sa.GetInt();
		surpriseEnemy_	= sa.GetInt();
		eventNum_		= XInt.ToArray(sa.GetIntArray(), "courseEventNum");
		eventInterval_	= XInt.ToArray(sa.GetIntArray(), "courseeventInterval_");
		fixEvent_		= XInt.ToArray(sa.GetDoubleArray(), "coursefixEvent_");
		randomEvent_	= XInt.ToArray(sa.GetDoubleArray(), "courserandomEvent_");
		battleGroupID_	= sa.GetInt();
		getCasket_		= XInt.ToArray(sa.GetDoubleArray(), "coursegetCasket_");
	}
	
	/// <summary>
	/// 新規ゲーム開始
	/// </summary>
	public override void NewGame()
	{
		// Progress is reset and visibility restarts from the loaded default in defHide_.
		new_	= 0;
		hide_	= defHide_;
		questScore_.Set(0);
	}

	/// <summary>
	/// 消費量の取得
	/// </summary>
	public int GetCost()
	{
		// A resource cost is the stored value itself, while a stamina cost is worked out by the
		// player object from that value.
		if(costType_ == COST_TYPE_RESOURCES)
		{
			return costValue_;
		}
		else
		{
			return apdat_.player_.GetSubQuestStamina(costValue_);
		}
	}
	
	/// <summary>
	/// ランクによるロック中か
	/// </summary>
	public bool IsRankLock()
	{
		// A cost rank of zero or below means the quest is never rank locked.
		if(costRank_ <= 0)
		{
			return false;
		}
		return	apdat_.player_.GetStaminaRank() < costRank_;
	}
	
	/// <summary>
	/// エリアデータの取得
	/// </summary>
	public WharfArea GetArea()
	{
		// areaIndex_ starts at -1 and has to be assigned before this call.
		return apdat_.wharfAreaList_[areaIndex_];
	}

	/// <summary>
	/// マップの長さ
	/// </summary>
	public int GetLength()
	{
		return length_;
	}

	/// <summary>
	/// 移動速度
	/// </summary>
	public float GetMoveSpeed()
	{
		// The same speed of 1.625 is returned for every course.
		return	26.0f / 16.0f;
	}

	public int ChoiceEnemyGroupIndex()
	{
		return	apdat_.player_.GetChoiceEnemyGroup(battleGroupID_).id_;
	}

	/// <summary>
	/// 宝箱の元データを選択して返す
	/// </summary>
	public int[] GetCasketInfo()
	{
		// getCasket_ is turned back into plain int rows before the weighted pick.
		return	GetInfo(XInt.ToArray(getCasket_));
	}
	
	/// <summary>
	/// 処理
	/// </summary>
	public int[] GetInfo(int[][] info)
	{
		// Empty or null input yields null, so no pick is made.
		if(info == null || info.Length == 0)
			return	null;
		
		int		index = -1;
		// A row is chosen uniformly and then kept only when Lib.Random(101) is at most its column
		// 0 weight, so higher weights win more often; the loop repeats until some row is kept.
		while(index == -1)
		{
			int		n = Lib.Random(info.Length);
			int		per = info[n][0];
			if(Lib.Random(101) <= per)
			{
				index = n;
			}
		}
		
		int[]	param = info[index];
		
		return	GetInfo(param);
	}
	
	/// <summary>
	/// 処理
	/// </summary>
	public static int[] GetInfo(int[] dat)
	{
		// Input rows hold weight in column 0, kind in column 1 and parameters after that; output
		// rows start with the kind, and a point reward becomes [kind, dat[2], random value between
		// dat[3] and dat[4]].
		if(dat[1] == GET_EVENT_POINT)
		{
			return new int[]{
				GET_EVENT_POINT,
				dat[2],
				Lib.GetRand(dat[3], dat[4])
			};
		}
		else if(dat[1] == GET_EVENT_ITEM)
		{
			// Item rows longer than three columns get a random count as a third entry, and shorter
			// rows return only the kind and the item id.
			if(3 < dat.Length)
			{
				return new int[]{
					GET_EVENT_ITEM,
					dat[2],
					Lib.GetRand(dat[3], dat[4]),
				};
			}
			else
			{
				return new int[]{
					GET_EVENT_ITEM,
					dat[2],
				};
			}
		}
		else if(dat[1] == GET_EVENT_EQUIP)
		{
			return new int[]{
				GET_EVENT_EQUIP,
				dat[2]
			};
		}
		else if(dat[1] == GET_EVENT_SHIP_IN_CHIP)
		{
			return new int[]{
				GET_EVENT_SHIP_IN_CHIP,
				dat[2]
			};
		}
		else if(dat[1] == GET_EVENT_MONEY)
		{
			// Money rows have no id, so the amount is drawn from dat[2] to dat[3].
			return new int[]{
				GET_EVENT_MONEY,
				Lib.GetRand(dat[2], dat[3])
			};
		}

		// Any other kind code yields null.
		return	null;
	}

	/// <summary>
	/// 素材のロード
	/// </summary>
	public ResourceManager LoadResource()
	{
		// imgID_ is padded to two characters with '0', so 7 gives "img07.inf".
		string	stage = StringUtil.FormatString("" + imgID_, 2, '0');
		
		//リソース管理インスタンス　生成
		ResourceManager		res = new ResourceManager("img" + stage + ".inf", "seb.inf", null, null, null, null, null);
		res.Load(RecordStore.ReadRecord(1, 24), 3);
		
		return	res;
	}
	
	/// <summary>
	/// Iconの表示
	/// </summary>
	public void DrawIcon(Graphics_T g, int x, int y)
	{
		// The sprite comes from the window resource's seb entry at index RANK_B (40); the source x
		// is shifted by type_ frame widths (sp[4]), so each quest type shows its own slice.
		int[]	sp = apdat_.resWindow_.seb[RANK_B].GetSprite(0, 0);
		g.DrawImage(apdat_.resWindow_.img[sp[1]], (x + sp[6]), (y + sp[7]), sp[4] * type_, sp[2], sp[4], sp[5]);
	}
	
	/// <summary>
	/// クリアしたか
	/// </summary>
	public bool IsClear()
	{
		return	0 < clearNum_;
	}
	
	public int	GetRank()
	{
		return	GetRank(lv_);
	}
	/// <summary>
	/// Returns row * 10 + column for the first threshold at or above lv; level 100 meets 120 in row
	/// 2 at column 2, giving 22, and levels above 936 are clamped to 63.
	/// </summary>
	public static int	GetRank(int lv)
	{
		int		n = 0;
		for(int i = 0; i < RANK_LIST.Length; i++)
		{
			int[]	list = RANK_LIST[i];
			for(int j = 0; j < list.Length; j++)
			{
				if(lv <= list[j])
				{
					return	i * 10 + j;
				}
			}
		}
		int		a = RANK_LIST.Length - 1;
		int		b = RANK_LIST[RANK_LIST.Length - 1].Length - 1;
		return	a * 10 + b;
	}

	/// <summary>
	/// 卵ランクの取得
	/// </summary>
	/// <returns>The egg rank.</returns>
	public static int GetEggRank(int lv)
	{
		
		// The tens digit of the rank is the RANK_LIST row; if that row is out of range for
		// EGG_RANK_LIST, its last entry is used.
		int	gametableRank = GetRank(lv) / 10;
		
		if(Lib.CheckLength(EGG_RANK_LIST, gametableRank))
		{
			return	EGG_RANK_LIST[gametableRank];
		}
		else
		{
			return	EGG_RANK_LIST[EGG_RANK_LIST.Length - 1];
		}
	}

	/// <summary>
	/// Writes byte, int, byte, int; Load must read in this same order.
	/// </summary>
	public override void Save(java.io.OutputStream os)
	{
		StreamUtil.WriteByte(os, hide_);
		StreamUtil.WriteInt(os, clearNum_);
		StreamUtil.WriteByte(os, new_);
		StreamUtil.WriteInt(os, questScore_.Get());
	}
	
	public override void Load(java.io.InputStream var_is)
	{
		// アプリ側で存在しないクエストを読み込まない様にする
		clearNum_	= new XInt(0, "courseClearNum");

		// The reads mirror Save exactly: hide_, clearNum_, new_, then score.
		hide_		= StreamUtil.ReadByte(var_is);
		clearNum_	= StreamUtil.ReadInt(var_is);
		new_		= StreamUtil.ReadByte(var_is);
		questScore_.Set(StreamUtil.ReadInt(var_is));
	}
}
}
