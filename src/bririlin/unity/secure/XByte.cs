/*
 * Wraps an sbyte so the masked field never holds the plain value. Each write picks a fresh random
 * mask from XConfig and keeps both the masked value and a plain copy. Each read unmasks the value;
 * if it differs from the copy, the read increments XConfig's counter and adopts the unmasked
 * value. Conversions, comparisons, formatting and the array helpers all go through the Value
 * property, so every use runs this check.
 */
using System;

namespace bririlin.unity.secure
{
	[Serializable()] 
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct XByte : IComparable, IComparable<SByte>, IEquatable<SByte>
	{
		/// <summary>
		/// The random mask from the last write; value_ holds the written value XORed with it.
		/// </summary>
		private int bitmask_;
		private SByte original_;
		private SByte value_;
		/// <summary>
		/// Null only in a default-constructed struct, where Value reads as 0. The setter assigns
		/// it, reusing any existing lock object.
		/// </summary>
		private object lock_;

		public XByte(SByte value)
		{
			bitmask_ = 0;
			original_ = 0;
			value_ = 0;
			lock_ = null;
			Value = (value);
		}

		public XByte(XByte src)
		{
			bitmask_ = 0;
			original_ = 0;
			value_ = 0;
			lock_ = null;
			Value = (src.Value);
		}

		internal SByte Value
		{
			get
			{
				SByte v;

				if (lock_ == null)
				{
					return 0;
				}

				lock (lock_)
				{
					// ~(x | ~m) | (x & ~m) equals x XOR m, so the same formula masks in the setter
					// and unmasks here. E.g. 5 with mask 0x26 is stored as 0x23, and 0x23 ^ 0x26
					// gives back 5.
					v = (SByte)(~(value_ | ~bitmask_) | (value_ & ~bitmask_));

					// A mismatch means value_ or original_ changed outside the setter. The counter
					// is bumped once and original_ is resynced, so the same change isn't counted
					// again.
					if (v != original_)
					{
						++XConfig.hacking_;
						original_ = v;
					}
				}

				return v;
			}
			set
			{
				object l = (lock_ != null) ? lock_ : new object();
				lock (l)
				{
					bitmask_ = (34 | XConfig.NextInt());
					original_ = value;
					value_ = (SByte)(~(value | ~bitmask_) | (value & ~bitmask_));

					lock_ = l;
				}
			}
		}

		/// <summary>
		/// Another wrapper is unwrapped to its own Value before delegating to SByte's Equals
		/// overloads. Any other object goes to SByte.Equals(object), which is true only for a boxed
		/// equal sbyte.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is XByte)
			{
				return Value.Equals(((XByte)obj).Value);
			}
			else if (obj is XShort)
			{
				return Value.Equals(((XShort)obj).Value);
			}
			else if (obj is XInt)
			{
				return Value.Equals(((XInt)obj).Value);
			}
			else if (obj is XLong)
			{
				return Value.Equals(((XLong)obj).Value);
			}
			return Value.Equals(obj);
		}

		public Boolean Equals(SByte obj)
		{
			return Value.Equals(obj);
		}

		public override String ToString()
		{
			return Value.ToString();
		}

		public String ToString(System.IFormatProvider provider)
		{
			return Value.ToString(provider);
		}

		public String ToString(String format)
		{
			return Value.ToString(format);
		}

		public String ToString(String format, System.IFormatProvider provider)
		{
			return Value.ToString(format, provider);
		}

		public int CompareTo(SByte value)
		{
			return Value.CompareTo(value);
		}

		/// <summary>
		/// Wrappers are unwrapped as in Equals. An object that is neither an sbyte nor a wrapper
		/// reaches SByte.CompareTo(object), which throws ArgumentException, while null compares as
		/// less than this value.
		/// </summary>
		public int CompareTo(object value)
		{
			if (value is XByte)
			{
				return Value.CompareTo(((XByte)value).Value);
			}
			else if (value is XShort)
			{
				return Value.CompareTo(((XShort)value).Value);
			}
			else if (value is XInt)
			{
				return Value.CompareTo(((XInt)value).Value);
			}
			else if (value is XLong)
			{
				return Value.CompareTo(((XLong)value).Value);
			}
			return Value.CompareTo(value);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		/// <summary>
		/// Each element is read through the implicit conversion, so every read runs the check. A
		/// null array at any depth comes back null.
		/// </summary>
		public static SByte[] ToArray(XByte[] src)
		{
			if (src == null)
			{
				return null;
			}
			SByte[] arr = new SByte[src.Length];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = src[i];
			}
			return arr;
		}

		public static SByte[][] ToArray(XByte[][] src)
		{
			if (src == null)
			{
				return null;
			}
			SByte[][] arr = new SByte[src.Length][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static SByte[][][] ToArray(XByte[][][] src)
		{
			if (src == null)
			{
				return null;
			}
			SByte[][][] arr = new SByte[src.Length][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static SByte[][][][] ToArray(XByte[][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			SByte[][][][] arr = new SByte[src.Length][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static SByte[][][][][] ToArray(XByte[][][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			SByte[][][][][] arr = new SByte[src.Length][][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		/// <summary>
		/// Each element gets a new wrapper with its own random mask.
		/// </summary>
		public static XByte[] ToArray(SByte[] src)
		{
			if (src == null)
			{
				return null;
			}
			XByte[] arr = new XByte[src.Length];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = src[i];
			}
			return arr;
		}

		public static XByte[][] ToArray(SByte[][] src)
		{
			if (src == null)
			{
				return null;
			}
			XByte[][] arr = new XByte[src.Length][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static XByte[][][] ToArray(SByte[][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XByte[][][] arr = new XByte[src.Length][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static XByte[][][][] ToArray(SByte[][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XByte[][][][] arr = new XByte[src.Length][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static XByte[][][][][] ToArray(SByte[][][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XByte[][][][][] arr = new XByte[src.Length][][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static implicit operator sbyte (XByte s) { return s.Value; }
		public static implicit operator XByte (SByte s) { return new XByte(s); }

		/// <summary>
		/// In an unchecked context the casts reinterpret the bits: sbyte -1 converts to byte 255,
		/// and byte 200 to sbyte -56.
		/// </summary>
		public static implicit operator byte (XByte s) { return (Byte)s.Value; }
		public static implicit operator XByte (Byte s) { return new XByte((SByte)s); }

		/// <summary>
		/// Builds a new wrapper with a fresh mask; unchecked, 127 + 1 wraps to -128.
		/// </summary>
		public static XByte operator ++(XByte z) { return new XByte((SByte)(z.Value + 1)); }
		public static XByte operator --(XByte z) { return new XByte((SByte)(z.Value - 1)); }
	}
}
