/*
 * Describes a reward entry: table data gives a condition in script_ and a reward in prize_, and
 * saved flags track its state. Check tests the condition against live game state in apdat_.
 * GetName and GetPrizeName fill localized text templates with the condition and reward values.
 * NewGame sets the flags from firstFind_ and groupID_. Only new_, find_, isGet_ and groupOpen_ go
 * through Save and Load; the other fields come from DataLoad.
 */
using System;
using bririlin.unity.util;
using bririlin.unity.secure;
using java.io;
using ext.util;
using game;
using main;

namespace data
{
	/// <summary>   
	/// 報酬のクラス
	/// </summary>
	
	public class Prize: data.BaseData
	{
		/// <summary>
		/// These are the condition kinds read from script_[0]. script_[1] holds the threshold, and
		/// SCR_MONSTER_DOWN also uses script_[2].
		/// </summary>
		public const int SCR_MONEY = 0;
		
		public const int SCR_ENEMY_DOWN_NUM = 1;
		
		public const int SCR_MONSTER_DOWN = 2;
		
		public const int SCR_MEDAL = 3;
		
		public const int SCR_RANK = 4;
		
		public const int SCR_ARRIVE_ISLAND = 5;
		
		public const int SCR_WORLD_POW = 6;
		
		public const int SCR_COURSE_CLEAR = 7;
		
		public const int SCR_FIND_JOB = 8;
		
		public const int SCR_SHIP_IN_BUILD = 9;
		
		public const int SCR_FRIEND = 10;
		
		public const int SCR_JOB_MASTER = 11;
		
		public const int SCR_LOGIN = 12;
		
		public const int SCR_NET_BATTLE_WIN = 13;
		
		public const int SCR_NET_BATTLE_LOSE = 14;
		
		public const int SCR_BRIRILIN_POINT = 15;
		
		public const int SCR_MONSTER_BOOK = 16;
		
		public const int SCR_PIRATE_SHIP = 17;

		/// <summary>
		/// These are the reward kinds read from prize_[0]. Each value also indexes PRIZE_LIST_J and
		/// the PRIZE_LIST_E switch.
		/// </summary>
		public const int PRIZE_MONEY = 0;

		public const int PRIZE_FOOD = 1;

		public const int PRIZE_EQUIP = 2;

		public const int PRIZE_MEDAL = 3;

		public const int PRIZE_RESOURCES = 4;

		public const int PRIZE_TREASURE = 5;
		
		public int sortID_;
		
		public sbyte take_;
		
		// table
		public string name_;
		
		public XInt[] script_;
		
		public XInt groupID_ = new XInt(0, "PrizeGroupID");
		
		public sbyte firstFind_;
		
		public XInt[] prize_;
		
		// save
		public sbyte find_ = 1;
		
		public sbyte isGet_ = 1;
		
		public sbyte groupOpen_ = 1;
		
		public sbyte new_ = 0;
		
		public sbyte newDelete_ = 1;
		// save -----
		
		public Prize()
		{
		}
		
		/// <summary>
		/// This array is built once at type initialization, so TranslateText and GetPointName run
		/// only then. PRIZE_LIST_E calls them again on every use.
		/// </summary>
		private static readonly string[] PRIZE_LIST_J = new string[]{
			Language.TranslateText("お金｢<0>G｣", true),
			Language.TranslateText("<0>｢<1> <2>個｣", true),
			Language.TranslateText("装備｢<0> <1>個｣", true),
			Player.GetPointName(1) + Language.TranslateText("｢<0>枚｣", true),
			Player.GetPointName(0) + Language.TranslateText("｢<0>個｣", true),
			Language.TranslateText("秘宝｢<0>｣", true)
			};
		
		/// <summary>
		/// Index 3 puts the count before the point name, unlike entry 3 of PRIZE_LIST_J. An index
		/// outside 0 to 5 returns an empty string.
		/// </summary>
		private static string PRIZE_LIST_E(int index)
		{
			string ret = "";
			switch (index)
			{
				case 0:
				ret = Language.TranslateText("お金｢<0>G｣", true);
				break;
				
				case 1:
				ret = Language.TranslateText("<0>｢<1> <2>個｣", true);
				break;
				
				case 2:
				ret = Language.TranslateText("装備｢<0> <1>個｣", true);
				break;
				
				case 3:
				ret = "<0> " + Player.GetPointName(1);
				break;
				
				case 4:
				ret = Player.GetPointName(0) + Language.TranslateText("｢<0>個｣", true);
				break;
				
				case 5:
				ret = Language.TranslateText("秘宝｢<0>｣", true);
				break;
			}
			return ret;
		}
		
		public override void  DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			sortID_ = sa.GetInt();
			take_ = sa.GetByte();
			name_ = sa.GetString();
			script_ = XInt.ToArray(sa.GetIntArray(), "PrizeScript");
			firstFind_ = sa.GetByte();
			prize_ = XInt.ToArray(sa.GetIntArray(), "PrizePrize");
			groupID_ = (XInt)sa.GetInt();
		}
		
