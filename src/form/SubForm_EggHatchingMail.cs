/*
 * Draws egg stat panels, runs the egg hatching, evolution and monster receipt event, draws the egg
 * list window, and drives the mail inbox. The egg panels show each colour stat of an egg. They can
 * also show totals from selected items, blinking item effects, or animated deltas. The event is a
 * step machine: the Create factories set object_ and mode_, InitEggHatchingEvent sets text_,
 * ProEggHatchingEvent advances processStep_, frame_ and value1_ each tick, and
 * DrawEggHatchingEvent reads that same state to draw. ProDoMail switches between a list step and a
 * confirm step and sends the chosen mail request through NetSender.
 */
namespace form {
	
	using java.lang;

	public partial class SubForm : MyFormBase, java.lang.JRunnable {

		/// <summary>
		/// Draws the empty frame and six cells, then the rank stars and one labelled value per
		/// colour. With data, the cells blink every 20 loop ticks between the stored value and the
		/// direction of the item's effect. Without data, nonzero addParam deltas slide into place.
		/// </summary>
		private void DrawEggColorbox(bririlin.unity.ui.Graphics g, game.Egg egg, int x, int y, int[] addParam, int frame, data.BaseDataExt data, int addNum) {
			DrawEggItemBox(g, null, x, y);
			g.SetColor(255, 255, 255);
			g.DrawString( bririlin.unity.util.Language.TranslateText("ランク", true), x + TYPE_OPEN_LAND_MAP + 2, y + 4, 2);
			int specificalFlag = 0;
			// Star-up items only raise the star flag during the odd 20-tick phase, so the stars
			// blink with the value cells. The flag is addNum, raised to at least 1; for example,
			// addNum 0 gives 1.
			if( data is data.ItemData && loopCounter_ / 20 % 2 != 0) {
				data.ItemData di = (data.ItemData) data;
				if( di.IsStarUp()) {
					specificalFlag = addNum;
					if( specificalFlag < 1) {
						specificalFlag = 1;
					}
				}
			}
			egg.DrawRankStar(g, x + TYPE_FREE_EDIT_FORCE, y + 2, specificalFlag);
			// Two colours share each column: i=0 and i=1 are the top and bottom of column 0, i=2
			// and i=3 fill column 1, and so on.
			for (int i = 0; i < egg.color_.Length; i++) {
				int ix = x + 7 + i / 2 * TYPE_SET_SKILL;
				int iy = y + 19 + (i % 2) * 17;
				object[] o = game.Egg.COLOR_STR[i];
				string s = (string) o[0];
				int color = ((java.lang.JInteger) o[1]).IntValue();
				g.SetColor(255, 255, 255);
				g.DrawStringBold(s, ix, iy, color);
				int ofsX = 31;
				int val = egg.color_[i];
				if (data != null) {
					if( loopCounter_ / 20 % 2 == 0) {
						apdat_.DrawNumImage(g, ofsX, val, ix + TYPE_LOGIN_BONUS - 2, iy + 1, -1, 2);
					} else {
						int[] xflag = null;
						if( data is data.ItemData) {
							// ItemData keeps its colours as XInt and is turned into a plain int
							// array here; EquipData already holds ints.
							xflag = bririlin.unity.secure.XInt.ToArray( ((data.ItemData) data).eggColor_);
						} else if( data is data.EquipData) {
							xflag = ((data.EquipData) data).eggColor_;
						}
						// A zero effect draws no mark, so that cell stays blank in the odd phase.
						if( xflag == null || xflag[i] == 0) {
							continue;
						}
						// A positive effect picks frame 0 of image 67 and a negative one picks
						// frame 1.
						apdat_.resCom_.DrawSeb(g, ix + TYPE_INFORMATION, iy, 67, xflag[i] > 0 ? 0 : 1);

					}
				} else {
					int addVal = 0;
					if( addParam != null && addParam[i] != 0) {
						addVal = addParam[i];
					}
					if( addVal != 0) {
						int tempx = x + 4 + i / 2 * TYPE_JOB_CHANGE;
						int tempy = y + 18 + (i % 2) * 16;
						// The clip keeps the number from being drawn outside its cell while it
						// slides in from below.
						g.SetClip(tempx, tempy, 63, 16);
						// Each colour starts 3 frames after the previous one. For example, at
						// frame 7, colour 2 has f2=1 and its offset eases from 20 toward 0 over 5
						// frames. Colours with f2<=0 draw nothing yet.
						int f2 = frame - i * 3;
						if( 0 < f2) {
							int ofsY = 0;
							if( f2 < 5) {
								ofsY = bririlin.unity.graph.Graph.Easing( 20, 0, 5, f2, SubForm.TYPE_JOB_MASTER);
							}
							ofsX = addVal >= 0 ? 30 : 28;
							// The sign image sits left of the number, shifted left by half its
							// digit count times 8 px so it stays next to wider numbers.
							apdat_.resCom_.DrawSeb(g, ix + TYPE_LOGIN_BONUS - 8 - ext.util.Lib.GetNumWidth(addVal) * 8 / 2 - 1,
							 iy + 1 + ofsY + 1, ofsX, addVal >= 0 ? 14 : 15);
							apdat_.DrawNumImage(g, ofsX, addVal, ix + TYPE_LOGIN_BONUS, iy + 1 + ofsY, 0, 2);
						}
						g.ClearClip();
					} else {
						apdat_.DrawNumImage(g, ofsX, val, ix + TYPE_LOGIN_BONUS, iy + 1, -1, 2);
				    }
				}
			}
		}
		

