using data;
using bririlin.unity.util;

namespace game.map
{
	/// <summary>
	/// An object standing on the deck (cannon, stairway, steering gear, door…). Its footprint runs
	/// up and left from the parent cell, which is the bottom-right cell.
	/// </summary>
	public class DeckBuild
	{
		/// <summary>Frames a door stays open.</summary>
		public const int DOOR_OPEN_TIME = 30;
		/// <summary>Frames the steering gear turns after the ship sets sail.</summary>
		public const int SAIL_WORK_TIME = 100;
		/// <summary>Cannon fire: the shot leaves at this frame, and the firing ends at the last.</summary>
		public const int FIRE_SHOT_FRAME = 4;
		public const int FIRE_END_FRAME = 12;

		public DeckChip parentChip_;
		public DeckChip[][] areaChips_;
		public int modelID_;
		/// <summary>Animation frame of the object's sprite.</summary>
		public int frame_;
		/// <summary>Work left, counted down each frame (steering gear).</summary>
		public int workFrame_;
		/// <summary>0 while a cannon fires, 1 when the firing is over.</summary>
		public int isFire_ = 1;
		private int fireFrame_;
		private int openTime_;
		private int[] firePosTmp_ = new int[2];

		public DeckBuild(DeckChip parent, int modelID)
		{
			parentChip_ = parent;
			modelID_ = modelID;
		}

		public DeckObjModel GetModel()
		{
			return ChipBase.apdat_.deckObjModel_[modelID_];
		}

		/// <summary>Marks every cell of the footprint as covered by this object.</summary>
		public void SetAreaChips(DeckMap map)
		{
			DeckObjModel model = GetModel();
			int w = (model.sizeW_ < 1) ? 1 : model.sizeW_;
			int h = (model.sizeH_ < 1) ? 1 : model.sizeH_;
			int ax = parentChip_.GetAX();
			int ay = parentChip_.GetAY();
			areaChips_ = new DeckChip[h][];
			for (int i = 0; i < h; i++)
			{
				areaChips_[i] = new DeckChip[w];
				for (int j = 0; j < w; j++)
				{
					areaChips_[i][j] = map.mapchips_[ay - (h - 1) + i][ax - (w - 1) + j];
					areaChips_[i][j].building_ = this;
				}
			}
		}

		/// <summary>One frame: a door closes once its time is over.</summary>
		public void Updata()
		{
			if (GetModel().type_ == DeckObjModel.TYPE_DOOR && 0 < openTime_)
			{
				openTime_--;
				frame_ = (openTime_ == 0) ? 0 : 1;
			}
		}

		/// <summary>Opens a door (frame 1) for DOOR_OPEN_TIME frames.</summary>
		public void OpenDoor()
		{
			openTime_ = DOOR_OPEN_TIME;
			frame_ = 1;
		}

		/// <summary>The ship sets sail: the steering gear works.</summary>
		public void SailCall()
		{
			workFrame_ = SAIL_WORK_TIME;
		}

		/// <summary>
		/// Steps a cannon's firing by one frame. On FIRE_SHOT_FRAME it gives the muzzle {x, y}
		/// from the parent cell's draw position (a shared buffer), else null; at FIRE_END_FRAME it
		/// sets isFire_ to 1.
		/// </summary>
		public int[] GetCannonFirePos()
		{
			fireFrame_++;
			frame_ = 1;
			int[] result = null;
			if (fireFrame_ == FIRE_SHOT_FRAME)
			{
				bool left = GetModel().type_ == DeckObjModel.TYPE_CANNON_LEFT;
				firePosTmp_[0] = left ? 15 : 45;
				firePosTmp_[1] = (left ? 7 : 22) - 20;
				result = firePosTmp_;
			}
			if (FIRE_END_FRAME <= fireFrame_)
			{
				fireFrame_ = 0;
				frame_ = 0;
				isFire_ = 1;
			}
			return result;
		}

		public void Save(java.io.OutputStream os)
		{
			StreamUtil.WriteInt(os, modelID_);
			StreamUtil.WriteInt(os, frame_);
			StreamUtil.WriteInt(os, workFrame_);
		}

		/// <summary>The footprint is linked later by SetAreaChips (DeckMap.LoadFinal).</summary>
		public static DeckBuild Load(java.io.InputStream var_is, DeckChip parent)
		{
			DeckBuild build = new DeckBuild(parent, StreamUtil.ReadInt(var_is));
			build.frame_ = StreamUtil.ReadInt(var_is);
			build.workFrame_ = StreamUtil.ReadInt(var_is);
			return build;
		}
	}
}
