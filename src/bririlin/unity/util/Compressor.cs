/*
 * Static helpers that turn a byte array into Deflate-compressed bytes and back, working through
 * in-memory streams only.
 */
using System.IO;
using System.IO.Compression;

namespace bririlin.unity.util
{
	/// <summary>Deflate compression of byte blocks.</summary>
	public class Compressor
	{
		private Compressor()
		{
		}

		public static byte[] Compress(byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			// Disposing the DeflateStream writes the final block, so ToArray must come after the
			// using block; leaveOpen keeps ms usable after that.
			using (DeflateStream ds = new DeflateStream(ms, CompressionLevel.Optimal, true)) {
				ds.Write(data, 0, data.Length);
			}
			return ms.ToArray();
		}

		public static byte[] Expand(byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			// Reads the whole decompressed stream into ms; input that is not Deflate data makes
			// the read throw.
			using (DeflateStream ds = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress)) {
				ds.CopyTo(ms);
			}
			return ms.ToArray();
		}
	}
}
