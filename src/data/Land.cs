using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A country of landList_: its land map, the cities, search areas and pirates on it, and its king.
	/// </summary>
	public class Land : BaseData
	{
		/** Seb of the kings in resGame_: frame king*2 waiting, king*2+1 angry */
		public const int SEB_KING = 5;

		public string name_;

		public string[] explain_;

		/** Entry of list.inf in record 19 */
		public int mapID_;

		/** World power needed to sail there */
		public ExInt needPow_ = new ExInt();

		public XInt useStamina_ = new XInt(0, "LanduseStamina_");

		public int king_;

		/** cityList_ ids, by the city index of the land map */
		public XInt[] citys_;

		/** landAreaList_ ids, by the search index of the land map */
		public XInt[] area_;

		/** shipList_ ids, by the pirate index of the land map */
		public XInt[] pirate_;

		public sbyte new_;

		/// <summary>
		/// Row: id I, name S, explain S (lines split at <br>), mapID I, needPow I, useStamina I, king I, citys IA, area IA, pirate IA.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			explain_ = StringUtil.Split(sa.GetString(), "<br>");
			mapID_ = sa.GetInt();
			needPow_.Set(sa.GetInt());
			useStamina_ = sa.GetInt();
			king_ = sa.GetInt();
			citys_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "Landcitys_");
			area_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "Landarea_");
			pirate_ = XInt.ToArray(OrEmpty(sa.GetIntArray()), "Landpirate_");
		}

		/** Reads its map; null if it can't be read */
		public game.map.LandMap GetLandMap()
		{
			return game.map.LandMap.Create(mapID_);
		}

		public void DrawKingWait(Graphics g, int x, int y, bool left)
		{
			DrawKing(g, x, y, true, left, king_);
		}

		/** Draws king number king at (x, y), waiting or angry, facing left or right */
		public static void DrawKing(Graphics g, int x, int y, bool wait, bool left, int king)
		{
			main.AppData ap = main.AppData.GetInstance();
			if (left)
			{
				g.SetFlipMode(1);
			}
			ap.resGame_.DrawSeb(g, x, y, SEB_KING, king * 2 + (wait ? 0 : 1));
			if (left)
			{
				g.SetFlipMode(0);
			}
		}

		public override void NewGame()
		{
			new_ = 0;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, new_);
		}

		public override void Load(InputStream var_is)
		{
			new_ = StreamUtil.ReadByte(var_is);
		}
	}
}
