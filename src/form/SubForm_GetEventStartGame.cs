/*
 * Shows the reward pop-up, the new-game setup screen, the city growth notice, the rank-up
 * animation and the start of a land-area opening, all as states of one sub form. Each state has an
 * Init method that fills shared fields (list1_, textAry_, ary1_, ary4_, value1_ to value3_), a Pro
 * method run once per frame that reads input and returns the result of Pop or Push, or true to
 * stay open, and a Draw method that renders from the same fields. frame_ counts calls for timed
 * waits, and processStep_ drives multi-step flows. Because the Pro method rewrites fields the Draw
 * method reads, the two must agree on what each field holds at every step.
 */
using Balloon = data.Balloon;
using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using ext.util;
using java.io;
using java.lang;
using java.util;
using bririlin.unity.graph;
using bririlin.unity.secure;
using data;
using main;
using surface;
using Assets.MonkeyScript;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{

		/// <summary>
		/// Builds a reward form for type 11 with id 1 and amount value. Setting mode_ to 1 makes
		/// ProGetEvent close without granting anything. The preset text_ is shown instead of a
		/// generated message; for value 3 the &lt;0&gt; placeholder becomes "3".
		/// </summary>
		public static SubForm CreateSubscriptionBonus(int value) {
			SubForm form = new SubForm(TYPE_GET_EVENT);
			form.list1_ = new int[]{
				11 // ﾎﾟｲﾝﾄ
				, 1 // ﾌﾞﾏﾝ
				, value
				};
			form.text_ = StringUtil.Replace(Language.TranslateText("追加で<0>枚到着しました!", true), string.Empty + value);
			form.mode_ = 1;
			return form;
		}

		private void InitGetEvent() {
			// A non-empty text_ is used as the message as it is. Otherwise the message comes from
			// list1_, which holds the type, then an id or amount, then an amount.
			if (text_ != null && 0 < text_.Length) {
				eventText_ = text_;
			}
			else {
				int type = list1_[0];
				// evMessageType picks the template in evMessageList_. For countable types, an
				// amount above 1 uses template 0 and anything else uses template 1; for example,
				// {6, 4, 3} gives equipList_[4]'s name, a tab, "3", and template 0.
				int evMessageType = 0;
				string replaceStr = string.Empty;
				if (type == 6) {
					replaceStr = apdat_.equipList_[list1_[1]].name_ + "\t" + list1_[2];
					if (1 < list1_[2]) {
						evMessageType = 0;
					}
					else {
						evMessageType = 1;
					}
				}
				else if (type == 7) {
					replaceStr = apdat_.shipInChipModel_[list1_[1]].name_ + "\t" + list1_[2];
					if (1 < list1_[2]) {
						evMessageType = 0;
					}
					else {
						evMessageType = 1;
					}
				}
				else if (type == 8) {
					// Types 8 and 9 have no id; list1_[1] is the amount itself, and each has a
					// fixed template.
					replaceStr = string.Empty + list1_[1];
					evMessageType = 5;
				}
				else if (type == 9) {
					replaceStr = string.Empty + list1_[1];
					evMessageType = 3;
				}
				else if (type == 10) {
					replaceStr = apdat_.wharfBlockList_[list1_[1]].name_ + "\t" + list1_[2];
					if (1 < list1_[2]) {
						evMessageType = 0;
					}
					else {
						evMessageType = 1;
					}
				}
				else if (type == 11) {
					// The log is sent when the message is built, before any reward is granted.
					MonkeyGameLog.SendPlayerPlayData("getmedal");	
					replaceStr = game.Player.GetPointName(list1_[1]) + "\t" + list1_[2];
					if (1 < list1_[2]) {
						evMessageType = 0;
					}
					else {
						evMessageType = 1;
					}
				}
				else if (type == 12) {
					replaceStr = apdat_.itemList_[list1_[1]].name_ + "\t" + list1_[2];
					if (1 < list1_[2]) {
						evMessageType = 0;
					}
					else {
						evMessageType = 1;
					}
				}
				else if (type == 15) {
					// Treasure messages carry only the name and always use template 1.
					replaceStr = apdat_.treasureList_[list1_[1]].name_;
					evMessageType = 1;
				}
				else if (type == 17) {
					// Gold amounts are comma-grouped with a trailing Ｇ, for example 12345 becomes
					// "12,345Ｇ".
					replaceStr = AppData.CommaSeparate(list1_[1]) + "Ｇ";
					evMessageType = 1;
				}
				// An unlisted type leaves replaceStr empty and falls back to template 0.
				eventText_ = StringUtil.Replace(apdat_.evMessageList_[evMessageType], replaceStr);
			}
			SetEvent(0);
		}

		private bool ProGetEvent() {
			// The first call stops the background music and plays the event sound.
			if (frame_ == 0) {
				apdat_.PlayBgm(-1);
				apdat_.PlaySe(TYPE_VISIT_CITY_EVENT);
			}
			formMan_.DrawAllForms();
			frame_++;
			// Input is ignored until frame_ passes 17. Counting from frame_ 0, the 18th call is
			// the first that can close the pop-up.
			if (17 < frame_) {
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || apdat_.IsPushSoftLabel(3)) {
					// Forms made with mode_ 1 only close here and never add the reward.
					if (mode_ == 1) {
						return Pop();
					}
					int type = list1_[0];
					// The reward is applied with the same list1_ layout that built the message, so
					// the shown and granted amounts match.
					if (type == 6) {
						apdat_.equipList_[list1_[1]].Add(list1_[2]);
					}
					else if (type == 7) {
						apdat_.shipInChipModel_[list1_[1]].Add(list1_[2]);
					}
					else if (type == 8) {
						apdat_.player_.AddStaminaExAdd(list1_[1]);
					}
					else if (type == 9) {
						apdat_.player_.resourcesAdd_.Add(list1_[1]);
					}
					else if (type == 10) {
						apdat_.wharfBlockList_[list1_[1]].Add(list1_[2]);
					}
					else if (type == 11) {
						apdat_.player_.AddResearchPoint(0, list1_[1], list1_[2]);
						// The coin log is sent only for point id 1, after the points are added.
						if( list1_[1]==1){
							MonkeyGameLog.SendPlayerCoinData("0"
							                                 , ""  + list1_[2]
							                                 , "" + apdat_.GetMedal()
							                                 , "subEVENT_TYPE_GET_POINT"
							                                 , "1");
						}
						
					}
					else if (type == 12) {
						apdat_.itemList_[list1_[1]].Add(list1_[2]);
					}
					else if (type == 15) {
						// A treasure can produce follow-up forms, which are pushed in list order
						// before this form pops.
						Vector list = apdat_.treasureList_[list1_[1]].GetGetEvent();
						for (int n = 0; n < list.Size(); n++) {
							Push((SubForm)list.ElementAt(n));
						}
					}
					else if (type == 17) {
						apdat_.player_.AddMoney(2, list1_[1]);
					}
					// An auto-save happens only for forms with preset text or with value1_ equal
					// to 1; other rewards are not saved here.
					if(text_!=null && 0<text_.Length){
						apdat_.AutoSave();
					}
					else if((int)value1_ == 1){
						apdat_.AutoSave();
					}
					return Pop();
				}
			}
			return true;
		}

		private void DrawGetEvent(Graphics g) {
			// The id and amount are pulled from list1_ using the same layout as InitGetEvent.
			// Types with no id or amount leave those values at 0.
			int type = list1_[0];
			int id = 0, value = 0;
			if (type == 6) {
				id = list1_[1];
				value = list1_[2];
			}
			else if (type == 7) {
				id = list1_[1];
				value = list1_[2];
			}
			else if (type == 8) {
				value = list1_[1];
			}
			else if (type == 9) {
				value = list1_[1];
			}
			else if (type == 10) {
				id = list1_[1];
				value = list1_[2];
			}
			else if (type == 11) {
				id = list1_[1];
				value = list1_[2];
			}
			else if (type == 12) {
				id = list1_[1];
				value = list1_[2];
			}
			else if (type == 15) {
				id = list1_[1];
			}
			else if (list1_[0]==17) {
				value = list1_[1];
			}
			DrawGetBox(g, Language.TranslateText("イベント", true), type, id, value);
		}

		private void InitStartGame() {
			// The team and leader names start at their defaults. Name entry later stores the
			// entered text in these slots as it is.
			textAry_ = new string[] {
				LT(game.Player.defTeamName) + '\b',
				LT(game.Player.defLeaderName[0]) + '\b'
			};
			// Game data is set up before the job flags are read, because the copy below is taken
			// from jobList_.
			apdat_.InitGameData();
			// Job flags are copied so saved data can override them without changing jobList_.
			sbyte[] findJobs = new sbyte[apdat_.jobList_.Length];
			for (int n = 0; n < findJobs.Length; n++) {
				findJobs[n] = apdat_.jobList_[n].find_;
			}
			// Save slot 4 holds an int count followed by one byte per job. A zero byte clears that
			// job's flag. Reading stops at the smaller of the count and the number of jobs.
			if (apdat_.IsTakeData() && takeData_) {
				// jobExt
				ByteArrayInputStream bais = new ByteArrayInputStream(apdat_.sysSave_.bins[4]);
				int num = StreamUtil.ReadInt(bais);
				for (int n = 0; n < num && n < findJobs.Length; n++) {
					if (StreamUtil.ReadByte(bais) == 0) {
						findJobs[n] = 0;
					}
				}
			}
			if (takeData_) {
				int lastPlayMode = apdat_.sysSave_.ints[6];
				// lastPlayMode is divided twice by TYPE_OPEN_LAND_AREA. A quotient of 200 or more
				// offers every play mode; otherwise the last entry of PLAY_MODE_LIST is left out.
				int jungle = lastPlayMode / TYPE_OPEN_LAND_AREA / TYPE_OPEN_LAND_AREA;
				int modeCount = game.Player.PLAY_MODE_LIST.Length - 1;
				if (200 <= jungle) {
					modeCount = game.Player.PLAY_MODE_LIST.Length;
				}
				textAry2_ = new string[modeCount];
				for (int n = 0; n < textAry2_.Length; n++) {
					textAry2_[n] = LT(game.Player.PLAY_MODE_LIST[n]);
				}
			}
			ary1_ = new Vector();
			// Jobs whose flag is 1 are skipped. ary1_ holds the selectable jobs, and value2_
			// indexes into it.
			for (int n = 0; n < findJobs.Length; n++) {
				if (findJobs[n] == 1) {
					continue;
				}
				ary1_.AddElement(apdat_.jobList_[n]);
			}
			
			app_.ResetOrientation();
			SetEvent(1);
		}

		private bool ProStartGame() {
			apdat_.frmTitle_.PlayBGM();
			// Step 0 is the setup menu with five rows: country name, gender, captain name, job and
			// start. Up and down wrap around, so pressing up on row 0 goes to row 4.
			if (processStep_ == 0) {
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP)) {
					focus_ = (focus_ - 1 + 5) % 5;
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN)) {
					focus_ = (focus_ + 1 + 5) % 5;
				}
				if (focus_ == 0 || focus_ == 2) {
					if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
						// The entry limit is zenkaku*2: 12 for the country name in Japanese, 14
						// otherwise, and always 12 for the captain name.
						int index = 0;
						int zenkaku = 6;
						if (!Jp()) {
							zenkaku = 7;
						}
						string title = LT("国の名前");
						string text = textAry_[0];
						if (focus_ == 2) {
							index = 1;
							title = LT("船長の名前");
							text = textAry_[1];
							zenkaku = 6;
						}
						panel.MainPanel namePanel = new panel.MainPanel(title, text, zenkaku*2);
						// A null result keeps the old name. A name with a banned word pushes a
						// message and also keeps the old name. index is captured, so the callback
						// writes to the row that opened the panel.
						namePanel.Show(canvas_, delegate(string name) {
							if (name != null) {
								StreamingData data = StreamingData.GetInstance();
								if (data.CheckIfHaveBanWord(name)) {
									Push("不可使用禁用词，请重试");
								}
								else {
									textAry_[index] = name;
								}
							}
						});
					}
				}
				else if (focus_ == 1) {
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT) || canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
						// Switches value1_ between 0 and 1 and resets the captain name to that
						// value's default, which discards any name typed in.
						value1_ = (XInt)(((int)value1_ + 1) % 2);
						textAry_[1] = LT(game.Player.defLeaderName[(int)value1_]) + '\b';
					}
				}
				else if (focus_ == 3) {
					// job
					if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT)) {
						// Steps through the selectable jobs and wraps at both ends.
						value2_ = (XInt)(((int)value2_ - 1 + ary1_.Size()) % ary1_.Size());
					}
					if (canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
						value2_ = (XInt)(((int)value2_ + 1 + ary1_.Size()) % ary1_.Size());
					}
				}
				else if (focus_ == 4 && canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
					// Without saved data, value2_ is turned from a list index into the job's id_
					// before closing. After Pop(1) it no longer indexes ary1_.
					startMode_ = 0;
					if (takeData_) {
						value3_ = (XInt)0;
						processStep_ = 1;
						return true;
					}
					Job job = (Job)ary1_.ElementAt((int)value2_);
					value2_ = (XInt)job.id_;
					return Pop(1);
				}
				// Soft label 3 closes the whole setup in step 0.
				if (apdat_.IsPushSoftLabel(3)) {
					return Pop();
				}
			}
			else if (processStep_ == 1) {
				if (canvas_.CheckKeyRepeat(game.Def.KY_UP)) {
					// Step 1 is the mode list; up and down wrap over textAry2_.
					value3_ = (XInt)(((int)value3_ - 1 + textAry2_.Length) % textAry2_.Length);
				}
				if (canvas_.CheckKeyRepeat(game.Def.KY_DOWN)) {
					value3_ = (XInt)(((int)value3_ + 1 + textAry2_.Length) % textAry2_.Length);
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
					// Mode 2 needs confirmation. The yes/no dialog starts on the first button, and
					// its text is stored in text_ for DrawDialog.
					if ((int)value3_ == 2) {
						select_ = 0;
						selectButtons_ = StringUtil.Split(BUTTONSTR_HAI_IIE, "\t");
						text_ = Language.TranslateText("<co=255,0,0>とても難しい</co>モードです<br>準備は万全ですか", true);
						processStep_ = 2;
						return true;
					}
					Job job = (Job)ary1_.ElementAt((int)value2_);
					value2_ = (XInt)job.id_;
					startMode_ = (int)value3_;
					return Pop(1);
				}
				if (apdat_.IsPushSoftLabel(3)) {
					// Going back to step 0 keeps the chosen mode in value3_.
					processStep_ = 0;
				}
			}
			else if (processStep_ == 2) {
				if (canvas_.CheckKeyRepeat(game.Def.KY_LEFT) || canvas_.CheckKeyRepeat(game.Def.KY_RIGHT)) {
					// In step 2, select_ 0 confirms and starts with mode value3_. The other button
					// or soft label 3 goes back to step 1.
					select_ = (select_ + 1) % 2;
				}
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION)) {
					if (select_ == 0) {
						Job job = (Job)ary1_.ElementAt((int)value2_);
						value2_ = (XInt)job.id_;
						startMode_ = (int)value3_;
						return Pop(1);
					}
					processStep_ = 1;
					return true;
				}
				if (apdat_.IsPushSoftLabel(3)) {
					processStep_ = 1;
					return true;
				}
			}
			return true;
		}

		private void DrawStartGame(Graphics g) {
			// Touch areas and arrows are drawn only in step 0, so the dialogs in later steps leave
			// the rows without them.
			bool front = (processStep_ == 0);
			Lib.DrawRepeat(g, apdat_.resWindow_, 16, 0, 0, view_.GetGameWidth());
			// instead of display window
			Lib.SetCenterOrigin(g);

			// subtitle
			int textW = 213;
			apdat_.DrawSubBox(g, 13, 7, textW, 26);

			g.SetColor(255, 255, 255);
			g.DrawString(Language.TranslateText("新規ゲーム", true), 120, 14, 2);
			// With saved data, the job row adds the position in the list, for example " 1/5" for
			// the first of five jobs.
			string[][] stringAry = {
				new string[] { Language.TranslateText("国の名前", true), textAry_[0] },
				new string[] { Language.TranslateText("性別", true), ((int)value1_ == 0) ? Language.TranslateText("男", true) : Language.TranslateText("女", true) },
				new string[] { Language.TranslateText("船長", true), textAry_[1] },
				new string[] { Language.TranslateText("職業", true), ((Job)ary1_.ElementAt((int)value2_)).name_ + (takeData_ ? " " + ((int)value2_ + 1) + "/" + ary1_.Size() : string.Empty) }
			};
			int i;
			for (i = 0; i < stringAry.Length; i++) {
				// Rows are 23 px apart. Rows 1 and 3 get left and right arrows when focused. Each
				// row's touch value is 1441792|i, and the start button's 1441796 is the same base
				// with 4.
				_drawStartGameBox(g, (i == focus_), 32, TYPE_TREASURE_LV_UP_DIALOG + i * 23, 178, 22, (i == 1 || i == 3), 1441792 | i, front);
				if (i == focus_) {
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawStringBold(LF("9,-6,+2"), stringAry[i][0], 54, TYPE_QUEST_CLEAR + i * 23, Graphics.GetColorOfRGB(255, 255, 255));
					g.SetColor(AppData.COLOR_FONT_BLACK);
					g.DrawStringBold(LF("9,-12,+2"), stringAry[i][1], 154, TYPE_QUEST_CLEAR + i * 23, Graphics.GetColorOfRGB(255, 255, 255), 2);
				}
				else {
					g.SetColor(255, 255, 255);
					g.DrawString(LF("9,-6,+2"), stringAry[i][0], 54, TYPE_QUEST_CLEAR + i * 23);
					g.DrawString(LF("9,-12,+2"), stringAry[i][1], 154, TYPE_QUEST_CLEAR + i * 23, 2);
				}
			}
			// The job explanation box is shown only while the job row has focus. The clip set here
			// limits the next event image to the area from y 147 downward.
			if (focus_ == 3) {
				string explain = ((Job)ary1_.ElementAt((int)value2_)).GetExplain();
				MyFormBase.DrawMiniBox(g, 13, TYPE_MIGRATION, 214);
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString2(explain, 120, 130, 2);
				g.SetClip(0f, 147f, 240f, 240f);
			}
			resEvent_.DrawSeb(g, 0, 128, 0);
			g.ClearClip();

			game.Player.DrawMyKingWait(g, 31, 203, false);
			
			((Job)ary1_.ElementAt((int)value2_)).DrawSample(g, (int)value1_, TYPE_CHEER_CMD_LVUP, 195
				, TYPE_GOOD_BYE, loopCounter_ % apdat_.resBody_.seb[TYPE_GOOD_BYE].GetMaxFrame());

			Balloon.DrawFukidashi(g, 22, TYPE_QUEST_BATTLE_LIST, 173);

			apdat_.resGame_.DrawSeb(g, 208f, 203f, 4);

			// The button reads as mode selection when saved data exists, because pressing it then
			// opens step 1 instead of starting.
			string start_text = !takeData_ ? Language.TranslateText("冒険スタート", true)
									: Language.TranslateText("モード選択", true);
			_drawStartGameBox(g, (focus_ == 4), 3, 209, 234, 22, false, 1441796, front);
			if (focus_ == 4) {
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawStringBold(start_text, 120, 215, Graphics.GetColorOfRGB(255, 255, 255), 2);
			}
			else {
				g.SetColor(255, 255, 255);
				g.DrawString(start_text, 120, 215, 2);
			}

			// The mode menu is drawn, then the origin is zeroed so its description box can sit 2
			// px under the returned box rectangle. The previous origin is restored afterwards.
			if (processStep_ == 1) {
				int[] boxData = DrawSubCommandBox(g, Language.TranslateText("モード選択", true),
					textAry2_, (int)value3_, 1048576, (sbyte[])null, (int[])null, 1);
				int gox = g.GetOriginX();
				int goy = g.GetOriginY();
				g.SetOrigin(0, 0);
				MyFormBase.DrawMiniBox(g, boxData[0] - 31, boxData[1] + boxData[3] + 2, 196);
				string[] playNameStrs = { 
					Language.TranslateText("通常のモードです", true),
					Language.TranslateText("少し難しいモードです", true),
					Language.TranslateText("とても難しいモードです", true) };
				g.SetColor(AppData.COLOR_FONT_BLACK);
				g.DrawString(playNameStrs[(int)value3_],
					boxData[0] + boxData[2] / 2, boxData[1] + boxData[3] + 2 + 4, 2);
				g.SetOrigin(gox, goy);
			}
			else if (processStep_ == 2) {
				// The confirmation step darkens the whole screen before drawing the yes/no dialog.
				g.SetOrigin(0, 0);
				Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 0), 0, 0, view_.GetGameWidth(), view_.GetGameHeight());
				DrawDialog(g);
			}
		}

		/// <summary>
		/// Draws a two-line border and a fill that is lighter when focused. The command area, inset
		/// 11 px on the sides and 3 px top and bottom, and the arrows are added only when front is
		/// true.
		/// </summary>
		private void _drawStartGameBox(Graphics g, bool focus, int x, int y, int w, int h, bool modeLR, int touchValue, bool front) {
			g.SetColor(TYPE_GET_EVENT, TYPE_GET_OLD_CREW, 227);
			g.DrawRect(x, y, w - 1, h - 1);
			g.SetColor(TYPE_DEBUG_CAMPAIGN_LOG, 166, 227);
			g.DrawRect(x + 1, y + 1, w - 2 - 1, h - 2 - 1);
			g.SetColor(focus ? Graphics.GetColorOfRGB(225, 244, 254) : Graphics.GetColorOfRGB(TYPE_USE_DRUG_ITEM, TYPE_WHARF_SMITH_2, 153));
			g.FillRect(x + 2, y + 2, w - 4, h - 4);
			if (front) {
				FillCommandArea(g, focus, x + 11, y + 3, w - 22, h - 6, !modeLR, MyFormBase.Drug(touchValue));
				if (focus && modeLR) {
					DrawLRArrow(g, x - 2, y + h / 2, w + 4);
				}
			}
		}

		/// <summary>
		/// The city index is stored in value1_ for both the title and the level lookup.
		/// </summary>
		public static SubForm CreateCitySizeUp(int index) {
			SubForm form = new SubForm(TYPE_CITY_SIZE_UP);
			form.value1_ = (XInt)index;
			return form;
		}

		private void InitCitySizeUp() {
			// Takes the first member of each of the first five non-empty force groups. The x
			// position grows by 20 per added member, not per group, so non-empty groups 1 and 2
			// get 137 and 157.
			ary4_ = new Vector();
			Vector ary2 = apdat_.player_.GetForce();
			for (int n = 0; n < 5 && n < ary2.Size(); n++) {
				Vector ary3 = (Vector)ary2.ElementAt(n);
				if (ary3.Size() <= 0) {
					continue;
				}
				game.Human human = (game.Human)ary3.ElementAt(0);
				ary4_.AddElement(new object[]{
					human,
					new int[]{ 137 + ary4_.Size() * 20 }
				});
			}
			jingle_ = 28;
			SetEvent(2);
		}

		private bool ProCitySizeUp() {
			formMan_.DrawAllForms();
			frame_++;
			if (17 < frame_) {
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || apdat_.IsPushSoftLabel(3)) {
					// The level is the city level minus one, kept at 0 or above, and is used
					// modulo the length of baseSizeUpList. Levels 0 and 1 both choose entry 0.
					Pop();

					int lv = (int)apdat_.cityList_[(int)value1_].lv_ - 1;
					if (lv < 0) {
						lv = 0;
					}

					// In city id 0, extra forms are pushed, including the prison visit when any
					// prison crew exist.
					bool flag = apdat_.player_.currentShip_.GetCity().id_ == 0;
					if (flag) {
						Push(new SubForm(31));
					}

					if (0 < apdat_.player_.GetPrisonCrewNum()) {
						if (flag) {
							Push(CreatVisitCityPrizon());
						}
					}
					apdat_.eventList_[data.FixEvent.baseSizeUpList[lv % data.FixEvent.baseSizeUpList.Length]].ExeEvent();

					return true;
				}
			}
			return true;
		}

		private void DrawCitySizeUp(Graphics g) {
			Lib.SetCenterOrigin(g);
			GameView.AddTouch(4);
			apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
			int x = 19, y = TYPE_BUILD_WHARF_BLOCK, w = 202, h = 12;
			g.SetColor(255, 255, 255);
			if(Jp()){
				g.DrawString(StringUtil.Replace(LT("<0>の拡大"), apdat_.cityList_[(int)value1_].GetName())
						, 119, 46, 2);
			}
			else{
				TextLayout.Draw(g, StringUtil.Replace(LT("<0>の拡大"), apdat_.cityList_[(int)value1_].GetName()), x, y, w, h, Graphics.GetColorOfRGB(255, 255, 255), 0, TYPE_PRIZE_TERM_LIST);
			}
			resEvent_.DrawSeb(g, 0, 82, 0);
			
			game.Player.DrawMyKingAngry(g, 52, 141, false);
			Balloon.DrawFukidashi(g, 33, TYPE_WHARF_SHOP_BAR, TYPE_FINAL_EVO);
			for (int n = 0; n < ary4_.Size(); n++) {
				object[] objAry = (object[])ary4_.ElementAt(n);
				game.Human human = (game.Human)objAry[0];
				int[] intAry = (int[])objAry[1];
				// Crew with a non-zero type loop enemy animation 13; others loop body animation
				// 27. loopCounter_ modulo that animation's frame count keeps the frame in range.
				int max = (human.crew_.type_ != 0) ? apdat_.resEnemy_.seb[13].GetMaxFrame() : 
					apdat_.resBody_.seb[27].GetMaxFrame();
				human.crew_.Draw(g, intAry[0], 154, 0,
					(human.crew_.type_ != 0) ? 13 : 
					27, loopCounter_ % max);
			}

			apdat_.DrawSubBox(g, 13, 168, 213, TYPE_LOW_COST_DIALOG);
			// The clip height depends on frame_ against 17, the same count after which input is
			// accepted, so the message appears as frames pass.
			g.SetClip(13f, 168f, 213f, TYPE_LOW_COST_DIALOG * Lib.GetRatio((long)frame_, 17L) / TYPE_MEDAL_HISTORY);
			TextLayout.Draw(g, apdat_.evMessageList_[7], 13, 168, 213, 66, Graphics.GetColorOfRGB(255, 255, 255), 4, TYPE_PRIZE_TERM_LIST);
			apdat_.resCom_.DrawSeb(g, 215, 225, TYPE_INFORMATION);
			g.ClearClip();
		}

		/// <summary>
		/// Rank-up needs no setup; its flow runs from processStep_, frame_ and value1_.
		/// </summary>
		private void InitRankUp() {
		}

		private bool ProRankUp() {
			if (processStep_ == 0 && frame_ == 0) {
				apdat_.PlayBgm(-1);
				apdat_.PlaySe(TYPE_VISIT_CITY_EVENT);
			}
			formMan_.DrawAllForms();
			// value1_ loops over twice the length of effect 24. DrawRankUp shifts the second
			// effect back by one length, so if the length is 10, value1_ 13 shows frame 13 and
			// frame 3.
			int rankEffECounter_ = apdat_.GetEffectMaxFrame(24) * 2;
			value1_ = (XInt)(((int)value1_ + 1) % rankEffECounter_);
			// Steps 0 to 3 each last six calls: frame_ counts up to 6, then resets while the step
			// advances.
			if (processStep_ < 4) {
				frame_++;
				if (5 < frame_) {
					frame_ = 0;
					processStep_++;
				}
			}
			else {
				// In step 4, value2_ counts calls, and the screen closes on its own after 400.
				value2_++;
				if (canvas_.CheckKeyPulse(game.Def.KY_ACTION) || 
					apdat_.IsPushSoftLabel(3) || 400 < (int)value2_) {
					// Stamina use is given the negated maximum, which matches the fully recovered
					// message drawn in step 3 and later.
					apdat_.player_.UseStamina(-apdat_.player_.GetStaminaMax());
					MonkeyGameLog.SendPlayerMoney("RankUp", apdat_.player_.GetStaminaMax().ToString(),
						apdat_.player_.GetStamina().ToString()
						, "5", "0", "1");
					Pop();
					apdat_.AutoSave();
					bool flag = false;
					int n;
					data.MedalItem medalItem;
					// The new-item shop opens only if a listed medal item's rankLimit_ equals the
					// rank just reached.
					for (n = 0; n < apdat_.medalList_.Length; n++) {
						medalItem = apdat_.medalList_[n];
						if (medalItem.isListup_ == 1 && (int)medalItem.rankLimit_ == apdat_.player_.GetStaminaRank()) {
							flag = true;
							break;
						}
					}
					if (flag) {
						return Push(CreateMedalShopNewItem());
					}
				}
			}
			return true;
		}

		private void DrawRankUp(Graphics g) {
			GameView.AddTouch(4);
			Lib.SetCenterOrigin(g);
			int w = view_.GetGameWidth();
			int h = TYPE_BUILD_INFO;
			// In step 0 the band's width eases from 0 to 240 at height 8. In step 1 its height
			// eases from 8 to TYPE_BUILD_INFO at full width.
			if (processStep_ == 0 || processStep_ == 1) {
				w = (processStep_ == 0) ? Graph.Easing(0, 240 ,5, frame_, TYPE_MEDAL_HISTORY) : view_.GetGameWidth();
				h = (processStep_ == 1) ? Graph.Easing(8, h ,5, frame_, TYPE_MEDAL_HISTORY) : 8;
			}
			Lib.FillAlpha(g, Lib.GetColorOfRGB(0, 0, 255), - g.GetOriginX(), TYPE_BATTLE_OPTION - h / 2 + 10, w, h);
			int x = TYPE_START_GAME;
			// The panel slides in from x 240 during step 2. The message box slides from -187 to 25
			// during step 3.
			if (processStep_ == 2) {
				x = Graph.Easing(240, x ,5, frame_, TYPE_MEDAL_HISTORY);
			}
			if (2 <= processStep_) {
				g.SetColor(TYPE_NET_BATTLE_START, TYPE_FINAL_EVO_LIST, 163);
				g.DrawRect(x, 85f, 126f, 91f);
				g.SetColor(183, 199, 252);
				g.DrawRect(x + 1, 86f, 124f, 89f);
				Lib.FillGradationRectV(g, x + 2, TYPE_NET_BATTLE_DATA, TYPE_MEDAL_HISTORY_2, TYPE_NET_BATTLE_ENTRANCE, Lib.GetColorOfRGB(13, 174, 255), Lib.GetColorOfRGB(PARAM_BOX_W, 240, 250), 2);
				// ofs changes every 8 loop counts, making the ship and waves bob.
				int ofs = waveTable_[loopCounter_ / 8 % waveTable_.Length];
				apdat_.resGame_.DrawSeb(g, x + TYPE_SUGOROKU_ITEM, 163 - ofs, TYPE_WHARF_QUEST, 0);
				apdat_.jobList_[0].DrawSample(g, 0, x + TYPE_OPEN_QUEST, 147 - ofs
					, 27, loopCounter_ % apdat_.resBody_.seb[27].GetMaxFrame());

				g.SetClip(x + 2, 87f, 123f, 88f);
				apdat_.DrawRepeat(g, apdat_.resGame_, 52, 0, x + 2, 173 + ofs + 2, 0, TYPE_MEDAL_HISTORY_2, loopCounter_ / 8);
				g.ClearClip();
				apdat_.resWindow_.DrawSeb(g, x + 30, 97, TYPE_WHARF_QUEST);
				apdat_.DrawEffect(g, x + 27, 94, 24, (int)value1_);
				apdat_.DrawEffect(g, x + TYPE_NET_BATTLE_RANK, 117, 24, (int)value1_ - apdat_.GetEffectMaxFrame(24));
			}
			x = 25;
			if (processStep_ == 3) {
				x = Graph.Easing(-187, x ,5, frame_, TYPE_MEDAL_HISTORY);
			}
			if (3 <= processStep_) {
				apdat_.DrawSubBox(g, x, 180, 193, 26);
				g.SetColor(255, 255, 255);
				// The message switches between the new rank and the stamina text every
				// TYPE_BUILD_INFO loop counts.
				g.DrawString((loopCounter_ / TYPE_BUILD_INFO % 2 != 0 ?  
				              StringUtil.Replace(Language.TranslateText("船団ランクが<0>になった!", true), 
				                                 string.Empty + apdat_.player_.GetStaminaRank()) :
				              Language.TranslateText("ｽﾀﾐﾅが全回復した!", true)), 120, 187, 2);
			}
		}

		public static SubForm CreateOpenLandArea(LandArea area) {
			SubForm form = new SubForm(TYPE_OPEN_LAND_AREA);
			form.landArea_ = area;
			return form;
		}

		private void InitOpenLandArea() {
			// The first chip with searchParent_ 0 becomes the reference point for distances.
			Vector chips = apdat_.player_.GetLandMap().GetAreaChips(landArea_);
			game.map.LandChip sc = null;
			for (int n = 0; n < chips.Size(); n++) {
				game.map.LandChip lc = (game.map.LandChip)chips.ElementAt(n);
				if (lc.searchParent_ == 0) {
					sc = lc;
					break;
				}
			}
			ary1_ = new Vector();
			for (int n = 0; n < chips.Size(); n++) {
				game.map.LandChip lc = (game.map.LandChip)chips.ElementAt(n);
				int x = lc.GetDrawX();
				int y = lc.GetDrawY();
				int ax = lc.GetAX();
				int ay = lc.GetAY();
				int xdis = JMath.Abs(sc.GetAX() - ax);
				int ydis = JMath.Abs(sc.GetAY() - ay);
				int dist = xdis + ydis;
				// Each record holds the draw x and y, two zero slots, the area x and y, and the
				// Manhattan distance. A chip at (5,1) with the reference at (2,3) gets 3+2=5.
				ary1_.AddElement(new int[]{ x, y, 0, 0, ax, ay, dist });
			}
			// Sorts the records by distance, closest first, by swapping in place, so distances 5,
			// 0, 3 end as 0, 3, 5.
			for (int n = 0; n < ary1_.Size() - 1; n++) {
				for (int m = ary1_.Size() - 1; n < m; m--) {
					int[] intAry = (int[])ary1_.ElementAt(n);
					int[] intAry2 = (int[])ary1_.ElementAt(m);
					if (intAry[6] > intAry2[6]) {
						ary1_.SetElementAt(intAry2, n);
						ary1_.SetElementAt(intAry, m);
					}
				}
			}
			// The map scale is set and the background dimming is turned off. No SetEvent call
			// happens here.
			apdat_.frmGame_.SetScale(TYPE_MEDAL_HISTORY);
			backAlpha_ = false;
		}
	}
}
