using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using game;
using java.io;

namespace main
{
	public partial class AppData : SaveRecorder
	{
		//------------------------ 数値 ------------------------

		public static int Clamp(int v, int min, int max)
		{
			return v < min ? min : (max < v ? max : v);
		}

		public static long Clamp(long v, long min, long max)
		{
			return v < min ? min : (max < v ? max : v);
		}

		public static float Clamp(float v, float min, float max)
		{
			return v < min ? min : (max < v ? max : v);
		}

		/// <summary>v, raised to min when it is below it.</summary>
		public static int ClampMin(int v, int min)
		{
			return v < min ? min : v;
		}

		/// <summary>v, lowered to max when it is above it.</summary>
		public static int ClampMax(int v, int max)
		{
			return max < v ? max : v;
		}

		public static int Max(int a, int b)
		{
			return a < b ? b : a;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		/// <summary>The number with a comma every three digits ("12,345").</summary>
		public static string CommaSeparate(long value)
		{
			string digits = (value < 0 ? -value : value).ToString();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < digits.Length; i++)
			{
				if (0 < i && (digits.Length - i) % 3 == 0)
				{
					sb.Append(',');
				}
				sb.Append(digits[i]);
			}
			return (value < 0 ? "-" : "") + sb.ToString();
		}

		public static void Gc()
		{
			System.GC.Collect();
		}

		/// <summary>Replaces the &lt;0&gt;, &lt;1&gt;… placeholders with the tab-separated arguments.</summary>
		public string Replace(string text, string args)
		{
			return StringUtil.Replace(text, args);
		}

		/// <summary>"&amp;name=value" for a query, or "" when the value is null.</summary>
		public string MakeQuery(string name, string value)
		{
			return value == null ? "" : name + System.Net.WebUtility.UrlEncode(value);
		}

		public string GetProperty(string key)
		{
			return IApplication.GetCurrentApp().GetProperty(key);
		}

		/// <summary>A calendar set to the given time in milliseconds.</summary>
		public java.util.JCalendar GetCalendar(long millis)
		{
			java.util.JCalendar cal = java.util.JCalendar.GetInstance();
			cal.SetTimeInMillis(millis);
			return cal;
		}

		/// <summary>{year, month (1-12), day, weekday, hour, minute} of the game clock now.</summary>
		public int[] GetCalendar2()
		{
			return GetCalendar2(player_ != null ? player_.GetTime() * 1000L : ClockTime.GetTime(), false);
		}

		/// <summary>{year, month (1-12), day, weekday, hour, minute} of a time in milliseconds; the
		/// result is the shared getCalendar_result array. zeroMonth keeps the month 0-based.</summary>
		public int[] GetCalendar2(long millis, bool zeroMonth)
		{
			java.util.JCalendar cal = GetCalendar(millis);
			if (getCalendar_result == null)
			{
				getCalendar_result = new int[6];
			}
			getCalendar_result[0] = cal.Get(java.util.JCalendar.YEAR);
			getCalendar_result[1] = cal.Get(java.util.JCalendar.MONTH) + (zeroMonth ? 0 : 1);
			getCalendar_result[2] = cal.Get(java.util.JCalendar.DAY_OF_MONTH);
			getCalendar_result[3] = cal.Get(7);
			getCalendar_result[4] = cal.Get(java.util.JCalendar.HOUR_OF_DAY);
			getCalendar_result[5] = cal.Get(java.util.JCalendar.MINUTE);
			return getCalendar_result;
		}

		/// <summary>
		/// The corner of a move from (x1,y1) to (x2,y2) along the isometric axes (2:1 slopes): the
		/// first leg follows the down-right axis (slope +1/2), or with side the down-left one (slope
		/// -1/2), and the second the other. The result is the shared crossPointTmp_ array.
		/// </summary>
		public int[] GetCrossPoint(int x1, int y1, int x2, int y2, bool side)
		{
			int x = side ? (x1 + x2) / 2 - (y2 - y1) : (x1 + x2) / 2 + (y2 - y1);
			crossPointTmp_[0] = x;
			crossPointTmp_[1] = side ? y1 - (x - x1) / 2 : y1 + (x - x1) / 2;
			return crossPointTmp_;
		}

		//------------------------ 設定 ------------------------

		/// <summary>The screen quality setting (SAVEI_QUALITY) is high: blends and extra layers are drawn.</summary>
		public bool CheckQuality()
		{
			return save_ != null && save_.ints[SAVEI_QUALITY] == QUALITY_HI;
		}

		/// <summary>The observation mode setting is on (SYSSAVEI_VIEW_MODE is YES).</summary>
		public bool IsViewMode()
		{
			return sysSave_.ints[SYSSAVEI_VIEW_MODE] == YES;
		}

		/// <summary>The subscription is bought (SYSSAVEI_SUBSCRIPTION_ENABLE is YES).</summary>
		public bool IsSubscriptionBonus()
		{
			return sysSave_.ints[SYSSAVEI_SUBSCRIPTION_ENABLE] == YES;
		}

		/// <summary>The server has flagged this player (ban_).</summary>
		public bool IsCheater()
		{
			return ban_.Get() != 0;
		}

		public long GetHighScore()
		{
			return sysSave_.lngs[SYSSAVEL_HIGHSCORE];
		}

