using System;
using System.IO;
using System.IO.Compression;
using java.io;
using UnityEngine;

namespace bririlin.unity.io
{
	/// <summary>
	/// Numbered record stores. Store 0 holds the saves: record n is the file
	/// "rs/NNNN" (four digits) under Application.persistentDataPath. Store 1 is read-only and holds
	/// the shipped resources named by SetResourceFiles: record n is the zip archive
	/// "&lt;name&gt;.zip" under Application.streamingAssetsPath or, when there is none, the folder
	/// "&lt;name&gt;/" there, packed into a zip archive when read.
	/// </summary>
	public class RecordStore
	{
		private const int STORE_SAVE = 0;
		private const int STORE_RESOURCE = 1;

		private static string[] resourceFiles_ = new string[0];
		private static bool preferenceMode_ = false;
		private static RecordStoreListener listener_ = null;

		private readonly int store_;

		private RecordStore(int store)
		{
			store_ = store;
		}

		/// <summary>Names the resource records of store 1, in record order.</summary>
		public static void SetResourceFiles(string[] names)
		{
			resourceFiles_ = names == null ? new string[0] : names;
		}

		/// <summary>Keeps store 0 in the application's own data folder (the only place it is kept here).</summary>
		public static void SetPreferenceMode(bool mode)
		{
			preferenceMode_ = mode;
		}

		public static void SetListener(RecordStoreListener listener)
		{
			listener_ = listener;
		}

		/// <summary>True when the save store already exists.</summary>
		public static bool Setup()
		{
			return Directory.Exists(GetSaveDir());
		}

		/// <summary>Creates the (empty) save store.</summary>
		public static void CreateRecordStore()
		{
			Directory.CreateDirectory(GetSaveDir());
		}

		public static RecordStore OpenRecordStore(int store)
		{
			if (store != STORE_SAVE && store != STORE_RESOURCE) {
				throw new ArgumentOutOfRangeException("store", store, "RecordStore");
			}
			return new RecordStore(store);
		}

		public static byte[] ReadRecord(int store, int id)
		{
			RecordStore rs = OpenRecordStore(store);
			try {
				return rs.ReadRecord(id);
			} finally {
				rs.CloseRecordStore();
			}
		}

		public static void WriteRecord(int store, int id, byte[] data)
		{
			RecordStore rs = OpenRecordStore(store);
			try {
				rs.WriteRecord(id, data);
			} finally {
				rs.CloseRecordStore();
			}
		}

		/// <summary>The number of records: ids 0 to this minus 1 can be read.</summary>
		public int GetNumRecords()
		{
			if (store_ == STORE_RESOURCE) {
				return resourceFiles_.Length;
			}
			int n = 0;
			while (System.IO.File.Exists(GetRecordPath(n))) {
				n++;
			}
			return n;
		}

		public int GetRecordSize(int id)
		{
			return ReadRecord(id).Length;
		}

		/// <summary>The bytes of record <paramref name="id"/>; a missing record throws.</summary>
		public byte[] ReadRecord(int id)
		{
			if (store_ == STORE_RESOURCE) {
				return ReadResource(resourceFiles_[id]);
			}
			string path = GetRecordPath(id);
			if (!System.IO.File.Exists(path)) {
				throw new FileNotFoundException("record " + id, path);
			}
			return System.IO.File.ReadAllBytes(path);
		}

		/// <summary>
		/// Writes record <paramref name="id"/> of store 0, first adding empty records below it so
		/// that every id under the count stays readable. A failed write is handed to the listener,
		/// which may retry it; it throws when there is none or it gives up.
		/// </summary>
		public void WriteRecord(int id, byte[] data)
		{
			if (store_ != STORE_SAVE) {
				throw new IOException("RecordStore " + store_ + " is read-only");
			}
			Directory.CreateDirectory(GetSaveDir());
			for (int i = GetNumRecords(); i < id; i++) {
				System.IO.File.WriteAllBytes(GetRecordPath(i), new byte[0]);
			}
			DataOutputStream dos = new DataOutputStream(new FileStream(GetRecordPath(id), FileMode.Create, FileAccess.Write));
			try {
				if (data != null) {
					dos.Write(data, 0, data.Length);
				}
				dos.Flush();
			} catch (Exception e) {
				if (listener_ == null || !listener_.OnWriteRecordError(dos, e)) {
					throw;
				}
			} finally {
				dos.Close();
			}
		}

		public void CloseRecordStore()
		{
		}

		private static string GetSaveDir()
		{
			return Path.Combine(Application.persistentDataPath, "rs");
		}

		private static string GetRecordPath(int id)
		{
			return Path.Combine(GetSaveDir(), id.ToString("D4"));
		}

		/// <summary>A shipped archive, or a shipped folder packed into one.</summary>
		internal static byte[] ReadResource(string name)
		{
			string zip = Path.Combine(Application.streamingAssetsPath, name + ".zip");
			if (System.IO.File.Exists(zip)) {
				return System.IO.File.ReadAllBytes(zip);
			}
			string dir = Path.Combine(Application.streamingAssetsPath, name);
			if (!Directory.Exists(dir)) {
				throw new FileNotFoundException("resource " + name, zip);
			}
			MemoryStream ms = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(ms, ZipArchiveMode.Create, true)) {
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) {
					string entry = Path.GetRelativePath(dir, file).Replace('\\', '/');
					using (Stream s = archive.CreateEntry(entry).Open()) {
						byte[] b = System.IO.File.ReadAllBytes(file);
						s.Write(b, 0, b.Length);
					}
				}
			}
			return ms.ToArray();
		}
	}
}