		/// <summary>
		/// Draws only the frame and cells, because no egg is given.
		/// </summary>
		private void DrawEggItemBox(bririlin.unity.ui.Graphics g, object obj, int x, int y) {
			DrawEggItemBox( g, obj, x, y, (game.Egg) null, (java.util.Vector) null, null);
		}
		/// <summary>
		/// Draws the frame plus the egg header and values, without adding item totals.
		/// </summary>
		private void DrawEggItemBox(bririlin.unity.ui.Graphics g, object obj, int x, int y, game.Egg infoEgg) {
			DrawEggItemBox( g, null, x, y, infoEgg, null, null);
		}
		/// <summary>
		/// Draws the rounded frame and six cells. With infoEgg, it also adds the colour and
		/// hatching time of all items, shows how many more items are needed, and shows either
		/// hatching time or the talent label, followed by the colour values.
		/// </summary>
		private void DrawEggItemBox(bririlin.unity.ui.Graphics g, object obj, int x, int y, game.Egg infoEgg, java.util.Vector items, int[] add) {
			int infoBoxW_ = 0;
			int w = PARAM_BOX_W + infoBoxW_;
			int h = 52;
			g.SetColor(140, 202, 255);
			// The outer lines stop 2 px short of each corner, and the four single pixels drawn
			// after the inner rectangle round off the corners.
			g.FillRect(x + 2, y, w - 4, 1);
			g.FillRect(x + 2, y + h - 1, w - 4, 1);
			g.FillRect(x, y + 2, 1, h - 4);
			g.FillRect(x + w - 1, y + 2, 1, h - 4);
			g.SetColor(TYPE_QUEST_BATTLE, 171, 255);
			g.DrawRect(x + 1, y + 1, w - 2 - 1, h - 2 - 1);
			g.SetColor(140, 202, 255);
			g.FillRect(x + 1, y + 1, 1, 1);
			g.FillRect(x + w - 2, y + 1, 1, 1);
			g.FillRect(x + 1, y + h - 2, 1, 1);
			g.FillRect(x + w - 2, y + h - 2, 1, 1);
			g.SetColor(12, TYPE_INSTALL_BONUS, 230);
			g.FillRect(x + 2, y + 2, w - 4, 16);
			g.SetColor(150, 233, 255);
			g.FillRect(x + 2, y + 18, w - 4, 32);
			g.SetColor(225, 243, 248);
			// The background cells form 3 columns by 2 rows of 62x15 boxes.
			for (int i = 0; i < 6; i++) {
				int ix = x + 4 + i % 3 * TYPE_JOB_CHANGE;
				int iy = y + 18 + i / 3 * 16;
				g.DrawRect(ix, iy, 62, 15);
			}
			// Without an egg, only the frame and cells are drawn.
			if( infoEgg == null) {
				return;
			}
			int[] color = new int[game.Egg.COLOR_STR.Length];
			int addTime = 0;
			// Only ItemData and EquipData entries count. Their hatching time is added before the
			// length check, so an item whose colour array is the wrong length still adds time but
			// no colour.
			if( items != null) {
				for (int j = 0; j < items.Size(); j++) {
					object obj2 = items.ElementAt(j);
					int[] xobj = null;
					if( obj2 is data.ItemData) {
						xobj = bririlin.unity.secure.XInt.ToArray( ((data.ItemData) obj2).eggColor_);
						addTime += (int) ((data.ItemData) obj2).eggHatchingTime_;
					} else if( obj2 is data.EquipData) {
						xobj = ((data.EquipData) obj2).eggColor_;
						addTime += ((data.EquipData) obj2).eggHatchingTime_;
					}
					if( xobj == null || xobj.Length != color.Length) {
						continue;
					}
					for (int k = 0; k < color.Length; k++) {
						color[k] += xobj[k];
					}
				}
			}
			g.SetColor(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA);
			g.FillRect(x + 2, y + 2, w - 4, 16);
			g.SetColor(255, 255, 255);
			g.FillRect(x + 2 + 1, y + 2 + 1, TYPE_NET_BATTLE_START + infoBoxW_ / 2, 14);
			g.FillRect(x + 2 + 1 + TYPE_NET_BATTLE + infoBoxW_ / 2, y + 2 + 1, TYPE_MEDAL_HISTORY + infoBoxW_ / 2, 14);
			if (infoEgg != null) {
				g.SetColor(8, 77, 231);
				string s = bririlin.unity.util.Language.TranslateText("あと <0>個必要", true);
				// With items, the need is GetHatchingNeedNum(items) minus the item count, clamped
				// at 0. For example, a need of 5 with 3 items gives 2, and 6 items give 0.
				int needNum = infoEgg.GetHatchingNeedNum();
				if( items != null) {
					needNum = infoEgg.GetHatchingNeedNum(items) - items.Size();
				}
				if( needNum < 0) {
					needNum = 0;
				}
				s = bririlin.unity.util.StringUtil.Replace(s, string.Concat(string.Empty, needNum));
				g.DrawString(s, x + 2 + 9 + infoBoxW_ / 2, y + 2 + 2);
			}
			// The add array holds one delta per colour followed by two extras. If the
			// second-to-last extra is 0, the talent label is shown; otherwise the signed
			// hatching-time delta from the last entry is shown.
			if( add != null && add[add.Length - 2] == 0) {
				g.SetColor(255, 255, 255);
				g.DrawStringBold( bririlin.unity.util.Language.TranslateText("才能", true), x + 2 + TYPE_NET_RANK_UP + 2 + infoBoxW_ / 2, y + 2 + 2, bririlin.unity.ui.Graphics.GetColorOfRGB(8, 77, 231));
				apdat_.resWindow_.DrawSeb(g, (float) (x + 168 - 11 + infoBoxW_ / 2), (float) (y + 3), 7, 1);
				apdat_.resCom_.DrawSeb(g, (float) (x + 168 + 12 - 11 + 2 + infoBoxW_ / 2), (float) (y + 5 + 2), 31, 14);
			} else {
				g.SetColor(255, 255, 255);
				g.DrawStringBold( bririlin.unity.util.Language.TranslateText("孵化時間", true), x + TYPE_SUGOROKU_STAGE_SELECT + infoBoxW_ / 2, y + 2 + 2, bririlin.unity.ui.Graphics.GetColorOfRGB(TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA, TYPE_MOVIE_STAMINA));
				if( add != null) {
					int addHatchingTime = add[add.Length - 1];
					DrawTime( g, x + TYPE_SUGOROKU_STAGE_SELECT + TYPE_WHARF_SHOP_BAR + 11, y + 6, addHatchingTime, true);
				} else {
					// Without add, the time shown is the egg's base time plus item time, floored
					// at 0 and drawn without a sign.
					int tm = infoEgg.GetHatchingTime() + addTime;
					if( tm < 0) {
						tm = 0;
					}
					DrawTime( g, x + TYPE_SUGOROKU_STAGE_SELECT + TYPE_WHARF_SHOP_BAR + 11, y + 6, tm, false);
				}
			}
			// With infoBoxW_ at 0, section is TYPE_SET_SKILL, which matches the column spacing
			// DrawEggColorbox uses.
			int section = TYPE_SET_SKILL + infoBoxW_ / 3 + (infoBoxW_ == 0 ? 0 : 3);
			int maxVal = infoEgg.GetMaxColor( items);
			for (int i = 0; i < color.Length; i++) {
				int ix = x + 7 + i / 2 * section;
				int iy = y + 19 + (i % 2) * 17;
				object[] o = game.Egg.COLOR_STR[i];
				string s = (string) o[0];
				int color2 = ((java.lang.JInteger) o[1]).IntValue();
				g.SetColor(255, 255, 255);
				g.DrawStringBold(s, ix, iy + 1, color2);
				// With add, only nonzero deltas are drawn. Without add, the total is clamped to
				// 0..maxVal; for example, 80+30 with a max of 100 shows 100, and 5-10 shows 0.
				if( add != null && add[i] != 0) {
					ext.util.Lib.DrawCommaNum( g, add[i], ix + 4 + section / 2, iy + 2, 2, 0, 1, 0);
				} else if( add == null) {
					int val = infoEgg.color_[i] + color[i];
					if( val < 0) {
						val = 0;
					}
					if( maxVal < val) {
						val = maxVal;
					}
					ext.util.Lib.DrawCommaNum( g, val, ix + 4 + section / 2, iy + 2, 2, 1, 1, 1);
				}
			}
		}
		

