/*
 * One cell of a ship interior grid, drawn in isometric layout. It is either an open tile with a
 * model id or one of the chips covered by a ShipInBuild. A multi-chip building is owned by its
 * bottom-right chip, which alone saves it and passes IsBuildParentChip; other covered chips only
 * point at it through building_. Build and Destruct replace or remove the building, and
 * UpdateNeighborRouteCost turns neighbours and building shapes into per-direction step costs for
 * route search.
 */
using java.util;
using java.io;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace game.map {
	public class ShipInChip : ChipBase {
		public int modelID_;
		public int frame_;
		public int level_;
		
		/// <summary>
		/// A value of 0 makes this chip's building return 1 from GetParamValue and a fixed
		/// knowledge pair from GetKnowValue.
		/// </summary>
		public sbyte noRoad_=1;
		public const int NO_ROAD_SHOW_TIME = 100;
		public int noRoadTime_;

		public ShipInBuild building_;
		public ShipInChip( int ax , int ay , int level ):base(0, ax, ay ){
			level_ = level;
		}
		public ShipInChip( ext.util.StringArrayStream sa , int ax , int ay , int level ):base(0, ax, ay ){
			this.modelID_ = sa.GetInt ();
			frame_ = sa.GetInt ();
			level_ = level;
		}
		public data.ShipInChipModel GetModel(){
			// A covering building's model wins over modelID_. A modelID_ rejected by CheckLength
			// gives null.
			if( building_ != null ){
				return building_.GetModel();
			}
			if( ext.util.Lib.CheckLength( ChipBase.apdat_.shipInChipModel_ , modelID_ ) ){
				return ChipBase.apdat_.shipInChipModel_[modelID_];
			}
			return null;
		}
		public int GetModelID(){
			data.ShipInChipModel model = GetModel();
			return (model==null)?-1:model.id_;
		}
		public bool IsBuildParentChip(){
			if( building_ == null ){
				return false;
			}
			// The last row's last chip is the owner, since SetAreaChips anchors the area at its
			// parent's bottom-right corner.
			ShipInChip parent = building_.areaChips_[building_.areaChips_.Length-1][building_.areaChips_[0].Length-1];
			return parent == this;
		}
		/**
		 * 近くの建物の入口になっているチップを返す。真中のチップなどが削除されている時用
		 * */
		public Vector GetArriveChips(){
			// Only the owner answers. A chip is skipped when the building also has chips in the
			// next row and the next column, so only the last row and last column are returned; a
			// 3-wide, 2-tall building yields 4 chips.
			if( IsBuildParentChip() == false ){
				return null;
			}
			Vector result = new Vector();
			ShipInChip [][] chips = building_.areaChips_;
			for( int i=0 ; i<chips.Length ; ++i ){
				for( int j=0 ; j<chips[i].Length ; ++j ){

					bool notRightDown = ext.util.Lib.CheckLength( chips , j,i+1 );
					bool notRightUp = ext.util.Lib.CheckLength( chips , j-1,i );
					bool notLeftDown = ext.util.Lib.CheckLength( chips , j+1,i );

					//隣も建物の中なら入口ではない
					if( notRightDown && notLeftDown ){
						continue;
					}
					result.AddElement( chips[i][j] );
				}
			}
			return result;
		}
		/// <summary>
		/// Isometric projection: a step in ax moves 30 right and 15 down, and a step in ay moves 30
		/// left and 15 down. So (2,1) draws at (30,45).
		/// </summary>
		public override int GetDrawX(){
			return GetAX() * 30 - GetAY() * 30;
		}
		public override int GetDrawY(){
			return (GetAY() * 15) + GetAX() * 15;
		}
		public override bool IsNullModel(){
			return GetModel()==null;
		}
		public override int GetHeight(){
			return 0;
		}
		/// <summary>
		/// Fills the shared bboxTmp_ from the model's sprite bounds moved to the draw position, or
		/// uses a 60x29 box when there is no model.
		/// </summary>
		public override int[] GetBBox(){
			int [] result;
			data.ShipInChipModel model = GetModel();
			if( model != null ){
				result = ChipBase.apdat_.resShipInChip_.seb[model.seb_].GetBoundingRect();
				bboxTmp_[0] = result[0] + GetDrawX();
				bboxTmp_[1] = result[1] + GetDrawY();
				bboxTmp_[2] = result[2];
				bboxTmp_[3] = result[3];
			}else{
				bboxTmp_[0] = GetDrawX();
				bboxTmp_[1] = GetDrawY();
				bboxTmp_[2] = 60;
				bboxTmp_[3] = 29;
			}
			return bboxTmp_;
		}
		public override bool IsShow(){
			return true;
		}
		public override void Draw( Graphics g , int ofx , int ofy ){
			// Draws from modelID_ directly, not from the building's model.
			data.ShipInChipModel model = apdat_.shipInChipModel_[modelID_];
			apdat_.resShipInChip_.DrawSeb( g , GetDrawX() + ofx , GetDrawY() + ofy ,
				model.seb_ , frame_ );
		}
		/**
		 * 建物を建てられるかどうか。
		 * */
		public bool CheckBuild( data.ShipInChipModel chip ){
			// Apart from the null check, only this chip's current model decides, and type 0 allows
			// building.
			if( chip == null ){
				return false;
			}
			data.ShipInChipModel parentChipModel = GetModel();
			if( parentChipModel == null ){
				return false;
			}
			if( parentChipModel.type_ == 0 ){
				return true;
			}else{
				return false;
			}
		}
		/// <summary>
		/// Any old building is disposed first, which resets its covered chips. modelID_ is set only
		/// afterwards so that reset does not overwrite it. Type 0 models leave no building; others
		/// create one that claims the area ending at this chip.
		/// </summary>
		public void Build( ShipInMap map , int modelID , sbyte isBuild ){
			data.ShipInChipModel model = ChipBase.apdat_.shipInChipModel_[modelID];
			model.new_=1;
			if( building_ != null ){
				building_.Dispose();
			}
			building_ = null;
			this.modelID_ = modelID;
			if( model.type_ == 0 ){
				building_ = null;
			}else{
				building_ = new ShipInBuild( map , this , modelID , isBuild );
			}
		}
		public bool IsDestruct(){
			return GetModel().buildNone_ == 1;
		}
		public bool IsSelectOk(){
			if( building_ == null ){
				return false;
			}
			return GetModel().selectNone_ == 1;
		}
		public void Destruct(){
			if( building_ != null ){
				building_.Dispose();
			}
			building_ = null;
			this.modelID_ = 0;
			frame_ = 0;
		}
		/// <summary>
		/// For each DIRECT1 direction, slot 0 holds the plain step cost and slot 1 the weighted
		/// cost. -2 marks a neighbour off the grid or null, and -1 one closed by the shape rules
		/// below. Otherwise the weight is 1, plus 50 when the neighbour lies in a building and plus
		/// 5 when its modelID_ is 0, so an empty neighbour costs 6 * ONE_STEP_COST.
		/// </summary>
		public override void UpdateNeighborRouteCost( MapBase map ){
			if( neighborRouteCost_.Length == 0 ){
				return;
			}
			ShipInChip [][] mapchips = (ShipInChip [][])(object)map.GetMapChips();
			for( int i=0 ; i<main.AppData.DIRECT1.Length ; ++i ){
				neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -2;
				
				int ax = GetAX() + main.AppData.DIRECT1[i][0];
				int ay = GetAY() + main.AppData.DIRECT1[i][1];
				if( ay < 0 || mapchips.Length <= ay || ax < 0 || mapchips[ay].Length <= ax ){
					continue;
				}
				ShipInChip chip = mapchips[ay][ax];
				if( chip == null ){
					continue;
				}
				data.ShipInChipModel chipModel = chip.GetModel();
				neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -1;
				int cost = 1;
				// Rules from this chip's own building: when the chips at y+1 and x+1 belong to it,
				// every in-grid direction stays -1. Single-row or single-column buildings also
				// close direction 0 or 3 along their long side.
				if( building_ != null ){
					ShipInChip [][] areaChips = building_.areaChips_;
					int thisx = GetAX();
					int thisy = GetAY();
					bool rightNone = 
						ext.util.Lib.CheckLength( mapchips , thisx , thisy-1 ) &&
							mapchips[thisy-1][thisx].building_ == building_;
					bool leftNone = 
						ext.util.Lib.CheckLength( mapchips , thisx , thisy+1 ) &&
							mapchips[thisy+1][thisx].building_ == building_;
					bool upNone = 
						ext.util.Lib.CheckLength( mapchips , thisx-1 , thisy ) &&
							mapchips[thisy][thisx-1].building_ == building_;
					bool downNone = 
						ext.util.Lib.CheckLength( mapchips , thisx+1 , thisy ) &&
							mapchips[thisy][thisx+1].building_ == building_;
					//左下も右上も次のチップと同じなら避ける。
					if( leftNone && downNone != false ){
						continue;
					}
					if( ext.util.Lib.CheckLength( areaChips , 0,0 ) ){
						int aw = areaChips[0].Length;
						int ah = areaChips.Length;
						
						if( 1 < aw && 1 < ah ){
						}else if( 1 < aw || 1 < ah ){
							if( ah < aw ){
								if( i == 0 && downNone != false ){
									continue;
								}
							}else if( aw < ah && i == 3 && leftNone != false ){
								continue;
							}
						}
					}
				}
				// The same rules for the neighbour's building close directions 2 and 1 instead.
				if( chip.building_ != null ){
					ShipInChip [][] chipAreaChips = chip.building_.areaChips_;
					int chipax = chip.GetAX();
					int chipay = chip.GetAY();
					if( ext.util.Lib.CheckLength( chipAreaChips , 0,0 ) ){
						int aw = chipAreaChips[0].Length;
						int ah = chipAreaChips.Length;
						bool rightNone = 
							ext.util.Lib.CheckLength( mapchips , chipax , chipay-1 ) &&
								mapchips[chipay-1][chipax].building_ == chip.building_;
						bool leftNone = 
							ext.util.Lib.CheckLength( mapchips , chipax , chipay+1 ) &&
								mapchips[chipay+1][chipax].building_ == chip.building_;
						bool upNone = 
							ext.util.Lib.CheckLength( mapchips , chipax-1 , chipay ) &&
								mapchips[chipay][chipax-1].building_ == chip.building_;
						bool downNone = 
							ext.util.Lib.CheckLength( mapchips , chipax+1 , chipay ) &&
								mapchips[chipay][chipax+1].building_ == chip.building_;
						//右上は左下が建物と同じならその先は行けない
						
						if( leftNone && downNone != false ){
							continue;
						}
						
						if( 1 < aw && 1 < ah ){
						}else if( 1 < aw || 1 < ah ){
							if( ah < aw ){
								if( i == 2 && downNone != false ){
									continue;
								}
							}else if( aw < ah && i == 1 && leftNone != false ){
								continue;
							}
						}
					}
				}
				//連結された建物はコストUP
				if( chip.building_ != null ){
					cost += 50;
				}
				//空き地はコストUP
				if( chip.modelID_ == 0 ){
					cost += 5;
				}
				neighborRouteCost_[0][i] = (short)map.ONE_STEP_COST;
				neighborRouteCost_[1][i] = (short)(cost * map.ONE_STEP_COST);
			}
		}
		/// <summary>
		/// Only the owner chip writes flag 0 followed by the building data, so a multi-chip
		/// building is saved once; other chips write 1.
		/// </summary>
		public void Save( OutputStream os ){
			StreamUtil.WriteInt( os , modelID_ );
			StreamUtil.WriteInt( os , frame_ );
			if( IsBuildParentChip() ){
				StreamUtil.WriteByte( os , 0 );
				building_.Save( os );
			}else{
				StreamUtil.WriteByte( os , 1 );
			}
		}
		public static ShipInChip Load( InputStream input , ShipInMap map , int ax , int ay , int level ){
			ShipInChip chip = new ShipInChip( ax , ay , level );
			chip.modelID_ = StreamUtil.ReadInt( input );
			chip.frame_ = StreamUtil.ReadInt( input );
			// The building goes to map.loadFinalScr_ paired with its raw visitor indices, the
			// input LoadFinal expects. areaChips_ is not rebuilt here, since SetAreaChips(map)
			// reads map.mapchips_.
			if( StreamUtil.ReadByte( input ) == 0 ){
				object [] result = ShipInBuild.Load( input );
				chip.building_ = (ShipInBuild)result[0];
				chip.building_.parentChip_ = chip;
				map.loadFinalScr_.AddElement( new object[]{ chip.building_ , result[1] } );
			}
			chip.level_ = level;
			return chip;
		}
	}
}
