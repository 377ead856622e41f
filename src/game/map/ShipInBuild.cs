/*
 * Holds the state of one placed facility on a ship interior map: its model, the grid chips it
 * covers, build and harvest progress, visitors, resident, warehouse items, captured crew and shop
 * goods. Most values come from its model in apdat_.shipInChipModel_ and are adjusted by model
 * level, the bonuses in exAddParam_ and paramAdd_, and the road state of the parent chip. The shop
 * and warehouse add methods check capacity first and return silently when full. Save and Load use
 * one fixed field order. Load returns visitor indices separately so LoadFinal can turn them into
 * Human references from apdat_.humans_[0].
 */
using java.util;
using java.lang;
using java.io;
using bririlin.unity.util;
using bririlin.unity.secure;

namespace game.map {
	public class ShipInBuild {
		public ShipInChip parentChip_;
		public ShipInChip [][] areaChips_;
		public sbyte build_=1;
		public sbyte buildWorker_=1;
		public int modelID_;
		public int buildTime_;
		public int humanHouseID_=-1;
		public sbyte reBuild_=1;
		public Human [] visitHuman_;
		/// <summary>
		/// Each entry is object[]{JInteger type, payload}. The payload is an int[]{id, lv} for
		/// WAREHOUSE_ITEM_TYPE_ANALYZE or an Egg for WAREHOUSE_ITEM_TYPE_EGG, and Save and Load
		/// depend on this shape.
		/// </summary>
		Vector<object[]> warehouseItem_ = new Vector<object[]> ();
		/// <summary>
		/// Bonus amounts indexed by effect type 0..12 and kept by AddExOtherParam. Types 0-3 are
		/// parameter bonuses, 4-10 are knowledge bonuses read through GetExKnow, and 12 is the
		/// extra harvest used by GetHarvestValue.
		/// </summary>
		public int [] exAddParam_ = new int[13];
		public int paramAdd_;
		public Vector captureCrew_ = new Vector ();
		/// <summary>
		/// Shared AppData instance, fetched lazily by whichever constructor runs first.
		/// </summary>
		static main.AppData apdat_ = null;
		Human getHouseHumanTmp_;
		public int harvestWorkTime_;
		/// <summary>
		/// Scratch arrays returned by GetKnowValue and GetHarvestValue. They are shared by all
		/// buildings, so a caller must copy the values before the next call on any building.
		/// </summary>
		static int [] getKnowValue_tmp = new int[3];
		static int [] getHarvest_tmp = new int[3];
		public Vector<int[]> shopGoods_ = new Vector<int[]>();
		public ShipInBuild( int modelID ){
			if( apdat_ == null ){
				apdat_ = main.AppData.GetInstance();
			}
			modelID_ = modelID;
			build_ = 1;
			buildTime_ = 0;
			buildWorker_ = 1;
		}
		/*
		 * 建築物ができた時
		 * */
		public ShipInBuild( ShipInMap map , ShipInChip chip , int modelID , sbyte isBuild ){
			if( apdat_ == null ){
				apdat_ = main.AppData.GetInstance();
			}
			data.ShipInChipModel model = apdat_.shipInChipModel_[modelID];
			parentChip_ = chip;
			this.modelID_ = modelID;
			build_ = isBuild;
			buildTime_ = 0;
			buildWorker_ = 1;
			SetAreaChips( map , model.sizeW_ , model.sizeH_ );
			// visitHuman_ gets one slot per model visit point, and at least one slot even for
			// models with none.
			visitHuman_ = new Human[model.visitPoint_.Length];
			for( int i=0 ; i<visitHuman_.Length ; ++i ){
				visitHuman_[i] = null;
			}
			if( visitHuman_.Length == 0 ){
				visitHuman_ = new Human[1];
			}
		}
		/// <summary>
		/// Used by Load, which then fills the fields from the stream.
		/// </summary>
		private ShipInBuild(){
			if( apdat_ == null ){
				apdat_ = main.AppData.GetInstance();
			}
		}
		public bool IsShopGoodsEmpty(){
			// True while fewer than SHOP_GOODS_MAX entries are stored, so AddShopGoods appends
			// only until five goods exist.
			return ( shopGoods_.Size() < SHOP_GOODS_MAX );
		}
		public void AddShopGoods( int lv ){
			if( IsShopGoodsEmpty() == false ){
				return;
			}
			shopGoods_.AddElement( new int[]{ lv } );
		}
		public void SetAreaChips( ShipInMap map ){
			data.ShipInChipModel model = GetModel();
			SetAreaChips( map, model.sizeW_, model.sizeH_ );
		}
		/// <summary>
		/// parentChip_ is the bottom-right corner of the area and must be set first. With w=3, h=2
		/// and the parent at (10,5), rows 4..5 and columns 8..10 are taken, so areaChips_[h-1][w-1]
		/// is the parent. Each taken chip is pointed back at this building.
		/// </summary>
		public void SetAreaChips( ShipInMap map , int w , int h ){
			areaChips_ = JTool.MakeArray<ShipInChip[][]>( h,w );
			int ax = parentChip_.GetAX();
			int ay = parentChip_.GetAY();
			for( int i=0 ; i<areaChips_.Length ; ++i ){
				for( int j=0 ; j<areaChips_[i].Length ; ++j ){
					areaChips_[i][j] = map.mapchips_[ay-(h-1)+i][ax-(w-1)+j];
					areaChips_[i][j].building_ = this;
				}
			}
		}
		/**
		 * このbuildingに住んでいるHumanをとる。
		 * */
		public Human GetHouseHuman(){
			data.ShipInChipModel model = GetModel();
			// Only model types 4 and 11 have a resident. The found Human is cached in
			// getHouseHumanTmp_, and the list is scanned again only when the cache is empty or
			// holds a different id.
			if( model.type_ == 4 || model.type_ == 11 ){
				if( humanHouseID_ == -1 ){
					getHouseHumanTmp_ = null;
					return null;
				}
				if( getHouseHumanTmp_ == null || getHouseHumanTmp_.id_ != humanHouseID_ ){
					for( int i=0 ; i<apdat_.humans_[0].Size() ; ++i ){
						Human human = (Human)apdat_.humans_[0].ElementAt(i);
						if( human.id_ == humanHouseID_ ){
							getHouseHumanTmp_ = human;
							break;
						}
					}
				}
				return getHouseHumanTmp_;
			}
			return null;
		}
		public int GetVisitEmptyNum(){
			int num = 0;
			for( int i=0 ; i<visitHuman_.Length ; ++i ){
				if( visitHuman_[i] != null ){
					num++;
				}
			}
			// Counts occupied slots and returns the remainder; 3 slots with one visitor give 2.
			return visitHuman_.Length-num;
		}
		public data.ShipInChipModel GetModel(){
			return apdat_.shipInChipModel_[modelID_];
		}
		public bool IsBuild(){
			return build_ ==  0;
		}
		/// <summary>
		/// Maps integer build percent to a frame. For a 2x2 model the maximum is 4000, so
		/// buildTime_ 1800 gives 45% and frame 1, while 75% or more gives frame 2.
		/// </summary>
		public int GetBuildFrame(){
			int num = this.buildTime_;
			int num2 = this.GetBuildTimeMax();
			int num3 = num * 100 / num2;
			if (75 <= num3)
			{
				return 2;
			}
			if (40 <= num3)
			{
				return 1;
			}
			return 0;
		}
		public int GetBuildTimeMax(){
			// 1000 per covered tile, so a 3x2 model needs 6000.
			return 1000 * apdat_.shipInChipModel_[this.modelID_].sizeW_ * apdat_.shipInChipModel_[this.modelID_].sizeH_;
		}
		public const int WAREHOUSE_ITEM_TYPE_ANALYZE = 0;
		public const int WAREHOUSE_ITEM_TYPE_EGG = 1;
		public const int GUEST_QUEUE_MAX = 1;
		public const int GUEST_MERCHANT_MAX = 5;
		public const int SHOP_GOODS_MAX = 5;
		public int GetWareHouseStockMax()
		{
			// Warehouse capacity by model type: 12 holds 2 items, 13 holds 12, and every other
			// type holds 0.
			int type = this.GetModel().type_;
			if (type != 12)
			{
				if (type != 13)
				{
					return 0;
				}
				return 12;
			}
			else
			{
				return 2;
			}
		}
		/**
		 * 倉庫が空の場合
		 * */
		public bool IsWarehouseEmpty()
		{
			// True means room is left, not zero items. With capacity 0 it is always false, so
			// non-warehouse models never store anything.
			return this.warehouseItem_.Size() < this.GetWareHouseStockMax();
		}
		/**
		 * 倉庫画あるmodelならばtrue.
		 * */
		public bool IsWarehouseModel(){
			return 0 < this.GetWareHouseStockMax();
		}
		public Vector<object[]> GetWarehouseItem()
		{
			return this.warehouseItem_;
		}
		public void SetWarehouseItem( Vector<object[]> vec )
		{
			this.warehouseItem_ = vec;
		}
		public int GetWarehouseItemSize()
		{
			return this.warehouseItem_.Size();
		}
		public void AddWarehouseAnalyze( int id , int lv ){
			// A full warehouse drops the item silently; AddWarehouseEgg does the same.
			if( IsWarehouseEmpty() == false ){
				return;
			}
			this.warehouseItem_.AddElement( new object[]{
				new JInteger(ShipInBuild.WAREHOUSE_ITEM_TYPE_ANALYZE),
				new int[]{ id, lv }
			});
		}
		public void AddWarehouseEgg( Egg egg ){
			if( IsWarehouseEmpty() == false ){
				return;
			}
			this.warehouseItem_.AddElement( new object[]{
				new JInteger(ShipInBuild.WAREHOUSE_ITEM_TYPE_EGG),
				egg
			});
		}
		/**
		 * 倉庫にある解析の要素を得る
		 * */
		public int GetWarehouseInAnalyzeIndex(){
			// Returns the index of the first analyze entry, or -1 when none is stored.
			for( int i=0 ; i<warehouseItem_.Size() ; ++i ){
				object [] result = (object[])warehouseItem_.ElementAt(i);
				int type = ((JInteger)result[0]).IntValue();
				if( type == ShipInBuild.WAREHOUSE_ITEM_TYPE_ANALYZE ){
					return i;
				}
			}
			return -1;
		}
		public int GetPrizonCrewMax(){
			// Only model type 14 holds captured crew, up to 4.
			int type = GetModel().type_;
			if( type == 14 ){
				return 4;
			}
			return 0;
		}
		/**
		 * 施設に空きがある場合
		 * */
		public bool IsPrizonEmpty(){
			return captureCrew_.Size() < GetPrizonCrewMax();
		}
		public bool IsPrizonModel(){
			return 0 < GetPrizonCrewMax();
		}
		public bool IsEmptyHouse(){
			int type = GetModel().type_;
			return (( type == 4 || type == 11 ) && humanHouseID_ == -1 );
		}
		/**
		 * 資料部にどんな知識を教授できるか.
		 * */
		public int[] GetKnowValue(){
			// Starts from the model's pair, then fills slot 2 with the knowledge bonus for the
			// type in slot 0. A parent chip whose noRoad_ is 0 forces slots 1 and 2 to 1 and 0.
			// Null when the model has no knowledge value.
			int[] arr = GetModel().GetKnowValue();
			if( arr == null ){
				return null;
			}
			getKnowValue_tmp[0] = arr[0];
			getKnowValue_tmp[1] = arr[1];
			getKnowValue_tmp[2] = GetExKnow( arr[0] );
			if( parentChip_ != null && parentChip_.noRoad_ == 0 ){
				getKnowValue_tmp[1] = 1;
				getKnowValue_tmp[2] = 0;
			}
			return getKnowValue_tmp;
		}
		/**
		 * 収穫できる施設は収穫できる内容を返す.
		 * */
		public int[] GetHarvestValue(){
			data.ShipInChipModel model = GetModel();
			if( model.IsHarvestChip() == false ){
				return null;
			}
			// Each amount gains one per 10 model levels, so lv 25 adds 2. Slot 2 is the extra
			// harvest bonus, which AddExOtherParam caps at 5.
			getHarvest_tmp[0] = model.harvestNum_[0] + model.lv_.Get()/10;
			getHarvest_tmp[1] = model.harvestNum_[1] + model.lv_.Get()/10;
			getHarvest_tmp[2] = exAddParam_[12];
			return getHarvest_tmp;
		}
		/**
		 * オフィスが持っているパラメータの値.
		 * 指定したtypeが違う時は値は0、道路が途切れている時は値は1.
		 * */
		public int GetParamValue( int type ){
			return GetParamValue( type , false );
		}
		/**
		 * typeを指定せずにパラメータの値
		 * */
		public int GetParamValue( bool force ){
			return GetParamValue( -1 , force );
		}
		/// <summary>
		/// force skips the type match; the bool-only overload passes type -1. Example: paramValue_
		/// 30, level 10 and paramAdd_ 3 give 30+5+3 = 38. Results above 500 become 500, and a
		/// parent chip with noRoad_ 0 gives 1 regardless.
		/// </summary>
		private int GetParamValue( int type , bool force ){
			data.ShipInChipModel model = GetModel();
			if( force == false && model.paramType_ != type ){
				return 0;
			}
			int result = model.paramValue_ + model.lv_.Get()/2 + paramAdd_;
			if( 500 < result ){
				result = 500;
			}
			if( parentChip_ != null && parentChip_.noRoad_ == 0 ){
				result = 1;
			}
			return result;
		}
		public int GetParamType(){
			return GetModel().paramType_;
		}
		/**
		 * 効果範囲の内容
		 * */
		public int GetAreaEffectLength(){
			return GetModel().areaEffect_.Length;
		}
		/// <summary>
		/// Shared result array for GetAreaEffect, overwritten on every call by any building.
		/// </summary>
		static int [] areaEffectTmp_ = new int[2];
		/// <summary>
		/// The entry is unpacked by XInt.ToArray and must hold at least two ints; the second gains
		/// one per 5 model levels.
		/// </summary>
		public int[] GetAreaEffect( int index ){
			int[] result = XInt.
				ToArray( GetModel().areaEffect_[index] );
			areaEffectTmp_[0] = result[0];
			areaEffectTmp_[1] = result[1] + GetModel().lv_.Get()/5;
			return areaEffectTmp_;
		}
		public void AddHarvest( int value ){
			data.ShipInChipModel model = GetModel();
			if( model.IsHarvestChip() == false ){
				return;
			}
			harvestWorkTime_ += value;
			// Progress is clamped at the model's harvestTime_, so IsHarvestMax turns true once
			// enough work has been added.
			if( model.harvestTime_ < harvestWorkTime_ ){
				harvestWorkTime_ = model.harvestTime_;
			}
		}
		public bool IsHarvestMax(){
			return GetModel().harvestTime_ <= harvestWorkTime_;
		}
		public void ResetHarvest(){
			harvestWorkTime_ = 0;
		}
		public int GetHarvestFrame(){
			// Ratio thresholds 80, 60 and 40 pick frames 3, 2 and 1; anything lower gives 0.
			int per = ext.util.Lib.GetRatio( harvestWorkTime_ , GetModel().harvestTime_ );
			if( 80 <= per ){
				return 3;
			}
			if( 60 <= per ){
				return 2;
			}
			if( 40 <= per ){
				return 1;
			}
			return 0;
		}
		public ShipInMap GetMap(){
			if( parentChip_ == null ){
				return null;
			}
			int level = parentChip_.level_;
			// The parent chip's level_ indexes the current ship's interior maps, and a level
			// rejected by CheckLength gives null.
			ShipInMap [] maps = apdat_.player_.currentShip_.GetShip().inMap_;
			if( ext.util.Lib.CheckLength( maps , level ) ){
				return maps[level];
			}
			return null;
		}
		/// <summary>
		/// Releases visitors from their queues and returns every covered chip to model 0, frame 0,
		/// with no building. It then unlinks the parent chip and sets modelID_ to -1. parentChip_
		/// must be set here.
		/// </summary>
		public void Dispose(){
			for( int i=0 ; i<visitHuman_.Length ; ++i ){
				if( visitHuman_[i] == null ){
					continue;
				}
				visitHuman_[i].ClearVisitQueue();
				visitHuman_[i] = null;
			}
			if( areaChips_ != null ){
				for( int i=0 ; i<areaChips_.Length ; ++i ){
					for( int j=0 ; j<areaChips_[i].Length ; ++j ){
						if( areaChips_[i][j] != null ){
							areaChips_[i][j].building_ = null;
							areaChips_[i][j].modelID_ = 0;
							areaChips_[i][j].frame_ = 0;
						}
						areaChips_[i][j] = null;
					}
				}
			}
			parentChip_.building_ = null;
			modelID_ = -1;
		}
		/**
		 * パラメータを足す追加効果の為の数値を加える.
		 * [0]=1番目のだけ、[1]=次のだけ。
		 * */
		public void AddExOtherParam( int[] scr ){
			if( scr == null || scr.Length != 2 ){
				return;
			}
			
			int type = scr[0];
			int num = scr[1];
			if( ext.util.Lib.CheckLength( exAddParam_ , type ) ){
				exAddParam_[type] += num;
				if( exAddParam_[type] < 0 ){
					exAddParam_[type] = 0;
				}
				if( ConvExParam( type ) != -1 && 500 < exAddParam_[type] ){
					exAddParam_[type] = 500;
				}
				if( ConvExKnow( type ) != -1 && 100 < exAddParam_[type] ){
					exAddParam_[type] = 100;
				}
				if( type == 11 && 50 < exAddParam_[type] ){
					exAddParam_[type] = 50;
				}
				if( type == 12 && 5 < exAddParam_[type] ){
					exAddParam_[type] = 5;
				}
			}
		}
		/// <summary>
		/// Maps effect types 4..10 to knowledge indices 0..6 and anything else to -1; GetExKnow
		/// maps back the other way.
		/// </summary>
		public int ConvExKnow( int type ){
			if( type == 4 ){
				return 0;
			}
			if( type == 5 ){
				return 1;
			}
			if( type == 6 ){
				return 2;
			}
			if( type == 7 ){
				return 3;
			}
			if( type == 8 ){
				return 4;
			}
			if( type == 9 ){
				return 5;
			}
			if( type == 10 ){
				return 6;
			}
			return -1;
		}
		/// <summary>
		/// Effect types 0..3 map to the same parameter index, and others give -1.
		/// </summary>
		int ConvExParam( int type ){
			if( type == 0 ){
				return 0;
			}
			if( type == 1 ){
				return 1;
			}
			if( type == 2 ){
				return 2;
			}
			if( type == 3 ){
				return 3;
			}
			return -1;
		}
		/**
		 * TYPEの知識の追加効果を持っているか.
		 * */
		public int GetExKnow( int type ){
			int addParamIndex = -1;
			if( type == 0 ){
				addParamIndex = 4;
			}else if( type == 1 ){
				addParamIndex = 5;
			}else if( type == 2 ){
				addParamIndex = 6;
			}else if( type == 3 ){
				addParamIndex = 7;
			}else if( type == 4 ){
				addParamIndex = 8;
			}else if( type == 5 ){
				addParamIndex = 9;
			}else if( type == 6 ){
				addParamIndex = 10;
			}
			if( addParamIndex == -1 ){
				return 0;
			}
			return exAddParam_[addParamIndex];
		}
		/**
		 * 追加効果の説明文.
		 * */
		public string GetExEffectExplain(){
			// Decodes the model's exEffect_ into {type, amount}. Parameter types use PARAM_LIST,
			// knowledge types use KNOW_STR_LIST, and 11 and 12 have fixed texts. Any other shape
			// or type yields an empty string.
			string result = "";
			int [] arr = XInt.ToArray( GetModel().exEffect_ );
			if( arr == null || arr.Length != 2 ){
				return result;
			}
			int type = arr[0];
			int num = arr[1];
			int iParam = ConvExParam( type );
			int iKnow = ConvExKnow( type );
			if( ext.util.Lib.CheckLength( data.ShipInChipModel.PARAM_LIST , iParam ) ){
				result = Language.TranslateText( "周辺に" , true )+data.ShipInChipModel.PARAM_LIST[iParam] +" +"+ num + Language.TranslateText( " ボーナス" , true );
			}else if( ext.util.Lib.CheckLength( main.AppData.KNOW_STR_LIST , iKnow ) ){
				result = Language.TranslateText( "周辺に知識" , true )+ Language.TranslateText( main.AppData.KNOW_STR_LIST[iKnow] , true )+" +"+ num + Language.TranslateText( " ボーナス" , true );
			}else if( type == 11 ){
				result = Language.TranslateText( "周辺のお店の<co=255,248,64>商品</co>の価格+" , true ) + num + "Ｇ";
			}else if( type == 12 ){
				result = Language.TranslateText( "周辺の収穫数 +" , true ) + num + Language.TranslateText( " 個ボーナス" , true );
			}

			return result;
		}
		/// <summary>
		/// Field order must match Load exactly. Visitors are written as indices into
		/// apdat_.humans_[0], warehouse entries as type plus payload, and captured crew as
		/// crew.type_ followed by the crew's own data.
		/// </summary>
		public void Save( OutputStream os ){
			StreamUtil.WriteInt( os , modelID_ );
			StreamUtil.WriteInt( os , humanHouseID_ );
			StreamUtil.WriteByte( os , build_ );
			
			StreamUtil.WriteInt( os , buildTime_ );
			StreamUtil.WriteByte( os , buildWorker_ );
			
			StreamUtil.WriteInt( os , visitHuman_.Length );
			for( int i=0 ; i<visitHuman_.Length ; ++i ){
				StreamUtil.WriteInt( os , apdat_.humans_[0].IndexOf( visitHuman_[i] ));
			}
			
			StreamUtil.WriteInt( os , warehouseItem_.Size() );
			for( int i=0 ; i<warehouseItem_.Size() ; ++i ){
				object [] item = (object[])warehouseItem_.ElementAt(i);
				
				int type = ((JInteger)item[0]).IntValue();
				StreamUtil.WriteInt( os , type );
				if( type == ShipInBuild.WAREHOUSE_ITEM_TYPE_ANALYZE ){
					ext.util.Lib.WriteIntArray( os , (int[])item[1] );
				}else if( type == ShipInBuild.WAREHOUSE_ITEM_TYPE_EGG ){
					((Egg)item[1]).Save( os );
				}
			}
			
			StreamUtil.WriteInt( os , captureCrew_.Size() );
			for( int i=0 ; i<captureCrew_.Size() ; ++i ){
				Crew crew = (Crew)captureCrew_.ElementAt(i);
				StreamUtil.WriteInt( os , crew.type_ );
				crew.Save( os );
			}
			StreamUtil.WriteInt( os , paramAdd_ );
			StreamUtil.WriteInt( os , harvestWorkTime_ );
			StreamUtil.WriteInt( os , shopGoods_.Size() );
			for( int i=0 ; i<shopGoods_.Size() ; ++i ){
				ext.util.Lib.WriteIntArray( os , shopGoods_.ElementAt(i) );
			}
			StreamUtil.WriteByte( os , reBuild_ );
		}
		/// <summary>
		/// Returns {building, visitor indices}, leaving parentChip_ and areaChips_ unset. Crew type
		/// 0 reads a Character and type 1 a Monster.
		/// </summary>
		public static object[] Load( InputStream input ){
			ShipInBuild building = new ShipInBuild();
			
