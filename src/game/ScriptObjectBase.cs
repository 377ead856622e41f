using java.io;
using bririlin.unity.util;
using ext.util;
using game.map;

namespace game
{
	/// <summary>
	/// Base of every object on a map that is driven by a queue of script commands (people,
	/// fighters, ships, the wharf, merchants). Each command is an int[] whose first entry is the
	/// command id; the subclass's Script pops the commands it has finished.
	/// </summary>
	public abstract class ScriptObjectBase
	{
		/// <summary>
		/// Directions, as indexes of AppData.DIRECT1: up (0,-1), right (1,0), down (0,1), left (-1,0).
		/// </summary>
		public static class DIR
		{
			public const int UP = 0;
			public const int RIGHT = 1;
			public const int DOWN = 2;
			public const int LEFT = 3;
		}

		/// <summary>Half of a 60 by 29 map cell, in pixels.</summary>
		public const int HALF_CELL_W = 30;
		public const int HALF_CELL_H = 15;

		/// <summary>Walking speed in pixels per frame.</summary>
		public const float DEFAULT_SPEED = 2.23f;
		/// <summary>Pixels of a side step.</summary>
		public const int SIDE_STEP = 4;

		public static main.AppData apdat_;

		public float x_;
		public float y_;
		public float vx_;
		public float vy_;
		public int dir_ = DIR.DOWN;
		public int state_;
		public int frame_;
		/// <summary>0 hides the object.</summary>
		public sbyte hide_ = 1;
		/// <summary>Position recorded for drawing by RecordPosition.</summary>
		public int drawX_;
		public int drawY_;
		/// <summary>Height above the floor, in 4096ths of a pixel.</summary>
		public int drawH_;
		/// <summary>Sprite that replaces the normal pose for one frame; -1 for none.</summary>
		public int overwriteSeb_ = -1;
		/// <summary>Balloon shown over the object; -1 for none.</summary>
		public int fukidashiNo_ = -1;
		public int fukidashiTime_;
		public int fukidashiTimeMax_;
		public java.util.Vector positionList_;
		public CacheArray<int[]> script_ = new CacheArray<int[]>();

		/// <summary>The command being run, for ShowScriptException.</summary>
		private int[] runScript_;

		protected ScriptObjectBase()
		{
			if (apdat_ == null)
			{
				apdat_ = main.AppData.GetInstance();
			}
		}

		/// <summary>One frame; false tells the owner to remove the object.</summary>
		public virtual bool Update(int index)
		{
			Script(index);
			x_ += vx_;
			y_ += vy_;
			vx_ = 0f;
			vy_ = 0f;
			return true;
		}

		internal virtual bool Script(int thisIndex)
		{
			return true;
		}

		public virtual void Control(int index)
		{
		}

		public virtual void ChangeState(int state)
		{
			state_ = state;
		}

		/// <summary>Pixels per frame.</summary>
		public virtual float GetMoveSpeed()
		{
			return DEFAULT_SPEED;
		}

		/// <summary>Puts the object at (x, y) facing dir, standing still.</summary>
		public void SetPosition(float x, float y, int dir)
		{
			x_ = x;
			y_ = y;
			dir_ = dir;
			vx_ = 0f;
			vy_ = 0f;
			RecordPosition();
		}

		public void AddCommand(int[] command)
		{
			script_.AddElement(command);
		}

		public void ClearScript()
		{
			script_.RemoveAllElements();
		}

		/// <summary>The first command, or null when the queue is empty.</summary>
		public int[] GetFirstScript()
		{
			if (script_ == null || script_.Size() == 0)
			{
				return null;
			}
			return script_.ElementAt(0);
		}

		/// <summary>Id of the first command, or -1 when the queue is empty.</summary>
		public int GetFirstScriptID()
		{
			int[] s = GetFirstScript();
			return (s == null) ? -1 : s[0];
		}

		/// <summary>Takes the first command to run; EndScript must follow.</summary>
		public int[] StartScript()
		{
			runScript_ = script_.ElementAt(0);
			return runScript_;
		}

