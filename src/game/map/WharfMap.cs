/*
 * Loads a harbour map from a record-store archive into a grid of WharfChip tiles. It stamps placed
 * areas onto their tiles and links the tiles of multi-tile models to their owning tile. Create
 * builds the grid and then runs UpdataMapInfo, which computes slope edges and the parent, hide and
 * shop lists. Each frame, Frame advances animations, SetDrawArea culls visible tiles into
 * drawChips_ and optInfo_, and RegistZSort turns those into depth-sorted draw objects. Screen
 * positions are offset by parent_, which must be set before GetChipPos, GetDepth or RegistZSort.
 */
using java.lang;
using java.util;
using bririlin.common.cfg;
using ext.util;
using data;
using main;

using bririlin.unity.ui;
using bririlin.unity.io;
using bririlin.unity.util;

using util = bririlin.unity.util;

namespace game.map {
	public class WharfMap : MapBase {
		/// <summary>
		/// Tile footprint and isometric steps; STEP_X and STEP_Y match the projection in WharfChip.
		/// </summary>
		public const int CHIP_W = 60;
		public const int CHIP_H = 29;
		public const int SIZE_W = CHIP_W;
		public const int SIZE_H = CHIP_H;
		public const int STEP_X = 30;
		public const int STEP_Y = 15;
		/// <summary>
		/// Number of leading columns ignored when measuring the view.
		/// </summary>
		public const int NONE_AREA_SIZE = 8;
		
		/// <summary>
		/// Slots of each optInfo_ row, computed in SetDrawArea and read in RegistZSort.
		/// </summary>
		private const int OPT_FRAME = 0;
		private const int OPT_H_RIGHT = 1;
		private const int OPT_H_DOWN = 2;
		private const int OPT_DRAW = 3;
		private const int OPT_END = 4;

		public int beachFrame_ = 0;

		public WharfChip[][] mapchips_ = null;

		public int[] portPoint_;

		//今いる場所
		public Wharf parent_ = null;
		/// <summary>
		/// These lists are rebuilt by UpdataMapInfo.
		/// </summary>
		public Vector parentChips_;
		public Vector hideParentChip_;
		public Vector shopChips_;

		/// <summary>
		/// Result buffer reused by GetChipPos.
		/// </summary>
		private int[] getChipPosTmp_ = new int[2];
		private bool[] angleHeight_ = new bool[4];

		private int[][] optInfo_;

		public WharfMap() : base(3, CHIP_W, CHIP_H, STEP_X, STEP_Y) {
		}

		/// <summary>
		/// The stream holds a city/wharf pair, a width/height pair and the port point, each
		/// tab-separated. Then comes the area entry count, one x/y/area-index line per entry, and
		/// one sub-stream per tile in row-major order.
		/// </summary>
		private WharfMap(StringArrayStream sa) : base(3, CHIP_W, CHIP_H, STEP_X, STEP_Y) {
			string[] splitStr = StringUtil.Split(sa.GetString(), "\t");
			int citPos = JInteger.ParseInt(splitStr[0]);
			int wharfPos = JInteger.ParseInt(splitStr[1]);

			splitStr = StringUtil.Split(sa.GetString(), "\t");
			int ww = JInteger.ParseInt(splitStr[0]);
			int wh = JInteger.ParseInt(splitStr[1]);

			// Rows are indexed by y, so tiles are addressed as mapchips_[y][x].
			mapchips_ = JTool.MakeArray<WharfChip[][]>(wh,ww);

			splitStr = StringUtil.Split(sa.GetString(), "\t");
			portPoint_ = new int[2];
			portPoint_[0] = JInteger.ParseInt(splitStr[0]);
			portPoint_[1] = JInteger.ParseInt(splitStr[1]);

			int areaSetNum = sa.GetInt();
			Vector setAreaInfo = new Vector();
			for (int i=0; i<areaSetNum; i++) {
				splitStr = StringUtil.Split(sa.GetString(), "\t");
				int ax = JInteger.ParseInt(splitStr[0]);
				int ay = JInteger.ParseInt(splitStr[1]);
				int buildID =  JInteger.ParseInt(splitStr[2]);
				setAreaInfo.AddElement(new int[] {ax, ay, buildID});
			}
			
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					mapchips_[y][x] = new WharfChip(sa.GetStringArrayStream(), x, y);
					mapchips_[y][x].cityIndex_ = citPos;
				}
			}

