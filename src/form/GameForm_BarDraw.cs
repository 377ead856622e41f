/*
 * Handles the partial-class logic for the bottom info bars, the map-select side panel, building,
 * road and demolition modes, and background music for the game screen. Cursor hit-testing in
 * GetCursorChip picks the chip under the drag position, and building code uses it. The road
 * helpers turn a stored start cell plus the current cursor cell into a list, a rectangle or a
 * price. The map-select methods form a small frame-driven state machine: ProcessMapChange advances
 * the animation and handles input each frame, and _drawMapSelect renders from the same frame
 * counters. Several methods return shared scratch arrays, so callers must copy the values before
 * the next call.
 */
using System;
using java.util;
using game.map;
using data;
using main;
using game;

using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graph;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.math;

using ext.util;


namespace form
{
	public partial class  GameForm : MyFormBase
	{

		/// <summary>
		/// Returns the chip under the drag position, or null. Maps with baseType_ 1 or 2 use a
		/// plain cell lookup. Maps with baseType_ 0 or 3 test the ship deck and the wharf map as
		/// overlays, each only if present. On any exception it logs the last reached sequence step
		/// and returns null, so callers must handle null.
		/// </summary>
		private ChipBase GetCursorChip()
		{
			MapBase map = apdat_.player_.GetCurrentMap();
			int[] cursor = GetDrugPos();
			// Records how far the lookup got, so the catch block can log which step failed.
			int sequence=0;

			try{
				if (map.baseType_ == 1 || map.baseType_ == 2){ //船
					sequence=1;
					int [] point = map.GetCellLocation(cursor[0], cursor[1]);
					return map.GetAryBaseChip(point[0], point[1]);
				}else if (map.baseType_ == 0 || map.baseType_ == 3){ //マップ(ワーフマップ含む)
					sequence=2;
					// Candidate overlay maps in test order. A null slot means that overlay is
					// absent and is skipped in the loop below.
					MapBase []maps = {
						!apdat_.player_.CheckEventFlag(Event.SHIP_IS_ONBOARD) ? null : apdat_.player_.currentShip_.GetShip().deck_,
						(apdat_.player_.wharf_ == null) ? null : apdat_.player_.wharf_.wharfMap_
					};

					sequence=3;
					for (int i=0; i<maps.Length; i++){
						sequence=4;
						MapBase map1 = maps[i];
						if (map1 == null){
							continue;
						}

						int [] point = null;
						int offsetY=0;
						if (map1 is DeckMap){
							// The deck lookup shifts the cursor 64 pixels down before converting
							// it to a cell, then scans from that cell.
							point = ((DeckMap)map1).GetShipOffsetCellLocation(cursor[0], cursor[1]+64);
						}else if (map1 is WharfMap){
							point = ((WharfMap)map1).GetWharfOffsetCellLocation(cursor[0], cursor[1]);
							ChipBase chip1 = map1.GetAryBaseChip(point[0], point[1]);
							// When the base chip has the last (tallest) height in
							// WharfChip.heightList, the scan below covers 4 rows instead of 2,
							// because tall chips can be drawn over rows further down.
							if (chip1 != null && chip1.GetHeight() == WharfChip.heightList[WharfChip.heightList.Length-1]){
								offsetY=2;
							}
						}

						sequence=5;
						Vector chipList = new Vector();
						// Collects a 2-column by (2 + offsetY)-row block of chips starting at the
						// converted cell, in row-major order.
						for (int i1=point[1]; i1<point[1]+2+offsetY; i1++){
							for (int i2=point[0]; i2<point[0]+2; i2++){
								ChipBase chip = map1.GetAryBaseChip(i2, i1);
								if (chip == null){
									continue;
								}
								
								if (chip is WharfChip){ //エリアを持たないワーフチップは教えない
									WharfChip wharfChip = (WharfChip)chip;
									if (wharfChip.GetArea() == null){
										continue;
									}
								}
								
								chipList.AddElement( chip );
							}
						}

						sequence=6;
						
						// Walks the block backwards, so chips in later rows and columns are tested
						// first and win over chips added earlier.
						for (int i1=chipList.Size()-1; i1>=0; i1--){
							ChipBase chip = (ChipBase)chipList.ElementAt(i1);
							int x = cursor[0];
							int y = cursor[1];
							int cx = chip.GetDrawX();
							int h = chip.GetHeight();
							// The chip's top face starts h pixels above its draw Y, so taller
							// chips are hit higher on screen.
							int cy = chip.GetDrawY() - h;
							if (map1 is WharfMap){ //船上にある場合、オフセットを加える
								cx += (int)((WharfMap)map1).parent_.x_;
								cy += (int)((WharfMap)map1).parent_.y_;
							}

							// Hit-testing happens in the x/z plane with y fixed at 0, so screen Y
							// is stored in the z component.
							hitPoint_.Set(x, 0, y);
							// First test: the upper half of the diamond-shaped top face. Its apex
							// is STEP_Y above the face's middle line at cy + CHIP_H/2.
							checkTriangle_[0].Set(cx, 0, cy+map1.CHIP_H/2);
							checkTriangle_[1].Set(cx+map1.CHIP_W/2, 0, cy-map1.STEP_Y+map1.CHIP_H/2);
							checkTriangle_[2].Set(cx+map1.CHIP_W, 0, cy+map1.CHIP_H/2);

							if (BririlinMath.CheckHitPointTriangle(hitPoint_, checkTriangle_[0], checkTriangle_[1], checkTriangle_[2])){
								showTriangle_[0] = checkTriangle_[0];
								showTriangle_[1] = checkTriangle_[1];
								showTriangle_[2] = checkTriangle_[2];
								return chip;
							}

							// Second test: the lower half of the diamond, with its apex STEP_Y
							// below the same middle line.
							checkTriangle_[0].Set(cx, 0, cy+map1.CHIP_H/2);
							checkTriangle_[1].Set(cx+map1.CHIP_W/2, 0, cy+map1.STEP_Y+map1.CHIP_H/2);
							checkTriangle_[2].Set(cx+map1.CHIP_W, 0, cy+map1.CHIP_H/2);

							if (BririlinMath.CheckHitPointTriangle(hitPoint_, checkTriangle_[0], checkTriangle_[1], checkTriangle_[2])){
								showTriangle_[0] = checkTriangle_[0];
								showTriangle_[1] = checkTriangle_[1];
								showTriangle_[2] = checkTriangle_[2];
								return chip;
							}
							// Last test: the side face, a CHIP_W by h rectangle under the top
							// face's middle line. A hit here returns the chip without updating
							// showTriangle_.
							if (BririlinMath.CheckHitPointRect(x, y, cx, cy+map1.CHIP_H/2, map1.CHIP_W, h)){
								return chip;
							}
						}
					}

					return null;
				}
			}catch(Exception e){
				Lib.Log("err="+sequence);
			}

			return null;
		}

