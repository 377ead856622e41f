/*
 * Describes a search event loaded from table data. showObj_ rows list the objects shown on the
 * map, and script_ rows list the commands the event adds to a SearchCourse. GetEventObj turns
 * showObj_ into per-object int arrays laid out by the OBJ_ indexes, and the static Draw renders
 * one such array. Check and the saved exeNum_ counter limit events with oneLimit_ 0 to a single
 * run, and NewGame resets the counter.
 */
using java.util;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.secure;
using ext.util;
using java.io;
using game;

namespace data
{
	/// <summary>   
	/// イベントのクラス
	/// </summary>
	
	public class SearchEvent: data.BaseData
	{
		// 表示物
		public const int SHOW_OBJ_NONE = 0;
		
		public const int SHOW_OBJ_WOOD_CASKET = 1;
		
		public const int SHOW_OBJ_CASKET = 2;
		
		public const int SHOW_OBJ_ENEMY = 3;
		
		public const int SHOW_OBJ_RESIDENT = 4;
		
		public const int SHOW_OBJ_EGG = 5;
		
		public const int SHOW_OBJ_MINI_HEART = 6;
		
		public const int SHOW_OBJ_BIG_HEART = 7;
		
		// コマンド
		public const int SCR_BATTLE = 0;
		
		public const int SCR_CASKET = 1;
		
		public const int SCR_OPEN_CASKET = 2;
		
		public const int SCR_EVENT = 3;
		
		public const int SCR_SPECIFY_BATTLE = 4;
		
		public const int SCR_RESIDENT_TALK = 5;
		
		public const int SCR_EGG = 6;
		
		public const int SCR_HARF_HEAL = 7;
		
		public const int SCR_FULL_HEAL = 8;
		
		/// <summary>
		/// These are slot indexes into the arrays built by GetEventObj and read by Draw.
		/// </summary>
		public const int OBJ_TYPE = 0;
		
		public const int OBJ_X = 1;
		
		public const int OBJ_Y = 2;
		
		public const int OBJ_FRAME = 3;
		
		public const int OBJ_INDEX = 4;
		
		public const int OBJ_SHOW = 5;
		
		public const int OBJ_STATE = 6;
		
		public const int OBJ_VIEW_AREA = 7;
		
		// table
		public sbyte oneLimit_ = 0;
		
		/// <summary>
		/// Each row starts with a SHOW_OBJ_ kind followed by values specific to that kind.
		/// </summary>
		public int[][] showObj_;
		
		/// <summary>
		/// Each row starts with an SCR_ kind, and some kinds read column 1 as their argument.
		/// </summary>
		public int[][] script_;
		
		// save
		public XInt exeNum_ = new XInt(0, "searchEventExeNum");
		// save ------
		
		public SearchEvent()
		{
		}
		
		private static int[] tmpPos_ = new int[2];
		
		public override void  DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			oneLimit_ = sa.GetByte();
			showObj_ = sa.GetDoubleArray();
			script_ = sa.GetDoubleArray();
		}
		
		public bool Check()
		{
			// An event with oneLimit_ 0 is available only while exeNum_ is still 0. Any other
			// oneLimit_ value always passes.
			if (oneLimit_ == 0)
			{
				if (0 < (int)exeNum_)
					return false;
			}
			return true;
		}
		
		public override void  Save(OutputStream os)
		{
			StreamUtil.WriteInt(os, (int)exeNum_);
		}
		
		public override void  Load(InputStream var_is)
		{
			exeNum_ = (XInt)StreamUtil.ReadInt(var_is);
		}
		
		public override void  NewGame()
		{
			exeNum_ = (XInt)0;
		}
		
		public int[][] GetEventObj(int ofx, int ofy)
		{
			// Builds one array per showObj_ row, so an empty showObj_ gives an empty result.
			int[][] mnobjs = new int[showObj_.Length][];
			for (int i = 0; i < showObj_.Length; i++)
			{
				int[] spt = showObj_[i];
				int cat = spt[0];
				int x = ofx;
				int y = ofy;
				int frame = 0;
				int index = 0;
				int show = 0;
				int state = 0;
				
				// None
				if (cat == SearchEvent.SHOW_OBJ_NONE)
				{
				}
				else if (cat == SearchEvent.SHOW_OBJ_WOOD_CASKET)
				{
					// Casket rows may omit their offsets, and missing columns count as 0. A row
					// {1} therefore sits exactly at ofx, ofy.
					x += ((1 < spt.Length)?spt[1]:0);
					y += ((2 < spt.Length)?spt[2]:0);
				}
				else if (cat == SearchEvent.SHOW_OBJ_CASKET)
				{
					x += ((1 < spt.Length)?spt[1]:0);
					y += ((2 < spt.Length)?spt[2]:0);
				}
				else if (cat == SearchEvent.SHOW_OBJ_ENEMY)
				{
					// Enemy and resident rows must have column 1, which Draw uses as the list
					// index.
					index = spt[1];
				}
				else if (cat == SearchEvent.SHOW_OBJ_RESIDENT)
				{
					index = spt[1];
				}
				else if (cat == SearchEvent.SHOW_OBJ_EGG)
				{
				}
				else if (cat == SearchEvent.SHOW_OBJ_MINI_HEART)
				{
				}
				else if (cat == SearchEvent.SHOW_OBJ_BIG_HEART)
				{
				}
				
				// frame, show and state start at 0, and the last slot, OBJ_VIEW_AREA, starts at 1.
				mnobjs[i] = new int[]{cat, x, y, frame, index, show, state, 1};
			}
			return mnobjs;
		}
		
