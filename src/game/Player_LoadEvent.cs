/*
 * Restores the Player's saved state from a binary stream by reading every field in one fixed
 * sequence, then finishes the restore in LoadFinal, which resolves crew ids and other stored
 * references against data that exists only after loading. The other methods share the same state.
 * Several cost and ratio helpers count characters holding a given ex-skill. eventStack_ is a
 * queue: Load and AddEvent append to it, and ProEvent consumes it from the head. SaveTakeData and
 * LoadTakeData write and read a smaller transfer record that must keep an identical field order.
 */
using System;

using java.util;
using java.io;

using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.common.cfg;
using ext.util;

using form;

using game.map;

namespace game {
	public partial class Player {

		/// <summary>
		/// Every read depends on the one before it, so sections must be read in exactly the order
		/// they were written; an extra or missing read shifts all later values. Crew membership is
		/// held only as ids here, and LoadFinal must run afterwards to turn them into objects.
		/// </summary>
		public void Load(InputStream var_in) {

			// readStep records the section being read and is placed in the thrown message. For
			// example, "err=5:..." means the failure happened while reading the ships list. Some
			// steps reuse named constants as their values, so the numbers do not form a strict
			// sequence.
			int readStep = 0;
			try {

				appliUnixTime_ = new ExLong(StreamUtil.ReadLong(var_in));
				refreshUnixTime_ =  new ExLong( StreamUtil.ReadLong(var_in) );
				money_ = new ExLong( StreamUtil.ReadLong(var_in) );
				
				saveName_ = StreamUtil.ReadString( var_in );
				humanName_ = StreamUtil.ReadString( var_in );
				
				// When USEBANHAO is set, the names as read are first stored in PlayerNameList and
				// then replaced by GetChangeToStr's result. Adding them before the replacement
				// keeps the list holding the stored values.
				if( Assets.Scripts.data.MonkeyForBanhao.USEBANHAO )
				{
					Assets.Scripts.data.MonkeyForBanhao.PlayerNameList.Add(new string(saveName_.ToCharArray()));
					Assets.Scripts.data.MonkeyForBanhao.PlayerNameList.Add(new string(humanName_.ToCharArray()));
					saveName_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(saveName_);
					humanName_ = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(humanName_);
				}
				
				readStep = 1;
				
				delayEventStock_ = new Vector();
				// A list is stored as an int count followed by that many records. Each list below
				// repeats this pattern.
				int delayevent_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < delayevent_size; i++ ) {
					DelayEvent de = new DelayEvent();
					de.Load( var_in );
					delayEventStock_.AddElement( de );
				}
				
				readStep = 2;
				researchPoint_ = Lib.ReadExIntArray( var_in );
				
				// The array is created with dimensions {3,2,2}, but each of the 3 outer slots is
				// then replaced by ReadLongDoubleArray's result, so the inner sizes come from the
				// stream.
				moneyTable_ = JTool.MakeArray< long[][][] >( new int[]{ 3, 2, 2 } );
				for( int i = 0; i < moneyTable_.Length; i++ ) {
					moneyTable_[ i ] = Lib.ReadLongDoubleArray( var_in );
				}
				readStep = 3;
				
				//イベントフラグ
				int eventflag_size = StreamUtil.ReadInt( var_in );
				// The loop stops at the smaller of the stored count and eventFlag_.Length. Flags
				// past the stored count keep whatever value they already had.
				for( int i = 0; i < eventflag_size && i < eventFlag_.Length; i++ ) {
					eventFlag_[ i ] = new ExByte( StreamUtil.ReadByte( var_in ) );
				}
				
				readStep = 4;
				
				
				// プレイ時間
				playTime_ = StreamUtil.ReadInt( var_in );
				
				//　撃沈数
				destroyTeam_ = StreamUtil.ReadInt( var_in );
				
				// マップ上のプレイヤーの座標
				cursorX_ = StreamUtil.ReadInt( var_in );
				cursorY_ = StreamUtil.ReadInt( var_in );
				
				// 　船階層
				shipStorey_ = StreamUtil.ReadInt( var_in );
				
				readStep = 5;
				
				// 　船
				int ships_size = StreamUtil.ReadInt( var_in );
				ships_ = new Vector();
				for( int i = 0; i < ships_size; i++ ) {
					ships_.AddElement( WorldVehicle.Load( var_in ) );
				}
				
				// 　現在の船
				readStep = 6;
				
				// -1 means there is no current ship. Any other value indexes the ships_ list just
				// read, so this read must follow the ships loop.
				int currship_index = StreamUtil.ReadInt( var_in );
				currentShip_ = null;
				if( currship_index != -1 ) {
					currentShip_ = (WorldVehicle)(ships_.ElementAt( currship_index ));
				}
				
				
				// Each force is stored as a count-prefixed list of integer ids. LoadFinal resolves
				// these ids against apdat_.humans_[0].
				loadFinalCrew_ = new Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					Vector	_crew_force	=	new Vector();
					int	_crew_num	= StreamUtil.ReadInt( var_in );
					for( int j = 0; j < _crew_num; j++ ) {
						_crew_force.AddElement( new java.lang.JInteger( StreamUtil.ReadInt( var_in ) ) );
					}
					loadFinalCrew_.AddElement( _crew_force );
				}
				
