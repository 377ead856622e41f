/*
 * Moves a wharf object through a queue of move and wait commands and owns the WharfMap built from
 * its city's wharf info. Update runs the queue, applies the velocity set during that frame, and
 * then resets it to zero. Save and Load handle the base state, the city index and the map's cursor
 * in the same order.
 */
using System;
using game.map;
using data;
using java.io;
using java.lang;
using java.util;
using ext.util;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.graph;
using form;
using bririlin.unity.secure;

namespace game
{
	public class Wharf : ScriptObjectBase
	{
		
		public WharfMap wharfMap_;
		
		public bool fullDraw_;
		
		public int cityIndex_ = -1;
		
		public const int SCR_MOVE = 0;
		
		public const int SCR_WAIT = 1;
		
		public Wharf(bool classLoad)
		{
		}
		
		private Wharf()
		{
		}
		
		/// <summary>
		/// Links the map back to this wharf through parent_ after building it from the city's
		/// mapIndex_.
		/// </summary>
		public static Wharf Create(int cityID)
		{
			Wharf dst;
			dst = new Wharf();
			dst.wharfMap_ = WharfMap.Create(apdat_.cityList_[cityID].GetWharfInfo().mapIndex_);
			dst.cityIndex_ = cityID;
			dst.wharfMap_.parent_ = dst;
			return dst;
		}
		
		public City GetCity()
		{
			return apdat_.cityList_[cityIndex_];
		}
		
		public override bool Update(int index)
		{
			Script(index);
			x_ += vx_;
			y_ += vy_;
			fullDraw_ = false;
			// fullDraw_ is set only on frames where the wharf moved.
			if (vx_ != 0f || vy_ != 0f)
			{
				fullDraw_ = true;
			}
			// Velocity is zeroed every frame, so any movement must be set again on the next one.
			vx_ = 0f;
			vy_ = 0f;
			return true;
		}
		
		public override void Control(int index)
		{
			if (0 < script_.Size())
			{
				return;
			}
		}
		
		/// <summary>
		/// Runs commands until one has to wait; StartScript and EndScript bracket each step, and an
		/// exception is reported before being rethrown.
		/// </summary>
		internal override bool Script(int thisIndex)
		{
			while (0 < script_.Size())
			{
				int[] command;
				command = StartScript();
				int commandType;
				commandType = command[0];
				try
				{
					if (commandType == 0)
					{
						if (Move((float)command[1], (float)command[2], (float)command[3]))
						{
							script_.RemoveElementAt(0);
							continue;
						}
					}
					else if (commandType == 1)
					{
						int i;
						// The wait counts down in place: a wait of 3 holds for three frames and is
						// removed on the fourth, when the count reaches -1.
						i = command[1];
						i--;
						command[1] = i;
						if (i < 0)
						{
							script_.RemoveElementAt(0);
							continue;
						}
					}
					break;
				}
				catch (System.Exception e)
				{
					ShowScriptException();
					throw e;
				}
				finally
				{
					EndScript();
				}
			}
			return true;
		}
		
		public override void ChangeState(int state)
		{
		}
		
		public override float GetMoveSpeed()
		{
			return 125f;
		}
		
		public bool Move(float x, float y, float rapid)
		{
			// A speed of 150 becomes 1.5 before being passed to MoveBase.
			rapid /= 100f;
			return MoveBase(x, y, rapid);
		}
		
		public void AddCommandMove(int x, int y, int speed, int frameAdd)
		{
			AddCommand(new int[]
			{
				0,
				x,
				y,
				speed,
				frameAdd
			});
		}
		
		public void AddCommandWait(int wait)
		{
			AddCommand(new int[]
			{
				1,
				wait
			});
		}
		
		public void RegistZSort(int ofsX, int ofsY, int drawW, int drawH)
		{
			wharfMap_.RegistZSort(-ofsX, -ofsY, drawW, drawH);
		}
		
		/// <summary>
		/// The order here must match Load: base state, city index, then the map's curX_ and curY_.
		/// </summary>
		public void Save(OutputStream os)
		{
			SaveBase(os);
			StreamUtil.WriteInt(os, cityIndex_);
			StreamUtil.WriteInt(os, wharfMap_.curX_);
			StreamUtil.WriteInt(os, wharfMap_.curY_);
		}
		
		public static Wharf Load(InputStream var_is)
		{
			Wharf wharf;
			wharf = new Wharf();
			wharf.LoadBase(var_is);
			wharf.cityIndex_ = StreamUtil.ReadInt(var_is);
			int curX;
			curX = StreamUtil.ReadInt(var_is);
			int curY;
			curY = StreamUtil.ReadInt(var_is);
			// The cursor values are always read to keep the stream in step, but a map is rebuilt
			// only when a city is set.
			if (wharf.cityIndex_ != -1)
			{
				wharf.wharfMap_ = WharfMap.Create(apdat_.cityList_[wharf.cityIndex_].GetWharfInfo().mapIndex_);
				wharf.wharfMap_.curX_ = curX;
				wharf.wharfMap_.curY_ = curY;
				wharf.wharfMap_.parent_ = wharf;
			}
			return wharf;
		}
	}
}
