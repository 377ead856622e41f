using bririlin.unity.ui;

namespace game.map
{
	/// <summary>
	/// One cell of an isometric map, at column ax and row ay of its map's chip array.
	/// </summary>
	public abstract class ChipBase
	{
		public static main.AppData apdat_;

		/// <summary>Kind of map the chip belongs to, as given by the subclass.</summary>
		public int chipType_;
		private int ax_;
		private int ay_;

		/// <summary>Shared buffer that GetBBox fills: x, y, width, height.</summary>
		public int[] bboxTmp_ = new int[4];

		/// <summary>
		/// Cost of a step to each neighbour of AppData.DIRECT1, for the two move types (0 plain
		/// step, 1 step weighted by the neighbour's cost). A negative cost blocks the step.
		/// </summary>
		public short[][] neighborRouteCost_;

		protected ChipBase(int type, int ax, int ay)
		{
			if (apdat_ == null)
			{
				apdat_ = main.AppData.GetInstance();
			}
			chipType_ = type;
			ax_ = ax;
			ay_ = ay;
			neighborRouteCost_ = new short[2][];
			neighborRouteCost_[0] = new short[main.AppData.DIRECT1.Length];
			neighborRouteCost_[1] = new short[main.AppData.DIRECT1.Length];
		}

		public int GetAX()
		{
			return ax_;
		}

		public int GetAY()
		{
			return ay_;
		}

		public abstract int GetDrawX();

		public abstract int GetDrawY();

		/// <summary>Draw y of the top of the chip, lifted by its height.</summary>
		public virtual int GetDrawHeightY()
		{
			return GetDrawY() - GetHeight();
		}

		public abstract bool IsNullModel();

		public abstract int GetHeight();

		public abstract int[] GetBBox();

		public virtual bool IsShow()
		{
			return true;
		}

		/// <summary>Fills neighborRouteCost_ from the neighbours on map; blocked by default.</summary>
		public virtual void UpdateNeighborRouteCost(MapBase map)
		{
			for (int i = 0; i < neighborRouteCost_[0].Length; i++)
			{
				neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -2;
			}
		}

		public virtual void Draw(Graphics g, int ofx, int ofy)
		{
		}
	}
}
