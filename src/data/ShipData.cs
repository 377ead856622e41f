/*
 * Holds a ship's table data, including three enemy group tables, and its saved destroy_ flag.
 * GetGroup rolls an enemy count and picks enemy ids from one group table. GetGroups collects the
 * rolls of all three groups in GROUP_LIST order. GetUseStamina asks the player for the stamina
 * cost derived from stamina_. Only destroy_ is saved, and NewGame resets it to 1.
 */
using System;
using java.util;
using java.io;
using bririlin.unity.secure;
using ext.util;
using bririlin.unity.util;
using main;

namespace data
{
	/// <summary>   
	/// 船データのクラス
	/// </summary>
	
	public class ShipData: data.BaseData
	{
		public const int GROUP_FIRST = 0;
		
		public const int GROUP_SECOND = 1;
		
		public const int GROUP_FREE = 2;
		
		public string name_;
		
		public XInt type_;
		
		public XInt[] deckMapID_;
		
		public XInt[] maxCrew_;
		
		public XInt[] maxForceNum_;
		
		public XInt[] shipInMap_;
		
		public XInt cannonID_;
		
		public XInt enemyLv_;
		
		private XInt stamina_;
		
		//団体戦
		public XInt groupLeader_;
		
		public XInt[] firstNum_;
		
		public XInt[][] groupFirst_;
		
		public XInt[] secondNum_;
		
		public XInt[][] groupSecond_;
		
		public XInt[] freeNum_;
		
		public XInt[][] groupFree_;
		
		// 大砲の位置
		public XInt[] cannon_;
		
		
		public int startEvent_;
		
		public int endEvent_;
		
		// savedata
		public sbyte destroy_ = 1;
		// savedata--- 
		
		public ShipData()
		{
		}
		
		private static int[] GROUP_LIST = new int[]{GROUP_FIRST, GROUP_SECOND, GROUP_FREE};
		
		public override void  DataLoad(StringArrayStream sa)
		{
			// Default XInt values are created first and then replaced by the values read below.
			// The read order must match the order of the table columns.
			type_ = new XInt(0, "shipdataType");
			cannonID_ = new XInt(0, "shipdatacannonID_");
			enemyLv_ = new XInt(0, "shipdataenemyLv_");
			stamina_ = new XInt(0, "shipdatastamina_");
			groupLeader_ = new XInt(0, "shipdatagroupLeader_");
			
			id_ = sa.GetInt();
			name_ = sa.GetString();
			type_ = (bririlin.unity.secure.XInt)sa.GetInt();
			
			deckMapID_ = XInt.ToArray(sa.GetIntArray(), "shipdatadeckMapID_");
			
			maxCrew_ = XInt.ToArray(sa.GetIntArray(), "shipdatamaxCrew_");
			
			maxForceNum_ = XInt.ToArray(sa.GetIntArray(), "shipdatamaxForceNum_");
			
			shipInMap_ = XInt.ToArray(sa.GetIntArray(), "shipdatashipInMap_");
			
			cannonID_ = (bririlin.unity.secure.XInt)sa.GetInt();
			enemyLv_ = (bririlin.unity.secure.XInt)sa.GetInt();
			stamina_ = (bririlin.unity.secure.XInt)sa.GetInt();
			groupLeader_ = (bririlin.unity.secure.XInt)sa.GetInt();
			
			//団体戦
			firstNum_ = XInt.ToArray(sa.GetIntArray(), "shipdatafirstNum_");
			
			groupFirst_ = XInt.ToArray(sa.GetDoubleArray(), "shipdatagroupFirst_");
			
			secondNum_ = XInt.ToArray(sa.GetIntArray(), "shipdatasecondNum_");
			
			groupSecond_ = XInt.ToArray(sa.GetDoubleArray(), "shipdatagroupSecond_");
			
			freeNum_ = XInt.ToArray(sa.GetIntArray(), "shipdatafreeNum_");
			
			groupFree_ = XInt.ToArray(OrEmpty(sa.GetDoubleArray()), "shipdatagroupFree_");
			
			cannon_ = XInt.ToArray(sa.GetIntArray(), "shipdatacannon_");
			
			startEvent_ = sa.GetInt();
			endEvent_ = sa.GetInt();
		}
		
		public override void  NewGame()
		{
			destroy_ = 1;
		}
		
		
		public Vector GetGroups()
		{
			Vector v = new Vector();
			for (int i = 0; i < GROUP_LIST.Length; i++)
			{
				int[] en = GetGroup(GROUP_LIST[i]);
				if (en == null)
					continue;
				for (int j = 0; j < en.Length; j++)
				{
					// Each enemy id is wrapped in its own one-element array. Two groups that roll
					// 2 and 3 enemies give a Vector of 5 entries.
					v.AddElement(new int[]{en[j]});
				}
			}
			return v;
		}
		
		// 敵の出現パターンを返す
		public int[] GetGroup(int type)
		{
			// Each group pairs a count range num with rows arr; a type other than the three groups
			// returns null.
			int[] num = null;
			int[][] arr = null;
			if (type == GROUP_FIRST)
			{
				num = XInt.ToArray(firstNum_);
				arr = XInt.ToArray(groupFirst_);
			}
			else if (type == GROUP_SECOND)
			{
				num = XInt.ToArray(secondNum_);
				arr = XInt.ToArray(groupSecond_);
			}
			else if (type == GROUP_FREE)
			{
				num = XInt.ToArray(freeNum_);
				arr = XInt.ToArray(groupFree_);
			}
			
			if (num == null || arr == null)
				return null;
			
			// The enemy count is drawn between num[0] and num[1].
			int cnt = Lib.GetRand(num[0], num[1]);
			
			int[] outE = new int[cnt];
			
			for (int i = 0; i < outE.Length; i++)
			{
				int id = - 1;
				// Up to 1000 tries cycle through the rows, with j = 0 testing row 0, j = 1 testing
				// row 1, and so on. A row is accepted when Lib.Random(101) does not exceed a roll
				// of Lib.Random on the row's column 0, and the row's column 1 becomes the id.
				for (int j = 0; j < 1000; j++)
				{
					int[] enm = arr[j % arr.Length];
					int r = Lib.Random(enm[0]);
					if (Lib.Random(101) <= r)
					{
						id = enm[1];
						break;
					}
				}
				// If no row was accepted in 1000 tries, the slot falls back to id 0.
				if (id < 0)
				{
					id = 0;
				}
				outE[i] = id;
			}
			return outE;
		}
		
		public int GetUseStamina()
		{
			return apdat_.player_.GetSubSailingStamina((int)stamina_);
		}
		
		public override void  Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, destroy_);
		}
		
		public override void  Load(InputStream var_is)
		{
			destroy_ = StreamUtil.ReadByte(var_is);
		}
	}
}
