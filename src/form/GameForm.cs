/*
 * Runs the main game screen's per-frame logic and its cursor and camera placement. SetCursor
 * bounds the player's cursor by the current map's view and centres the camera on it. _update
 * drives each frame: it advances effects, and in states 0, 4 and 7 it first looks for one pending
 * dialog (ship extension, treasure level-up, wharf build end, egg hatching) and pushes it.
 * Otherwise it runs events, the map, the wharf, ships, humans, merchants (through UpdateMerchant),
 * the player and time. UpdateNotifyValue turns notification values into billing tasks,
 * CheckShipExtension decides when a reserved extension may apply, and MapChangeShortcut switches
 * ship storeys from key pulses.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using system.notification;
using system.billing;
using system.billing.ui;
using main;
using game.map;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;
using java.util;

namespace form {
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// With limit set, the cursor x is bounded to the range from viewX_ to viewX_ + viewW_ - 6,
		/// and y likewise. The camera is then bounded to the range from viewX_ to viewX_ + viewW_ -
		/// w, so it stays inside the view and follows the cursor already kept in bounds.
		/// </summary>
		public void SetCursor( int x, int y, bool limit )
		{
			game.map.MapBase current = apdat_.player_.GetCurrentMap();
			int w = GetGameWidth();
			int h = GetGameHeight();
			if ( limit )
			{
				int vx = current.viewX_ + current.viewW_;
				int vy = current.viewY_ + current.viewH_;
				apdat_.player_.SetCursor( AppData.Clamp( x, current.viewX_, vx - 6 ), AppData.Clamp( y, current.viewY_, vy - 6 ) );
				int[] cursor = apdat_.player_.GetCursor();
				camX_ = AppData.Clamp( cursor[0] - w / 2, current.viewX_, vx - w );
				camY_ = AppData.Clamp( cursor[1] - h / 2, current.viewY_, vy - h );
			}
			else
			{
				// Without limit, land maps still bound the cursor and camera, but by the wider
				// maxMaxView rectangle; other maps take the cursor as given and centre the camera
				// with no bounds.
				if ( current is game.map.LandMap )
				{
					int vx = current.maxMaxViewX_ + current.maxMaxViewW_;
					int vy = current.maxMaxViewY_ + current.maxMaxViewH_;
					apdat_.player_.SetCursor( AppData.Clamp( x, current.maxMaxViewX_, vx - 6 ), AppData.Clamp( y, current.maxMaxViewY_, vy - 6 ) );
					int[] cursor = apdat_.player_.GetCursor();
					camX_ = AppData.Clamp( cursor[0] - w / 2, current.maxMaxViewX_, vx - w );
					camY_ = AppData.Clamp( cursor[1] - h / 2, current.maxMaxViewY_, vy - h );
				}
				else
				{
					apdat_.player_.SetCursor( x, y );
					int[] cursor = apdat_.player_.GetCursor();
					camX_ = cursor[0] - w / 2;
					camY_ = cursor[1] - h / 2;
				}
			}
		}
		/// <summary>
		/// Returns true when a dialog is open, skipping the whole frame, and false when another
		/// form is on top or when this frame pushed a dialog or started an event. errLine_ marks
		/// how far the frame got.
		/// </summary>
		private bool _update( int frameCount, bool normalFrame )
		{
			this.errLine_ = 1;
		
			errLine_ = 2;
			if ( dialog_ != null )
				return true;
	
			// コントローラーの処理中は実行しない
			if ( frameCount > 0 && formMan_.GetTopForm() != this )
				return false;
			errLine_ = 5;
			int time = apdat_.save_.ints[3] / 3600;
			// Wraps the counter before it reaches int.MaxValue, so it never goes negative.
			frame_ = (frame_ + 1) % 2147483647;
			errLine_ = 6;
			apdat_.UpdataEffect();
			apdat_.UpdataPopup();
			// Map change effects and key input run only on the first pass of a frame, when
			// frameCount is 0.
			if ( frameCount == 0 )
				ProMapChangeEffect();
			apdat_.player_.UpdateParamUpEffect();
			if ( state_ == 0 || state_ == 4 || state_ == 7 )
			{
				// Notifications are polled only once per DLGID_TESTLIMIT loops, on the loop whose
				// remainder is 40.
				if ( loopCounter_ % DLGID_TESTLIMIT == 40 )
					UpdateNotifyValue();
				if ( state_ == 0 || state_ == 4 || state_ == 7 )
					apdat_.player_.UpdateAnalyzeTelop();
				// Moves one reserved extension into the applied count. If Lib.CheckLength accepts
				// the new count against the first ship's deck map IDs, dialog 43 is pushed;
				// otherwise the count is reset to the last deck index.
				if ( CheckShipExtension() )
				{
					apdat_.player_.shipExtensionReserveNum_.Add( -1 );
					apdat_.player_.shipExtensionNum_.Add( 1 );
					if ( Lib.CheckLength( XInt.ToArray( apdat_.shipList_[0].deckMapID_ ), apdat_.player_.shipExtensionNum_.Get() ) )
					{
						Push( new SubForm( 43 ) );
						return false;
					}
					else
						apdat_.player_.shipExtensionNum_.Set( apdat_.shipList_[0].deckMapID_.Length - 1 );
				}
				// Only the first ready treasure is shown per frame; the rest are found on later
				// frames because the method returns at once.
				for ( int i = 0; i < apdat_.treasureList_.Length; i++ )
				{
					data.Treasure treasure = apdat_.treasureList_[ i ];
					if ( treasure.lvupStart_ == 0 && treasure.lvupTime_ <= 0 )
					{
						Push( SubForm.CreateTreasureLvUpDialog( treasure ) );
						return false;
					}
				}
				for ( int i = 0; i < apdat_.wharfAreaList_.Length; i++ )
				{
					data.WharfArea area = apdat_.wharfAreaList_[ i ];
					if ( area.isBuild_ == 1 )
						continue;
					if ( area.buildMax_.Get() <= area.buildNow_.Get() )
					{
						Push( SubForm.CreateWharfBuildEnd( area ) );
						return false;
					}
				}
				// Only farm entries whose first index is 0 are checked. hatchingStart_ is set
				// before the push, so the same egg is not offered again.
				for ( int i = apdat_.player_.farmMonsters_.Size() - 1; i >= 0; i-- )
				{
					object[] obj = ( object[] )apdat_.player_.farmMonsters_.ElementAt( i );
					int[] indexes = ( int[] )obj[ 0 ];
					if ( indexes[ 0 ] != 0 )
						continue;
					game.Egg egg = ( game.Egg )obj[ 1 ];
					if ( egg.hatchingStart_ == 1 )
						continue;
					if ( egg.GetHatchingTime() <= 0 )
					{
						egg.hatchingStart_ = 1;
						Push( SubForm.CreateEggHatching( obj ) );
						return false;
					}
				}
				Lib.BeginSample( "event" );
				if ( apdat_.ExeEvent( GetId() ) )
					return false;
				Lib.EndSample();
				Lib.BeginSample( "map" );
				game.map.MapBase map = apdat_.player_.GetCurrentMap();
				// Only maps whose baseType_ is 2 get a per-frame tick here.
				if ( map.baseType_ == 2 )
					map.Frame();
				Lib.EndSample();
				Lib.BeginSample( "wharf" );
				if ( apdat_.player_.wharf_ != null )
				{
					apdat_.player_.wharf_.wharfMap_.Frame();
					apdat_.player_.wharf_.Control( 0 );
					apdat_.player_.wharf_.Update( 0 );
				}
				Lib.EndSample();
				// On frames that are not normal, only auto-sailing ships update and no ship is
				// controlled. On normal frames, every ship is controlled before any ship updates.
				if ( !normalFrame )
				{
					for ( int i = 0; i < apdat_.player_.ships_.Size(); i++ )
					{
						game.WorldVehicle vehicle = ( game.WorldVehicle )apdat_.player_.ships_.ElementAt( i );
						// 自動航行中の艦艇だけ行動する
						if ( vehicle.IsAutoSail() )
							vehicle.Update( i );
					}
				}
				else
				{
					for ( int i = 0; i < apdat_.player_.ships_.Size(); i++ )
						( ( game.WorldVehicle )apdat_.player_.ships_.ElementAt( i ) ).Control( i );
					for ( int i = 0; i < apdat_.player_.ships_.Size(); i++ )
						( ( game.WorldVehicle )apdat_.player_.ships_.ElementAt( i ) ).Update( i );
				}
				errLine_ = 17;
				Lib.BeginSample( "human" );
				Vector humans = apdat_.humans_[0];
				// Pass 0 handles humans crewed by monsters and pass 1 those crewed by characters.
				// Humans with any other crew type are not handled here. Each pass controls all
				// matching humans before updating them.
				for ( int pass = 0; pass < 2; pass++ )
				{
					Lib.BeginSample("Control : "+pass);
					// Walking backwards keeps the indices valid when the update loop removes
					// entries.
					for ( int i = humans.Size() - 1; i >= 0; i-- )
					{
						game.Human human = ( game.Human )humans.ElementAt( i );
						bool flag = false;
						if ( pass == 0 && human.crew_ is game.Monster )
							flag = true;
						if ( pass == 1 && human.crew_ is game.Character )
							flag = true;
						if ( flag )
						{
							// Names the profiler sample after the human's state; states above 12
							// share one label.
							if(human.state_ == 0)     Lib.BeginSample("- 0 -");
							else if(human.state_ == 1)Lib.BeginSample("- 1 -");
							else if(human.state_ == 2)Lib.BeginSample("- 2 -");
							else if(human.state_ == 3)Lib.BeginSample("- 3 -");
							else if(human.state_ == 4)Lib.BeginSample("- 4 -");
							else if(human.state_ == 5)Lib.BeginSample("- 5 -");
							else if(human.state_ == 6)Lib.BeginSample("- 6 -");
							else if(human.state_ == 7)Lib.BeginSample("- 7 -");
							else if(human.state_ == 8)Lib.BeginSample("- 8 -");
							else if(human.state_ == 9)Lib.BeginSample("- 9 -");
							else if(human.state_ == 10)Lib.BeginSample("- 10 -");
							else if(human.state_ == 11)Lib.BeginSample("- 11 -");
							else if(human.state_ == 12)Lib.BeginSample("- 12 -");
							else Lib.BeginSample("- ? -");
							human.Control( i );
							Lib.EndSample();
						}
					}
					Lib.EndSample();
					Lib.BeginSample("update");
					for ( int i = humans.Size() - 1; i >= 0; i-- )
					{
						game.Human human = ( game.Human )humans.ElementAt( i );
						bool flag = false;
						if ( pass == 0 && human.crew_ is game.Monster )
							flag = true;
						if ( pass == 1 && human.crew_ is game.Character )
							flag = true;
						if ( !flag )
							continue;
						// A false result from Update removes the human, but its position is still
						// recorded first.
						bool remove = !human.Update( i );
						human.RecordPosition();
						if ( remove )
							humans.RemoveElementAt( i );
					}
					Lib.EndSample();
				}
				Lib.EndSample();
				Lib.BeginSample("Merchant");
				UpdateMerchant();
				Lib.EndSample();
				// player
				Lib.BeginSample("player update");
				apdat_.player_.Updata( GetCursorChip(), normalFrame );
				Lib.EndSample();

				// time
				int pass2 = 13;
				Lib.BeginSample("progress");
				ProgressTime( pass2, frameCount );
				Lib.EndSample();
			}
			else if ( state_ == 1 )
			{
				// States 1, 2 and 6 only count buildEffectWait_ down, stopping at zero.
				if ( buildEffectWait_ > 0 )
					buildEffectWait_--;
			}
			else if ( state_ == 2 )
			{
				if ( buildEffectWait_ > 0 )
					buildEffectWait_--;
			}
			else if ( state_ == 6 )
			{
				if ( buildEffectWait_ > 0 )
					buildEffectWait_--;
			}
			bool flag2 = true;
	
			if ( frameCount == 0 )
			{
				flag2 = Key();// キー入力を実施
				SetStateSoftLabel(); // ソフトキー (左・中・右ランプの表示ONOFF、文言変更)
			}
	
			return true;
		}
		public void UpdateNotifyValue()
		{
			bool flag = false;
			MyNotify notify = MyNotify.GetInstance();
			// Walks backwards and removes every value, matched or not, so each notification is
			// handled once.
			for ( int i = notify.GetValuesNum() - 1; i >= 0; i-- )
			{
				string value = notify.GetValue( i );
				// For each value of the form medal_ followed by digits whose task is enabled, the
				// value is appended to save_.strs[1] as a comma list. For example, "medal_3"
				// becomes "medal_3,medal_7". The game is saved once at the end if any value was
				// added.
				if ( Regex.IsMatch( value, "^medal_[0-9]+$" ) )
				{
					MyBilling billing = MyBilling.GetInstance();
					ApplyTask task = new ApplyTask( value );
					if ( task.Enable() )
					{
						billing.AddApplyTask( task, true );
						if ( apdat_.save_.strs[ 1 ].Length > 0 )
							apdat_.save_.strs[ 1 ] += ",";
						apdat_.save_.strs[ 1 ] += value;
						flag = true;
					}
				}
				notify.RemoveValues( new int[]{ i } );
			}
			if ( flag )
			{
				apdat_.SaveGame();
				MyBilling.GetInstance().UpdateApplyTask( true );
			}
			// The offer wall's balance, when there is one, becomes medals too.
			system.form.TapjoyForm.AcquireBalance();
		}
		private void UpdateMerchant()
		{
			// step records progress, so the catch block can log where a failure happened before it
			// rethrows.
			int step = 0;
			try{
			step = 1;
			if ( apdat_.player_.currentShip_ != null )
			{
				// A city is found only while the current ship's state_ is 3.
				data.City city = apdat_.player_.currentShip_.state_ != 3 ? null : apdat_.player_.currentShip_.GetCity();
				if ( city != null )
				{
					if ( city.merchantTime_.Get() <= 0 )
					{
						apdat_.StartEvent( 18, city.GetName() );
						// Starts event 18 whenever the merchant time has run out. vitalityDown_
						// shows the popup once, then re-arms only after the time becomes positive
						// again.
						if ( vitalityDown_ )
						{
							vitalityDown_ = false;
							apdat_.AddPopup( Language.TranslateText( "停泊先の<co=255,0,0>活力</co>がなくなりました", true ) );
						}
					}
					else
					{
						vitalityDown_ = true;
					}
				}
			}
			step = 4;
			if ( apdat_.player_.currentShip_ == null || apdat_.player_.currentShip_.state_ != 3 )
				return;
			step = 5;
			data.City city2 = apdat_.player_.currentShip_.state_ != 3 ? null : apdat_.player_.currentShip_.GetCity();
			// New merchants spawn only while the city still has merchant time and battle group 1
			// is empty.
			if ( city2 != null && city2.merchantTime_.Get() > 0 && apdat_.player_.battleGroup_[ 1 ].Size() <= 0 )
			{
				step = 6;
				Vector chips = apdat_.player_.wharf_.wharfMap_.shopChips_;
				// Shop chips with a resident are sorted into buckets by their shop chip index i,
				// and also gathered into allSrcList.
				Vector[] srcs = new Vector[4];
				for ( int i = 0; i < srcs.Length; i++ )
					srcs[ i ] = new Vector();
				Vector allSrcList = new Vector();
				step = 7;
				ShipInMap[] inMap = apdat_.player_.currentShip_.GetShip().inMap_;
				for ( int k = 0; k < inMap.Length; k++ )
				{
					for ( int i = 0; i < inMap[ k ].shopChips_.Length; i++ )
					{
						Vector vshops = inMap[ k ].shopChips_[ i ];
						for ( int j = 0; j < vshops.Size(); j++ )
						{
							ShipInChip shop = ( ShipInChip )vshops.ElementAt( j );
							if ( shop.building_.GetHouseHuman() == null )
								continue;
							srcs[ i ].AddElement( vshops.ElementAt( j ) );
							allSrcList.Add( vshops.ElementAt( j ) );
						}
					}
				}
				step = 8;
				if ( 0 < allSrcList.Size() )
				{
					for ( int i = 0; i < chips.Size(); i++ )
					{
						WharfChip chip = ( WharfChip )chips.ElementAt( i );
						data.WharfArea area = chip.GetArea();
						int type = area.GetBlockMerchantType();
						// Areas that are not built, or that have merchant type -1, never spawn
						// merchants.
						if ( area.isBuild_ == 0 || type == -1 )
							continue;
						bool exists = false;
						step = 9;
						// Any merchant already carrying this area's id means the area's batch
						// exists, so it is skipped.
						for ( int j = 0; j < apdat_.merchants_.Size(); j++ )
						{
							game.Merchant m = apdat_.merchants_.ElementAt( j );
							if ( m.areaID_ == area.id_ )
							{
								exists = true;
								break;
							}
						}
						if ( exists )
							continue;
						step = 10;
						// Spawns lv + 1 merchants. For example, at level 2 three merchants start
						// with waits of 0, 5 and 10.
						for ( int lv = area.lv_.Get() + 1, j = 0; j < lv; j++ )
						{
							step = 11;
							game.Merchant merchant = new game.Merchant( area.id_ );
							merchant.SetMap( apdat_.player_.wharf_.wharfMap_ );
							// Merchants appear 10 units below the centre of the area's arrival
							// cell.
							int[] c = apdat_.player_.wharf_.wharfMap_.GetCellCenter( chip.GetAX() + chip.GetArea().GetBlockInfo().arriveX_, chip.GetAY() + chip.GetArea().GetBlockInfo().arriveY_ );
							merchant.SetPosition( c[ 0 ], c[ 1 ] + 10, 2 );
							step = 12;
							game.map.ShipInChip target = null;
							// Type 4 picks a target from all shops. Other types pick from their
							// own bucket, or from all shops when that bucket is empty.
							if ( type == 4 )
							{
								step = 13;
								// 全部
								target = ( game.map.ShipInChip )allSrcList.ElementAt( Lib.Random( allSrcList.Size() ) );
							}
							else
							{
								step = 14;
								if ( 0 < srcs[ type ].Size() )
								{
									step = 15;
									// 全部 or 種別
									target = ( game.map.ShipInChip )srcs[ type ].ElementAt( Lib.Random( srcs[ type ].Size() ) );
								}
								else
								{
									step = 16;
									// 全部
									target = ( game.map.ShipInChip )allSrcList.ElementAt( Lib.Random( allSrcList.Size() ) );
								}
							}
							step = 17;
							merchant.AddCommandWait( j * 5 );
							merchant.AddCommandVisitQueue( target.level_, target.GetAX(), target.GetAY() );
							apdat_.merchants_.AddElement( merchant );
						}
					}
				}
			}
			step = 18;
			// All merchants are controlled before any is updated. Updating runs backwards so that
			// merchants whose Update returns false can be removed.
			for ( int i = 0; i < apdat_.merchants_.Size(); i++ )
			{
				game.Merchant oldFlag = apdat_.merchants_.ElementAt( i );
				oldFlag.Control( i );
			}
			step = 19;
			for ( int i = apdat_.merchants_.Size() - 1; i >= 0; i-- )
			{
				game.Merchant oldFlag = apdat_.merchants_.ElementAt( i );
				if ( oldFlag.Update( i ) )
				{
					oldFlag.RecordPosition();
				}
				else
				{
					apdat_.merchants_.RemoveElementAt( i );
				}
			}
			}catch(System.Exception e){
				Lib.Log("err="+step);
				Log.Info(e);
				throw e;
			}
		}
		public bool CheckShipExtension()
		{
			return CheckShipExtension( false );
		}
		/// <summary>
		/// force treats one extension as reserved and skips the human check, but it still requires
		/// a docked ship (state_ 3) and searchState_ 0.
		/// </summary>
		public bool CheckShipExtension( bool force )
		{
			int r = apdat_.player_.shipExtensionReserveNum_.Get();
			if ( force )
				r = 1;
			if ( r <= 0 )
				return false;
			if ( apdat_.player_.currentShip_ == null )
				return false;
			if ( apdat_.player_.currentShip_.state_ != 3 )
				return false;
			if ( apdat_.player_.searchState_ != 0 )
				return false;
			if ( force )
				return true;
			// Any human whose first script is 202 and who is visiting a chip with model type 7
			// blocks the extension for now.
			for ( int i = 0; i < apdat_.humans_[ 0 ].Size(); i++ )
			{
				game.Human human = ( game.Human )apdat_.humans_[ 0 ].ElementAt( i );
				int[] script = human.GetFirstScript();
				if ( script == null || script[ 0 ] != 202 )
					continue;
				ShipInChip chip = human.GetVisitChip();
				if ( chip == null )
					continue;
				if ( chip.GetModel().type_ == 7 )
					return false;
			}
			return true;
		}
		private void MapChangeShortcut()
		{
			// Works only in state 0 with a current ship. Key pulse 2 takes priority over pulse 4,
			// and MapChanged follows either switch.
			if ( state_ == 0 && apdat_.player_.currentShip_ != null )
			{
				if ( canvas_.CheckKeyPulse( 2 ) )
				{
					apdat_.player_.ChangeShipStorey( true );
					MapChanged();
				}
				else if ( canvas_.CheckKeyPulse( 4 ) )
				{
					apdat_.player_.ChangeShipStorey( false );
					MapChanged();
				}
			}
		}
	}
}