		/// <summary>
		/// All flags start at 1. firstFind_ 0 clears find_ and groupOpen_, and groupID_ -1 clears
		/// groupOpen_. Either case lets Check evaluate the prize from the start.
		/// </summary>
		public override void  NewGame()
		{
			new_ = 0;
			find_ = 1;
			isGet_ = 1;
			groupOpen_ = 1;
			if (firstFind_ == 0)
			{
				find_ = 0;
				groupOpen_ = 0;
			}
			if ((int)groupID_ == -1)
			{
				groupOpen_ = 0;
			}
		}
		
		public string GetName()
		{
			string outS = name_;
			string ke = "";
			// Builds the substitution text for the name template from script_. A condition kind
			// not listed here leaves it empty.
			switch ((int)script_[0])
			{
				
				case Prize.SCR_MONEY:
				ke = AppData.CommaSeparate((int)script_[1]);
				break;
				
				case Prize.SCR_ENEMY_DOWN_NUM:
				ke = AppData.CommaSeparate((int)script_[1]);
				break;
				
				case Prize.SCR_MONSTER_DOWN:
				// The enemy name and the count are joined with a tab, giving two parts for the
				// template.
				ke = ke + apdat_.enemyModelList_[(int)script_[1]].name_ + "\t";
				ke += AppData.CommaSeparate((int)script_[2]);
				break;
				
				case Prize.SCR_MEDAL:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_RANK:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_ARRIVE_ISLAND:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_WORLD_POW:
				ke += AppData.CommaSeparate((int)script_[1]);
				break;
				
				case Prize.SCR_COURSE_CLEAR:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_FIND_JOB:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_SHIP_IN_BUILD:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_FRIEND:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_JOB_MASTER:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_LOGIN:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_NET_BATTLE_WIN:
				ke = "" + script_[1];
				break;
				
				case Prize.SCR_NET_BATTLE_LOSE:
				ke = "" + script_[1];
				break;
				case Prize.SCR_BRIRILIN_POINT:
				ke = "" + script_[1];
				break;

				case SCR_MONSTER_BOOK:
				ke = "" + script_[1];
				break;

				case SCR_PIRATE_SHIP:
				ke = "" + script_[1];
				break;
			}
			
			return bririlin.unity.util.StringUtil.Replace(outS, ke);
		}
		
		public string GetPrizeName(bool get)
		{
			// cat both selects how prize_ is formatted and indexes the template list below.
			int cat = (int)prize_[0];
			string ke = "";
			switch (cat)
			{
				
				case Prize.PRIZE_MONEY:
				ke = AppData.CommaSeparate((int)prize_[1]);
				break;
				
				case Prize.PRIZE_FOOD:
				// Food yields three tab-joined parts: type name, item name and count. These match
				// the three placeholders <0>, <1> and <2> of template 1.
				ke = ke + apdat_.itemList_[(int)prize_[1]].GetTypeName() + "\t";
				ke = ke + apdat_.itemList_[(int)prize_[1]].name_ + "\t";
				ke = ke + prize_[2];
				break;
				
				case Prize.PRIZE_EQUIP:
				ke = ke + apdat_.equipList_[(int)prize_[1]].name_ + "\t";
				ke = ke + prize_[2];
				break;
				
				case Prize.PRIZE_MEDAL:
				ke = "" + prize_[1];
				break;

				case Prize.PRIZE_RESOURCES:
				ke = "" + prize_[1];
				break;

				case PRIZE_TREASURE:
				ke = apdat_.treasureList_[(int)prize_[1]].name_;
				break;
			}
			
			// Japanese appends the received or receivable phrase directly. Other languages use
			// PRIZE_LIST_E and separate the phrase with a space.
			if (Language.Japanese())
                return bririlin.unity.util.StringUtil.Replace(PRIZE_LIST_J[cat], ke) + (get ? "をもらった" : "が貰える");
            else
            {
                string ret = bririlin.unity.util.StringUtil.Replace(PRIZE_LIST_E(cat), ke);
                // In English, a medal count above 1 gets a plural s, so prize_ {3, 5} gives the
                // count 5, the point name, and s.
                if (cat == Prize.PRIZE_MEDAL && (int)prize_[1] > 1 && main.AppData.isEN())
                {
                    ret += "s";
                }
                // Simplified and traditional Chinese put the phrase before the reward text; the
                // other languages put it after.
                if (main.AppData.isSC() || main.AppData.isTC())
                {
                    return (get ? Language.TranslateText("をもらった", true) : Language.TranslateText("が貰える", true)) + " " + ret;
                }
                else
                {
                    return ret + " " + (get ? Language.TranslateText("をもらった", true) : Language.TranslateText("が貰える", true));
                }
            }
		}
		
