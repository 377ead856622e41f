using data;
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace game.map
{
	/// <summary>
	/// One cell of a ship's deck. In the DeckMap layout (record 6) each cell is one line of five
	/// tab-separated integers:
	/// <c>modelID \t floorFrame \t slopeFrame \t heightFrame \t objID</c>
	/// where modelID indexes AppData.deckChipModel_ (-1 for no deck), the three frames pick the
	/// frames of the model's floor, slope and height sprites, and objID indexes
	/// AppData.deckObjModel_ (-1 for none). An object is given on its parent cell, the
	/// bottom-right cell of its footprint; the cells it covers give -1.
	/// </summary>
	public class DeckChip : ChipBase
	{
		public int modelID_ = -1;
		public int floor_;
		public int slope_;
		/// <summary>Height frame; cells of equal height_ are level with each other.</summary>
		public int height_;
		public int obj_ = -1;
		/// <summary>1 while the slope (the deck's side wall) is off: opened for a ladder or shot away.</summary>
		public sbyte showSlope_;
		/// <summary>0 once a search for free cells has looked at this cell; DeckMap.ClearWorkFlag sets 1.</summary>
		public sbyte workFlag_ = 1;
		public DeckBuild building_;

		private int[] slopeInfoTmp_ = new int[2];

		public DeckChip(int ax, int ay) : base(1, ax, ay)
		{
		}

		public DeckChip(StringArrayStream sa, int ax, int ay) : base(1, ax, ay)
		{
			modelID_ = sa.GetInt();
			floor_ = sa.GetInt();
			slope_ = sa.GetInt();
			height_ = sa.GetInt();
			obj_ = sa.GetInt();
		}

		public DeckChipModel GetModel()
		{
			if (Lib.CheckLength(apdat_.deckChipModel_, modelID_))
			{
				return apdat_.deckChipModel_[modelID_];
			}
			return null;
		}

		/// <summary>The model of the object standing on this cell, on every cell it covers.</summary>
		public DeckObjModel GetObjModel()
		{
			return (building_ == null) ? null : building_.GetModel();
		}

		public bool IsBuildParentChip()
		{
			return building_ != null && building_.parentChip_ == this;
		}

		/// <summary>Puts object obj on this cell as the parent of its footprint.</summary>
		public void Build(DeckMap map, int obj)
		{
			obj_ = obj;
			building_ = new DeckBuild(this, obj);
			building_.SetAreaChips(map);
		}

		/// <summary>
		/// The slope sprite {seb, frame} of a free cell whose slope is shown, or null. A shot
		/// knocks this slope off.
		/// </summary>
		public int[] GetSlopeInfo()
		{
			DeckChipModel model = GetModel();
			if (model == null || model.slopeSeb_ == -1 || showSlope_ != 0 || building_ != null)
			{
				return null;
			}
			slopeInfoTmp_[0] = model.slopeSeb_;
			slopeInfoTmp_[1] = slope_;
			return slopeInfoTmp_;
		}

		public override int GetDrawX()
		{
			return GetAX() * 30 - GetAY() * 30;
		}

		public override int GetDrawY()
		{
			return GetAY() * 15 + GetAX() * 15;
		}

		public override bool IsNullModel()
		{
			return GetModel() == null;
		}

		public override int GetHeight()
		{
			DeckChipModel model = GetModel();
			return (model == null) ? 0 : model.GetHeight(height_, true);
		}

		/// <summary>The cell with room above it for the objects and the body below.</summary>
		public override int[] GetBBox()
		{
			bboxTmp_[0] = GetDrawX();
			bboxTmp_[1] = GetDrawY() - 96;
			bboxTmp_[2] = 60;
			bboxTmp_[3] = 29 + 96 + 64;
			return bboxTmp_;
		}

		/// <summary>
		/// A step to a neighbour is open when both cells have a walkable deck (walk_ not 1), the
		/// objects on them let the cells be walked, and they are level or one holds a stairway.
		/// </summary>
		public override void UpdateNeighborRouteCost(MapBase map)
		{
			DeckChip[][] chips = (DeckChip[][])(object)map.GetMapChips();
			bool self = IsWalk();
			for (int i = 0; i < main.AppData.DIRECT1.Length; i++)
			{
				neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -2;
				int ax = GetAX() + main.AppData.DIRECT1[i][0];
				int ay = GetAY() + main.AppData.DIRECT1[i][1];
				if (ay < 0 || chips.Length <= ay || ax < 0 || chips[ay].Length <= ax)
				{
					continue;
				}
				DeckChip chip = chips[ay][ax];
				if (chip == null || chip.GetModel() == null)
				{
					continue;
				}
				neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -1;
				if (!self || !chip.IsWalk())
				{
					continue;
				}
				if (height_ != chip.height_ && !IsStairway() && !chip.IsStairway())
				{
					continue;
				}
				neighborRouteCost_[0][i] = (short)map.ONE_STEP_COST;
				neighborRouteCost_[1][i] = (short)map.ONE_STEP_COST;
			}
		}

		private bool IsStairway()
		{
			DeckObjModel obj = GetObjModel();
			return obj != null && obj.IsStairway();
		}

		/// <summary>The walk code of the object's walkMap_ at this cell decides; a bare deck walks unless walk_ is 1.</summary>
		private bool IsWalk()
		{
			DeckChipModel model = GetModel();
			if (model == null || model.walk_ == 1)
			{
				return false;
			}
			DeckObjModel obj = GetObjModel();
			if (obj == null)
			{
				return true;
			}
			DeckChip[][] area = building_.areaChips_;
			for (int i = 0; i < area.Length; i++)
			{
				for (int j = 0; j < area[i].Length; j++)
				{
					if (area[i][j] != this)
					{
						continue;
					}
					if (obj.walkMap_ == null || obj.walkMap_.Length <= i || obj.walkMap_[i].Length <= j)
					{
						return false;
					}
					sbyte walk = obj.walkMap_[i][j];
					return walk == DeckObjModel.WALK_OK || walk == DeckObjModel.WALK_BUILD_OK;
				}
			}
			return false;
		}

		/// <summary>Draws the ship's body under this cell (drawn before the z-sorted deck).</summary>
		public void DrawBody(Graphics g, int x, int y, int frame, DeckMap map)
		{
			DeckChipModel m = GetModel();
			if (m == null || m.bodySeb_ == -1)
			{
				return;
			}
			apdat_.resDeckBase_.DrawSeb(g, x + GetDrawX(), y + GetDrawY(), m.bodySeb_, frame % apdat_.resDeckBase_.seb[m.bodySeb_].GetMaxFrame());
		}

		/// <summary>
		/// Queues the cell for the z-sorted draw: floor and height (GOBJTYPE_DECK_BASE) and the
		/// slope (GOBJTYPE_DECK_SLOPE) at depth y, and on a parent cell its object
		/// (GOBJTYPE_DECK_BUILD, sprite of resDeckObj_) at depth z.
		/// </summary>
		public void RegistZSort(DeckMap map, int ax, int ay, int ofx, int ofy, int frame, int y, int z, sbyte flip)
		{
			DeckChipModel m = GetModel();
			if (m == null)
			{
				return;
			}
			int dx = GetDrawX() + ofx;
			int dy = GetDrawY() + ofy - m.GetHeight(height_, true);
			DeckObjModel obj = GetObjModel();
			if (m.floorSeb_ != -1 && (obj == null || obj.useFloor_ != 1))
			{
				apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_DECK_BASE, modelID_, y, m.floorSeb_, floor_, dx, dy);
			}
			if (m.heightSeb_ != -1 && dy != GetDrawY() + ofy)
			{
				apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_DECK_BASE, modelID_, y, m.heightSeb_, height_, dx, dy);
			}
			if (obj == null && m.slopeSeb_ != -1 && showSlope_ == 0)
			{
				apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_DECK_SLOPE, modelID_, y, m.slopeSeb_, slope_, dx, dy);
			}
			if (obj != null && IsBuildParentChip())
			{
				int max = apdat_.resDeckObj_.seb[obj.seb_].GetMaxFrame();
				apdat_.InsertGameObject(0, main.AppData.GOBJTYPE_DECK_BUILD, obj.id_, z, obj.seb_, (max <= 0) ? 0 : building_.frame_ % max, dx, dy, flip);
			}
		}

		/// <summary>The cell's fields, then 1 and its building on a parent cell, else 0.</summary>
		public void Save(java.io.OutputStream os)
		{
			StreamUtil.WriteInt(os, modelID_);
			StreamUtil.WriteInt(os, floor_);
			StreamUtil.WriteInt(os, slope_);
			StreamUtil.WriteInt(os, height_);
			StreamUtil.WriteInt(os, obj_);
			StreamUtil.WriteByte(os, showSlope_);
			if (IsBuildParentChip())
			{
				StreamUtil.WriteByte(os, 1);
				building_.Save(os);
			}
			else
			{
				StreamUtil.WriteByte(os, 0);
			}
		}

		/// <summary>Only a parent cell gets its building here; DeckBuild.SetAreaChips links the rest.</summary>
		public static DeckChip Load(java.io.InputStream var_is, int ax, int ay)
		{
			DeckChip chip = new DeckChip(ax, ay);
			chip.modelID_ = StreamUtil.ReadInt(var_is);
			chip.floor_ = StreamUtil.ReadInt(var_is);
			chip.slope_ = StreamUtil.ReadInt(var_is);
			chip.height_ = StreamUtil.ReadInt(var_is);
			chip.obj_ = StreamUtil.ReadInt(var_is);
			chip.showSlope_ = StreamUtil.ReadByte(var_is);
			if (StreamUtil.ReadByte(var_is) == 1)
			{
				chip.building_ = DeckBuild.Load(var_is, chip);
			}
			return chip;
		}
	}
}
