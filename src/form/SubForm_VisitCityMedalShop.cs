/*
 * Covers several unrelated SubForm screens. AddShipInMap rebuilds every ship deck into a larger
 * chip grid when the crew lands at the wharf, moving floors, buildings, prisoners, stored items
 * and crew homes across. The visit-city event is created by the static factories, which set only
 * mode_. InitVisitCityEvent picks the text and balloon for that mode, ProVisitCityEvent advances
 * processStep_, frame_ and list1_ each tick, and DrawVisitCityEvent renders from the same fields.
 * The medal-shop handlers pop themselves and hand over to another form, and the wharf-block screen
 * lets the player pick a block, add carpenters and start building.
 */
using java.util;
using java.lang;
using ext.util;
using bririlin.unity.util;
using bririlin.unity.secure;

namespace form {

	public partial class SubForm : MyFormBase , JRunnable {

		// 船から陸に上陸した時にマップを木製の床に置き換える
		private void AddShipInMap() {
			game.map.WharfMap wharfMap = apdat_.player_.wharf_.wharfMap_;
			int[] pos = wharfMap.GetCellCenter(wharfMap.portPoint_[0], wharfMap.portPoint_[1]);
			int i;
			// Every human in humans_[0] is reset and placed at the centre of the port cell; homeX_
			// is moved one column right because the rebuilt grid stores old column k at k + 1.
			for (i = 0; i < apdat_.humans_[0].Size(); i++) {
				game.Human human = (game.Human) apdat_.humans_[0].ElementAt(i);
				human.Clear();
				human.DisposeItem();
				human.ClearScript();
				human.ChangeState(0);
				human.homeX_++;
				human.SetMap(wharfMap);
				human.SetPosition(pos, 1);
				// Battle HP and SP are refilled from GetParam(0) and GetParam(1).
				human.crew_.battleHP_ = (XInt) human.crew_.GetParam(0);
				human.crew_.battleSP_ = (XInt) human.crew_.GetParam(1);
			}
			game.map.ShipInMap[] s = apdat_.player_.currentShip_.GetShip().inMap_;
			Vector buildTempVec = new Vector();
			Vector floorTempVec = new Vector();
			Vector captureTempVec = new Vector();
			Vector warehouseTempVec = new Vector();
			int n;
			// First pass snapshots each deck before its grid is replaced. Each entry is {level, x
			// + 1, y, ...}, so the coordinates are already shifted into the new grid.
			for (n = 0; n < s.Length; n++) {
				game.map.ShipInChip[][] chips = s[n].mapchips_;
				int j;
				for (j = 0; j < chips.Length; j++) {
					int k;
					for (k = 0; k < chips[j].Length; k++) {
						game.map.ShipInChip chip = chips[j][k];
						if (chip.modelID_ == 3 || chip.modelID_ == 58) {
							floorTempVec.AddElement(new int[] { n, (k + 1), j,
									chip.modelID_, chip.frame_ });
						}
						if (chip.IsBuildParentChip()) {
							// Parent chips whose building model has type_ 1 are not recorded, so
							// those buildings are not rebuilt.
							if (chip.building_.GetModel().type_ != 1) {
								buildTempVec
										.AddElement(new int[] { n, (k + 1),
												j, chip.building_.modelID_ });
								// Prisoners and warehouse contents are kept with the cell they
								// belong to, so they can be put back after the building is
								// rebuilt.
								if (chip.building_.IsPrizonModel()) {
									captureTempVec
											.AddElement(new object[] {
													new int[] { n, (k + 1), j },
													chip.building_.captureCrew_ });
								}
								if (chip.building_.IsWarehouseModel()) {
									warehouseTempVec
										.AddElement(new object[] {
												new int[] { n, (k + 1), j },
												chip.building_.GetWarehouseItem() });
								}
							}
						}
					}
				}
			}
			// Second pass gives each level a blank grid two columns wider and one row taller. For
			// example, an old 10×6 deck becomes 12 wide and 7 tall, with the new columns at 0 and
			// 11 and the new row at the bottom.
			for (n = 0; n < s.Length; n++) {
				int mapXLength = s[n].mapchips_[0].Length + 2;
				int mapYLength = s[n].mapchips_.Length + 1;
				game.map.ShipInChip[][] chips = JTool.MakeArray<game.map.ShipInChip[][]>(new int[] { mapYLength,
						mapXLength });
				int y;
				for (y = 0; y < chips.Length; y++) {
					for (int x = 0; x < chips[y].Length; x++) {
						chips[y][x] = new game.map.ShipInChip(x, y, n);
					}
				}
				// The grid must be stored on s[n] before Build runs, since Build receives s[n].
				s[n].mapchips_ = chips;
				int idx;
				for (idx = 0; idx < floorTempVec.Size(); idx++) {
					int[] d = (int[]) floorTempVec.ElementAt(idx);
					if (d[0] != n) {
						continue;
					}
					game.map.ShipInChip chip = chips[d[2]][d[1]];
					chip.modelID_ = d[3];
					chip.frame_ = d[4];
				}
				for (idx = 0; idx < buildTempVec.Size(); idx++) {
					int[] d = (int[]) buildTempVec.ElementAt(idx);
					if (d[0] != n) {
						continue;
					}
					chips[d[2]][d[1]].Build((game.map.ShipInMap) s[n], d[3],
							1);
				}
				// With shipExtensionNum_ equal to 1, model 2 is built in the middle of the new
				// bottom row on every level. In the 12×7 example that is chips[6][6].
				if (apdat_.player_.shipExtensionNum_.Get() == 1) {
					chips[(chips.Length - 1)][(chips[0].Length / 2)].Build(
							s[n], 2, 1);
				}
			}
			// Prisoners and warehouse items are restored only after the buildings exist. The level
			// loop only orders the work; each entry matches exactly one level.
			for (int level = 0; level < s.Length; level++) {
				int idx;
				for (idx = 0; idx < captureTempVec.Size(); idx++) {
					object[] c = (object[]) captureTempVec.ElementAt(idx);
					int[] d = (int[]) c[0];
					Vector e = (Vector) c[1];
					if (d[0] != level) {
						continue;
					}
					s[d[0]].mapchips_[d[2]][d[1]].building_.captureCrew_ = e;
				}
				for (idx = 0; idx < warehouseTempVec.Size(); idx++) {
					object[] c = (object[]) warehouseTempVec.ElementAt(idx);
					int[] d = (int[]) c[0];
					Vector<object[]> e = (Vector<object[]>) c[1];
					if (d[0] != level) {
						continue;
					}
					s[d[0]].mapchips_[d[2]][d[1]].building_.SetWarehouseItem(e);
				}
			}

			// Stairways are built once every level has its final grid.
			for (int level = 0; level < s.Length; level++) {
				s[level].BuildStairway(level);
			}
			int humanIndex;
			// Crew home links are restored with the already shifted homeX_. Homes outside the
			// grid, or cells with no building, are skipped.
			for (humanIndex = 0; humanIndex < apdat_.humans_[0].Size(); humanIndex++) {
				game.Human human = (game.Human) apdat_.humans_[0].ElementAt(humanIndex);
				if (!Lib.CheckLength(s, (int) human.homeLevel_)) {
					continue;
				}
				game.map.ShipInMap mip = s[(int) human.homeLevel_];
				if (!Lib.CheckLength(mip.mapchips_, (int) human.homeX_,
						(int) human.homeY_)) {
					continue;

				}
				game.map.ShipInChip chip = mip.mapchips_[(int) human.homeY_][(int) human.homeX_];
				if (chip.building_ == null) {
					continue;
				}
				int buildingType = chip.building_.GetModel().type_;
				// Only buildings of type 4 or 11 store the occupant's id.
				if (buildingType == 4 || buildingType == 11) {
					chip.building_.humanHouseID_ = human.id_;
				}
			}
			// Map info is refreshed last, after all levels are complete.
			apdat_.player_.UpdataMapInfo();
		}