		public void SetHighScore(long score)
		{
			if (sysSave_.lngs[SYSSAVEL_HIGHSCORE] < score)
			{
				sysSave_.lngs[SYSSAVEL_HIGHSCORE] = score;
			}
		}

		//------------------------ メダル ------------------------

		public int GetMedal()
		{
			return system.coin.MyCoin.GetInstance().GetCoin();
		}

		/// <summary>Medals the player held before the coin ledger (player's medal point).</summary>
		public int GetOldMedalNum()
		{
			return player_ == null ? 0 : player_.GetResearchPoint(Player.POINT_MEDAL);
		}

		/// <summary>Adds medals to the ledger with a log type (GameHistory.TYPE_*) and its values.</summary>
		public void AddMedal(int num, int logType, params int[] logParams)
		{
			system.coin.MyCoin.GetInstance().AddCoin(num, logType, logParams);
		}

		/// <summary>Adds bought medals (a billing item) to the ledger.</summary>
		public void AddMedal(int num, system.billing.ui.BillingItem item)
		{
			system.coin.MyCoin.GetInstance().AddCoin(num, item);
		}

		//------------------------ フォーム ------------------------

		public bool Push(FormBase form)
		{
			return FormManager.GetInstance().Push(form);
		}

		public bool IsTopForm(FormBase form)
		{
			return FormManager.GetInstance().GetTopForm() == form;
		}

		/// <summary>Pops every form above the game form.</summary>
		public bool RemoveAllMenuForms()
		{
			FormManager fm = FormManager.GetInstance();
			while (1 < fm.GetFormsNum() && fm.GetTopForm() != frmGame_)
			{
				fm.Pop(fm.GetTopForm());
			}
			return true;
		}

		/// <summary>The soft key labelled label (AppData.softLabels_ index) of the top form was pushed.</summary>
		public bool IsPushSoftLabel(int label)
		{
			MyFormBase top = FormManager.GetInstance().GetTopForm() as MyFormBase;
			return top != null && top.IsPushSoftLabel(label);
		}

		//------------------------ イベント ------------------------

		/// <summary>Starts fixed event id (eventList_); rep fills its &lt;0&gt;… placeholders.</summary>
		public bool StartEvent(int id)
		{
			return StartEvent(id, -99, 0, "");
		}

		public bool StartEvent(int id, string rep)
		{
			return StartEvent(id, -99, 0, rep);
		}

		/// <summary>
		/// Runs fixed event id through its ExeEvent (which stocks its forms for ExeEvent(formId));
		/// the talks take their speakers from the talk data (charType -99). False when there is no
		/// such event or it may not run again.
		/// </summary>
		public bool StartEvent(int id, int charType, int talkChar, string rep)
		{
			if (eventList_ == null || id < 0 || eventList_.Length <= id || eventList_[id] == null)
			{
				return false;
			}
			return eventList_[id].ExeEvent(rep);
		}

		/// <summary>
		/// While the form formId is on top: pushes the next stocked event form (eventFormStock_) over
		/// it, else the step of a net or friend battle under way (NetBattleManager.ProNetBattle,
		/// ProFriendBattle), else the player's next queued event (Player.ProEvent), else the net
		/// battle's weekly report and rank-up (NetBattleManager.ProRankUp); true when one ran.
		/// </summary>
		public bool ExeEvent(int formId)
		{
			FormBase top = FormManager.GetInstance().GetTopForm();
			if (top == null || top.GetId() != formId)
			{
				return false;
			}
			if (eventFormStock_.Size() <= 0)
			{
				return player_.netManager_.ProNetBattle(top) || player_.netManager_.ProFriendBattle(top) || player_.ProEvent(top) || player_.netManager_.ProRankUp(top);
			}
			FormBase form = (FormBase)eventFormStock_.ElementAt(0);
			eventFormStock_.RemoveElementAt(0);
			return Push(form);
		}

		//------------------------ 人 ------------------------

		/// <summary>Number of crew (characters, not monsters) with the job jobID.</summary>
		public int GetHumanSizeByZhiye(int jobID)
		{
			int n = 0;
			for (int i = 0; i < humans_[HUMAN_CREW].Size(); i++)
			{
				Character ch = ((Human)humans_[HUMAN_CREW].ElementAt(i)).crew_ as Character;
				if (ch != null && ch.jobID_ == jobID)
				{
					n++;
				}
			}
			return n;
		}

		/// <summary>The crew who can build (carpenters) and are not at a building site.</summary>
		public java.util.Vector GetShipInCarpenter()
		{
			java.util.Vector list = new java.util.Vector();
			for (int i = 0; i < humans_[HUMAN_CREW].Size(); i++)
			{
				Human h = (Human)humans_[HUMAN_CREW].ElementAt(i);
				Character ch = h.crew_ as Character;
				if (ch != null && ch.IsCarpenter() && h.wharfBuildAreaID_ < 0)
				{
					list.AddElement(h);
				}
			}
			return list;
		}

		/// <summary>
		/// The last queue slot taken by the merchants (type 0) waiting at the shop cell (ax, ay) of
		/// storey level; -1 when nobody waits there.
		/// </summary>
		public int GetVisitMerchantLastLineQueueIndex(int type, int level, int ax, int ay)
		{
			int last = -1;
			for (int i = 0; i < merchants_.Size(); i++)
			{
				Merchant m = merchants_.ElementAt(i);
				if (m.visitLevel_ == level && m.visitChipAx_ == ax && m.visitChipAy_ == ay && last < m.visitQueueIndex_)
				{
					last = m.visitQueueIndex_;
				}
			}
			return last;
		}

