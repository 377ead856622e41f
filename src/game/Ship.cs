/*
 * Models a ship made of a deck map plus interior maps, built from an entry in the app data's ship
 * list. Create builds those maps and, for enemy ships, registers battle groups with the player.
 * Each frame, Update decays the shake, drains the queued int-array commands in Script, ticks every
 * map and then applies velocity. The static scratch vectors used by HitCheckRough are shared by
 * every Ship. Load must read fields in exactly the order Save writes them, and LoadFinal is called
 * afterwards.
 */
using System;
using bririlin.unity.m3d4.util3d;
using ext.util;
using bririlin.unity.ui;
using java.lang;
using game.map;
using java.util;
using java.io;
using main;
using game;
using data;
using bririlin.unity.util;
using bririlin.unity.math;


namespace game
{
	/// <summary>まだすごく汚いので要注意</summary>
	public class Ship : ScriptObjectBase
	{
		/// <summary>
		/// Scratch buffers shared by all ships: each HitCheckRough call overwrites them, so their
		/// values only hold until the next call.
		/// </summary>
		private static readonly Vector3D hitPoint_ = new Vector3D();
		private static readonly Vector3D[] checkTriangle_ = new Vector3D[]{new Vector3D(), new Vector3D(), new Vector3D(), new Vector3D()};
		// ScriptMaster用
		public static Vector3D[] showTriangle_ = new Vector3D[]{new Vector3D(), new Vector3D(), new Vector3D()};
		
		/// <summary>
		/// TYPE_ENEMY also indexes player_.battleGroup_ when this ship's groups are looked up.
		/// </summary>
		public const int TYPE_PLAYER = 0;
		public const int TYPE_ENEMY = 1;
		
		public const int STATE_NORMAL = 0;
		public const int STATE_PURUIT = 1;
		
		/// <summary>
		/// Command opcodes: element 0 of each int array queued in script_, dispatched by Script;
		/// the remaining elements are that command's arguments.
		/// </summary>
		private const int SCR_MOVE = 0;
		private const int SCR_WAIT = 1;
		private const int SCR_OPEN_LADDER = 2;		//梯子を降ろす
		private const int SCR_BATTLE_END_CHECK = 3;	//所属するバトルグループがいなくなるかどうかのチェック
		private const int SCR_GROUP_STATE = 4;		//所属する艦隊の状態を変える
		private const int SCR_FIRE_CANNON = 5;		//大砲発射

		
		
		public int type_;
		public int modelID_;	// shipList_の添え字

		public WorldVehicle parent_;
		public DeckMap deck_;
		public ShipInMap[] inMap_;

		public sbyte ladderL_ = 1, ladderR_ = 1; // はしご 0:降ろされている 1:使用中
		private float accele_;	// 加速度
		public int shakePowX_;
		public int shakePowY_;
		public int shakeAngleX_;
		public int shakeAngleY_;
		/// <summary>
		/// Movement accumulated in hundredths; GetSurfaceFrame divides by 100, so at speed 125 per
		/// frame it reads 10 after 8 frames.
		/// </summary>
		private int surfaceFrame_;
		
		public int cannonID_;	//大砲ID
		
		/// <summary>
		/// Integer position at the previous RegistZSort, used to tell the deck whether the ship
		/// moved.
		/// </summary>
		public int sortOldX_, sortOldY_;
		
		public Ship(bool classLoad) : base(){
		}
		private Ship(int type) : base(){
			type_ = type;
		}
		/// <summary>
		/// Loadの時用。ファイルから読み込んだ値以外は初期化されない。
		/// </summary>
		private Ship() : base(){
		}
		
		public int GetSurfaceFrame(){
			// The sign is dropped before dividing, so -250 gives 2.
			return JMath.Abs(surfaceFrame_) / 100;
		}
		
		public override float GetMoveSpeed() {
			return 125f;
		}
		