		/// <summary>
		/// Converts the current drag position to a cell on the current map. The result is written
		/// into the shared getCurCellLocation_tmp buffer, which the next call overwrites.
		/// </summary>
		private int[] GetCurCellLocation(){
			MapBase map = apdat_.player_.GetCurrentMap();
			int [] cursor = GetDrugPos();

			int [] point = map.GetCellLocation(cursor[0], cursor[1]);
			getCurCellLocation_tmp[0] = point[0];
			getCurCellLocation_tmp[1] = point[1];
			return getCurCellLocation_tmp;
		}

		/// <summary>
		/// Enters a placement mode for model number no and always returns true. Setting the road
		/// start to -1 marks that no start cell is chosen yet. Models of type CLASS go to road-drag
		/// mode, and all other types go to single-building mode.
		/// </summary>
		public bool BuildMode(int no){
			buildNo_ = no;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			this.constructBlinkWait_ = 0;

			focus_ = null;
			trackingFocus_ = false;
			apdat_.shipInChipModel_[no].new_ = 1;

			if (apdat_.shipInChipModel_[no].type_ == ShipInChipModel.CLASS){
				ChangeState( GameState.BUILD_ROAD_MODE );
			}else{
				ChangeState( GameState.BUILDING_MODE );
			}

			return true;
		}
		
		/// <summary>
		/// Enters demolition mode for destructNo, clearing any road start cell and the camera
		/// focus. Always returns true.
		/// </summary>
		public bool DestructMode(int destructNo){
			ChangeState(GameState.DESTRUCT_MODE);

			buildNo_ = destructNo;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			focus_ = null;
			trackingFocus_ = false;
			return true;
		}
		
		/// <summary>
		/// Enters replace mode. Every replace coordinate, level and model is reset to -1, which
		/// means nothing is picked yet.
		/// </summary>
		public void ReplaceMode(int des){
			ChangeState(GameState.REPLACE_MODE);
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			replaceX_ = -1;
			replaceY_ = -1;
			replaceLevel_ = -1;
			replaceModel_ = -1;
			destructID_ = des;
		}

		
		/// <summary>
		/// Same resets as DestructMode, but switches to the area demolition state.
		/// </summary>
		public void AreaDestruct(int destructNo){
			ChangeState(GameState.AREA_DESTRUCT_MODE);

			buildNo_ = destructNo;
			buildRoadStartX_ = -1;
			buildRoadStartY_ = -1;
			focus_ = null;
			trackingFocus_ = false;
		}
		
		public void DrawSky(Graphics g){
		}
		
		/// <summary>
		/// Uses the current value of save_.ints[3] divided by 60 as the time input for the overload
		/// below.
		/// </summary>
		public int[] GetBackColor(){
			return GetBackColor(apdat_.save_.ints[3] / 60);
		}
		
		/// <summary>
		/// Picks a background colour from BACK_COLORS, whose rows are {time, r, g, b}; each time is
		/// multiplied by 60 before it is compared with minu. With quality on, it blends linearly
		/// between the two rows around minu. Example: rows at 6 and 12 with minu 540 give c=720 and
		/// per=(540-360)*L/360=L/2, where L is DLGID_TESTLIMIT, so the result is the midpoint
		/// colour. With quality off, it returns the next row's colour without blending. The result
		/// lives in the shared tmpColor_ array. If minu is past the last row, tmpColor_ keeps
		/// whatever it held before.
		/// </summary>
		public int[] GetBackColor(int minu){
			if (apdat_.CheckQuality()){
				for (int i = 1; i < BACK_COLORS.Length; ++i){
					int c = BACK_COLORS[i][0] * 60;
				
					if (minu < c){
						int per = (minu - BACK_COLORS[i-1][0] * 60) * DLGID_TESTLIMIT / (BACK_COLORS[i][0] * 60 - BACK_COLORS[i-1][0] * 60);
						
						int r = (BACK_COLORS[i-1][1] * (DLGID_TESTLIMIT - per) + BACK_COLORS[i][1] * per) / DLGID_TESTLIMIT;
						int g = (BACK_COLORS[i-1][2] * (DLGID_TESTLIMIT - per) + BACK_COLORS[i][2] * per) / DLGID_TESTLIMIT;
						int b = (BACK_COLORS[i-1][3] * (DLGID_TESTLIMIT - per) + BACK_COLORS[i][3] * per) / DLGID_TESTLIMIT;
						
						tmpColor_[0] = r;
						tmpColor_[1] = g;
						tmpColor_[2] = b;
						return tmpColor_;
					}
				}
			}else{
				for (int i = 1; i < BACK_COLORS.Length; ++i){
					int c = BACK_COLORS[i][0] * 60;
				
					if (minu < c){
						tmpColor_[0] = BACK_COLORS[i][1];
						tmpColor_[1] = BACK_COLORS[i][2];
						tmpColor_[2] = BACK_COLORS[i][3];
						return tmpColor_;
					}
				}
			}
			
			return tmpColor_;
		}