		/// <summary>
		/// Screen position of queue slot index in front of the shop cell (ax, ay): the cell
		/// VISIT_QUEUE_OFFSET[index] turned to face dir (up, right, down, left). The result is the
		/// shared getVisitOrderPosition_tmp array.
		/// </summary>
		public int[] GetVisitOrderPosition(game.map.MapBase map, int ax, int ay, int index, int dir)
		{
			int ox = VISIT_QUEUE_OFFSET[index][0];
			int oy = VISIT_QUEUE_OFFSET[index][1];
			int[] turned = dir == 1 ? new int[] { -oy, ox } : dir == 2 ? new int[] { -ox, -oy } : dir == 3 ? new int[] { oy, -ox } : new int[] { ox, oy };
			int[] center = map.GetCellCenter(ax + turned[0], ay + turned[1]);
			getVisitOrderPosition_tmp[0] = center[0];
			getVisitOrderPosition_tmp[1] = center[1];
			return getVisitOrderPosition_tmp;
		}

		//------------------------ サウンド ------------------------

		/// <summary>
		/// Plays BGM id on the BGM channel, looping except the intros; -1 stops it. The track that
		/// is already playing goes on (the game form asks for its track every frame).
		/// </summary>
		public void PlayBgm(int id)
		{
			SoundPlayer sp = SoundPlayer.GetInstance();
			if (id < 0 || resSound_ == null || resSound_.sound == null || resSound_.sound.Length <= id || resSound_.sound[id] == null)
			{
				sp.Stop(SoundPlayer.BGM);
				playBgm_ = -1;
				return;
			}
			if (id == playBgm_ && resSound_.sound[id].GetState() != SoundAdapter.STOPPED)
			{
				return;
			}
			bool loop = id != RESSND_BGM_MAIN_INTRO && id != RESSND_BGM_BATLLE_INTRO && id != RESSND_BGM_TITLE_MAE;
			sp.Play(resSound_.sound[id], SoundPlayer.BGM, loop);
			playBgm_ = id;
		}

		/// <summary>The BGM last started by PlayBgm, -1 for none.</summary>
		int playBgm_ = -1;

		/// <summary>Plays sound effect id once on the SE channel.</summary>
		public void PlaySe(int id)
		{
			if (resSound_ == null || resSound_.sound == null || id < 0 || resSound_.sound.Length <= id || resSound_.sound[id] == null)
			{
				return;
			}
			playSeCount_++;
			SoundPlayer.GetInstance().Play(resSound_.sound[id], SoundPlayer.SE, false);
		}

		//------------------------ エフェクト ------------------------

		public int GetEffectMaxFrame(int seb)
		{
			return resEffect_.seb[seb].GetMaxFrame();
		}

		/// <summary>True on the first frame of each run of effect seb (the frame that hits).</summary>
		public bool CheckEffectHit(int seb, int frame)
		{
			return frame % GetEffectMaxFrame(seb) == 0;
		}

		public void DrawEffect(Graphics g, float x, float y, int seb, int frame)
		{
			resEffect_.DrawSeb(g, x, y, seb, frame % GetEffectMaxFrame(seb));
		}

		/// <summary>flipH/flipV are accepted for the callers' sake; the effect sheets face one way.</summary>
		public void DrawEffect(Graphics g, float x, float y, int seb, int frame, bool flipH, bool flipV)
		{
			DrawEffect(g, x, y, seb, frame);
		}

		/// <summary>Adds a one-shot effect (EFFECT_* record) on map mapID at (x, y).</summary>
		public void AddEffect(int id, int mapID, int x, int y, int seb)
		{
			int[] eff = new int[EFFECT_END];
			eff[EFFECT_ID] = id;
			eff[EFFECT_MAP_ID] = mapID;
			eff[EFFECT_X] = x;
			eff[EFFECT_Y] = y;
			eff[EFFECT_SEB] = seb;
			effect_.AddElement(eff);
		}

		/// <summary>Advances the effects and drops those that have played through.</summary>
		public void UpdataEffect()
		{
			for (int i = effect_.Size() - 1; 0 <= i; i--)
			{
				int[] eff = (int[])effect_.ElementAt(i);
				if (GetEffectMaxFrame(eff[EFFECT_SEB]) <= ++eff[EFFECT_FRAME])
				{
					effect_.RemoveElementAt(i);
				}
			}
		}

		/// <summary>Puts the effects of the given map into z list 0.</summary>
		public void RegistZSortEffect(game.map.MapBase map, int ofsX, int ofsY)
		{
			for (int i = 0; i < effect_.Size(); i++)
			{
				int[] eff = (int[])effect_.ElementAt(i);
				if (eff[EFFECT_MAP_ID] == map.baseType_)
				{
					InsertGameObject(ZLIST_NORMAL, GOBJTYPE_EFFECT, eff[EFFECT_ID], int.MaxValue, eff[EFFECT_SEB], eff[EFFECT_FRAME], eff[EFFECT_X] + ofsX, eff[EFFECT_Y] + ofsY);
				}
			}
		}

		//------------------------ ポップアップ ------------------------

		public void AddPopup(string text)
		{
			AddPopup(text, -1, -1);
		}

