/*
 * Holds name fragments loaded from table data and builds random first or last names from them for
 * a given gender. CreateFirstName and CreateLastName both go through CreateName. CreateName
 * filters the shared nameList_ by gender and part type, then picks one entry with a counter kept
 * in save data. Outside English it may also join a second fragment under a length cap.
 */
using System;
using java.util;
using bririlin.unity.util;
using main;
using ext.util;

namespace data
{
	/// <summary>   
	/// 名前のクラス
	/// </summary>

	public class NameData: data.BaseData
	{
		public const int TYPE_LAST_FULL = 0;
		
		public const int TYPE_LAST_FRONT = 1;
		
		public const int TYPE_LAST_BACK = 2;
		
		public const int TYPE_FIRST_FULL = 3;
		
		public const int TYPE_FIRST_FRONT = 4;
		
		public const int TYPE_FIRST_BACK = 5;
		
		/// <summary>
		/// Entries with GENDER_FULL match either requested gender in CreateName.
		/// </summary>
		public const int GENDER_MAN = 0;
		
		public const int GENDER_WOMAN = 1;
		
		public const int GENDER_FULL = 2;
	
		public string name_;
		
		public int gender_;
		
		public int type_;
		
		public NameData()
		{
		}
		
		public override void  DataLoad(StringArrayStream sa)
		{
			if (apdat_ == null)
				apdat_ = main.AppData.GetInstance();
			
			id_ = sa.GetInt();
			name_ = sa.GetString();
			gender_ = sa.GetInt();
			type_ = sa.GetInt();
		}
		
		public static string CreateFirstName(int gender)
		{
			return CreateName(gender, true);
		}
		
		public static string CreateLastName(int gender)
		{
			return CreateName(gender, false);
		}
		
		/// <summary>
		/// This static method reads apdat_, so apdat_ must already be set, which DataLoad does.
		/// </summary>
		private static string CreateName(int gender, bool first)
		{
			Vector candindates = new Vector();
			
			Vector candindates2 = new Vector();
			
			string name = "";

            // In English every part type of the wanted kind goes into one pool. Otherwise front
            // and full parts form the main pool, and back parts form a second pool that is used
            // only for joining.
            if (Language.English())
            {
                for (int i = 0; i < apdat_.nameList_.Length; i++)
                {
                    NameData nd = apdat_.nameList_[i];
                    if (nd.gender_ != GENDER_FULL && nd.gender_ != gender)
                        continue;
                    if (first)
                    {
                        if ((nd.type_ == TYPE_FIRST_FRONT || (nd.type_ == TYPE_FIRST_BACK) || (nd.type_ == TYPE_FIRST_FULL)))
                        {
                            candindates.AddElement(nd);
                        }
                    }
                    else
                    {
                        if ((nd.type_ == TYPE_LAST_FRONT || nd.type_ == TYPE_LAST_BACK || nd.type_ == TYPE_LAST_FULL))
                        {
                            candindates.AddElement(nd);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < apdat_.nameList_.Length; i++)
                {
                    NameData nd = apdat_.nameList_[i];
                    if (nd.gender_ != GENDER_FULL && nd.gender_ != gender)
                        continue;
                    if (first)
                    {
                        if (nd.type_ == TYPE_FIRST_FRONT || nd.type_ == TYPE_FIRST_FULL)
                        {
                            candindates.AddElement(nd);
                        }
                        if (nd.type_ == TYPE_FIRST_BACK)
                        {
                            candindates2.AddElement(nd);
                        }
                    }
                    else
                    {
                        if (nd.type_ == TYPE_LAST_FRONT || nd.type_ == TYPE_LAST_FULL)
                        {
                            candindates.AddElement(nd);
                        }
                        if (nd.type_ == TYPE_LAST_BACK)
                        {
                            candindates2.AddElement(nd);
                        }
                    }
                }
            }
			
			// 返して良い入れ物の集合が出来上がり
			// 候補の集合から、ランダムに名前を決める
            int ch = first ? 12 : 13;
            if (apdat_.save_.ints[ch] == -1)
                apdat_.save_.ints[ch] = Lib.Random(1000);
            // The counter picks by modulo, so successive calls step through the pool. For example,
            // counter 1005 with 7 candidates selects element 4, and the next call selects element
            // 5. The + 1 step wraps to 0 at int.MaxValue instead of overflowing.
            NameData nm = (NameData)candindates.ElementAt(apdat_.save_.ints[ch] % candindates.Size());
            apdat_.save_.ints[ch] = (apdat_.save_.ints[ch] + 1) % int.MaxValue;

            if (Language.English())
            {
                return nm.name_;
            }

			// A full-type entry is already a whole name and is returned without joining.
			if (nm.type_ == TYPE_FIRST_FULL || nm.type_ == TYPE_LAST_FULL)
            {
				return nm.name_;
			}

			name = nm.name_;
			
			// Starting at a random offset, the first back part whose length added to the front
			// part stays within limit is appended. For example, with a front part of length 2,
			// limit 4, and back parts of lengths 3 then 2, the total 5 is skipped and 4 is taken.
			// If no back part fits, the front part is returned alone.
			int offset = Lib.Random(candindates2.Size());
			
			int limit = first ? 4 : 3;
			
			for (int i = 0; i < candindates2.Size(); i++)
			{
				NameData nm2 = (NameData)candindates2.ElementAt((offset + i) % candindates2.Size());
				if (java.lang.StringEx.Length(name) + java.lang.StringEx.Length(nm2.name_) <= limit)
				{
					name += nm2.name_;
					break;
				}
			}
			
			return name;
		}
	}
}