				readStep = 7;
				
				// Pads the list with empty forces up to GetForceMax(). For example, 2 stored
				// forces with a maximum of 4 gives two empty entries; a stored count at or above
				// the maximum adds none.
				for( int i = loadFinalCrew_.Size(); i < GetForceMax(); i++ ) {
					loadFinalCrew_.AddElement( new Vector() );
				}
				
				//ポジ整備
				crewState_ = StreamUtil.ReadInt(var_in);
				
				// 　戦術グループ
				readStep =  8;
				// Reads two separate group lists, each count-prefixed and each holding BattleGroup
				// records.
				battleGroup_ = new Vector[2];
				for( int sort = 0; sort < battleGroup_.Length; sort++ ) {
					battleGroup_[ sort ] = new Vector();
					
					Vector tacticsStock = battleGroup_[ sort ];
					int max = StreamUtil.ReadInt(var_in);
					
					for( int i = 0; i < max; i++ ) {
						BattleGroup tactics = new BattleGroup();
						tactics.Load( var_in );
						tacticsStock.AddElement( tactics );
					}
				}
				
				readStep = 9;
				
				// 　弾
				bullet_ = new  Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					Bullet bullet = new Bullet();
					bullet.Load( var_in );
					bullet_.AddElement( bullet );
				}
				
				readStep = 10;
				
