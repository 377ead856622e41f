using System.IO;
using System.IO.Compression;

namespace bririlin.unity.util
{
	/// <summary>A zip (jar) archive held in memory; entries are read by name.</summary>
	public class JarInflater
	{
		private ZipArchive zip_;

		public JarInflater(byte[] data)
		{
			zip_ = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
		}

		/// <summary>The bytes of entry <paramref name="name"/>, or null when there is none.</summary>
		public byte[] GetData(string name)
		{
			ZipArchiveEntry entry = zip_.GetEntry(name);
			if (entry == null) {
				return null;
			}
			MemoryStream ms = new MemoryStream();
			using (Stream s = entry.Open()) {
				s.CopyTo(ms);
			}
			return ms.ToArray();
		}

		public void Close()
		{
			if (zip_ != null) {
				zip_.Dispose();
			}
			zip_ = null;
		}
	}
}
