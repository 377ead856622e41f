/*
 * Holds a ship's interior as a grid of ShipInChip and runs its per-frame update, its drawing and
 * the bookkeeping derived from the grid. A map is built in one of two ways. Create and the public
 * constructor parse a text archive and then place the corner stairway chips. Load reads a binary
 * stream, and LoadFinal must then run to resolve saved human indices and refresh state.
 * UpdataMapInfo rescans the grid into per-type lists, marks boxed-in buildings as impassable and,
 * by default, calls ColParam to recompute each building's effects from buildings within three
 * cells. Drawing projects array cells to isometric screen positions and queues sprites with depth
 * keys into the shared game object list.
 */
using System;

using ext.util;
using java.lang;
using java.util;
using java.io;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.secure;
using game;
using data;

using Graphics = bririlin.unity.ui.Graphics;
using Random = bririlin.unity.util.Random;
using Math = java.lang.JMath;

namespace game.map {
/// <summary>
/// Members used here but not declared here, such as drawChips_, drawChipCount_, curX_, curY_,
/// apdat_ and GetCellLocation, come from the base class, whose constructor receives the chip size
/// and the isometric steps.
/// </summary>
public class ShipInMap : MapBase {
    /** チップのサイズ */
    public const int CHIP_W = 60;

    /** チップのサイズ */
    public const int CHIP_H = 29;

    /// <summary>
    /// RegistZSort and GetDepth advance depth by SIZE_H for each cell moved along either axis.
    /// </summary>
    public const int SIZE_W = 60;
    public const int SIZE_H = 29;

    /// <summary>
    /// Half a chip width (30). One cell along x moves the drawing by +30,+15 pixels, and one cell
    /// along y by -30,+15, so cell (2,1) sits at (30,45) before the view offset.
    /// </summary>
    public const int STEP_X = (CHIP_W >> 1);
    public const int STEP_Y = 15;

    /// <summary>
    /// Indexed as [y][x]. On a map made by the private constructor it stays null until Load has
    /// read every chip.
    /// </summary>
    public ShipInChip[][] mapchips_ = null;

    /// <summary>
    /// Passed to every chip as it is created, and selects which corners BuildStairway turns into
    /// stairways. Save writes it first.
    /// </summary>
    public short level_ = 0;

	/** 試験項目に入っているマップチップ */
	public java.util.Vector analyzeChips_ = null;
	/// <summary>
	/// UpdataMapInfo replaces all of these lists on each call, so a reference kept across a call
	/// points at the old list. Every entry is the parent chip of a building.
	/// </summary>
	public java.util.Vector bedRoomChips_ = null;
	public java.util.Vector monsterBedRoomChips_ = null;
	public java.util.Vector visitChips_ = null;
	public java.util.Vector stairwayUpChips_ = null;
	public java.util.Vector stairwayDownChips_ = null;
	public java.util.Vector prisonChips_ = null;
	public java.util.Vector buildPos_ = null;
	public java.util.Vector buildAllPos_ = null;
	public java.util.Vector warehouseChips_ = null;
	/// <summary>
	/// Four slots indexed by the model's shopType_. Only type-4 buildings that are not under
	/// construction are filed here.
	/// </summary>
	public java.util.Vector[] shopChips_ = null;
	/// <summary>
	/// Five slots indexed by bedRoomType_, filled under the same condition as shopChips_.
	/// </summary>
	public java.util.Vector<ShipInChip>[] bedTypeChip_ = null;
	/// <summary>
	/// Buildings whose every in-bounds neighbour cell holds a building, as found by
	/// CheckCircleRoad.
	/// </summary>
	public java.util.Vector<ShipInChip> noRoadChips_ = null;

	/// <summary>
	/// Non-null only between Load and LoadFinal. Each entry is an object[] of a ShipInBuild and an
	/// int[] of human indices to resolve.
	/// </summary>
	public java.util.Vector loadFinalScr_ = null;

    // ------------------------------------------------------------
	// ● マップの作成
	/** 
	 *	マップの作成 
	 */
    public ShipInMap(ext.util.StringArrayStream sa, int level) : base(1, CHIP_W, CHIP_H, STEP_X, STEP_Y) {
        level_ = (short)level;
        // The first line gives grid width then height, separated by a tab. Each following
        // sub-stream describes one chip, read row by row.
        string[] sizeStr = bririlin.unity.util.StringUtil.Split(sa.GetString(), "\t");
        int sizeW = java.lang.JInteger.ParseInt(sizeStr[0]);
        int sizeH = java.lang.JInteger.ParseInt(sizeStr[1]);
		this.mapchips_ = java.util.JTool.MakeArray<ShipInChip[][]>(new int[] {sizeH, sizeW});

        for (int y = 0; y < sizeH; y++) {
            for (int x = 0; x < sizeW; x++) {

                this.mapchips_[y][x] = 
                        new ShipInChip(sa.GetStringArrayStream(), x, y, level);
            }
        }

        // 階段配置
        BuildStairway(level);
    }

    /// <summary>
    /// Only Load uses this constructor; Load fills level_, mapchips_ and the cursor itself, and no
    /// stairway placement runs.
    /// </summary>
    private ShipInMap() : base(1, CHIP_W, CHIP_H, STEP_X, STEP_Y) {
    }

    /// <summary>
    /// Reads a record from record store 1, inflates it as an archive, and uses modelID as a
    /// zero-based index into the newline-separated list.inf to pick the ship file to parse. An
    /// index past the end of that list fails the array access.
    /// </summary>
    public static ShipInMap Create(int modelID, int level) {
		ext.util.Lib.Gc();
        JarInflater jar = null;
		RecordStore rs = null;
		
		rs = RecordStore.OpenRecordStore(1);
		byte[] data = rs.ReadRecord(7);
		rs.CloseRecordStore();
		
		jar = new JarInflater(data);
		data = null;
		ext.util.Lib.Gc();
		
		string[] shipList = bririlin.unity.util.StringUtil.Split(JString.New(jar.GetData("list.inf")), "\n", true);
		ShipInMap map = new ShipInMap(
				new ext.util.StringArrayStream(JString.New(jar.GetData(shipList[modelID])), "\n"), level);

		return map;
    }