		/// <summary>
		/// Offsets become the ship position, the deck uses the model's first deck map ID, and
		/// interior map i is created with index i. CreateBattleGroup runs last because it reads
		/// enemy positions from the finished deck.
		/// </summary>
		public static Ship Create(int type, int modelID, int ofx, int ofy) {
			if(apdat_ == null)	apdat_ = AppData.GetInstance();
			Ship inNa = new Ship(type);
			inNa.x_ = ofx;
			inNa.y_ = ofy;
			inNa.modelID_ = modelID;

			ShipData model = apdat_.shipList_[modelID];
			
			inNa.cannonID_ = model.cannonID_;

			inNa.deck_ = DeckMap.Create(inNa, model.deckMapID_[0], ofx, ofy);

			// A model without interior maps gets an empty array, so later loops over inMap_ need
			// no null check.
			if(model.shipInMap_ != null)	inNa.inMap_ = new ShipInMap[model.shipInMap_.Length];
			else							inNa.inMap_ = new ShipInMap[0];

			for(int i = 0; i < inNa.inMap_.Length; i++){
				inNa.inMap_[i] = ShipInMap.Create(model.shipInMap_[i], (short)i);
			}
			
			inNa.CreateBattleGroup();

			return inNa;
		}
		
		private void CreateBattleGroup(){
			// 敵の場合、艦隊を勝手に作っちゃう
			if(type_ == TYPE_ENEMY){
				ShipData model = apdat_.shipList_[modelID_];
				Vector enemyPos = deck_.GetEnemyPos();
				Vector groupsOfShip = model.GetGroups();
				// Enemy positions are walked from last to first. Entries of kind 0 get the model's
				// leader group with leader flag 0; other entries take the model's groups from the
				// front, one each, removing each one used. Entries left without a group are
				// skipped.
				for(int i = enemyPos.Size()-1; 0 <= i; i--){
					int[] epos = (int[])enemyPos.ElementAt(i);
					int[] cenPos = deck_.GetCellCenter(epos[1], epos[2]);
					int groupNo = -1;
					sbyte leader = 1;
					if(epos[0] == 0){
						leader = 0;
						groupNo = model.groupLeader_;
					}
					else if(0 < groupsOfShip.Size()){
						groupNo = ((int[])groupsOfShip.ElementAt(0))[0];
						groupsOfShip.RemoveElementAt(0);
					}
					if(groupNo < 0)	continue;//艦隊がない
					apdat_.player_.AddBattleForce(TYPE_ENEMY, BattleGroup.CreateEnemyGroup(deck_, leader, groupNo, cenPos[0], cenPos[1], model.enemyLv_));
				}
			}
		}

		public ShipData GetModel(){
			return apdat_.shipList_[modelID_];
		}
		
		/// <returns>0が甲板。-1が不明</returns>
		public int IndexOf(MapBase map){
			// Deck is 0 and interior map i is i + 1, so inMap_[2] gives 3, which GetMap(3) maps
			// back to inMap_[2].
			if(map == null)	return -1;
			if(deck_.Equals(map))	return 0;
			for(int i = 0; i < inMap_.Length; i++){
				if(inMap_[i].Equals(map))	return i + 1;
			}
			return -1;
		}

		/// <param name="index">0以上。IndexOfで取得できるようなLIST番号</param>
		public MapBase GetMap(int index){
			if(index == 0)	return deck_;
			// Index 1 and up are shifted back to inMap_; when the check fails, null is returned.
			if(Lib.CheckLength(inMap_, index-1))	return inMap_[index-1];
			return null;
		}

		public void UpdataMapInfo(){
			deck_.UpdataMapInfo();
			for(int i = 0; i < inMap_.Length; i++){
				inMap_[i].UpdataMapInfo();
			}
		}
		
		public void SetShakeX(int pow){
			shakeAngleX_ = 0;
			// Power is kept ×100 so the 98/100 integer decay in Update keeps precision, and angle
			// 0 starts the offset at the sine of 0.
			shakePowX_ = pow * 100;
		}
		
		public void SetShakeY(int pow){
			// The start angle is 90 for positive power and 270 otherwise; zero power leaves
			// shakePowY_ at 0, which means no shake.
			if(0 < pow)	shakeAngleY_ =  90;
			else		shakeAngleY_ = 270;
			shakePowY_ = pow * 100;
		}
		public float GetX(){
			float ret = x_;
			if(shakePowX_ != 0){
				float sin = Lib.Sin(shakeAngleX_);
				// shakePowX_/100 is integer division before the cast, so 490 gives 4 × sin and
				// anything under 100 adds nothing.
				ret += (float)(shakePowX_/100)*sin;
			}
			return ret;
		}
		
		public float GetY(){
			float ret = y_;
			if(shakePowY_ != 0){
				float sin = Lib.Sin(shakeAngleY_);
				ret += (float)(shakePowY_/100)*sin;
			}
			return ret;
		}
		