		/// <summary>
		/// Treats time as seconds and splits its absolute value into hours, minutes and seconds.
		/// For example, 3725 gives 1, 2 and 5, drawn with zero padding as 1:02:05. With sign set, a
		/// plus or minus mark goes 10 px to the left, and the digit style follows the sign.
		/// </summary>
		private void DrawTime(bririlin.unity.ui.Graphics g, int x, int y, long time, bool sign) {
			long time2 = JMath.Abs( time) / 3600;
			long time3 = (JMath.Abs( time) - time2 * 3600) / 60;
			long time4 = (JMath.Abs( time) - time2 * 3600) % 60;
			int ofsX = TYPE_GET_EVENT;
			if (sign) {
				ofsX = TYPE_MEDAL_SHOP;
				if( time < 0) {
					ofsX = TYPE_BUILD_WHARF_BLOCK;
				}
				apdat_.resCom_.DrawSeb(g, x - 10, y, ofsX, time >= 0 ? 11 : 10);
			}
			apdat_.DrawNumImage(g, ofsX, time2, x, y, 0, 4);
			apdat_.resCom_.DrawSeb(g, x, y, TYPE_GET_EVENT, 10);
			apdat_.DrawNumImage(g, ofsX, bririlin.unity.util.StringUtil.FormatString( string.Concat(string.Empty, time3), 2, '0'), x + 15, y, 0, 4);
			apdat_.resCom_.DrawSeb(g, x + 15, y, TYPE_GET_EVENT, 10);
			apdat_.DrawNumImage(g, ofsX, bririlin.unity.util.StringUtil.FormatString( string.Concat(string.Empty, time4), 2, '0'), x + 30, y, 0, 4);
		}

		
		/// <summary>
		/// Receiving mode 2 shows the monster and skips straight to the name choice.
		/// </summary>
		private static SubForm CreateGetMonster(game.Monster m) {
			SubForm sf = new SubForm(TYPE_EGG_HATCHIN_EVENT);
			sf.object_ = m;
			sf.mode_ = 2;
			return sf;
		}
		