		public void EndScript()
		{
			runScript_ = null;
		}

		public void ShowScriptException()
		{
			if (runScript_ == null)
			{
				return;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < runScript_.Length; i++)
			{
				sb.Append(i == 0 ? "" : ",").Append(runScript_[i]);
			}
			Lib.Log(GetType().Name + " script error : {" + sb + "}");
		}

		/// <summary>
		/// Sets the velocity for one step of rapid pixels towards (x, y). True once the step
		/// reaches the point.
		/// </summary>
		public bool MoveBase(float x, float y, float rapid)
		{
			float dx = x - x_;
			float dy = y - y_;
			float len = (float)System.Math.Sqrt(dx * dx + dy * dy);
			if (len <= rapid || len == 0f)
			{
				vx_ = dx;
				vy_ = dy;
				return true;
			}
			vx_ = dx * rapid / len;
			vy_ = dy * rapid / len;
			return false;
		}

		/// <summary>
		/// The direction of a move by (vx, vy) on the isometric screen: up-right is UP, down-right
		/// RIGHT, down-left DOWN, up-left LEFT. A move along one screen axis keeps the current
		/// direction when it fits, and no move keeps it.
		/// </summary>
		public int GetDir(int dir, float vx, float vy, float speed, MapBase map)
		{
			if (vx == 0f && vy == 0f)
			{
				return dir;
			}
			if (vx == 0f)
			{
				if (vy < 0f)
				{
					return (dir == DIR.UP || dir == DIR.LEFT) ? dir : DIR.UP;
				}
				return (dir == DIR.RIGHT || dir == DIR.DOWN) ? dir : DIR.DOWN;
			}
			if (vy == 0f)
			{
				if (vx < 0f)
				{
					return (dir == DIR.DOWN || dir == DIR.LEFT) ? dir : DIR.LEFT;
				}
				return (dir == DIR.UP || dir == DIR.RIGHT) ? dir : DIR.RIGHT;
			}
			if (0f < vx)
			{
				return (vy < 0f) ? DIR.UP : DIR.RIGHT;
			}
			return (vy < 0f) ? DIR.LEFT : DIR.DOWN;
		}

		public void SetFukidashi(int no, int time)
		{
			fukidashiNo_ = no;
			fukidashiTime_ = 0;
			fukidashiTimeMax_ = time;
		}

		/// <summary>Takes the position that this frame is drawn at.</summary>
		public void RecordPosition()
		{
			drawX_ = (int)x_;
			drawY_ = (int)y_;
		}

		/// <summary>Position, motion, state and the command queue; LoadBase reads the same order.</summary>
		public void SaveBase(OutputStream os)
		{
			StreamUtil.WriteFloat(os, x_);
			StreamUtil.WriteFloat(os, y_);
			StreamUtil.WriteInt(os, dir_);
			StreamUtil.WriteInt(os, state_);
			StreamUtil.WriteInt(os, frame_);
			StreamUtil.WriteByte(os, hide_);
			StreamUtil.WriteInt(os, drawH_);
			int num = (script_ == null) ? 0 : script_.Size();
			StreamUtil.WriteInt(os, num);
			for (int i = 0; i < num; i++)
			{
				Lib.WriteIntArray(os, script_.ElementAt(i));
			}
		}

		public void LoadBase(InputStream var_is)
		{
			x_ = StreamUtil.ReadFloat(var_is);
			y_ = StreamUtil.ReadFloat(var_is);
			dir_ = StreamUtil.ReadInt(var_is);
			state_ = StreamUtil.ReadInt(var_is);
			frame_ = StreamUtil.ReadInt(var_is);
			hide_ = StreamUtil.ReadByte(var_is);
			drawH_ = StreamUtil.ReadInt(var_is);
			script_ = new CacheArray<int[]>();
			int num = StreamUtil.ReadInt(var_is);
			for (int i = 0; i < num; i++)
			{
				script_.AddElement(Lib.ReadIntArray(var_is));
			}
			RecordPosition();
		}
	}
}
