/*
 * Holds the fixed definition of a deck object read from a string stream: its sprite, whether it
 * replaces the floor, its footprint size and its walk map. Two predicates classify the object by
 * its type code.
 */
using data;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;

using Graphics_T = bririlin.unity.ui.Graphics;
using SoundManager_T = bririlin.unity.sound.UnitySoundManager;
using ChannelSE_T = bririlin.unity.sound.UnityChannelSE;

namespace data
{
public class DeckObjModel : BaseData
{
	public const sbyte	WALK_BUILD_OK	= 0;
	public const sbyte	WALK_BUILD_NO	= 1;
	public const sbyte	WALK_OK			= 2;
	public const sbyte	WALK_NO			= 3;
	
	/// <summary>
	/// The type codes are not contiguous, and the predicates below test these exact values.
	/// </summary>
	public const int	TYPE_CANNON_LEFT	= 0;
	public const int	TYPE_CANNON_RIGHT	= 1;
	public const int	TYPE_STAIRWAY_LEFT	= 4;
	public const int	TYPE_STAIRWAY_RIGHT	= 5;
	public const int	TYPE_STAIRWAY_RIGHT_LONG	= 6;
	public const int	TYPE_STEERING_GEAR	= 7;
	public const int	TYPE_DOOR		= 12;

	public string	name_;
	public int		type_;
	public int		seb_;
	public sbyte	useFloor_;
	public int		sizeW_;
	public int		sizeH_;
	public sbyte[][]			walkMap_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DeckObjModel()
	{
	}
	
	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="sa">ストリーム</param>
	public override void DataLoad(StringArrayStream sa)
	{
		id_				= sa.GetInt();
		name_			= sa.GetString();
		type_			= sa.GetInt();
		seb_			= sa.GetInt();
		useFloor_		= sa.GetByte();
		sizeW_			= sa.GetInt();
		sizeH_			= sa.GetInt();
		walkMap_		= sa.GetByteDoubleArray();
	}
		
	public bool IsStairway()
	{
		// All three stair variants count, including the long right one.
		return	(type_ == DeckObjModel.TYPE_STAIRWAY_LEFT || type_ == DeckObjModel.TYPE_STAIRWAY_RIGHT || type_ == DeckObjModel.TYPE_STAIRWAY_RIGHT_LONG);
	}
	
	public bool IsCannnon()
	{
		// Both the left and right cannon types count.
		return	(type_ == DeckObjModel.TYPE_CANNON_LEFT || type_ == DeckObjModel.TYPE_CANNON_RIGHT);
	}
}

}