		/// <summary>
		/// Evolution mode 1 evolves the monster at step 3.
		/// </summary>
		private static SubForm CreateEvolution(game.Monster m) {
			SubForm sf = new SubForm(TYPE_EGG_HATCHIN_EVENT);
			sf.object_ = m;
			sf.mode_ = 1;
			return sf;
		}
		
		/// <summary>
		/// Hatching mode 0 expects obj[0] to be an int array and obj[1] an Egg. Step 3 replaces the
		/// egg with the hatched monster.
		/// </summary>
		public static SubForm CreateHatchingEvent(object[] obj) {
			SubForm sf = new SubForm(TYPE_EGG_HATCHIN_EVENT);
			sf.object_ = obj;
			sf.mode_ = 0;
			return sf;
		}
		
		/// <summary>
		/// Any object_ that is not a Monster gets the hatching text, whatever mode_ holds.
		/// </summary>
		private void InitEggHatchingEvent() {
			if (object_ is game.Monster) {
				if (mode_ == 1) {
					text_ = LT("おや?<0>の様子が…", ((game.Monster) object_).GetName());
				} else if (mode_ == 2) {
					text_ = LT("<0>を受け取りました!", ((game.Monster) object_).GetName());
				}
			} else {
				text_ = bririlin.unity.util.Language.TranslateText("たまごが孵化しそうです", true);
			}
			SetEvent(0);
		}
		