    /// <summary>
    /// Builds every chip that has no building yet, using its own modelID_. The exception is the
    /// corner cells of the first and last columns, which become model 1 with a direction in frame_.
    /// On level 0 the top corners get frame 2 and the bottom corners frame 0; on level 1 both get
    /// frame 1; on any other level the corners keep their own model. UpdataMapInfo later files
    /// type-1 chips with frame 1 or 2 as upward stairs and 0 or 2 as downward stairs.
    /// </summary>
    public void BuildStairway(int level) {
        for (int y = 0; y < this.mapchips_.Length; y++) {
            for (int x = 0; x < this.mapchips_[y].Length; x++) {
                ShipInChip chip = this.mapchips_[y][x];
                if (chip.building_ != null) {
                    continue;
                }

                int model = chip.modelID_;

                // 外壁か？
                int frame = -1;
                if (x == 0 || x == this.mapchips_[y].Length - 1) {
                    if (level == 0) {
                        if (y == 0) {

                            frame = 2;
                        } else if (y == this.mapchips_.Length - 1) {

                            frame = 0;
                        }
                    } else if (level == 1) {
                        if (y == 0 || y == this.mapchips_.Length - 1) {

                            frame = 1;
                        }
                    }
                }
                if (frame != -1) {
                    model = 1;
                }

                chip.Build(this, model, 1);

                // ドアに方向をつける
                if (model == 1) {
                    chip.frame_ = frame;
                }
            }
        }
    }

    public override ChipBase[][] GetMapChips() {

        return this.mapchips_;
    }

	// ------------------------------------------------------------
	// ● 更新・描画
	public override void Frame() {
		// Runs once per game frame. It advances the timers of blocked markers, sets the worker
		// flag on construction sites that no human is working, and steps animated buildings to
		// their next frame.
		for (int y = 0; y < this.mapchips_.Length; y++) {
			for (int x = 0; x < this.mapchips_[y].Length; x++) {
				ShipInChip chip = this.mapchips_[y][x];
				if (chip.noRoad_ == 0) {
					// Only impassable chips count up. The modulo wraps the timer to 0 just as it
					// reaches int.MaxValue, so it never overflows.
					chip.noRoadTime_ = (chip.noRoadTime_ + 1) % int.MaxValue;
				}

				// 建物設置
				if (chip.building_ == null) {
					continue;
				}

                // 建物設置中の人物は建築フラグをおろす
                if (chip.building_.parentChip_ == chip && chip.building_.IsBuild()) {
                    bool onWork = false;
                    for (int i = 0; i < apdat_.humans_[0].Size(); i++) {
                        Human hum = (Human)apdat_.humans_[0].ElementAt(i);
                        if (hum.GetWorkBuildChip() == chip) {
                            onWork = true;
                            break;
                        }
                    }
                    if (!onWork) {
                        chip.building_.buildWorker_ = 1;
                    }
                }

                data.ShipInChipModel mdl = chip.GetModel();
				// 動く建物データはアニメーション
				if (mdl.type_ == 10
						|| mdl.id_ == 56) {
					
					// Type-10 models and model id 56 advance one frame per call and wrap after the
					// last frame of their sprite set; with 4 frames the sequence is 0,1,2,3,0.
					chip.frame_ = (chip.frame_ + 1) % 
							apdat_.resShipInChip_.seb[mdl.seb_].GetMaxFrame();
				}
			}
		}
	}

	/// <summary>
	/// The default refresh also recomputes building effects through ColParam.
	/// </summary>
	public override void UpdataMapInfo() {
		this.UpdataMapInfo(true);
	}

