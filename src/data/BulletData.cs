using ext.util;
namespace data
{
	/// <summary>
	/// A shell of bulletData_: how it flies (type 0 flies and falls) and its seb in resBullet_.
	/// </summary>
	public class BulletData : BaseData
	{
		public int type_;

		public int seb_;

		/// <summary>Row: id I, type I, seb I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			type_ = sa.GetInt();
			seb_ = sa.GetInt();
		}
	}
}
