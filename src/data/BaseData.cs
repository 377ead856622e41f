using java.io;
using common;
using main;
using ext.util;

namespace data
{
	public class BaseData
	{
		internal static AppData apdat_;
		
		public int id_;
		public int flag_;
		public bool read_;

		public BaseData()
		{
			// Each construction overwrites the shared static apdat_, which subclasses such as
			// Balloon read for resources.
			apdat_ = AppData.GetInstance();
			// -1 marks an entry whose id has not been loaded yet.
			id_ = -1;
			flag_ = 0;
		}

		public int GetTiming()
		{
			return 0;
		}

		public bool CheckTerm()
		{
			return false;
		}

		public bool CheckNotFind()
		{
			return false;
		}
		
		// データをnull状態に
		public virtual void NewGame()
		{
			;
		}
		
		// セーブ
		public virtual void Save(OutputStream os)
		{
			;
		}
		
		// ロード
		public virtual void Load(InputStream var_is)
		{
			;
		}
		
		/** An empty field reads as null; callers that loop over the array get an empty one instead. */
		protected static int[] OrEmpty(int[] a)
		{
			return a != null ? a : new int[0];
		}

		protected static int[][] OrEmpty(int[][] a)
		{
			return a != null ? a : new int[0][];
		}

		// 初期テキストデータ読み込み
		public virtual void DataLoad(StringArrayStream sa)
		{
			;
		}
	}
}