	/**
	 *	条件付きマップ情報更新
	 *	@param param 環境設定条件
	 */
	public void UpdataMapInfo(bool param) {
		// The base refresh runs first. A map that has no chips yet, as during Load, stops here and
		// keeps its old lists.
		base.UpdataMapInfo();
		if (this.mapchips_ == null) {
			return;
		}
		// 試験項目の情報を保存していく
		this.analyzeChips_ = new java.util.Vector();
		this.bedRoomChips_ = new java.util.Vector();
		this.monsterBedRoomChips_ = new java.util.Vector();
		this.visitChips_ = new java.util.Vector();
		this.buildPos_ = new java.util.Vector();
		this.stairwayUpChips_ = new java.util.Vector();
		this.stairwayDownChips_ = new java.util.Vector();
		this.warehouseChips_ = new java.util.Vector();
		this.prisonChips_ = new java.util.Vector();
		this.buildAllPos_ = new java.util.Vector();
		this.shopChips_ = new java.util.Vector[4];
		for (int i = 0; i < this.shopChips_.Length; i++) {
			this.shopChips_[i] = new java.util.Vector();
		}
		this.bedTypeChip_ = new java.util.Vector<ShipInChip>[5];
		for (int i = 0; i < this.bedTypeChip_.Length; i++) {
			this.bedTypeChip_[i] = new java.util.Vector<ShipInChip>();
		}

		for (int y = 0; y < this.mapchips_.Length; y++) {
			for (int x = 0; x < this.mapchips_[y].Length; x++) {

				ShipInChip chip = this.mapchips_[y][x];
				// Every chip is reset to passable with its marker timer zeroed. CheckCircleRoad
				// below re-marks the boxed-in buildings, so the flags follow the current layout.
				chip.noRoad_ = 1;
				chip.noRoadTime_ = 0;
				// Only the parent chip of each building is classified, so a multi-cell building
				// appears at most once per list.
				if (!chip.IsBuildParentChip()) {
					continue;
				}
				data.ShipInChipModel mdl = chip.building_.GetModel();
				
				if (mdl.buildNone_ == 1) {
					this.buildAllPos_.AddElement(chip);
				}
				// A type-4 building goes into bedRoomChips_ even while under construction, but
				// into the shop and bed-type slots only once it is finished. CheckLength skips any
				// index outside the four and five slots.
				if (mdl.type_ == 4) {
					this.bedRoomChips_.AddElement(chip);
					if (!chip.building_.IsBuild()) {
						if (Lib.CheckLength(this.shopChips_, mdl.shopType_)) {
							this.shopChips_[mdl.shopType_].AddElement(chip);
						}
						if (Lib.CheckLength(this.bedTypeChip_, mdl.bedRoomType_)) {
							this.bedTypeChip_[mdl.bedRoomType_].Add(chip);
						}
					}
				} else if (mdl.type_ == 11) {
					this.monsterBedRoomChips_.AddElement(chip);
				}
				// Being under construction takes precedence over type: such a site goes to
				// buildPos_ (and to the type-4 or type-11 list above), never to the stairway,
				// warehouse, prison or visit lists.
				if (chip.building_.IsBuild()) {
					this.buildPos_.AddElement(chip);
				} else if (mdl.type_ == 1) {
					if (chip.frame_ == 1 || chip.frame_ == 2) {
						this.stairwayUpChips_.AddElement(chip);
					}
					if (chip.frame_ == 0 || chip.frame_ == 2) {
						this.stairwayDownChips_.AddElement(chip);
					}
				} else if (mdl.type_ == 12
						|| mdl.type_ == 13) {

					this.warehouseChips_.AddElement(chip);
				} else if (mdl.type_ == 14) {
					this.prisonChips_.AddElement(chip);
				} else if (mdl.visitNone_ == 1) {
					// visitNone_ is tested last, so stairway, warehouse and prison types are never
					// visit chips. analyzeChips_ is the type-7 subset of visitChips_.
					this.visitChips_.AddElement(chip);
					if (mdl.type_ == 7) {
						this.analyzeChips_.Add(chip);
					}
				}
			}
		}

		// 移動出来ない場所を洗い出す
		java.util.Vector vec = new java.util.Vector();
		vec.Add(this.bedRoomChips_);
		for (int j = 0; j < this.shopChips_.Length; j++) {
			vec.Add(this.shopChips_[j]);
		}
		vec.Add(this.visitChips_);

		this.noRoadChips_ = new java.util.Vector<ShipInChip>();
		for (int i = 0; i < vec.Size(); i++) {
			java.util.Vector _vec = vec.ElementAt(i) as java.util.Vector;
			for (int j = 0; j < _vec.Size(); j++) {
				ShipInChip chip = _vec.ElementAt(j) as ShipInChip;
				data.ShipInChipModel mdl = chip.GetModel();
				this.CheckCircleRoad(chip, this.noRoadChips_);
			}
		}

		// ColParam itself calls UpdataMapInfo(false), and that false stops the two methods from
		// calling each other endlessly.
		if (param) {
			ColParam(false);
		}
	}
	
	/// <summary>
	/// Marks a building impassable when every in-bounds neighbour from Lib.DIR_LIST, around every
	/// cell of its area, holds a building. Off-map cells do not count as open, so a building
	/// against the hull only needs its inner neighbours filled. The first empty neighbour found
	/// returns at once and leaves the chip passable.
	/// </summary>
	private void CheckCircleRoad(ShipInChip chip, java.util.Vector<ShipInChip> vec) {
		if (chip == null || chip.GetModel() == null 
				|| !chip.IsBuildParentChip()) {
			return;
		}
		data.ShipInChipModel mdl = chip.GetModel();
		ShipInBuild build = chip.building_;
		ShipInChip[][] areaChips = build.areaChips_;
		for (int i = 0; i < areaChips.Length; i++) {
			for (int j = 0; j < areaChips[i].Length; j++) {
				int ax = areaChips[i][j].GetAX();
				int ay = areaChips[i][j].GetAY();
				for (int n = 0; n < ext.util.Lib.DIR_LIST.Length; n++) {
					if (Lib.CheckLength(
							this.mapchips_, ax + Lib.DIR_LIST[n][0], ay + Lib.DIR_LIST[n][1])) {
						ShipInChip _chip = this.mapchips_[ay + Lib.DIR_LIST[n][1]][ax + Lib.DIR_LIST[n][0]];
						if (_chip.building_ == null) {
							return;
						}
					}
				}
			}
		}
		chip.noRoad_ = 0;
		// Starting the timer at 100 makes RegistZSort's blinking marker visible at once. The
		// marker shows while noRoadTime_/100 is odd, so it is on for 100 frames, then off for 100.
		chip.noRoadTime_ = 100;
		vec.Add(chip);
	}
	
    // ------------------------------------------------------------
	// ● ルート移動処理
	
	/**
	 *	移動可能な場所かどうかをチェックする
	 *	@param chip 移動先のチップデータ
	 *	@param angle 方向
	 *	@return 0.障害物有  1.何もない  2.袋小路
	 */
	public override int CheckRoute(ChipBase chip, int angle) {
		return 0;
	}

    // ------------------------------------------------------------
	// ● 描画 (船内マップ→カメラビューを使用しているので、ViewportMapは必要ない)
	public void Draw(bririlin.unity.ui.Graphics g, int ofx, int ofy) {
		// Draws every chip in row order, with no culling and no depth sorting.
		for (int y = 0; y < this.mapchips_.Length; y++) {
			for (int x = 0; x < this.mapchips_[y].Length; x++) {
				this.mapchips_[y][x].Draw(g, ofx, ofy);
			}
		}
	}
	