		/// <summary>
		/// Order matters: the shake decays, queued commands run, maps tick, then the velocity set
		/// this frame is added to the position and cleared.
		/// </summary>
		public override bool Update(int thisIndex) {
			
			// Example: 500 decays to 490 then 480 while the angle advances 18 per frame; at 1 the
			// product 98/100 truncates to 0 and the shake stops.
			if(shakePowX_ != 0)	{shakePowX_ = shakePowX_*98/100; shakeAngleX_ += 18;}
			if(shakePowY_ != 0)	{shakePowY_ = shakePowY_*98/100; shakeAngleY_ += 18;}
			
			Script(thisIndex);		// control から移動

			// フレーム
			deck_.Frame();
			for(int i = 0; i < inMap_.Length; i++){
				inMap_[i].Frame();
			}
			
			// 進んでいる
			if(apdat_.player_.currentShip_.GetShip() == this){
				if(apdat_.player_.wharf_ != null){
					int[] ss = apdat_.player_.currentShip_.GetFirstScript();
					if(ss != null && ss[0] == 100 && ss[4] == 0){
						surfaceFrame_ = (surfaceFrame_ + JMath.Abs(ss[3])) % (int.MaxValue-JMath.Abs(ss[3]));
					}
				}else{
					surfaceFrame_ = (surfaceFrame_ + (int)GetMoveSpeed()) % (int.MaxValue-(int)GetMoveSpeed());
				}
			}

			x_ += vx_;
			y_ += vy_;
			
			vx_ = 0;
			vy_ = 0;

			return true;
		}
		
		public override void Control(int thisIndex) {
			// Returns at once while commands are still queued.
			if(0 < script_.Size())	return;
			
			if(type_ == TYPE_PLAYER){
				if(state_ == STATE_NORMAL){
				}
			}else if(type_ == TYPE_ENEMY){
			}

		}

		public override void ChangeState(int state){
			state_ = state;
		}
		
		public void RegistZSort(int viewX, int viewY, int viewW, int viewH, int ofsX, int ofsY){
			// The last argument tells the deck whether the integer position changed since the
			// previous call; the stored position is then updated.
			deck_.SetDrawArea(viewX, viewY, viewW, viewH, ofsX, ofsY, (int)x_, (int)y_, (int)x_ != sortOldX_ || (int)y_ != sortOldY_);
			deck_.RegistZSort(-ofsX, -ofsY);
			sortOldX_ = (int)x_;
			sortOldY_ = (int)y_;
		}
		
		public void DrawLadder(Graphics g, int x, int y){
			// Only the left ladder is drawn, and only when it is lowered (0). It is placed at the
			// cell one column left of connect point 0, offset by ship position, screen offset and
			// wave height.
			if(ladderL_ == 0){
				int[] cellPos = deck_.GetCellPos(deck_.connectPoint_[0][0]-1, deck_.connectPoint_[0][1]);
				apdat_.resGame_.DrawSeb(g, (int)(cellPos[0]+x_)+x, (int)(cellPos[1]+y_)+y+deck_.waveHeight_-64, 7);
			}
		}
		
		public bool HitCheckRough(int x, int y){
			return HitCheckRough(x, y, false);
		}
		
