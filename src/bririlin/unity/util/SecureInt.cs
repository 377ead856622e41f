namespace bririlin.unity.util
{
	/// <summary>An int kept in memory XOR-masked with a random mask; reads give the plain value.</summary>
	public struct SecureInt
	{
		private int mask_;
		private int value_;

		public SecureInt(int value)
		{
			mask_ = bririlin.unity.secure.XConfig.NextInt();
			value_ = value ^ mask_;
		}

		public int Get()
		{
			return value_ ^ mask_;
		}

		public override string ToString()
		{
			return Get().ToString();
		}

		public static implicit operator int(SecureInt s) { return s.Get(); }
		public static implicit operator SecureInt(int v) { return new SecureInt(v); }
	}
}
