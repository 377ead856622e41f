/*
 * Models one tile of a harbour map on an isometric grid. A tile's model comes from its own id, or,
 * when the tile lies inside a placed area, from that area's block grid, indexed by the packed
 * buildID_. drawInfo_ holds the height level, stairway direction, slope-edge bits and animation
 * frame. The map reads these for drawing and fills the slope bits. Visibility goes through the
 * city's hide list, and route costs to the four neighbours come from their models, heights and
 * stairway axes.
 */
using java.lang;
using java.util;
using ext.util;
using bririlin.common.cfg;
using cfg;
using main;
using data;

namespace game.map {
	public class WharfChip : ChipBase {
		/// <summary>
		/// These are indexes into drawInfo_, and INFO_MAX is its length.
		/// </summary>
		public const int HEIGHT = 0;
		public const int STAIRRWAY_DIR = 1;
		public const int SLOPE_FRAME = 2;
		public const int FRAME = 3;

		public const int INFO_MAX = 4;
		
		/// <summary>
		/// Bit flags ORed into drawInfo_[SLOPE_FRAME]; SLOPE_DIR_LIST places them by the neighbour
		/// direction index used in the map's slope pass.
		/// </summary>
		public const sbyte SLOPE_DIR_UP = (sbyte)0x01;
		public const sbyte SLOPE_DIR_RIGHT = (sbyte)0x02;
		public const sbyte SLOPE_DIR_DOWN = (sbyte)0x04;
		public const sbyte SLOPE_DIR_LEFT = (sbyte)0x08;
		public static readonly sbyte[] SLOPE_DIR_LIST = {SLOPE_DIR_UP, SLOPE_DIR_RIGHT, SLOPE_DIR_DOWN, SLOPE_DIR_LEFT};
		/// <summary>
		/// SLOPE_FRM_LIST is the order in which slope edges are drawn, by direction index.
		/// SLOPE_DEPTH_LIST is the depth nudge per direction: -1 for up and left, +1 for right and
		/// down, so each edge sorts just behind or in front of its tile.
		/// </summary>
		public static readonly int[] SLOPE_FRM_LIST = { 0, 3, 1, 2 };
		public static readonly int[] SLOPE_DEPTH_LIST = { -1, 1, 1, -1 };

		/// <summary>
		/// Pixel lift for each height level stored in drawInfo_[HEIGHT]; levels outside 0..3 would
		/// run past this table.
		/// </summary>
		public static readonly int[] heightList = {0, 8, 36, 64};
		public const int HEIGHT_STEP = 7;

		public sbyte[] drawInfo_;
		public int modelID_;
		public WharfChip areaParent_;
		public WharfChip buildParentChips_;

		public int hideID_ = -1;
		public sbyte hideParrent_ = 1;

		public bool forceHide_ = false;

		public int cityIndex_ = -1;
		public int areaIndex_ = -1;
		public short buildID_ = -1;

		/// <summary>
		/// Leaves drawInfo_ null, which GetHeight and the route cost code treat as ground level.
		/// </summary>
		public WharfChip(int ax,int ay) : base(3,ax,ay) {		
		}

		/// <summary>
		/// Reads in order: model id, height byte, stairway int, hide id and hide-parent byte. A
		/// negative model id still consumes the height and stairway fields so the later fields stay
		/// aligned, and it leaves drawInfo_ all zeros.
		/// </summary>
		public WharfChip(StringArrayStream sa, int ix,int iy) : base(3,ix,iy) {
			int modelID = sa.GetInt();
			drawInfo_ = new sbyte[INFO_MAX];
			if (modelID < 0) {
				modelID_ = -1;
				sa.GetByte();
				sa.GetInt();
			}
			else {
				modelID_ = modelID;
				drawInfo_[HEIGHT] = sa.GetByte();
				drawInfo_[STAIRRWAY_DIR] = (sbyte)sa.GetInt();
				drawInfo_[SLOPE_FRAME] = 0;
			}
			hideID_ = sa.GetInt();
			hideParrent_ = sa.GetByte();
		}

