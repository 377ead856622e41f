/*
 * Holds a long only in XOR-masked form. Every write picks a new mask, and the getter undoes the
 * mask; the implicit conversions mean callers use it like a plain long.
 */
using System;

namespace bririlin.unity.secure
{
	/// <summary>A long stored XOR-masked with a fresh random mask, as XByte is.</summary>
	[Serializable()]
	public struct XLong
	{
		private long bitmask_;
		private Int64 value_;

		public XLong(Int64 value)
		{
			bitmask_ = 0;
			value_ = 0;
			Value = value;
		}

		internal Int64 Value
		{
			// XOR twice with the same mask gives back the stored number: with mask 34 and value 5,
			// 5^34=39 and 39^34=5.
			get { return value_ ^ bitmask_; }
			set
			{
				// ORing in a fixed constant makes the mask nonzero, so the stored field never
				// equals the value itself.
				bitmask_ = (34 | XConfig.NextLong());
				value_ = value ^ bitmask_;
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public static implicit operator long (XLong s) { return s.Value; }
		public static implicit operator XLong (Int64 s) { return new XLong(s); }
	}
}
