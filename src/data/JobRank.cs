using ext.util;
namespace data
{
	/// <summary>
	/// A crew candidate of jobRankList_ offered at the bar for a rank: the character model and job it is made from.
	/// </summary>
	public class JobRank : BaseData
	{
		public int rank_;

		/** Index into charList_ */
		public int charID_;

		/** Job of the new crew member (-1 = the model's) */
		public int jobID_;

		public int jobRankGroup_;

		/** {min, max} number of jobs mastered */
		public int[] jobMasterNum_;

		/// <summary>Row: id I, rank I, charID I, jobID I, jobRankGroup I, jobMasterNum IA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			rank_ = sa.GetInt();
			charID_ = sa.GetInt();
			jobID_ = sa.GetInt();
			jobRankGroup_ = sa.GetInt();
			jobMasterNum_ = sa.GetIntArray();
			if (jobMasterNum_ == null)
			{
				jobMasterNum_ = new int[] { 0, 0 };
			}
		}

		/** The model of a new crew member of this rank */
		public CharModel Create()
		{
			CharModel c = apdat_.charList_[charID_].CreateChar();
			if (0 <= jobID_)
			{
				c.jobID_ = jobID_;
			}
			return c;
		}
	}
}