		/// <summary>Queues a popup message; x -1 centres it, y -1 puts it at the default height.</summary>
		public void AddPopup(string text, int x, int y)
		{
			popupBuff_.AddElement(new object[] { text, new int[] { x, y, 0 } });
		}

		public void RemoveAllPopup()
		{
			popupBuff_.RemoveAllElements();
		}

		/// <summary>Advances the front popup; it leaves after POPUP_TIME frames.</summary>
		public void UpdataPopup()
		{
			if (popupBuff_.Size() <= 0)
			{
				return;
			}
			int[] p = (int[])((object[])popupBuff_.ElementAt(0))[1];
			if (POPUP_TIME <= ++p[2])
			{
				popupBuff_.RemoveElementAt(0);
			}
		}

		/// <summary>Draws the front popup on a balloon (resCom_ popup seb), offset by (ofsX, ofsY).</summary>
		public void DrawPopup(Graphics g, int ofsX, int ofsY)
		{
			if (popupBuff_.Size() <= 0)
			{
				return;
			}
			object[] pop = (object[])popupBuff_.ElementAt(0);
			int[] p = (int[])pop[1];
			int x = (p[0] == -1 ? 120 : p[0]) + ofsX;
			int y = (p[1] == -1 ? 0 : p[1]) + ofsY;
			resCom_.DrawSeb(g, x, y, RESCOM_SEB_POPUP, 0);
			g.SetColor(COLOR_FONT_BLACK);
			g.DrawString((string)pop[0], x, y + 4, Graphics.HCENTER);
		}

		const int POPUP_TIME = 60;

		//------------------------ Zソート ------------------------

		public void ClearZSortObjects()
		{
			for (int i = 0; i < gameObjectSize_.Length; i++)
			{
				gameObjectSize_[i] = 0;
			}
		}

		public void InsertGameObject(int list, int type, int depth, int x, int y, object obj)
		{
			InsertGameObject(list, type, 0, depth, 0, 0, x, y, 0, 0, obj);
		}

		public void InsertGameObject(int list, int type, int depth, int seb, int frame, int x, int y, object obj)
		{
			InsertGameObject(list, type, 0, depth, seb, frame, x, y, 0, 0, obj);
		}

		public void InsertGameObject(int list, int type, int id, int depth, int seb, int frame, int x, int y)
		{
			InsertGameObject(list, type, id, depth, seb, frame, x, y, 0, 0, null);
		}

		public void InsertGameObject(int list, int type, int id, int depth, int seb, int frame, int x, int y, int flag)
		{
			InsertGameObject(list, type, id, depth, seb, frame, x, y, flag, 0, null);
		}

		public void InsertGameObject(int list, int type, int id, int depth, int seb, int frame, int x, int y, int flag, int layer)
		{
			InsertGameObject(list, type, id, depth, seb, frame, x, y, flag, layer, null);
		}

		/// <summary>
		/// Adds one object (a GOBJP_ record, plus obj for objects that draw themselves) to z list
		/// list; the list grows when full.
		/// </summary>
		public void InsertGameObject(int list, int type, int id, int depth, int seb, int frame, int x, int y, int flag, int layer, object obj)
		{
			int n = gameObjectSize_[list];
			if (gameObjects_[list].Length <= n)
			{
				int[][] objs = new int[n * 2][];
				object[] opts = new object[n * 2];
				System.Array.Copy(gameObjects_[list], objs, n);
				System.Array.Copy(gameOptObj_[list], opts, n);
				for (int i = n; i < objs.Length; i++)
				{
					objs[i] = new int[GOBJP_END];
				}
				gameObjects_[list] = objs;
				gameOptObj_[list] = opts;
			}
			int[] o = gameObjects_[list][n];
			o[GOBJP_TYPE] = type;
			o[GOBJP_ID] = id;
			o[GOBJP_DEPTH] = depth;
			o[GOBJP_SEB] = seb;
			o[GOBJP_FRAME] = frame;
			o[GOBJP_X] = x;
			o[GOBJP_Y] = y;
			o[GOBJP_FLAG] = flag;
			o[GOBJP_LAYER] = layer;
			o[GOBJP_ALPHA] = 255;
			o[GOBJP_INDEX] = n;
			gameOptObj_[list][n] = obj;
			gameObjectSize_[list] = n + 1;
		}

		/// <summary>Sorts z list list by depth, keeping insertion order among equals.</summary>
		public void Zsort(int list)
		{
			int n = gameObjectSize_[list];
			int[][] objs = gameObjects_[list];
			object[] opts = gameOptObj_[list];
			int[] order = new int[n];
			for (int i = 0; i < n; i++)
			{
				order[i] = i;
			}
			System.Array.Sort(order, (a, b) => objs[a][GOBJP_DEPTH] != objs[b][GOBJP_DEPTH]
				? objs[a][GOBJP_DEPTH].CompareTo(objs[b][GOBJP_DEPTH]) : a.CompareTo(b));
			int[][] sortedObjs = new int[n][];
			object[] sortedOpts = new object[n];
			for (int i = 0; i < n; i++)
			{
				sortedObjs[i] = objs[order[i]];
				sortedOpts[i] = opts[order[i]];
			}
			System.Array.Copy(sortedObjs, objs, n);
			System.Array.Copy(sortedOpts, opts, n);
		}

