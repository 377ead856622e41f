/*
 * Holds one city: static data from DataLoad, plus saved progress such as development level,
 * arrival state, prize experience and the merchant timer. The development level lv_ selects a
 * WharfInfo, whose area_ indexes apdat_.wharfAreaList_. Shop, power and quest counts come from
 * those areas, checking the block type_ of each one: 1 for shops and power, 2 for quests, 0 for
 * empty plots. AddPrizeExp fills one of four prize gauges and calls GetPrize when a gauge passes
 * prizeMax_. The drawing methods render the map icon and an info panel from this state.
 */
using System;
using ext.util;
using	bririlin;
using	bririlin.unity;
using	bririlin.unity.ui;
using	bririlin.unity.secure;
using	bririlin.unity.util;
using	ext;
using form;
using java.lang;
using java.util;
using java.io;
namespace data
{
	public class City : BaseData
	{
		/// <summary>
		/// One entry per development level. The area_ values are indices into
		/// apdat_.wharfAreaList_, and hide_ holds ids that CheckHideArea searches.
		/// </summary>
		public class WharfInfo
		{
			public int		mapIndex_;
			public int[]	area_;
			public int[]	hide_;
		}
		
		public const int		MERCHANT_TIME		= 3600;

		public XInt				arriveEvent_		= new XInt(0, "CityArriveEvent");	// 到着イベント
		private String			name_;								// 名前
		public sbyte			snowLand_;							// 雪舞う陸
		public int				iconU_;											// アイコン表示位置
		public int				iconV_;											// アイコン表示位置
		public XInt[][][]			prizeList_;								// 報酬
		public XInt				prizeMax_			= new XInt(0, "CityprizeMax_");		// 仕事任務ゲージ最大
		public String			explain_;								// 説明
		public WharfInfo[]		wharfInfo_;

		/// セーブ部分
		public sbyte			new_;								// 更新
		public int				landIndex_			= -1;			// 上陸した島
		public XInt				lv_					= new XInt(0, "CityLv");			// 発展
		/// <summary>
		/// Nonzero makes GetName and DrawCityInfo treat the city as not yet opened up. NewGame sets
		/// it to 1 for every city except the base, id 0.
		/// </summary>
		public sbyte			isArraive_			= 1;			// 到着済み
		public ExInt[]			prizeExp_			= new ExInt[]{new ExInt(), new ExInt(), new ExInt(), new ExInt()};	// 報酬を得るための経験値
		public ExInt			merchantTime_		= new ExInt();	// 商人到着時間

		/// <summary>
		/// Vertical bob offsets for the icon, stepped once every 4 frames, so one full cycle takes
		/// 32 frames.
		/// </summary>
		private int[] moveTable_ = new int[]{-1,-1, 0, 0, 1, 1, 0, 0};
		private int[] prizeColorType = new int[]{6, 1, 2, 5};	// カラーパターン

		public City()
		{
		}
		
		public Land GetLand()
		{
			// landIndex_ starts at -1, so until it is set to a valid index this returns null.
			if( Lib.CheckLength(apdat_.landList_, landIndex_) )
			{
				return apdat_.landList_[landIndex_];
			}
			
			return null;
		}
		
		// 今上陸している土地まで行くのに必要なスタミナ
		public int GetUseStamina()
		{
			Land land = GetLand();
			// Without a land the base stamina is 0, and the player's GetSubSailingStamina still
			// gets to adjust it.
			int	sum = land==null ? 0 : land.useStamina_.Value;
			return apdat_.player_.GetSubSailingStamina(sum);
		}

