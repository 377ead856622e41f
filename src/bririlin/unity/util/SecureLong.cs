namespace bririlin.unity.util
{
	/// <summary>A long kept in memory XOR-masked with a random mask; reads give the plain value.</summary>
	public struct SecureLong
	{
		private long mask_;
		private long value_;

		public SecureLong(long value)
		{
			mask_ = bririlin.unity.secure.XConfig.NextLong();
			value_ = value ^ mask_;
		}

		public long Get()
		{
			return value_ ^ mask_;
		}

		public override string ToString()
		{
			return Get().ToString();
		}

		public static implicit operator long(SecureLong s) { return s.Get(); }
		public static implicit operator SecureLong(long v) { return new SecureLong(v); }
	}
}