	/// <summary>
	/// Draws the hull edge sprites along all four sides, then draws the visible type-0 chips
	/// directly. RegistZSort skips type 0, so this is the only place those chips are drawn.
	/// </summary>
	public override void DrawOffScreen(bririlin.unity.ui.Graphics g, int viewX, int viewY, int viewW, int viewH,
			int ofx, int ofy) {
		// とりあえず外壁テスト
		int x = 0;
		// Left column (x = 0) uses sprite set 1 frame 0; top row, set 1 frame 1; right column, set
		// 0 frame 0; bottom row, set 0 frame 1.
		for (int y = 0; y < this.mapchips_.Length; y++) {

            int px = x;
            int py = y;

            // Isometric projection: for example, cell (0,3) lands at (-90,45).
            int __x = (px * STEP_X) - (py * STEP_X);	// 位置X
            int __y = (py * STEP_Y) + (px * STEP_Y);	// 位置Y

            apdat_.resShipInChip_.DrawSeb(g, __x + ofx, __y + ofy, 1, 0);
		}
		int y2 = 0;
		for (int x2 = 0; x2 < this.mapchips_[0].Length; x2++) {

            int px = x2;
            int py = y2;

            int __x = (px * STEP_X) - (py * STEP_X);	// 位置X
            int __y = (py * STEP_Y) + (px * STEP_Y);	// 位置Y
            apdat_.resShipInChip_.DrawSeb(g, __x + ofx, __y + ofy, 1, 1);
		}
		x = this.mapchips_[0].Length - 1;
		for (int y = 0; y < this.mapchips_.Length; y++) {

            int px = x;
            int py = y;

            int __x = (px * STEP_X) - (py * STEP_X);	// 位置X
            int __y = (py * STEP_Y) + (px * STEP_Y);	// 位置Y

            apdat_.resShipInChip_.DrawSeb(g, __x + ofx, __y + ofy, 0, 0);
		}
		y2 = this.mapchips_.Length - 1;
		for (int x2 = 0; x2 < this.mapchips_[0].Length; x2++) {

            int px = x2;
            int py = y2;

            int __x = (px * STEP_X) - (py * STEP_X);	// 位置X
            int __y = (py * STEP_Y) + (px * STEP_Y);	// 位置Y
            apdat_.resShipInChip_.DrawSeb(g, __x + ofx, __y + ofy, 0, 1);
		}
		
		for (int i = 0; i < this.drawChipCount_; i++) {
			int _x = this.drawChips_[i][0];
			int _y = this.drawChips_[i][1];
			ShipInChip chip = this.mapchips_[_y][_x];
			data.ShipInChipModel mdl = chip.GetModel();
			if (mdl.type_ == 0) {
				chip.Draw(g, ofx, ofy);
			}
		}
	}
	
	/// <summary>
	/// For each visible chip, draws direction marker j (sprite 6 of resGame_) wherever
	/// neighborRouteCost_[1][j] is zero or more, 10 pixels below the chip's draw position.
	/// </summary>
	public void DrawNode(bririlin.unity.ui.Graphics g, int ofx, int ofy) {
		for (int i = 0; i < this.drawChipCount_; i++) {
			int _x = this.drawChips_[i][0];
			int _y = this.drawChips_[i][1];
			ShipInChip chip = this.mapchips_[_y][_x];
			
			for (int j = 0; j < main.AppData.DIRECT1.Length; j++) {
				if (0 <= chip.neighborRouteCost_[1][j]) {
					apdat_.resGame_.DrawSeb(g, chip.GetDrawX() + ofx, chip.GetDrawY() + (ofy + 10), 6, j);
				}
			}
		}
	}

