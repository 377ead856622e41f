using ext.util;

namespace data
{
	/// <summary>
	/// A chip model of the wharf maps (wharfChipModelList_): its sebs in resWharfChip_, size and walkability.
	/// </summary>
	public class WharfChipModel : BaseData
	{
		/** 0 beach, 1 building, 2 animated, 3 fixed frame, 4 beach-timed */
		public int type_;

		public int seb_;

		/** Seb of its sides by height (-1 = none; slopes use heightSeb_ + 7) */
		public int heightSeb_;

		public int sizeW_ = 1;

		public int sizeH_ = 1;

		/** 1 = can't be walked on */
		public sbyte walk_;

		/// <summary>Row: id I, type I, seb I, heightSeb I, sizeW I, sizeH I, walk B.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			type_ = sa.GetInt();
			seb_ = sa.GetInt();
			heightSeb_ = sa.GetInt();
			sizeW_ = sa.GetInt();
			sizeH_ = sa.GetInt();
			walk_ = sa.GetByte();
		}
	}
}
