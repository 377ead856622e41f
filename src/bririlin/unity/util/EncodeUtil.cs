namespace bririlin.unity.util
{
	/// <summary>Numbers to and from byte arrays, big- or little-endian.</summary>
	public class EncodeUtil
	{
		private EncodeUtil()
		{
		}

		public static byte[] IntToByteAry(int v, bool bigEndian)
		{
			byte[] b = new byte[4];
			for (int i = 0; i < 4; i++) {
				b[bigEndian ? 3 - i : i] = (byte)(v >> (i * 8));
			}
			return b;
		}

		public static byte[] LongToByteAry(long v, bool bigEndian)
		{
			byte[] b = new byte[8];
			for (int i = 0; i < 8; i++) {
				b[bigEndian ? 7 - i : i] = (byte)(v >> (i * 8));
			}
			return b;
		}

		/// <summary>The long in the first 8 bytes of <paramref name="b"/>.</summary>
		public static long ByteAryToLong(byte[] b, bool bigEndian)
		{
			long v = 0;
			for (int i = 0; i < 8; i++) {
				v |= (long)b[bigEndian ? 7 - i : i] << (i * 8);
			}
			return v;
		}
	}
}