		/// <summary>
		/// Draws z list list in order; typeBits selects object types (bit 1 &lt;&lt; GOBJTYPE_*, -1 all).
		/// clear empties the list afterwards.
		/// </summary>
		public void DrawZSortObjects(Graphics g, int list, int typeBits, bool clear)
		{
			for (int i = 0; i < gameObjectSize_[list]; i++)
			{
				int[] o = gameObjects_[list][i];
				if ((typeBits & (1 << o[GOBJP_TYPE])) == 0)
				{
					continue;
				}
				DrawGameObject(g, o, gameOptObj_[list][i]);
			}
			if (clear)
			{
				gameObjectSize_[list] = 0;
			}
		}

		/// <summary>
		/// Draws one z-sort object: the object itself (a ship's hull, crew, fighters, chips, drop
		/// items) or a sprite. A large monster is registered in pieces (GOBJTYPE_DECK_FIGHTER_DIV,
		/// key in GOBJP_SEB) and drawn once, with its first piece.
		/// </summary>
		void DrawGameObject(Graphics g, int[] o, object obj)
		{
			int x = o[GOBJP_X];
			int y = o[GOBJP_Y];
			if (obj is Ship)
			{
				((Ship)obj).deck_.DrawBody(g, x, y);
			}
			else if (obj is Human)
			{
				((Human)obj).Draw(g, x, y);
			}
			else if (obj is DeckFighter)
			{
				if (o[GOBJP_TYPE] != GOBJTYPE_DECK_FIGHTER_DIV || o[GOBJP_SEB] == 0)
				{
					((DeckFighter)obj).Draw(g, x, y);
				}
			}
			else if (obj is SearchFighter)
			{
				((SearchFighter)obj).Draw(g, x, y);
			}
			else if (obj is game.map.LandChip)
			{
				((game.map.LandChip)obj).Draw(g, x, y, o[GOBJP_FRAME]);
			}
			else if (obj is game.map.ChipBase)
			{
				((game.map.ChipBase)obj).Draw(g, x, y);
			}
			else if (obj is data.DropItem)
			{
				((data.DropItem)obj).DrawCenter(g, 0, x, y);
			}
			else if (obj == null)
			{
				DrawGameObjectSeb(g, o, x, y);
			}
		}

		/// <summary>A z-sort object that is a sprite: seb/frame of the resource set of its type.</summary>
		void DrawGameObjectSeb(Graphics g, int[] o, int x, int y)
		{
			switch (o[GOBJP_TYPE])
			{
				case GOBJTYPE_EFFECT:
					DrawEffect(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_SHIP_IN_CHIP:
					shipInChipModel_[o[GOBJP_ID]].Draw(g, x, y, o[GOBJP_FRAME], o[GOBJP_LAYER]);
					break;
				case GOBJTYPE_COM:
					resCom_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_GAME:
				case GOBJTYPE_WHARF_HIDE:
					resGame_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_DECK_BASE:
				case GOBJTYPE_DECK_SLOPE:
					resDeckBase_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_DECK_BUILD:
					resDeckObj_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_LAND_CHIP:
				case GOBJTYPE_LAND_SEARCH:
				case GOBJTYPE_LAND_SEARCH_SELECT:
					resLandMap_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_WHARF_CHIP:
				case GOBJTYPE_WHARF_CHIP_HEIGHT:
					resWharfChip_.DrawSeb(g, x, y, o[GOBJP_SEB], o[GOBJP_FRAME]);
					break;
				case GOBJTYPE_MERCHANT:
					merchants_.ElementAt(o[GOBJP_ID]).Draw(g, x, y);
					break;
			}
		}

		//------------------------ 描画 ------------------------

		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, FormBase form, int frame)
		{
			return DrawCommand(null, g, str, x, y, anchor, active, margin, cursor, form, frame, COLOR_SELECT_TEXT);
		}

		/// <summary>
		/// Draws value with the digit sheet resCom_ seb (frame = digit); space adds pixels between
		/// digits, anchor is a Graphics anchor (left by default).
		/// </summary>
		public void DrawNumImage(Graphics g, int seb, long value, int x, int y)
		{
			DrawNumImage(g, seb, value, x, y, 0, Graphics.LEFT);
		}

		public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int space)
		{
			DrawNumImage(g, seb, value, x, y, space, Graphics.LEFT);
		}

		public void DrawNumImage(Graphics g, int seb, long value, int x, int y, int space, int anchor)
		{
			DrawNumImage(g, seb, "", value, "", x, y, space, anchor);
		}

		/// <summary>As DrawNumImage with text before and after the number.</summary>
		public void DrawNumImage(Graphics g, int seb, string prefix, long value, string suffix, int x, int y, int space, int anchor)
		{
			DrawNumImage(g, seb, prefix + value + suffix, x, y, space, anchor);
		}

		public void DrawNumImage(Graphics g, int seb, string text, int x, int y)
		{
			DrawNumImage(g, seb, text, x, y, 0, Graphics.LEFT);
		}

