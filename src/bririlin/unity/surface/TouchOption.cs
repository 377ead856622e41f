namespace bririlin.unity.surface
{
	/// <summary>
	/// Options of a touch area: margins that widen it, extra touch values given with its own,
	/// dragging and flags.
	/// </summary>
	public class TouchOption
	{
		/// <summary>Flag: the area is dragged rather than tapped.</summary>
		internal const int FLAG_DRAG = 1;

		internal int flags_;
		internal int marginLeft_;
		internal int marginRight_;
		internal int marginTop_;
		internal int marginBottom_;
		internal int[] extendValues_ = new int[0];
		/// <summary>Drag steps in game pixels that make one left/right and one up/down key press; 0 for none.</summary>
		internal int dragX_;
		internal int dragY_;

		public static TouchOption Create()
		{
			return new TouchOption();
		}

		public static TouchOption Create(int flags)
		{
			return new TouchOption().Flag(flags);
		}

		/// <summary>A drag area: moving stepX (stepY) game pixels presses left/right (up/down) once.</summary>
		public static TouchOption Drag(int stepX, int stepY)
		{
			TouchOption o = Create(FLAG_DRAG);
			o.dragX_ = stepX;
			o.dragY_ = stepY;
			return o;
		}

		public TouchOption Flag(int flags)
		{
			flags_ |= flags;
			return this;
		}

		public TouchOption Margin(int left, int right, int top, int bottom)
		{
			marginLeft_ = left;
			marginRight_ = right;
			marginTop_ = top;
			marginBottom_ = bottom;
			return this;
		}

		/// <summary>Touch values given along with the area's own when it is tapped.</summary>
		public TouchOption ExtendValues(params int[] values)
		{
			extendValues_ = values;
			return this;
		}

		internal bool IsDrag()
		{
			return (flags_ & FLAG_DRAG) != 0;
		}
	}
}
