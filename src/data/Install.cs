using ext.util;

namespace data
{
	/// <summary>
	/// An entry of installList_ (save slot 21); no caller reads more than its id.
	/// </summary>
	public class Install : BaseData
	{
		/// <summary>Row: id I.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
		}
	}
}