		public override void DataLoad(StringArrayStream sa)
		{
			id_					= sa.GetInt();							
			name_				= sa.GetString();						
			snowLand_			= sa.GetByte();						
			iconU_				= sa.GetInt();							
			iconV_				= sa.GetInt();							
			arriveEvent_		= sa.GetInt();		
			prizeMax_			= sa.GetInt();					
			// Four prize slots. Each row of a slot is read later by GetPrize as a chance in
			// percent followed by an item index.
			prizeList_			= XInt.ToArray(new int[4][][],"CityPrizeList");
			for( int i=0; i<prizeList_.Length; i++ )
			{
				prizeList_[i] = XInt.ToArray(sa.GetDoubleArray(),"CityPrizeList");
			}
			explain_ = sa.GetString();				
			int[] areaList = sa.GetIntArray();
			int[][] areaTable = sa.GetDoubleArray();
			int[][] hideTable = sa.GetDoubleArray();
			// The area, area-table and hide-table rows are parallel by index, so both tables need
			// at least as many rows as areaList has entries.
			wharfInfo_ = new WharfInfo[areaList.Length];
			for( int i=0; i<wharfInfo_.Length; i++ )
			{
				wharfInfo_[i] = new WharfInfo();
				wharfInfo_[i].mapIndex_ = areaList[i];
				wharfInfo_[i].area_		= areaTable[i];
				wharfInfo_[i].hide_		= hideTable[i];
			}
		}

		public override void NewGame()
		{
			new_			= 0;
			isArraive_		= 1;							// 到着済み
			if( id_ == 0 )	isArraive_ = 0;					// 自分の基地
			for( int i=0; i<prizeExp_.Length; i++ )
			{
				prizeExp_[i].Set(0);
			}
			merchantTime_.Set(MERCHANT_TIME);
		}

		public bool IsBase()
		{
			return id_ == 0;
		}
		
		public String GetName()
		{
			// The label is chosen before the base city's name_ is refreshed from the player's save
			// name.
			String ret = isArraive_ != 0 && id_ != 0 ? Language.TranslateText("未開拓地", true) : name_;
			if( id_ == 0 )
			{
				name_ = MyFormBase.LT("<0>の拠点", apdat_.player_.saveName_);
			}
			return ret;
		}
		
		public int GetLv()
		{
			return lv_;
		}
		
		public bool LvUp()
		{
			lv_++;
			// Level is clamped to the last WharfInfo. Example: with 3 entries, level 2 goes to 3,
			// is set back to 2 and returns false.
			if( wharfInfo_.Length-1 < lv_ )
			{
				lv_ = wharfInfo_.Length-1;
				return false;
			}
			return true;
		}
		
		public WharfInfo GetWharfInfo()
		{
			return GetWharfInfo((int)lv_);
		}
		
		public WharfInfo GetWharfInfo(int lv)
		{
			return wharfInfo_[lv];
		}
		
		public Vector GetShopBuilding()
		{
			return GetShopBuilding(false);
		}
		
		public Vector GetShopBuilding(bool empty)
		{
			Vector ret = new Vector();
			int[] area = GetWharfInfo().area_;
			// First pass adds built shops (type 1). The second adds empty plots (type 0) only when
			// empty is true, so shops always come first in the list.
			for( int j=0; j<2; j++ )
			{
				for( int i=0; i<area.Length; i++ )
				{
					WharfArea wharf = apdat_.wharfAreaList_[area[i]];
					int			type = wharf.GetBlock().type_;
					if( j==0 && type==1 )
					{
						ret.AddElement(wharf);
					}
					if( j==1 )
					{
						if( empty && type==0 )
						{
							ret.AddElement(wharf);
						}
					}
				}
			}
			return ret;
		}
		
		public int GetShopBuildNum()
		{
			int[] area = GetWharfInfo().area_;
			int num = 0;
			for( int i=0; i<area.Length; i++ )
			{
				WharfArea wharf = apdat_.wharfAreaList_[area[i]];
				if( wharf.GetBlock().type_ == 1 )
				{
					num++;
				}
			}
			return num;
		}
		