		public WharfChipModel GetModel() {
			// A tile read with a negative model id has modelID_ -1: no own model.
			int modelID = modelID_;
			// buildID_ packs the cell inside the area block, with the column in the low byte and
			// the row in the high byte, so 0x0201 reads block_[2][1]. An empty block cell falls
			// back to the tile's own model.
			if (buildID_ != -1) {
				WharfArea area = GetArea();
				int nx = (short)(buildID_&0xff);
				int ny = (short)((buildID_&0xff00)>>8);
				modelID = area.GetBlockInfo().block_[ny][nx];
				if (modelID == -1 && drawInfo_ != null) {
					modelID = modelID_;
				}
			}
			if (modelID == -1) {
				return null;
			}
			return apdat_.wharfChipModelList_[modelID];
		}
		
		public int GetModelID() {
			WharfChipModel model = GetModel();
			if (model != null) {
				return model.id_;
			}
			return -1;
		}

		public WharfArea GetArea() {
			// Resolves through the city's wharf info, which maps a local area index to the global
			// area list.
			if (areaIndex_ == -1 || cityIndex_ == -1) {
				return null;
			}
			//城をとる
			City city = apdat_.cityList_[cityIndex_];
			//港をとる
			//港からエリアをとる
			return apdat_.wharfAreaList_[city.GetWharfInfo().area_[areaIndex_]];
		}

		/// <summary>
		/// The tile counts as open when it has no hide id or city, or when the hide id is past the
		/// end of the city's hide list. Otherwise the hide record's open_ must be 0.
		/// </summary>
		public bool IsOpenArea() {
			if (hideID_ == -1 || cityIndex_ == -1) {
				return true;
			}
			//城をとる
			City city = apdat_.cityList_[cityIndex_];
			//順をとる
			if (!Lib.CheckLength(city.GetWharfInfo().hide_, hideID_)) {
				return true;
			}
			return apdat_.wharfHideList_[city.GetWharfInfo().hide_[hideID_]].open_ == 0;
		}

		public WharfHide GetHideModel() {
			if (hideID_ == -1 || cityIndex_ == -1) {
				return null;
			}
			//城をとる
			City city = apdat_.cityList_[cityIndex_];
			//順をとる
			if (!Lib.CheckLength(city.GetWharfInfo().hide_, hideID_)) {
				return null;
			}
			return apdat_.wharfHideList_[city.GetWharfInfo().hide_[hideID_]];
		}

		/// <summary>
		/// Isometric projection with 30 px horizontal and 15 px vertical steps: tile (2,1) draws at
		/// (30,45).
		/// </summary>
		public override int GetDrawX() {
			return 30*this.GetAX()-30*this.GetAY();
		}

		public override int GetDrawY() {
			return 15*this.GetAY()+15*this.GetAX();
		}

		/// <summary>
		/// Returns the tile's pixel lift; a debug switch flattens the whole map to 0.
		/// </summary>
		public override int GetHeight() {
			if (Config.DEBUG && MyConfig.mapHeight_) {
				return 0;
			}
			if (drawInfo_ == null) {
				return 0;
			}
			return heightList[drawInfo_[0]];
		}

		public override bool IsNullModel() {
			return GetModel() == null;
		}

		/// <summary>
		/// Fills and returns the inherited bboxTmp_ array, so the next call overwrites the result.
		/// The sprite bounds move to the draw position and grow upward by the tile height; without
		/// a model, a flat 60x29 footprint is used.
		/// </summary>
		public override int[] GetBBox() {
			WharfChipModel model = GetModel();
			if (model != null) {
				int[] rect = apdat_.resWharfChip_.seb[model.seb_].GetBoundingRect();
				bboxTmp_[0] = rect[0] + GetDrawX();
				bboxTmp_[1] = (rect[1] + GetDrawY()) - heightList[drawInfo_[0]];
				bboxTmp_[2] = rect[2];
				bboxTmp_[3] = (rect[3] + heightList[drawInfo_[0]]);
			}
			else {
				bboxTmp_[0] = GetDrawX();
				bboxTmp_[1] = GetDrawY() - heightList[0];
				bboxTmp_[2] = 60;
				bboxTmp_[3] = 29 + heightList[0];
			}
			return bboxTmp_;
		}