		// マップ上のイベントオブジェクト
		public static void  Draw(Graphics g, int[] obj, int ofx, int ofy, Vector<object[]> eggs)
		{
			int cat = obj[0];
			int x = obj[1] + ofx;
			int y = obj[2] + ofy;
			int frame = obj[3];
			int index = obj[4];
			int show = obj[5];
			int state = obj[6];
			
			// show equal to 1 hides the object; GetEventObj starts show at 0.
			if (show == 1)
				return ;
			
			if (cat == SearchEvent.SHOW_OBJ_WOOD_CASKET)
			{
				apdat_.resGame_.DrawSeb(g, x, y, 35, state, 0);
			}
			else if (cat == SearchEvent.SHOW_OBJ_CASKET)
			{
				apdat_.resGame_.DrawSeb(g, x, y, 35, state, 2);
			}
			else if (cat == SearchEvent.SHOW_OBJ_ENEMY)
			{
				// The first value of the leader pair selects the renderer: 1 draws from charList_,
				// 0 from enemyModelList_, and other values draw nothing. frame is wrapped by the
				// animation's maximum frame count.
				int[] leader = apdat_.enemyGroupList_[index].GetGroupLeader();
				if (leader[0] == 1)
				{
					apdat_.charList_[leader[1]].Draw(g, x, y, 62, frame % apdat_.resBody_.seb[62].GetMaxFrame());
				}
				else if (leader[0] == 0)
				{
					apdat_.enemyModelList_[leader[1]].Draw(g, x, y, 0, 3, frame % apdat_.resEnemy_.seb[3].GetMaxFrame());
				}
			}
			else if (cat == SearchEvent.SHOW_OBJ_RESIDENT)
			{
				apdat_.residentList_[index].Draw(g, x, y);
			}
			else if (cat == SearchEvent.SHOW_OBJ_EGG)
			{
				// マップに描画されるべき卵を集めて描画する
				for (int i = 0; i < eggs.Size(); i++)
				{
					object[] egg = eggs.ElementAt(i);
					game.Egg c = (game.Egg)egg[0];
					// Each egg entry pairs an Egg with a boxed number. Only eggs whose number
					// equals this object's index are drawn.
					int num = ((java.lang.JInteger)egg[1]).IntValue();
					if (num == index)
					{
						c.Draw(g, x, y, 1, 0);
					}
				}
			}
			else if (cat == SearchEvent.SHOW_OBJ_MINI_HEART)
			{
				apdat_.resGame_.DrawSeb(g, x, y, 35, state, 3);
			}
			else if (cat == SearchEvent.SHOW_OBJ_BIG_HEART)
			{
				apdat_.resGame_.DrawSeb(g, x, y, 35, state, 1);
			}
		}
		
		// シーンで使うタイプに変換
		public static int GetCasketType(int type)
		{
			// Wood casket maps to 0, casket to 2, and any other kind to -1.
			if (type == SearchEvent.SHOW_OBJ_WOOD_CASKET)
				return 0;
			else if (type == SearchEvent.SHOW_OBJ_CASKET)
				return 2;
			return -1;
		}
		
		public void  AddCommandScript(SearchCourse area)
		{
			AddCommand(area, script_);
		}
		
		/// <summary>
		/// Rows are applied in order, and unknown kinds are ignored.
		/// </summary>
		private static void  AddCommand(SearchCourse area, int[][] script)
		{
			for (int i = 0; i < script.Length; i++)
			{
				int[] spt = script[i];
				int cat = spt[0];
				if (cat == SearchEvent.SCR_BATTLE)
				{
					area.AddCommandBattle();
				}
				else if (cat == SearchEvent.SCR_CASKET)
				{
					area.AddCommandCasket();
				}
				else if (cat == SearchEvent.SCR_OPEN_CASKET)
				{
					area.AddCommandOpenCasket(spt[1]);
				}
				else if (cat == SearchEvent.SCR_EVENT)
				{
					area.AddCommandEvent(spt[1]);
				}
				else if (cat == SearchEvent.SCR_SPECIFY_BATTLE)
				{
					area.AddCommandSpecifyBattle(spt[1]);
				}
				else if (cat == SearchEvent.SCR_RESIDENT_TALK)
				{
					area.AddCommandResidentTalk(spt[1]);
				}
				else if (cat == SearchEvent.SCR_EGG)
				{
					area.AddCommandEgg();
				}
				else if (cat == SearchEvent.SCR_HARF_HEAL || cat == SearchEvent.SCR_FULL_HEAL)
				{
					// Both heal kinds share one command, passing true for a full heal.
					area.AddCommandHeal(cat == SearchEvent.SCR_FULL_HEAL);
				}
			}
		}
	}
}