		public void DrawQuestNum(Graphics g, int x, int y)
		{
			int[] area = GetWharfInfo().area_;
			int clearNum = 0;
			int courseNum = 0;
			for( int i=0; i<area.Length; i++ )
			{
				WharfArea wharf = apdat_.wharfAreaList_[area[i]];
				if( wharf.GetBlock().type_ != 2 )	continue;

				clearNum += wharf.GetClearCourseNum();
				courseNum += wharf.GetCourseMax();
			}
			apdat_.DrawNumImage(g, 30, clearNum, x+46, y-1, 0, 4);
			apdat_.resCom_.DrawSeb(g, x+49, y-1, 30, 16);
			apdat_.DrawNumImage(g, 30, courseNum, x+73, y-1, 0, 4);
		}
		
		public int GetPower()
		{
			int ret = 0;
			int[] area = GetWharfInfo().area_;
			for( int i=0; i<area.Length; i++ )
			{
				WharfArea wharf = apdat_.wharfAreaList_[area[i]];
				if( wharf.GetBlock().type_ == 1 )
				{
					ret += wharf.GetPower();
				}
			}
			return ret;
		}

		public void DrawIcon(Graphics g, int x, int y, int frame)
		{
			// Background alternates between two frames every 20 frames. The city picture is cut
			// from the sprite sheet by iconU_ and iconV_ times the sprite size.
			apdat_.resLandMap_.DrawSeb(g, x, y, 13, frame/20 % 2, 0);		// 街の背景
			apdat_.resLandMap_.DrawSeb(g, x, y, 13, 0, 1);
			int[] sb = apdat_.resLandMap_.seb[13].GetSprite(0, 2);
			g.DrawImage(apdat_.resLandMap_.img[sb[1]], x + sb[6], y + sb[7] + moveTable_[(frame /4) % moveTable_.Length]-10, iconU_*sb[4], iconV_*sb[5], sb[4], sb[5]);
			if( isArraive_ == 1 )
			{
				apdat_.resCom_.DrawSeb(g, x, y - 8-24 + moveTable_[(frame /4) % moveTable_.Length], 13);
			}
		}

		public void DrawCityInfo(Graphics g, int ofx, int ofy, int width, bool var_base)
		{
			DrawCityInfo(g, ofx, ofy, width, var_base, true);
		}
		
		public void DrawCityInfo(Graphics g, int ofx, int ofy, int width, bool var_base, bool drawPrize)
		{
			// With prizes shown, the text is lifted 8 pixels to make room for the gauge row.
			int yy = drawPrize ? -8 : 0;
			int xx = -30;
			if( IsBase() && var_base != false )
			{
				g.DrawString(Language.TranslateText("冒険の拠点", true), width / 2, 118 + ofy + yy, 2);
				g.DrawString(Language.TranslateText("王様が住んでいます", true), width / 2, 134 + ofy + yy, 2);
				if( drawPrize )
				{
					DrawCityPrize(g, 46 + ofx + xx, 153 + ofy + yy - 4);
				}
			}
			else if( isArraive_ == 0 )
			{
				g.DrawString(Language.TranslateText("ｸｴｽﾄ制覇", true), 46 + ofx, 117 + ofy + yy);
				g.DrawString(Language.TranslateText("建築数/軒", true), 46 + ofx, 135 + ofy + yy);
				DrawQuestNum(g, 111 + ofx, 118 + ofy + yy);
				apdat_.DrawNumImage(g, 30, GetShopBuildNum(), 184 + ofx, 136 + ofy + yy, 0, 4);
				if( drawPrize )
				{
					DrawCityPrize(g, 46 + ofx + xx, 153 + ofy + yy - 4);
				}
			}
			else
			{
				g.DrawString(Language.TranslateText("何があるかわからない場所", true), width / 2, 118 + ofy, 2);
				g.DrawString(Language.TranslateText("準備をして出かけましょう", true), width / 2, 134 + ofy, 2);
			}
		}
		