		/// <summary>
		/// Steps: 0 reveals text, 1 slides the figures in, 2 waits, 3 applies the change once and
		/// plays the effect, and 4 offers accept or rename. The action key shortens steps 0 to 2.
		/// </summary>
		private bool ProEggHatchingEvent() {
			formMan_.DrawAllForms();
			// value1_ only starts counting after step 3 sets it. Drawing turns it into the
			// monster's rising offset.
			if ((int) value1_ != 0) {
				value1_++;
			}
			bool key = canvas_.CheckKeyPulse(game.Def.KY_ACTION);
			if (processStep_ == 0) {
				frame_++;
				// Text appears two frames per character with four characters of slack. For
				// example, a 10-character text leaves step 0 once frame_/2 exceeds 13.
				if (StringEx.Length(text_) - 1 + 4 < frame_ / 2 || key) {
					frame_ = 0;
					processStep_ = 1;
				}
			} else if (processStep_ == 1) {
				frame_++;
				if (20 < frame_ || key) {
					loopCounter_ = 0;
					frame_ = 0;
					processStep_ = 2;
					if( mode_ == 2) {
						processStep_ = 4;
						jingle_ = 28;
					}
				}
			} else if (processStep_ == 2) {
				frame_++;
				if (TYPE_BUILD_INFO < frame_ || key) {
					apdat_.PlaySe(TYPE_TREASURE_LV_UP_DIALOG);
					frame_ = 0;
					processStep_ = 3;
				}
			} else if (processStep_ == 3) {
				frame_++;
				// The change happens at frame 2 only, so it runs once even though step 3 lasts
				// many frames.
				if (frame_ == 2) {
					if( object_ is game.Monster) {
						if( mode_ == 1) {
							game.Monster eggMt = (game.Monster) object_;
							// If the current name (with \b removed) equals the old model name, the
							// monster is renamed to the new model name after evolution; any other
							// custom name is kept.
							string prv = bririlin.unity.util.StringUtil.Replace( eggMt.GetName(), "\b", string.Empty);
							bool bb = eggMt.GetModel().name_.Equals(prv);
							eggMt.Evolution();
							text_ = bririlin.unity.util.Language.TranslateText("<0>は<1>に急成長!!", true);
							text_ = apdat_.Replace(text_, prv + "\t" + eggMt.GetModel().name_);
							if( bb) {
								eggMt.SetName(eggMt.GetModel().name_);
							}
						}
					} else {
						// The egg in slot 1 is replaced by the new monster and attr[0] is set to
						// 1, so drawing and the holder of this array see the monster from now on.
						game.Monster eggMt = ((game.Egg)((object[])object_)[1]).CreateMonster();
						object[] eggObj = (object[]) object_;
						int[] attr = (int[]) eggObj[0];
						attr[0] = 1;
						eggObj[1] = eggMt;
						text_ = bririlin.unity.util.Language.TranslateText("<0>が生まれました", true);
						text_ = apdat_.Replace(text_, eggMt.GetName());
					}
					value1_++;
				}
				// Step 3 ends 10 frames after effect 21's last frame.
				if( apdat_.GetEffectMaxFrame(21) + 10 - 1 < frame_) {
					jingle_ = 28;
					frame_ = 0;
					processStep_ = 4;
				}
			} else if (processStep_ == 4) {
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP) || canvas_.CheckKeyRepeat(game.Def.KY_DOWN)) {
					// Up and down both toggle select_ between 0 and 1.
					select_ = (select_ + 1 + 2) % 2;
				}
				bool isPushA = false;
				if (key) {
					if( select_ == 0) {
						isPushA = true;
					} else {
						SetSoftLabel(string.Empty, string.Empty, null, null);
						canvas_.UpdateSoftLabel();
						game.Monster eggMt = null;
						if( object_ is game.Monster) {
							eggMt = (game.Monster) object_;
						} else {
							eggMt = (game.Monster) ((object[])object_)[1];
						}
						string title = bririlin.unity.util.Language.TranslateText("仲間の名前", true);
						// The rename panel starts with the current name and allows 12 characters.
						// A null result changes nothing, and a name containing a banned word
						// pushes a message and keeps the old name.
						panel.MainPanel namePanel = new panel.MainPanel(title, eggMt.GetName(), 6 * 2);
						namePanel.Show(canvas_, new panel.MainPanel.OnFinishMethod(delegate(string name) {
							if (name != null) {
								data.StreamingData smgr = data.StreamingData.GetInstance();
								if (smgr.CheckIfHaveBanWord(name)) {
									Push("不可使用禁用词，请重试");
								} else {
									eggMt.SetName(name);
								}
							}
						}));
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					isPushA = true;
				}
				// Setting newFind_ to 1 stops the new mark from being drawn for this monster.
				if (isPushA) {
					if( object_ is object[]) {
						((game.Monster) ((object[])object_)[1]).GetModel().newFind_ = 1;
					}
					if( object_ is game.Monster) {
						game.Monster gm = (game.Monster) object_;
						gm.GetModel().newFind_ = 1;
					}
					Pop();
					// The first time through, event 17 runs and sets flag 11 instead of saving.
					// Later, only receipt mode returns the AutoSave result.
					if( !apdat_.eventList_[17].CheckEvent()) {
						apdat_.eventList_[17].ExeEvent();
						apdat_.player_.EventFlagOn(11);
					} else if( mode_ == 2) {
						return apdat_.AutoSave();
					}
				}
			}
			return true; 
		}
		
