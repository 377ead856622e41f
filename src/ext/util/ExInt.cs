namespace ext.util
{
	/// <summary>An int kept XOR-masked in memory (see bririlin.unity.secure.XConfig); Get gives the plain value.</summary>
	public class ExInt
	{
		private int mask_;
		private int value_;

		public ExInt() : this(0)
		{
		}

		public ExInt(int value)
		{
			Set(value);
		}

		public int Get()
		{
			return value_ ^ mask_;
		}

		public void Set(int value)
		{
			mask_ = bririlin.unity.secure.XConfig.NextInt();
			value_ = value ^ mask_;
		}

		public void Add(int value)
		{
			Set(Get() + value);
		}

		/// <summary>The plain value, as a text shows it (the prison list's "n/max").</summary>
		public override string ToString()
		{
			return Get().ToString();
		}
	}
}
