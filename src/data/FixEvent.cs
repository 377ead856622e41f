using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;

namespace data
{
	/// <summary>
	/// A fixed story event of eventList_: its script, the map changes it makes, and how often it has run.
	/// </summary>
	public class FixEvent : BaseData
	{
		/** Event run when a city grows, by city level (wrapped) */
		public static int[] baseSizeUpList = new int[] { 12, 13, 14, 15, 16 };

		/** 0 = runs once only */
		public sbyte oneLimit_ = 0;

		public const int MOVE_OPEN_HIDE = 3;

		public const int MOVE_SHOW_LAND_AREA = 14;

		/** What it shows, in order: talk rows {talk id[, char type, talk char]} (char type -99: the talk's own speaker), and
		 *  story form rows {-1, SubForm type} (e.g. 26, the first ship) */
		public int[][] script_;

		/** Rows {command, value} it applies to the maps: MOVE_OPEN_HIDE opens wharfHideList_[value], MOVE_SHOW_LAND_AREA shows landAreaList_[value] */
		public int[][] moveScript_;

		public XInt exeNum_ = new XInt(0, "fixEventExeNum");

		/// <summary>Row: id I, oneLimit B, script DA, moveScript DA.</summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			oneLimit_ = sa.GetByte();
			script_ = OrEmpty(sa.GetDoubleArray());
			moveScript_ = OrEmpty(sa.GetDoubleArray());
		}

		/** Whether it has run */
		public bool CheckEvent()
		{
			return 0 < (int)exeNum_;
		}

		public bool ExeEvent()
		{
			return ExeEvent(string.Empty);
		}

		/// <summary>
		/// Runs the event unless it runs once only and already has: applies moveScript_ and stocks a talk form
		/// for each script_ row in AppData.eventFormStock_, which the game form shows in turn (AppData.ExeEvent).
		/// rep fills the talks' &lt;0&gt; placeholders. Returns whether it ran. AppData.StartEvent calls this.
		/// </summary>
		public bool ExeEvent(string rep)
		{
			if (oneLimit_ == 0 && CheckEvent())
			{
				return false;
			}
			exeNum_ = (XInt)((int)exeNum_ + 1);
			for (int i = 0; i < moveScript_.Length; i++)
			{
				int[] m = moveScript_[i];
				if (m[0] == MOVE_OPEN_HIDE && Lib.CheckLength(apdat_.wharfHideList_, m[1]))
				{
					apdat_.wharfHideList_[m[1]].open_ = 0;
				}
				else if (m[0] == MOVE_SHOW_LAND_AREA && Lib.CheckLength(apdat_.landAreaList_, m[1]))
				{
					apdat_.landAreaList_[m[1]].show_ = 0;
				}
			}
			for (int i = 0; i < script_.Length; i++)
			{
				int[] s = script_[i];
				if (Lib.CheckLength(apdat_.talkList_, s[0]))
				{
					apdat_.eventFormStock_.AddElement(form.SubForm.MakeTalkForm(s[0], 1 < s.Length ? s[1] : -99, 2 < s.Length ? s[2] : 0, rep));
				}
				else if (s[0] == -1 && 1 < s.Length)
				{
					apdat_.eventFormStock_.AddElement(new form.SubForm(s[1]));
				}
			}
			return true;
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, (int)exeNum_);
		}

		public override void Load(InputStream var_is)
		{
			exeNum_ = (XInt)StreamUtil.ReadInt(var_is);
		}

		public override void NewGame()
		{
			exeNum_ = (XInt)0;
		}
	}
}
