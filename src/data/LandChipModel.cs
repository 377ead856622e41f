using ext.util;

namespace data
{
	/// <summary>
	/// A chip model of the land maps (landChipModel_): its seb in resLandMap_, and whether it is sea or a port.
	/// </summary>
	public class LandChipModel : BaseData
	{
		public int seb_;

		/** 1 = sea */
		public sbyte sea_;

		/** 0 = port */
		public sbyte port_ = 1;

		/// <summary>Row: id I, seb I, sea B, port B.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			seb_ = sa.GetInt();
			sea_ = sa.GetByte();
			port_ = sa.GetByte();
		}
	}
}
