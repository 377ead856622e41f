/*
 * Keeps a catalogue of purchasable items, with their purchase and grant states, a queue of pending
 * grant and revoke tasks, and a purchase history. It moves this state between the store, a
 * publisher payment path, a server and save data. Init builds the catalogue from a string table.
 * Load/Write persist the non-game half of the state, and LoadGame/WriteGame persist the in-game
 * half. UpdateBillingItems (which reconciles with the store inventory and server records) and
 * LaunchPurchaseFlow both end by queueing tasks in RegistApplyTask and running them in
 * UpdateApplyTask, which dispatches to Provisioning or Cancel. Init must run first, because every
 * other member reads the collections it creates.
 */
namespace system.billing.ui {
	using System;
	using UnityEngine;
	using java.lang;
	using bririlin.common.cfg;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using java.util;
	
	public abstract class BillingManager : StoreBase
	{
		internal BillingManager( )
		{
		}
		
		internal static BillingManager instance_;
		
		internal static bririlin.unity.util.SecureString BASE64_PUBLIC_KEY = new bririlin.unity.util.SecureString( string.Empty );
		/// <summary>
		/// Returns the stored instance_ as it is; nothing in this class assigns it.
		/// </summary>
		public static BillingManager GetInstance( )
		{
			return instance_;
		}
		
		private BillingItem consumeItem_;
		private bool consumeResult_;
		/// <summary>
		/// Game-scope flag: it is cleared by NewGame and is the first value LoadGame reads and
		/// WriteGame writes.
		/// </summary>
		private bool confirm_;
		/// <summary>
		/// True only while NewGame runs; it makes CheckPlayingGame report a running game, so
		/// game-bound items and tasks are handled during that call.
		/// </summary>
		private bool prepareGame_;
		/// <summary>
		/// Pending tasks of type 0 (grant an item) and type 1 (revoke a grant). Game-bound and
		/// non-game tasks share this list and are split apart only when saving.
		/// </summary>
		private java.util.Vector applyTaskList_;
		private java.util.Vector purchaseLog_;
		/// <summary>
		/// Set at the end of the first UpdateBillingItems pass that gets past the server query, so
		/// the server purchase list is fetched at most once per process.
		/// </summary>
		private bool recoveryCheck_;
		private bool bootCheckRestore_;
		/// <summary>
		/// Two separate locks: UpdateApplyTask holds its own and then calls RegistApplyTask, which
		/// takes the other. Registration can therefore also run alone from other callers.
		/// </summary>
		private object RegistApplyTask_lock = new object( );
		private object UpdateApplyTask_lock = new object( );
		/// <summary>
		/// Builds the catalogue with plain BillingItem instances. Subclasses can call Init&lt;T&gt;
		/// to get their own item type instead.
		/// </summary>
		public override void Init( string[][] data, string paymentProduct, params string[] subscription )
		{
			this.Init< BillingItem >( data, paymentProduct, subscription );
		}
		
		public virtual void Init< T >( string[][] data, string paymentProduct, params string[] subscription ) where T : BillingItem , new()
		{
			// Each row of data is read as: 0 id, 1 mode bit string, 2 to 4 strings, 5 an int, 6 a
			// string, and optionally 7 a '|'-separated platform list.
			base.Init( data, paymentProduct, subscription );
			
			// 購入適用等処理は、プロセス終了まで消化されない
			applyTaskList_ = new java.util.Vector( );
			
			// 購入履歴記録
			purchaseLog_ = new java.util.Vector( );
			// (要素数十分大きくしておく)
			items_ = new BillingItem[ 1000 ];
			itemList_ = new java.util.Vector( );
			
			for( int i = 0; i < data.Length; ++i ) {
				string[] d = data[ i ];
				string platform = ( 7 < d.Length ) ? d[ 7 ] : string.Empty;
				int itemId = JInteger.ParseInt( d[ 0 ] );
				
				// モード設定
				int mode = 0;
				// Character j set to '1' sets bit j, wrapped at 32. Example: "101" gives bits 0
				// and 2, so mode is 5.
				for( int j = 0; j < StringEx.Length( d[ 1 ] ); ++j ) {
					char c = StringEx.CharAt( d[ 1 ], j );
					if( c == '1' ) {
						mode |= ( 1 << ( j & 31 ) );
					}
				}
				// A platform list that names neither the current app type ("and" for 2, "ios" for
				// 3) marks the item expired. Expired items are left out of store queries and
				// sales. An empty or missing list leaves the mode unchanged.
				if( null != platform && 0 < platform.Length ) {
					bool platformMatch = false;
					foreach( string p in platform.Split( '|' ) ) {
						if( "and" == p && 2 == Config.APPLI_TYPE ) {
							platformMatch = true;
						}
						if( "ios" == p && 3 == Config.APPLI_TYPE ) {
							platformMatch = true;
						}
					}
					if( !platformMatch ) {
						mode |= BillingItem.MODE_EXPIRATION;
					}
				}
				
				BillingItem item = ( BillingItem )System.Activator.CreateInstance< T >( );
				item.Init(
					itemId,
					mode,
					d[ 2 ],
					d[ 3 ],
					d[ 4 ],
					JInteger.ParseInt( d[ 5 ] ),
					d[ 6 ]
				);
			
				items_[ item.GetId( ) ] = item;
				itemList_.AddElement( item );
			}
			// Builds itemGroup_: an item without a series forms a group of one, and the items of
			// one series form a single group ordered by series number. Example: A(series x, no 2),
			// B(no series), C(x, 1) give groups [C, A] and [B].
			Vector itemGroupList = new Vector( );
			{
				bool[] used = new bool[ itemList_.Size( ) ];
				for( int i = 0; i < itemList_.Size( ); ++i ) {
					if( used[ i ] ) {
						continue;
					}
					used[ i ] = true;
					
					BillingItem item = ( BillingItem )itemList_.ElementAt( i );
					string series = item.GetSeriesName( );
					if( null == series ) {
						// 商品シリーズ未設定: 単独グループ化
						itemGroupList.AddElement( new BillingItem[ ] { item } );
						continue;
					}
					
					// シリーズに属する商品をグループ化
					Vector equals = new Vector( );
					int j;
					// Scanning starts at i, so the current item joins its own group. Marking every
					// match as used keeps later members from starting a second group.
					for( j = i; j < itemList_.Size( ); ++j ) {
						BillingItem i2 = ( BillingItem )itemList_.ElementAt( j );
						if( series.Equals( i2.GetSeriesName( ) ) ) {
							equals.AddElement( i2 );
							
							used[ j ] = true;
						}
					}
					BillingItem[] itemSeries = new BillingItem[ equals.Size( ) ];
					for( int k = 0; k < equals.Size( ); ++k ) {
						itemSeries[ k ] = ( BillingItem )equals.ElementAt( k );
					}
					
					// Bubble sort ascending by series number. The strict comparison leaves items
					// with equal numbers in table order.
					for( int k = 0; k < itemSeries.Length - 1; ++k ) {
						for( int l = itemSeries.Length - 1; l > k; --l ) {
							 if( itemSeries[ l - 1 ].GetSeriesNumber( ) > itemSeries[ l ].GetSeriesNumber( ) ) {
							 	BillingItem swap = itemSeries[ l ];
							 	itemSeries[ l ] = itemSeries[ l - 1 ];
							 	itemSeries[ l - 1 ] = swap;
							 }
						}
					}
					
					itemGroupList.AddElement( itemSeries );
				}
				itemGroup_ = new BillingItem[itemGroupList.Size( ) ][ ];
				for( int i = 0; i < itemGroupList.Size( ); ++i ) {
					itemGroup_[ i ] = ( BillingItem[] )itemGroupList.ElementAt( i );
				}
				// The catalogue counts as ready only after the grouping is done.
				isInit = true;
			}
		}
		