		/// <summary>
		/// Draws a string of digits and signs with the digit sheet; a sign (NUM_IMAGE_SIGNS) is the
		/// frame 10 + its index.
		/// </summary>
		public void DrawNumImage(Graphics g, int seb, string text, int x, int y, int space, int anchor)
		{
			int w = resCom_.seb[seb].GetSprite(0, 0)[4] + space;
			int total = w * text.Length - space;
			if ((anchor & Graphics.RIGHT) != 0)
			{
				x -= total;
			}
			else if ((anchor & Graphics.HCENTER) != 0)
			{
				x -= total / 2;
			}
			for (int i = 0; i < text.Length; i++)
			{
				int frame = '0' <= text[i] && text[i] <= '9' ? text[i] - '0' : 10 + NUM_IMAGE_SIGNS.IndexOf(text[i]);
				resCom_.DrawSeb(g, x + i * w, y, seb, frame % resCom_.seb[seb].GetMaxFrame());
			}
		}

		const string NUM_IMAGE_SIGNS = ":/-+%";

		/// <summary>
		/// Draws sprite spriteIdx (-1 the whole frame) of seb/frame repeated across width pixels
		/// from x, scrolled by offset.
		/// </summary>
		public void DrawRepeat(Graphics g, ResourceManager res, int seb, int frame, int x, int y, int spriteIdx, int width, int offset)
		{
			int[] rect = res.seb[seb].GetBoundingRect();
			int w = spriteIdx < 0 ? rect[2] : res.seb[seb].GetSprite(frame, spriteIdx)[4];
			if (w <= 0)
			{
				return;
			}
			int start = offset % w;
			if (0 < start)
			{
				start -= w;
			}
			g.SetClip(x, y - 1000, width, 2000);
			for (int px = x + start; px < x + width; px += w)
			{
				if (spriteIdx < 0)
				{
					res.DrawSeb(g, px, y, seb, frame);
				}
				else
				{
					res.DrawSeb(g, px, y, seb, frame, spriteIdx);
				}
			}
			g.ClearClip();
		}

		/// <summary>DrawRepeat with every tile drawn scaled by scaleX/scaleY.</summary>
		public void DrawScaleRepeat(Graphics g, ResourceManager res, int seb, int frame, int spriteIdx, int x, int y, int width, int offset, int scaleX, int scaleY)
		{
			int[] sp = res.seb[seb].GetSprite(frame, spriteIdx);
			int w = sp[4] * scaleX;
			if (w <= 0)
			{
				return;
			}
			int start = offset % w;
			if (0 < start)
			{
				start -= w;
			}
			for (int px = x + start; px < x + width; px += w)
			{
				g.DrawScaledImage(res.img[sp[1]], px + sp[6] * scaleX, y + sp[7] * scaleY, sp[4] * scaleX, sp[5] * scaleY, sp[2], sp[3], sp[4], sp[5]);
			}
		}

		/// <summary>Draws the first sprite of seb/frame (a resCom_ or resGame_ seb) stretched to w x h
		/// (-1 keeps that side).</summary>
		public void DrawSebScale(Graphics g, int x, int y, Seb seb, int frame, int w, int h)
		{
			int[] sp = seb.GetSprite(frame, 0);
			if (sp[1] < 0)
			{
				return;
			}
			Image[] img = 0 <= System.Array.IndexOf(resCom_.seb, seb) ? resCom_.img : resGame_.img;
			g.DrawScaledImage(img[sp[1]], x + sp[6], y + sp[7], w < 0 ? sp[4] : w, h < 0 ? sp[5] : h, sp[2], sp[3], sp[4], sp[5]);
		}

		/// <summary>Draws the goods icon goods (resCom_ goods seb).</summary>
		public void DrawShopGoods(Graphics g, int x, int y, int goods)
		{
			resCom_.DrawSeb(g, x, y, RESCOM_SEB_GOODS, goods % resCom_.seb[RESCOM_SEB_GOODS].GetMaxFrame());
		}

		/// <summary>The subscription advert (resWindow_ seb) centred at x; type picks its frame.</summary>
		public void DrawSubscriptionAd(Graphics g, int x, int y, int type)
		{
			int[] r = resWindow_.seb[RESWINDOW_SEB_SUBSCRIPTION_AD].GetBoundingRect();
			int frame = type % resWindow_.seb[RESWINDOW_SEB_SUBSCRIPTION_AD].GetMaxFrame();
			resWindow_.DrawSeb(g, x - r[2] / 2, y, RESWINDOW_SEB_SUBSCRIPTION_AD, frame);
			drawSubscriptionAd_tmp[0] = x - r[2] / 2;
			drawSubscriptionAd_tmp[1] = y;
			drawSubscriptionAd_tmp[2] = r[2];
			drawSubscriptionAd_tmp[3] = r[3];
		}

		/// <summary>A scroll bar: track at x..x+w, y..y+h; the knob shows pos of max with visible rows.</summary>
		public void DrawVerticalScroll(Graphics g, int x, int y, int w, int h, int pos, int max, int visible)
		{
			g.SetColor(COLOR_FONT_GRAY);
			g.FillRect(x, y, w, h);
			int rows = max + 1;
			if (rows <= visible || max <= 0)
			{
				return;
			}
			int knobH = ClampMin(h * visible / rows, 4);
			int knobY = y + (h - knobH) * Clamp(pos, 0, rows - visible) / (rows - visible);
			g.SetColor(COLOR_COMMAND_BG);
			g.FillRect(x, knobY, w, knobH);
		}

		/// <summary>A plain box: filled with the command colour and outlined.</summary>
		public void DrawBox(Graphics g, int x, int y, int w, int h)
		{
			g.SetColor(COLOR_COMMAND_BG);
			g.FillRect(x, y, w, h);
			g.SetColor(COLOR_FONT_BLACK);
			g.DrawRect(x, y, w - 1, h - 1);
		}