		/// <summary>
		/// True only while the prize is unclaimed (isGet_ not 0) and its find_ or groupOpen_ flag
		/// is 0, and the game state meets the threshold in script_[1].
		/// </summary>
		public bool Check()
		{
			if (isGet_ == 0)
				return false;
			
			if (find_ != 0 && groupOpen_ != 0)
				return false;
			
			switch ((int)script_[0])
			{
				
				case Prize.SCR_MONEY:
				// Each case passes once the current value reaches the threshold in script_[1]. For
				// example, a threshold of 1000 passes when money is 1200.
				return (int)script_[1] <= apdat_.player_.GetMoney();
				
				case Prize.SCR_ENEMY_DOWN_NUM:
				return (int)script_[1] <= apdat_.player_.enemyDownAllNum_;
				
				case Prize.SCR_MONSTER_DOWN:
				return (int)script_[2] <= apdat_.enemyModelList_[(int)script_[1]].GetDownNum();
				
				case Prize.SCR_MEDAL:
				return (int)script_[1] <= apdat_.player_.GetResearchPoint(1);
				
				case Prize.SCR_RANK:
				return (int)script_[1] <= apdat_.player_.GetStaminaRank();
				
				case Prize.SCR_ARRIVE_ISLAND:
				// Counts the cities other than id 0 whose isArraive_ is 0.
				int num = 0;
				for (int i = 0; i < apdat_.cityList_.Length; i++)
				{
					City city = apdat_.cityList_[i];
					if (city.id_ == 0)
						continue;
					if (city.isArraive_ == 0)
					{
						num++;
					}
				}
				return (int)script_[1] <= num;
				
				case Prize.SCR_WORLD_POW:
				return (int)script_[1] <= apdat_.player_.GetWorldPow();
				
				case Prize.SCR_COURSE_CLEAR:
				int num2 = 0;
				for (int i = 0; i < apdat_.courseDataList_.Length; i++)
				{
					if (apdat_.courseDataList_[i].IsClear())
						num2++;
				}
				return (int)script_[1] <= num2;
				
				case Prize.SCR_FIND_JOB:
				int findnum = 0;
				for (int i = 0; i < apdat_.jobList_.Length; i++)
				{
					if (apdat_.jobList_[i].find_ == 0)
						findnum++;
				}
				
				return (int)script_[1] <= findnum;
				
				case Prize.SCR_SHIP_IN_BUILD:
				// Without a current ship this condition fails. Otherwise the build positions of
				// all the ship's inner maps are summed.
				if (apdat_.player_.currentShip_ == null)
					return false;
				game.map.ShipInMap[] inmap = apdat_.player_.currentShip_.GetShip().inMap_;
				
				int buildnum = 0;
				for (int i = 0; i < inmap.Length; i++)
				{
					buildnum += inmap[i].buildAllPos_.Size();
				}
				return (int)script_[1] <= buildnum;
				
				case Prize.SCR_FRIEND:
				return (int)script_[1] <= apdat_.humans_[0].Size();

				case Prize.SCR_JOB_MASTER:
				int masternum = 0;
				// Only crew that are Character objects add their masterJob_ count; other crew are
				// skipped.
				for (int i = 0; i < apdat_.humans_[0].Size(); i++)
				{
					Human h = (Human)apdat_.humans_[0].ElementAt(i);
					if (!(h.crew_ is Character))
						continue;
					Character c = (Character)h.crew_;
					masternum += c.masterJob_.Size();
				}
				return (int)script_[1] <= masternum;
				
				case Prize.SCR_LOGIN:
				return (int)script_[1] <= apdat_.player_.loginDays_.Get();
				
				case Prize.SCR_NET_BATTLE_WIN:
				return (int)script_[1] <= apdat_.player_.netManager_.GetTotalWin();
				
				case Prize.SCR_NET_BATTLE_LOSE:
				return (int)script_[1] <= apdat_.player_.netManager_.GetTotalLose();
				
				case Prize.SCR_BRIRILIN_POINT:
				return (int)script_[1] <= apdat_.player_.GetBririlinPoint();

				case SCR_MONSTER_BOOK:
				int scnem = 0;
				for (int i = 0; i < apdat_.enemyModelList_.Length; i++)
				{
					EnemyModel em = apdat_.enemyModelList_[i];
					if (em.IsFind())
						scnem++;
				}
				return (int)script_[1] <= scnem;

				case SCR_PIRATE_SHIP:
				// Counts ships whose destroy_ is 0; ShipData.NewGame sets destroy_ to 1.
				int nako = 0;
				for (int i = 0; i < apdat_.shipList_.Length; i++)
				{
					ShipData sd = apdat_.shipList_[i];
					if (sd.destroy_ == 0)
						nako++;
				}
				return (int)script_[1] <= nako;
			}
			
			// A condition kind not handled above never passes.
			return false;
		}
		
		public override void  Save(OutputStream os)
		{
			// Load must read the bytes in this same order: new_, find_, isGet_, groupOpen_.
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteByte(os, find_);
			StreamUtil.WriteByte(os, isGet_);
			StreamUtil.WriteByte(os, groupOpen_);
		}
		
		public override void  Load(InputStream  var_is)
		{
			new_ = StreamUtil.ReadByte(var_is);
			find_ = StreamUtil.ReadByte(var_is);
			isGet_ = StreamUtil.ReadByte(var_is);
			groupOpen_ = StreamUtil.ReadByte(var_is);
		}
	}
}