    /// <summary>
    /// Queues each visible non-floor chip into the shared object list with a depth key instead of
    /// drawing it. A site under construction queues its construction frame and, unless it is being
    /// rebuilt, a work mark. A finished building queues its sprites from the parent chip only,
    /// followed by warehouse items, prison captives and the bedroom marker.
    /// </summary>
    public override void RegistZSort(int ofX, int ofY) {
        // カメラビューに映っているチップ情報をダイレクトで描画
        for (int i = 0; i < this.drawChipCount_; i++) {
            int _x = this.drawChips_[i][0];
            int _y = this.drawChips_[i][1];
            ShipInChip chip = this.mapchips_[_y][_x];
            data.ShipInChipModel mdl = chip.GetModel();
            ShipInBuild build = chip.building_;
            // Type-0 chips are drawn by DrawOffScreen instead.
            if (mdl == null || mdl.type_ == 0) {
                continue;
            }

            // 描画位置(画面中央基準)
            int x = chip.GetDrawX();
            int y = chip.GetDrawY();

            // 描画位置(画面左上基準)
            int __x = x + ofX;
            int __y = y + ofY;

            // Depth is measured from the building's top-left cell, because the parent chip is its
            // bottom-right corner (see CheckBuild). For example, a 2x2 model parented at (5,4)
            // gives (4+3)*29 = 203.
            int depth = (((chip.GetAX() - (mdl.sizeW_ - 1)) * SIZE_H) + ((chip.GetAY() - (mdl.sizeH_ - 1)) * SIZE_H));
            // 障害物通知マーカーは必ず表示
            if (chip.noRoad_ == 0 && chip.noRoadTime_ / 100 % 2 == 1) {
                // The marker bobs by noRoadTime_/12 % 3, that is 0 to 2 pixels, and uses the
                // largest possible depth key.
                apdat_.InsertGameObject(0, SIZE_H, 53, int.MaxValue,
                        0, 0, __x + STEP_X, __y + chip.noRoadTime_ / 12 % 3 - STEP_Y);
            }

            // A site under construction takes its depth from its own cell rather than the top-left
            // corner, and this branch runs for every cell of the site, not just the parent.
            if (build != null && build.IsBuild()) { // 建設中はここから先実行しない
                // 建物が奥行きになってる
                depth = (chip.GetAX() * SIZE_H) + (chip.GetAY() * SIZE_H);
                apdat_.InsertGameObject(
                        0, 5, 0, y + depth, 1,
                        build.GetBuildFrame(), __x, __y);

                if (build.reBuild_ == 0) {    // 再建築中は作業工事マークは必要なし
                    apdat_.InsertGameObject(0, 5, 0, int.MaxValue,
                            75, apdat_.resGame_.seb[75].GetCurFrame(), __x + STEP_X, __y - 20);
                }
                continue;
            } else if (!chip.IsBuildParentChip()) {
                continue;   // 船内建物は親しかここから先実行しない
            }

            // Sprites come from the model's sprite set at the chip's current frame. A bedroom
            // model passes flip 0 when no human house is assigned to it.
            Seb seb = apdat_.resShipInChip_.seb[mdl.seb_];
            int[][] spriteData = seb.GetSprites(chip.frame_);
            sbyte flip = 1;
            if (mdl.type_ == 4) {
                flip = (build.humanHouseID_ != -1) ? (sbyte) 1 : (sbyte) 0;
            }

            // 栽培物
            bool drawF = true;
            // Harvest and type-2 models skip the general loop below. Types 8 and 9 queue a single
            // sprite at the harvest frame; the others queue every sprite, the first at the base
            // depth and the rest one step deeper.
            if (mdl.IsHarvestChip() || mdl.type_ == 2) {
                // 栽培物
                if (mdl.type_ == 8
                        || mdl.type_ == 9) {

                    drawF = false;
                    apdat_.InsertGameObject(0, 1, mdl.id_,
                            (y + depth), 0, build.GetHarvestFrame(), __x, __y, flip);
                } else {
                    // 溝のタイプだけ奥行きの判定を少しずらす
                    drawF = false;
                    for (int j = 0; j < spriteData.Length; j++) {
                        int[] _spriteData = spriteData[j];
                        if (_spriteData[1] < 0) {
                            continue;   // 描画しない表示物
                        }
                        if (j == 0) {

                            apdat_.InsertGameObject(0,
                                    1, mdl.id_, (y + depth), 0, chip.frame_, __x, __y, flip, j);
                        } else {

                            apdat_.InsertGameObject(0,
                                    1, mdl.id_, (y + depth) + 1, 0, chip.frame_, __x, __y, flip, j);
                        }
                    }
                }
            }

            if (drawF) {
                for (int j = 0; j < spriteData.Length; j++) {
                    int[] _spriteData = spriteData[j];
                    if (_spriteData[1] < 0) {
                        continue;   // 描画しない表示物
                    }
                    if (j == 0) {

                        apdat_.InsertGameObject(0,
                                1, mdl.id_, (y + depth), 0, chip.frame_, __x, __y, flip, j);
                    } else {
                        // Each extra sprite takes the depth of the cell under its own offset
                        // point, lifted by three quarters of its entry [5]. It is raised to at
                        // least one above the base depth, so it always keeps a larger key than the
                        // first sprite.
                        int tmpDepth = GetDepth(x + _spriteData[6], y + _spriteData[7] + _spriteData[5]) -
                                _spriteData[5] * 3 / 4;
                        if (tmpDepth <= (y + depth)) {
                            tmpDepth = (y + depth) + 1;
                        }
                        apdat_.InsertGameObject(0,
                                1, mdl.id_, tmpDepth, 0, chip.frame_, __x, __y, flip, j);
                    }
                }
            }

            // Warehouse items all share the building's depth.
            if (build.IsWarehouseModel()) {
                for (int j = 0; j < build.GetWarehouseItemSize(); j++) {
                    object[] item = build.GetWarehouseItem().ElementAt(j);
                    int itemType = ((java.lang.JInteger) item[0]).IntValue();
                    object itemData = null;
                    int sizeW = -1;
                    // Each entry is object[]{boxed type, payload}. Type 0 carries an int[] whose
                    // first value indexes itemElementList_; type 1 carries an Egg. Any other type
                    // is queued with a null payload and width -1.
                    if (itemType == 0) {    //GameObject.ITEM
                        int[] itemID = (int[]) item[1];
                        itemData = apdat_.itemElementList_[itemID[0]];
                        sizeW = 20;
                    } else if (itemType == 1) { // GameObject.HUMAN_
                        itemData = (Egg) item[1];
                        sizeW = STEP_X;
                    }
                    if (mdl.type_ == 12) {
                        // Type 12 stacks its items upward from one spot, 16 pixels apart.
                        apdat_.InsertGameObject(0,
                                sizeW, (y + depth), __x + STEP_X, __y + STEP_Y - j * 16 + 10, itemData);
                    } else if (mdl.type_ == 13) {
                        // Type 13 spreads items over a 2x2 block of cells, three per cell, each 12
                        // pixels above the last. Items 0–2 go on the parent cell, 3–5 one cell
                        // along x, 6–8 one cell along y, and 9–11 on the diagonal. Item 12 onward
                        // continues at y+2.
                        int itemAX = this.drawChips_[i][0] + j / 3 % 2;
                        int itemAY = this.drawChips_[i][1] + j / 6;

                        // 船内
                        int px = itemAX;
                        int py = itemAY;
                        int __x2 = (px * STEP_X) - (py * STEP_X) + STEP_X;	// 位置X
                        int __y2 = (py * STEP_Y) + (px * STEP_Y) + STEP_Y;	// 位置Y
                        apdat_.InsertGameObject(0,
                                sizeW, (y + depth), __x2 + ofX, __y2 + ofY - (j % 3) * 12 - STEP_X + 10, itemData);
                    }
                }
            } else if (build.IsPrizonModel()) {
                // Shows at most four captives on half-step offsets from the cell position: the
                // first there, the second 15 right and 7 down, the third 15 left and 7 down, the
                // fourth 15 down. All four are raised 12 pixels.
                for (int j = 0; j < 4 && j < build.captureCrew_.Size(); j++) {
                    Crew crew = build.captureCrew_.ElementAt(j) as Crew;
                    int px = _x;
                    int py = _y;
                    int __x2 = (px * STEP_X) - (py * STEP_X) + STEP_X;	// 位置X
                    int __y2 = (py * STEP_Y) + (px * STEP_Y) + STEP_Y;	// 位置Y
                    px = j % 2;
                    py = j / 2;
                    __x2 += ((px * STEP_X) - (py * STEP_X)) / 2;
                    __y2 += ((py * STEP_Y) + (px * STEP_Y)) / 2;
                    __y2 -= 12;

                    apdat_.InsertGameObject(0,
                            24, (y + depth), 50, 0,
                            __x2 + ofX, __y2 + ofY, crew);
                }
            }

            // 故障マーカー
            if (mdl.type_ == 4 && build.humanHouseID_ == -1) {
                // Shown on type-4 buildings that have no human house, ten depth units above the
                // building.
                apdat_.InsertGameObject(0, 5, 0,
                        y + depth + 10, 46, 0, __x + STEP_X, __y - 10);
            }
        }
    }

