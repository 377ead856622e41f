/*
 * Loads a ranking bonus entry and turns it into a reward pair. The first element wraps the bonus
 * id, and the second depends on type_.
 */
using System;
using bririlin.unity.secure;
using ext.util;
using game;

namespace data
{
	/// <summary>   
	/// ネットランキングボーナスのクラス
	/// </summary>
	
	public class NetBonus: data.BaseData
	{
		public const int TYPE_ITEM = 0;
		
		public const int TYPE_EGG = 1;
		
		public const int TYPE_EQUIP = 2;
		
		public const int TYPE_MONEY = 3;
		
		public const int TYPE_MEDAL = 4;
		
		public const int TYPE_POINT = 5;
		
		public string name_;
		
		public int type_;
		
		public int[] script_;
		
		public NetBonus()
		{
		}
		
		public override void  DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			type_ = sa.GetInt();
			script_ = sa.GetIntArray();
		}
		
		// ボーナスオブジェクトを返す
		public Object[] CreateBonus()
		{
			Object obj = null;
			
			// たまご
			if (type_ == TYPE_EGG)
			{
				obj = Egg.CreateEgg(Lib.GetRand(0, 4));
			}
			// お金
			else if (type_ == TYPE_MONEY || type_ == TYPE_POINT || type_ == TYPE_MEDAL)
			{
				obj = new int[]{Lib.GetRand(script_[0], script_[1])};
			}
			// アイテム or 装備
			else if (type_ == TYPE_ITEM || type_ == TYPE_EQUIP)
			{
				obj = new int[]{script_[0], script_[1]};
			}
			
			return new Object[]{new int[]{id_}, obj};
		}
	}
}