			// Each area entry stamps its block grid onto the tiles starting at (ax,ay). Every
			// covered tile gets the area index, its cell packed as (row<<8)|column (row 1, column
			// 2 gives 0x0102), and the entry tile as area parent. The block must fit inside the
			// map.
			int[] areas = apdat_.cityList_[citPos].GetWharfInfo(wharfPos).area_;
			for (int i=0; i<setAreaInfo.Size(); i++) {
				int[] info = (int[])setAreaInfo.ElementAt(i);
				int ax = info[0];
				int ay = info[1];
				int areaidx = info[2];
				mapchips_[ay][ax].areaIndex_ = areaidx;
				int[][] block = apdat_.wharfAreaList_[areas[areaidx]].GetBlockInfo().block_;
				WharfChip parent = mapchips_[ay][ax];
				for (int j=0; j<block.Length; j++) {
					for (int k=0; k<block[j].Length; k++) {
						WharfChip cchip = mapchips_[ay+j][ax+k];
						cchip.areaIndex_ = areaidx;
						cchip.buildID_ = (short)((0xff00 & (j<<8)) | (0xff & k));
						cchip.areaParent_ = parent;
					}
				}
			}

			// Runs after the areas are stamped, because GetModel may take the model from an area
			// block.
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					WharfChip chip = mapchips_[y][x];
					WharfChipModel model = chip.GetModel();
					if (model == null) {
						continue;
					}
					if (model.sizeW_ == 1 && model.sizeH_ == 1) {
						continue;
					}
					SetAreaChips(chip, x, y);
				}
			}
		}

		/// <summary>
		/// Frees images and collects garbage, then reads record 23 of store 1 as an archive. Each
		/// large buffer is dropped as soon as it is consumed, to keep peak memory low. list.inf
		/// holds one map file name per line, indexed by modelID. The returned map has already run
		/// UpdataMapInfo but has no parent_.
		/// </summary>
		public static WharfMap Create(int modelID) {
			JarInflater infl = null;
			RecordStore rs = null;

			Lib.AllUnuseImage();
			Lib.Gc();

			rs = RecordStore.OpenRecordStore(1);
			byte[] jar = rs.ReadRecord(23);
			rs.CloseRecordStore();

			infl = new JarInflater(jar);

			jar = null;
			Lib.Gc();

			string list =  JString.New(infl.GetData("list.inf"));
			string[] chipnames = StringUtil.Split(list,"\n", true);
			Lib.Log("----- load=" + chipnames[modelID] + " -----");
			string stringmap = JString.New(infl.GetData(chipnames[modelID]));
			
			infl.Close();
			infl = null;
			Lib.Gc();

			StringArrayStream sa = new StringArrayStream(stringmap,"\n");
			stringmap = null;
			WharfMap map = new WharfMap(sa);			
			map.UpdataMapInfo();
			
			return map;
		}
		
		/// <summary>
		/// Marks tiles covered by a multi-tile model as owned by the model's tile: rows
		/// iy-(sizeH_-1) up to iy-1, and columns ix to ix+sizeW_-1. A 2x3 model at (5,10) marks
		/// rows 8-9 and columns 5-6.
		/// </summary>
		private void SetAreaChips(WharfChip chip, int ix, int iy) {
			WharfChipModel model = chip.GetModel();
			for (int i=iy-(model.sizeH_ - 1); i<iy; i++) {
				for (int j=ix; j<ix + model.sizeW_; j++) {
					mapchips_[i][j].buildParentChips_ = chip;
				}
			}
		}
		
		/// <summary>
		/// Extends viewX_..viewH_ over the draw positions of all tiles from column NONE_AREA_SIZE
		/// on. It then moves the origin to column 0 of row length/2-1, turns the far edges into
		/// width and height, and adds two tile widths.
		/// </summary>
		public override void UpdateMapChipView()
		{
			mapBBoxX_ = int.MaxValue;
			mapBBoxY_ = int.MaxValue;
			mapBBoxW_ = int.MinValue;
			mapBBoxH_ = int.MinValue;

			for (int yy=0; yy<mapchips_.Length; yy++) {
				for (int xx=NONE_AREA_SIZE; xx<mapchips_[yy].Length; xx++) {
					ChipBase chip = mapchips_[yy][xx];

					int dx = chip.GetDrawX();
					int dy = chip.GetDrawY();
					if (dx<viewX_) {
						viewX_ = dx;
					}
					if (dy-29<viewY_) {
						viewY_ = dy-29;
					}
					if (viewW_ < dx+STEP_X) {
						viewW_ = dx+STEP_X;
					}
					if (viewH_<dy+29) {
						viewH_ = dy+29;
					}

				}
			}
			ChipBase chip1 = mapchips_[(int)(mapchips_.Length/2-1)][0];
			
			viewX_ = chip1.GetDrawX();
			viewY_ = chip1.GetDrawY();
			viewW_ = viewW_-viewX_;
			viewH_ = viewH_-viewY_;
			viewW_+=60*2;
		}
		
		/// <summary>
		/// Recomputes each modelled tile's slope-edge bits from its four neighbours. An edge is set
		/// toward a neighbour that is off the map or has no model, except for tiles at height level
		/// 0. It is also set toward a lower neighbour, except a lower stairway, whose height always
		/// differs at this point. Direction 1 on the last column never gets an edge.
		/// </summary>
		public void AdjustSlop() {
			for (int yy=0; yy<mapchips_.Length; yy++) {
				for (int xx=0; xx<mapchips_[yy].Length; xx++) {
					WharfChip chip = mapchips_[yy][xx];
					WharfChipModel model = chip.GetModel();
					if (model == null) {
						continue;
					}

					chip.drawInfo_[WharfChip.SLOPE_FRAME] = 0;
					for (int i=0; i<Lib.DIR_LIST.Length; i++) {
						int[] dir = Lib.DIR_LIST[i];
						WharfChip chip2 = (WharfChip)GetAryBaseChip(xx + dir[0], yy + dir[1]) ;
						WharfChipModel hmodel = (chip2 == null)? null: chip2.GetModel();
						if (chip.drawInfo_[WharfChip.HEIGHT] == 0 && (hmodel == null)) {
							continue;
						}
						if (chip2 == null || hmodel == null) {
							if (hmodel != null) {
								if (hmodel.type_ == 1) {
									if (chip.drawInfo_[WharfChip.HEIGHT] != chip2.drawInfo_[WharfChip.HEIGHT]) {
										continue;
									}
								}
							}
							if (xx == mapchips_[yy].Length-1 && i == 1) {
								continue;
							}
							chip.drawInfo_[WharfChip.SLOPE_FRAME] |= WharfChip.SLOPE_DIR_LIST[i];
						}
						else {
							if (chip2.drawInfo_[WharfChip.HEIGHT] < chip.drawInfo_[WharfChip.HEIGHT]) {
								if (hmodel.type_ == 1) {
									if (chip.drawInfo_[WharfChip.HEIGHT] != chip2.drawInfo_[WharfChip.HEIGHT]) {
										continue;
									}
								}
								if (xx == mapchips_[yy].Length-1 && i == 1) {
									continue;
								}
								chip.drawInfo_[WharfChip.SLOPE_FRAME] |= WharfChip.SLOPE_DIR_LIST[i];
							}
						}
					}
				}
			}
		}

		public override void Frame() {
			// beachFrame_ advances once every 20 game loops. Type 2 models step their own frame on
			// each call, while type 4 models all share beachFrame_ and stay in step. For example,
			// loop 130 gives beachFrame_ 6, which is frame 2 for a 4-frame sprite.
			beachFrame_ =(int)(apdat_.frmGame_.loopCounter_ / 20);
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					WharfChip chip = mapchips_[y][x];
					WharfChipModel model = chip.GetModel();
					if (model == null) {
						continue;
					}
					if (model.type_ == 2) {
						chip.drawInfo_[WharfChip.FRAME] = (sbyte)((chip.drawInfo_[WharfChip.FRAME] + 1) % apdat_.resWharfChip_.seb[model.seb_].GetMaxFrame());
					}
					else if (model.type_ == 4) {
						chip.drawInfo_[WharfChip.FRAME] = (sbyte)(beachFrame_ % apdat_.resWharfChip_.seb[model.seb_].GetMaxFrame());
					}
				}
			}
		}

		public override ChipBase[][] GetMapChips() {
			return mapchips_;
		}

		/// <summary>
		/// Needs the tile grid. The slope pass runs first, then the three lists are rebuilt from
		/// scratch.
		/// </summary>
		public override void UpdataMapInfo() {
			base.UpdataMapInfo();
			if (mapchips_ == null){
				return;
			}
			AdjustSlop();
			parentChips_ = new Vector();
			hideParentChip_ = new Vector();
			shopChips_ = new Vector();
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					WharfChip chip = mapchips_[y][x];
					WharfChipModel model = chip.GetModel();
					
					// Shop tiles are collected before the model check, so an area parent with no
					// model of its own still qualifies when its block type_ is 1 and the area is
					// built.
					if (chip.IsOpenArea() && chip.areaParent_ != null && chip == chip.areaParent_) {
						WharfArea area = chip.GetArea();
						if (area != null) {
							if (area.GetBlock().type_ == 1 && area.isBuild_ == 1) {
								shopChips_.AddElement(chip);
							}
						}
					}
					if (model == null) {
						continue;
					}
					if (chip.areaParent_ != null) {
						if (chip == chip.areaParent_) {
							parentChips_.AddElement(chip);
						}
					}
					if (chip.hideID_ != -1 && chip.hideParrent_ == 0)  {
						hideParentChip_.AddElement(chip);
					}
				}
			}
		}
		
		/// <summary>
		/// Linear scan that compares areas by reference.
		/// </summary>
		public WharfChip GetAreaParentChip(WharfArea area) {
			for (int i=0; i<parentChips_.Size(); i++) {
				WharfChip chip = (WharfChip)parentChips_.ElementAt(i);
				if ((WharfArea)chip.GetArea() == area) {
					return chip;
				}
			}
			return null;
		}

		/// <summary>
		/// Makes screen coordinates relative to the wharf position before the cell lookup.
		/// </summary>
		public int[] GetWharfOffsetCellLocation(int x, int y) {
			x -= (int)parent_.x_;
			y -= (int)parent_.y_;
			return GetCellLocation(x, y);
		}

		/// <summary>
		/// Returns the shared getChipPosTmp_ buffer, which the next call overwrites. The value is
		/// the tile's draw point, lifted by its height and moved by the wharf position, or null
		/// outside the map.
		/// </summary>
		public int[] GetChipPos(int ax, int ay) {
			if (CheckRange(ax, ay)) {
				getChipPosTmp_[0] = mapchips_[ay][ax].GetDrawX();
				getChipPosTmp_[1] = mapchips_[ay][ax].GetDrawY() - (mapchips_[ay][ax]).GetHeight();
				getChipPosTmp_[0] += (int)parent_.x_;
				getChipPosTmp_[1] += (int)parent_.y_;
				return getChipPosTmp_;
			}
			return null;
		}

		public override int CheckRoute(ChipBase chip, int angle)  {
			return 0;
		}

		public override void DrawOffScreen(bririlin.unity.ui.Graphics g, int viewX, int viewY, int viewW, int viewH, int ofX, int ofY) {
		}
		
		/// <summary>
		/// Consumes the tiles and option rows recorded by the last SetDrawArea, so it must run
		/// after it. Depth anchors a model at its far corner: ((x-(w-1))+(y-(h-1)))*29 plus
		/// (h-1)*29/2, with the tile height added on top. For example, a 2x2 model at (5,6) gives
		/// 261+14=275.
		/// </summary>
		public void RegistZSort(int ofX,int ofY, int drawW,int drawH) {
			bool snowfg = parent_.GetCity() != null && parent_.GetCity().snowLand_ == 0;
			for (int i=0; i<drawChipCount_; i++) {
				int drawx = drawChips_[i][0];
				int drawy = drawChips_[i][1];

				WharfChip chip = mapchips_[drawy][drawx];
				WharfChipModel model = chip.GetModel();

				int x = chip.GetDrawX()+(int)parent_.x_;
				int y = chip.GetDrawY()+(int)parent_.y_;

				int w = model.sizeW_;
				int h = model.sizeH_;
				//z-sortがスペースで見えなくなるのを防ぐ
				int depth = ((drawx-(w-1))*SIZE_H)+((drawy-(h-1))*SIZE_H);
				depth += (h-1)*SIZE_H/2;
				int depth2 = depth;
				int charthei = chip.GetHeight();
				depth2+=charthei;

				// Draws the side wall when SetDrawArea chose one. The sprite frame is the height
				// level times 3 plus the wall frame. Both wall heights travel in one int, down in
				// the low 16 bits and right in the high bits. Hidden tiles use a fixed wall
				// resource.
				int[] info = optInfo_[i];
				if (info[OPT_FRAME] != -1) {
					if (chip.IsOpenArea()) {
						apdat_.InsertGameObject(0,
								STEP_Y, (info[OPT_H_DOWN]|(info[OPT_H_RIGHT]<<16)),
								y + depth2 - charthei, model.heightSeb_, chip.drawInfo_[0]*3 + info[OPT_FRAME], x + ofX, y  + ofY - charthei);
					} else {
						apdat_.InsertGameObject(0, 27, (info[OPT_H_DOWN]|(info[OPT_H_RIGHT]<<16)),
								y + depth2 - charthei, 64, chip.drawInfo_[0]*3 + info[OPT_FRAME], x + ofX, y  + ofY - charthei);
					}
				}

				WharfArea area = chip.GetArea();

				// Exactly one body is drawn per tile: an under-construction area, a hidden
				// placeholder, a stairway with its direction as frame, a type 1 area block with
				// the snow flag, or an animated model.
				if (area!=null && area.isBuild_ == 0) {
					apdat_.InsertGameObject(0, 5, 0,
							y + depth2,1, area.GetBuildFrame() , x + ofX, y  + ofY - charthei);
				} else if (!chip.IsOpenArea()) {
					apdat_.InsertGameObject(0, 5, 0,
							y + depth2,63,0 , x + ofX, y  + ofY - charthei);
				} else if (model.type_ == 1) {
					apdat_.InsertGameObject(0, 14,
							model.id_, y + depth2, model.seb_, (int)chip.drawInfo_[1] , x + ofX, y  + ofY - charthei);
				} else {
					if (area != null && area.GetBlock().type_ == 1) {
						apdat_.InsertGameObject(0, 26,
								y + depth2, snowfg ? (0): (1), 0, x + ofX, y + ofY - charthei, chip);
					} else {
						int frame = chip.drawInfo_[WharfChip.FRAME] % apdat_.resWharfChip_.seb[model.seb_].GetMaxFrame();
						// Type 0 follows beachFrame_, type 3 alternates two frames every 20 loops,
						// and other types use their own frame counter.
						if (model.type_ == 0) {
							frame = beachFrame_ % apdat_.resWharfChip_.seb[model.seb_].GetMaxFrame();
						} else if (model.type_ == 3) {
							frame = beachFrame_ % 2;
						}
						apdat_.InsertGameObject(0, 14,
								model.id_, y + depth2, model.seb_ , frame, x + ofX, y  + ofY - charthei);
					}

					//スロープ出力
					if (!apdat_.CheckQuality()) {
						continue;
					}
					if (model.heightSeb_ != -1 && chip.drawInfo_[WharfChip.SLOPE_FRAME] != 0) {
						for (int j=0; j<WharfChip.SLOPE_DIR_LIST.Length; j++) {
							int _j = WharfChip.SLOPE_FRM_LIST[j];
							if (Lib.BitCheck(chip.drawInfo_[WharfChip.SLOPE_FRAME],
													WharfChip.SLOPE_DIR_LIST[_j])) {
								apdat_.InsertGameObject(0, 14,
										model.id_, y + depth2 + WharfChip.SLOPE_DEPTH_LIST[_j], model.heightSeb_ + 7, _j, x + ofX, y  + ofY - charthei);
							}
						}
					}
				}
			}
		}

		public override int GetDepth(float x,float y) {
			return GetDepth((int)x, (int)y);
		}
		
		/// <summary>
		/// Uses the same depth formula as RegistZSort, with the given screen y instead of the tile
		/// height, so a point sorts among the tiles. Outside the map or on empty ground the size is
		/// 1x1; for example, cell (3,4) gives local y+203. The wharf offset is added back at the
		/// end.
		/// </summary>
		public override int GetDepth(int x,int y) {
			x -= (int)parent_.x_;
			y -= (int)parent_.y_;
			int[] dl = GetCellLocation(x,y);
			int ax = dl[0];
			int ay = dl[1];

			WharfChipModel model =  null;
			int w = 1;
			int h = 1;

			WharfChip chip = null;
			if (CheckRange(ax, ay)) {
				chip = mapchips_[ay][ax];
				model =  chip.GetModel();
			}
			if (model != null) {
				w = model.sizeW_;
				h = model.sizeH_;
			}
			if (w < 1) {
				w = 1;
			}
			if (h < 1) {
				h = 1;
			}

			int d = y+(((ax-(w-1))*SIZE_H)+((ay-(h-1))*SIZE_H));
			d += (h-1)*SIZE_H/2;
			return d + (int)parent_.y_;
		}

		/// <summary>
		/// Collects modelled tiles whose hide record id_ equals index.
		/// </summary>
		public Vector GetHideAreaChips(int index) {
			Vector v = new Vector();
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					WharfChip chip = mapchips_[y][x];
					if (chip.GetModel() == null) {
						continue;
					}
					WharfHide hide = chip.GetHideModel();
					if (hide == null) {
						continue;
					}
					if (hide.id_ == index) {
						 v.AddElement(chip);
					}
				}
			}
			return v;
		}

		public override void RegistZSort(int ofX, int ofY) {
		}

		/// <summary>
		/// optInfo_ is allocated once at the size of drawChips_ and afterwards grows along with it.
		/// Unless forced, nothing is recomputed while the camera-shifted view is unchanged.
		/// </summary>
		public override void SetDrawArea(int viewX,int viewY,int viewW,int viewH,int camX, int camY, int chipOfX, int chipOfY,  bool force) {
			if (optInfo_ == null) {
				this.optInfo_ = JTool.MakeArray<int[][]>(this.drawChips_.Length, OPT_END);
			}
			viewX += camX;
			viewY += camY;
			if (!force) {
				if(oldViewAreaX_ == viewX && oldViewAreaY_ == viewY
					&& oldViewAreaW_ == viewW && oldViewAreaH_ == viewH) {
					return;
				}
			} 
			
			//setup osld ViewArea
			oldViewAreaX_ = viewX;
			oldViewAreaY_ = viewY;
			oldViewAreaW_ = viewW;
			oldViewAreaH_ = viewH;
			drawChipCount_ = 0;
			
				//描画領域のchipをとる
			for (int y=0; y<mapchips_.Length; y++) {
				for (int x=0; x<mapchips_[y].Length; x++) {
					//chipの表示情報を取る
					WharfChip chip = mapchips_[y][x];
					if (chip.forceHide_) {
						continue;
					}
					WharfChipModel model = chip.GetModel();
					
					if (model == null) {
						continue;
					}
					// Tiles whose bounding box misses the view are skipped.
					int[] bbox = chip.GetBBox();
					int bboxX = bbox[0] + chipOfX;
					int bboxY = bbox[1] + chipOfY;
					if (bboxX > viewX + viewW
						|| bboxY > viewY + viewH
						|| bboxX + bbox[2] < viewX
						|| bboxY + bbox[3] < viewY) {
						continue;
					} 
					
					bool next = false;
					
					int opt0 = -1;  //フレーム
					int opt1 = -1;  //右階段
					int opt2 = -1;  //下階段

					// For raised tiles, angleHeight_ marks each direction whose neighbour is lower
					// or off the map. next becomes true once any neighbour is off the map or at a
					// different height.
					int charthei = chip.GetHeight();
					if (0 < charthei) {
						angleHeight_[0] = false;
						angleHeight_[2] = false;
						angleHeight_[3] = false;
						angleHeight_[1] = false;

						bool first = true;
						next = false;
						
						//周りの高さと比較して横壁チェック
						for (int j=0; j<Lib.DIR_LIST.Length; j++) {
							angleHeight_[j] = true;
							bool eq = true;
							if (Lib.CheckLength(mapchips_,x + Lib.DIR_LIST[j][0], y + Lib.DIR_LIST[j][1])) {
								WharfChip hchip =  mapchips_[y + Lib.DIR_LIST[j][1]][x + Lib.DIR_LIST[j][0]];
								WharfChipModel hmodel = hchip.GetModel();

								if (hmodel != null && hmodel.heightSeb_ == 0 && hmodel.heightSeb_ != model.heightSeb_) {
									angleHeight_[j] = hchip.GetHeight() < charthei;
								} else {
									angleHeight_[j] = hchip.GetHeight() < charthei;
								}
								if (first) {
									eq = !(hchip.GetHeight() == charthei);
								}
							}
							if (first) {
								if (eq) {
									first = false;
									next = true;
								}
							}
						}
						//上右以外は横壁ないので描画しない
						if (angleHeight_[1] || angleHeight_[2]) {
							if (model.heightSeb_ != -1) {
							
							opt0 = 0;
							if (angleHeight_[2] && angleHeight_[1]) {
								opt0 = 2;
							}
							else if (angleHeight_[1]) {
								opt0 = 1;
							}

							opt1 = 0;
							opt2 = 0;
							if (angleHeight_[1] &&  Lib.CheckLength(mapchips_, x + 1, y)) {
								WharfChipModel nmodel = mapchips_[y][x+1].GetModel();
								if (nmodel != null && nmodel.heightSeb_ == 0) {
									opt1 = charthei + STEP_Y;
								} else {
									opt1 = (charthei - mapchips_[y][x+1].GetHeight()) + STEP_Y;
								}
							}
							if (angleHeight_[2] &&  Lib.CheckLength(mapchips_, x, y + 1)) {
								WharfChipModel nmodel = mapchips_[y + 1][x].GetModel();
								if (nmodel != null && nmodel.heightSeb_ == 0) {
									opt2 = charthei + STEP_Y;
								} else {
									opt2 = (charthei - mapchips_[y + 1][x].GetHeight()) + STEP_Y;
								}
							}
							}
						}

						// A lower modelled tile on the (x-1,y-1) diagonal also sets next.
						if (!next && Lib.CheckLength(mapchips_, (x-1), (y-1))) {
							WharfChip nchip = mapchips_[y-1][x-1];
							WharfChipModel nmodel = nchip.GetModel();
							if (nmodel != null && nchip.GetHeight() < charthei) {
								next = true;
							}
						}
						
					}
					// Both arrays grow by 100 rows together and keep their existing rows, so
					// indexes stay paired.
					if (drawChips_.Length <= drawChipCount_) {
						sbyte[][] tmp = new sbyte[drawChips_.Length+100][];
						int[][] otmp = new int[tmp.Length][];
						for (int i=0; i<tmp.Length; i++) {
							if (i < drawChips_.Length) {
								tmp[i] = drawChips_[i];
								otmp[i] = optInfo_[i];
							} else {
								tmp[i] = new sbyte[2];
								otmp[i] = new int[OPT_END];
							}
						}
						drawChips_ = tmp;
						optInfo_ = otmp;
					}
					// Coordinates are stored as sbyte, so they come back unchanged only up to 127.
					drawChips_[drawChipCount_][0] = (sbyte)x;
					drawChips_[drawChipCount_][1] = (sbyte)y;

					int[] size = apdat_.resWharfChip_.seb[model.seb_].GetBoundingRect();
					optInfo_[drawChipCount_][OPT_FRAME] = opt0;
					optInfo_[drawChipCount_][OPT_H_RIGHT] = opt1;
					optInfo_[drawChipCount_][OPT_H_DOWN] = opt2;
					// OPT_DRAW is 1 only when next stayed false and the sprite is exactly one tile
					// high (29 px).
					optInfo_[drawChipCount_][OPT_DRAW] = ((next || size[3] != SIZE_H)) ? 0:1;

					drawChipCount_++;
				}
			}
			
		}
	}
}