		/// <summary>An inner box (white fill, ruled outline) inside a window.</summary>
		public void DrawSubBox(Graphics g, int x, int y, int w, int h)
		{
			g.SetColor(COLOR_FONT_WHITE);
			g.FillRect(x, y, w, h);
			g.SetColor(COLOR_RULED_LINE);
			g.DrawRect(x, y, w - 1, h - 1);
		}

		/// <summary>The four corner pieces (resWindow_ box-corner seb, sprites 0-3) of a box.</summary>
		public void DrawBoxCorner(Graphics g, int x, int y, int w, int h)
		{
			Seb seb = resWindow_.seb[RESWINDOW_SEB_BOX_CORNER];
			int[] sp = seb.GetSprite(0, 0);
			int cw = sp[4];
			int ch = sp[5];
			resWindow_.DrawSeb(g, x, y, RESWINDOW_SEB_BOX_CORNER, 0, 0);
			resWindow_.DrawSeb(g, x + w - cw, y, RESWINDOW_SEB_BOX_CORNER, 0, 1 % seb.GetSprites(0).Length);
			resWindow_.DrawSeb(g, x, y + h - ch, RESWINDOW_SEB_BOX_CORNER, 0, 2 % seb.GetSprites(0).Length);
			resWindow_.DrawSeb(g, x + w - cw, y + h - ch, RESWINDOW_SEB_BOX_CORNER, 0, 3 % seb.GetSprites(0).Length);
		}

		/// <summary>The window background (resWindow_ back colour) with its corners.</summary>
		public void DrawWindowBack(Graphics g, int x, int y, int w, int h)
		{
			g.SetColor(COLOR_SELECT_BG);
			g.FillRect(x, y, w, h);
			DrawBoxCorner(g, x, y, w, h);
		}

		public void DrawWindow(Graphics g, int w, int h, int x, int y, string title, bool back)
		{
			DrawWindow(g, w, h, x, y, title, back, false, false);
		}

		public void DrawWindow(Graphics g, int w, int h, int x, int y, string title, bool back, bool frame)
		{
			DrawWindow(g, w, h, x, y, title, back, frame, false);
		}

		/// <summary>
		/// A w x h window centred on the screen and moved by (x, y), titled title; back fills its
		/// background, frame draws the outline, sub the inner box.
		/// </summary>
		public void DrawWindow(Graphics g, int w, int h, int x, int y, string title, bool back, bool frame, bool sub)
		{
			int left = (240 - w) / 2 + x;
			int top = (240 - h) / 2 + y;
			if (back)
			{
				DrawWindowBack(g, left, top, w, h);
			}
			if (frame)
			{
				g.SetColor(COLOR_FONT_BLACK);
				g.DrawRect(left, top, w - 1, h - 1);
			}
			if (sub)
			{
				DrawSubBox(g, left + 4, top + 16, w - 8, h - 20);
			}
			if (title != null && 0 < title.Length)
			{
				g.SetColor(COLOR_FONT_BLACK);
				g.DrawString(title, left + w / 2, top + 2, Graphics.HCENTER);
			}
		}

		//------------------------ セーブ ------------------------

		/// <summary>The take-over data of a finished game is stored (SYSSAVEB_PLAYER).</summary>
		public bool IsTakeData()
		{
			return sysSave_.bins[SYSSAVEB_PLAYER] != null && 0 < sysSave_.bins[SYSSAVEB_PLAYER].Length;
		}

		/// <summary>Takes over the stored data of the last game into the new player.</summary>
		public void LoadNextGame()
		{
			player_.LoadTakeData(new ByteArrayInputStream(sysSave_.bins[SYSSAVEB_PLAYER]));
		}

		/// <summary>Marks that the medals of a take-over are to be set again.</summary>
		public void ReturnSetMedal()
		{
			returnSetMedalFlag_ = true;
		}