    /// <summary>
    /// Turns a screen point into a depth key that is comparable with RegistZSort's keys. The point
    /// is mapped to its cell. A finished building's cell is swapped for its parent and measured
    /// with the model's footprint; a cell under construction, or off the map, counts as 1x1. For
    /// example, a 1x1 cell at (3,2) gives y+145-5 = y+140, and a 2x2 parent at (5,4) gives
    /// y+203+14+5-5 = y+217.
    /// </summary>
    public override int GetDepth(int x, int y) {
        int[] cells = this.GetCellLocation(x, y);
        int ax = cells[0];
        int ay = cells[1];

        data.ShipInChipModel mdl = null;
        int sizeW = 1;
        int sizeH = 1;
        bool on = false;
        if (CheckRange(ax, ay)) {
            ShipInChip chip = this.mapchips_[ay][ax];

            if (chip.building_ != null) {
                if (chip.building_.IsBuild()) {
                    on = true;
                } else {
                    ax = chip.building_.parentChip_.GetAX();
                    ay = chip.building_.parentChip_.GetAY();
                }
            }
            mdl = chip.GetModel();
        }

        if (mdl != null && !on) {
            sizeW = mdl.sizeW_;
            sizeH = mdl.sizeH_;
        }

        // A model size of zero or less is treated as 1, so the corner offset can never pass the
        // cell itself.
        if (sizeW < 1) {
            sizeW = 1;
        }

        if (sizeH < 1) {
            sizeH = 1;
        }

        int depth = y + (ax - (sizeW - 1)) * SIZE_H +
                (ay - (sizeH - 1)) * SIZE_H;
        depth += (sizeH - 1) * SIZE_H / 2;

        if (1 < sizeH && 1 < sizeW) {
            depth += 5;
        }
        return depth - 5;
    }

    /// <summary>
    /// Takes screen coordinates and returns the parent chip of the building at that point. It
    /// returns null when the point is off the map or the cell has no building.
    /// </summary>
    public ShipInChip GetParentChip(int x, int y) {
        int[] cells = this.GetCellLocation(x, y);
        int ax = cells[0];
        int ay = cells[1];

        if (CheckRange(ax, ay)) {
            ShipInChip chip = this.mapchips_[ay][ax];

            if (chip.building_ != null) {
                return chip.building_.parentChip_;
            }
        }
        return null;
    }

	/// <summary>
	/// Looks up a chip by screen coordinates, while GetAryChip takes array indices. Both return
	/// null outside the map.
	/// </summary>
	public ShipInChip GetChip(int x, int y) {
        int[] cells = this.GetCellLocation(x, y);
        int ax = cells[0];
        int ay = cells[1];

    	if (CheckRange(ax, ay)) {

            return this.mapchips_[ay][ax];
    	}
        return null;
	}

	public ShipInChip GetAryChip(int ax, int ay) {
	    if (CheckRange(ax, ay)) {

	        return this.mapchips_[ay][ax];
	    }
	    return null;
	}
	
	/** 候補地を求める */
	public bool CheckBuild(data.ShipInChipModel model, int pax, int pay) {
		// The footprint ends at (pax, pay), which is its bottom-right cell. For example, a model 2
		// wide and 3 high placed at (5,6) tests x 4–5 and y 4–6. Placement fails if any of those
		// cells is off the map or refused by ShipInChip.CheckBuild.
		for (int i = 0; i < model.sizeH_; i++) {
			for (int j = 0; j < model.sizeW_; j++) {
                int ax = pax - (model.sizeW_ - 1) + j;
                int ay = pay - (model.sizeH_ - 1) + i;

                ShipInChip chip = this.GetAryChip(ax, ay);
                if (chip == null || !chip.CheckBuild(model)) {
                    return false;
                }
			}
		}
		return true;
	}