		private void DrawCityPrize(Graphics g, int x, int y)
		{
			apdat_.resGame_.DrawSeb(g, x, y, 93);
			x += 45;
			for( int i=0; i<prizeList_.Length; i++ )
			{
				// An empty slot still advances 39 pixels, so each gauge keeps its fixed column.
				if( prizeList_[i].Length == 0 )
				{
					x += 39;
					continue;
				}
				apdat_.resGame_.DrawSeb(g, x, y, 91, i);
				Lib.DrawMater(g, apdat_.resGame_, 92, x + 21, y + 2, Lib.GetRatio(prizeExp_[i].Get(), prizeMax_), null);
				x += 39;
			}
		}
		
		public void AddPrizeExp(int type, int value)
		{
			// Slots with no prize rows never collect experience.
			if( Lib.CheckLength(prizeExp_, type) && 0 < prizeList_[type].Length )
			{
				prizeExp_[type].Add(value);
				// Overflow must exceed prizeMax_, and any excess is dropped on reset. Example: max
				// 100, gauge 95, add 10 gives 105, so the gauge goes to 0 and one prize is
				// granted.
				if( prizeMax_ < prizeExp_[type].Get() )
				{
					prizeExp_[type].Set(0);
					GetPrize(type);
				}
			}
		}
		
		public void GetPrize(int type)
		{
			if( !Lib.CheckLength(prizeList_, type) )
			{
				return;
			}
			int[][] list = XInt.ToArray(prizeList_[type]);
			if( list.Length <= 0 )
			{
				return;
			}
			int n = 0;
			// Cycles through the rows 1000 times, rolling each row's percent chance. Each success
			// overwrites n, so the result is the last winning row, or row 0 if none won.
			for( int i=0; i<1000; i++ )
			{
				int[] info = list[i % list.Length];
				if( Lib.Random(100) < info[0] )
				{
					n = i % list.Length;
				}
			}
			int num = list[n][1];
			String name = String.Empty;
			// Only an item index inside itemList_ is granted. Otherwise name stays empty and no
			// popup or event starts.
			if( Lib.CheckLength(apdat_.itemList_, num) )
			{
				name = apdat_.itemList_[num].name_;
				apdat_.itemList_[num].Add(1);
			}
			if( 0 < StringEx.Length(name) )
			{
				apdat_.AddPopup(MyFormBase.LT("", name));
				apdat_.StartEvent(173);
			}
		}
		
		public override void Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteInt(os, lv_);
			StreamUtil.WriteByte(os, isArraive_);
			// Gauges are saved as one int array. Load copies only as many as both sides hold, so a
			// length change keeps the overlapping slots.
			int[] temp = new int[prizeExp_.Length];
			for( int i=0; i<prizeExp_.Length; i++ )
			{
				temp[i] = prizeExp_[i].Get();
			}
			Lib.WriteIntArray(os, temp);
			StreamUtil.WriteInt(os, merchantTime_.Get());
		}
		
		public override void Load(InputStream var_is)
		{
			lv_ = new XInt(0, "CityLv");

			new_ = StreamUtil.ReadByte(var_is);
			lv_ = StreamUtil.ReadInt(var_is);
			isArraive_ = StreamUtil.ReadByte(var_is);
			int[] temp = Lib.ReadIntArray(var_is);
			for( int i=0; i<prizeExp_.Length && i<temp.Length; i++ )
			{
				prizeExp_[i].Set(temp[i]);
			}
			merchantTime_.Set(StreamUtil.ReadInt(var_is));
		}

		/// <summary>
		/// Searches the hide lists of every development level, not just the current one.
		/// </summary>
		public bool CheckHideArea(int id)
		{
			for( int i=0; i<wharfInfo_.Length; i++ )
			{
				foreach( int hide in wharfInfo_[i].hide_ )
					if( hide == id )
						return true;
			}
			
			return false;
		}
	}
}