		/// <summary>
		/// Restarts the fade frame counter so the new fade type plays from its first frame.
		/// </summary>
		public void SetFadeType(int type){
			fadeFrame_ = 0;
			fadeType_ = type;
		}
		
		//============================
		// BGM
		//============================
		
		public void PlayBGM(){
			PlayBGM(false);
		}

		/// <summary>
		/// Call this repeatedly; each branch advances a small state machine one step per call.
		/// Battle music is chosen if a search or survey course has a battle, if forceBattle is set,
		/// or if the crew state is BATTLE.
		/// </summary>
		public void PlayBGM(bool forceBattle){
			bool battle = apdat_.player_.searchCourse_ != null && apdat_.player_.searchCourse_.battle_ != null;
			if (apdat_.player_.surveyCourse_ != null &&
				apdat_.player_.surveyCourse_.battle_ != null){
				battle = true;
			}

			if (forceBattle){
				battle = true;
			}

			if (apdat_.player_.crewState_ == Player.BATTLE || battle){
				//戦闘BGM
				if (bgmBattleModeStep_ == 0){
					SoundPlayer snd = SoundPlayer.GetInstance();
					snd.SetVolume(SoundPlayer.BGM, apdat_.sysSave_.ints[3]*51);
					snd.SetMute(SoundPlayer.BGM, apdat_.sysSave_.ints[3]==0);
					snd.SetVolume(SoundPlayer.SE, apdat_.sysSave_.ints[4]*51);
					snd.SetMute(SoundPlayer.SE, apdat_.sysSave_.ints[4]==0);

					apdat_.PlayBgm(sound_[0]);
					bgmBattleModeStep_ = 1;
				}else if (bgmBattleModeStep_ == 1){
					if (apdat_.resSound_.sound[sound_[0]].GetState() == SoundAdapter.STOPPED){
						bgmBattleModeStep_ = 2;
					}
				}else if (bgmBattleModeStep_ == 2){
					apdat_.PlayBgm(sound_[1]);
				}
			}else{
				// Leaving battle resets the step, so the next battle starts again from sound_[0].
				bgmBattleModeStep_ = 0;

				// Track 7 is started only once per form. Until it reports STOPPED, this method
				// returns early and no other field track is started.
				if (!firstIntro_){
					apdat_.PlayBgm(7);
					firstIntro_ = true;
				}

				if (!bgmIntro_){
					if (apdat_.resSound_.sound[7].GetState() == SoundAdapter.STOPPED){ //イントロ演奏終了してから本チャン演奏する
						bgmIntro_ = true;
					}else{
						return;
					}
				}

				// Picks the field track. The default is 2, and auto-sail makes it 10. A survey
				// course, or a pirate battle (flagged directly or by the ship's first script),
				// makes it 0 and overrides auto-sail.
				int num = 2;

				if (apdat_.player_.currentShip_ != null && apdat_.player_.currentShip_.IsAutoSail()){
					num = 10;
				}

				if (apdat_.player_.surveyCourse_ != null){
					num = 0;
				}else if (apdat_.player_.currentShip_ != null){
					bool pirateBattle = apdat_.player_.currentShip_.IsPirateBattle();
					if (!pirateBattle){
						int[] script = apdat_.player_.currentShip_.GetFirstScript();
						if (script != null){
							if (script[0] == 205){ //撃退戦イベント
								pirateBattle = true;
							}
						}
					}
					if (pirateBattle){
						num = 0;
					}
				}
				apdat_.PlayBgm(num);
			}
		}
		