	/** 効果・稼働率・エネルギー・消費エネルギーをUPDATE */
	public java.util.Vector ColParam(bool effect) {
		// Recomputes paramAdd_ and the extra parameters of every finished, selectable building
		// from the buildings around its area. With effect true it returns object[]{chip,
		// int[]{param type, change}} for each param-raising building whose total changed; with
		// false it returns null. The refresh runs first so that noRoad_ is current, because
		// GetCircleChip leaves out boxed-in buildings.
		this.UpdataMapInfo(false);
		
		java.util.Vector detailFunc = new java.util.Vector();
		for (int y = 0; y < this.mapchips_.Length; y++) {
			for (int x = 0; x < this.mapchips_[y].Length; x++) {
				ShipInChip chip = this.mapchips_[y][x];
				if (!chip.IsBuildParentChip() || !chip.IsSelectOk()) {
					continue;
				}
				if (chip.building_.IsBuild()) {	// 建築中なら計算不要
					continue;
				}
				// Each snapshot holds the chip, an empty list for its neighbours, the previous
				// paramAdd_ (boxed for the later comparison) and the previous extra-parameter
				// array. The live values are reset right after.
				detailFunc.AddElement(new object[] {chip, 
						new java.util.Vector(), 
						new int[] {chip.building_.paramAdd_}, 
						chip.building_.exAddParam_});

				// 効果をクリアにする
				chip.building_.paramAdd_ = 0;
				// Thirteen slots. The new array replaces the old one, which now lives only in the
				// snapshot.
				chip.building_.exAddParam_ = 
						new int[13];
			}
		}

		// 自分を除くチップの範囲を計算
		for (int i = 0; i < detailFunc.Size(); i++) {
			object[] objs = detailFunc.ElementAt(i) as object[];
			ShipInChip chip = objs[0] as ShipInChip;
			java.util.Vector v = objs[1] as java.util.Vector;
			ShipInChip[][] areaChips = chip.building_.areaChips_;
			for (int j = 0; j < areaChips.Length; j++) {
				for (int k = 0; k < areaChips[j].Length; k++) {
					// Neighbours are gathered around every cell of the area, so a larger building
					// reaches further. GetCircleChip skips duplicates and the building itself.
					GetCircleChip(areaChips[j][k], v);
				}
			}
			// 範囲内の効果をみる
			for (int j = 0; j < v.Size(); j++) {
				ShipInBuild build = v.ElementAt(j) as ShipInBuild;

				for (int k = 0; k < build.GetAreaEffectLength(); k++) {
					int[] effectData = build.GetAreaEffect(k);
					
					// 上昇する生活環境を調べる
					if (effectData[0] == chip.building_.GetParamType()) {
						// The clamp runs after each addition, so order matters: effects of -3 then
						// +5 end at 5, but +5 then -3 end at 2. The extra effect below is added
						// once for each neighbouring building, whatever its parameter type.
						chip.building_.paramAdd_ += effectData[1];
						// マイナス値補正
						if (chip.building_.paramAdd_ < 0) {
							chip.building_.paramAdd_ = 0;
						}
					}
				}
				// 加算した追加効果分を適用させる
				chip.building_.AddExOtherParam(XInt.ToArray(
						build.GetModel().exEffect_));
			}
		}

		if (!effect) {
			return null;
		}

		// 身体・部屋の生活環境変化を返す
		java.util.Vector vec = new java.util.Vector();
		for (int i = 0; i < detailFunc.Size(); i++) {
			object[] obejct = detailFunc.ElementAt(i) as object[];
			ShipInChip chip = obejct[0] as ShipInChip;
			
			int oldParam = ((int[]) obejct[2])[0];
			int diff = chip.building_.paramAdd_ - oldParam;
			// Buildings whose total did not change, and models that do not raise a parameter, are
			// left out of the result.
			if (diff == 0) {
				continue;
			}

			if (!chip.GetModel().IsParamUpChip()) {
				continue;
			}
			vec.AddElement(new object[] {chip, new int[] {chip.building_.GetParamType(), diff}});
		}
		return vec;
	}

    /**
	 * 円周部にある施設を取得
	 * 対象施設も含む対象部屋から円周3ブロック分を取得
	 */
	public void GetCircleChip(ShipInChip chip, java.util.Vector v) {
		// Searches from the chip's own cell and leaves out the chip's own building.
		this.GetCircleChip(chip.building_, chip.GetAX(), chip.GetAY(), v);
	}
	
	/**
	 * 円周部にある施設を取得
	 * 対象施設も含む対象部屋から円周3ブロック分を取得
	 */
	public void GetCircleChip(ShipInBuild build, int chipAX, int chipAY, java.util.Vector v) {
		// Adds each distinct ShipInBuild whose cell lies within Manhattan distance 3 of (chipAX,
		// chipAY), a diamond of 25 cells clipped at the map edge. It skips empty or unselectable
		// cells, sites under construction, boxed-in buildings and the given building. The vector
		// collects buildings, not chips.
		int sx = chipAX;
		int sy = chipAY;

		for (int y = sy - 3; y < sy + 3 + 1; y++) {
			for (int x = sx - 3; x < sx + 3 + 1; x++) {
				if (!Lib.CheckLength(
						this.mapchips_, x, y)) {
					continue;
				}
				int len = Math.Abs(x - sx) + Math.Abs(y - sy);
				if (3 < len) {
					continue;
				}
				ShipInChip chip = this.mapchips_[y][x];
				if (chip.building_ == null || !chip.IsSelectOk()) {
					continue;
				}
				if (chip.building_.IsBuild()) {
					continue;
				}
				// 通れない障害物なら排除
				if (chip.noRoad_ == 0) {
					continue;
				}
				if (build == chip.building_) {
					continue;
				}
				if (v.IndexOf(chip.building_) != -1) {
					continue;
				}
				v.AddElement(chip.building_);
			}
		}
		return;
	}

