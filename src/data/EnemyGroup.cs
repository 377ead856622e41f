/*
 * Defines one enemy encounter group: two member tables, an optional leader row, talk ids, and the
 * upper-area effect type with its id and ratio. GetGroupLeader falls back to the first member of
 * the first table when no leader is given. IsGroupLeaderCapture uses that leader row to decide
 * whether a fighter is the leader.
 */
using data;
using bririlin.unity.secure;
using bririlin.unity.util;
using ext.util;

using Graphics_T = bririlin.unity.ui.Graphics;
using SoundManager_T = bririlin.unity.sound.UnitySoundManager;
using ChannelSE_T = bririlin.unity.sound.UnityChannelSE;

namespace data
{
public class EnemyGroup : BaseData
{
	public const int	UPPER_TYPE_SEA		= 0;	// 海上に船が発生
	public const int	UPPER_TYPE_SMOKE	= 1;	// 空に煙が発生

	public const int	SCR_MONSTER	= 0;	// モンスター
	public const int	SCR_CHAR	= 1;	// キャラ

	public int		upperType_;
	public int[][][]		data_;
	public int[]	groupLeader_;
	public int		battleStartTalk_;
	public int		battleEndTalk_;
	public int		upperID_;
	public int		upperRatio_;
	public sbyte	rare_;
	public int		campaign_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EnemyGroup()
	{
	}
	
	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="sa">ストリーム</param>
	public override void DataLoad(StringArrayStream sa)
	{
		id_			= sa.GetInt();
		upperType_	= sa.GetInt();
		// Exactly two member tables are read in a row, so the data source must hold both.
		data_		= new int[2][][];
		data_[0]	= sa.GetDoubleArray();
		data_[1]	= sa.GetDoubleArray();
		groupLeader_ = sa.GetIntArray();
		battleStartTalk_	= sa.GetInt();
		battleEndTalk_		= sa.GetInt();
		upperID_	= sa.GetInt();
		upperRatio_	= sa.GetInt();
		rare_		= sa.GetByte();
		campaign_	= sa.GetInt();
	}

	public int[] GetGroupLeader()
	{
		// With no leader row, the first row of the first table acts as the leader; column 0 is its
		// kind and column 1 its model id.
		if(groupLeader_ == null)
		{
			return	data_[0][0];
		}
		else
		{
			return	groupLeader_;
		}
	}

	/// <summary>
	/// 指定の敵がリーダーか
	/// 背後を取れるかの判定で使われる
	/// (新)コマンドボタン選択にも使われる
	/// </summary>
	/// <returns>The group leader capture.</returns>
	/// <param name="target">Target.</param>
	public bool IsGroupLeaderCapture(game.FighterBase target)
	{
		int[]	leader = GetGroupLeader();
		// Only a character leader can match, so groups led by a monster always return false; a
		// match compares the fighter's modelID_ with leader[1].
		if(leader[0] == SCR_CHAR && target.crew_ is game.Character)
		{
			game.Character	leaderChar = (game.Character)target.crew_;
			return	leaderChar.modelID_ == leader[1];
		}
		else
		{
			return	false;
		}
	}
}

}