				// 　エフェクト
				effect_ = new Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					effect_.AddElement( Lib.ReadIntArray( var_in ) );
				}
				
				readStep = FLAG_MONSTER_BOOK;
				
				// 　ドロップアイテム
				dropItems_ = new  Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					DeckFighter pickup = new DeckFighter( -1 );
					pickup.Load( null, var_in );
					dropItems_.AddElement( pickup );
				}
				
				readStep = FLAG_SG_STAGE_SELECT;
				
				//　港
				if( StreamUtil.ReadByte( var_in ) == 0 ) {
					wharf_ = game.Wharf.Load( var_in );
				}
				
				readStep = 121;
				// 所有スタミナ
				stamina_ = Lib.ReadExLongArray( var_in );
				
				readStep = 122;
				ships_size = StreamUtil.ReadInt( var_in );
				searchForceIndex_ = new Vector<int[]>();
				readStep = 123;
				for( int i = 0; i < ships_size; i++ ) {
					// Each search force entry is kept as a one-element int array.
					int[] crewdate = new int[ 1 ];
					crewdate[ 0 ] = StreamUtil.ReadInt( var_in );
					searchForceIndex_.AddElement( crewdate );
				}
				readStep = 124;
				searchAreaIndex_ = StreamUtil.ReadInt( var_in );
				
				readStep = 125;
				// 探索の状態を判定
				searchState_ = StreamUtil.ReadInt( var_in );
				readStep = 126;
				// 探索の地図
				if( StreamUtil.ReadByte( var_in ) == 0 ) {
					searchCourse_ = new SearchCourse();
					searchCourse_.Load( var_in );
				}
				
				readStep = FLAG_NIGHTMARE_MODE;
				
				//　保管庫
				ships_size = StreamUtil.ReadInt( var_in );
				reserveCasket_ = new Vector< object[] >();
				for( int i = 0; i < ships_size; i++ ) {
					// The mode tag decides the shape of each entry: 0 gives [mode, int[]], 1 gives
					// [mode, data, crew-or-null], 2 gives [mode, Egg]. Any other mode reads
					// nothing further and adds no entry.
					int mode = StreamUtil.ReadInt( var_in );
					if( mode == 0 ) {
						reserveCasket_.AddElement( new object[]{ new java.lang.JInteger( mode ), Lib.ReadIntArray( var_in ) } );
					}
					if( mode == 1 ) {
						int[] data = Lib.ReadIntArray( var_in );
						game.Crew crew = null;
						//キャラクター
						if( StreamUtil.ReadByte( var_in ) == 0 ) {
							int type = StreamUtil.ReadInt( var_in );
							if( type == 0 ) {
								crew = new Character();
							}
							//モンスター
							if( type == 1 ) {
								crew = new Monster();
							}
							crew.Load( var_in, null );
						}
						reserveCasket_.AddElement( new object[]{new java.lang.JInteger( mode ), data, crew } );
					}
					if( mode == 2 ) {
						Egg egg = new Egg();
						egg.Load( var_in );
						reserveCasket_.Add( new object[]{ new java.lang.JInteger( mode ), egg } );
					}
				}
				
				readStep = FLAG_END;
				
				// countryIndex_ must be read first, because GetCountry() depends on it. The land
				// map object is taken from the country and filled in place rather than created
				// anew.
				countryIndex_ = StreamUtil.ReadInt( var_in );
				
				landMap_ = GetCountry().GetLandMap();
				landMap_.Load( var_in );

				// 解析
				readStep = 15;
				upperEnemyCountNow_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				upperEnemyCountMax_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				
				readStep = 16;
				analyzeTelop_ = new Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					
					int[] iconIndex = Lib.ReadIntArray( var_in );
					int[] loc = Lib.ReadIntArray( var_in );
					
					Vector teropp = new Vector();
					int teroppStockNum = StreamUtil.ReadInt( var_in );
					for( int j = 0; j < teroppStockNum; j++ ) {
						teropp.AddElement( Lib.ReadIntArray( var_in ) );
					}
					
					// Each telop entry is stored as [iconIndex, loc, list of int arrays].
					analyzeTelop_.AddElement( new object[]{ iconIndex, loc, teropp } );
				}
				analyzeTelopCount_ = StreamUtil.ReadInt( var_in );
				
				readStep = 17;
				logAnalyzeResult_ = new Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					// Each result is stored as [int[], JLong, int[]], in the order of the reads.
					logAnalyzeResult_.AddElement(
						new object[]{
							Lib.ReadIntArray( var_in ),
							new java.lang.JLong( StreamUtil.ReadLong( var_in ) ),
							Lib.ReadIntArray( var_in ),
						}
					);
				}
				
				readStep = 18;
				logBattleInfo_ = new Vector();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					string str = StreamUtil.ReadString( var_in );
					// Battle names go through the same record-then-replace step as the player
					// names above.
					if( Assets.Scripts.data.MonkeyForBanhao.USEBANHAO )
					{
						Assets.Scripts.data.MonkeyForBanhao.BattleNameList.Add(new string(str.ToCharArray()));
						str = Assets.Scripts.data.MonkeyGaojiChange.GetChangeToStr(str);
					}
					int[] architecture = Lib.ReadIntArray( var_in );
					long num = StreamUtil.ReadLong( var_in );
					logBattleInfo_.AddElement( new object[] { str, architecture , new java.lang.JLong( num ) } );
				}
				readStep = 19;
				enemyDownAllNum_ = StreamUtil.ReadInt( var_in );
				shipAddSpeed_  = new ExInt( StreamUtil.ReadInt( var_in ) );
				paramAdd_      = Lib.ReadExIntArray( var_in );
				resourcesAdd_  = new ExInt( StreamUtil.ReadInt( var_in ) );
				shipExtensionNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				shipExtensionReserveNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				loginTime_ = new ExLong( StreamUtil.ReadLong( var_in ) );
				loginDays_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				sailingMoveLengthNow_ = StreamUtil.ReadFloat( var_in );
				sailingMoveLengthMax_ = StreamUtil.ReadFloat( var_in );
				sailingWindowState_ = StreamUtil.ReadInt( var_in );
				sailingWindowFrame_ = StreamUtil.ReadInt( var_in );
				sailingWindowWidth_ = StreamUtil.ReadInt( var_in );
				worldPow_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				
				// surveyCourse_ is cleared before the presence check, so a nonzero byte leaves it
				// null. dice_ follows the same pattern below.
				surveyCourse_ = null;
				if( StreamUtil.ReadByte( var_in ) == 0 ) {
					surveyCourse_ = new SurveyCourse();
					surveyCourse_.Load( var_in );
				}
				baseSizeUpReserveNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				
				dice_ = null;
				if( StreamUtil.ReadByte( var_in ) == 0 ) {
					dice_ = new Dice();
					dice_.Load( var_in );
				}
				sugorokuLastTime_ = new ExLong( StreamUtil.ReadLong( var_in ) );
				sugorokuPlayNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				sugorokuSetNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				
				bririlinPoint_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				
				// 牧場
				ships_size = StreamUtil.ReadInt(var_in);
				farmMonsters_ = new Vector<object[]>();
				for( int i = 0; i < ships_size; i++ ) {
					// The first value of flagFarm selects an Egg (0) or a Monster (1). With any
					// other value the entry is still added, and its second slot stays null.
					int[] flagFarm =Lib.ReadIntArray( var_in );
					object[] addFarm = new object[2];
					addFarm[0] = flagFarm;
					
					if( flagFarm[0] == 0 ) {
						Egg egg = new Egg();
						egg.Load( var_in );
						addFarm[1] = egg;
					} else if( flagFarm[0] == 1 ) {
						Monster addMonster = new Monster();
						addMonster.Load( var_in, (Human)null );
						addFarm[1] = addMonster;
					}
					farmMonsters_.Add( addFarm );
				}
				
				smithCountExp_ = new ExInt( StreamUtil.ReadInt( var_in ) );	
				upperEnemyTime_ = new ExLong( StreamUtil.ReadLong(var_in) );
				
				allWorkEnable_ = StreamUtil.ReadByte( var_in );
				allWorkFlag_ =  StreamUtil.ReadInt( var_in );
				
				medalBank_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				ships_size = StreamUtil.ReadInt( var_in );
				eventStack_ = new Vector<object[]>();
				// Entries are stored as [idflag, param]. idflag[0] selects the payload: -1 is a
				// list of crews, -2 and -4 are single ints, -5 is a list of Characters, and any
				// other value has no payload. ProEvent reads entries back with these same codes.
				for( int i = 0; i < ships_size; i++ ) {
					int[] idflag = Lib.ReadIntArray( var_in );
					
					object param = null;
					//クエストクリア
					if( idflag[ 0 ] == -1 ) {
						Vector que = new Vector();
						param = que;
						
						int size = StreamUtil.ReadInt( var_in );
						for( int j = 0; j < size; j++ ) {
							int type = StreamUtil.ReadInt( var_in );
							Crew crew = null;
							if( type == 0 ) {
								crew = new Character();
							}
							if( type == 1 ) {
								crew = new Monster();
							}
							crew.Load( var_in, null );
							que.Add( crew );
						}
					} else
					//大陸解放
					if( idflag[ 0 ] == -2 ) {
						int idd = StreamUtil.ReadInt( var_in );
						param = new java.lang.JInteger( idd );
					} else
					//イベント開始
					if( idflag[ 0 ] == -4 ) {
						int idd = StreamUtil.ReadInt( var_in );
						param = new java.lang.JInteger( idd );
					} else
					//通信バトルの準備
					if( idflag[ 0 ] == -5 ) {
						Vector< Character > junbi = new Vector< Character >();
						param = junbi;
						int juumbi = StreamUtil.ReadInt( var_in );
						for( int juzyunbi = 0; juzyunbi < juumbi; juzyunbi++ ) {
							Character juunbi = new Character();
							juunbi.Load( var_in, (Human)null );
							junbi.Add( juunbi );
						}
					}
					eventStack_.Add( new object[]{ idflag, param } );
				}
				highSpeedTime_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				highSpeedEnable_ = new ExByte( StreamUtil.ReadByte( var_in ) );
				
				medalHistory_ = new Vector<long[]>();
				ships_size = StreamUtil.ReadInt( var_in );
				for( int i = 0; i < ships_size; i++ ) {
					medalHistory_.Add( Lib.ReadLongArray( var_in ) );
				}
				itemMaxAddNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				battleForceLineNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				whistleTime_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				whistleEnable_ = new ExByte( StreamUtil.ReadByte( var_in ) );
				farmMaxSize_ = new ExInt( StreamUtil.ReadInt( var_in ) );
				// netManager_ is always replaced by a fresh instance, which then reads the final
				// section of the stream.
				netManager_ = new NetBattleManager();
				netManager_.Load( var_in );
			}
			catch( Exception ex ) {
				// 解読エラー
				if( Config.DEBUG ) {
					Log.Info( ex );
				}
				// Any failure, including running out of stream data, is rethrown as a new
				// Exception. The message carries readStep and the original exception's text.
				throw new Exception( "Player.load() err=" + readStep + ":" + ex );
			}
		}
		
		
		//強引に後で突っ込み
		public void LoadFinal() {
			// Must run after Load, because it reads loadFinalCrew_ and then sets it to null. Each
			// call therefore needs a fresh Load before it. Vehicles resolve their own references
			// first.
			for( int i = 0; i < ships_.Size(); i++ ) {
				WorldVehicle vehicle = (WorldVehicle)ships_.ElementAt( i );
				vehicle.LoadFinal();
			}
			
			// force_ is rebuilt from the stored ids. Each id indexes apdat_.humans_[0], so the
			// human list must already be in place when this runs.
			force_ = new Vector();
			for( int i = 0; i < loadFinalCrew_.Size(); i++ ) {
				Vector crewIdList = (Vector)(loadFinalCrew_.ElementAt( i ));
				Vector crewList = new Vector();
				for( int j = 0; j < crewIdList.Size(); j++ ) {
					int id = ( (java.lang.JInteger)(crewIdList.ElementAt( j )) ).IntValue();
					crewList.AddElement( apdat_.humans_[ 0 ].ElementAt( id ) );
				}
				force_.AddElement( crewList );
			}
			

			// For every Character whose GetSetSkill(28) returns null, equipment slot 1 is emptied
			// if it holds anything. Non-character crews are skipped.
			for( int i = 0; i < apdat_.humans_[ 0 ].Size(); i++ ) {
				Human human = (Human)apdat_.humans_[ 0 ].ElementAt( i );
				if( !(human.crew_ is Character) ) {
					continue;
				}
				Character character = (Character)human.crew_;
				if( character.GetSetSkill( 28 ) == null ) {
					if( character.GetEquip( 1 ) != null ) {
						character.Equip( 1, null );
					}
				}
			}
			
			for( int i = 0; i < battleGroup_.Length; i++ ) {
				Vector sortedGroupStock = battleGroup_[ i ];
				
				for( int j = 0; j < sortedGroupStock.Size(); j++ ) {
					BattleGroup battleGroup = (BattleGroup)(sortedGroupStock.ElementAt( j ));
					battleGroup.LoadFinal();
				}
			}
			
			if( searchCourse_ != null ) {
				searchCourse_.LoadFinal();
			}

			if( surveyCourse_ != null ) {
				surveyCourse_.LoadFinal();
			}

			// Pushes SubForm 22 onto apdat_ once loading completes.
			apdat_.Push( new SubForm( 22 ) );
			
			loadFinalCrew_ = null;
			// The map info is refreshed last, after ships, forces and courses have all been
			// resolved.
			UpdataMapInfo();
			MapBase currentMap = GetCurrentMap();
			if( currentMap != null ) {
				currentMap.UpdataMapInfo();
			}
		}
		
		public void DrawBririlinPointBox( Graphics g, int x, int y ) {
			// Draws window part 67 at (x, y), then draws the point count with commas at offset
			// (80, 7). The flag argument is 1 when the points are nonnegative and 0 when they are
			// negative.
			apdat_.resWindow_.DrawSeb(g, (float)x, (float)y, 67 );
			
			Lib.DrawCommaNum(
				g, bririlinPoint_.Get(), x + 80, y + 7,
				4, 0, 1,
				bririlinPoint_.Get() >= 0 ? (sbyte)1 : (sbyte)0, 1
			);
		}
		
		public int GetCharPrizeSaleRatio() {
			// Adds 5 for each character with ex-skill 19, capped at 30. For example, 7 characters
			// give 35, which is capped to 30.
			int num = _getSearchExJobSkillNum( 19 ) * 5;
			if( 30 < num ) {
				num = 30;
			}
			return num;
		}
		
		public int GetShipSailorSpeed() {
			// Adds 2 for each character with ex-skill 14, capped at 10.
			int num = _getSearchExJobSkillNum( 14 ) * 2;
			if( 10 < num ) {
				num = 10;
			}
			
			return num;
		}
		
		private int GetSubSailingCost() {
			// Counts characters with ex-skill 15, capped at 2.
			int num = _getSearchExJobSkillNum( 15 );
			if( 2 < num ) {
				num = 2;
			}
			return num;
		}

		private int GetSubQuestcost() {
			int num = 0;

			// Unlike the other helpers, this counts only members of GetSearceForce(false),
			// checking ex-skill 16, capped at 2.
			Vector force = GetSearceForce( false );
			for( int i = 0; i < force.Size(); i++ ) {
				Human human = (Human)(force.ElementAt( i ));
				if( (human.crew_ is Character) && ((Character)human.crew_).CheckExSkill( 16 ) ) {
					num++;
				}
			}

			if( 2 < num ) {
				num = 2;
			}
			return num;
		}
		
		public int GetSubSugorokuCost() {
			int num = _getSearchExJobSkillNum( 38 );
			if( 2 < num ) {
				num = 2;
			}
			return num;
		}
		
		private int _getSearchExJobSkillNum( int type ) {
			int num = 0;
			
			// Counts Character crews in apdat_.humans_[0] for which CheckExSkill(type) is true.
			// Humans whose crew is not a Character never count.
			for( int i = 0; i < apdat_.humans_[ 0 ].Size(); i++ ) {
				Human human = (Human)(apdat_.humans_[ 0 ].ElementAt( i ));
				if( (human.crew_ is Character) &&  ((Character)human.crew_).CheckExSkill( type ) ) {
					num++;
				}
			}
			
			return num;
		}
		
		public int GetSubSailingStamina( int stamina ) {
			// Input of zero or less returns 0 unchanged. Otherwise the result is never below 1.
			// For example, 5 minus a cost of 2 gives 3, and weekly bonus 3 halves that to 1 by
			// integer division. An input of 2 with a cost of 2 gives 0, which is raised to 1.
			if( stamina <= 0 ) {
				return 0;
			}
			stamina -= GetSubSailingCost();
			
			if( CheckWeeklyBonus( 3 ) ) {
				stamina /= 2;
			}
			if( stamina < 1 ) {
				stamina = 1;
			}

			return stamina;
		}

		public int GetSubQuestStamina( int stamina ) {
			// Follows the same steps as GetSubSailingStamina but uses the search-force quest cost
			// and weekly bonus 4.
			if( stamina <= 0 ) {
				return 0;
			}
			stamina -= GetSubQuestcost();
			
			if( CheckWeeklyBonus( 4 ) ) {
				stamina /= 2;
			}
			if( stamina < 1 ) {
				stamina = 1;
			}

			return stamina;
		}

		public void AddEvent( int type ) {
			AddEvent( type, null );
		}
		
		public void AddEvent( int type, Object var_object ) {
			// New entries are appended with idflag {type, 0}. ProEvent always takes the head, so
			// events are handled first in, first out.
			eventStack_.Add( new object[]{ new int[]{ type, 0 }, var_object } );
		}
		
		/// ゲームの中にある処理を組み込みます
		public bool ProEvent( bririlin.unity.form.FormBase form ) {
			// Returns false only when the queue is empty. Otherwise it returns true, even when the
			// head entry stays queued.
			if( eventStack_.Size() <= 0 ) {
				return false;
			}
			
			object[] obj = eventStack_.ElementAt( 0 );
			int[] idflag = (int[])(obj[ 0 ]);
			
			//クエストクリア
			bool removelist = false;
			// A quest clear takes two calls. The first call, with a non-empty list and no open
			// dialog, pushes a dialog and keeps the entry. A later call finds eventDialog_ set,
			// clears it and removes the entry. An empty list is removed at once.
			if( idflag[ 0 ] == -1 ) {
				Vector que = (Vector)(obj[ 1 ]);
				//動作中のダイアログなし作る
				if( 0 < que.Size() && eventDialog_ == null ) {
					eventDialog_ = SubForm.CreateQuestClearPrizon( que );
					form.Push( eventDialog_ );
				} else {
					eventDialog_ = null;
					removelist = true;
				}
			} else
			//大陸解放
			if( idflag[ 0 ] == -2 ) {
				int landindex = ((java.lang.JInteger)(obj[ 1 ])).IntValue();
				removelist = true;
				// An index outside landAreaList_ pushes nothing, but the entry is still removed.
				if( Lib.CheckLength( apdat_.landAreaList_, landindex ) ) {
					form.Push( SubForm.CreateOpenLandMap( apdat_.landAreaList_[ landindex ] ) );
				}
			} else
			//街訪問
			if( idflag[ 0 ] == -3 ) {
				removelist = true;
				form.Push( SubForm.CreatVisitCityPrizon() );
			} else
			//イベント開始
			if( idflag[ 0 ] == -4 ) {
				int eventId = ((java.lang.JInteger)(obj[ 1 ])).IntValue();
				removelist = true;
				apdat_.StartEvent( eventId );
			} else
			//通信バトルの準備
			if( idflag[ 0 ] == -5 ) {
				removelist = true;
				form.Push( SubForm.CreateNetBattleCrew( (Vector<Character>)(obj[ 1 ]) ) );
			} else {
				//普通のイベント
				removelist = true;
				// Any other id is used directly as the SubForm number.
				form.Push( new SubForm( idflag[ 0 ] ) );
			}
			if( removelist ) {
				eventStack_.RemoveElementAt( 0 );
			}
			return true;
		}

		public void SaveTakeData( OutputStream os ) {
			// Fields are written in exactly the order LoadTakeData reads them. The two leading
			// ints are 0, and LoadTakeData passes their sum to AddCoin, so data written here adds
			// 0 coins.
			StreamUtil.WriteInt( os, 0 );
			StreamUtil.WriteInt( os, 0 );
			StreamUtil.WriteInt( os, highSpeedTime_.Get() );
			StreamUtil.WriteInt( os, itemMaxAddNum_.Get() );
			StreamUtil.WriteInt( os, GetBririlinPoint() );
			StreamUtil.WriteInt( os, GetTakeFarmMax() );
			// The byte is 0 when the stage-select flag is set, matching LoadTakeData, which turns
			// the flag on when it reads 0.
			StreamUtil.WriteByte( os, CheckEventFlag( FLAG_SG_STAGE_SELECT ) ? (sbyte)0 : (sbyte)1 );
			StreamUtil.WriteInt( os, GetBattleForceLineNum() );
			StreamUtil.WriteInt( os, farmMonsters_.Size() );
			for( int i = 0; i < farmMonsters_.Size(); i++ ) {
				object[] farm = farmMonsters_.ElementAt( i );
				int[] mode = (int[])farm[ 0 ];
				Lib.WriteIntArray( os, mode );
				if( mode[ 0 ] == 0 ) {
					Egg egg = (Egg)farm[ 1 ];
					egg.Save( os );
				}
				else if( mode[ 0 ] == 1 ) {
					Monster monster = (Monster)farm[ 1 ];
					monster.Save( os );
				}
			}
			
			NetBattleManager man = netManager_;
			
			StreamUtil.WriteInt(  os, man.netBattleRank_ );
			StreamUtil.WriteInt(  os, man.netBattleExp_ );
			StreamUtil.WriteInt(  os, man.netBattleWin_ );
			StreamUtil.WriteInt(  os, man.netBattleLose_ );
			StreamUtil.WriteInt(  os, man.localBattleWin_ );
			StreamUtil.WriteInt(  os, man.localBattleLose_ );
			StreamUtil.WriteLong( os, man.nextWeekMonday_ );
			StreamUtil.WriteLong( os, loginTime_.Get() );
			StreamUtil.WriteInt(  os, loginDays_.Get() );
			StreamUtil.WriteLong( os, appliUnixTime_.Get() );
			StreamUtil.WriteInt( os, apdat_.save_.ints[ 17 ] );
			if( dice_ != null ) {
				StreamUtil.WriteByte( os, 0 );
				dice_.Save( os );
			}
			else {
				StreamUtil.WriteByte( os, 1 );
			}
			system.coin.MyCoin myCoin = system.coin.MyCoin.GetInstance();
			byte[] gameBin = myCoin.WriteGame();
			// The MyCoin game bytes come last. LoadTakeData reads them only when bytes remain.
			StreamUtil.Write( os, gameBin, true );
		}

		/// <summary>
		/// Merges the data into the current player rather than replacing it outright. Points are
		/// added, the flag is only turned on, and the force line count only grows. The farm list,
		/// the battle record and the login values are replaced.
		/// </summary>
		public void LoadTakeData( java.io.InputStream var_in ) {
			int encrypt_itemmax = StreamUtil.ReadInt( var_in );
			int encrypt_itemmax2 = StreamUtil.ReadInt( var_in );
			
			highSpeedTime_ = new ExInt( StreamUtil.ReadInt( var_in ) );
			itemMaxAddNum_ = new ExInt( StreamUtil.ReadInt( var_in ) );
			AddBririlinPoint( StreamUtil.ReadInt( var_in ) );
			SetTakeFarmMax( StreamUtil.ReadInt( var_in ) );
			//ステージセレクトのフラグを立てる
			if( StreamUtil.ReadByte( var_in ) == 0 ) {
				EventFlagOn( FLAG_SG_STAGE_SELECT );
			}
			int num = StreamUtil.ReadInt( var_in );
			// Calls AddSearceForceNum until the current line count reaches num, so it never lowers
			// the count. For example, a current count of 3 with num 5 makes two calls.
			while( GetBattleForceLineNum() < num ) {
				AddSearceForceNum();
			}
			
			int farm_size = StreamUtil.ReadInt( var_in );
			farmMonsters_ = new Vector< object[] >();
			for( int i = 0; i < farm_size; i++ ) {
				int[] mode = Lib.ReadIntArray( var_in );
				object[] farm = new object[ 2 ];
				farm[ 0 ] = mode;
				if( mode[ 0 ] == 0 ) {
					Egg egg = new Egg();
					egg.Load( var_in );
					farm[ 1 ] = egg;
				}
				else if( mode[ 0 ] == 1 ) {
					Monster monster = new Monster();
					monster.LoadTakeData( var_in );
					farm[ 1 ] = monster;
				}
				farmMonsters_.Add( farm );
			}
			
			NetBattleManager man = netManager_;

			man.netBattleRank_ = StreamUtil.ReadInt( var_in );
			man.netBattleExp_ = StreamUtil.ReadInt( var_in );
			man.netBattleWin_ = StreamUtil.ReadInt( var_in );
			man.netBattleLose_ = StreamUtil.ReadInt( var_in );
			man.localBattleWin_ = StreamUtil.ReadInt( var_in );
			man.localBattleLose_ = StreamUtil.ReadInt( var_in );
			man.nextWeekMonday_ = StreamUtil.ReadLong( var_in );

			loginTime_ = new ExLong( StreamUtil.ReadLong( var_in ) );
			loginDays_ = new ExInt( StreamUtil.ReadInt( var_in ) );
			appliUnixTime_ = new ExLong( StreamUtil.ReadLong( var_in ) );
			apdat_.save_.ints[ 17 ] = StreamUtil.ReadInt( var_in ); 
			// dice_ is left as it was when the presence byte is nonzero.
			if( StreamUtil.ReadByte( var_in ) == 0 ) {
				dice_ = new Dice();
				dice_.Load( var_in );
			}
			system.coin.MyCoin myCoin = system.coin.MyCoin.GetInstance();
			// The MyCoin block is optional; a stream that ends here skips it.
			if( 0 < var_in.Available() ) {
				byte[] gameBin = StreamUtil.Read( var_in, true );
				myCoin.LoadGame( gameBin );
			}
			// Runs whether or not a MyCoin block was read, adding the sum of the two leading ints
			// with arguments 6 and an empty array.
			myCoin.AddCoin( encrypt_itemmax + encrypt_itemmax2, 6, new int[]{} );
		}
	}
}