		/// <summary>
		/// The deck's four corner chips outline a diamond split along its top–bottom diagonal into
		/// two triangles, tested on x and z with y 0. With margin, top and bottom move out by 1.5
		/// half cells and left and right by 3 half cells. A hit copies its triangle into
		/// showTriangle_.
		/// </summary>
		public bool HitCheckRough(int x, int y, bool margin){
			hitPoint_.Set(x, 0, y);
			DeckChip[][] mapchips = deck_.mapchips_;
			DeckChip ltChip = mapchips[0][0];
			DeckChip rbChip = mapchips[mapchips.Length-1][mapchips[mapchips.Length-1].Length-1];
			DeckChip lbChip = mapchips[mapchips.Length-1][0];
			DeckChip rtChip = mapchips[0][mapchips[mapchips.Length-1].Length-1];
			checkTriangle_[0].Set(ltChip.GetDrawX()+HALF_CELL_W+x_, 0, ltChip.GetDrawY()+y_);
			checkTriangle_[1].Set(rbChip.GetDrawX()+HALF_CELL_W+x_, 0, rbChip.GetDrawY()+HALF_CELL_H+y_);
			checkTriangle_[2].Set(lbChip.GetDrawX()+x_, 0, lbChip.GetDrawY()+HALF_CELL_H/2+y_);
			checkTriangle_[3].Set(rtChip.GetDrawX()+HALF_CELL_W*2+x_, 0, rtChip.GetDrawY()+HALF_CELL_H/2+y_);
			if(margin){
				Vector3D[] cTri = checkTriangle_;
				cTri[0].Set(cTri[0].x_, 0, cTri[0].z_-HALF_CELL_H*1.5f);
				cTri[1].Set(cTri[1].x_, 0, cTri[1].z_+HALF_CELL_H*1.5f);
				cTri[2].Set(cTri[2].x_-HALF_CELL_W*3f, 0, cTri[2].z_);
				cTri[3].Set(cTri[3].x_+HALF_CELL_W*3f, 0, cTri[3].z_);
			}
			if(BririlinMath.CheckHitPointTriangle(hitPoint_, checkTriangle_[0], checkTriangle_[2], checkTriangle_[1])){
				showTriangle_[0].Set(checkTriangle_[0]);
				showTriangle_[1].Set(checkTriangle_[2]);
				showTriangle_[2].Set(checkTriangle_[1]);
				return true;
			}
			if(BririlinMath.CheckHitPointTriangle(hitPoint_, checkTriangle_[0], checkTriangle_[3], checkTriangle_[1])){
				showTriangle_[0].Set(checkTriangle_[0]);
				showTriangle_[1].Set(checkTriangle_[3]);
				showTriangle_[2].Set(checkTriangle_[1]);
				return true;
			}
			return false;
		}

		public int GetForceMax(){
			// The player's current ship reads its limit at the player's extension level; any other
			// ship uses level 0.
			if(apdat_.player_.currentShip_ != null && apdat_.player_.currentShip_.GetShip() == this)	return apdat_.shipList_[modelID_].maxForceNum_[apdat_.player_.shipExtensionNum_.Get()];
			else																					return apdat_.shipList_[modelID_].maxForceNum_[0];
		}
		
