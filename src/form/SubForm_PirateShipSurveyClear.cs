/*
 * Runs three modal sub-screens of one form class, each as an Init/Pro/Draw set that shares the
 * fields mode_, processStep_, frame_, value1_ to value3_, loopCounter_ and the scratch containers
 * ary1_, ary2_, qary1_ and list1_. The pirate ship screen takes its state from mode_ and
 * processStep_: mode 0 spends stamina to start an attack, mode 1 shows the defeated ship, and mode
 * 2 slides both ships in and offers two commands. The survey clear screen is built by
 * CreateBigEvent and then InitSurveyClear, which must run before ProSurveyClear because it fills
 * the particle and crew lists. ProSurveyClear moves those lists and steps a fade and a typewriter
 * text, and DrawSurveyClear renders them. The wharf smith screen groups owned equipment into pages
 * and spends a chosen count of the stored item as experience.
 */
using System;
using game;
using java.lang;
using java.util;
using bririlin.unity.ui;
using main;
using surface;


namespace form
{
	public partial class SubForm : MyFormBase, java.lang.JRunnable
{
	/// <summary>
	/// Per-frame update. It returns the result of Push or Pop when it leaves the screen, and true
	/// otherwise. Mode 0 reads its enemy from landChip_, while modes 1 and 2 use shipData_.
	/// </summary>
	private	bool ProPirateShip()
	{
		formMan_.DrawAllForms();
		if (mode_ == 0)
		{
			// The event-area alert and the stamina check both return a dialog before anything is
			// spent, so stamina is only deducted once both checks pass.
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				data.ShipData shipData = landChip_.GetEnemyPirate();
				SubForm alert = apdat_.player_.CheckChangeEventArea();
				if (alert != null)
				{
					return this.Push(alert);
				}
				// Example: with stamina 3 and a use cost of 5, the low cost dialog is pushed with
				// 5 and the stamina stays at 3.
				if (apdat_.player_.GetStamina() < shipData.GetUseStamina())
				{
					return this.Push(Player.CreateLowCostDialog(3, shipData
						.GetUseStamina()));
				}
				apdat_.player_.UseStamina(shipData.GetUseStamina());
				// This runs after UseStamina, so GetStamina sends the amount left after the
				// deduction.
				Assets.MonkeyScript.MonkeyGameLog.SendPlayerMoney("landChip", shipData.
					GetUseStamina().ToString(), apdat_.player_.GetStamina().ToString(
					), "5", shipData.name_
					, "2");
				// The ship is sent to the pirate before form 28 is pushed. The method then returns
				// the result of popping this form.
				apdat_.player_.currentShip_.GoPirateShip(landChip_);
				this.Push(new SubForm(28));
				return Pop();
			}
			else
			{
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
		}
		else
		{
			if (mode_ == 1)
			{
				// && binds tighter than ||, so soft label 3 closes the screen at any time, while
				// the action key only counts once loopCounter_ exceeds TYPE_BUILD_INFO.
				if (apdat_.IsPushSoftLabel(3) || TYPE_BUILD_INFO < 
					loopCounter_ && canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					Pop();
					try
					{
						// A missing current ship passes null for both the chip and the city. Any
						// exception from logging is caught, so it cannot stop the clear form from
						// being pushed.
						Assets.MonkeyScript.MonkeyGameLog.SendPlayerBattleData(apdat_.
							player_.GetLandMap(), apdat_.player_.currentShip_ != null ? apdat_
							.player_.currentShip_.GetUnderChip() : null, apdat_.player_.currentShip_ !=
							 null ? apdat_.player_.currentShip_.GetCity() : null, shipData_.id_ + string.Empty, shipData_.name_, "PIRATE_SHIP"
							, shipData_.enemyLv_ + string.Empty, "win"
							);
					}
					catch (System.Exception)
					{
					}
					return Push(CreatePirateClear(shipData_));
				}
			}
			else
			{
				if (mode_ == 2)
				{
					SetSoftLabel(0, 0);
					apdat_.PlayBgm(0);
					// Steps 0 and 1 each run for 13 ticks: frame_ counts up and, once it passes
					// 12, resets to 0 and advances the step. DrawPirateShip uses frame_ values 0
					// to 12 as its easing time.
					if (processStep_ == 0)
					{
						frame_++;
						if (12 < frame_)
						{
							frame_ = 0;
							processStep_ = 1;
						}
					}
					else
					{
						if (processStep_ == 1)
						{
							frame_++;
							if (12 < frame_)
							{
								frame_ = 0;
								processStep_ = 2;
							}
						}
						else
						{
							if (processStep_ == 2)
							{
								if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
								{
									// There are only two commands, so both up and down toggle
									// value1_ between 0 and 1.
									value1_ = (value1_ + 1) % 2;
								}
								if (canvas_.CheckKeyPulse(Def.KY_ACTION))
								{
									// Index 0 matches the first string drawn in the command list
									// and only pops. Index 1 pops and then pushes the survey start
									// form.
									if (value1_ == 0)
									{
										return Pop();
									}
									else
									{
										if (value1_ == 1)
										{
											Pop();
											return Push(CreateSurveyStart(false));
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Draws a header with the ship's level and name, then a clipped sea scene with the enemy
	/// leader and, in modes 1 and 2, the player's first search-force crew, and finally a panel that
	/// depends on the mode.
	/// </summary>
	private	void  DrawPirateShip(bririlin.unity.ui.Graphics g)
	{
		ext.util.Lib.SetCenterOrigin(g);
		data.ShipData enemyShip = null;
		if (mode_ == 0)
		{
			enemyShip = landChip_.GetEnemyPirate();
		}
		else
		{
			if (mode_ == 1)
			{
				enemyShip = shipData_;
			}
			else
			{
				if (mode_ == 2)
				{
					enemyShip = shipData_;
				}
			}
		}
		// A space between the "Lv" label and the number is added only when MyFormBase.Jp() is
		// false.
		string shipName = LT("Lv") + (!MyFormBase.Jp() ? " " : string.Empty) + enemyShip
			.enemyLv_ + " " + enemyShip.name_;
		if (mode_ == 1)
		{
			GameView.AddTouch(4);
			// When AppData.isTH() is true, the translated suffix is placed before the name instead
			// of after it.
			if (!AppData.isTH())
			{
				shipName += bririlin.unity.util.Language.TranslateText(" 撃破", true);
			}
			else
			{
				shipName = bririlin.unity.util.Language.TranslateText(" 撃破", true) + " " + shipName;
			}
		}
		else
		{
			if (mode_ == 2)
			{
				if (!AppData.isTH())
				{
					shipName += bririlin.unity.util.Language.TranslateText(" 討伐開始!", true);
				}
				else
				{
					shipName = bririlin.unity.util.Language.TranslateText(" 討伐開始!", true) + " " + shipName;
				}
			}
		}
		// px is half the header text width plus 8 px of padding on each side. Example: a width of
		// 100 gives px = 58, and the two decorations are placed at TYPE_BATTLE_OPTION-px-24 and
		// TYPE_BATTLE_OPTION+px around the text.
		int px = (8 + g.GetFont(null).StringWidth(shipName) + 8) / 2;
		apdat_.DrawSubBox(g, 13, TYPE_DECIDE_NEW_FRIEND, 213, 26);
		g.SetColor(255, 255, 255);
		g.DrawString(shipName, 120, 45, 2);
		apdat_.resWindow_.DrawSeb(g, 100, 22, 26);
		apdat_.resWindow_.DrawSeb(g, TYPE_BATTLE_OPTION - px - 24, 36, 12, 0);
		apdat_.resWindow_.DrawSeb(g, TYPE_BATTLE_OPTION + px, 36, 12, 1);
		// The table index advances once every 8 ticks and wraps at the table length. The enemy
		// subtracts wave and the player adds it, so the two ships bob in opposite directions.
		int wave = waveTable_[loopCounter_ / 8 % waveTable_.Length];
		int mx = 0;
		int my = 0;
		bool isItem = false;
		bool isPlayer = false;
		int px2 = 0;
		int pc = TYPE_GOOD_BYE;
		int comment = -1;
		bool happy = false;
		int x = 0;
		int y = 0;
		if (mode_ == 0)
		{
			mx = -50;
		}
		else
		{
			if (mode_ == 1)
			{
				// The enemy x shifts by one pixel on alternate ticks, and my grows by one every 3
				// ticks, so the defeated ship shakes and sinks.
				mx = TYPE_WHARF_SHOP_BAR + loopCounter_ % 2;
				px2 = -50;
				isPlayer = true;
				isItem = true;
				pc = 26;
				my = loopCounter_ / 3;
			}
			else
			{
				if (mode_ == 2)
				{
					isPlayer = true;
					if (processStep_ == 0)
					{
						mx = 160;
						px2 = -160;
						// Step 0 eases the whole scene origin from the game width to 0 over 12
						// frames, which slides the scene in from the right.
						x = bririlin.unity.graph.Graph.Easing(view_.GetGameWidth(), 0, 12, frame_, TYPE_JOB_MASTER);
					}
					else
					{
						if (processStep_ == 1)
						{
							// In step 1 the enemy eases from 160 to TYPE_WHARF_SHOP_BAR and the
							// player eases from -160 to -50, the same rest positions that step 2
							// holds.
							mx = bririlin.unity.graph.Graph.Easing(160, TYPE_WHARF_SHOP_BAR, 12, frame_, TYPE_JOB_MASTER);
							px2 = bririlin.unity.graph.Graph.Easing(-160, -50, 12, frame_, TYPE_JOB_MASTER);
							happy = true;
						}
						else
						{
							if (processStep_ == 2)
							{
								mx = TYPE_WHARF_SHOP_BAR;
								px2 = -50;
								happy = true;
								comment = TYPE_LOSE;
							}
						}
					}
				}
			}
		}
		// The origin is saved here and restored in finally, so the scene offset cannot leak into
		// the drawing that follows, even if drawing throws.
		int tx = g.GetOriginX();
		int ty = g.GetOriginY();
		try
		{
			g.SetOrigin(tx + x, ty + y);
			g.SetClip(0, 83, 240, 80);
			resEvent_.DrawSeb(g, 11, 83, 0);
			// The ships are clipped 5 px shorter than the background, so their lower edge is cut
			// off where the repeated strip drawn later under the 80 px clip covers it.
			g.SetClip(0, 83, 240, 75);
			apdat_.resGame_.DrawSeb(g, TYPE_BATTLE_OPTION + mx, 147 - wave + my, TYPE_WHARF_QUEST
				, 0);
			int[] enemyLeader = apdat_.enemyGroupList_[enemyShip.groupLeader_].GetGroupLeader
				();
			// The leader pair chooses the source: element 0 equal to 0 draws from enemyModelList_,
			// and 1 draws from charList_. Element 1 is the index into that list.
			if (enemyLeader[0] == 0)
			{
				g.ClipRect(TYPE_MOVE_CAMERA + mx, TYPE_DEBUG - wave, 105, 72, true);
				apdat_.enemyModelList_[enemyLeader[1]].Draw(g, TYPE_NEW_GAME_THREAD + mx, 
					135 - wave + my, 0, 3, loopCounter_ % apdat_.resEnemy_.seb[3]
					.GetMaxFrame());
				g.PopClip();
			}
			else
			{
				if (enemyLeader[0] == 1)
				{
					g.ClipRect(TYPE_MOVE_CAMERA + mx, TYPE_DEBUG - wave - 2, 105, 72, true);
					apdat_.charList_[enemyLeader[1]].Draw(g, TYPE_NET_BATTLE_ITEM_LIST + mx, 
						137 - wave + my, TYPE_SET_SKILL, loopCounter_ % apdat_.
						resBody_.seb[TYPE_SET_SKILL].GetMaxFrame());
					g.PopClip();
				}
			}
			if (isItem)
			{
				// Five fixed effect positions. Odd indices use effect TYPE_LOGIN_BONUS and even
				// ones use effect 0, and the frame is offset by i*2 so the effects do not animate
				// in step.
				int[][] pos = new int[][] { new int[] { TYPE_GET_OLD_CREW, TYPE_FINAL_EVO }
					, new int[] { 146, TYPE_MIGRATION_STATE }, new int[] { TYPE_MEDAL_HISTORY
					, 140 }, new int[] { TYPE_CAMERA_MOVE_TO_EVENT, 162 }, new int
					[] { 137, 150 } };
				for (int i = 0; i < pos.Length; i++)
				{
					int[] p = pos[i];
					int id = i % 2 != 0 ? TYPE_LOGIN_BONUS : 0;
					apdat_.DrawEffect(g, p[0] + mx, p[1] - 10 + my, id, (loopCounter_ + i * 2
						) % apdat_.resEffect_.seb[id].GetMaxFrame());
				}
			}
			if (isPlayer)
			{
				apdat_.resGame_.DrawSeb(g, TYPE_BATTLE_OPTION + px2, 147 + wave, TYPE_WHARF_QUEST
					, 1);
				if (isPlayer)
				{
					Human h = (Human)apdat_.player_.GetSearceForce(false).FirstElement();
					g.ClipRect(TYPE_MOVE_CAMERA + px2 + 20, TYPE_DEBUG + wave - 2, 105, 72, true
						);
					h.crew_.Draw(g, TYPE_NET_BATTLE_ITEM_LIST + px2 + 20, 137 + wave, 0, pc, loopCounter_
						 % apdat_.resBody_.seb[pc].GetMaxFrame());
					g.PopClip();
					// comment is -1 except in mode 2 step 2, so the balloon only appears once the
					// ships have settled.
					if (comment != -1)
					{
						data.Balloon.DrawFukidashi(g, comment, TYPE_NET_BATTLE_ITEM_LIST + px2
							 + 20, 137 + wave - 20);
					}
				}
			}
			g.SetClip(0, 83, 240, 80);
			// The strip scrolls by one step every 4 ticks and is drawn after both ships, so it
			// covers their lower parts.
			apdat_.DrawRepeat(g, apdat_.resGame_, 52, 0, 10, 158 + wave + 1, -1, 240, loopCounter_ / 4);
			g.ClearClip();
			if (happy)
			{
				apdat_.resGame_.DrawSeb(g, 108, 112, TYPE_BUILD_INFO);
			}
		}
		finally
		{
			g.SetOrigin(tx, ty);
		}
		if (mode_ == 0)
		{
			_drawSelectBox(g, bririlin.unity.util.Language.TranslateText("討伐に向かう", true), TYPE_QUEST_BATTLE
				, TYPE_LOTTERY, true, MyFormBase.Click());
			apdat_.DrawSubBox(g, 13, 180, 213, 26);
			g.SetColor(255, 255, 255);
			string mes = string.Empty;
			// A cost of zero shows a different translated message instead of the formatted stamina
			// amount.
			if (0 < enemyShip.GetUseStamina())
			{
				mes = LT("ｽﾀﾐﾅ <0>　使用", enemyShip.GetUseStamina());
			}
			else
			{
				mes = bririlin.unity.util.Language.TranslateText("ｽﾀﾐﾅはかかりません", true);
			}
			g.DrawString(mes, 120, 187, 2);
			if (apdat_.player_.CheckWeeklyBonus(3))
			{
				apdat_.resGame_.DrawSeb(g, 120, 168, TYPE_SOFUKO_SHOP);
			}
		}
		else
		{
			if (mode_ == 2)
			{
				apdat_.DrawSubBox(g, 13, 165, 213, 75);
				g.SetColor(255, 255, 255);
				string[] list = new string[] { bririlin.unity.util.Language.TranslateText("対決開始!!", true), bririlin.unity.util.Language.TranslateText
					("チーム編集", true) };
				// Two command rows, 29 px apart, start at y 178. The row whose index equals
				// value1_ is drawn as selected, matching the toggle in ProPirateShip.
				for (int i = 0; i < list.Length; i++)
				{
					FillCommandArea(g, i == value1_, TYPE_TREASURE_LV_UP_DIALOG, 174 + i * 29 - 3 +
						 11 - 4, 166, 16, MyFormBase.Drug(917504 | i));
					MyFormBase.DrawCommandString(g, i == value1_, list[i], TYPE_BATTLE_OPTION, 177
						 + i * 29 - 3 + 11 - 4, 2);
				}
			}
		}
	}

	/// <summary>
	/// value1_ here carries the image number that InitSurveyClear reads before it resets value1_ to
	/// 0. Each "&lt;br&gt;" in text starts a new line of textAry_.
	/// </summary>
	public	static	SubForm CreateBigEvent(int type, string text)
	{
		SubForm f = new SubForm(TYPE_SURVEY_CLEAR);
		f.textAry_ = bririlin.unity.util.StringUtil.Split(text, "<br>");
		f.value1_ = type;
		return f;
	}

	private	void  InitSurveyClear()
	{
		IApplication app = IApplication.GetCurrentApp();
		// ary is the larger of the scaled width and height. Each list1_ entry is ary + aryWay
		// shifted by a random amount from GetRand(-aryWay, aryWay).
		int aryW = (int)(app.GetWidth() * TYPE_MEDAL_HISTORY / app.GetScaleRatio(false));
		int aryH = (int)(app.GetHeight() * TYPE_MEDAL_HISTORY / app.GetScaleRatio(false));
		int ary = aryH >= aryW ? aryH : aryW;
		list1_ = new int[ary / 2];
		int aryWay = ary / 2;
		for (int i = 0; i < list1_.Length; i++)
		{
			list1_[i] = ext.util.Lib.GetRand(-aryWay, aryWay) + ary + aryWay;
		}
		// The resource name pads value1_ to two digits with '0'; for example, type 5 loads
		// "img_05.inf".
		resEvent_ = new bririlin.unity.ui.ResourceManager("img_" + bririlin.unity.util.StringUtil
			.FormatString(string.Empty + value1_, 2, '0') + ".inf", "seb.inf", null, null
			, null, null, null);
		resEvent_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, 31), 3);
		ary1_ = new Vector();
		int[][] eff = resEvent_.seb[1].GetSprites(0);
		// Particle entries use fixed point with 4096 per pixel, as ProSurveyClear and
		// DrawSurveyClear divide by 4096. Each entry holds x, y, fall speed, animation phase,
		// sprite index, remaining life and horizontal drift.
		for (int i_1 = 0; i_1 < TYPE_USE_DRUG_ITEM; i_1++)
		{
			int x = (ext.util.Lib.Random(260) - 10) * 4096;
			int y = ext.util.Lib.GetRand(-81920, 81920);
			int st = ext.util.Lib.Random(12288) + 4096;
			int a = ext.util.Lib.Random(resEvent_.seb[1].GetMaxFrame());
			int ef = ext.util.Lib.Random(eff.Length);
			int life = TYPE_WHARF_SHOP_BAR + ext.util.Lib.Random(TYPE_MEDAL_HISTORY);
			int dir = ext.util.Lib.GetRand(-4096, 4096);
			ary1_.Add(new int[] { x, y, st, a, ef, life, dir });
		}
		ary2_ = new Vector();
		Vector f = new Vector();
		// Only the entries of humans_[0] whose IsForce() is true are placed in the scene.
		for (int i_2 = 0; i_2 < apdat_.humans_[0].Size(); i_2++)
		{
			Human h = (Human)apdat_.humans_[0].ElementAt(i_2);
			if (h.IsForce())
			{
				f.Add(h);
			}
		}
		int oi = 1;
		int oj = ext.util.Lib.Random(4);
		for (int i_3 = 0; i_3 < f.Size(); i_3++)
		{
			// Even indices go left of TYPE_BATTLE_OPTION and odd indices go right. Example: i_3 0
			// with oi 1 sits 20 px left and i_3 1 with oi 2 sits 30 px right. The distance grows
			// with oi, which wraps from 10 back to 1, and a random jitter of 0 or a negative
			// multiple of 5 is added.
			int x = TYPE_BATTLE_OPTION + oi * 10 * (i_3 % 2 != 0 ? 1 : -1) + 10 * (i_3 % 
				2 != 0 ? 1 : -1) + ext.util.Lib.Random(5) * 5 * (ext.util.Lib.Random(2) != 
				0 ? 0 : -1);
			// Rows cycle through 8 bands 10 px apart, starting at the random band oj, plus 12 and
			// the same kind of jitter.
			int y = (oj + i_3) % 8 * 10 + ext.util.Lib.Random(5) * 5 * (ext.util.Lib.Random
				(2) != 0 ? 0 : -1) + 12;
			int state = 0;
			int dir = i_3 % 2 != 0 ? 3 : 1;
			int animeF = ext.util.Lib.Random(2) != 0 ? 0 : apdat_.resBody_.seb[27]
				.GetMaxFrame();
			int frameAdd = dir != 3 ? 23 : 24;
			int wait = 0;
			int tx = x;
			int ty = y;
			int teki = 0;
			Human h = (Human)f.ElementAt(i_3);
			if (h.crew_ is game.Monster)
			{
				frameAdd = dir != 3 ? TYPE_LOGIN_BONUS : TYPE_PRIZON_CREW_LIST;
			}
			// Int layout as ProSurveyClear uses it: 0 x, 1 y, 3 direction, 4 initial pause, 5
			// sprite index, 6 animation frame, 7 rest x, 9 tick counter. The counter starts at 0
			// and times the walk-in.
			ary2_.Add(new object[] { f.ElementAt(i_3), new int[] { x, y, state, dir, animeF
				, frameAdd, wait, tx, ty, teki } });
			if (++oi > 10)
			{
				oi = 1;
			}
		}
		// Exchange sort by y, ascending, so DrawSurveyClear draws crew further up first and lower
		// ones over them.
		for (int i_4 = 0; i_4 < ary2_.Size() - 1; i_4++)
		{
			for (int j = ary2_.Size() - 1; j > i_4; j--)
			{
				object[] o = (object[])ary2_.ElementAt(i_4);
				object[] o2 = (object[])ary2_.ElementAt(j);
				if (((int[])o[1])[1] > ((int[])o2[1])[1])
				{
					ary2_.SetElementAt(o2, i_4);
					ary2_.SetElementAt(o, j);
				}
			}
		}
		value1_ = 0;
		jingle_ = TYPE_ADD_SHIP_SIZE;
	}

	private	bool ProSurveyClear()
	{
		IApplication app = IApplication.GetCurrentApp();
		int aryW = (int)(app.GetWidth() * TYPE_MEDAL_HISTORY / app.GetScaleRatio(false));
		int aryH = (int)(app.GetHeight() * TYPE_MEDAL_HISTORY / app.GetScaleRatio(false));
		int ary = aryH >= aryW ? aryH : aryW;
		int aryWay = ary / 2;
		int maxFrame = resEvent_.seb[1].GetMaxFrame();
		// Iterating backwards keeps RemoveElementAt from skipping the next entry. A particle is
		// dropped once it is more than 200 px down or its life goes below 0.
		for (int i = ary1_.Size() - 1; 0 <= i; i--)
		{
			int[] o = (int[])ary1_.ElementAt(i);
			o[5]--;
			if (200 < o[1] / 4096 || o[5] < 0)
			{
				ary1_.RemoveElementAt(i);
			}
			else
			{
				float sin = bririlin.unity.m3d4.util3d.FastMath.Sin(o[3] * 8 * 2);
				// The fall step is speed * sin² of the phase, which makes particles flutter. The
				// phase advances by speed/8192 + 1, so a speed of 8192 adds 2 per tick and wraps
				// by subtracting maxFrame-1.
				o[1] += (int)(o[2] * sin * sin);
				o[0] += o[6];
				o[3] += o[2] / 4096 / 2 + 1;
				int noa = maxFrame - 1;
				if (o[3] > noa)
				{
					o[3] -= noa;
				}
			}
		}
		// After step 0, index 9 counts down a pause. When it runs out, the frame advances, and
		// each wrap to frame 0 sets the pause to the animation length, so every loop is followed
		// by a rest of the same length.
		if (0 < processStep_)
		{
			for (int i_1 = 0; i_1 < ary2_.Size(); i_1++)
			{
				object[] o = (object[])ary2_.ElementAt(i_1);
				Human h = (Human)o[0];
				int[] o_1 = (int[])o[1];
				o_1[9]--;
				if (0 < o_1[9])
				{
					continue;
				}
				Seb s = null;
				if (h.crew_ is game.Character)
				{
					s = apdat_.resBody_.seb[o_1[5]];
				}
				else
				{
					if (h.crew_ is game.Monster)
					{
						s = apdat_.resEnemy_.seb[o_1[5]];
					}
				}
				o_1[6] = (o_1[6] + 1) % s.GetMaxFrame();
				if (o_1[6] == 0)
				{
					o_1[9] = s.GetMaxFrame();
				}
			}
		}
		bool next = canvas_.CheckKeyPulse(Def.KY_ACTION);
		if (processStep_ == 0)
		{
			bool mv = true;
			for (int i_2 = 0; i_2 < ary2_.Size(); i_2++)
			{
				object[] o = (object[])ary2_.ElementAt(i_2);
				Human h = (Human)o[0];
				int[] o_2 = (int[])o[1];
				// The start x is the rest x offset by one game width: left for direction 1 and
				// right for direction 3. Example: width 240, rest 100 and direction 1 start at
				// -140 and ease to 100 over 30 ticks.
				int tx2 = o_2[7] + view_.GetGameWidth() * (o_2[3] != 1 ? 1 : -1);
				if (o_2[9] < 30)
				{
					mv = false;
					Seb s = null;
					if (h.crew_ is game.Character)
					{
						s = apdat_.resBody_.seb[o_2[5]];
					}
					else
					{
						if (h.crew_ is game.Monster)
						{
							s = apdat_.resEnemy_.seb[o_2[5]];
						}
					}
					if (s != null)
					{
						o_2[6] = (o_2[6] + 1) % s.GetMaxFrame();
					}
					o_2[0] = bririlin.unity.graph.Graph.Easing(tx2, o_2[7], 30, o_2[9], TYPE_JOB_MASTER);
				}
				else
				{
					o_2[0] = o_2[7];
					o_2[6] = 0;
				}
				o_2[9]++;
			}
			// mv stays true only when every crew member has walked for 30 ticks. Pressing action
			// skips the walk. Both cases snap everyone to rest and set the pause from index 4.
			if (mv || next)
			{
				for (int i_3 = 0; i_3 < ary2_.Size(); i_3++)
				{
					object[] o = (object[])ary2_.ElementAt(i_3);
					Human h = (Human)o[0];
					int[] o_3 = (int[])o[1];
					o_3[0] = o_3[7];
					o_3[6] = 0;
					o_3[9] = o_3[4];
					if (h.crew_ is game.Character)
					{
						// Right-facing (3) crew use sprite 27 for characters or 13 for monsters,
						// and the others use 26 or 12.
						if (o_3[3] == 3)
						{
							o_3[5] = 27;
						}
						else
						{
							o_3[5] = 26;
						}
					}
					else
					{
						if (h.crew_ is game.Monster)
						{
							if (o_3[3] == 3)
							{
								o_3[5] = 13;
							}
							else
							{
								o_3[5] = 12;
							}
						}
					}
				}
				processStep_ = 1;
			}
		}
		else
		{
			if (processStep_ == 1)
			{
				frame_++;
				// The 10-frame limit matches the 10-frame easing of the text box in
				// DrawSurveyClear.
				if (10 < frame_ || next)
				{
					frame_ = 0;
					processStep_ = 2;
				}
			}
			else
			{
				if (processStep_ == 2)
				{
					if (ext.util.Lib.CheckLength(textAry_, value2_))
					{
						frame_++;
						// Each character takes 2 frames, so a 5-character line completes when
						// frame_ reaches 12. Action finishes the current line at once, and after
						// the last line the step becomes 3.
						if (StringEx.Length(textAry_[value2_]) < frame_ / 2 || next)
						{
							frame_ = 0;
							value2_++;
						}
					}
					else
					{
						processStep_ = 3;
						frame_ = 0;
					}
				}
				else
				{
					if (processStep_ == 3)
					{
						if (next)
						{
							return Pop();
						}
					}
				}
			}
		}
		// value1_ is reused here as the fade state, independent of processStep_. State 0 raises
		// value3_ to 6, state 1 lowers it to 0, and state 2 stops the fade.
		if (value1_ == 0)
		{
			value3_++;
			if (6 < value3_)
			{
				value3_ = 6;
				value1_ = 1;
			}
		}
		else
		{
			if (value1_ == 1)
			{
				value3_--;
				if (value3_ < 0)
				{
					value3_ = 0;
					value1_ = 2;
				}
			}
		}
		return true;
	}

	private	void  DrawSurveyClear(bririlin.unity.ui.Graphics g)
	{
		GameView.AddTouch(4);
		// The scene is drawn only from fade state 1 on, after value3_ has reached its peak.
		if (0 < value1_)
		{
			int gameW = view_.GetGameWidth();
			int gameH = view_.GetGameHeight();
			ext.util.Lib.FillGradationRectV(g, 0, 0, gameW, gameH, ext.util.Lib
				.GetColorOfRGB(143, 206, 255), ext.util.Lib.GetColorOfRGB(255, 255, 255
				), 20);
			// zx centres the 240-wide layout and zy anchors it to the bottom. Example: a 320x480
			// view gives zx 40 and zy 240.
			int zx = (gameW - 240) / 2;
			int zy = gameH - 240;
			foreach (int[] img in resEvent_.seb[0].GetSprites(0))
			{
				if (img[1] < 0)
				{
					continue;
				}
				Image i = resEvent_.img[img[1]];
				// Image 0 is tiled across the full width. Using gameW/img[4]+1 copies adds one
				// extra tile so a partial tile still covers the right edge.
				if (img[1] == 0)
				{
					for (int j = 0; j < gameW / img[4] + 1; j++)
					{
						g.DrawImage(i, img[6] + j * img[4], img[7] + zy, img[2], img[3], img[4], img[
							5]);
					}
				}
				else
				{
					g.DrawImage(i, img[6] + zx, img[7] + zy, img[2], img[3], img[4], img[5]);
				}
			}
			for (int i_1 = 0; i_1 < ary2_.Size(); i_1++)
			{
				object[] o = (object[])ary2_.ElementAt(i_1);
				Human h = (Human)o[0];
				int[] o2 = (int[])o[1];
				// Crew are drawn in ary2_ order, which is sorted by y, with y measured from 80 px
				// above the bottom.
				h.crew_.Draw(g, o2[0] + zx, o2[1] + (gameH - 80), 0, o2[5], o2[6]);
			}
			for (int i_2 = ary1_.Size() - 1; 0 <= i_2; i_2--)
			{
				int[] o = (int[])ary1_.ElementAt(i_2);
				resEvent_.DrawSeb(g, o[0] / 4096 + zx, o[1] / 4096, 1, o[3]
					, o[4]);
			}
			// The box width is the widest line plus 10 px of padding on each side.
			int maxW_1 = 0;
			for (int i_3 = 0; i_3 < textAry_.Length; i_3++)
			{
				int w = 10 + g.GetFont(null).StringWidth(textAry_[i_3]) + 10;
				if (maxW_1 < w)
				{
					maxW_1 = w;
				}
			}
			if (processStep_ == 1)
			{
				// During step 1 the box slides from fully off the left edge to its centred x over
				// 10 frames.
				int px = bririlin.unity.graph.Graph.Easing(-maxW_1, (240 - maxW_1) / 2 + zx, 10, frame_, TYPE_JOB_MASTER);
				apdat_.DrawSubBox(g, px, TYPE_WHARF_SHOP_BAR, maxW_1, TYPE_PRIZON_CREW_LIST);
			}
			else
			{
				if (processStep_ == 2 || processStep_ == 3)
				{
					int px = (240 - maxW_1) / 2 + zx;
					apdat_.DrawSubBox(g, px, TYPE_WHARF_SHOP_BAR, maxW_1, TYPE_PRIZON_CREW_LIST);
					g.SetColor(255, 255, 255);
					// siz shifts the block up by half its height. Example: three 16 px lines give
					// siz 16.
					int siz = (textAry_.Length - 1) * 16 / 2;
					if (processStep_ == 2)
					{
						for (int i_4 = 0; i_4 < textAry_.Length && i_4 < value2_ + 1; i_4++)
						{
							string mes = textAry_[i_4];
							// Only the current line is cut to frame_/2 characters, but its x comes
							// from the full line width, so text does not shift as it types.
							if (i_4 == value2_ && frame_ / 2 < StringEx.Length(mes))
							{
								mes = StringEx.SubstringJ(mes, 0, frame_ / 2);
							}
							g.DrawString(mes, TYPE_BATTLE_OPTION - g.GetFont(null).StringWidth(textAry_[i_4
								]) / 2 + zx, TYPE_SUGOROKU + i_4 * 16 - siz, 32);
						}
					}
					else
					{
						for (int i_5 = 0; i_5 < textAry_.Length; i_5++)
						{
							g.DrawString(textAry_[i_5], TYPE_BATTLE_OPTION - g.GetFont(null).StringWidth
								(textAry_[i_5]) / 2 + zx, TYPE_SUGOROKU + i_5 * 16 - siz, 32);
						}
					}
					if (processStep_ == 3)
					{
						apdat_.resCom_.DrawSeb(g, px + maxW_1 - 10, 76, TYPE_INFORMATION);
					}
				}
			}
		}
		// The fade overlay is drawn during states 0 and 1, on top of everything else.
		if (value1_ < 2)
		{
			ext.util.Lib.FillFade(g, value3_, 4);
		}
	}

	/// <summary>
	/// The item is kept in object_ and read by both InitWharfSmith2 and ProWharfSmith2.
	/// </summary>
	public	static	SubForm CreateWharfSmith2(data.ItemData item)
	{
		SubForm f = new SubForm(TYPE_WHARF_SMITH_2);
		f.object_ = item;
		return f;
	}

	private	void  InitWharfSmith2()
	{
		ary1_ = new Vector();
		int type = ((data.ItemData)object_).smithType_;
		// Type 0 gets one page per WEAPON_TYPE entry, filled by e.type_. Other types use a single
		// page.
		if (type == 0)
		{
			qary1_ = new Vector[data.EquipData.WEAPON_TYPE.Length];
		}
		else
		{
			qary1_ = new Vector[1];
		}
		for (int i = 0; i < qary1_.Length; i++)
		{
			qary1_[i] = new Vector();
		}
		for (int i_1 = 0; i_1 < apdat_.equipList_.Length; i_1++)
		{
			data.EquipData e = apdat_.equipList_[i_1];
			bool ok = false;
			if (type == 0)
			{
				// Each smith type maps to equipment classes: 0 takes classes 0 and 1, 1 takes 2, 2
				// takes 3 and 3 takes 4. Any other type matches nothing.
				ok = e.class_ == 0 || e.class_ == 1;
			}
			else
			{
				if (type == 1)
				{
					ok = e.class_ == 2;
				}
				else
				{
					if (type == 2)
					{
						ok = e.class_ == 3;
					}
					else
					{
						if (type == 3)
						{
							ok = e.class_ == 4;
						}
					}
				}
			}
			if (!ok)
			{
				continue;
			}
			// workEquipNum_ is rebuilt here as the number of Character crew in humans_[0] who have
			// this equipment on.
			e.workEquipNum_ = 0;
			bool equiped = false;
			for (int ci = 0; ci < apdat_.humans_[0].Size(); ci++)
			{
				Human h = (Human)apdat_.humans_[0].ElementAt(ci);
				if (!(h.crew_ is game.Character))
				{
					continue;
				}
				if (((game.Character)h.crew_).CheckEquip(e))
				{
					e.workEquipNum_++;
					equiped = true;
				}
			}
			// Equipment is listed if any is owned or if someone has it equipped.
			if (0 < e.GetNum() || equiped)
			{
				if (type == 0)
				{
					qary1_[e.type_].Add(e);
				}
				else
				{
					qary1_[0].Add(e);
				}
			}
		}
		// Each page is sorted by ascending sortID_.
		for (int i_2 = 0; i_2 < qary1_.Length; i_2++)
		{
			Vector v = qary1_[i_2];
			for (int j = 0; j < v.Size() - 1; j++)
			{
				for (int k = v.Size() - 1; k > j; k--)
				{
					data.EquipData e = (data.EquipData)v.ElementAt(j);
					data.EquipData e2 = (data.EquipData)v.ElementAt(k);
					if (e.sortID_ > e2.sortID_)
					{
						v.SetElementAt(e2, j);
						v.SetElementAt(e, k);
					}
				}
			}
		}
	}

	private	bool ProWharfSmith2()
	{
		formMan_.DrawAllForms();
		if (processStep_ == 0)
		{
			SetSoftLabel(19, 3);
			if (1 < qary1_.Length)
			{
				if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
				{
					// Adding the length before % keeps the index non-negative. Example: page 0
					// with 4 pages goes left to 3.
					page_ = (page_ - 1 + qary1_.Length) % qary1_.Length;
				}
				if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
				{
					page_ = (page_ + 1 + qary1_.Length) % qary1_.Length;
				}
			}
			SlipScrollControl(qary1_[page_].Size(), 7, 20);
			if (canvas_.CheckKeyPulse(Def.KY_ACTION))
			{
				// select_ is checked against the page first, because a page can be empty.
				if (!ext.util.Lib.CheckLength(qary1_[page_], select_))
				{
					return true;
				}
				data.EquipData w = (data.EquipData)qary1_[page_].ElementAt(select_);
				if (w.IsLvMax())
				{
					return this.Push(MakeDialog(bririlin.unity.util.StringUtil.Replace(bririlin.unity.util.Language.TranslateText
						("<0>に<br>効果はありません", true), w.name_)));
				}
				// selectX_ is the item count to spend, starting at 1, and selectY_ is the row
				// chosen in step 1.
				selectX_ = 1;
				selectY_ = 0;
				processStep_ = 1;
				return true;
			}
			else
			{
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
				else
				{
					if (apdat_.IsPushSoftLabel(19))
					{
						mode_ = (mode_ + 1) % 3;
					}
				}
			}
		}
		else
		{
			if (processStep_ == 1)
			{
				SetSoftLabel(0, 3);
				data.ItemData item = (data.ItemData)object_;
				if (canvas_.CheckKeyRepeat(Def.KY_UP) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					selectY_ = (selectY_ + 1) % 2;
				}
				// The count wraps within 1 to item.GetNum(). Example: with 3 items, left from 1
				// gives 3, and right from 3 gives 1.
				if (selectY_ == 0)
				{
					if (canvas_.CheckKeyRepeat(Def.KY_LEFT))
					{
						selectX_--;
						if (selectX_ < 1)
						{
							selectX_ = item.GetNum();
						}
					}
					else
					{
						if (canvas_.CheckKeyRepeat(Def.KY_RIGHT))
						{
							selectX_++;
							if (item.GetNum() < selectX_)
							{
								selectX_ = 1;
							}
						}
					}
				}
				if (canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					// The six stats are read before AddExp and then replaced by their differences.
					// Example: 10 rising to 14 stores 4. value1_ keeps the previous level.
					item.Add(-selectX_);
					data.EquipData e = (data.EquipData)qary1_[page_].ElementAt(select_);
					list1_ = new int[] { e.GetParam(0, null, null), e.GetParam(1, null, null), e.GetParam(2, null, null), e.GetParam(3
						, null, null), e.GetParam(4, null, null), e.GetParam(5, null, null) };
					// Example: smithValue_ 50 with 3 items spent gives 150 experience.
					int exp = item.smithValue_ * selectX_;
					value1_ = e.GetLv();
					// Experience is added at once; any left over at max level is lost.
					e.AddExp(exp);
					for (int i = 0; i < list1_.Length; i++)
					{
						list1_[i] = e.GetParam(i, null, null) - list1_[i];
					}
					frame_ = 0;
					processStep_ = 2;
					return true;
				}
				else
				{
					if (apdat_.IsPushSoftLabel(3))
					{
						processStep_ = 0;
					}
				}
			}
			else
			{
				if (processStep_ == 2)
				{
					frame_++;
					// The result step waits 7 frames, or less if action is pressed, and then plays
					// the sound.
					if (6 < frame_ || canvas_.CheckKeyPulse(Def.KY_ACTION))
					{
						apdat_.PlaySe(25);
						frame_ = 0;
						processStep_ = 3;
						return true;
					}
				}
				else
				{
					if (processStep_ == 3)
					{
						frame_++;
						blink_ = 20 < frame_;
						// Input is accepted only after 20 frames, when blink_ turns on. If no
						// items are left the screen pops; otherwise it returns to the list.
						if (20 < frame_ && canvas_.CheckKeyPulse(Def.KY_ACTION))
						{
							data.ItemData item = (data.ItemData)object_;
							if (item.GetNum() <= 0)
							{
								return Pop();
							}
							processStep_ = 0;
						}
					}
				}
			}
		}
		return true;
	}
}
}