		// ====================
		// 道路情報を取得
		// ====================
		public java.util.Vector GetBuildRoadList(){
			// Returns a vector of {ax, ay, direction} entries for the road being dragged. The
			// vector is empty until a start cell has been set in buildRoadStartX_.
			int[] cursor = apdat_.player_.GetCursor();
			java.util.Vector aryRoad = new java.util.Vector();
			
			ShipInMap shipMap = (ShipInMap)apdat_.player_.GetCurrentMap();
			ShipInChipModel bsModel = apdat_.shipInChipModel_[buildNo_];
			int [] point = shipMap.GetCellLocation(cursor[0], cursor[1]);
			
			if (buildRoadStartX_ != -1){
				int x1, y1, x2, y2;
				
				// 座標を正規化
				x1 = main.AppData.Min(buildRoadStartX_, point[0]);
				y1 = main.AppData.Min(buildRoadStartY_, point[1]);
				x2 = main.AppData.Max(buildRoadStartX_, point[0]);
				y2 = main.AppData.Max(buildRoadStartY_, point[1]);
				
				int direction=0;
				// 縦横で方向を決める
				if (x2 - x1 > y2 - y1){
					y1 = y2 = buildRoadStartY_;
					direction=2;
				}else{
					x1 = x2 = buildRoadStartX_;
					direction=1;
				}
				
				for (int i = y1; i <= y2; i++){
					for (int j = x1; j <= x2; j++){
						// Cells outside the map are skipped instead of clamped, so a drag past the
						// edge just shortens the list.
						if (0 <= j && j < shipMap.GetWidthNum() &&
						    0 <= i && i < shipMap.GetHeightNum()){
							ShipInChip chip = shipMap.mapchips_[i][j];
							ShipInChipModel model = chip.GetModel();
							
							// Only cells whose current model has the same type as the model being
							// built are listed.
							if (model.type_ == bsModel.type_){
								aryRoad.AddElement(new int[]{chip.GetAX(), chip.GetAY(),direction});
							}
						}
					}
				}
			}

			return aryRoad;
		}
		
		/// <summary>
		/// Returns {x, y, width, height} of the drag rectangle from the start cell to the cursor
		/// cell, or null if no start is set. Only the cursor cell is clamped to the map. Sizes
		/// include both ends: start (2,4) and cursor (0,6) give {0,4,3,3}. The result is stored in
		/// the shared getBuildRoadRect_tmp buffer.
		/// </summary>
		private int[] GetDestructRect(){
			if (buildRoadStartY_ == -1){
				return null;
			}
			
			ShipInMap shipMap = (ShipInMap)apdat_.player_.GetCurrentMap();
			ShipInChip [][]Links = ((ShipInMap)apdat_.player_.GetCurrentMap()).mapchips_;

			int[] cursor = apdat_.player_.GetCursor();
			int [] point = shipMap.GetCellLocation(cursor[0], cursor[1]);
			
			int bsStartX = buildRoadStartX_;
			int bsStartY = buildRoadStartY_;

			int posX = main.AppData.Clamp(point[0], 0, Links[0].Length-1);
			int posY = main.AppData.Clamp(point[1], 0, Links.Length-1
			                              );
			int x1 = bsStartX >= posX ? posX : bsStartX;
			int y1 = bsStartY >= posY ? posY : bsStartY;
			int x2 = bsStartX >= posX ? bsStartX : posX;
			int y2 = bsStartY >= posY ? bsStartY : posY;
			
			getBuildRoadRect_tmp[0] = x1;
			getBuildRoadRect_tmp[1] = y1;
			getBuildRoadRect_tmp[2] = x2 - x1 + 1;
			getBuildRoadRect_tmp[3] = y2 - y1 + 1;
			
			return getBuildRoadRect_tmp;
		}

		/// <summary>
		/// Total cost of the current road drag. Each listed cell adds the build cost once, unless
		/// that cell already holds this exact model id, so redrawing over existing road costs
		/// nothing.
		/// </summary>
		public int GetBuildRoadPrice(){
			Vector list = GetBuildRoadList();
			ShipInChipModel bsModel = apdat_.shipInChipModel_[buildNo_];
			ShipInMap shipMap = (ShipInMap)apdat_.player_.GetCurrentMap();
			
			int price = 0;

			for (int i=0; i<list.Size(); i++){
				int[] xya = (int[])list.ElementAt(i);
				int chipX = xya[0];
				int chipY = xya[1];
				ShipInChip chip = shipMap.mapchips_[chipY][chipX];
				ShipInChipModel model = chip.GetModel();
				if (model.id_ == bsModel.id_){
					continue;
				}
				price += bsModel.buildCost_.Get();
			}
			return price;
		}

		public int DestructRoadPrice() {
			return 0;
		}

		//============================
		// 表示系
		//============================
		
		// ====================
		// 主人公のステータスを描画
		// ====================
		private void DrawHumanInfo(Graphics g, Human human){
			// Positions are written for a 240-pixel-high layout, and bottom shifts them down to
			// the real screen height.
			int left = view_.GetSideSoftWidth(false);
			int bottom = view_.GetGameHeight() - 240;

			Lib.DrawWide(g, apdat_.resGame_, GameResource.SeB_INFO_BAR,
			             left, 218+bottom,
						 view_.GetGameWidth()-view_.GetSideSoftWidth(false)*2);
			
			g.SetColor(255, 255, 255);
			// Sprite frame 0 is used for force members and frame 1 for others. Non-Japanese
			// layouts move it 2 pixels left.
			apdat_.resWindow_.DrawSeb(g, 6+left-(!MyFormBase.Jp() ? 2 : 0), 224+bottom, 32, human.IsForce() ? 0 : 1);
			
			// The 1-based force number is drawn only for force members whose crew is a Character,
			// and the name is pushed 12 pixels right to make room for it.
			if (human.IsForce() && human.crew_ is game.Character){
				apdat_.DrawNumImage(g, GameResource.DAT_VIEW_NUM, human.forceID_+1, 44+left, 225+bottom);
			}
			g.DrawString(LF("10,+4,+2"), human.crew_.GetName(), (42+(human.IsForce() ? 12 : 0)+left), 223+bottom);
			
			apdat_.resCom_.DrawSeb(g, left+ANCRX(179), 223+bottom, 73, 0);
			// The meter is filled by the ratio of current work power to its maximum.
			Lib.DrawMater(g, GameResource.SeB_MATER_DATS, left+ANCRX(208), 225+bottom, Lib.GetRatio(human.crew_.workPow_, human.crew_.GetWorkPowMax()), null);
		}