		/// <returns>空き部屋の船内マップとチップ</returns>
		public System.Object[] GetEmptyRoomOne(Human human){
			// Interior maps are scanned in order, and the first chip whose building is an empty
			// house wins. Crew type 0 searches bed rooms and type 1 searches monster bed rooms.
			// Returns null when no room is free.
			for(int i = 0; i < inMap_.Length; i++){
				ShipInMap sim2 = inMap_[i];
				Vector bedRoomChips = null;
				if(human.crew_.type_ == 0)	bedRoomChips = sim2.bedRoomChips_;
				if(human.crew_.type_ == 1)	bedRoomChips = sim2.monsterBedRoomChips_;
				for(int j = 0; j < bedRoomChips.Size(); j++){
					ShipInChip siam2Chip = (ShipInChip)bedRoomChips.ElementAt(j);
					ShipInBuild siam2Bd = siam2Chip.building_;
					if(!siam2Bd.IsEmptyHouse())		continue;
					return new System.Object[]{sim2, siam2Chip};
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returned by every call, so callers must copy the values before calling again.
		/// </summary>
		private int[] getConnectPointTmp_ = new int[2];
		public int[] GetConnectPoint(int LR){
			// A connect point holds column then row (mapchips_ is indexed [row][column]); the
			// result is that cell's centre in world coordinates.
			int[] conPoint = deck_.connectPoint_[LR];
			int[] cellCenter = deck_.GetCellCenter(conPoint[0], conPoint[1]);
			getConnectPointTmp_[0] = cellCenter[0] + (int)x_;
			getConnectPointTmp_[1] = cellCenter[1] + (int)y_;
			return getConnectPointTmp_;
		}
		
		/// <summary>移動みたいに直接実行しなければならない動作を実行する</summary>
		internal override bool Script(int thisIndex) {
			// Commands run from the head of the queue. A finished command removes itself and the
			// loop continues with the next one, while one that must wait breaks out and stays at
			// the head for the next frame. EndScript runs after every iteration, and an exception
			// is reported and rethrown.
			while(0 < script_.Size()){
				try{
					int[] sa = StartScript();
					switch(sa[0]){
					case SCR_MOVE:
						if(Move(sa[1], sa[2], sa[3])){
							script_.RemoveElementAt(0);
							continue;
						}
						break;
					case SCR_WAIT:
						// The wait ends once the count drops below 0, so a count of 2 ends on the
						// third decrement.
						sa[1]--;
						if(sa[1] < 0){
							script_.RemoveElementAt(0);
							continue;
						}
						break;
					case SCR_OPEN_LADDER:
						// Direction 3 lowers the left ladder and marks slopes on this deck's
						// connect point 0 and on connect point 1 of the player's current ship;
						// direction 1 only lowers the right ladder. Either way the command
						// completes at once.
						if(sa[1] == 3){
							ladderL_ = 0;
							int[] cp;
							DeckChip selfShClip, targetShClip;
							cp = deck_.connectPoint_[0];
							selfShClip = deck_.mapchips_[cp[1]][cp[0]];
							selfShClip.showSlope_ = 1;
							cp = apdat_.player_.currentShip_.GetShip().deck_.connectPoint_[1];
							targetShClip = apdat_.player_.currentShip_.GetShip().deck_.mapchips_[cp[1]][cp[0]];
							targetShClip.showSlope_ = 1;
						}
						if(sa[1] == 1){
							ladderR_ = 0;
						}
						script_.RemoveElementAt(0);
						continue;
					case SCR_BATTLE_END_CHECK:
						// Blocks until no enemy group remains at all, not only this ship's groups.
						if(0 < apdat_.player_.battleGroup_[Ship.TYPE_ENEMY].Size())	break;
						script_.RemoveElementAt(0);
						continue;
					case SCR_GROUP_STATE:
						Vector force;
						force = apdat_.player_.battleGroup_[Ship.TYPE_ENEMY];
						int waitFrame = 0;
						for(int i = 0; i < force.Size(); i++){
							BattleGroup group = ((BattleGroup)force.ElementAt(i));
							if(!(group.motherShip_ == this))	continue;
							// Groups are staggered 10 frames apart, so three groups wait 0, 10 and
							// 20 before taking the new state.
							group.AddCommandWait(waitFrame*10);
							group.AddCommandState(sa[1]);
							waitFrame++;
						}
						script_.RemoveElementAt(0);
						continue;
					case SCR_FIRE_CANNON:
						// Each cannon chip facing sa[1] gets the nearest non-leader group of this
						// ship, which is sent to the chip in state 5. Distances are truncated to
						// int, and among ties the highest index wins because j counts down with
						// strict <.
						Vector cannonChip = deck_.GetCannonChip((sbyte)sa[1]);
						Vector myForce = GetMyForce();
						for(int i = 0; i < cannonChip.Size(); i++){
							DeckChip chip = (DeckChip)cannonChip.ElementAt(i);
							
							int minDist = int.MaxValue;
							int minIndex = -1;
							for(int j = myForce.Size()-1; 0 <= j; j--){
								BattleGroup group = (BattleGroup)myForce.ElementAt(j);
								// Groups whose leader_ is 0 are skipped for cannon duty.
								if(group.leader_ == 0)	continue;
								int len = (int)Lib.Length(group.ax_, group.ay_, chip.GetAX(), chip.GetAY());
								if(len < minDist){
									minDist = len;
									minIndex = j;
								}
							}
							
							if(minIndex != -1){
								BattleGroup minGroup = (BattleGroup)myForce.ElementAt(minIndex);
								minGroup.SetWorkInfo(sa[1], chip.GetAX(), chip.GetAY());
								minGroup.AddCommandState(5);
								
								// Removing both the group and the chip keeps any group from
								// manning two cannons; i-- re-reads the chip that slid into slot
								// i. Chips left without a group stay in the list.
								myForce.RemoveElementAt(minIndex);// 他の奴らは同じ事をしない
								cannonChip.RemoveElementAt(i);
								i--;
							}
						}
						script_.RemoveElementAt(0);
						continue;
					}
					// Reached when the head command must wait, ending this frame's loop.
					break;
				}catch(System.Exception e){
					ShowScriptException();
					throw e;
				}finally{
					EndScript();
				}
			}
			
			return true;
		}// script

		public Vector GetMyForce(){
			// A new Vector of this ship's enemy groups in player order; removing from it leaves
			// the player's list unchanged.
			Vector myForce = new Vector();
			for(int i = 0; i < apdat_.player_.battleGroup_[Ship.TYPE_ENEMY].Size(); i++){
				BattleGroup group = (BattleGroup)apdat_.player_.battleGroup_[Ship.TYPE_ENEMY].ElementAt(i);
				if(!(group.motherShip_ == this))	continue;
				myForce.AddElement(group);
			}
			return myForce;
		}
		
		public void AddCommandMove(int x, int y, int speed){
			AddCommand(new int[]{SCR_MOVE, x, y, speed});
		}
		public void AddCommandWait(int wait){
			AddCommand(new int[]{SCR_WAIT, wait});
		}
		public void AddCommandLadder(int dir){
			AddCommand(new int[]{SCR_OPEN_LADDER, dir});
		}
		private void AddCommandBattleEndCheck(){
			AddCommand(new int[]{SCR_BATTLE_END_CHECK});
		}
		private void AddCommandGroupState(int state){
			AddCommand(new int[]{SCR_GROUP_STATE, state});
		}
		private void AddCommandFireCannon(int dir){
			AddCommand(new int[]{SCR_FIRE_CANNON, dir});
		}

		public bool Move(float x, float y, float rapid){
			// Speed is in hundredths, so 250 passes 2.5. Script's SCR_MOVE treats a true result as
			// arrival and drops the command.
			rapid /= 100f;
			return MoveBase(x, y, rapid);
		}

		public void Save(OutputStream os) {
			// The write order is a file format that Load mirrors field for field; adding or moving
			// a field means changing both.
			SaveBase(os);
			StreamUtil.WriteInt(os, type_);
			StreamUtil.WriteInt(os, modelID_);
			deck_.Save(os);
			StreamUtil.WriteInt(os, inMap_.Length);
			for(int i = 0; i < inMap_.Length; i++){
				inMap_[i].Save(os);
			}
			StreamUtil.WriteFloat(os, accele_);
			StreamUtil.WriteInt(os, shakePowX_);
			StreamUtil.WriteInt(os, shakePowY_);
			StreamUtil.WriteInt(os, shakeAngleX_);
			StreamUtil.WriteInt(os, shakeAngleY_);
			StreamUtil.WriteInt(os, script_.Size());
			for(int i = 0; i < script_.Size(); i++){
				Lib.WriteIntArray(os, (int[])script_.ElementAt(i));
			}
			StreamUtil.WriteByte(os, ladderL_);
			StreamUtil.WriteByte(os, ladderR_);
			StreamUtil.WriteInt(os, surfaceFrame_);
			StreamUtil.WriteInt(os, cannonID_);
		}
		public static Ship Load(InputStream var_is, WorldVehicle parent) {
			// parent_ is not saved, so it comes from the caller, and the deck's parentShip_
			// back-link is restored by hand.
			Ship load = new Ship();
			load.parent_ = parent;
			load.LoadBase(var_is);
			load.type_ = StreamUtil.ReadInt(var_is);
			load.modelID_ = StreamUtil.ReadInt(var_is);
			load.deck_ = DeckMap.Load(var_is);
			load.deck_.parentShip_ = load;
			int length = StreamUtil.ReadInt(var_is);
			load.inMap_ = new ShipInMap[length];
			for(int i = 0; i < load.inMap_.Length; i++){
				load.inMap_[i] = ShipInMap.Load(var_is);
			}
			load.accele_ = StreamUtil.ReadFloat(var_is);
			load.shakePowX_ = StreamUtil.ReadInt(var_is);
			load.shakePowY_ = StreamUtil.ReadInt(var_is);
			load.shakeAngleX_ = StreamUtil.ReadInt(var_is);
			load.shakeAngleY_ = StreamUtil.ReadInt(var_is);
			// A fresh queue is built before the saved commands are appended.
			load.script_ = new CacheArray<int[]>();
			length = StreamUtil.ReadInt(var_is);
			for(int i = 0; i < length; i++){
				int[] data = Lib.ReadIntArray(var_is);
				load.script_.AddElement(data);
			}
			load.ladderL_ = StreamUtil.ReadByte(var_is);
			load.ladderR_ = StreamUtil.ReadByte(var_is);
			load.surfaceFrame_ = StreamUtil.ReadInt(var_is);
			load.cannonID_ = StreamUtil.ReadInt(var_is);
			return load;
		}
		/// <summary>
		/// Runs after Load, passing the finishing step to the deck and then each interior map.
		/// </summary>
		public void LoadFinal() {
			deck_.LoadFinal();
			for(int i = 0; i < inMap_.Length; i++){
				inMap_[i].LoadFinal();
			}
		}
	}
}