			building.modelID_ = StreamUtil.ReadInt( input );
			building.humanHouseID_ = StreamUtil.ReadInt( input );
			building.build_ = StreamUtil.ReadByte( input );

			building.buildTime_ = StreamUtil.ReadInt( input );
			building.buildWorker_ = StreamUtil.ReadByte( input );
			int [] human = new int[StreamUtil.ReadInt(input)];
			for( int i=0 ; i<human.Length ; ++i ){
				human[i] = StreamUtil.ReadInt( input );
			}

			building.warehouseItem_ = new Vector<object[]>();
			int htsize = StreamUtil.ReadInt(input);
			for( int i=0 ; i<htsize ; ++i ){
				object [] item = new object[2];
				int type = StreamUtil.ReadInt( input );
				item[0] = new JInteger( type );
				if( type == ShipInBuild.WAREHOUSE_ITEM_TYPE_ANALYZE ){
					item[1] = ext.util.Lib.ReadIntArray( input );
				}else if( type == ShipInBuild.WAREHOUSE_ITEM_TYPE_EGG ){
					item[1] = new Egg();
					((Egg)item[1]).Load( input );
				}
				building.warehouseItem_.AddElement( item );
			}

			building.captureCrew_ = new Vector();
			htsize = StreamUtil.ReadInt(input);
			for( int i=0 ; i<htsize ; ++i ){
				Crew crew = null;
				int type = StreamUtil.ReadInt( input );
				if( type == 0 ){
					crew = new Character();
				}
				if( type == 1 ){
					crew = new Monster();
				}
				crew.Load( input , null );
				building.captureCrew_.AddElement( crew );
			}
			building.paramAdd_ = StreamUtil.ReadInt( input );
			building.harvestWorkTime_ = StreamUtil.ReadInt( input );
			building.shopGoods_ = new Vector<int[]>();
			htsize = StreamUtil.ReadInt( input );
			for( int i=0 ; i<htsize ; ++i ){
				building.shopGoods_.AddElement( ext.util.Lib.ReadIntArray(input) );
			}
			building.reBuild_ = StreamUtil.ReadByte( input );
			return new object[]{ building , human };
		}
		public void LoadFinal( int [] human ){
			// Each non-negative index resolves through humans_[0].ElementAt; a negative index
			// marks an empty slot.
			visitHuman_ = new Human[human.Length];
			for( int i=0 ; i<human.Length ; ++i ){
				visitHuman_[i] = human[i] < 0 ? null :
					(Human)apdat_.humans_[0].ElementAt(human[i]);
			}
		}
	}
}
