/*
 * Wraps an int so that neither stored field holds the plain value. value_ is XORed with a random
 * mask on each write, and original_, the reference copy, is XORed with a per-instance KEY. Every
 * read decodes both. On a mismatch it increments XConfig's counter, resyncs the copy and, unless
 * CYReceiver.RealTimeError is set, sends an HTTP request. That request carries game, channel and
 * player ids, the time and wex, the call chain recorded when the instance was built. Conversions,
 * operators and the array helpers all pass through Value.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using bririlin.unity.system;

namespace bririlin.unity.secure
{
	[Serializable()] 
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct XInt : IComparable, IComparable<Int32>, IEquatable<Int32>
	{
		/// <summary>
		/// The mask from the last write, refreshed on every set.
		/// </summary>
		private Int32 bitmask_;
		private Int32 valex1;
		private Int32 value_;
        private Int32 valex2;
        private Int32 valex3;
		private Int32 original_;
		/// <summary>
		/// Null only for default(XInt) and untouched array slots. There Value reads 0, KEY is 0 and
		/// wex is null.
		/// </summary>
		private object lock_;
        /// <summary>
        /// Shared generator for KEY, created on first construction.
        /// </summary>
        public static System.Random KEYRAND;
        /// <summary>
        /// Public, but original_ is encrypted with it. Changing KEY after a write makes the next
        /// read decode a different copy and count a mismatch.
        /// </summary>
        public int KEY;

        /// <summary>
        /// Call-chain tag sent with a mismatch report and carried into the results of ++ and --.
        /// </summary>
        public String wex;

        static XInt()
        {
        }

		public XInt(Int32 value)
		{
			bitmask_ = 0;
			original_ = 0;
			value_ = 0;
            valex1 = 0;            
            valex2 = 0;
            valex3 = 0;
			lock_ = null;
            wex = GetStackTraceModelName();

            if (KEYRAND == null)
            {
                KEYRAND = new System.Random();
            }

            // KEY is drawn before the Value setter runs because the setter encrypts original_ with
            // it; Next(10000) gives 0 to 9999.
            KEY = KEYRAND.Next(10000);
			Value = (value);
		}

        /// <summary>
        /// Plain XOR, so decrypt is the same operation: encrypt(123, 45) is 86, and decrypt(86, 45)
        /// is 123 again.
        /// </summary>
        public static int encrypt(int plainText, int key)
        {
            return plainText ^ key;
        }

        public static int decrypt(int cipherText, int key)
        {
            return cipherText ^ key;
        }
        //#EXITWEP[START]
        public XInt(Int32 value, String _wex)
		{
			bitmask_ = 0;
			original_ = 0;
			value_ = 0;
            valex1 = 0;
            valex2 = 0;
            valex3 = 0;
			lock_ = null;
            // Takes the tag from the caller instead of walking the stack; ++ and -- use this to
            // keep the operand's tag.
            wex = _wex;

            if (KEYRAND == null)
            {
                KEYRAND = new System.Random();
            }

            KEY = KEYRAND.Next(10000);
			Value = (value);
		}
        //#EXITWEP[END]
		public XInt(XInt src)
		{
			bitmask_ = 0;
			original_ = 0;
			value_ = 0;
			lock_ = null;
            valex1 = 0;
            valex2 = 0;
            valex3 = 0;
            wex = GetStackTraceModelName();

            if (KEYRAND == null)
            {
                KEYRAND = new System.Random();
            }

            KEY = KEYRAND.Next(10000);
			// Reads src through Value, so copying runs the source's check. The copy gets its own
			// key, mask and tag.
			Value = (src.Value);
		}

        /// <summary>
        /// Builds the calling chain outermost first, as name|type pairs joined by ()-&gt;. It skips
        /// its own frame, stops at the first frame without an IL offset, and drops methods listed
        /// in excepted, such as constructors and implicit conversions. E.g. Main in Prog calling
        /// Bar in Foo, which converts an int, gives Main|Prog()-&gt;Bar|Foo().
        /// </summary>
        public static String GetStackTraceModelName()
        {
            StackTrace st = new StackTrace();
            StackFrame[] frames = st.GetFrames();
            String excepted = "ResponseWrite,ResponseWriteError,op_Implicit,.ctor";
            String result = string.Empty;
            String methodname = string.Empty;
            for (int i = 1; i < frames.Length; ++i)
            {
                if (frames[i].GetILOffset() == -1)break;

                methodname = frames[i].GetMethod().Name;
                // Contains does a substring test on the whole list, so any name that occurs
                // anywhere inside it is skipped, not only exact entries.
                if (excepted.Contains(methodname))
                {
                    continue;
                }
                methodname = methodname + "|" + frames[i].GetMethod().ReflectedType.ToString();
                result = methodname + "()->" + result;
            }
            st = null;
            frames = null;
            methodname = null;
            excepted = null;
            // Removes the -> left after the innermost entry.
            return result.TrimEnd(new char[] { '-', '>' });
        }

		internal Int32 Value
		{
			get
			{
                Int32 v;

				if (lock_ == null)
				{
					return 0;
				}
                //#EXITWEP[START]
                lock (lock_)
                {
                    // Same XOR-with-mask decoding that the setter uses for encoding.
                    v = (Int32)(~(value_ | ~bitmask_) | (value_ & ~bitmask_));
                    // original_ is decrypted with KEY before the comparison, so both fields must
                    // still agree with the last write.
                    if (v != decrypt(original_, KEY))
                    {
                        ++XConfig.hacking_;
                        original_ = encrypt(v, KEY);

                        // The query for mm.php holds the game id, channel id, player id, wex and
                        // local time. All spaces are then removed so the URL carries no raw
                        // spaces.
                        if (CYReceiver.RealTimeError == false)
                        {
                            BririlinBase kb = BririlinBase.GetInstance();
                            byte[] reslut = null;
                            string tmpstr = "mm.php?gid=" + GameDefines.GAME_ID + "&cid=" + ThirdPartyPlatform.ChannelId + "&rid=" + Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID + "&_m=" + wex + "&_t=" + System.DateTime.Now.ToLongTimeString();
                            tmpstr = tmpstr.Replace(" ", "");
                            reslut = bririlin.unity.io.Http.Connect(kb.MakeUrlSimple(tmpstr), null, true);
                        }
                    }
                }
                //#EXITWEP[END]
                return v;
			}
			set
			{
				// Reuses the existing lock object so all readers and writers of this instance
				// synchronize on one object; the first write creates it.
				object l = (lock_ != null) ? lock_ : new object();
				lock (l)
				{
					bitmask_ = (34 | XConfig.NextInt());
					original_ = encrypt(value,KEY);
                    valex1 = (int)System.DateTime.UtcNow.Ticks % 283425;
                    valex2 = (int)System.DateTime.UtcNow.Ticks % 798242;
                    valex3 = (int)System.DateTime.UtcNow.Ticks % 9027;
					value_ = (Int32)(~(value | ~bitmask_) | (value & ~bitmask_));

					lock_ = l;
				}
			}
		}

		public Int32 Get()
		{
			return Value;
		}

		public void Set(Int32 value)
		{
			Value = value;
		}

		/// <summary>
		/// Another wrapper is unwrapped to its own Value before delegating to Int32's Equals
		/// overloads. Other objects go to Int32.Equals(object), which is true only for a boxed
		/// equal int.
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

		public Boolean Equals(Int32 obj)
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

		public int CompareTo(Int32 value)
		{
			return Value.CompareTo(value);
		}

		/// <summary>
		/// Objects that are neither ints nor wrappers reach Int32.CompareTo(object), which throws
		/// ArgumentException; null compares as less than this value.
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
		/// Every element read runs the check and may send a report. A null array at any depth stays
		/// null.
		/// </summary>
		public static int[] ToArray(XInt[] src)
		{
			if (src == null)
			{
				return null;
			}
			int[] arr = new int[src.Length];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = src[i];
			}
			return arr;
		}

		public static int[][] ToArray(XInt[][] src)
		{
			if (src == null)
			{
				return null;
			}
			int[][] arr = new int[src.Length][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static int[][][] ToArray(XInt[][][] src)
		{
			if (src == null)
			{
				return null;
			}
			int[][][] arr = new int[src.Length][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static int[][][][] ToArray(XInt[][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			int[][][][] arr = new int[src.Length][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static int[][][][][] ToArray(XInt[][][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			int[][][][][] arr = new int[src.Length][][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		/// <summary>
		/// Each element goes through the implicit conversion, which builds a new XInt and walks the
		/// stack for its tag, so there is one stack walk per element.
		/// </summary>
		public static XInt[] ToArray(int[] src)
		{
			if (src == null)
			{
				return null;
			}
			XInt[] arr = new XInt[src.Length];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = src[i];
			}
			return arr;
		}
        //#EXITWEP[START]
        public static XInt[] ToArray(int[] src, String str)
        {
            if (src == null)
            {
                return null;
            }
            XInt[] arr = new XInt[src.Length];
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i] = new XInt(0, str);
                arr[i] = src[i];
            }
            return arr;
        }
        //#EXITWEP[END]

		public static XInt[][] ToArray(int[][] src)
		{
			if (src == null)
			{
				return null;
			}
			XInt[][] arr = new XInt[src.Length][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

        public static XInt[][] ToArray(int[][] src, String str)
        {
            if (src == null)
            {
                return null;
            }
            XInt[][] arr = new XInt[src.Length][];
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i] = ToArray(src[i],str);
            }
            return arr;
        }

		public static XInt[][][] ToArray(int[][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XInt[][][] arr = new XInt[src.Length][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

        public static XInt[][][] ToArray(int[][][] src, String str)
        {
            if (src == null)
            {
                return null;
            }
            XInt[][][] arr = new XInt[src.Length][][];
            for (int i = 0; i < arr.Length; ++i)
            {
                arr[i] = ToArray(src[i], str);
            }
            return arr;
        }

		public static XInt[][][][] ToArray(int[][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XInt[][][][] arr = new XInt[src.Length][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static XInt[][][][][] ToArray(int[][][][][] src)
		{
			if (src == null)
			{
				return null;
			}
			XInt[][][][][] arr = new XInt[src.Length][][][][];
			for (int i = 0; i < arr.Length; ++i)
			{
				arr[i] = ToArray(src[i]);
			}
			return arr;
		}

		public static implicit operator Int32 (XInt s) { return s.Value; }
        /// <summary>
        /// Every conversion from int records the current call chain, since this constructor calls
        /// GetStackTraceModelName.
        /// </summary>
        public static implicit operator XInt(Int32 s) 
        { 
            return new XInt(s); 
        }
        //#EXITWEP[START]
        public static XInt operator ++(XInt z) { return new XInt(z.Value+1,z.wex); }
        /// <summary>
        /// ++ and -- keep the operand's tag instead of recording a new call chain. Unchecked,
        /// int.MinValue - 1 wraps to int.MaxValue.
        /// </summary>
        public static XInt operator --(XInt z) { return new XInt(z.Value-1,z.wex); }
        //#EXITWEP[END]
	}
}