		/// <summary>
		/// Draws the preview of a model about to be placed. If a crew member for this model's class
		/// has no house, and that crew is a Character whose bedroom model exists with rebuild_ 0,
		/// that bedroom model is drawn with a marker sprite instead of the requested model.
		/// Otherwise the requested model is drawn. The homeless-crew count is overlaid in every
		/// case.
		/// </summary>
		public void DrawBuildPreview(Graphics g, ShipInChipModel model, int x, int y){
			if (model == null){
				return;
			}
			
			Human noHouseHuman = GetNoHouseHuman(model);
			if (noHouseHuman != null){
				if (noHouseHuman.crew_ is Character){
					ShipInChipModel roomModel = ((Character)noHouseHuman.crew_).GetBedRoomModel();

					if (roomModel != null && roomModel.rebuild_==0){
						roomModel.Draw(g, x, y);
						apdat_.resGame_.DrawSeb(g, x+30, y-20-22+4, 75, 0);
					}else{
						model.Draw(g, x, y);
					}

				}else{
					model.Draw(g, x, y);
				}
			}else{
				model.Draw(g, x, y);
			}
			
			DrawNoHouseInfo(g, model, x+6, y-44+4);
		}
		
		public void DrawNoHouseInfo(Graphics g, ShipInChipModel model, int x, int y){
			// Only kitchen (class 0) and amusement (class 1) models count homeless crew. For other
			// types classNo stays -1 and nothing is drawn.
			int classNo = -1;
			if (model.type_ == ShipInChipModel.KITCHEN){
				classNo = 0;
			}
			if (model.type_ == ShipInChipModel.AMUSEMENT){
				classNo = 1;
			}
			
			if (classNo != -1){
				int noHouseNum = 0;
				for (int i=0; i<apdat_.humans_[0].Size(); i++){
					Human human = (Human)apdat_.humans_[0].ElementAt(i);
					if (human.crew_.type_ == classNo && human.GetHouseChip() == null){
						noHouseNum ++;
					}
				}
				
				// The badge is drawn only when at least one matching crew member has no house
				// chip. Japanese layouts add a class label sprite after the number, and other
				// layouts move the number 5 pixels right instead.
				if (0 < noHouseNum){
					int drawX = x;
					int drawY = y;
					apdat_.resGame_.DrawSeb(g, drawX, drawY, 15);
					
					if (MyFormBase.Jp()){
						apdat_.DrawNumImage(g, 31, noHouseNum, drawX+37, drawY+1, 0, 4);
						
						apdat_.resCom_.DrawSeb(g, drawX+38, drawY+1, 31, (classNo!=0) ? 20 : 21);
					}else{
						apdat_.DrawNumImage(g, 31, noHouseNum, drawX+37+5, drawY+1, 0, 4);
					}
				}
			}
		}
		