	/**
	 * 教えてくれる人から知識を取得
	 * @return  [0]=種類
	 */
	public java.util.Vector GetKnowList(data.ShipInChipModel model, ShipInChip curChip) {
		// Works only for a type-4 model with a current chip; otherwise it returns null. It reads
		// the player's current map rather than this one, and returns as int[]{index} every
		// knowledge index offered by a parent building within Manhattan distance 5 of curChip.
		// Indexes outside KNOW_STR_LIST are ignored.
		if (model.type_ == 4 && curChip != null) {
			ShipInMap cshipMap = (ShipInMap) apdat_.player_.GetCurrentMap();
			// 1 means the knowledge is not available; a nearby provider clears it to 0.
			sbyte[] knowList = new sbyte[main.AppData.KNOW_STR_LIST.Length];
			for (int i = 0; i < knowList.Length; i++) {
				knowList[i] = 1;
			}

			for (int y = 0; y < cshipMap.mapchips_.Length; y++) {
				for (int x = 0; x < cshipMap.mapchips_[y].Length; x++) {
					ShipInChip chip = cshipMap.mapchips_[y][x];
					if (chip.building_ == null || chip.building_.parentChip_ != chip) {
						continue;
					}
					data.ShipInChipModel _model = chip.GetModel();
					if (_model == null || !_model.IsGetKnowChip()) {
						continue;
					}
					// 距離を求める
					int len = Math.Abs(chip.GetAX() - curChip.GetAX()) 
							+ Math.Abs(chip.GetAY() - curChip.GetAY());
					if (5 < len) {
						continue;
					}

					if (Lib.CheckLength(knowList, _model.getKnow_[0])) {
						knowList[_model.getKnow_[0]] = 0;
					}
				}
			}

			java.util.Vector vec = new java.util.Vector();
			for (int i = 0; i < knowList.Length; i++) {
				if (knowList[i] == 1) {   // 取れないものは除外
					continue;
				}
				vec.AddElement(new int[] {i});
			}
			return vec;
		}
		return null;
	}

	/// <summary>
	/// Sets workFlag_ to 0 on the model of every building parent within Manhattan distance 5 of
	/// chip.
	/// </summary>
	public void SetNearModelFlag(java.util.Vector<data.ShipInChipModel> vec, ShipInChip chip) {
		for (int y = 0; y < this.mapchips_.Length; y++) {
			for (int x = 0; x < this.mapchips_[y].Length; x++) {
				ShipInChip _chip = this.mapchips_[y][x];
				if (_chip.building_ == null || _chip.building_.parentChip_ != _chip) {
					continue;
				}
				data.ShipInChipModel _model = _chip.GetModel();
				if (_model == null) {
					continue;
				}
				
				// 距離を求める
				int len = Math.Abs(_chip.GetAX() - chip.GetAX()) 
						+ Math.Abs(_chip.GetAY() - chip.GetAY());
				if (5 < len) {
					continue;
				}
				_model.workFlag_ = 0;
			}
		}
	}
	
	// ------------------------------------------------------------
	// ● ファイル処理
    public void Save(OutputStream os) {
		// Writes the level as a short, the width and height as ints, each chip row by row, and
		// then the cursor. Load reads in the same order, so the two must change together.
		StreamUtil.WriteShort(os, this.level_);
        StreamUtil.WriteInt(os, this.mapchips_[0].Length);
        StreamUtil.WriteInt(os, this.mapchips_.Length);

        for (int y = 0; y < this.mapchips_.Length; y++) {
            for (int x = 0; x < this.mapchips_[y].Length; x++) {
                this.mapchips_[y][x].Save(os);
            }
        }
		
		StreamUtil.WriteInt(os, this.curX_);
		StreamUtil.WriteInt(os, this.curY_);
    }
    
    /// <summary>
    /// Chips are read while map.mapchips_ is still null; it is assigned only after the cursor is
    /// read. loadFinalScr_ exists before any chip is read, and LoadFinal consumes it afterwards.
    /// </summary>
    public static ShipInMap Load(InputStream iis) {
    	ShipInMap map = new ShipInMap();
		map.level_ = StreamUtil.ReadShort(iis);
        int chipSizeW = StreamUtil.ReadInt(iis);
        int chipSizeH = StreamUtil.ReadInt(iis);

        ShipInChip[][] chips = 
                    java.util.JTool.MakeArray<ShipInChip[][]>(new int[] {chipSizeH, chipSizeW});

		map.loadFinalScr_ = new java.util.Vector();
        for (int y = 0; y < chips.Length; y++) {
            for (int x = 0; x < chips[y].Length; x++) {
                chips[y][x] = ShipInChip.Load(iis, map, x, y, map.level_);
            }
        }
				map.curX_ = StreamUtil.ReadInt(iis);
				map.curY_ = StreamUtil.ReadInt(iis);

		map.mapchips_ = chips;
		return map;
    }
    
    /// <summary>
    /// Runs after Load, once apdat_.humans_[0] is filled. For each queued build it turns the saved
    /// human indices into Human references, leaving null for negative indices, and rebuilds the
    /// build's area chips. It then refreshes all map info, ColParam included. Clearing
    /// loadFinalScr_ makes any further call do nothing.
    /// </summary>
    public void LoadFinal() {
    	if (loadFinalScr_ == null) {
    		return;
    	}
    	for (int i = 0; i < loadFinalScr_.Size(); i++) {
    		object[] values = loadFinalScr_.ElementAt(i) as object[];
    		ShipInBuild build = values[0] as ShipInBuild;
    		int[] humanID = values[1] as int[];
    		build.visitHuman_ = new Human[humanID.Length];
    		for (int j = 0; j < humanID.Length; j++) {
    			int hid = humanID[j];
    			if (hid < 0) {
    				continue;
    			}
    			build.visitHuman_[j] = apdat_.humans_[0].ElementAt(hid) as Human;
    		}
    		build.SetAreaChips(this);
    	}
    	UpdataMapInfo();
    	loadFinalScr_ = null;
    }
}
}