		/// <summary>
		/// Fills two rows per direction: row 0 gets one step cost and row 1 gets cost times that
		/// step. -2 stays for off-map, hidden or walk_ 1 neighbours, and -1 for modelled neighbours
		/// rejected by the stairway or height checks. Empty ground costs 10, and a level change of
		/// at most 8 px adds 10 to the base 1. For example, levels 1 and 0 differ by 8 px and cost
		/// 11, while levels 2 and 1 differ by 28 px and stay blocked.
		/// </summary>
		public override void UpdateNeighborRouteCost(MapBase map) {
			if (neighborRouteCost_.Length == 0) {
				return;
			}
			WharfChip[][] drawChips = (WharfChip[][])map.GetMapChips();
			WharfChipModel model = GetModel();

			for (int i=0; i<AppData.DIRECT1.Length; i++) {
				neighborRouteCost_[0][i] = (short)(neighborRouteCost_[1][i] = -2);
				int cost = 1;
				//渡りチェック行う
				int nx = this.GetAX()+AppData.DIRECT1[i][0];
				int ny = this.GetAY()+AppData.DIRECT1[i][1];
				if (ny<0 || drawChips.Length<=ny || nx<0 || drawChips[ny].Length<=nx) {
					continue;
				}
				WharfChip chip = drawChips[ny][nx];
				// A tile covered by a multi-tile model is judged by the tile that owns the model.
				if (chip.buildParentChips_ != null) {
					chip = chip.buildParentChips_;
				}
				WharfChipModel nModel = chip.GetModel();
				if (chip != null) {
					if (!chip.IsOpenArea()) {
						continue;
					}
				}
				// Stepping onto empty ground is allowed from empty ground, or from a modelled tile
				// that is at most 8 px high.
				if (nModel == null) {
					//行き先が移動可能
					if (model != null) {
						//出発地点に居るので渡れない
						if (drawInfo_ != null) {
							//出発地点がUP以下なので橋を降りてきているため通れない
							if (heightList[drawInfo_[0]] <= 8) {
								//行き先はない
								cost = 10;
								neighborRouteCost_[0][i] = (short)(map.ONE_STEP_COST);
								neighborRouteCost_[1][i] = (short)(cost * map.ONE_STEP_COST);
							}
						}
					}
					else {
						//出発地点に居ないので渡れる
						//行き先はない
						cost = 10;
						neighborRouteCost_[0][i] = (short)(map.ONE_STEP_COST);
						neighborRouteCost_[1][i] = (short)(cost * map.ONE_STEP_COST);
					}
				}
				else {
					if (nModel.walk_ == 1) {
						continue;
					}
					neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -1;

					// Moving from empty ground onto a model is allowed only when that tile is at
					// most 8 px high.
					if (model == null && nModel != null) {
						if (heightList[chip.drawInfo_[0]] <= 8) {
							//行き先はない
							cost = 10;
							neighborRouteCost_[0][i] = (short)(map.ONE_STEP_COST);
							neighborRouteCost_[1][i] = (short)(cost * map.ONE_STEP_COST);
						}
					} else {
						// A stairway (type_ 1) passes only along its own axis: stairway directions
						// 1 and 3 block moves 0 and 2, and directions 0 and 2 block moves 1 and 3.
						// The check uses this tile's stairway if it is one, otherwise the
						// neighbour's.
						if (model != null && model.type_ == 1) {
							if (i == 0 || i == 2) {
								if (drawInfo_[1] == 3 ||  drawInfo_[1] == 1) {
									continue;
								}
							} else if (i == 3 || i == 1) {
								if (drawInfo_[1] == 0 || drawInfo_[1] == 2 ) {
									continue;
								}
							}
						} else {
							if (nModel.type_ == 1) {
								if (i == 0 || i == 2) {
									if (chip.drawInfo_[1] == 3 ||  chip.drawInfo_[1] == 1) {
										continue;
									}
								} else if (i == 3 || i == 1) {
									if (chip.drawInfo_[1] == 0 || chip.drawInfo_[1] == 2 ) {
										continue;
									}
								}
							} else if (drawInfo_ != null) {
								// Between plain tiles, a level change is walkable only within 8
								// px.
								if (drawInfo_[0] != chip.drawInfo_[0]) {
								    bool hh =  JMath.Abs(heightList[drawInfo_[0]] - heightList[chip.drawInfo_[0]]) <= 8;
                                    if (hh) {
                                      cost += 10;
                                    } else {
                                        continue;
                                    }
                                }
							}
						}
						neighborRouteCost_[0][i] = (short)(map.ONE_STEP_COST);
						neighborRouteCost_[1][i] = (short)(cost * map.ONE_STEP_COST);
					}
				}



			}
		}

		public override bool IsShow() {
			return IsOpenArea();
		}

		public override void Draw(bririlin.unity.ui.Graphics g, int ofx, int ofy) {
		}
	}
}
