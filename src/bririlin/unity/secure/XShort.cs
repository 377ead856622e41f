/*
 * Holds a short only in XOR-masked form with an int mask that is replaced on every write. The
 * getter XORs again and casts back to Int16, and implicit conversions let callers use it like a
 * plain short.
 */
using System;

namespace bririlin.unity.secure
{
	/// <summary>A short stored XOR-masked with a fresh random mask, as XByte is.</summary>
	[Serializable()]
	public struct XShort
	{
		private int bitmask_;
		private Int16 value_;

		public XShort(Int16 value)
		{
			bitmask_ = 0;
			value_ = 0;
			Value = value;
		}

		internal Int16 Value
		{
			// Only the low 16 bits matter: the setter kept the low 16 bits of value^mask, and XOR
			// with the same mask gives those bits of the value back.
			get { return (Int16)(value_ ^ bitmask_); }
			set
			{
				// The constant ORed in keeps the mask nonzero.
				bitmask_ = (34 | XConfig.NextInt());
				value_ = (Int16)(value ^ bitmask_);
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public static implicit operator short (XShort s) { return s.Value; }
		public static implicit operator XShort (Int16 s) { return new XShort(s); }
	}
}
