namespace bririlin.unity.util
{
	/// <summary>A string kept in memory with every char XOR-masked; reads give the plain text.</summary>
	public class SecureString
	{
		private readonly char mask_;
		private readonly char[] value_;

		public SecureString(string value)
		{
			if (value == null) {
				return;
			}
			mask_ = (char)(bririlin.unity.secure.XConfig.NextInt() & 0xffff);
			value_ = value.ToCharArray();
			for (int i = 0; i < value_.Length; i++) {
				value_[i] ^= mask_;
			}
		}

		/// <summary>The plain text; null when made from null.</summary>
		public string Get()
		{
			if (value_ == null) {
				return null;
			}
			char[] c = new char[value_.Length];
			for (int i = 0; i < c.Length; i++) {
				c[i] = (char)(value_[i] ^ mask_);
			}
			return new string(c);
		}

		public bool EndsWith(string value)
		{
			string s = Get();
			return s != null && s.EndsWith(value, System.StringComparison.Ordinal);
		}

		public override string ToString()
		{
			return Get();
		}

		/// <summary>Equal to a string, or another SecureString, of the same plain text.</summary>
		public override bool Equals(object obj)
		{
			return (obj is string || obj is SecureString) && Get() == obj.ToString();
		}

		public override int GetHashCode()
		{
			return Get() == null ? 0 : Get().GetHashCode();
		}

		public static SecureString ValueOf(string value)
		{
			return new SecureString(value);
		}

		/// <summary>The plain text of <paramref name="s"/>; null for null.</summary>
		public static string ToString(SecureString s)
		{
			return s == null ? null : s.Get();
		}

		public static implicit operator SecureString(string v) { return new SecureString(v); }
		public static implicit operator string(SecureString s) { return ToString(s); }
	}
}
