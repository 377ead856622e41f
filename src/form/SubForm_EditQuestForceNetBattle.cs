/*
 * Covers the versus screen of a net battle, the quest team-selection menu, and running a net
 * battle. Factory methods create form 90 or 91, and mode_ picks the battle kind.
 * CreateEditQuestForce stores flags; InitEditQuestForce builds the command list in ary1_;
 * ProEditQuestForce handles input while DrawEditQuestForce shows the teams that will sortie. For
 * form 91, InitNetBattle creates or reuses a NetBattle and an offscreen target. ProNetBattle then
 * calls its Update every frame until it returns false, and afterwards records the outcome
 * according to mode_.
 */
using Balloon = data.Balloon;
using data;
using ext.util;
using game;
using java.lang;
using java.util;
using bririlin.unity.graph;
using bririlin.unity.graphics;
using bririlin.unity.io;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using surface;

namespace form
{
	public partial class SubForm : MyFormBase, JRunnable
	{
		private void DrawNetBattleStart(Graphics g)
		{
			// Mode 1 in step 1 shows only the connecting indicator. All other cases draw the
			// versus scene.
			if (this.mode_ == 1 && this.processStep_ == 1)
			{
				this.DrawConnect(g, Language.TranslateText("通信中", true), this.loopCounter_);
			}
			else
			{
				Lib.SetCenterOrigin(g);
				int num = 0;
				// Free-edit mode 0 and mode 1 lift the whole scene 30 px, and num adds 8 px back
				// to the header and side ornaments.
				if (MyFormBase.apdat_.player_.IsForceFreeEdit() && this.mode_ == 0)
				{
					g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
					num = 8;
				}
				if (this.mode_ == 1)
				{
					g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 30);
					num = 8;
				}
				NetBattleData netBattleData = this.netBattleData_;
				string text = Language.TranslateText("ﾗﾝｸ", true) + netBattleData.rank_ + " " + netBattleData.GetName();
				// In mode 1 a suffix is appended to the opponent's label; when AppData.isTH()
				// holds, it is put in front instead.
				if (this.mode_ == 1)
				{
					if (!AppData.isTH())
					{
						text += Language.TranslateText(" 撃破!", true);
					}
					else
					{
						text = Language.TranslateText(" 撃破!", true) + " " + text;
					}
					GameView.AddTouch(4);
				}
				// num2 is half the text width plus 8 px on each side; the two side ornaments are
				// placed at 120 ± num2.
				int num2 = (8 + g.GetFont(null).StringWidth(text) + 8) / 2;
				MyFormBase.apdat_.DrawSubBox(g, 13, 39 + num, 213, 26);
				g.SetColor(255, 255, 255);
				g.DrawString(text, 120f, (float)(45 + num), 2);
				MyFormBase.apdat_.resWindow_.DrawSeb(g, 100f, (float)(22 + num), 26);
				MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(120 - num2 - 24), (float)(36 + num), 12, 0);
				MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)(120 + num2), (float)(36 + num), 12, 1);
				// num3 is a vertical bob read from waveTable_, moving to the next entry every 8
				// loops.
				int num3 = SubForm.waveTable_[this.loopCounter_ / 8 % SubForm.waveTable_.Length];
				int num4 = 0;
				int num5 = 0;
				bool flag = false;
				bool flag2 = false;
				int num6 = 0;
				int num7 = 61;
				int num8 = -1;
				bool flag3 = false;
				int num9 = 0;
				int num10 = 0;
				// Mode 0, step 0 slides the scene in from the right by easing num9 from the game
				// width to 0. Step 1 eases both characters from ±160 to ±50. Step 2 holds them at
				// ±50 and adds balloon 42 and the centre emblem.
				if (this.mode_ == 0)
				{
					flag2 = true;
					if (this.processStep_ == 0)
					{
						num4 = 160;
						num6 = -160;
						num9 = Graph.Easing(view_.GetGameWidth(), 0, 12, this.frame_, 80);
					}
					else if (this.processStep_ == 1)
					{
						num4 = Graph.Easing(160, 50, 12, this.frame_, 80);
						num6 = Graph.Easing(-160, -50, 12, this.frame_, 80);
						flag3 = true;
					}
					else if (this.processStep_ == 2)
					{
						num4 = 50;
						num6 = -50;
						flag3 = true;
						num8 = 42;
					}
				}
				else if (this.mode_ == 1)
				{
					// Mode 1 shakes the opponent by 1 px on alternate loops, sinks it by
					// loopCounter_/3, shows hit effects and uses player animation 26.
					num4 = 50 + this.loopCounter_ % 2;
					num6 = -50;
					flag2 = true;
					flag = true;
					num7 = 26;
					num5 = this.loopCounter_ / 3;
				}
				int originX = g.GetOriginX();
				int originY = g.GetOriginY();
				// The finally block puts the origin back even if drawing throws, so later drawing
				// is not shifted by num9.
				try
				{
					g.SetOrigin(originX + num9, originY + num10);
					g.SetClip(0f, 83f, 240f, 80f);
					this.resEvent_.DrawSeb(g, 11f, 83f, 0);
					g.SetClip(0f, 83f, 240f, 75f);
					MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(120 + num4), (float)(147 - num3 + num5), 51, 0);
					// The opponent is drawn from the first Character of netForce_, using its net
					// equipment and job.
					Character human = this.netForce_.human_.FirstElement();
					g.ClipRect((float)(68 + num4), (float)(65 - num3 - 2 + num5), 105f, 72f, true);
					CharModel.Draw(g, (float)(110 + num4), (float)(137 - num3 + num5), 62, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[62].GetMaxFrame(), human.gender_, human.netEquip_[0][0], human.netEquip_[1][0], human.GetJob(), -1, null, -1);
					g.PopClip();
					if (flag)
					{
						// Five fixed effect positions, alternating between effects 0 and 37, with
						// frames staggered by 2 so they do not pulse together.
						int[][] array = new int[][]
						{
							new int[]
							{
								115,
								111
							},
							new int[]
							{
								146,
								130
							},
							new int[]
							{
								100,
								140
							},
							new int[]
							{
								107,
								162
							},
							new int[]
							{
								137,
								150
							}
						};
						for (int i = 0; i < array.Length; i++)
						{
							int[] array2 = array[i];
							int num11 = (i % 2 != 0) ? 37 : 0;
							MyFormBase.apdat_.DrawEffect(g, (float)(array2[0] + num4), (float)(array2[1] - 10 + num5), num11, (this.loopCounter_ + i * 2) % MyFormBase.apdat_.resEffect_.seb[num11].GetMaxFrame());
						}
					}
					if (flag2)
					{
						MyFormBase.apdat_.resGame_.DrawSeb(g, (float)(120 + num6), (float)(147 + num3), 51, 1);
						if (flag2)
						{
							// The player's side shows the first member of the searched force.
							Human human2 = (Human)MyFormBase.apdat_.player_.GetSearceForce(false).FirstElement();
							g.ClipRect((float)(68 + num6 + 20), (float)(65 + num3 - 2), 105f, 72f, true);
							human2.crew_.Draw(g, 110 + num6 + 20, 137 + num3, 0, num7, this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[num7].GetMaxFrame());
							g.PopClip();
							if (num8 != -1)
							{
								Balloon.DrawFukidashi(g, num8, 110 + num6 + 20, 137 + num3 - 20);
							}
						}
					}
					g.SetClip(0f, 83f, 240f, 80f);
					// The ground strip is tiled across 240 px and scrolls one step every 4 loops.
					MyFormBase.apdat_.DrawRepeat(g, MyFormBase.apdat_.resGame_, 52, 0, 10, 158 + num3 + 1, -1, 240, this.loopCounter_ / 4);
					g.ClearClip();
					if (flag3)
					{
						MyFormBase.apdat_.resGame_.DrawSeb(g, 108f, 112f, 40);
					}
				}
				finally
				{
					g.SetOrigin(originX, originY);
				}
				// Mode 0, step 2 shows two commands, with value1_ as the highlighted one.
				if (this.mode_ == 0 && this.processStep_ == 2)
				{
					MyFormBase.apdat_.DrawSubBox(g, 13, 165, 213, 75);
					g.SetColor(255, 255, 255);
					string[] array3 = new string[]
					{
						Language.TranslateText("対決開始!!", true),
						Language.TranslateText("チーム編集", true)
					};
					for (int j = 0; j < array3.Length; j++)
					{
						this.FillCommandArea(g, j == (int)this.value1_, 35, 174 + j * 29 - 3 + 11 - 4, 166, 16, MyFormBase.Drug(917504 | j));
						MyFormBase.DrawCommandString(g, j == (int)this.value1_, array3[j], 120, 177 + j * 29 - 3 + 11 - 4, 2);
					}
					if (MyFormBase.apdat_.player_.IsForceFreeEdit())
					{
						string text2 = Language.TranslateText("<co=255,0,0>Net</co>隊列変更", true);
						this.DrawExButton(g, text2, Graphics.GetColorOfRGB(255, 255, 255), 120, 242, 2, true, 1);
					}
				}
				else if (this.mode_ == 1)
				{
					// The mode 1 result panel shows the experience needed for the next rank when
					// it is positive, and otherwise a fixed message.
					int num12 = -4;
					MyFormBase.apdat_.DrawSubBox(g, 13, 181 + num12, 213, 52);
					g.SetColor(255, 255, 255);
					int netRankNextExp = MyFormBase.apdat_.player_.netManager_.GetNetRankNextExp();
					string text3 = string.Empty;
					if (0 < netRankNextExp)
					{
						text3 = MyFormBase.LT("", (long)netRankNextExp);
					}
					else
					{
						text3 = Language.TranslateText("月曜にNETﾗﾝｸ昇格", true);
					}
					g.DrawString(Language.TranslateText("対戦相手のﾒﾀﾞﾙが1枚増えた!!", true), 120f, (float)(193 + num12), 2);
					g.DrawString(text3, 120f, (float)(211 + num12), 2);
					int num13 = 234;
					MyFormBase.DrawMiniBox(g, 13, num13, 214);
					g.SetColor(AppData.COLOR_FONT_BLACK);
					int num14 = 1;
					text3 = Language.TranslateText("自分より下位ランクに勝利 BP +1pt", true);
					// Picks the BP line by comparing the player's netBattleRank_ with the
					// opponent's rank_: equal selects the second text, a smaller player value the
					// third, anything else the first.
					if (MyFormBase.apdat_.player_.netManager_.netBattleRank_ == MyFormBase.apdat_.netBattleData_.rank_)
					{
						num14 = 2;
						text3 = Language.TranslateText("自分と同じランクに勝利 BP +2pt", true);
					}
					else if (MyFormBase.apdat_.player_.netManager_.netBattleRank_ < MyFormBase.apdat_.netBattleData_.rank_)
					{
						num14 = 3;
						text3 = Language.TranslateText("自分より上位ランクに勝利 BP +3pt", true);
					}
					g.DrawString(text3, 120f, (float)(num13 + 3), 2);
				}
			}
		}

		/// <summary>
		/// The flags are stored inverted: value2_ is 0 when deadCheck is true, and value3_ is 0
		/// when isQuest is true. Code that reads them tests for 0.
		/// </summary>
		private static SubForm CreateEditQuestForce(string title, string decide, bool deadCheck, bool isQuest)
		{
			SubForm subForm = new SubForm(90);
			subForm.text_ = title;
			subForm.text2_ = decide;
			int deadCheckValue;
			if (deadCheck)
			{
				deadCheckValue = 0;
			}
			else
			{
				deadCheckValue = 1;
			}
			subForm.value2_ = (XInt)deadCheckValue;
			int questValue;
			if (isQuest)
			{
				questValue = 0;
			}
			else
			{
				questValue = 1;
			}
			subForm.value3_ = (XInt)questValue;
			subForm.GetBattleOption(isQuest);
			return subForm;
		}

		/// <summary>
		/// Each ary1_ entry is object[]{label, int[]{id}}: id 0 confirms using text2_, id 1 picks
		/// teams and is added only when more than one team is allowed, and id 2 swaps members. So
		/// the list has two or three entries.
		/// </summary>
		private void InitEditQuestForce()
		{
            Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("openwharf");

            this.ary1_ = new Vector();
			this.ary1_.Add(new object[]
			{
				this.text2_,
				new int[1]
			});
			if (1 < MyFormBase.apdat_.player_.GetForceMax())
			{
				this.ary1_.Add(new object[]
				{
					Language.TranslateText("チームを選ぶ", true),
					new int[]
					{
						1
					}
				});
			}
			this.ary1_.Add(new object[]
			{
				Language.TranslateText("メンバー入替え", true),
				new int[]
				{
					2
				}
			});
			MyFormBase.apdat_.RemoveAllPopup();
			this.SetEvent(6);
		}

		private bool ProEditQuestForce()
		{
			// When no popup is showing, counts search entries that point at missing teams. value7_
			// remembers the last count, so the warning popup is rebuilt only when that count
			// changes.
			if (MyFormBase.apdat_.popupBuff_.Size() <= 0 && 1 < MyFormBase.apdat_.player_.GetForceMax())
			{
				MyFormBase.apdat_.player_.GetSearceForce(false);
				Vector force = MyFormBase.apdat_.player_.GetForce();
				Vector vector = new Vector();
				for (int i = 0; i < MyFormBase.apdat_.player_.searchForceIndex_.Size(); i++)
				{
					int num = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(i)[0];
					if (Lib.CheckLength(force, num))
					{
						vector.Add(force.ElementAt(num));
					}
				}
				int num2 = MyFormBase.apdat_.player_.searchForceIndex_.Size() - vector.Size();
				if (0 < num2 && (int)this.value7_ != num2)
				{
					this.value7_ = (XInt)num2;
					MyFormBase.apdat_.RemoveAllPopup();
					MyFormBase.apdat_.AddPopup(MyFormBase.LT("", (long)num2));
				}
			}
			MyFormBase.apdat_.UpdataPopup();
			this.formMan_.DrawAllForms();
			if (this.processStep_ == 0)
			{
				int num3 = this.ary1_.Size();
				if (this.canvas_.CheckKeyRepeat(Def.KY_UP))
				{
					// Up and down wrap around the command list by modulo its size.
					this.value1_ = (XInt)(((int)this.value1_ - 1 + num3) % num3);
				}
				if (this.canvas_.CheckKeyRepeat(Def.KY_DOWN))
				{
					this.value1_ = (XInt)(((int)this.value1_ + 1 + num3) % num3);
				}
				if (this.canvas_.CheckKeyPulse(Def.KY_ACTION))
				{
					MyFormBase.apdat_.RemoveAllPopup();
					int num4 = ((int[])((object[])this.ary1_.ElementAt((int)this.value1_))[1])[0];
					if (num4 == 1)
					{
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("selgroup");

                        return this.Push(CreateSelectSearchTeam());
					}
					if (num4 == 2)
					{
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("changegroup");

                        return this.Push(CreateQuestEdit());
					}
					if (num4 == 0)
					{
                        Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("gofight");

                        // Confirming resets ForceEditData, sets result_ 0 and pops, which lets the
                        // caller start the fight.
                        ForceEditData.GetInstance().Init();
						this.result_ = 0;
						return this.Pop();
					}
				}
				else
				{
					if (MyFormBase.apdat_.IsPushSoftLabel(3))
					{
						MyFormBase.apdat_.RemoveAllPopup();
						this.result_ = 1;
						return this.Pop();
					}
					// Key 2 opens free team editing directly when there is exactly one battle
					// option, and the option list otherwise.
					if (0 < this.battleOption_.Size() && this.canvas_.CheckKeyPulse(2))
					{
						if (this.battleOption_.Size() == 1)
						{
							return this.Push(CreateFreeEditForce((int)this.value3_ == 0));
						}
						return this.Push(CreateBattleOption((int)this.value3_ == 0));
					}
				}
			}
			else if (this.processStep_ == 1)
			{
				// In step 1 only the soft label has an effect: it returns to step 0.
				if (MyFormBase.apdat_.IsPushSoftLabel(3))
				{
					this.processStep_ = 0;
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same filter as ProEditQuestForce, so only search entries that still point at
		/// existing teams are drawn and counted.
		/// </summary>
		private void DrawEditQuestForce(Graphics g)
		{
			Lib.SetCenterOrigin(g);
			if (MyFormBase.apdat_.player_.IsForceFreeEdit())
			{
				g.SetOrigin(g.GetOriginX(), g.GetOriginY() - 32);
			}
			if (this.processStep_ == 0)
			{
				MyFormBase.apdat_.player_.GetSearceForce(false);
				Vector force = MyFormBase.apdat_.player_.GetForce();
				Vector vector = new Vector();
				for (int i = 0; i < MyFormBase.apdat_.player_.searchForceIndex_.Size(); i++)
				{
					int num = MyFormBase.apdat_.player_.searchForceIndex_.ElementAt(i)[0];
					if (Lib.CheckLength(force, num))
					{
						vector.Add(force.ElementAt(num));
					}
				}
				MyFormBase.apdat_.DrawSubBox(g, 13, 39, 213, 26);
				g.SetColor(255, 255, 255);
				if ((int)this.value3_ == 0)
				{
					if (MyFormBase.Jp())
					{
						g.DrawString(MyFormBase.LT("クエスト"), 25f, 46f);
						g.DrawString(this.text_, 120f, 46f, 2);
					}
					else
					{
						g.DrawString(this.text_, 25f, 46f);
					}
				}
				else
				{
					g.DrawString(this.text_, 25f, 46f);
				}
				g.DrawString(MyFormBase.LT("<0>チーム", (long)vector.Size()), 170f, 46f);
				this.resEvent_.DrawSeb(g, 0f, 81f, 0);
				// Team rows are 23 px apart, or 19 px when there are 4 or more teams, and num3
				// centres them. For 2 teams, num3 is (3-2)*23/2 = 11.
				int num2 = (4 > vector.Size()) ? 23 : 19;
				int num3 = (3 - vector.Size()) * num2 / 2;
				for (int j = 0; j < vector.Size(); j++)
				{
					Vector vector2 = (Vector)vector.ElementAt(j);
					for (int k = 0; k < vector2.Size(); k++)
					{
						Human human = (Human)vector2.ElementAt(k);
						int num4 = 0;
						int num5 = 0;
						if (human.crew_ is Character)
						{
							num4 = 62;
							num5 = this.loopCounter_ % MyFormBase.apdat_.resBody_.seb[62].GetMaxFrame();
						}
						else if (human.crew_ is Monster)
						{
							num4 = 3;
							num5 = this.loopCounter_ % MyFormBase.apdat_.resEnemy_.seb[3].GetMaxFrame();
						}
						// Each member is 27 px right of the previous one, and each team row is
						// shifted a further 13 px.
						int num6 = 53 + k * 27 + j * 13;
						int num7 = 110 + j * num2 + num3;
						human.crew_.Draw(g, num6, num7, 0, num4, num5);
						// The dead marker is shown only when value2_ is 0, which means deadCheck
						// was requested.
						if (human.crew_.IsDead() && (int)this.value2_ == 0)
						{
							MyFormBase.apdat_.resWindow_.DrawSeb(g, (float)num6, (float)(num7 - 13 - 6), 24);
						}
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)(num6 - 10), (float)(num7 - 6), 37, 12);
						MyFormBase.apdat_.DrawNumImage(g, 37, (long)human.crew_.GetLv(), num6 + 11, num7 - 6, 0, 4);
					}
				}
				MyFormBase.apdat_.DrawSubBox(g, 13, 165, 213, 75);
				g.SetColor(255, 255, 255);
				// Commands are 30 px apart when there are two and 24 px otherwise. With three
				// commands the offset is 0; with two it is 15-7 = 8.
				int num8 = (this.ary1_.Size() != 2) ? 24 : 30;
				num3 = (3 - this.ary1_.Size()) * num8 / 2;
				num3 += ((this.ary1_.Size() != 2) ? 0 : -7);
				int num9 = MyFormBase.apdat_.player_.searchForceIndex_.Size() - vector.Size();
				for (int l = 0; l < this.ary1_.Size(); l++)
				{
					object[] array = (object[])this.ary1_.ElementAt(l);
					string text = (string)array[0];
					int num10 = ((int[])array[1])[0];
					int num11 = (!AppData.isTH()) ? 0 : -2;
					// When some search entries are invalid, the team-select entry shows
					// valid/total and an icon 15 px left of its centred text.
					bool flag = num10 == 1 && 0 < num9;
					if (flag)
					{
						string str = text;
						text = str + " " + vector.Size() + "/" + MyFormBase.apdat_.player_.searchForceIndex_.Size();
					}
					this.FillCommandArea(g, l == (int)this.value1_, 35, 174 + l * num8 - 3 + num3, 166, 16, MyFormBase.Drug(917504 | l));
					MyFormBase.DrawCommandString(g, l == (int)this.value1_, text, 120, 177 + l * num8 - 3 + num3 + num11, 2);
					if (flag)
					{
						int num12 = (240 - g.GetFont(null).StringWidth(text)) / 2 - 15;
						MyFormBase.apdat_.resCom_.DrawSeb(g, (float)num12, (float)(174 + l * num8 - 3 + num3 + 1 + 14), 21);
					}
				}
				if (0 < this.battleOption_.Size())
				{
					string text2 = string.Empty;
					if (this.battleOption_.Size() == 1)
					{
						if (MyFormBase.Jp())
						{
							text2 = ((((int)this.value3_ != 0) ? MyFormBase.LT("<co=255,0,0>Net</co>") : MyFormBase.LT("<co=255,255,0>ｸｴｽﾄ</co>")) + MyFormBase.LT("隊列変更"));
						}
						else
						{
							text2 = MyFormBase.LT("隊列変更");
						}
					}
					else
					{
						text2 = MyFormBase.LT("戦闘オプション");
					}
					if (0 < StringEx.Length(text2))
					{
						this.DrawExButton(g, text2, Graphics.GetColorOfRGB(255, 255, 255), 120, 242, 2, true, 1);
					}
				}
				MyFormBase.apdat_.DrawPopup(g, 0, 81);
			}
		}

		/// <summary>
		/// Each factory sets mode_: 3 for a challenge, 1 for a friend battle, 0 for a net battle.
		/// The NetBattle itself is built later in InitNetBattle.
		/// </summary>
		public static SubForm CreateChallengeBattle(NetBattleData dat)
		{
			SubForm subForm = new SubForm(91);
			subForm.netBattleData_ = dat;
			subForm.mode_ = 3;
			return subForm;
		}

		public static SubForm CreateFriendBattle(NetBattleData dat)
		{
			SubForm subForm = new SubForm(91);
			subForm.netBattleData_ = dat;
			subForm.mode_ = 1;
			return subForm;
		}

		public static SubForm CreateNetBattle(NetBattleData dat)
		{
			SubForm subForm = new SubForm(91);
			subForm.netBattleData_ = dat;
			subForm.mode_ = 0;
			return subForm;
		}

		/// <summary>
		/// Mode 2 is the only one that is handed an existing NetBattle. InitNetBattle relies on it
		/// being set, because IsNetBattle does not cover mode 2.
		/// </summary>
		public static SubForm CreatePirateShipBattle(NetBattle battle)
		{
			SubForm subForm = new SubForm(91);
			subForm.netBattle_ = battle;
			subForm.mode_ = 2;
			return subForm;
		}

		private bool IsNetBattle()
		{
			return this.mode_ == 1 || this.mode_ == 0 || this.mode_ == 3;
		}

		private void InitNetBattle()
		{
			if (this.IsNetBattle())
			{
				this.netBattle_ = new NetBattle(this.netBattleData_);
				this.netBattle_.Init();
				this.netBattle_.battleCommandEffect_ = new int[MyFormBase.apdat_.player_.GetCheerCommand().Size()];
			}
			else if (MyFormBase.apdat_.player_.IsCheerBattle())
			{
				this.netBattle_.battleCommandEffect_ = new int[MyFormBase.apdat_.player_.GetCheerCommand().Size()];
			}
			// Resources are loaded from record 1 at 32 only when the battle has none yet.
			if (this.netBattle_.res_ == null)
			{
				this.netBattle_.res_ = new ResourceManager(null, null, null, null, null, null, null);
				this.netBattle_.res_.Load(RecordStore.ReadRecord(1, 32), 3);
			}
			IApplication currentApp = IApplication.GetCurrentApp();
			// n is the larger of the unscaled width and height. Each list1_ entry is GetRand(-n/2,
			// n/2) + n + n/2; for n 480 that is 720 plus a random offset of up to ±240.
			int num = (int)(currentApp.GetWidth() * 100 / currentApp.GetScaleRatio(false));
			int num2 = (int)(currentApp.GetHeight() * 100 / currentApp.GetScaleRatio(false));
			int num3 = (num2 >= num) ? num2 : num;
			this.list1_ = new int[num3];
			int num4 = num3 / 2;
			for (int i = 0; i < this.list1_.Length; i++)
			{
				this.list1_[i] = Lib.GetRand(-num4, num4) + num3 + num4;
			}
			// The offscreen target gets its size from NetBattleScreenLayout and its contents from
			// NetBattleRenderScreen.
			this.offScreen_ = Offscreen.CreateOffscreen(new Offscreen.RenderMethod(this.NetBattleRenderScreen), null, new Offscreen.GetLayoutMethod(this.NetBattleScreenLayout), 0, 2);
		}

		private bool ProNetBattle()
		{
			this.formMan_.DrawAllForms();
			MyFormBase.apdat_.frmGame_.PlayBGM(true);
			// The dialog is cleared before its result is used, so it is handled only once. A type
			// 110 result other than -1 charges the point cost of the first cheer of type 4 and
			// adds that battle item.
			if (this.dialog_ != null)
			{
				int result = this.dialog_.result_;
				int type = this.dialog_.type_;
				this.dialog_ = null;
				if (type == 110 && result != -1)
				{
					for (int i = 0; i < MyFormBase.apdat_.player_.GetCheerCommand().Size(); i++)
					{
						Cheer cheer = MyFormBase.apdat_.player_.GetCheerCommand().ElementAt(i);
						if (cheer.type_ == 4)
						{
							this.netBattle_.commandPoint_ -= this.netBattle_.GetCommandPoint(cheer);
							this.netBattle_.AddCommandBattleItem(result);
							break;
						}
					}
				}
			}
			// The battle advances only once darkFadeStep_ is positive. When Update returns false,
			// the battle is disposed and the outcome is stored according to mode_.
			if (0 < this.darkFadeStep_)
			{
				if (!this.netBattle_.Update(this))
				{
					this.netBattle_.Dispose();
					if (this.mode_ == 1)
					{
						// A battleEndState_ of 1 sets state 2, and any other value sets state 3.
						if (this.netBattle_.battleEndState_ == 1)
						{
							MyFormBase.apdat_.player_.netManager_.friendBattleState_ = 2;
						}
						else
						{
							MyFormBase.apdat_.player_.netManager_.friendBattleState_ = 3;
						}
						return this.Pop();
					}
					if (this.mode_ == 0)
					{
						if (this.netBattle_.battleEndState_ == 1)
						{
							MyFormBase.apdat_.player_.netManager_.netBattleState_ = 2;
						}
						else
						{
							MyFormBase.apdat_.player_.netManager_.netBattleState_ = 3;
						}
						MyFormBase.apdat_.AutoSave();
						return this.Pop();
					}
					if (this.mode_ == 2)
					{
						// Mode 2 reports through result_: 0 when battleEndState_ is 1, and 1
						// otherwise.
						this.result_ = 1;
						if (this.netBattle_.battleEndState_ == 1)
						{
							this.result_ = 0;
						}
						return this.Pop();
					}
					if (this.mode_ == 3)
					{
						MyFormBase.apdat_.AutoSave();
						return this.Pop();
					}
				}
				else if (this.ExeBattleCommand(this.netBattle_))
				{
					return true;
				}
			}
			this.DarkFadePro();
			return true;
		}

		private void NetBattleScreenLayout(out int width, out int height, out Image.Format format, out Image.Filter filterMode)
		{
			// The offscreen matches the game size, uses ARGB32, and uses point filtering so pixels
			// stay sharp.
			width = this.view_.GetGameWidth();
			height = this.view_.GetGameHeight();
			format = Image.Format.ARGB32;
			filterMode = Image.Filter.Point;
		}

		private bool NetBattleRenderScreen(Graphics g, Offscreen offscreen)
		{
			// Centres the 240 px battle field horizontally. A game width of 320 gives x 40.
			this.netBattle_.Draw(g, (this.view_.GetGameWidth() - 240) / 2, 0);
			return true;
		}
	}
}
