/*
 * Keeps one shared set of fighter orders for two formations: a flat quest order and a two-row
 * pirate order whose row 1 holds cannon crew. Init reads the force from GetForce, splits it and
 * sorts it by range with SortRange, and stores each fighter's sortID_. Saved orders are kept while
 * they still fit the force. Pack and UnPack carry auto_ and both orders.
 */
using ext.util;
using bririlin.unity.util;
using java.io;
using java.util;
using main;
namespace game
{
	public class ForceEditData
	{
		private static AppData apdat_;
		/// <summary>
		/// Each entry is a sortID_, an index into the list GetForce returns.
		/// </summary>
		public int[] questForce_;
		/// <summary>
		/// Row 0 holds the other fighters and row 1 holds at most three cannon crew, both stored as
		/// GetForce indices.
		/// </summary>
		public int[][] pirateForce_;
		public sbyte auto_ = 0;
		private static ForceEditData instance_;
		private ForceEditData()
		{
			ForceEditData.apdat_ = AppData.GetInstance();
		}
		public static ForceEditData GetInstance()
		{
			if (ForceEditData.instance_ == null)
			{
				ForceEditData.instance_ = new ForceEditData();
				ForceEditData.instance_.Init();
			}
			return ForceEditData.instance_;
		}
		/// <summary>
		/// Nulls only the chosen order, so the Init that follows rebuilds it from scratch.
		/// </summary>
		public void Clear(bool quest)
		{
			if (quest)
			{
				this.questForce_ = null;
			}
			else
			{
				this.pirateForce_ = null;
			}
			this.Init();
		}
		public void Init()
		{
			// With no player there is no force to read, so saved orders stay as they are.
			if (ForceEditData.apdat_.player_ == null)
			{
				return;
			}
			Vector<SearchFighter> vector = new Vector<SearchFighter>();
			Vector<SearchFighter>[] array = new Vector<SearchFighter>[]
			{
				new Vector<SearchFighter>(),
				new Vector<SearchFighter>()
			};
			// num stays -1 unless the current ship's cannon ID passes Lib.CheckLength on the
			// cannon list and that cannon's effect_ is nonzero; at -1 every fighter goes to row 0.
			int num = -1;
			if (ForceEditData.apdat_.player_.currentShip_ != null && Lib.CheckLength(ForceEditData.apdat_.cannonList_, (int)ForceEditData.apdat_.player_.currentShip_.GetShip().cannonID_) && (int)ForceEditData.apdat_.cannonList_[(int)ForceEditData.apdat_.player_.currentShip_.GetShip().cannonID_].effect_ != 0)
			{
				num = (int)ForceEditData.apdat_.player_.currentShip_.GetShip().cannonID_;
			}
			Vector<SearchFighter> force = this.GetForce();
			for (int i = 0; i < force.Size(); i++)
			{
				SearchFighter searchFighter = force.ElementAt(i);
				bool flag = false;
				// Cannon characters fill row 1 only while it has fewer than three, so a fourth
				// goes to row 0.
				if (searchFighter.crew_ is Character && ((Character)searchFighter.crew_).IsCannon() && num != -1 && array[1].Size() < 3)
				{
					flag = true;
				}
				vector.Add(searchFighter);
				if (flag)
				{
					array[1].Add(searchFighter);
				}
				else
				{
					array[0].Add(searchFighter);
				}
			}
			// A quest order of the right length is kept unchanged even if the force's members
			// changed.
			if (this.questForce_ == null || this.questForce_.Length != vector.Size())
			{
				this.questForce_ = new int[vector.Size()];
				ForceEditData.SortRange(vector);
				for (int j = 0; j < this.questForce_.Length; j++)
				{
					this.questForce_[j] = vector.ElementAt(j).sortID_;
				}
			}
			bool flag2 = true;
			// Each saved cannon-row index must pass Lib.CheckLength on the force and point to a
			// cannon Character, or the pirate order is rebuilt.
			if (this.pirateForce_ != null && this.pirateForce_[1].Length == array[1].Size())
			{
				for (int k = 0; k < this.pirateForce_[1].Length; k++)
				{
					int num2 = this.pirateForce_[1][k];
					if (Lib.CheckLength(force, num2))
					{
						SearchFighter searchFighter2 = force.ElementAt(num2);
						if (searchFighter2.crew_ is Character && ((Character)searchFighter2.crew_).IsCannon())
						{
							continue;
						}
					}
					flag2 = false;
					break;
				}
			}
			if (!flag2 || this.pirateForce_ == null || this.pirateForce_[0].Length != array[0].Size() || this.pirateForce_[1].Length != array[1].Size())
			{
				this.pirateForce_ = new int[2][];
				this.pirateForce_[0] = new int[array[0].Size()];
				this.pirateForce_[1] = new int[array[1].Size()];
				// Only row 0 is sorted by range; row 1 keeps the force order.
				ForceEditData.SortRange(array[0]);
				for (int l = 0; l < this.pirateForce_.Length; l++)
				{
					for (int m = 0; m < this.pirateForce_[l].Length; m++)
					{
						this.pirateForce_[l][m] = array[l].ElementAt(m).sortID_;
					}
				}
			}
		}
		/// <summary>
		/// In-place ascending sort by GetSortkRange: for each i, the inner loop walks back from the
		/// end and swaps any smaller item into i. Ranges 3,1,2 become 2,1,3 and then 1,2,3 in the
		/// first pass.
		/// </summary>
		public static void SortRange(Vector<SearchFighter> vec)
		{
			for (int i = 0; i < vec.Size() - 1; i++)
			{
				for (int j = vec.Size() - 1; j > i; j--)
				{
					SearchFighter searchFighter = vec.ElementAt(i);
					SearchFighter searchFighter2 = vec.ElementAt(j);
					if (searchFighter.GetSortkRange() > searchFighter2.GetSortkRange())
					{
						vec.SetElementAt(searchFighter2, i);
						vec.SetElementAt(searchFighter, j);
					}
				}
			}
		}
		public Vector<SearchFighter> GetForce()
		{
			Vector force = ForceEditData.apdat_.player_.GetSearceForce(false);
			bool flag = false;
			Vector<SearchFighter> vector = new Vector<SearchFighter>();
			for (int i = 0; i < force.Size(); i++)
			{
				Human human = (Human)force.ElementAt(i);
				if (human.crew_ is Character && ((Character)human.crew_).IsMonsterMaster())
				{
					flag = true;
				}
				vector.Add(new SearchFighter(human, null));
			}
			// If any member is a monster master, monsters in humans_[0] whose isExtForce_ is not 1
			// are added.
			if (flag)
			{
				for (int j = 0; j < ForceEditData.apdat_.humans_[0].Size(); j++)
				{
					Human difirend = (Human)ForceEditData.apdat_.humans_[0].ElementAt(j);
					if (!(difirend.crew_ is Monster))
					{
						continue;
					}
					if ((int)difirend.isExtForce_ == 1)
					{
						continue;
					}
					vector.Add(new SearchFighter(difirend, null));
				}
			}
			// sortID_ is the fighter's final position in this list, which is the value the saved
			// orders store.
			for (int k = 0; k < vector.Size(); k++)
			{
				vector.ElementAt(k).sortID_ = k;
			}
			return vector;
		}
		public byte[] Pack()
		{
			ByteArrayOutputStream byteArrayOutputStream = new ByteArrayOutputStream();
			// UnPack reads the fields back in this same order.
			StreamUtil.WriteByte(byteArrayOutputStream, this.auto_);
			Lib.WriteIntArray(byteArrayOutputStream, this.questForce_);
			Lib.WriteIntDoubleArray(byteArrayOutputStream, this.pirateForce_);
			return byteArrayOutputStream.ToByteArray();
		}
		public void UnPack(byte[] dat)
		{
			// Null or empty data leaves the current fields untouched.
			if (dat == null || dat.Length <= 0)
			{
				return;
			}
			ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(dat);
			this.auto_ = StreamUtil.ReadByte(byteArrayInputStream);
			this.questForce_ = Lib.ReadIntArray(byteArrayInputStream);
			this.pirateForce_ = Lib.ReadIntDoubleArray(byteArrayInputStream);
		}
	}
}
