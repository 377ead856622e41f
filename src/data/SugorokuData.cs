using ext.util;

namespace data
{
	/// <summary>
	/// A sugoroku (dice board) level of sugorokuList_: its background, length, squares and goal prizes.
	/// </summary>
	public class SugorokuData : BaseData
	{
		/** Background art: imgNN.inf of record 24 */
		public int backImg_;

		/** Index of the goal square (squares 0..guridMax_) */
		public int guridMax_;

		/** {min, max} points a bonus box gives */
		public int[] bririlinPoint_;

		/** Squares: rows {label, type, index, num}; type 0 draw item, 1/2 star, 3 equip, 4 item, 6 sugoroku item, 7 egg */
		public int[][] normal_;

		/** Goal prizes, rows as normal_ */
		public int[][] goal_;

		/// <summary>Row: id I, backImg I, guridMax I, bririlinPoint IA, normal DA, goal DA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			backImg_ = sa.GetInt();
			guridMax_ = sa.GetInt();
			bririlinPoint_ = sa.GetIntArray();
			normal_ = sa.GetDoubleArray();
			goal_ = sa.GetDoubleArray();
		}

		/** A copy of a square chosen at random */
		public int[] ChoiceNormal()
		{
			return Lib.GetCopyIntArray(normal_[Lib.Random(normal_.Length)]);
		}

		/** A copy of a goal prize chosen at random */
		public int[] ChoiceGoal()
		{
			return Lib.GetCopyIntArray(goal_[Lib.Random(goal_.Length)]);
		}
	}
}
