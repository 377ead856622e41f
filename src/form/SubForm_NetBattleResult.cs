/*
 * Draws and runs several screens of the sub-form: the net pirate battle view and its cheer-command
 * panel, the net battle result, the medal bank, the rank-up notice, the auto-save indicator and
 * the picture-book start. Each screen follows the same pattern: Init sets up fields, Pro runs once
 * per frame and returns true while the screen stays (or the result of Pop() once it closes), and
 * Draw renders from the same fields. The screens share select_ (a two-way cursor toggled by up or
 * down), frame_ (a frame counter), object_ (a bonus array that is applied on confirm and drawn
 * each frame), and mode_ and value1_, which the static factories set before the form is pushed.
 * DrawNetBattle uses the cheer panel as its bottom strip, so the cheer drawing and touch keys
 * follow battle state held in netBattle_.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.native;

namespace form
{
	/// <summary>
	/// サブフォーム
	/// </summary>
	public partial class SubForm : MyFormBase, java.lang.JRunnable
	{
		// ネット海賊戦描画
		private void DrawNetBattle( Graphics g )
		{
			// Battle content is drawn only while darkFadeStep_ is positive; DarkFadeDraw at the
			// end runs in every case, so the fade overlay is always on top.
			if ( 0 < darkFadeStep_ )
			{
				ext.util.Lib.SetCenterOrigin( g );
				// 迎撃船は Y を下げる
				if ( IsNetBattle() )
				{
					// After centring, the origin is raised 10 pixels for net battle, on top of the
					// later m_click_SeeMoveAd offset.
					g.SetOrigin( g.GetOriginX(), g.GetOriginY() - 10 );
				}
				// PushOrigin adds m_click_SeeMoveAd only in net battle, and PopOrigin right after
				// the image restores the origin, so later drawing is not shifted by it.
				g.PushOrigin( 0, ( IsNetBattle() ) ? m_click_SeeMoveAd : 0, false );
				// The battle image's y adds half the height beyond 240: with a game height of 320
				// that is (320 - 240) / 2 = 40 added to TYPE_OPEN_LAND_MAP.
				g.DrawImage( offScreen_.Image, 0, ( TYPE_OPEN_LAND_MAP + ( view_.GetGameHeight() - 240 ) / 2 ) ); // バトル画面
				g.PopOrigin();
				
				/// 応援中か迎撃中ならネット海賊戦
				if ( MyFormBase.apdat_.player_.IsCheerBattle() || IsNetBattle() )
				{
					g.SetOrigin( 0, 0 );
					// Row y follows the same centring: height 320 gives 40 + 20 = 60, or 48 in net
					// battle.
					int yy = ( view_.GetGameHeight() - 240 ) / 2 + 20;
					if ( IsNetBattle() )
					{
						yy -= 12;
					}
					
					/// 自軍の海賊
					java.util.Vector vec = netBattle_.GetLineFighter( ( java.util.Vector )netBattle_.force_[ 0 ], 0 );
					// The own side's line is walked from last element to first while cnt counts
					// up, so boxes grow leftward in 30-pixel steps: cnt 0 sits at
					// TYPE_BATTLE_OPTION - 29, cnt 1 at TYPE_BATTLE_OPTION - 59, and the last
					// element ends up nearest the middle.
					int cnt = 0;
					for ( int i = vec.Size() - 1; 0 <= i; --i )
					{
						game.SearchFighter sf = ( game.SearchFighter )vec.ElementAt( i );
						int xx = ( TYPE_BATTLE_OPTION - ( cnt + 1 ) * 30 + 1 ) + ( view_.GetGameWidth() - 240 ) / 2;
						DrawFighterBox( g, sf, xx, yy + 1 );
						++cnt;
					}
					
					/// 相手の海賊
					vec = netBattle_.GetLineFighter( ( java.util.Vector )netBattle_.force_[ 1 ], 0 );
					// The opponent row mirrors the own row to the right: cnt 0 at
					// TYPE_BATTLE_OPTION, cnt 1 at TYPE_BATTLE_OPTION + 30, again with the last
					// element of the line nearest the middle.
					cnt = 0;
					for ( int i = vec.Size() - 1; 0 <= i; --i )
					{
						game.SearchFighter sf = ( game.SearchFighter )vec.ElementAt( i );
						int xx = TYPE_BATTLE_OPTION + cnt * 30 + ( view_.GetGameWidth() - 240 ) / 2;
						DrawFighterBox( g, sf, xx, yy + 1 );
						++cnt;
					}
					
					ext.util.Lib.SetCenterOrigin( g );
				}
				else
				{
					// When neither cheering nor net battle is active, a header box with both side
					// names and troop counts is drawn instead of fighter rows.
					apdat_.DrawSubBox( g, 1, 13, 238, TYPE_BUILD_INFO );
					g.SetColor( 255, 255, 255 );
					/// 迎撃船と海賊団名前と兵数
					if ( IsNetBattle() )
					{
						string pName = system.friend.ui.FriendData.GetInstance().friSave_.strs[ 0 ].Get();
						if ( MyFormBase.Jp() )
						{
							g.DrawString( MyFormBase.LT( "", pName ), 54, 19, 2 );
							g.DrawString( MyFormBase.LT( "<0>海賊団", netBattleData_.name_ ), 186, 19, 2 );
						}
						else
						{
							int x = 4;
							int y = 19;
							int w = TYPE_FINAL_EVO_EXE;
							int h = 12;
							TextLayout.Draw( g, MyFormBase.LT( "", pName ), x, y, w, h, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 0, TYPE_PRIZE_TERM_LIST );
							x += TYPE_BATTLE_OPTION;
							TextLayout.Draw( g, MyFormBase.LT( "<0>海賊団", netBattleData_.name_ ), x, y, w, h, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 0, TYPE_PRIZE_TERM_LIST );
						}
							
						g.DrawString( MyFormBase.LT( "<0>人", "" + netBattle_.GetTotalForceNum( 0 ) ), 53, 34, 2 );
						g.DrawString( MyFormBase.LT( "<0>人", "" + netBattle_.GetTotalForceNum( 1 ) ), 186, 34, 2 );
						if ( 0 < netBattle_.battleTime_ )
						{
							// Remaining time is split into battleTime_ / TYPE_MEDAL_HISTORY before
							// the colon and the remainder after it, padded to two digits with '0',
							// so a remainder of 5 shows as 05.
							MyFormBase.apdat_.DrawNumImage( g, TYPE_GET_EVENT, netBattle_.battleTime_ / TYPE_MEDAL_HISTORY, TYPE_CHEER_CMD_LVUP, TYPE_INFORMATION, 0, 4 ); /// 残り時間
							MyFormBase.apdat_.resCom_.DrawSeb( g, 118, 36, TYPE_GET_EVENT, 10 ); /// :
							MyFormBase.apdat_.DrawNumImage( g, TYPE_GET_EVENT, bririlin.unity.util.StringUtil.FormatString( "" + ( netBattle_.battleTime_ % TYPE_MEDAL_HISTORY ), 2, '0' ), TYPE_OPEN_MAIL, TYPE_INFORMATION, 0, 4 ); /// 残り時間
						}
						else
						{
							/// 時間切れ
					   		g.SetColor( 255, 0, 0 );
							g.DrawStringBold( Language.TranslateText( "時間切れ!!", true ), 120, 34, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 2 );
						}
					} else {
						// Japanese text is drawn centred at x 54 and 186; other languages go
						// through TextLayout in boxes of width TYPE_FINAL_EVO_EXE that start at x
						// 4 and at 4 + TYPE_BATTLE_OPTION.
						if (MyFormBase.Jp()) {
							g.DrawString( apdat_.player_.saveName_, 54, 19, 2 );
							g.DrawString( netBattle_.shipData_.name_, 186, 19, 2 );
						} else {
							int x = 4;
							int y = 19;
							int w = TYPE_FINAL_EVO_EXE;
							int h = 12;
							TextLayout.Draw( g, apdat_.player_.saveName_, x, y, w, h, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 0, TYPE_PRIZE_TERM_LIST );
							x += TYPE_BATTLE_OPTION;
							TextLayout.Draw( g, netBattle_.shipData_.name_, x, y, w, h, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 0, TYPE_PRIZE_TERM_LIST );
						}
					
						// Force index 0 is shown on the left at x 53 and index 1 on the right at x
						// 186, matching the name columns above.
						g.DrawString( MyFormBase.LT( "<0>人", "" + netBattle_.GetTotalForceNum( 0 ) ), 53, 34, 2 );
						g.DrawString( MyFormBase.LT( "<0>人", "" + netBattle_.GetTotalForceNum( 1 ) ), 186, 34, 2 );
					}
				}
				
				// The command telop is drawn for every layout, before the bottom panel.
				DrawBattleCommandTelop( g, netBattle_ );
				/// ネット海賊戦
				if ( !GameDefines.ISForShenHe && IsNetBattle() )
				{
					// The clip is cleared so the bottom panel is drawn over the full area; when
					// GameDefines.ISForShenHe is set, this branch is skipped and even a net battle
					// falls through to the cheer check.
					g.ClearClip();
					MyFormBase.apdat_.DrawSubBox( g, 1, 168, 238, TYPE_LOGIN_BONUS );
					/// ネットでの迎撃はネット海賊戦用の枠
					if ( 0 < netBattle_.battleTime_ )
					{
						/// とりあえずランクと戦闘回数
						g.SetColor( 255, 255, 255 );
						// The left column shows the player's rank and total battles from
						// netManager_, and the right column the opponent's from netBattleData_.
						g.DrawString( Language.TranslateText( "Net海賊ﾗﾝｸ ", true ) + MyFormBase.apdat_.player_.netManager_.netBattleRank_, 54, 172, 2 );
						g.DrawString( MyFormBase.LT( "通算<0>戦", MyFormBase.apdat_.player_.netManager_.GetTotalBattleNum() ), 54, 189, 2 );
						g.DrawString( Language.TranslateText( "Net海賊ﾗﾝｸ ", true ) + netBattleData_.rank_, 187, 172, 2 );
						g.DrawString( MyFormBase.LT( "通算<0>戦", netBattleData_.GetTotalBattleNum() ), 187, 189, 2 );
						// yy of -7 lifts the timer row to y 184.
						int yy = -7;
						MyFormBase.apdat_.DrawNumImage( g, TYPE_GET_EVENT, netBattle_.battleTime_ / TYPE_MEDAL_HISTORY, TYPE_CHEER_CMD_LVUP, 191 + yy, 0, 4 ); /// 残り時間
						MyFormBase.apdat_.resCom_.DrawSeb( g, 118, ( 191 + yy ), TYPE_GET_EVENT, 10 ); /// :
						MyFormBase.apdat_.DrawNumImage( g, TYPE_GET_EVENT, bririlin.unity.util.StringUtil.FormatString( "" + ( netBattle_.battleTime_ % TYPE_MEDAL_HISTORY ), 2, '0' ), TYPE_OPEN_MAIL, 191 + yy, 0, 4 ); /// 残り時間
					}
					else
					{
						/// 時間切れ
				   		g.SetColor( 255, 0, 0 );
						g.DrawStringBold( Language.TranslateText( "時間切れ!!", true ), 120, 181, bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ), 2 );
					}
					
					// The cheer panel sits at y 205 in net battle and at y 198 when only cheering.
					DrawCheerButton( g, 4, 205, netBattle_ );
				}
				else if ( MyFormBase.apdat_.player_.IsCheerBattle() )
				{
					DrawCheerButton( g, 4, 198, netBattle_ );
				}
			}
			
			DarkFadeDraw( g );
		}
		
		// 拡張版のボタン
		// text:::文字列
		// color:::色
		// x:::x座標
		// y:::y座標
		// anchor:::アンカー
		// enable:::有効ならtrue/無効ならfalse
		// keyID:::タッチパネルで使うキーID
		private void DrawExButton( Graphics g, string text, int color, int x, int y, int anchor, bool enable, int keyID )
		{
			/// 描画始点の補正
			int[] src = apdat_.resWindow_.seb[ TYPE_NET_BATTLE_DATA ].GetSprite( 0, 0 ); /// ボタンの枠
			// Sprite info entries 4 and 5 are used as the frame's width and height, both for the
			// anchor shift and for the touch area.
			int w = src[ 4 ];
			// Anchor bit 2 centres horizontally and bit 4 right-aligns; for example a width of 60
			// with bit 2 moves x 120 to 90. Bits 32 and TYPE_USE_DRUG_ITEM shift y the same way
			// using the height.
			if ( 0 != ( anchor & 2 ) )
			{
				x -= src[ 4 ] / 2;
			}
			else if ( 0 != ( anchor & 4 ) )
			{
				x -= src[ 4 ];
			}
			if ( 0 != ( anchor & 32 ) )
			{
				y -= src[ 5 ] / 2;
			}
			else if ( 0 != ( anchor & TYPE_USE_DRUG_ITEM ) )
			{
				y -= src[ 5 ];
			}
			
			/// 描画
			apdat_.resWindow_.DrawSeb( g, x, y, TYPE_NET_BATTLE_DATA ); /// ボタンの枠
			g.SetColor( color );
			// The text is centred on the frame's middle, 8 pixels below its top.
			g.DrawString2( text, x + w / 2, y + 8, 2 );
			// A keyID of -1 draws the button without registering a touch area.
			if ( -1 != keyID )
			{
				surface.GameView.AddTouch( g, 4, x, y, src[ 4 ], src[ 5 ], keyID );
			}
		}
		
		// 応援コマンド
		private void DrawCheerButton( Graphics g, int x, int y, game.FieldBase battle )
		{
			// The shorter overloads fill in dummy = false, selectIndex = -1 and fontDraw = true
			// where not given.
			DrawCheerButton( g, x, y, battle, false, -1, true );
		}
		private void DrawCheerButton( Graphics g, int x, int y, game.FieldBase battle, bool fontDraw )
		{
			DrawCheerButton( g, x, y, battle, false, -1, fontDraw );
		}
		
		private void DrawCheerButton( Graphics g, int x, int y, game.FieldBase battle, bool dummy, int selectIndex )
		{
			DrawCheerButton( g, x, y, battle, dummy, selectIndex, true );
		}
		
		/// <summary>
		/// Draws a 40x30 point box at x,y holding the cheer points and gauge, then one 30x30 button
		/// per cheer command starting at x + TYPE_LOSE and spaced 32 pixels apart, which leaves a
		/// 2-pixel gap between buttons.
		/// </summary>
		private void DrawCheerButton( Graphics g, int x, int y, game.FieldBase battle, bool dummy, int selectIndex, bool fontDraw )
		{
			/// 外枠
			g.SetColor( TYPE_UPDATE_INFO, 168, 250 );
			g.DrawRect( x, y, 39, 29 );
			// fNo becomes the leading field of the LF font spec and is 9 when AppData.isTH() is
			// true, 8 otherwise.
			int fNo = ( ( main.AppData.isTH() ) ? 9 : 8 ); /// 声援 「応援,声援」
			
			/// グラデーション
			g.SetColor( 52, TYPE_NEW_GAME_THREAD, 255 );
			g.FillRect( x + 1, y + 1, 38, 28 );
			
			if ( fontDraw )
			{
				g.SetColor( 255, 255, 255 );
				g.DrawString( LF( fNo + ",," ), "声援", x + 20, y + 3, 2 );
			}
			MyFormBase.apdat_.resWindow_.DrawSeb( g, x + 9, y + 17, TYPE_MEDAL_HISTORY ); /// 応援枠
			MyFormBase.apdat_.DrawNumImage( g, TYPE_LOGIN_BONUS, ( int )battle.commandPoint_, x + 26, y + 17 ); /// 応援ポイント
			int pixel = 0;
			int w3 = 0;
			if ( !dummy )
			{
				g.SetColor( 8, 12, TYPE_SET_SKILL );
				g.FillRect( x + 8, y + 3 + 22, 26, 2 );
				// The gauge value from Lib.GetRatio against 1250 is scaled to a 26-pixel bar by 26
				// * pixel / TYPE_MEDAL_HISTORY; once commandPoint_ reaches 9 it is forced to
				// TYPE_MEDAL_HISTORY, so the bar fills all 26 pixels.
				pixel = ext.util.Lib.GetRatio( battle.commandGauge_, 1250 ); /// 次のポイントランクまでの％
				if ( 9 <= battle.commandPoint_ )
				{
					pixel = TYPE_MEDAL_HISTORY;
				}
				w3 = 26 * pixel / TYPE_MEDAL_HISTORY;
				// A width of zero skips the fill, leaving only the dark track drawn above.
				if ( 0 < w3 )
				{
					g.SetColor( 255, 136, TYPE_BUILD_INFO );
					g.FillRect( x + 8, y + 3 + 22, w3, 2 );
				}
				// The pace shown is always one more than GetGaugeAddLv().
				int gaugeLv = 1 + battle.GetGaugeAddLv(); /// ゲージの上昇値
				MyFormBase.apdat_.resCom_.DrawSeb( g, x + 9, y + 30 - 3 + 1, TYPE_MEDAL_SHOP, 12 ); /// 応援ポイントの上がるペース
				MyFormBase.apdat_.DrawNumImage( g, TYPE_MEDAL_SHOP, gaugeLv, x + 26 + 5, y + 30 - 3 + 1, 0, 4 ); /// 応援ポイントの上がるペース
			}
			for ( int i = 0; i < apdat_.player_.GetCheerCommand().Size(); ++i )
			{
				data.Cheer cheer = apdat_.player_.GetCheerCommand().ElementAt( i );
				int w2 = battle.GetCommandPoint( cheer );
				int xx2 = x + TYPE_LOSE + ( 32 * i );
				int yy2 = y;
				g.SetColor( TYPE_BATTLE_OPTION, LIST_WINDOW_W, 255 );
				g.DrawRect( xx2, yy2, 29, 29 );
				
				// In dummy mode the button at selectIndex blinks: loopCounter_ / 4 % 2 is 0 for
				// counts 0–3, which uses the darker fill, and 1 for counts 4–7, which uses the
				// normal fill.
				bool flag = false;
				if ( dummy && i == selectIndex )
				{
					flag = true;
				}
				
				g.SetColor( ( !flag || 0 != loopCounter_ / 4 % 2 ) ? bririlin.unity.ui.Graphics.GetColorOfRGB( TYPE_OPEN_QUEST, 215, 255 ) : bririlin.unity.ui.Graphics.GetColorOfRGB( 24, 185, 225 ) );
				g.FillRect( xx2 + 1, yy2 + 1, 28, 28 );
				
				if ( fontDraw )
				{
					if (MyFormBase.Jp()) {
						g.SetColor(main.AppData.COLOR_FONT_BLACK);
						g.DrawString(cheer.name_, (xx2 + 0 + 15), (yy2 + 3), 2);
						g.SetColor(cheer.nameColor_ != 0 ? bririlin.unity.ui.Graphics.GetColorOfRGB( 52, TYPE_PICTURE_BOOK, 236 ) : bririlin.unity.ui.Graphics.GetColorOfRGB( 236, TYPE_PICTURE_BOOK, 52 ));
						g.DrawString(cheer.effectName_, (xx2 + 0 + 15), (yy2 + 16), 2);
					} else {
						int xx = xx2 + 0 + 14 + 1;
						int yy = yy2 + 5;
						g.SetColor(main.AppData.COLOR_FONT_BLACK );
						g.DrawString( LF( fNo + ",,+2" ), cheer.name_, xx, yy, 2 );
						g.SetColor( cheer.nameColor_ != 0 ? bririlin.unity.ui.Graphics.GetColorOfRGB( 52, TYPE_PICTURE_BOOK, 236 ) : bririlin.unity.ui.Graphics.GetColorOfRGB( 236, TYPE_PICTURE_BOOK, 52 ) );
						g.DrawString( LF( fNo + ",,+2" ), cheer.effectName_, (xx2 + 0 + 15), (yy2 + 16), 2 );
					}
				}
				// r picks the number sprite for the cost and is switched when the command cannot
				// be used.
				int r = TYPE_MEDAL_SHOP;
				
				/// 使えない
				if ( !dummy )
				{
					// A command is darkened when its cost w2 exceeds commandPoint_ or while its
					// effect is still running; dummy mode never darkens.
					if ( battle.commandPoint_ < w2 || 0 < battle.battleCommandEffect_[ i ] )
					{
						ext.util.Lib.FillAlpha( g, true, ext.util.Lib.GetColorOfRGB( 0, 0, 0 ), xx2, yy2, 30, 30, TYPE_MOVIE_STAMINA );
						r = TYPE_BUILD_WHARF_BLOCK;
					}
				}
				
				// While a command's effect is active, its cost is replaced by a remaining-effect
				// bar scaled from Lib.GetRatio against 1000.
				if ( 0 < battle.battleCommandEffect_[ i ] )
				{
					/// 残りターン
					g.SetColor( 8, 12, TYPE_SET_SKILL );
					g.FillRect( xx2 + 2, yy2 + 26 + 1, 26, 2 );
					pixel = ext.util.Lib.GetRatio( battle.battleCommandEffect_[ i ], 1000 );
					w3 = 26 * pixel / TYPE_MEDAL_HISTORY;
					if ( 0 < w3 )
					{
						g.SetColor( 255, 136, TYPE_BUILD_INFO );
						g.FillRect( xx2 + 2, yy2 + 26 + 1, w3, 2 );
					}
				}
				else
				{
					///使用ゲージ
					if ( 5 == cheer.type_ && 9 <= battle.cheerUpNum_ )
					{
						MyFormBase.apdat_.resCom_.DrawSeb( g, xx2 + 26 - 16 + 5, yy2 + 24, TYPE_GOOD_BYE );
					}
					else
					{
						MyFormBase.apdat_.DrawNumImage( g, r, w2, xx2 + 26, yy2 + 24 ); // 右よせだとなぜか1桁ミスってるので左よせで補正
					}
					// A touch key from CHEER_COMMAND_KEY is registered only when the cost is
					// affordable, the battle is in battle state and fontDraw is true.
					if ( battle.commandPoint_ >= w2 && battle.IsBattleState() )
					{
						if ( fontDraw )
						{
							surface.GameView.AddTouch( g, 4, xx2, yy2, 30, 30, CHEER_COMMAND_KEY[ i ][ 0 ] );
						}
					}
				}
			}
			
			/// 選択中のもの
			if ( cheerCommandReserve_ != -1 )
			{
				// The reserved command gets a double white frame that grows by one pixel on each
				// side on alternating 4-count periods: when blink is 1 the inner frame starts at
				// xx2 - 1 and is 32 pixels wide.
				int xx2 = x + TYPE_LOSE + ( cheerCommandReserve_ * 32 );
				int yy2 = y;
				int blink = loopCounter_ / 4 % 2;
				int _x = xx2 - blink;
				int _y = yy2 - blink;
				int _w = 30 + blink * 2;
				int _h = 30 + blink * 2;
				g.SetColor( 255, 255, 255 );
				g.DrawRect( _x - 1, _y - 1, _w + 2 - 1, _h + 2 - 1 );
				g.DrawRect( _x - 0, _y - 0, _w - 1, _h - 1 );
			}
		}
		
		/// <summary>
		/// Draws the text and touch areas that DrawCheerButton leaves out when fontDraw is false,
		/// using the same button positions, so the two calls line up.
		/// </summary>
		private void DrawCheerButtonFont( Graphics g, int x, int y, game.FieldBase battle )
		{
			/// とりあえず「声援」って文字だけ
			g.SetColor( 255, 255, 255 );
			g.DrawString( LT( "声援" ), x + 20, y + 3, 2 );
			
			for ( int i = 0; i < apdat_.player_.GetCheerCommand().Size(); ++i )
			{
				data.Cheer cheer = apdat_.player_.GetCheerCommand().ElementAt( i );
				int w2 = battle.GetCommandPoint( cheer );
				int xx2 = x + TYPE_LOSE + ( 32 * i );
				int yy2 = y;
				
				if (MyFormBase.Jp()) {
					g.SetColor(main.AppData.COLOR_FONT_BLACK);
					g.DrawString(cheer.name_, (xx2 + 0 + 15), (yy2 + 3), 2);
					g.SetColor(cheer.nameColor_ != 0 ? bririlin.unity.ui.Graphics.GetColorOfRGB( 52, TYPE_PICTURE_BOOK, 236 ) : bririlin.unity.ui.Graphics.GetColorOfRGB( 236, TYPE_PICTURE_BOOK, 52 ));
					g.DrawString(cheer.effectName_, (xx2 + 0 + 15), (yy2 + 16), 2);
				} else {
					int xx = xx2 + 0 + 14 + 1;
					int yy = yy2 + 5;
					// l picks the font field the same way as fNo in DrawCheerButton.
					int l = !main.AppData.isTH() ? 8 : 9;
					g.SetColor(main.AppData.COLOR_FONT_BLACK );
					g.DrawString( LF( l + ",,+2" ), cheer.name_, xx, yy, 2 );
					g.SetColor( cheer.nameColor_ != 0 ? bririlin.unity.ui.Graphics.GetColorOfRGB( 52, TYPE_PICTURE_BOOK, 236 ) : bririlin.unity.ui.Graphics.GetColorOfRGB( 236, TYPE_PICTURE_BOOK, 52 ) );
					g.DrawString( LF( l + ",,+2" ), cheer.effectName_, (xx2 + 0 + 15), (yy2 + 16), 2 );
				}
				
				/// 使えない
				if ( 0 < battle.battleCommandEffect_[ i ] )
				{
				}
				else
				{
					// Touch areas are added only for commands with no running effect, an
					// affordable cost and battle state, matching DrawCheerButton's rule.
					if ( battle.commandPoint_ >= w2 && battle.IsBattleState() )
					{
						surface.GameView.AddTouch( g, 4, xx2, yy2, 30, 30, CHEER_COMMAND_KEY[ i ][ 0 ] );
					}
				}
			}
		}
		
		// ネット海賊戦の戦績を初期化(アイテム袋版のみ)
		public static SubForm CreateFriendBattleResult( bool win, object[] bonus )
		{
			// With value1_ 0 the result screen offers only a close entry; mode_ is 0 for a win and
			// 1 for a loss.
			SubForm form = new SubForm( TYPE_NET_BATTLE_RESULT );
			form.mode_ = ( win ) ? 0 : 1;
			form.value1_ = ( XInt )0;
			form.object_ = bonus;
			return form;
		}
		
		// ネット海賊戦の戦績を初期化
		public static SubForm CreateNetBattleResult( bool win, object[] bonus )
		{
			// With value1_ 1 the result screen offers two choices, open map or return to base,
			// handled by select_ in ProNetBattleResult.
			SubForm form = new SubForm( TYPE_NET_BATTLE_RESULT );
			form.mode_ = ( win ) ? 0 : 1;
			form.object_ = bonus;
			form.value1_ = ( XInt )1;
			return form;
		}
		
		// ネット海賊戦の戦績
		private void InitNetBattleResult()
		{
			// Background music is given -1, and the sound is chosen by mode_: 23 on a loss,
			// TYPE_LOGIN_BONUS on a win.
			apdat_.PlayBgm( -1 );
			apdat_.PlaySe( ( mode_ != 0 ) ? ( 23 ) : ( TYPE_LOGIN_BONUS ) );
		}
		private bool ProNetBattleResult()
		{
			++frame_;
			// With value1_ 0 the cursor is not moved, since there is only one selectable entry.
			if ( 0 == ( int )value1_ )
			{
			}
			else
			{
				/// カーソル変更
				if ( canvas_.CheckKeyRepeat( game.Def.KY_UP ) || canvas_.CheckKeyRepeat( game.Def.KY_DOWN ) )
				{
					// With two entries, up and down both toggle between 0 and 1.
					select_ = ( select_ + 1 ) % 2;
				}
			}
			
			if ( canvas_.CheckKeyPulse( game.Def.KY_ACTION ) )
			{
				// The bonus is applied and auto-saved on confirm, just before the form is popped.
				if ( object_ != null )
				{
					apdat_.player_.netManager_.AddBonus( ( object[] )object_ );
					apdat_.AutoSave();
				}
				
				// Choice 0 resets the ship storey to 0 and refreshes the map; otherwise the ship
				// goes to the first city in cityList_ and SubForm 28 is pushed.
				if ( select_ == 0 )
				{
					apdat_.player_.SetShipStorey( 0 );
					apdat_.frmGame_.MapChanged();
				}
				else
				{
					data.City city = ( data.City )( apdat_.cityList_[ 0 ] );
					apdat_.player_.currentShip_.GoCity( city );
					Push( new SubForm( 28 ) );
				}
				
				return Pop();
			}
			return true;
		}
		private void DrawNetBattleResult( Graphics g )
		{
			ext.util.Lib.SetCenterOrigin( g );
			DrawWinLoseBox( g, TYPE_GET_EVENT, TYPE_PRIZON_CREW_LIST, ( mode_ == 0 ) );
			string[] command = null;
			if ( 0 == ( int )value1_ )
			{
				command = new string[]
				{
					bririlin.unity.util.Language.TranslateText( "閉じる", true ),
					MyFormBase.LT( "通算 <0>勝 <1>敗", apdat_.player_.netManager_.GetTotalWin() + "\t" + apdat_.player_.netManager_.GetTotalLose() ), /// 大域戦の戦績
				};
			}
			else
			{
				command = new string[]
				{
					bririlin.unity.util.Language.TranslateText( "地図を開く", true ),
					bririlin.unity.util.Language.TranslateText( "本拠地に戻る", true ),
					MyFormBase.LT( "通算 <0>勝 <1>敗", apdat_.player_.netManager_.GetTotalWin() + "\t" + apdat_.player_.netManager_.GetTotalLose() ), /// 大域戦の戦績
				};
			}
			// The box grows 24 pixels for each entry beyond two, so three entries add 24 to
			// TYPE_CITY_SIZE_UP.
			apdat_.DrawSubBox( g, 13, 135, 213, TYPE_CITY_SIZE_UP + ( ( command.Length - 2 ) * 24 ) );
			for ( int i = 0; i < command.Length; i++ )
			{
				// Only the first entry (value1_ 0) or the first two (value1_ 1) get a selectable
				// highlight; the last row, the win/loss total, is plain white text.
				if ( ( 0 == ( int )value1_ && 0 == i ) || ( 1 == ( int )value1_ && ( 0 == i || 1 == i ) ) )
				{
					FillCommandArea( g, i == select_, 26, 185 + ( i * 24 ) - 6 - 36, 187, 16, MyFormBase.Drug( 131072 | i ) );
					g.SetColor( ( i != select_ ) ? bririlin.unity.ui.Graphics.GetColorOfRGB( 255, 255, 255 ) : main.AppData.COLOR_FONT_BLACK );
				}
				else
				{
					g.SetColor( 255, 255, 255 );
				}
				g.DrawString( command[ i ], 120, 187 + ( i * 24 ) - 6 - 36, 2 );
			}
			
			if ( object_ != null )
			{
				// The bonus list moves down 24 pixels per extra entry so it stays below the
				// command rows; frame_ is passed through to DrawBonus.
				apdat_.player_.netManager_.DrawBonus( g, ( object[] )object_, TYPE_BATTLE_OPTION, 193 + ( ( command.Length - 2 ) * 24 ), frame_ );
			}
		}
		
		/// 大域戦メダル貯金庫
		private void InitMedalBank()
		{
		}
		private bool ProMedalBank()
		{
			// All forms are drawn from inside the process step.
			formMan_.DrawAllForms();
			/// カーソル変更
			if ( canvas_.CheckKeyRepeat( game.Def.KY_UP ) || canvas_.CheckKeyRepeat( game.Def.KY_DOWN ) )
			{
				select_ = ( select_ + 1 ) % 2;
			}
			
			if ( canvas_.CheckKeyPulse( game.Def.KY_ACTION ) )
			{
				if ( select_ == 0 )
				{
					// nokori is the room left under research point 1's maximum, and the withdrawal
					// is the smaller of that and the bank: max 100, current 90 and bank 25 give a
					// withdrawal of 10, leaving 15 in the bank.
					int nokori = apdat_.player_.GetResearchPointMax( 1 ) - apdat_.player_.GetResearchPoint( 1 );
					if ( 0 < nokori )
					{
						int a = 0;
						if ( apdat_.player_.medalBank_.Get() <= nokori )
						{
							a = apdat_.player_.medalBank_.Get();
						}
						else
						{
							a = nokori;
						}
						// The bank is reduced by the same amount that is added to research points,
						// so the total is unchanged.
						apdat_.player_.medalBank_.Add( -a );
						apdat_.player_.AddResearchPoint( 0, 1, a );
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData( 0 + "", a + "", apdat_.GetMedal() + "", "SFProMedalBank", "1" );
					}
				}
				// Both menu entries close the screen; only entry 0 moves medals.
				return Pop();
			}
			// Soft label 3 also closes the screen; otherwise it stays open.
			return ( !apdat_.IsPushSoftLabel( 3 ) || Pop() );
		}
		
		private void DrawMedalBank( Graphics g )
		{
			// Uses the same minimum as ProMedalBank, so the amount shown is the amount that will
			// be withdrawn; with no room left, a cannot-withdraw text is shown instead.
			int nokori = apdat_.player_.GetResearchPointMax( 1 ) - apdat_.player_.GetResearchPoint( 1 );
			string s = string.Empty;
			if ( nokori <= 0 )
			{
				s = bririlin.unity.util.Language.TranslateText( "引落せません", true );
			}
			else
			{
				int a = 0;
				if ( apdat_.player_.medalBank_.Get() <= nokori )
				{
					a = apdat_.player_.medalBank_.Get();
				}
				else
				{
					a = nokori;
				}
				s = MyFormBase.LT( "", a );
			}
			string[] command = 
			{
				s,
				bririlin.unity.util.Language.TranslateText( "戻る", true ),
			};
			
			// info holds the box's x, y, width and height, which place two 214-wide captions: one
			// 26 pixels above the box and one just below it.
			int[] info = DrawSubCommandBox( g, MyFormBase.LT( "残り <0>枚", "" + apdat_.player_.medalBank_ ), command, select_, 131072 );
			int x = info[ 0 ];
			int w = info[ 2 ];
			for ( int i = 0; i < 2; ++i )
			{
				int y = info[ 1 ];
				string s2 = string.Empty;
				if ( i == 0 )
				{
					y -= 26;
					s2 = bririlin.unity.util.Language.TranslateText( "あふれたメダルの保管庫", true );
				}
				if ( i == 1 )
				{
					y += info[ 3 ];
					s2 = bririlin.unity.util.Language.TranslateText( "消費してから受け取って下さい", true );
				}
				DrawMiniBox( g, x + ( w - 214 ) / 2, y + 4, 214 );
				g.SetColor( main.AppData.COLOR_FONT_BLACK );
				g.DrawString( s2, x + w / 2, y + 4 + 4, 2 );
			}
		}
		
		// 新ネット海賊戦会議の結果
		private void InitNetRankUp()
		{
			ary1_ = new java.util.Vector();
			// The rank text shows netBattleRank_ + 1 because the rank is only increased when the
			// notice is confirmed in ProNetRankUp.
			textAry_ = new string[]
			{
				MyFormBase.LT( "Net海賊ﾗﾝｸ <0>に昇格!", apdat_.player_.netManager_.netBattleRank_ + 1 ),
				bririlin.unity.util.Language.TranslateText( "ご褒美にﾒﾀﾞﾙ10枚ｹﾞｯﾄ!", true ),
			};
			jingle_ = TYPE_VISIT_CITY_EVENT;
			
			/// 会議室で部下が会議している図
			java.util.Vector forceList = apdat_.player_.GetSearceForce( false ); /// 乗員全員を検索
			// Two crew members are picked independently at random from the full crew, so both
			// sides can show the same person.
			leftHuman_ = ( game.Human )forceList.ElementAt( ext.util.Lib.Random( forceList.Size() ) );
			rightHuman_ = ( game.Human )forceList.ElementAt( ext.util.Lib.Random( forceList.Size() ) );
			
			SetEvent( 0 );
		}
		private bool ProNetRankUp()
		{
			++frame_;
			// Input is ignored until frame_ passes 16.
			if ( 16 < frame_ )
			{
				if ( canvas_.CheckKeyPulse( game.Def.KY_ACTION ) || apdat_.IsPushSoftLabel( 3 ) )
				{
					/// ﾗﾝｸUP
					apdat_.player_.netManager_.netBattleExp_ = 0;
					// On confirm, experience resets to 0, the rank goes up by one and 10 medals
					// are added, matching the notice text; this form is then popped and replaced
					// by the net battle data screen.
					apdat_.player_.netManager_.netBattleRank_++;
					/// ご褒美に大域戦メダル
					apdat_.player_.AddResearchPoint( 0, 1, 10 );
					apdat_.AutoSave();
					
					Assets.MonkeyScript.MonkeyGameLog.SendPlayerCoinData( 0 + "", 10  + "", apdat_.GetMedal() + "", "SFProNetRankUp", "1" );
					/// Net海賊戦結果にｶｺｲｰ
					Pop();
					return Push( CreateNetBattleData( 1 ) );
				}
			}
			return true;
		}
		private void DrawNetRankUp( Graphics g )
		{
			DrawWindow( g, LIST_WINDOW_W, 181, 0, MyFormBase.WINDOW_OFFSET_Y, bririlin.unity.util.Language.TranslateText( "Netﾊﾞﾄﾙのお知らせ", true ) );
			g.SetClip( 2, 24, 225, 80 );
			resEvent_.DrawSeb( g, 2, 24, 0 );
			g.ClearClip();
			DrawMiniBox( g, TYPE_WHARF_QUEST, TYPE_PRIZE_TERM_LIST, TYPE_GET_TAP_JOY );
			g.SetColor( main.AppData.COLOR_FONT_BLACK );
			g.DrawString( bririlin.unity.util.Language.TranslateText( "週一回の報告", true ), 114, 37, 2 );
			
			// Frame indexes wrap by taking loopCounter_ modulo each sprite's frame count.
			leftHuman_.crew_.Draw( g, TYPE_LOGIN_BONUS, TYPE_SUGOROKU_STAGE_SELECT, 0, 26, ( loopCounter_ % apdat_.resBody_.seb[ 26 ].GetMaxFrame() ) ); // はおりもの
			rightHuman_.crew_.Draw( g, 189, TYPE_SUGOROKU_STAGE_SELECT, 0, 27, ( loopCounter_ % apdat_.resBody_.seb[ 27 ].GetMaxFrame() ) ); // はおりもの
			apdat_.DrawSubBox( g, 8, TYPE_NET_BATTLE_RANK, 213, TYPE_LOW_COST_DIALOG );
			g.SetColor( 255, 255, 255 );
			// The text clip grows 4 pixels per frame up to TYPE_LOW_COST_DIALOG, revealing the
			// lines from top to bottom.
			int yy = frame_ * 4;
			if ( TYPE_LOW_COST_DIALOG < yy )
			{
				yy = TYPE_LOW_COST_DIALOG;
			}
			g.SetClip( 8, 108, 213, yy );
			for ( int i = 0; i < textAry_.Length; ++i )
			{
				g.DrawString( textAry_[ i ], 114, TYPE_GET_TAP_JOY + i * 18, 2 );
			}
			apdat_.resCom_.DrawSeb( g, 207, 165, 20 );
			g.ClearClip();
			
			surface.GameView.AddTouch( 4 );
		}
		
		private void InitAutoSave()
		{
			backAlpha_ = false;
		}
		private bool ProAutoSave()
		{
			// The first call only advances processStep_; the save runs on the next call, so one
			// frame passes before it.
			if ( 0 == processStep_ )
			{
				processStep_ = 1;
			}
			else
			{
				// A failed save pushes an error dialog, and the save form pops in either case.
				try
				{
					apdat_.SaveGame();
				}
				catch ( System.Exception )
				{
					Push( MakeDialog( bririlin.unity.util.Language.TranslateText( "セーブに失敗しました", true ) ) );
				}
				return Pop();
			}
			return true;
		}
		
		private void DrawAutoSave( Graphics g )
		{
			int[] sebInfo = apdat_.resCom_.seb[ TYPE_NET_BATTLE_RESULT ].GetSprite( 0, 0 );
			// The save sprite is right-aligned with a 2-pixel margin inside the centred 240-wide
			// area, 4 pixels above the bottom.
			int xx = ( view_.GetGameWidth() - 240 ) / 2 + ( 240 - sebInfo[ 4 ] - 2 );
			int yy = view_.GetGameHeight() - sebInfo[ 5 ] - 4;
			apdat_.resCom_.DrawSeb( g, xx, yy, TYPE_NET_BATTLE_RESULT );
			
			int w = sebInfo[ 4 ];
			// The progress line's width is the sprite width scaled by Lib.GetRatio of saveLine_
			// against 28, and is drawn just under the sprite.
			int w3 = ext.util.Lib.GetRatio( apdat_.saveLine_, 28 );
			w = w * w3 / TYPE_MEDAL_HISTORY;
			if ( 0 < w )
			{
				g.SetColor( 25, 255, 25 );
				g.FillRect( xx, yy + sebInfo[ 5 ] + 1, w, 2 );
			}
		}
		
		private void InitPictureBook()
		{
			// Picture-book setup is done entirely by SetPictureBook.
			SetPictureBook();
		}
	}
}