		public virtual void Load( byte[] data )
		{
			this.Load< BillingItem >( data, true );
		}
		
		/// <summary>
		/// Reads the layout that Write produces: a short item count, then per item a short id and
		/// that item's data, then the apply tasks and the purchase records, and, when baseLoad is
		/// set, the base class data. Init must have run, because items_ and itemList_ are used
		/// directly.
		/// </summary>
		public virtual void Load< T >( byte[] data, bool baseLoad ) where T : BillingItem , new()
		{
			bool[] loaded = new bool[ items_.Length ];
		
			java.io.ByteArrayInputStream bi = null;
			try {
				bi = new java.io.ByteArrayInputStream( data );
				int num = bririlin.unity.util.StreamUtil.ReadShort( bi );
				for( int i = 0; i < num; ++i ) {
					int id = bririlin.unity.util.StreamUtil.ReadShort( bi );
					
					// An id above the items_ array range throws here.
					BillingItem item = items_[ id ];
					// 商品一覧に存在していない
					if( null == item ) {
						item = ( BillingItem )System.Activator.CreateInstance< T >( );
						item.Init( i, 0, string.Empty, string.Empty, string.Empty, 0, string.Empty );
					}
					
					item.Deserialize( bi );
					loaded[ id ] = true;
				}
				
				// Replaces the whole task list. Tasks whose Enable() is false are dropped on
				// reading.
				applyTaskList_ = new java.util.Vector( );
			    num = bririlin.unity.util.StreamUtil.ReadShort( bi );
				for( int i = 0; i < num; ++i ) {
					ApplyTask t = new ApplyTask( );
					t.Deserialize( bi );
					if( t.Enable( ) ) {
						applyTaskList_.AddElement( t );
					}
				}
				
				purchaseLog_ = new java.util.Vector( );
			    num = bririlin.unity.util.StreamUtil.ReadShort( bi );
				for( int i = 0; i < num; ++i ) {
					PurchaseRecord t = new PurchaseRecord( );
					t.Deserialize( bi );
					purchaseLog_.AddElement( t );
				}
				
				if( baseLoad ) {
					base.Load( bi );
				}
			}
			finally {
				if( null != bi ) {
					bi.Close( );
				}
				bi = null;
				
				// 保存に失敗した状態になっているためフラグ初期化
				for( int i = 0; i < itemList_.Size( ); ++i ) {
					BillingItem item = ( BillingItem )itemList_.ElementAt( i );
					if( !loaded[ item.id_ ] ) {
						item.ChangeState( item.GetState( ) );
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the layout Load reads. Counts and ids go out as shorts to match Load's ReadShort
		/// calls. Only non-game tasks are written here; game-bound tasks go into WriteGame.
		/// </summary>
		public virtual byte[] Write(  )
		{
			byte[] ret;
			
			java.io.ByteArrayOutputStream bo = null;
			try {
				bo = new java.io.ByteArrayOutputStream( );
				bririlin.unity.util.StreamUtil.WriteShort( bo, ( short )itemList_.Size( ) );
				for( int i = 0; i < itemList_.Size( ); ++i ) {
					BillingItem item = ( BillingItem )itemList_.ElementAt( i );
					bririlin.unity.util.StreamUtil.WriteShort( bo, ( short )item.id_ );
					item.Serialize( bo );
				}
				
				Vector apply = GetApplyTaskList( false );
				bririlin.unity.util.StreamUtil.WriteShort( bo, ( short )apply.Size( ) );
				for( int i = 0; i < apply.Size( ); ++i ) {
					ApplyTask t = ( ApplyTask )apply.ElementAt( i );
					t.Serialize( bo );
				}
				
				bririlin.unity.util.StreamUtil.WriteShort( bo, ( short )purchaseLog_.Size( ) );
				for( int i = 0; i < purchaseLog_.Size( ); ++i ) {
					PurchaseRecord t = ( PurchaseRecord )purchaseLog_.ElementAt( i );
					t.Serialize( bo );
				}
				
				// Appends the base class data last, which is where Load hands the remaining stream
				// to base.Load.
				Save( bo );
				
				ret = bo.ToByteArray( );
			}
			finally {
				if( null != bo ) {
					bo.Close( );
				}
				bo = null;
			}
			
			return ret;
		}
		
		/// <summary>
		/// Resets the game-bound side for a new game: it drops game-bound tasks, clears the grant
		/// flag of every game item, re-grants purchased items when take is set, and then runs the
		/// task queue.
		/// </summary>
		public virtual void NewGame( bool take )
		{
			prepareGame_ = true;
			try {
				confirm_ = false;
			
				// 持ち越し処理を削除
				for( int i = applyTaskList_.Size( ) - 1; 0 <= i; --i ) {
					ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
					if( t.IsGameApply( ) ) {
						applyTaskList_.RemoveElementAt( i );
					}
				}
				for( int i = 0; i < itemList_.Size( ); ++i ) {
					BillingItem item = ( BillingItem )itemList_.ElementAt( i );
					if( !item.Check( BillingItem.MODE_GAME ) ) {
						continue;
					}
					item.provision_ = false;
					TakePurchaseItem( item, take );
				}
				
				// Runs while prepareGame_ is still true, so game-bound items pass CheckRegistApply
				// and their tasks execute.
				UpdateApplyTask( false );
			}
			finally {
				prepareGame_ = false;
			}
		}
		
		/// <summary>
		/// Can only turn provision_ on. An item that is not purchased, or a false take, leaves the
		/// flag unchanged.
		/// </summary>
		public virtual void TakePurchaseItem( BillingItem item, bool take )
		{
			if( BillingItem.STATE_PURCHASE == item.state_.Get( ) ) {
				if( take ) {
					item.provision_ = true;
				}
			}
		}
		
		/// <summary>
		/// Reads the layout WriteGame produces: confirm_, an int count of (int id, bool grant)
		/// pairs for game items, then a short count of game-bound tasks. Ids outside the catalogue
		/// are read and ignored.
		/// </summary>
		public virtual void LoadGame( byte[] data )
		{
			java.io.ByteArrayInputStream bi = null;
			try {
				bi = new java.io.ByteArrayInputStream( data );
				confirm_ = bririlin.unity.util.StreamUtil.ReadBoolean( bi );
				
				// 持ち越し処理を削除
				for( int i = applyTaskList_.Size( ) - 1; 0 <= i; --i ) {
					ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
					if( t.IsGameApply( ) ) {
						applyTaskList_.RemoveElementAt( i );
					}
				}
				int num = bririlin.unity.util.StreamUtil.ReadInt( bi );
				for( int i = 0; i < num; ++i ) {
				    int id = bririlin.unity.util.StreamUtil.ReadInt( bi );
				    bool provision = bririlin.unity.util.StreamUtil.ReadBoolean( bi );
					if( id < items_.Length && null != items_[ id ] ) {
						items_[ id ].provision_ = provision;
					}
				}
				
			    num = bririlin.unity.util.StreamUtil.ReadShort( bi );
				for( int i = 0; i < num; ++i ) {
					ApplyTask t = new ApplyTask( );
					t.Deserialize( bi );
					if( t.Enable() ) {
						applyTaskList_.AddElement( t );
					}
				}
			}
			finally {
				if( null != bi ) {
					bi.Close( );
				}
				bi = null;
			}
		}
		
		public virtual byte[] WriteGame( )
		{
			byte[] ret;
			
			java.io.ByteArrayOutputStream bo = null;
			try {
				bo = new java.io.ByteArrayOutputStream( );
				bririlin.unity.util.StreamUtil.WriteBoolean( bo, confirm_ );
				
				// Only items with MODE_GAME are written, matching the game-scope half that
				// LoadGame restores.
				Vector items = GetItemList( true );
				bririlin.unity.util.StreamUtil.WriteInt( bo, items.Size( ) );
				for( int i = 0; i < items.Size( ); ++i ) {
					BillingItem item = ( BillingItem )items.ElementAt( i );
					bririlin.unity.util.StreamUtil.WriteInt( bo, item.id_ );
					bririlin.unity.util.StreamUtil.WriteBoolean( bo, item.provision_ );
				}

				Vector apply = GetApplyTaskList( true );
				bririlin.unity.util.StreamUtil.WriteShort( bo, ( short )apply.Size( ) );
				for( int i = 0; i < apply.Size( ); ++i ) {
					ApplyTask t = ( ApplyTask )apply.ElementAt( i );
					t.Serialize( bo );
				}
				
				ret = bo.ToByteArray( );
			}
			finally {
				if( null != bo ) {
					bo.Close( );
				}
				bo = null;
			}
			
			return ret;
		}
		
		public virtual void UpdateBillingItems( bool detail )
		{
			this.UpdateBillingItems( detail, true );
		}
		
		/// <summary>
		/// Reconciles item states with the store inventory and, on the first pass, with the
		/// server's purchase list. It then queues grant and revoke tasks, saves when any state
		/// changed, and hands incomplete payments on.
		/// </summary>
		public virtual void UpdateBillingItems( bool detail, bool marketPHP )
		{
			if( !IsInitialized( ) ) {
				// 初期化前はアップデートしない
				return;
			}
		
			// 起動時に１回だけ復元リクエストチェック
			if( !bootCheckRestore_ ) {
				bootCheckRestore_ = true;
				
				if( 1 == StoreBase.GetRestoreRequest( ) ) {
					WaitForInitialized( );
					
					// 復元リクエスト発行
					Restore( );
				}
			}
			
			// Expired items are not queried, so the inventory has no purchase for them and they go
			// through the not-purchased branch below.
			System.Collections.Generic.List< string > skus = new System.Collections.Generic.List< string >( );
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				if( item.Check( BillingItem.MODE_EXPIRATION ) ) {
					continue;
				}
				skus.Add( item.GetProductId( ) );
			}

			system.billing.util.Inventory inv = QueryInventory( false, skus, true );

			string[][] resp = null;
			// When the server answers "404 Not Found", resp stays null and reconciliation uses the
			// store inventory alone. Other IO errors propagate, and recoveryCheck_ then stays
			// false, so the next call asks again.
			if( marketPHP ) {
				try {
					if( !recoveryCheck_ ) {
					    resp = ConnectGetMarketPurchase();
					}
				} catch( System.IO.IOException e ) {
					if( !e.Message.StartsWith( "404 Not Found" ) )
						throw e;
				}
			}
			
			// 購入状態取得（フロー上セーブ必要でなければ）
			bool save = false;
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				string sku = item.GetProductId( );
				system.billing.util.Purchase purchase = inv.GetPurchase( sku );
			
				// 広告無しモード 広告商品と無料商品は買えない
				if( 0 == item.id_ || 1 == item.id_ ) {
				 	continue;
				}
				
				if( inv.HasPurchase( sku ) ) {
					item.recovery_ = false;
					item.SetPurchase( purchase );
					// Only a change into the purchased state drops a pending revoke task, writes
					// history state 0 and requests a save, so repeated passes over an unchanged
					// purchase do nothing.
					if( BillingItem.STATE_PURCHASE != item.GetState( ) ) {
					    item.ChangeState( BillingItem.STATE_PURCHASE );
					    
					    RemoveApplyTask( item, 1 );
					    
					    AddPurchaseLog( item.GetProductId( ), 0, item.GetPurchase( ) );
					    save = true;
					}
				}
				else {
					// 取得前のマーケットの購入情報を反映
					if( null != resp && item.Check( BillingItem.MODE_CANCEL ) ) {
					    foreach( string[] r in resp ) {
					     	if( r[ 0 ] != sku ) {
					      		continue;
					     	}
					     	
					     	system.billing.util.Purchase fakePurchase = new system.billing.util.Purchase( );
					     	fakePurchase.mOrderId = r[ 1 ];
					     	item.recovery_ = true;
							item.SetPurchase( fakePurchase );
					     	
					     	// 購入
					     	item.ChangeState( BillingItem.STATE_PURCHASE );
						    
						    save = true;
					    }
					}
				
				    // A purchased item that is missing from the inventory and not recovered drops
				    // back to cancelled, and any pending grant task for it is removed.
				    if( item.GetState( ) == BillingItem.STATE_PURCHASE && !item.recovery_ ) {
					    // 購入解除
					    item.ChangeState( BillingItem.STATE_CANCEL );
					    
					    RemoveApplyTask( item, 0 );
				  	}
				  	
				  	// 支給判定
				  	if( BillingItem.STATE_CANCEL == item.GetState( ) && item.CheckProvision( true ) ) {
				    	AddApplyTask( new ApplyTask( item, 1, false ), false );
				  	}
				}
			}
			
			// リカバリーチェック完了
			recoveryCheck_ = true;
			
			if( save ) {
				// セーブでエラーになってもすぐ止めない
				// (購入状態はそのままサーバーで管理されるため)
				BririlinBase debug = BririlinBase.GetInstance( );
				try {
				    debug.Save( );
				}
				catch( System.Exception e ) {
				}
			}
			
			if( HasIncompletePayments( ) ) {
				ProcessIncompletePayments( );
			}
		}
		
		public void Finish( )
		{
		}
		
		private BillingItem[] items_;
		private java.util.Vector itemList_;
		private BillingItem[][] itemGroup_;
		
		public override BillingItem[] GetItems( )
		{
			return items_;
		}
		
		/// <summary>
		/// Returns null for an id outside the array or a slot that no row filled.
		/// </summary>
		public BillingItem GetItem( int id )
		{
			if( 0 <= id && id < items_.Length ) {
				return items_[ id ];
			}
			return null;
		}
		
		/// <summary>
		/// Linear search that returns the first item with the product id. productId must not be
		/// null.
		/// </summary>
		public BillingItem GetItem( string productId )
		{
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				if( productId.Equals( item.GetProductId( ) ) ) {
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns, in catalogue order, the items to offer: not expired, game-bound items only
		/// while a game runs, and test products only in debug builds.
		/// </summary>
		public BillingItem[] GetSales( )
		{
			bool game = CheckPlayingGame( );
			
			java.util.Vector sale = new java.util.Vector( );
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				if( item.Check( BillingItem.MODE_EXPIRATION ) ) {
					continue;
				}
				if( item.Check( BillingItem.MODE_GAME ) && !game ) {
					continue;
				}
				if( item.CheckTestProduct( ) && !Config.DEBUG ) {
					continue;
				}
				sale.Add( item );
			}
			BillingItem[] ret = new BillingItem[ sale.Size( ) ];
			for( int i = 0; i < sale.Size( ); ++i ) {
				ret[ i ] = ( BillingItem )sale.ElementAt( i );
			}
			return ret;
		}
		
		/// <summary>
		/// Buys one item and returns whether the purchase went through. Save reservation is turned
		/// off for the duration, and the finally block saves and turns it back on on every exit,
		/// including early false returns and rethrown errors.
		/// </summary>
		public bool LaunchPurchaseFlow( BillingItem item )
		{
			BririlinBase debug = BririlinBase.GetInstance( );
			try {
				debug.SetReserveSaveEnable( false );
				item.provision_ = false;

				// AddOrder 返回的 订单号
				string OrderID = null;
				
				// The publisher path first waits for an order id for the product and then for that
				// order to be paid, checking every 100 ms. The loops end only on success or when
				// CYReceiver.PayFailed is raised; the flag is reset before returning false, so the
				// next purchase starts clean.
				if (GameDefines.useMScript) {
					NetSender.Instance.RequestPayAddOrder(item.GetProductId (), ThirdPartyPlatform.PayChannelID, ThirdPartyPlatform.ChannelId);
					Debug.LogWarning("LaunchPurchaseFlow 2");
					while (!Singleton<Globals>.Instance.MCYReceiver.IfGetOrderFinish(item.GetProductId(), out OrderID)) {
						try{
							java.lang.JThread.Sleep(100);
						}catch(System.Exception e2){
						}
						if(CYReceiver.PayFailed){//获取订单失败
							CYReceiver.PayFailed = false;
							return false;
						}
					}
					while (!Singleton<Globals>.Instance.MCYReceiver.IfPayOrderFinish(OrderID)) {
						try{
							java.lang.JThread.Sleep(100);
						}catch(System.Exception e2){
						}
						if(CYReceiver.PayFailed){
							CYReceiver.PayFailed = false;
							return false;
						}
					} 
				}
				else {
					// Without the publisher's pay path the store is asked; nothing is given unless it answers a paid purchase.
					system.billing.util.Purchase paid = LaunchPurchaseFlow( item.GetProductId( ) );
					if( null == paid ) {
						return false;
					}
					OrderID = paid.GetOrderId( );
				}
				debug.AccessCounter( 0, "shop" );

				// Both paths converge here: a Purchase is assembled from the item, the order id
				// and the server time, together with a JSON string of the same fields, and handed
				// to ProcessMonkeyPurchase.
				system.billing.util.Purchase purchase = new system.billing.util.Purchase();
				purchase.mPackageName = "com.example.android.pirate";
				purchase.mSku = item.GetProductId();
				purchase.mToken = "546sdfsfwefwewfw";
				purchase.mItemType = item.GetItemType();
				purchase.mPurchaseState = 0;
				purchase.mPurchaseTime = game.Player.GetServerTime2();
				purchase.mOrderId = OrderID;
				Debug.LogWarning("LaunchPurchaseFlow 2 O "+OrderID);
				purchase.mOriginalJson = "{\"orderId\":\"" + OrderID + "\","
						+ "\"packageName\":\"" + purchase.mPackageName + "\","
						+ "\"productId\":\"" + purchase.mSku + "\","
						+ "\"purchaseTime\":" + purchase.mPurchaseTime + ","
						+ "\"purchaseState\":0,"
						+ "\"token\":\""+"546sdfsfwefwewfw"+"\"}";
				ProcessMonkeyPurchase(purchase);

				Debug.LogWarning("LaunchPurchaseFlow 3");
				// リード課金
				if( IsPaymentProduct( item.GetProvisionType( ) ) ) {
					try {
						debug.AddPaymentMoney( item.GetProductId( ), purchase.GetOrderId( ), purchase.GetToken( ), item.GetProvisionValue( ), 1, false );	// 販売における正規のリード協課金
						Debug.LogWarning("LaunchPurchaseFlow 5  "+item.GetProductId());
						purchase = CompletePayment( purchase );
						Debug.LogWarning("LaunchPurchaseFlow 7");
					}
					catch( System.Exception e ) {
						string message = global::bririlin.unity.util.Language.LT( "購入が正常に完了しませんでした。", string.Empty );
						if( bririlin.unity.io.Http.GetErrorCode( ) != 0 ) {
							message = bririlin.unity.io.Http.GetErrorText( );
							if( -1 != message.IndexOf( bririlin.unity.util.Language.LT( "サーバーメンテナンス中です。", string.Empty ) ) ) {
								message = bririlin.unity.util.Language.LT( "サーバーメンテナンス中です。\n\n時間を置いてから\n以下の方法で商品が届きます。\n\n・購入履歴から復元\n・アプリ再起動", string.Empty );
							}
							else if( -1 != message.IndexOf( "Server is under maintenance." ) ) {
								message = "The server is currently undergoing maintenance.\n\nPlease try again later and follow the steps below to receive your products.\n・Restore your purchases from the Purchase History menu.\n・Restart the app.";
							}
						}
						Dialog d = new Dialog( 2, bririlin.unity.util.Language.LT( "ｴﾗｰ", string.Empty ) );
						d.SetText( message );
						d.Show( );
						throw e;
					}
				}
				
				debug.AccessCounter( 0, "purchase" );
				if( 0 == item.id_ ) {
					debug.AccessCounter( 0, "adoff" );
				}
			
				Debug.LogWarning("LaunchPurchaseFlow 8");
				item.SetPurchase( purchase );
				Debug.LogWarning("LaunchPurchaseFlow 9");
				
				// マーケット購入状態を反映
				Purchase( item );
				Debug.LogWarning("LaunchPurchaseFlow 10");
				
				// 購入時に即支給判定
				UpdateApplyTask( true );
				Debug.LogWarning("LaunchPurchaseFlow 11");
			}
			finally {
				debug.Save( );
				debug.SetReserveSaveEnable( true );
			}
			
			return true;
		}
		
		/// <summary>
		/// Marks the item purchased and records history state 0. Server registration errors are
		/// ignored here, because purchaseNow_ makes Provisioning register again after the grant.
		/// </summary>
		internal void Purchase( BillingItem item )
		{
			item.ChangeState( BillingItem.STATE_PURCHASE );
			
			// 購入履歴ログ
	    	AddPurchaseLog( item.GetProductId( ), 0, item.GetPurchase( ) );
		    try {
				ConnectRegistMarketPurchase( );
		    }
		    catch( System.Exception e ) {
		    }
		    item.purchaseNow_ = true;
		}
		
		/// <summary>
		/// With no purchase attached, the result is the consuming_ flag. This lets an item whose
		/// consumption is already under way still proceed to the cancelled state.
		/// </summary>
		private bool Consume( BillingItem item )
		{
			// フロー未通過の可能性もあるため、
			// 内部フラグを一応チェック
			if( null == item.GetPurchase( ) ) {
				if( item.consuming_ ) {
					return true;
				}
				return false;
			}
			
			Debug.LogWarning("Consume 1");
			return ConsumeItem(item.GetPurchase());
			
		}
		
	    /// <summary>
	    /// Decides whether a task of the given type should be queued for the item: type 0 grants
	    /// and type 1 revokes. Both require that no such task is pending and that a game-bound item
	    /// is only handled while a game runs.
	    /// </summary>
	    private bool CheckRegistApply( BillingItem item, int type )
	    {
	    	if( null == item ) {
	    		return false;
	    	}
	    	
	    	// (BillingItemの場合)
	    	// 支給判定されていない
	    	// 購入解除判定されていない
	    	if( -1 != SearchApplyTask( item, type ) ) {
	    		return false;
	    	}
	    	
    		// (BillingItemの場合)
	    	// ゲーム同期商品だが、プレイ中でない
	    	if( item.Check( BillingItem.MODE_GAME ) && !CheckPlayingGame( ) ) {
	    		return false;
	    	}
	    	
	    	// Type 0 needs the item to be purchased or being consumed, and either consumable
	    	// (MODE_CANCEL) or not yet granted. So a consumable is granted again on each purchase,
	    	// while other items are granted once.
	    	if( 0 == type ) {
		    	// 未購入状態
		    	if( item.state_.Get( ) == BillingItem.STATE_CANCEL && !item.consuming_ ) {
		    		return false;
		    	}
		    	// 未支給状態
		    	if( !item.Check( BillingItem.MODE_CANCEL ) && item.provision_ ) {
		    		return false;
		    	}
	    	}
	    	else {
		    	// 支給設定
		    	if( item.Check( BillingItem.MODE_CANCEL ) ) {
		    		return false;
		    	}
		    	// 購入状態
		    	if( item.state_.Get( ) == BillingItem.STATE_PURCHASE ) {
		    		return false;
		    	}
		    	// 支給状態
		    	if( !item.provision_  ) {
		    		return false;
		    	}
	    	}
	    	
	    	return true;
	    }
	    
		/// <summary>
		/// Reports whether any consumable item currently qualifies for a grant task, that is, still
		/// has a purchase waiting to be consumed.
		/// </summary>
		public bool CheckNextConsume( ) 
		{
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
			    if( CheckRegistApply( item, 0 ) && item.Check( BillingItem.MODE_CANCEL ) ) {
					return true;
				}
			}
			return false;
		}
	    
	    /// <summary>
	    /// Queues grant and revoke tasks for every item that qualifies. When notice is set,
	    /// consumable items are consumed and moved back to cancelled here. Returns true only when
	    /// new tasks were added, since this method never removes any.
	    /// </summary>
	    public bool RegistApplyTask( bool notice ) 
	    {
	    	UnityEngine.Debug.LogWarning("RegistApplyTask 1");
		    lock( RegistApplyTask_lock  ) {
		      
		    int size = applyTaskList_.Size( );
		    bool modify = false;
		    bool consume = false;
		    // A pending game-bound consumption first triggers a full save, so the game state is
		    // stored before the store item is used up.
		    if( notice ) {
			    for( int i = 0; i < itemList_.Size( ); ++i ) {
			    	BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				    if( CheckRegistApply( item, 0 ) && item.Check( BillingItem.MODE_CANCEL ) 
				    		&& item.Check( BillingItem.MODE_GAME ) && !item.consuming_ ) {
				    	consume = true;
				    	break;
				    }
			    }
			}
			
			// アイテム消費前に処理を終わらないようセーブ
			bool save = false;
			if( consume ) {
				try {
					BririlinService s = BririlinService.GetInstance( );
					s.SaveAll( );
				}
				catch( System.Exception e ) {
					// save means that this save failed. Consumable items are then skipped below,
					// so nothing is consumed without the game state being stored.
					save = true;
					if( bririlin.common.cfg.Config.DEBUG ) {
						bririlin.unity.util.Log.Info( e );
					}
				}
			}
			
			UnityEngine.Debug.LogWarning("RegistApplyTask 2");
			
		    for( int i = 0; i < itemList_.Size( ); ++i ) {
		    	BillingItem item = ( BillingItem )itemList_.ElementAt( i );
		    	UnityEngine.Debug.LogWarning("RegistApplyTask 3 0");
			    if( CheckRegistApply( item, 0 ) ) {
				    // 購入解除: アイテム消費
				    if( item.Check( BillingItem.MODE_CANCEL ) ) {
				    	// アイテムチェック中はBilling_CompleteRestore()は非同期に複数回呼ばれるようだ。
				    	if( !notice ) {
				    		continue;
				    	}
				    	UnityEngine.Debug.LogWarning("RegistApplyTask 3");
				    	// consuming_ stays set when the save fails or Consume fails, so a later
				    	// round retries consumption without repeating this step.
				    	if( !item.consuming_ ) {
					    	// 多重呼び出しロック
					    	item.consuming_ = true;
					    	try {
					    		BririlinBase debug = BririlinBase.GetInstance( );
						    	debug.SetReserveSave( false );
					    	}
					    	catch( System.Exception e ) {
					    		// プロセス終了待ち
					    		item.consuming_ = false;
					    		continue;
					    	}
				    	}
				    	
				    	UnityEngine.Debug.LogWarning("RegistApplyTask 4");
				    	if( save ) {
				    		continue;
				    	}
				    	
				    	UnityEngine.Debug.LogWarning("RegistApplyTask 5");
				    	
				    	// Recovered items have no store purchase to consume; their consumption is
				    	// only recorded.
				    	if( !item.recovery_ ) {
							bool result = Consume( item );
							if( !result ) {
					    		continue;
					    	}
				    	}
				    	item.recovery_ = false;
				    	
				    	UnityEngine.Debug.LogWarning("RegistApplyTask 6");
					    
					    item.ChangeState( BillingItem.STATE_CANCEL );
					    
						AddPurchaseLog( item.GetProductId( ), 1, item.GetPurchase( ) );
						
						item.consuming_ = false;
						
					    modify = true;
					    UnityEngine.Debug.LogWarning("RegistApplyTask 7");
				    	BririlinBase reserve = BririlinBase.GetInstance( );
					    reserve.SetReserveSave( false );
				    }
		    		UnityEngine.Debug.LogWarning("RegistApplyTask 8");
				    // Grant task for every qualifying item. Consumable items reach this line only
				    // after they were consumed or recovered.
				    AddApplyTask( new ApplyTask( item, 0, notice ), false );
			    }
			    else if( CheckRegistApply( item, 1 ) ) {
			    	UnityEngine.Debug.LogWarning("RegistApplyTask 8 1");
			    	AddApplyTask( new ApplyTask( item, 1, notice ), false );
			    }
		    }
		    
		    // History changed by consumption is pushed to the server. Failures are ignored and the
		    // records keep send_ set for the next push.
		    if( modify ) {
		    	UnityEngine.Debug.LogWarning("RegistApplyTask 8");
			    try {
					ConnectRegistMarketPurchase( );
			    }
			    catch( System.Exception e ) {
			    }
		    }
		    
		    if( consume && !save ) {
		    	try {
		    		BririlinBase debug = BririlinBase.GetInstance( );
				    debug.SaveAll( );
		    	}
		    	catch( System.Exception e ) {
		    		if( bririlin.common.cfg.Config.DEBUG ) {
						bririlin.unity.util.Log.Info( e );
					}
		    	}
		    }
		    
    		UnityEngine.Debug.LogWarning("RegistApplyTask 10");
		    // AddApplyTask skips duplicates, so an unchanged size means nothing new was queued.
		    return size != applyTaskList_.Size( );
		    
			}
	    }
	    
	    /// <summary>
	    /// Queues tasks and then runs every runnable one. Game-bound tasks wait until a game is
	    /// running, and tasks with lock_ set are passed over.
	    /// </summary>
	    public void UpdateApplyTask( bool notice ) 
	    {
	    	UnityEngine.Debug.LogWarning("UpdateApplyTask notice");
		    if( !IsInitialized( ) ) {
			    // 初期化前はアップデートしない
			    return;
		    }
		    
		    UnityEngine.Debug.LogWarning("UpdateApplyTask 1");
		    lock( UpdateApplyTask_lock ) {
		    
		    bool game = CheckPlayingGame( );

		    UnityEngine.Debug.LogWarning("UpdateApplyTask 2");
		    RegistApplyTask( notice );
		    
		    UnityEngine.Debug.LogWarning("UpdateApplyTask 3");
		    for( int i = 0; i < applyTaskList_.Size( ); ++i ) {
		    	ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );

		    	if( t.lock_ ) {
		    		continue;
		    	}
		    	
		    	// 処理済み同期以外の同期を実行しない
		    	if( t.IsGameApply( ) && !game ) {
		    		continue;
		    	}
		    	
		    	// lock_ is set before execution, so a task that stays in the list is not run again
		    	// during this call.
		    	t.lock_ = true;
			    bool modify = ExecuteApplyTask( t );
			    if( !modify ) {
			    	t.lock_ = false;
			    	continue;
			    }
		    	// Execution removes the task and shifts the indices, so the scan restarts at 0
		    	// after the increment. Example: [A game-bound, B] with no game running: A is
		    	// skipped, B runs and is removed, the rescan skips A, and the call ends.
		    	i = -1;			    	
		    }
		    
		    }

	    }
	    
	    /// <summary>
	    /// Dispatches type 0 to Provisioning and type 1 to Cancel. It always returns true, so a
	    /// task of any other type remains in the list with lock_ set.
	    /// </summary>
	    public virtual bool ExecuteApplyTask( ApplyTask task ) 
	    {
		    if( 0 == task.type_ ) {
			     Provisioning( task );
			    
		    }
		    else if( 1 == task.type_ ) {
			    Cancel( task );
		    }
		    
		    return true;
	    }
	    
	    /// <summary>
	    /// Grants the item and records history state 2. The save reservation follows whether the
	    /// task is game-bound.
	    /// </summary>
	    public virtual void Provisioning( ApplyTask task ) 
	    {
		    RemoveApplyTask( task );
		    
		    // 個別処理
		    if( task.IsItem( ) ) {
		    	BillingItem item = task.item_;
		    	
			    item.SetProvision( true );
			    
			    AddPurchaseLog( item.GetProductId( ), 2, item.GetPurchase( ) );
		    
			    // ハンデ支給フラグ
			    if( item.purchaseNow_ ) {
				    // On the UI thread the server registration runs on a new thread, so the
				    // network call does not block the UI. Errors are ignored in both branches.
				    if( IApplication.GetCurrentApp( ).CheckUiThread( ) ) {
					    System.Threading.ThreadStart con1 = delegate( ) {
						    try {
							    ConnectRegistMarketPurchase( );
						    }
						    catch( System.Exception e ) {
						    }
					    };
					    java.lang.JThread thread = new java.lang.JThread( con1 );
					    thread.Start();
				    }
				    else {
					    try {
						    ConnectRegistMarketPurchase( );
					    }
					    catch( System.Exception e ) {
					    }
				    }
				    item.purchaseNow_ = false;
			    }
		    }
		    
		    BririlinBase debug = BririlinBase.GetInstance( );
		    debug.SetReserveSave( task.IsGameApply( ) );
	    }
	    
	    /// <summary>
	    /// Revokes the grant. History state 1 is recorded only for consumables, because for other
	    /// items the cancellation was already recorded when their state changed.
	    /// </summary>
	    public virtual void Cancel( ApplyTask task ) 
	    {
		    RemoveApplyTask( task );
		    
		    // 個別処理
		    if( task.IsItem( ) ) {
		    	BillingItem item = task.item_;
		    	
		    	item.SetProvision( false );
		    	
		    	if( item.Check( BillingItem.MODE_CANCEL ) ) {
			    	AddPurchaseLog( item.GetProductId( ), 1, item.GetPurchase( ) );
			    }
		    }
		    
		    BririlinBase debug = BririlinBase.GetInstance( );
		    debug.SetReserveSave( task.IsGameApply( ) );
	    }
	    
	    public java.util.Vector GetPurchaseLog( )
	    {
	    	return purchaseLog_;
	    }
	    
	    public void ClearPurchaseLog( )
	    {
	    	purchaseLog_.RemoveAllElements( );
	    }
	    
	    /// <summary>
	    /// In this class a game counts as running only inside NewGame; subclasses can widen this.
	    /// </summary>
	    public virtual bool CheckPlayingGame()
	    {
	    	if( prepareGame_ ) {
	    		return true;
	    	}
	    	
		    return false;
	    }
	    
	    /// <summary>
	    /// Updates the newest record for the product. With no order id the newest record of that
	    /// product is used; otherwise the order ids must match. A record is created only when an
	    /// order id is known, so a call without a purchase and without an earlier record changes
	    /// nothing.
	    /// </summary>
	    public void AddPurchaseLog( string productId, int state, system.billing.util.Purchase purchase )
	    {
		    PurchaseRecord record = null;
		    
		    string orderId = null;
		    if( null != purchase ) {
		    	orderId = purchase.GetOrderId( );
		    }
				
		    // 商品IDと注文IDで同じ購入履歴があるか
	    	for( int i = purchaseLog_.Size( ) - 1; 0 <= i; --i ) {
	    		PurchaseRecord t = ( PurchaseRecord )purchaseLog_.ElementAt( i );
			    if( !t.productId_.Equals( productId ) ) {
			    	continue;
			    }
			    
			    if( ( null == orderId ) || t.orderId_.Equals( orderId ) ) {
					record = t;
					break;
			    }
			}
		    
		    // 無ければ作成
		    if( null == record && null != orderId ) {
		    	record = new PurchaseRecord( productId, orderId );
		    	purchaseLog_.AddElement( record );
		    }
		    
		    if( null != record ) {
		    	record.ChangeState( state, purchase );
		    }
	    }
	    
	    /// <summary>
	    /// Sends every history record that has send_ set to the server as one tab-separated body.
	    /// Each record is product id, order id, state and its timestamps joined by commas, for
	    /// example "p1,o1,2,t0,t1".
	    /// </summary>
	    public void ConnectRegistMarketPurchase( )
	    {
		  	BririlinService service = BririlinService.GetInstance( );

			// 起動時のみリクエストしているが
			// 失敗した場合のために毎回判定
			if( !service.CheckUserId( ) ) {
				return;
			}
		
			string datas = string.Empty;
			
		    for( int i = 0; i < purchaseLog_.Size( ); ++i ) {
		    	PurchaseRecord record = ( PurchaseRecord )purchaseLog_.ElementAt( i );
		        if( !record.send_ ) {
		          continue;	
		        }

		        if( 0 < StringEx.Length( datas ) ) {
		        	datas += "\t";
		        }
		        datas += record.productId_ + "," + record.orderId_ + "," + record.state_;
		        for( int j = 0; j < record.timestamp_.Length; ++j ) {
		        	datas += "," + record.timestamp_[ j ];
		        }
		    }
			
			if( 0 == StringEx.Length( datas ) ) {
			    return;
			}
			
			byte[ ] post = StringEx.GetBytes( datas );

			string localPath = "regist_market_purchase.php";
			try {
				// 違法チェック
            	if( !service.IsIllegalPackage( ) && !service.IsIllegalCountry( ) ) {
				    bririlin.unity.io.Http.Connect( service.MakeUrl( localPath, post ) + GetMarketPurchaseFooterParam(), post, true );
		    	}
			}
			catch(System.Exception e) {
				if( bririlin.common.cfg.Config.DEBUG ) {
					bririlin.unity.util.Log.Info( e );
				}
				// The error is rethrown before the flags are cleared, so the records are sent
				// again on the next call.
				throw e;
			}
			
		    for( int i = 0; i < purchaseLog_.Size( ); ++i ) {
		    	PurchaseRecord record = ( PurchaseRecord )purchaseLog_.ElementAt( i );
				record.send_ = false;
		    }
	    }
	    
	    /// <summary>
	    /// Pushes pending history first and then fetches the server's state-0 purchases. Each line
	    /// becomes one row split on commas; UpdateBillingItems reads field 0 as product id and
	    /// field 1 as order id. Returns null when there is no user id, the checks fail, or the body
	    /// is empty.
	    /// </summary>
	    public string[][] ConnectGetMarketPurchase( )
	    {
		  	BririlinService service = BririlinService.GetInstance( );

			//起動時のみリクエストしているが
			//失敗した場合のために毎回判定
			if( !service.CheckUserId( ) ) {
				return null;
			}
			
			// This call is outside the try block, so its errors reach the caller directly.
			ConnectRegistMarketPurchase( );
		
		    // キーによる絞込み（サーバーを新規適用した場合のサーバー側での更新漏れ対策をチェック）
			string query = BririlinBase.MakeQuery( "state", "0" );
			
			string localPath = "get_market_purchase.php" + query;
			
			try {
	            if( service.IsIllegalPackage( ) || service.IsIllegalCountry( ) ) {
		      		return null;
	            }
				byte[ ] resp = bririlin.unity.io.Http.Connect( service.MakeUrl( localPath ) + GetMarketPurchaseFooterParam( ), null, true );
			    if( 0 == resp.Length ) {
			    	return null;
			    }
			    string[] s = JString.New( resp ).Split( '\n' );
			    string[][] ret = new string[ s.Length ][];
			    int n;
			    for( n = 0; n < ret.Length; n++ ) {
			    	ret[ n ] = s[ n ].Split( ',' );
			    }
			    return ret;
		    }
			catch( System.Exception e ) {
				if( bririlin.common.cfg.Config.DEBUG ) {
					bririlin.unity.util.Log.Info( e );
				}
				throw e;
			}
	    }
	    
	    /// <summary>
	    /// Empty here; whatever a subclass returns is appended to the URLs of both server requests.
	    /// </summary>
	    public virtual string GetMarketPurchaseFooterParam( )
	    {
	    	return string.Empty;
	    }
	    
		/// <summary>
		/// Returns false without adding when an equal task is already queued, unless force is set.
		/// </summary>
		public bool AddApplyTask( ApplyTask task, bool force = false )
		{
			if( !force ) {
				for( int i = 0; i < applyTaskList_.Size( ); ++i ) {
					ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
					if( t.Equals( task ) ) {
						return false;
					}
				}
			}
			
			applyTaskList_.AddElement( task );
			
			return true;
		}
	    
		/// <summary>
		/// Matches on the item reference and the task type, and returns the first index found or
		/// -1.
		/// </summary>
		internal int SearchApplyTask( BillingItem item, int type )
		{
			for( int i = 0; i < applyTaskList_.Size( ); ++i ) {
				ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
				if( t.item_ == item && t.type_ == type ) {
					return i;
				}
			}
			return -1;
		}
		
		internal int SearchApplyTask( ApplyTask task )
		{
			for( int i = 0; i < applyTaskList_.Size( ); ++i ) {
				ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
				if( t.Equals( task ) ) {
					return i;
				}
			}
			return -1;
		}
		
		internal bool RemoveApplyTask( BillingItem item, int type )
		{
		    int index = SearchApplyTask( item, type );
			if( -1 == index ) {
				return false;
			}
			applyTaskList_.RemoveElementAt( index );
			
			return true;
		}
		
		internal bool RemoveApplyTask( ApplyTask task )
		{
		    int index = SearchApplyTask( task );
			if( -1 == index ) {
				return false;
			}
			applyTaskList_.RemoveElementAt( index );
			
			return true;
		}
		
		/// <summary>
		/// Splits the shared task list by game scope, so that Write and WriteGame each store their
		/// own half.
		/// </summary>
		internal java.util.Vector GetApplyTaskList( bool game )
		{
			java.util.Vector ret = new java.util.Vector( );
			for( int i = 0; i < applyTaskList_.Size( ); ++i ) {
				ApplyTask t = ( ApplyTask )applyTaskList_.ElementAt( i );
				if( t.IsGameApply( ) == game ) {
					ret.AddElement( t );
				}
			}
			return ret;
		}
		
		internal java.util.Vector GetItemList( bool game )
		{
			java.util.Vector ret = new java.util.Vector( );
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem t = ( BillingItem )itemList_.ElementAt( i );
				if( t.Check( BillingItem.MODE_GAME ) == game ) {
					ret.AddElement( t );
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Returns the live catalogue list itself; changes made by callers change this manager's
		/// state.
		/// </summary>
		public java.util.Vector GetItemListAll( )
		{
			return itemList_;
		}
		
		public BillingItem[][] GetItemGroup( )
		{
			return itemGroup_;
		}
		
		/// <summary>
		/// Adds medals for the first catalogue item whose product id equals redid; an unknown id
		/// does nothing.
		/// </summary>
		public void NetPayMedal( string redid, int num )
		{
			for( int i = 0; i < itemList_.Size( ); ++i ) {
				BillingItem item = ( BillingItem )itemList_.ElementAt( i );
				if( redid.Equals( ( string )item.productId_ ) ) {
					main.AppData.GetInstance().AddMedal( num, item );
					break;
				}
			}
		}
		
		/// <summary>
		/// Sets items 0 and 1 to purchased or cancelled by comparing the server time with their
		/// stored ad and VIP times plus a fixed offset.
		/// </summary>
		public void NetFlashPayMedal( )
		{
			system.coin.ui.CoinManager.GetInstance().RefrashPayCoin();
			
			long out_time = Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.ServerTime;
			long ad_time = Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.AdTime;
			BillingItem item = GetItem( 0 );
			if( out_time < ( ad_time + 863913600 ) ) {
				item.ChangeState( BillingItem.STATE_PURCHASE );
			} else {
				item.ChangeState( BillingItem.STATE_CANCEL );
			}
			
			long vo_time = Assets.MonkeyScript.MonkeyGameLog.PlayerPayDataValue.VipTime;
			BillingItem voip = GetItem( 1 );
			if( out_time < ( vo_time + 863913600 ) ) {
				voip.ChangeState( BillingItem.STATE_PURCHASE );
			} else {
				voip.ChangeState( BillingItem.STATE_CANCEL );
			}
		}
		
		/// <summary>
		/// Marks item 0 purchased, resets system save slot 28 and switches off the ad flags. The
		/// adtime argument is not used.
		/// </summary>
		public void NetPayAD( long adtime )
		{
			BillingItem item = GetItem( 0 );
			item.ChangeState( BillingItem.STATE_PURCHASE );

			main.AppData.GetInstance( ).sysSave_.ints[ 28 ] = 0;
			GameDefines.ADMOB_ENABLE = false;
			GameDefines.ADMOBGOOLE_ENABLE = false;
			GameDefines.ADMOB_NEED_CLOSE_LIMIT = true;
		}
		
		/// <summary>
		/// Marks item 1 purchased and resets system save slot 27. The viptime argument is not used.
		/// </summary>
		public void NetPayVIP( long viptime )
		{
			BillingItem item = GetItem( 1 );
			item.ChangeState( BillingItem.STATE_PURCHASE );

			main.AppData.GetInstance( ).sysSave_.ints[ 27 ] = 0;
		}
	}
}