		/// <summary>
		/// Writes the current game into its slot record (store 0, record currentSaveSlot_, and the
		/// mirror record): each GetDataList table into its save_ bin (count, then every entry's
		/// Save), the player into SAVEB_PLAYER, the crew into SAVEB_HUMAN (count, then each
		/// Human's Save), the lottery, the cheer commands, the old crews, the edited forces and the
		/// service's game data into theirs; the slot's previous data goes to the backup record first. Then the slot summary
		/// goes into the system save.
		/// </summary>
		void _saveGame()
		{
			system.BririlinService.GetInstance().OnSaveGameBegin();
			// The data written below has the added fields, which the loaders read only when these are 0.
			save_.ints[SAVEI_ADD_SAVE_DATA] = 0;
			save_.ints[SAVEI_CHEER_ADD_LOAD] = 0;
			foreach (object[] pair in GetDataList())
			{
				data.BaseData[] list = (data.BaseData[])pair[0];
				ByteArrayOutputStream os = new ByteArrayOutputStream();
				StreamUtil.WriteInt(os, list.Length);
				for (int i = 0; i < list.Length; i++)
				{
					list[i].Save(os);
				}
				save_.bins[((java.lang.JInteger)pair[1]).IntValue()] = os.ToByteArray();
			}
			ByteArrayOutputStream pos = new ByteArrayOutputStream();
			player_.Save(pos);
			save_.bins[SAVEB_PLAYER] = pos.ToByteArray();
			ByteArrayOutputStream hos = new ByteArrayOutputStream();
			StreamUtil.WriteInt(hos, humans_[HUMAN_CREW].Size());
			for (int i = 0; i < humans_[HUMAN_CREW].Size(); i++)
			{
				((Human)humans_[HUMAN_CREW].ElementAt(i)).Save(hos);
			}
			save_.bins[SAVEB_HUMAN] = hos.ToByteArray();
			ByteArrayOutputStream los = new ByteArrayOutputStream();
			player_.SaveLottery(los);
			save_.bins[SAVEB_LOTTERY_LIST] = los.ToByteArray();
			ByteArrayOutputStream cos = new ByteArrayOutputStream();
			player_.SaveCheerCommand(cos);
			save_.bins[SAVEB_CHEER_COMMAND] = cos.ToByteArray();
			ByteArrayOutputStream oos = new ByteArrayOutputStream();
			player_.SaveOldCrews(oos);
			save_.bins[SAVEB_OLD_CREW] = oos.ToByteArray();
			save_.bins[SAVEB_EDIT_FORCE_DATA] = ForceEditData.GetInstance().Pack();
			save_.bins[SAVEB_NET_BATTLE] = netBattleData_.PackData();
			save_.bins[SAVEB_BRIRILIN_SERVICE] = system.BririlinService.GetInstance().WriteGame();

			save_.strs[SAVES_NAME] = player_.saveName_;
			save_.lngs[SAVEL_MONEY] = player_.GetMoney();

			int slot = currentSaveSlot_;
			sysSave_.ints[SYSSAVEI_CURRENT_SAVE] = slot;
			sysSave_.ints[slot == RSSYS_SAVE2 ? SYSSAVEI_SAVE2_DATE : SYSSAVEI_SAVE1_DATE] = save_.ints[SAVEI_PLAY_TIME];
			sysSave_.strs[slot == RSSYS_SAVE2 ? SYSSAVES_SAVE2_NAME : SYSSAVES_SAVE1_NAME] = player_.saveName_;
			sysSave_.strs[slot == RSSYS_SAVE2 ? SYSSAVES_SAVE2_MONEY : SYSSAVES_SAVE1_MONEY] = "" + player_.GetMoney();

			byte[] bin = save_.ToByteArray();
			RecordStore rs = RecordStore.OpenRecordStore(RS_SYSTEM);
			try
			{
				try
				{
					byte[] old = rs.ReadRecord(slot);
					if (old != null && 0 < old.Length)
					{
						rs.WriteRecord(RSSYS_SAVE_BACKUP, old);
					}
				}
				catch (System.Exception) { }
				rs.WriteRecord(slot, bin);
				rs.WriteRecord(RSSYS_SAVE_MIRROR, bin);
			}
			finally
			{
				rs.CloseRecordStore();
			}
			SaveSystem();
		}

		/// <summary>
		/// Loads save slot slot (store 0): the mirror of _saveGame. False when the slot is empty or
		/// cannot be read.
		/// </summary>
		public bool LoadGame(int slot)
		{
			try
			{
				byte[] bin = RecordStore.ReadRecord(RS_SYSTEM, slot);
				if (bin == null || bin.Length <= 0)
				{
					return false;
				}
				currentSaveSlot_ = slot;
				sysSave_.ints[SYSSAVEI_CURRENT_SAVE] = slot;
				save_ = new Property(defSaveP_, defSaveI_, defSaveL_, defSaveS_, defSaveB_);
				save_.Load(bin);
				InitGameData();
				foreach (object[] pair in GetDataList())
				{
					data.BaseData[] list = (data.BaseData[])pair[0];
					byte[] b = save_.bins[((java.lang.JInteger)pair[1]).IntValue()];
					if (b == null || b.Length <= 0)
					{
						continue;
					}
					ByteArrayInputStream istr = new ByteArrayInputStream(b);
					int n = StreamUtil.ReadInt(istr);
					for (int i = 0; i < n && i < list.Length; i++)
					{
						list[i].Load(istr);
					}
				}
				player_ = new Player();
				player_.Load(new ByteArrayInputStream(save_.bins[SAVEB_PLAYER]));
				ByteArrayInputStream his = new ByteArrayInputStream(save_.bins[SAVEB_HUMAN]);
				int humanNum = StreamUtil.ReadInt(his);
				for (int i = 0; i < humanNum; i++)
				{
					Human h = new Human();
					h.Load(his);
					humans_[HUMAN_CREW].AddElement(h);
					allHumans_.AddElement(h);
				}
				player_.LoadLottery(save_.bins[SAVEB_LOTTERY_LIST]);
				player_.LoadCheerCommand(save_.bins[SAVEB_CHEER_COMMAND]);
				player_.LoadOldCrews(save_.bins[SAVEB_OLD_CREW]);
				system.BririlinService.GetInstance().LoadGame(save_.bins[SAVEB_BRIRILIN_SERVICE]);
				player_.LoadFinal();
				ForceEditData.GetInstance().UnPack(save_.bins[SAVEB_EDIT_FORCE_DATA]);
				netBattleData_.UnPackData(save_.bins[SAVEB_NET_BATTLE]);
				return true;
			}
			catch (System.Exception e)
			{
				Log.Info(e);
				return false;
			}
		}
	}
}
