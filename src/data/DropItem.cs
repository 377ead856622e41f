/*
 * Holds a drop table whose script_ rows carry the drop kind in column 1 and parameters after it.
 * DrawCenter draws the icon for one row, centred near the given point. Get turns the same row into
 * a [kind, item id, count] result.
 */
using data;
using bririlin.unity.ui;
using ext.util;

using Graphics_T = bririlin.unity.ui.Graphics;
using SoundManager_T = bririlin.unity.sound.UnitySoundManager;
using ChannelSE_T = bririlin.unity.sound.UnityChannelSE;

namespace data
{
public class DropItem : BaseData
{
	public const int SCR_MONEY		= 0;// 資金
	public const int SCR_RESOURCES	= 1;// 補給品
	public const int SCR_ITEM		= 2;// アイテム

	public int[][]	script_;

	public DropItem()
	{
	}

	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="sa">ストリーム</param>
	public override void DataLoad(StringArrayStream sa)
	{
		id_ = sa.GetInt();

		script_ = sa.GetDoubleArray();
	}
	
	/// <summary>
	/// 中央にドロップ表示
	/// </summary>
	/// <param name="line">スクリプトの行数</param>
	public void DrawCenter(Graphics_T g, int line, int x, int y)
	{
		// Money and supplies use fixed icons from the common resource, each with its own offset,
		// while items draw their own icon by the id in column 2.
		int		drop_kind = script_[line][1];

		if(drop_kind == DropItem.SCR_MONEY)// 資金
		{
			apdat_.resCom_.DrawSeb(g, x - 7, y - 12, 60);
		}
		else if(drop_kind == DropItem.SCR_RESOURCES)// 補給品
		{
			apdat_.resCom_.DrawSeb(g, x - 8, y - 16, 44, 0);
		}
		else if(drop_kind == DropItem.SCR_ITEM)// アイテム
		{
			apdat_.itemList_[script_[line][2]].DrawIcon(g, x - 8, y - 16);
		}
	}
	
	/// <summary>
	/// ドロップゲット処理
	/// </summary>
	/// <param name="line">スクリプトの行数</param>
	public int[] Get(int line)
	{
		int			drop_kind = script_[line][1];
		// Defaults are id 0 and count 1, and an unrecognised kind returns them unchanged.
		int[]		dat = new int[]{ drop_kind, 0, 1};// 種類・アイテムID・個数

		if(drop_kind == DropItem.SCR_MONEY)// 資金
		{
			// The amount is drawn between columns 2 and 3, and the item id stays 0.
			dat[2] = Lib.GetRand(script_[line][2], script_[line][3]);
		}
		else if(drop_kind == DropItem.SCR_RESOURCES)// 補給品
		{
			dat[1] = 0;
			dat[2] = Lib.GetRand(script_[line][2], script_[line][3]);
		}
		else if(drop_kind == DropItem.SCR_ITEM)// アイテム
		{
			// Items always come as a single unit, with the id taken from column 2.
			dat[1] = script_[line][2];
			dat[2] = 1;
		}

		return	dat;
	}
}
}
