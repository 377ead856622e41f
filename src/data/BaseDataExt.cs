using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A table entry the player can own in numbers (items, equipment, sugoroku items): count, found and new flags.
	/// </summary>
	public class BaseDataExt : BaseData
	{
		/** 見つかっているか (1 = not yet, 0 = found) */
		public sbyte find_ = 1;

		/** 0 = not yet looked at in a list, 1 = seen */
		public sbyte new_;

		/** Set to 1 when a list opens, cleared when the row is drawn; not saved */
		public sbyte newDelete_ = 1;

		private ExInt num_ = new ExInt();

		public virtual string GetName()
		{
			return string.Empty;
		}

		public virtual void DrawIcon(Graphics g, float x, float y)
		{
		}

		public virtual int GetMaxNum()
		{
			// With no player loaded yet the limit falls back to 20, as for equipment.
			if (apdat_ == null || apdat_.player_ == null)
			{
				return 20;
			}
			return apdat_.player_.GetItemMaxNum();
		}

		/** Count owned at the start of a game */
		public virtual int GetFirstGetNum()
		{
			return 0;
		}

		/** Adds num (may be negative); the count stays within 0..GetMaxNum() and a positive count marks the entry found. */
		public void Add(int num)
		{
			num += num_.Get();
			if (num < 0)
			{
				num = 0;
			}
			if (GetMaxNum() < num)
			{
				num = GetMaxNum();
			}
			num_.Set(num);
			if (0 < num)
			{
				find_ = 0;
			}
		}

		/** Whether num more still fit under the maximum */
		public bool AddCheck(int num)
		{
			return num_.Get() + num <= GetMaxNum();
		}

		public int GetNum()
		{
			return num_.Get();
		}

		public bool IsMaxNum()
		{
			return GetMaxNum() <= num_.Get();
		}

		public override void NewGame()
		{
			find_ = 1;
			new_ = 0;
			num_.Set(0);
			Add(GetFirstGetNum());
		}

		public override void Save(OutputStream os)
		{
			// Field order must match Load.
			StreamUtil.WriteByte(os, find_);
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteInt(os, num_.Get());
		}

		public override void Load(InputStream var_is)
		{
			find_ = StreamUtil.ReadByte(var_is);
			new_ = StreamUtil.ReadByte(var_is);
			num_.Set(StreamUtil.ReadInt(var_is));
		}
	}
}
