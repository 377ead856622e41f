namespace ext.util
{
	/// <summary>A long kept XOR-masked in memory; Get gives the plain value.</summary>
	public class ExLong
	{
		private long mask_;
		private long value_;

		public ExLong() : this(0L)
		{
		}

		public ExLong(long value)
		{
			Set(value);
		}

		public long Get()
		{
			return value_ ^ mask_;
		}

		public void Set(long value)
		{
			mask_ = bririlin.unity.secure.XConfig.NextLong();
			value_ = value ^ mask_;
		}

		public void Add(long value)
		{
			Set(Get() + value);
		}
	}
}