		private void DrawEggHatchingEvent(bririlin.unity.ui.Graphics g) {
			ext.util.Lib.SetCenterOrigin(g);
			// Receipt mode moves everything up 18 px to make room for the mini box drawn at the
			// bottom.
			if( mode_ == 2) {
				g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 18);
			}
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			g.SetColor(255, 255, 255);
			string s = text_;
			if (processStep_ == 0 && frame_ / 2 < StringEx.Length(s)) {
				s = StringEx.SubstringJ(s, 0, frame_ / 2);
			}
			// Centring uses the full text width, so the text does not shift while characters are
			// revealed.
			g.DrawString(s, (float) (TYPE_BATTLE_OPTION - g.GetFont(null).StringWidth(text_) / 2), 46f);
			resEvent_.DrawSeb(g, 0f, 82f, 0, 0);
			apdat_.resWindow_.DrawSeb(g, 81f, 84f, TYPE_PRIZON_CREW_LIST);
			if (0 < processStep_) {
				int x1 = TYPE_LOGIN_BONUS;
				int x2 = 210;
				int id1 = 1;
				int id2 = 2;
				int bid1 = 0;
				int bid2 = 0;
				if (processStep_ == 1) {
					bid1 = 0;
					bid2 = 0;
					// In step 1, the two figures slide in over 10 frames from off-screen x
					// positions -20 and 260.
					x1 = bririlin.unity.graph.Graph.Easing( -20, TYPE_LOGIN_BONUS, 10, frame_, TYPE_MEDAL_HISTORY);
					x2 = bririlin.unity.graph.Graph.Easing( 260, 210, 10, frame_, TYPE_MEDAL_HISTORY);
				} else if (4 <= processStep_) {
					id1 = 26;
					id2 = 27;
					bid1 = loopCounter_;
					bid2 = loopCounter_;
					// Step 4 alternates holding frame 0 with playing the second half of each
					// animation. For example, with 20 frames, loop ticks 0-9 show frame 0, ticks
					// 10-19 show frames 10-19, and ticks 30-39 show frames 10-19 again.
					int maxFrame = apdat_.resBody_.seb[id1].GetMaxFrame() / 2;
					int maxFrame2 = apdat_.resBody_.seb[id2].GetMaxFrame() / 2;
					if( bid1 / maxFrame % 2 == 0) {
						bid1 = 0;
					}
					if( bid2 / maxFrame2 % 2 == 0) {
						bid2 = 0;
					}
				}
				g.SetClip(0, 0, 240, 240);
				apdat_.jobList_[0].DrawSample(g, 0, x1, 157, id1, bid1 % apdat_.resBody_.seb[id1].GetMaxFrame());
				apdat_.jobList_[0].DrawSample(g, 0, x2, 157, id2, bid2 % apdat_.resBody_.seb[id2].GetMaxFrame());
				g.ClearClip();
			}
			if (object_ is game.Monster) {
				game.Monster mt = (game.Monster) object_;
				if (mode_ == 2) {
					mt.Draw(g, TYPE_BATTLE_OPTION, 145, 0, 3, 0);
				} else if (mode_ == 1) {
					if (processStep_ == 2) {
						// The evolution shake speeds up over time: frames advance every 4, then 3,
						// then 2 ticks, and finally every tick. The result is always 1 to 4.
						int next = 1;
						if (frame_ < 10) {
							next += frame_ / 4 % 4;
						} else if (frame_ < 20) {
							next += frame_ / 3 % 4;
						} else if (frame_ < 30) {
							next += frame_ / 2 % 4;
						} else {
							next += frame_ % 4;
						}
						mt.Draw(g, TYPE_BATTLE_OPTION, 145, 0, next, 0);
					} else {
						// offy grows by 256 per value1_ tick up to 4096, reached after 16 ticks.
						// It is passed as the parameter of Lib.Bezier between 0 and -100.
						int offy = 256 * (int) value1_;
						if (4096 < offy) {
							offy = 4096;
						}
						mt.Draw(g, TYPE_BATTLE_OPTION, 145, ext.util.Lib.Bezier( 0, -100, 0, offy), 3, 0);
					}
				}
			} else {
				object[] obj = (object[]) object_;
				if (obj[1] is game.Egg) {
					int seb = 1;
					int frame = 0;
					if (processStep_ == 2 || processStep_ == 3) {
						seb = 2;
						frame = frame_ / 10;
						// The crack animation advances one frame per 10 ticks and holds its last
						// frame when it runs out or once step 3 starts.
						if (apdat_.resEgg_.seb[seb].GetMaxFrame() - 1 < frame || processStep_ == 3) {
							frame = apdat_.resEgg_.seb[seb].GetMaxFrame() - 1;
						}
					}
					((game.Egg)obj[1]).Draw(g, 120, 145, seb, frame);
				} else if (obj[1] is game.Monster) {
					int offy = 256 * (int) value1_;
					if (4096 < offy) {
						offy = 4096;
					}
					((game.Monster)obj[1]).Draw(g, TYPE_BATTLE_OPTION, 145, ext.util.Lib.Bezier( 0, -100, 0, offy), 3, 0);
					// The new mark is shown until the player accepts in step 4.
					if (((game.Monster)obj[1]).GetModel().newFind_ == 0) {
						apdat_.resCom_.DrawSeb(g, 85, 88, 13);
					}
				}
			}
			if( processStep_ == 3 && mode_ == 1) {
				ext.util.Lib.DrawScaleSeb( g, apdat_.resEffect_, 120, 145, 21, frame_, 2.0f);
			}
			if (processStep_ == 4) {
				apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
				for (int i = 0; i < 2; i++) {
					FillCommandArea(g, i == select_, TYPE_ADD_SHIP_SIZE, 185 + i * 24 - 6, 155, 16, Drug(131072 | i));
					g.SetColor(select_ != i ? bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 255) : main.AppData.COLOR_FONT_BLACK);
					g.DrawString( i != 0 ? bririlin.unity.util.Language.TranslateText("名前を変えちゃう", true) : bririlin.unity.util.Language.TranslateText("よろしく", true), 119, 187 + i * 24 - 6, 2);
				}
			} else {
				// Outside step 4, a screen touch is registered so tapping can act as the action
				// key.
				surface.GameView.AddTouch(4);
			}
			if (mode_ == 2) {
				DrawMiniBox( g, 13, 235, 214);
				g.SetColor(main.AppData.COLOR_FONT_BLACK);
				g.DrawString( bririlin.unity.util.Language.TranslateText("ﾓﾝｽﾀｰ牧場でお待ちしております", true), 120, 238, 2);
			}
		}
		
		/// <summary>
		/// Shows up to five rows from scrollValue_, each placed at i*TYPE_BUILD_INFO minus camY_.
		/// Touch areas and the scroll bar are added only for the front window.
		/// </summary>
		private void DrawListWindow(bririlin.unity.ui.Graphics g, string title, bool front) {
			DrawWindow(g, LIST_WINDOW_W, 181, 0, WINDOW_OFFSET_Y, title, 0, 0, true, true, true);
			DrawWindowSubFrame(g, 4, 14, 216, 164);
			if (front) {
				AddTouchSlipScroll(g, 2, 16, 219, 160, TYPE_BUILD_INFO, ary1_.Size(), 5);
				DrawSlipScroll(g, 223, 16, 162, ary1_.Size(), 5);
			}
			g.SetClip(-2f, 12f, 227, 168);
			int select = 0;
			for (int i = scrollValue_; i < scrollValue_ + 5 && i < ary1_.Size(); i++) {
				if (type_ == TYPE_EGG_LIST) {
					object[] o = (object[]) ary1_.ElementAt(i);
					game.Egg egg = (game.Egg) o[1];
					DrawEggLongBox(g, egg, 2, 16 + i * TYPE_BUILD_INFO - (int) camY_, (int) value1_);
				}
				if (front) {
					AddTouchSlipClick(g, 2, 16 + i * TYPE_BUILD_INFO - (int) camY_, 219, TYPE_BUILD_INFO, 131072 | i);
				}
				// If the selected row is not among the visible rows, select stays 0, and the
				// highlight is drawn at row 0's position.
				if (this.select_ == i) {
					select = i;
				}
			}
			// The highlight is three nested rectangles; the middle one has a second colour.
			int sy = select * TYPE_BUILD_INFO + 16 - 1 - (int) camY_;
			g.SetColor(236, TYPE_MIGRATION_STATE, TYPE_GOOD_BYE);
			g.DrawRect( 2f, sy, 218f, 42f);
			g.DrawRect( 4f, sy + 2, 214f, 38f);
			g.SetColor(255, 211, TYPE_QUEST_BATTLE_LIST);
			g.DrawRect( 3f, sy + 1, 216f, 40f);
			if (front) {
				apdat_.resCom_.DrawSeb(g, 8, sy + 24, 4);
			}
			g.ClearClip();
		}

		#region TYPE_INSTALL_BONUS
		private void InitInstallBonus() {
		}

		private bool IsPassOneDay() {
			return true;
		}

		/// <summary>
		/// Removes this form and pushes the install form in its place.
		/// </summary>
		private bool ProInstallBonus() {
			Pop();
			return Push(new system.form.InstallForm(0));
		}
		#endregion

		#region MAIL
		/// <summary>
		/// Step 1 is the inbox list and step 2 confirms the selected mail. The check mails.Count
		/// &gt; select_ keeps an empty or shrunken list from being indexed.
		/// </summary>
		private bool ProDoMail() {
			System.Collections.Generic.List<Mail> mails = Singleton<Globals>.Instance.MMailManager.InBoxMailList;
			SlipScrollControl(mails.Count, 4, TYPE_BUILD_WHARF_BLOCK);
			if (processStep_ == 1) {
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) && mails.Count > select_) {
					value2_ = (bririlin.unity.secure.XInt) 0;
					processStep_ = 2;
					return true;
				}
				if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if (processStep_ == 2) {
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP) || canvas_.CheckKeyRepeat(game.Def.KY_DOWN)) {
					// value2_ is 0 for confirm and 1 for cancel, and it toggles on up or down.
					value2_ = (bririlin.unity.secure.XInt) (((int) value2_ + 1) % 2);
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) && mails.Count > select_) {
					Mail mail = mails[select_];
					if ((int) value2_ == 0) {
						// Mail with items requests the attachment and sets MailsDataGet to -1.
						// Mail without items is deleted. Both return to the list at the top.
						if (mail.IsHaveItem) {
							NetSender.Instance.GetMailItem(mail.MailID, true);
							processStep_ = 1;
							MailManager.MailsDataGet = -1;
						} else {
							NetSender.Instance.DeleteMail(mail.MailID);
							processStep_ = 1;
						}
						scrollValue_ = 0;
					} else if ((int) value2_ == 1) {
						processStep_ = 1;
					}
				}
				if (apdat_.IsPushSoftLabel(3)) {
					processStep_ = 1;
				}
			}
			return true;
		}

		private void InitMail() {
			processStep_ = 1;
		}

		/// <summary>
		/// Draws the mail icon, a frame with the mail name, and, for mail with items, an attachment
		/// line and a claim button. Item IDs other than the two named ones show an empty name
		/// before the amount.
		/// </summary>
		private void DrawMailBox(bririlin.unity.ui.Graphics g, Mail c, int x, int y, bool focus, int select, game.CampaignFriend friend, bool front, bool myData) {
			int iconX = x;
			int iconY = y;
			int iconW = TYPE_START_GAME;
			int iconH = TYPE_MEDAL_SHOP;
			g.SetColor(209, 226, 255);
			g.DrawRect(iconX, iconY, iconW - 1, iconH - 1);
			g.SetColor(TYPE_QUEST_CLEAR, TYPE_FREE_EDIT_FORCE, 231);
			g.DrawRect(iconX + 1, iconY + 1, iconW - 2 - 1, iconH - 2 - 1);
			g.ClipRect(iconX + 2, iconY + 2, iconW - 4, iconH - 4, true);
			apdat_.resGame_.DrawSeb(g, (float) (iconX + 30), (float) (iconY + 9), TYPE_PICTURE_BOOK_DETAIL);
			g.PopClip();
			int frameX = x + TYPE_OPEN_LAND_AREA;
			int frameY = y;
			int frameW = 157;
			int frameH = TYPE_MEDAL_SHOP;
			system.form.BillingForm.DrawExFrame(g, frameX, frameY, frameW, frameH);
			g.SetColor(main.AppData.COLOR_FONT_BLACK);
			g.DrawString(LF("10,,+1"), c.Name, (float) (frameX + frameW / 2), (float) (frameY + 10), 2);
			g.SetColor(169, 169, 169);
			string itemText = string.Empty;
			if (c.IsHaveItem) {
				for (int i = 0; i < c.MailItemList.Count; i++) {
					string itemName = string.Empty;
					if (c.MailItemList[i].nLogicID == TYPE_MEDAL_HISTORY) {
						itemName = "奖牌";
					} else if (c.MailItemList[i].nLogicID == TYPE_CAMPAIGN) {
						itemName = "金币";
					}
					itemText = itemText + itemName + ":" + c.MailItemList[i].nItemAmount + "      ";
				}
				g.DrawString(LF("9,-1,+2"), "附件：" + itemText, (float) (frameX + 5), (float) (frameY + frameH - 17));
				int btnX = frameX - TYPE_OPEN_LAND_AREA;
				int btnY = frameY + 26;
				int btnW = TYPE_GET_EVENT;
				int btnH = 17;
				g.SetColor(208, 204, 255);
				g.DrawRect(btnX, btnY, btnW - 1, btnH - 1);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(238, 237, 255));
				g.FillRect(btnX + 1, btnY + 1, btnW - 2, btnH - 2);
				g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(242, TYPE_CHEER_CMD_CHANGE, 170));
				string label = bririlin.unity.util.Language.TranslateText("点击获取", true);
				g.DrawString(LF("9,,+2"), label, (float) (btnX + btnW / 2), (float) (btnY + 3), 2);
			}
			if (front) {
				// The touch id uses the same 131072|index encoding as other list rows.
				AddTouchSlipClick(g, x, y, 217, TYPE_MEDAL_SHOP, 131072 | select);
			}
		}
		#endregion
	}
}