		//------------------------------------------------------
		// 島クリアイベント用
		//------------------------------------------------------
		public static SubForm CreateAddMonsterEvent() {
			// All factories build the same form type and differ only in mode_, which
			// InitVisitCityEvent and ProVisitCityEvent read.
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 10;
			return f;
		}

		//------------------------------------------------------
		// 島クリアイベント用
		//------------------------------------------------------
		public static SubForm CreateCheerBattle() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 9;
			return f;
		}

		//------------------------------------------------------
		// 島クリアイベント用
		//------------------------------------------------------
		public static SubForm CreateCheerUp() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 8;
			return f;
		}

		//------------------------------------------------------
		// フリー編集開放
		//------------------------------------------------------
		public static SubForm CreateFreeEditOpen() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 7;
			return f;
		}

		//------------------------------------------------------
		// スタミナ全快
		//------------------------------------------------------
		public static SubForm CreateHealStamina() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 1;
			return f;
		}

		//------------------------------------------------------
		// クエストメンバー増加
		//------------------------------------------------------
		public static SubForm CreateAddQuestTeam() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 2;
			return f;
		}

		//------------------------------------------------------
		// 新しい街に到着したときのメッセージ
		//------------------------------------------------------
		public static SubForm CreateArriveNewLand(data.Land land) {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 3;
			// The land is kept in object_ because mode 3 takes its name for the arrival text.
			f.object_ = land;
			return f;
		}

		//------------------------------------------------------
		// 高速モードで航行している場合のメッセージ
		//------------------------------------------------------
		public static SubForm CreateHighSpeedMode() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 4;
			return f;
		}

		//------------------------------------------------------
		// 購入済みメダルを受け取る
		//------------------------------------------------------
		public static SubForm CreateBuyedMedalReceive() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 5;
			return f;
		}

		//------------------------------------------------------
		// ネット対戦戦力変動
		//------------------------------------------------------
		private static SubForm CreateChangeNetForce(game.NetBattleData data) {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			// Mode 6 uses the net-battle data for the crew it shows and for the challenger's name.
			f.netBattleData_ = data;
			f.mode_ = 6;
			return f;
		}
		//------------------------------------------------------
		// 解析速度UP時のメッセージ
		//------------------------------------------------------
		public static SubForm CreateAnalysisUp() {
			SubForm f = new SubForm(TYPE_VISIT_CITY_EVENT);
			f.mode_ = 11;
			return f;
		}
		
		//------------------------------------------------------
		// 街に到着したときのメッセージ
		//------------------------------------------------------
		private void InitVisitCityEvent() {
			SetEvent(4);

			// By default the first member of the search force appears as the crew; mode 6 replaces
			// it.
			crew_ = ((game.Human) (apdat_.player_.GetSearceForce(false).ElementAt(0))).crew_;

			// list1_ holds the walking crew as {x, y, phase, animation frame, animation index}. It
			// starts off the right edge at x 240 in phase 0 with animation 24.
			list1_ = new int[] { 240, 125, 0, 0, 24 };
	
			// Mode 0: if the ship has no city, arrival falls back to the wharf's city index. With
			// no wharf the method returns with no text, and ProVisitCityEvent then pops the form.
			if (mode_ == 0) {
				game.WorldVehicle ws = apdat_.player_.currentShip_;
				if(ws.GetCity() == null){
					ws.arriveCityIndex_ = -1;
					ws.arriveAreaIndex_ = -1;
					if(apdat_.player_.wharf_ != null){
						ws.arriveCityIndex_ = apdat_.player_.wharf_.cityIndex_;
					} else {
						return;
					}
				}
				apdat_.player_.currentShip_.GetCity().isArraive_ = 0;
				text_ = LT("<0>に 到着!!",
						apdat_.player_.currentShip_.GetCity().GetName());
				// value1_ selects the balloon kind that DrawVisitCityEvent passes to
				// DrawFukidashi.
				value1_ = (XInt) 25;
			} else if (mode_ == 1) {
				// Step -1 makes ProVisitCityEvent apply the stamina refill before any animation
				// runs.
				processStep_ = -1;
			} else if (mode_ == 2) {
				text_ = Language.TranslateText("ｸｴｽﾄに参加できるﾁｰﾑが増えました", true);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 3) {
				text_ = LT("<0>に 到着!!", ((data.Land) object_).name_);
				value1_ = (XInt) 25;
			} else if (mode_ == 4) {
				text_ = StringUtil.Replace(Language.TranslateText(
						"+ <0>分間高速モードが使用可能です", true),
						"" + 10);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 5) {
				text_ = Language.TranslateText("以前に購入したメダルが届きました", true);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 6) {
				crew_ = netBattleData_.CreateNetForce().human_.FirstElement();
				text_ = LT("<0>さんが挑戦してきました!", netBattleData_.name_);
				value1_ = (XInt) 22;
			} else if (mode_ == 7) {
				text_ = Language.TranslateText("ｸｴｽﾄの隊列を自由に変更できます", true);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 8) {
				// count comes from the first medal item of type 8 and stays 0 if none exists. With
				// buyCount_ 2, the tab-separated pair "2\t3" supplies the two placeholders.
				int count = 0;
				for(int i = 0; i < apdat_.medalList_.Length; i++){
					data.MedalItem item = apdat_.medalList_[i];
					if(item.type_ == 8){
						count = item.buyCount_;
						break;
					}
				}
				text_ = StringUtil.Replace(Language.TranslateText(
						"声援のCP回復速度が<0>⇒<1>にｱｯﾌﾟ", true),
						"" + count +"\t" + (count+1));
				value1_ = (XInt) 35;
			} else if (mode_ == 9) {
				text_ = Language.TranslateText(
						"ｸｴｽﾄバトルで声援が使用可能!", true);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 10) {
				text_ = Language.TranslateText(
						"船内に連れて行けるﾓﾝｽﾀｰが増えました", true);
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			} else if (mode_ == 11) {
				int count = apdat_.player_.GetAnalysisUp();
				text_ = StringUtil.Replace(Language.TranslateText("解析速度が<0>⇒<1>にｱｯﾌﾟ", true), count + "\t" + (count + 1));
				value1_ = (XInt) TYPE_TREASURE_LV_UP_DIALOG;
			}
		}

		private bool ProVisitCityEvent() {
			// Runs once, because processStep_ then becomes 0. A nonzero dialog result closes the
			// form. With no dialog, or a result of 0, stamina is refilled by using the negative of
			// the maximum.
			if (mode_ == 1 && processStep_ == -1) {
				if (dialog_ != null) {
					int result = dialog_.result_;
					dialog_ = null;
					if (result != 0) {
						return Pop();
					}
				}
				apdat_.player_.UseStamina(-apdat_.player_.GetStaminaMax());
				Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("visit", apdat_.player_.GetStaminaMax().ToString(), apdat_.player_.GetStamina().ToString(), "5", "0", "1");
				text_ = Language.TranslateText("スタミナが全快しました", true);
				value1_ = (XInt) 26;
				processStep_ = 0;
			}
			// Matches the early return in InitVisitCityEvent for mode 0 when no city is found.
			if (mode_ == 0 && apdat_.player_.currentShip_.GetCity() == null) {
				return Pop();
			}
			formMan_.DrawAllForms();
			// While key 1048576 is held, each call runs eight ticks, which fast-forwards the whole
			// sequence.
			int n = canvas_.CheckKeyState(1048576) ? 8 : 1;
			int i;
			for (i = 0; i < n; i++) {
				// Steps 0 and 1 each last 11 ticks, because frame_ must exceed 10. Jingle 44 is
				// set on the first tick of step 0.
				if (processStep_ < 2) {
					if (processStep_ == 0 && frame_ == 0) {
						jingle_ = 44;
					}
					frame_++;
					if (10 < frame_) {
						frame_ = 0;
						processStep_++;
					}
				} else if (processStep_ == 2) {
					frame_++;
					// The text types out at one character every two ticks, with four characters of
					// slack. For a 10-character text step 3 begins when frame_ reaches 28, since
					// 28 / 2 = 14 > 13.
					if (java.lang.StringEx.Length(text_) - 1 + 4 < frame_ / 2) {
						frame_ = 0;
						processStep_ = 3;
					}
				}
				// From step 2 on, the crew animation keeps running even after the text is
				// complete.
				if (2 <= processStep_) {
					int[] d = list1_;
					// Phase 0 walks left 5 px per tick from 240. y is 125 down to x 225, then is
					// derived from Lib.GetRatio of x - 198 for x 200 to 220, then is 152. On
					// reaching x ≤ 120 it snaps to 120 and switches to animation 27.
					if (d[2] == 0) {
						d[3] = (d[3] + 1) % apdat_.resBody_.seb[d[4]].GetMaxFrame();
						d[0] -= 5;
						if (120 < d[0]) {
							if (225 <= d[0]) {
								d[1] = 125;
							} else {
								if (198 <= d[0] && d[0] < 225) {
									d[1] = 152 - Lib.GetRatio((long) (d[0] - 198), 27L) * 28 / 100;
								} else {
									d[1] = 152;
								}
							}
						} else {
							d[4] = 27;
							d[0] = 120;
							d[3] = 0;
							d[2] = 1;
						}
					} else if (d[2] == 1) {
						d[3] = (d[3] + 1) % apdat_.resBody_.seb[d[4]].GetMaxFrame();
						if (d[3] == 0) {
							d[4] = 24;
							d[3] = 0;
							d[2] = 2;
						}
					} else if (d[2] == 2) {
						d[3] = (d[3] + 1) % apdat_.resBody_.seb[d[4]].GetMaxFrame();
						d[0] -= 5;
						if (d[0] <= 0) {
							Pop();
							if (mode_ == 9) {
								apdat_.eventList_[188].ExeEvent();
								return true;
							} else if (mode_ == 7) {
								apdat_.eventList_[185].ExeEvent();
								return true;
							} else if (mode_ == 0) {
								// For mode 0, city id 0 queues event 31, and also -3 when
								// prisoners exist. The city's arriveEvent_ is queued as -4 only
								// when it is a valid eventList_ index.
								bool b1 = apdat_.player_.currentShip_.GetCity().id_ == 0;
								if (0 < apdat_.player_.GetPrisonCrewNum()) {
									if (b1) {
										apdat_.player_.AddEvent(-3);
									}
								}
								if (b1) {
									apdat_.player_.AddEvent(31);
								}
								int trea = (int) apdat_.player_.currentShip_.GetCity().arriveEvent_;
								if (Lib.CheckLength(apdat_.eventList_, trea)) {
									apdat_.player_.AddEvent(-4, new java.lang.JInteger(trea));
								}
							}
							return true;
						}
					}
				}
			}
			return true;
		}

		private void DrawVisitCityEvent(bririlin.unity.ui.Graphics g) {
			// Nothing is drawn while a dialog is up, during the stamina step -1, or when mode 0
			// found no city.
			if (dialog_ != null) {
				return;
			}
			if ((mode_ == 1) && (processStep_ == -1)) {
				return;
			}
			if (mode_ == 0 && apdat_.player_.currentShip_.GetCity() == null) {
				return;
			}
			ext.util.Lib.SetCenterOrigin(g);
			int i = 0;
			if (processStep_ == 0) {
				// During step 0 the box eases in from 240 px to the left over 10 frames.
				i = bririlin.unity.graph.Graph.Easing(-240, 0, 10, frame_, 100);
			}
			apdat_.DrawSubBox(g, 13 + i, 39, 214, 26);
			if (2 <= processStep_) {
				string str = text_;
				// Only Japanese text is cut to frame_ / 2 characters. It is centred on the full
				// text width so the line does not shift while it types. Other languages show the
				// whole text laid out at once.
				if (((processStep_ == 2)) && (frame_ / 2 < java.lang.StringEx.Length(str)) && Jp()) {
					str = java.lang.StringEx.SubstringJ(str, 0, frame_ / 2);
				}
				int j = 19;
				int k = 46;
				int m = 202;
				int n = 12;
				g.SetColor(255, 255, 255);
				if (Jp()) {
					g.DrawString(str, (120 - g.GetFont(null).StringWidth(text_) / 2) + i, 46f);
				} else {
					bririlin.unity.ui.TextLayout.Draw(g, str, j, k, m, n, main.AppData.COLOR_FONT_WHITE, 0, 34);
				}
			}

			if (1 <= processStep_) {
				int s = 0;
				// The seb image slides in during step 1 the same way the box does in step 0.
				if (processStep_ == 1) {
					s = bririlin.unity.graph.Graph.Easing(-240, 0, 10, frame_, 100);
				}
				resEvent_.DrawSeb(g, 0 + s, 83, 0);
			}

			if (2 <= processStep_) {
				int[] p = list1_;
				crew_.Draw(g, p[0], p[1], 0, p[4], p[3]);
				// The balloon appears only in phase 1, 24 px above the crew.
				if (p[2] == 1) {
					data.Balloon.DrawFukidashi(g, (int) value1_, p[0], p[1] - 24);
				}
			}
		}

		private void InitMedalShop() {
			SetMedalShopList();

			crew_ = ((game.Human) (apdat_.player_.GetSearceForce(false).ElementAt(0))).crew_;
		}

		private void SetMedalShopList() {

		}

		/// <summary>
		/// The form removes itself either way. With billing open it pushes the billing form wrapped
		/// in a version check; otherwise it pushes a notice text.
		/// </summary>
		private bool ProMedalShop() {
		    if (GameDefines.ISOpenBilling) {
                Pop();
                return Push(CreateCheckVersion(new system.form.BillingForm(4)));
            } else {
                Pop();
                return Push("充值功能没有开放");
            }
		}

		private void SetShopFukidashi(string text) {
			text_ = text;
			// Balloon kind 0 goes with the shop text.
			value1_ = (XInt) 0;
		}

		private void DrawMedalShop(bririlin.unity.ui.Graphics g) {
		}
		
		//------------------------------------------------------
		// 造船区域
		//------------------------------------------------------
		public static SubForm CreateBuildWharfBlock(data.WharfArea area) {
			SubForm f = new SubForm(TYPE_BUILD_WHARF_BLOCK);
			// The area is kept so that confirming a build can call Build on it.
			f.wharfArea_ = area;
			return f;
		}

		// ======================================================
		// 埠拡張建築
		// ======================================================
		private void InitBuildWharfBlock() {
			Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("build");
			ary1_ = new Vector();
			int i;
			// Only blocks of type 1 with find_ 0 are offered, and select_ indexes this list.
			for (i = 0; i < apdat_.wharfBlockList_.Length; i++) {
				data.WharfBlock block = apdat_.wharfBlockList_[i];
				if ((block.type_) == 1 && block.find_ == 0) {
					ary1_.AddElement(block);
				}
			}

			ary2_ = apdat_.player_.wharf_.GetCity().GetShopBuilding();
			// ary3_ is the pool of carpenters that can be assigned to speed up a build.
			ary3_ = apdat_.GetShipInCarpenter();
			crew_ = ((game.Human) (apdat_.player_.GetSearceForce(false).ElementAt(0))).crew_;

			SetEvent(5);
			apdat_.eventList_[175].ExeEvent();
		}

		private bool ProBuildWharfBlock() {
			// value2_ counts down each tick. Once it drops below zero, the message in value3_ is
			// cleared to -1, so the error messages 28 and 29 set with 20 last about 20 ticks.
			value2_--;
			if ((int) value2_ < 0) {
				value3_ = (XInt) (-1);
				value2_ = (XInt) 0;
			}
			if (processStep_ == 0) {
				value1_ = (XInt) 0;
				if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT)) {
					value1_ = (XInt) (-1);
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
					value1_ = (XInt) 1;
				}
				// A left or right press starts scrolling in step 1 instead of acting in the same
				// tick.
				if ((int) value1_ != 0) {
					value3_ = (XInt) (-1);
					value2_ = (XInt) 0;
					frame_ = 0;
					processStep_ = 1;
					return true;
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
					data.WharfBlock block = (data.WharfBlock) ary1_.ElementAt(select_);
					// Money is checked before stock, so a player with too little money sees
					// message 28 even when stock is also 0.
					if (apdat_.player_.GetMoney() < block.GetBuildCost()) {
						value3_ = (XInt) 28;
						value2_ = (XInt) 20;
						return true;
					}
					if (block.num_ <= 0) {
						value3_ = (XInt) 29;
						value2_ = (XInt) 20;
						return true;
					}

					// The confirm screen opens on the carpenter row when carpenters exist, and on
					// the confirm row otherwise. The worker count starts at 0.
					value4_ = (XInt) (0 < ary3_.Size() ? 0 : 1);
					value5_ = (XInt) 0;
					processStep_ = 2;
				} else if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			} else if (processStep_ == 1) {
				formMan_.DrawAllForms();
				frame_ = frame_ + 1;
				// The selection moves every fourth tick and wraps. With 5 blocks, moving left from
				// 0 gives (0 - 1 + 5) % 5 = 4. The scroll continues while a key repeats and
				// otherwise returns to step 0.
				if (3 < frame_) {
					select_ = ((select_ + (int) value1_) + ary1_.Size()) % ary1_.Size();
					frame_ = 0;
					value1_ = (XInt) 0;
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT)) {
						value1_ = (XInt) (-1);
					}
					if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
						value1_ = (XInt) 1;
					}
					if ((int) value1_ == 0) {
						processStep_ = 0;
					}
				}
			} else if (processStep_ == 2) {
				formMan_.DrawAllForms();
				data.WharfBlock block = (data.WharfBlock) ary1_.ElementAt(select_);
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP) || canvas_.CheckKeyRepeat(game.Def.KY_DOWN)) {
					// Up and down toggle between row 0, the carpenter count, and row 1, the
					// confirmation.
					value4_ = (XInt) (((int) value4_ + 1) % 2);
				}
				if ((int) value4_ == 0) {
					if (0 < ary3_.Size()) {
						if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT)) {
							value5_--;
							if ((int) value5_ < 0) {
								value5_ = (XInt) 0;
							}
						} else if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
							int item = ((int) value5_ + 1);
							bool b1 = false;
							// One more carpenter is allowed only if money covers the cost plus
							// speed costs, the count stays within ary3_, and buildTime_ - 30 ×
							// count stays above -30. With buildTime_ 90, 3 carpenters pass (0 >
							// -30) and 4 fail (-30).
							if (block.GetBuildCost() + item * (int) block.buildSpeedCost_ <= apdat_.player_.GetMoney() && -30 < (int) block.buildTime_ - item * 30 && item <= ary3_.Size()) {
								b1 = true;
							}
							if (b1) {
								value5_++;
							}
						}
					} else {
						value5_ = (XInt) 0;
					}
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
					// The first action press on the carpenter row only moves to confirmation; the
					// build starts on the next press.
					if ((int) value4_ == 0) {
						value4_ = (XInt) 1;
					} else {
						// Confirming charges the money, uses one block from stock, and passes the
						// carpenter time and the build time in ticks. With 2 carpenters and
						// buildTime_ 90, Build receives 3600 and 5400.
						apdat_.player_.AddMoney(2, -(block.GetBuildCost() + (int) value5_ * (int) block.buildSpeedCost_));
						block.Add(-1);
						wharfArea_.Build(block.id_, (int) value5_ * 60 * 30, (int) block.buildTime_ * 60);
						// The first value5_ carpenters are bound to this area and reset.
						for(int i = 0; i < (int) value5_ && i < ary3_.Size(); i++){
							game.Human human = (game.Human) ary3_.ElementAt(i);
							human.wharfBuildAreaID_ = wharfArea_.id_;
							human.Clear();
							human.state_ = 0;
						}
						Pop();
						apdat_.eventList_[8].ExeEvent(wharfArea_.GetbuildTimeStr());
						return true;
					}
				} else if (apdat_.IsPushSoftLabel(3)) {
					processStep_ = 0;
				}
			}
			return true;
		}
	}
}
