using java.io;
using ext.util;
using bririlin.unity.util;

namespace data
{
	/// <summary>
	/// A hidden part of a city's wharf (wharfHideList_), opened by an event; open_ 0 = open.
	/// </summary>
	public class WharfHide : BaseData
	{
		/** cityList_ index of the wharf it belongs to */
		public int cityIndex_;

		public sbyte open_ = 1;

		/// <summary>Row: id I, cityIndex I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			cityIndex_ = sa.GetInt();
		}

		public override void NewGame()
		{
			open_ = 1;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, open_);
		}

		public override void Load(InputStream var_is)
		{
			open_ = StreamUtil.ReadByte(var_is);
		}
	}
}
