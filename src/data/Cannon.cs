using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A ship's cannon of cannonList_: bought once (buy_ 0 = owned), with three states raised level by level.
	/// NetBattle reads it as data.CannonData.
	/// </summary>
	public class Cannon : BaseData
	{
		/** State names: 0 loading speed, 1 power (% of the target's HP), 2 shots stocked */
		public static readonly string[] STATE_LIST = new string[]
		{
			"装填",
			"威力",
			"装弾数"
		};

		public const int STATE_SPEED = 0;

		public const int STATE_POWER = 1;

		public const int STATE_STOCK = 2;

		public string name_;

		public string explain_;

		public XInt price_ = new XInt(0, "Cannonprice_");

		/** 0 none, 1/2 a line, 3/5 … (SearchBattle.CannonDamage) */
		public XInt effect_ = new XInt(0, "Cannoneffect_");

		/** Battle sebs in resDeckObj_, facing right and left */
		public int battleRSeb_;

		public int battleLSeb_;

		/** Per state {value at Lv0, added per level, highest level} */
		public int[][] state_;

		/** Per state price of a level, times the level reached */
		public int[] lvUpPrice_;

		/** 1 = not bought */
		public sbyte buy_ = 1;

		public int[] stateLv_ = new int[3];

		/// <summary>
		/// Row: id I, name S, explain S, price I, effect I, battleRSeb I, battleLSeb I, state DA, lvUpPrice IA.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			explain_ = sa.GetString();
			price_ = sa.GetInt();
			effect_ = sa.GetInt();
			battleRSeb_ = sa.GetInt();
			battleLSeb_ = sa.GetInt();
			state_ = OrEmpty(sa.GetDoubleArray());
			lvUpPrice_ = OrEmpty(sa.GetIntArray());
		}

		public int GetState(int index)
		{
			return GetState(index, true);
		}

		/** The state's value; an enemy's cannon has the Lv0 value */
		public int GetState(int index, bool isPlayer)
		{
			if (!Lib.CheckLength(state_, index))
			{
				return 0;
			}
			int[] s = state_[index];
			return isPlayer ? s[0] + s[1] * stateLv_[index] : s[0];
		}

		public bool IsStateMax(int index)
		{
			return !Lib.CheckLength(state_, index) || state_[index][2] <= stateLv_[index];
		}

		public int GetLvUpPrice(int index)
		{
			return Lib.CheckLength(lvUpPrice_, index) ? lvUpPrice_[index] * (stateLv_[index] + 1) : 0;
		}

		public int GetActionSpeed(bool isPlayer)
		{
			return GetState(STATE_SPEED, isPlayer);
		}

		public int GetActionSpeed(game.SearchFighter f)
		{
			return GetActionSpeed(f.groupType_ == 0);
		}

		/** Draws it facing right or left; frame -1 draws the seb's current frame */
		public void Draw(Graphics g, int x, int y, bool right, int frame)
		{
			int seb = right ? battleRSeb_ : battleLSeb_;
			if (frame < 0)
			{
				apdat_.resDeckObj_.DrawSeb(g, x, y, seb);
			}
			else
			{
				apdat_.resDeckObj_.DrawSeb(g, x, y, seb, frame);
			}
		}

		public override void NewGame()
		{
			buy_ = 1;
			stateLv_ = new int[3];
		}

		public override void Save(OutputStream os)
		{
			StreamUtil.WriteByte(os, buy_);
			Lib.WriteIntArray(os, stateLv_);
		}

		public override void Load(InputStream var_is)
		{
			buy_ = StreamUtil.ReadByte(var_is);
			stateLv_ = Lib.ReadIntArray(var_is);
		}
	}
}
