using System.IO;
using java.io;

namespace bririlin.unity.io
{
	/// <summary>An output stream into memory whose bytes can be taken in parts.</summary>
	public class ByteListOutputStream : OutputStream
	{
		public ByteListOutputStream()
		{
			Wrapped = new MemoryStream();
		}

		public int Size()
		{
			return (int)((MemoryStream)Wrapped).Length;
		}

		/// <summary>A copy of <paramref name="length"/> bytes from <paramref name="offset"/>.</summary>
		public byte[] ToByteArray(int offset, int length)
		{
			byte[] b = new byte[length];
			System.Array.Copy(((MemoryStream)Wrapped).GetBuffer(), offset, b, 0, length);
			return b;
		}
	}
}
