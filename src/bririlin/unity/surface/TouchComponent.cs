namespace bririlin.unity.surface
{
	/// <summary>
	/// A touch area of a surface in game pixels: its type, the value it gives (a key number
	/// below 0x10000, else a touch value: group in the high 16 bits, index in the low) and options.
	/// Its key joins type and value: type in the high 32 bits.
	/// </summary>
	public class TouchComponent
	{
		internal int type_;
		internal float x_;
		internal float y_;
		internal float w_;
		internal float h_;
		internal int value_;
		internal TouchOption option_;

		internal TouchComponent(int type, float x, float y, float w, float h, int value, TouchOption option)
		{
			type_ = type;
			value_ = value;
			option_ = option ?? TouchOption.Create();
			x_ = x - option_.marginLeft_;
			y_ = y - option_.marginTop_;
			w_ = w + option_.marginLeft_ + option_.marginRight_;
			h_ = h + option_.marginTop_ + option_.marginBottom_;
		}

		public long GetKey()
		{
			return ((long)type_ << 32) | (uint)value_;
		}

		/// <summary>The type part of a key.</summary>
		public static int GetId(long key)
		{
			return (int)(key >> 32);
		}

		internal bool Contains(float x, float y)
		{
			return x_ <= x && x < x_ + w_ && y_ <= y && y < y_ + h_;
		}
	}
}
