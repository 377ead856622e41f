using java.io;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using bririlin.unity.ui;

namespace data
{
	/// <summary>
	/// A kind of building of a wharf area (wharfBlockList_), owned in numbers and built on an area; one
	/// BlockInfo per level. Type 0 food, 1 shop (shopType_), 2 quest board, 3 landing place.
	/// </summary>
	public class WharfBlock : BaseData
	{
		/// <summary>One level of a block.</summary>
		public class BlockInfo
		{
			/** Chip model ids it covers, [y][x] from the area's parent chip (-1 = none) */
			public int[][] block_;

			/** Chip where the hero lands, relative to the parent chip */
			public int arriveX_;

			public int arriveY_;

			/** Exp to the next level */
			public int needExp_;

			public int power_;
		}

		public string name_;

		public string explain_;

		public int type_;

		public int shopType_;

		/** merchantList_ id of its merchant */
		public int merchant_;

		/** ShipInChipModel shop type its merchants favour (-1 none, 4 any) */
		public int merchantType_;

		/** 1 = can't be pulled down */
		public sbyte destruct_;

		/** Levels open until the cap is raised, and the price of raising it */
		public int unlockLv_;

		public XInt unLockPrice_ = new XInt(0, "WharfBlockunLockPrice_");

		public XInt buildCost_ = new XInt(0, "WharfBlockbuildCost_");

		/** Minutes to build; each carpenter saves 30 at buildSpeedCost_ */
		public XInt buildTime_ = new XInt(0, "WharfBlockbuildTime_");

		public XInt buildSpeedCost_ = new XInt(0, "WharfBlockbuildSpeedCost_");

		public int firstNum_;

		public BlockInfo[] blockInfo_;

		public sbyte find_ = 1;

		public sbyte new_;

		public sbyte newDelete_ = 1;

		/** 1 = level cap not raised */
		public sbyte isUnLock_ = 1;

		public int num_;

		/// <summary>
		/// Row: id I, name S, explain S, type I, shopType I, merchant I, merchantType I, destruct B, unlockLv I,
		/// unLockPrice I, buildCost I, buildTime I, buildSpeedCost I, firstNum I, levels I, then for each level:
		/// block DA, arriveX I, arriveY I, needExp I, power I.
		/// </summary>
		public override void DataLoad(StringArrayStream sa)
		{
			id_ = sa.GetInt();
			name_ = sa.GetString();
			explain_ = sa.GetString();
			type_ = sa.GetInt();
			shopType_ = sa.GetInt();
			merchant_ = sa.GetInt();
			merchantType_ = sa.GetInt();
			destruct_ = sa.GetByte();
			unlockLv_ = sa.GetInt();
			unLockPrice_ = sa.GetInt();
			buildCost_ = sa.GetInt();
			buildTime_ = sa.GetInt();
			buildSpeedCost_ = sa.GetInt();
			firstNum_ = sa.GetInt();
			blockInfo_ = new BlockInfo[sa.GetInt()];
			for (int i = 0; i < blockInfo_.Length; i++)
			{
				BlockInfo bi = new BlockInfo();
				bi.block_ = OrEmpty(sa.GetDoubleArray());
				bi.arriveX_ = sa.GetInt();
				bi.arriveY_ = sa.GetInt();
				bi.needExp_ = sa.GetInt();
				bi.power_ = sa.GetInt();
				blockInfo_[i] = bi;
			}
		}

		public BlockInfo GetBlockInfo(int lv)
		{
			if (blockInfo_.Length <= lv)
			{
				lv = blockInfo_.Length - 1;
			}
			return blockInfo_[lv < 0 ? 0 : lv];
		}

		/** Highest level (0-based) while the cap is or isn't raised */
		public int GetLvMax()
		{
			int n = (isUnLock_ == 1 && 0 < unlockLv_) ? unlockLv_ : blockInfo_.Length;
			return n - 1;
		}

		public int GetBuildCost()
		{
			return buildCost_;
		}

		/** Shops selling equipment, which the weekly sale discounts */
		public bool IsSaleShop()
		{
			return type_ == 1 && 1 <= shopType_ && shopType_ <= 6;
		}

		public void Add(int num)
		{
			num_ += num;
			if (num_ < 0)
			{
				num_ = 0;
			}
			if (0 < num_)
			{
				find_ = 0;
			}
		}

		public int GetNum()
		{
			return num_;
		}

		public void Draw(Graphics g, int x, int y)
		{
			Draw(g, x, y, GetBlockInfo(0).block_, true);
		}

		/** Draws the chips of block (a quarter view, x to the lower right); a snow land draws frame 1 */
		public void Draw(Graphics g, int x, int y, int[][] block, bool notSnow)
		{
			for (int j = 0; j < block.Length; j++)
			{
				for (int k = 0; k < block[j].Length; k++)
				{
					int id = block[j][k];
					if (!Lib.CheckLength(apdat_.wharfChipModelList_, id))
					{
						continue;
					}
					WharfChipModel m = apdat_.wharfChipModelList_[id];
					int frame = (!notSnow && 1 < apdat_.resWharfChip_.seb[m.seb_].GetMaxFrame()) ? 1 : 0;
					apdat_.resWharfChip_.DrawSeb(g, x + (k - j) * 8, y + (k + j) * 4, m.seb_, frame);
				}
			}
		}

		public override void NewGame()
		{
			find_ = 1;
			new_ = 0;
			isUnLock_ = 1;
			num_ = 0;
			Add(firstNum_);
		}

		public override void Save(OutputStream os)
		{
			// Field order must match Load.
			StreamUtil.WriteByte(os, find_);
			StreamUtil.WriteByte(os, new_);
			StreamUtil.WriteByte(os, isUnLock_);
			StreamUtil.WriteInt(os, num_);
		}

		public override void Load(InputStream var_is)
		{
			find_ = StreamUtil.ReadByte(var_is);
			new_ = StreamUtil.ReadByte(var_is);
			isUnLock_ = StreamUtil.ReadByte(var_is);
			num_ = StreamUtil.ReadInt(var_is);
		}
	}
}
