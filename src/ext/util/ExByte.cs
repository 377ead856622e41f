namespace ext.util
{
	/// <summary>An sbyte kept XOR-masked in memory; Get gives the plain value.</summary>
	public class ExByte
	{
		private int mask_;
		private int value_;

		public ExByte() : this(0)
		{
		}

		public ExByte(sbyte value)
		{
			Set(value);
		}

		public sbyte Get()
		{
			return (sbyte)(value_ ^ mask_);
		}

		public void Set(sbyte value)
		{
			mask_ = bririlin.unity.secure.XConfig.NextInt();
			value_ = value ^ mask_;
		}
	}
}