		/// <summary>
		/// Same class mapping as DrawNoHouseInfo, but returns the first member of humans_[0] of
		/// that class with no house chip. Returns null if there is none or the model type is
		/// neither kitchen nor amusement.
		/// </summary>
		public Human GetNoHouseHuman(ShipInChipModel model){
			int classNo = -1;
			if (model.type_ == ShipInChipModel.KITCHEN){
				classNo = 0;
			}
			if (model.type_ == ShipInChipModel.AMUSEMENT){
				classNo = 1;
			}
			
			if (classNo != -1){
				for (int i=0; i<apdat_.humans_[0].Size(); i++){
					Human human = (Human)apdat_.humans_[0].ElementAt(i);
					if (human.crew_.type_ == classNo && human.GetHouseChip() == null){
						return human;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// ForceDraw is called before Draw on every frame, so the log page is drawn fresh each
		/// time.
		/// </summary>
		public void DrawLog(Graphics g){
			if (logPage_ != null){
				logPage_.ForceDraw();
				logPage_.Draw(g);
			}
		}

		//MAP選択系・ここから
		private int[] GetMapChangeList() {
			int num = 5;
			if (apdat_.player_.currentShip_ != null && apdat_.player_.currentShip_.state_ ==SailEvent.BATTLE){
			}else{
				num = 4;
			}

			// The cached array is rebuilt only when the required length changes, so it is reused
			// across frames.
			if (getMapChangeListTmp_ == null || getMapChangeListTmp_.Length != num){
				getMapChangeListTmp_ = new int[num];
				
				int[] hoge = {0,1,2,3,-1};
				for (int i=0; i<num; i++){
					getMapChangeListTmp_[i] = hoge[i];
				}
			}
			// If the list shrank from 5 to 4, a focus on the removed last entry is pulled back to
			// the new last index.
			if (getMapChangeListTmp_.Length <= mapSelectFocus_){
				mapSelectFocus_ = getMapChangeListTmp_.Length - 1;
			}
			return getMapChangeListTmp_;
		}

		/// <summary>
		/// Advances the map-select panel by one frame. Step 0 eases the panel in over 4 frames and
		/// returns true only on the frame it reaches MAP_SELECT_W. Step 1 handles cursor input. All
		/// other calls return false.
		/// </summary>
		public bool ProcessMapChange(bool up, bool down) {
			mapSelectSubOpenFrame_++;
			if (4 < mapSelectSubOpenFrame_) {
				mapSelectSubOpenFrame_ = 4;
			}
			if (mapSelectStep_ == 0) {
				mapSelectFrame_++;
				if (mapSelectFrame_ < 4) {
					mapSelectPosX_ = Graph.Easing(0, MAP_SELECT_W, 4, mapSelectFrame_, 100);
				} else {
					mapSelectFocusFrame_ = 4;
					mapSelectPosX_ = MAP_SELECT_W;
					mapSelectFrame_ = 0;
					mapSelectStep_ = 1;
					return true;
				}
			} else if (mapSelectStep_ == 1) {
				mapSelectFocusFrame_++;
				if (4 < mapSelectFocusFrame_) {
					mapSelectFocusFrame_ = 4;
				}

				if (this.mapSelectDialog_ != null && GetMapChangeList()[mapSelectFocus_] == -1){
					mapSelectDialog_.Update(false);
				}
				
				int[] select = GetMapChangeList();
				if (up) {
					// Focus wraps around: with 4 entries, up from 0 gives (0-1+4)%4 = 3, and down
					// from 3 gives (3+1+4)%4 = 0.
					mapSelectFocus_ = (mapSelectFocus_ - 1 + select.Length) % select.Length;
				}
				if (down) {
					mapSelectFocus_ = (mapSelectFocus_ + 1 + select.Length) % select.Length;
				}

				if (up || down){
					// Moving onto the -1 dialog entry sets storey 1. Any other entry sets its own
					// value as the storey. Either way MapChanged refreshes the view.
					if (select[mapSelectFocus_] != -1){
						apdat_.player_.SetShipStorey(select[mapSelectFocus_]);
					}else{
						apdat_.player_.SetShipStorey(1);
					}
					MapChanged();
				}
			}
			return false;
		}

		/// <summary>
		/// Restarts the map-change effect and the focus slide-in animation. On a deck map it
		/// recentres the cursor on the ship. Then it resets the offscreen buffer.
		/// </summary>
		public void MapChanged() {
			InitMapChangeEffect();
			mapSelectFocusFrame_ = 0;
			MapBase map = apdat_.player_.GetCurrentMap();
			if (map.baseType_ == MapBase.DECK){
				SetCursor((int)apdat_.player_.currentShip_.x_,
				          (int)apdat_.player_.currentShip_.y_);
			}

			ResetOffscreen();
		}

		public void DecideMapChangeState() {
			ChangeState(0);
		}

		/// <summary>
		/// Draws the panel only in MAP_SELECT state, clipped to the view. The panel slides in as
		/// mapSelectPosX_ grows to MAP_SELECT_W. Returns the panel's right edge (mapSelectPosX_
		/// plus side padding), or 0 when nothing is drawn.
		/// </summary>
		private int DrawMapSelect(Graphics g) {
			int retX = 0;

			if (state_ == GameState.MAP_SELECT) {
				g.ClipRect(VIEW_X, VIEW_Y, VIEW_W, VIEW_H, true);
				_drawMapSelect(g, -9 - (MAP_SELECT_W - mapSelectPosX_) + view_.GetSidePadX(), 0, 
				               view_.GetGameHeight() - view_.GetSideSoftHeight(false) - VIEW_Y);
				g.ClearClip();
				retX = mapSelectPosX_ + view_.GetSidePadX();
			}
			return retX;
		}
		
		private void _drawMapSelect(Graphics g, int x, int y, int h) {
			
			bool topForm = apdat_.IsTopForm(this);

			// --------------
			// 表示範囲
			// --------------
			int dispX = x - 30;
			int dispY = y;
			int dispW = 94;
			int dispH = view_.GetGameHeight();
			// 背景
			Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 157, 236), dispX, dispY, dispW, dispH, 128);
			
			g.SetColor(139, 205, 236);
			g.FillRect(dispX+1, dispY, 1, dispH);
			g.FillRect(dispX+dispW-2, dispY, 1, dispH);
			
			g.SetColor(0, 157, 236);
			g.FillRect(dispX+2, dispY, 7, dispH);
			g.FillRect(dispX+dispW-2-7, dispY, 7, dispH);



			// ---------------------
			// MAP切り替えリスト描画
			// ---------------------

			dispX = x + 17;
			int[] mapChangeList = GetMapChangeList();
			// The list is 140 pixels tall, plus 48 when the fifth dialog entry is present, and is
			// centred vertically in h.
			int imageListH = 140 + ((mapChangeList.Length == 5) ? 48 : 0);
			
			int anker = VIEW_Y + (h - imageListH) / 2 + 4;
			// Spacing scale in percent relative to a 240-pixel-high layout. Example: a height of
			// 480 with no soft-key height gives wait 200, so the gap between items is 20 instead
			// of 10.
			int wait = (view_.GetGameHeight() - view_.GetSideSoftHeight(false)) * 100 / 240;
			{
				int backX = g.GetOriginX();
				int backY = g.GetOriginY();
				// When the dialog entry is focused, the dialog is drawn first and the top bar is
				// flagged for a refresh. The graphics origin is restored afterwards so the list
				// below is drawn in the same space.
				if (mapChangeList[mapSelectFocus_] == -1){ 
					mapSelectDialog_.Draw(g, false);
					refreshTopBar_ = true;
				}
				g.SetOrigin(backX, backY);
			}
			int itemY = anker;
			int glassY = anker;
			
			//選択対象はリストの奥にずらす
			int moveX = Graph.Easing(0, 9, 4, mapSelectFocusFrame_, 100);
			int itemWaitY = 0;

			for (int i=0; i<mapChangeList.Length; i++){
				// mapSelectInfoList rows are read as {id, sprite Y offset, item height, sprite
				// frame, colour flag}.
				int[] info = mapSelectInfoList[i];
				int backItemX = dispX;
				
				if (i == mapSelectFocus_){
					glassY = itemY;
					dispX += moveX;
				}
				
				// While the dialog entry is focused, every item except the one with id 4 is drawn
				// at low alpha.
				bool hideCursorListItem = mapChangeList[mapSelectFocus_] == -1 && info[0] != 4;
				if (hideCursorListItem) {
					ext.util.Lib.SetAlpha(g, 64);
				}

				// The item with id 1 fixes the Y position used later for the deck battle force
				// count.
				if (info[0] == 1){
					itemWaitY = itemY + 4;	
				}

				g.SetColor(231, 236, 250);
				g.DrawRect(dispX, itemY, 63, info[2]-1);
				g.SetColor(96, 117, 115);
				g.DrawRect(1+dispX, 1+itemY, 61, info[2]-1-2);
				g.SetColor((info[4] != 1) ? Graphics.GetColorOfRGB(52, 179, 236) : Graphics.GetColorOfRGB(173, 152, 104));
					
				g.FillRect(dispX+2, itemY+2, 60, info[2]-4);
				

				apdat_.resGame_.DrawSeb(g, dispX+2, itemY+2+info[1], 16, info[3]);

				if (hideCursorListItem) {
					ext.util.Lib.ClearAlpha(g);
				}
				
				if (i != mapSelectFocus_) {
					ext.util.Lib.FillAlpha(g, ext.util.Lib.GetColorOfRGB(0, 0, 0), dispX, itemY, 64, info[2], 64);
				}
				
				// The touch id ORs the item index into a constant, so the index can be read back
				// from the low bits.
				surface.GameView.AddTouch(g, 3, dispX, itemY, 64, info[2], 0x1C0000 | i);
				
				// Restores x so the focus shift applies only to the focused item.
				dispX = backItemX;
				
				itemY += info[2] + 10 * wait / 100;
			}
			

			// 次MAPプレビュー枠
			int[] mapChange = mapSelectInfoList[mapSelectFocus_];
			// Highlight frame around the focused item, 3 pixels larger on each side. It is drawn
			// as 5 nested rectangles with separate colours for the outer, middle and inner rings.
			int glassX = dispX - 3 + moveX;
			glassY -= 3;
			int glassW = 70;
			int glassH = mapChange[2] + 6;
			
			// 拡大枠
			// 水色
			for (int z = 0; z < 5; z++) {
				if (z == 4)
					g.SetColor(178, 255, 251);
				else if (z == 0 || z == 3)
					g.SetColor(Graphics.GetColorOfRGB(68, 255, 195));
				else // 1or2
					g.SetColor(Graphics.GetColorOfRGB(119, 255, 249));
				
				g.DrawRect(glassX + z, glassY + z, glassW - z*2 - 1, glassH - z*2 - 1);
			}
			
			if (topForm){
				// Up and down arrows bob by one pixel, switching every 12 loop counts. They are
				// shown only when this form is on top; otherwise the frame is darkened.
				apdat_.resCom_.DrawSeb(g, glassX+14, glassY-1-loopCounter_/12%2, 18, 2);
				apdat_.resCom_.DrawSeb(g, glassX+14, glassY+glassH+1+loopCounter_/12%2, 18, 3);
			}else{
				// 黒
				ext.util.Lib.FillAlpha(g, ext.util.Lib.GetColorOfRGB(0, 0, 0), glassX, glassY, glassW, glassH);
			}
			
			bool hide = mapChangeList[mapSelectFocus_] == -1;
			if (hide){
				ext.util.Lib.SetAlpha(g, 64);
			}
			int offsetX = view_.GetSidePadX();
			apdat_.resGame_.DrawSeb(g, (86 + offsetX), itemWaitY, 49);
			apdat_.DrawNumImage(g, 31, apdat_.player_.GetDeckBattleForceNum(1), (113 + offsetX) + (!MyFormBase.Jp() ? 10 : 0), itemWaitY+3);
			
			// 情報
			int buttonMenuX = 149+(view_.GetGameWidth()-240);
			int buttonMenuY = 0;
			// Vertical position of the stock sub-panel. It depends on the screen height, the
			// soft-key height, whether this form is on top, and the debug config flag.
			buttonMenuY = 185
				+ ((!apdat_.IsTopForm(this)) ? 0 : 23)
				+ (view_.GetGameHeight()-240)
					- view_.GetSideSoftHeight(false)
					+ ((view_.GetSideSoftHeight(false)==0 || apdat_.IsTopForm(this)) ? 0 : 4)
			    + (!bririlin.common.cfg.Config.DEBUG || !apdat_.IsTopForm(this) ? 0 : -23); //debug
			
			// The sub-panel grows to 90 by 32 pixels over 4 frames of mapSelectSubOpenFrame_ and
			// is clipped to its current size while growing.
			int openW = Graph.Easing(0, 90, 4, mapSelectSubOpenFrame_, 100);
			int openH = Graph.Easing(0, 32, 4, mapSelectSubOpenFrame_, 100);
			if (0 < openW && 0 < openH) {
				g.SetClip(buttonMenuX, buttonMenuY, openW, openH);
				
				int baseX = buttonMenuX;
				int baseY = buttonMenuY;
				
				g.SetColor(96, 127, 183);
				g.DrawRect(baseX, baseY, openW - 1, openH - 1);
				g.SetColor(211, 241, 254);
				g.DrawRect(baseX + 1, baseY + 1, openW - 2 - 1, openH - 2 - 1);
				
				g.SetColor(76, 188, 228);
				g.FillRect(baseX + 2, baseY + 2, openW - 4, openH - 4);
				
				// Each row shows a current count and its maximum: warehouse items in row 0 and
				// prisoner crew in row 1, spaced 14 pixels apart.
				int [][] stockList = {
						new int[]{apdat_.player_.GetWarehouseItemNum(), apdat_.player_.warehouseMax_.Get()},
						new int[]{apdat_.player_.GetPrisonCrewNum(), apdat_.player_.prizonCrewMax_.Get()},
				};
				for (int i=0; i<stockList.Length; i++){
					int [] info = stockList[i];
					apdat_.resGame_.DrawSeb(g, baseX+5, baseY+3+i*14, 53, i);
					apdat_.DrawNumImage(g, 31, info[0], baseX+53, baseY+4+i*14, 0, 4);
					
					apdat_.resCom_.DrawSeb(g, baseX+54, baseY+3+i*14, 31, 16);
					apdat_.DrawNumImage(g, 31, info[1], buttonMenuX+MAP_SELECT_W, baseY+4+i*14, 0, 4);
				}
			}		

			if (hide){
				ext.util.Lib.ClearAlpha(g);
			}
			
			g.ClearClip();

			if (!GameDefines.ISForShenHe){
				apdat_.player_.netManager_.DrawNetBattleInfo(g, view_.GetGameWidth()-1, 57, 4);
			}

			g.ClearClip();
		}
		//MAP選択系・ここまで

		
		//============================
		// 建築
		//============================
		public void DrawBuildInfoBar(Graphics g){
			// Drawn only while placing a single building. If a crew member of the model's class
			// has no house, the homeless-crew bar is drawn instead.
			if (state_ != GameState.BUILDING_MODE){
				return;
			}
			ShipInChipModel bsModel = apdat_.shipInChipModel_[buildNo_];
			Human noHouseHuman = GetNoHouseHuman(bsModel);
			
			if (noHouseHuman != null){
				DrawNoHouseHumanBar(g, bsModel, noHouseHuman);
				return;
			}
			

			int backX = g.GetOriginX();
			int backY = g.GetOriginY();
			
			try{
				// The origin is moved so the coordinates below use the 240-pixel-high layout. The
				// finally block restores it even if drawing throws.
				g.SetOrigin(view_.GetSideSoftWidth(false), view_.GetGameHeight()-240);

				Vector list = null;
				// The knowledge list is requested only when the tutorial variable differs from
				// NORMAL, using the chip under the cursor.
				if (apdat_.save_.ints[GameVariables.INT_TUTORIAL] != GameVariables.NORMAL){
					ShipInMap shipInMap = (ShipInMap)apdat_.player_.GetCurrentMap();
					list = shipInMap.GetKnowList(
						bsModel, (ShipInChip)GetCursorChip());
				}
				
				Lib.DrawWide(g, apdat_.resGame_, GameResource.SeB_INFO_BAR,
				             0, 218,
				             view_.GetGameWidth()-view_.GetSideSoftWidth(false)*2);

				// 建築物名
				string str = bsModel.name_;
				
				int priceX = 60;
				int priceY = 224;
				int price = bsModel.buildCost_.Get();
				if (0 < price){
					// When money is short, a balloon is drawn and the price is negated before it
					// is passed to DrawCommaNum. Zero or negative costs are not drawn.
					if (apdat_.player_.GetMoney() < price){//金額が足りない場合
						data.Balloon.DrawFukidashi(g, 4, priceX-28, priceY-3);
						price = -price;
					}
					
					apdat_.resCom_.DrawSeb(g, priceX-50, priceY-1, 60);
					ext.util.Lib.DrawCommaNum(g, price, priceX-32, priceY, 1, (sbyte)1, (sbyte)0, (sbyte)1);
				}
				
				int infoY = 224;
				// Storey 2 uses the first text label; any other storey uses the second.
				String floor = (apdat_.player_.shipStorey_ != 2) ? bririlin.unity.util.Language.TranslateText("下階", true) : bririlin.unity.util.Language.TranslateText("上階", true);
				g.SetColor(201, 220, 104);
				if (list != null){
					// Knowledge icons are 17 pixels apart and the start X moves left by 17 per
					// icon, so the row stays right-aligned. When icons are shown, the floor and
					// name text is not drawn.
					int eiX = ANCRX(220 - list.Size()*17 + 18);
					g.DrawString(bririlin.unity.util.Language.TranslateText("知識", true), eiX - 31, 223);
					for (int i=0; i<list.Size(); i++){
						main.AppData.DrawKnowIcon(g, ((int[])list.ElementAt(i))[0], eiX, 223);
						eiX += 17;
					}
					data.Balloon.DrawFukidashi(g, 48, ANCRX(180), 222);
				}else{
					g.DrawString(floor + "  " + str, ANCRX(232), infoY, 4);
				}

			}finally{
				g.SetOrigin(backX, backY);
			}
		}
	}
}
