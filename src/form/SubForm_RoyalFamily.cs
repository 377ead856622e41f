/*
 * Draws the bottom information bar for the build screen and runs the royal family screen for this
 * form. DrawBuildBottomBar shows the selected build entry's name and cost, or its explanation,
 * depending on mode_. InitRoyalFamily must run first: it fills ary1_ to ary5_, worldChips_,
 * qlist1_ and the play points that ProRoyalFamily reads. ProRoyalFamily then runs once per frame
 * as a state machine on processStep_: 0 walks party leaders in, 2 reveals queued rewards, 1 is the
 * main menu, 3 picks a land to move to, and 4 registers the score.
 */
using system.form;
using Balloon = data.Balloon;
            using System;
            using bririlin.unity;
            using bririlin.unity.io;
            using bririlin.unity.ui;
            using bririlin.unity.util;
            using java.lang;
            using java.util;
            using game;
            using main;
            using data;
            using ext.util;
            using bririlin.unity.secure;
            using Assets.MonkeyScript;

            namespace form
            {
            	public partial class SubForm : MyFormBase, JRunnable
            	{
            		/// <summary>
            		/// Draws into a 240-high band at the bottom of the game area. The finally block
            		/// undoes the matrix and origin changes even when the method returns early.
            		/// </summary>
            		private void  DrawBuildBottomBar(Graphics g)
            		{
            			int backupX = 0;
					int backupY = 0;
					
					// The origin is saved here so the finally block can restore it for whatever is
					// drawn after this bar.
					backupX = g.GetOriginX();
					backupY = g.GetOriginY();
					// All coordinates below are relative to the band's top-left corner, inset by
					// the left soft-key width.
					g.SetOrigin(view_.GetSideSoftWidth(false), view_.GetGameHeight() - 240);
					
					if(mode_ == 0)
					{
						apdat_.frmGame_.DrawBuildAssistButton(g, 0, (view_.IsSideMode() ? 0 : 14));
					}
					
					int height = 22;
					
					int drawY1 = 0;
					// The bar strip is 22 high, so its top sits at 218 in the band. BAR_OFF_Y
					// keeps that value from before any side-view adjustment.
					int drawY2 = 240 - height;
					int drawWidth = view_.GetGameWidth() - view_.GetSideSoftWidth(false) * 2;
					BAR_OFF_Y = drawY2;
					
					// With a positive side-view ratio, the bar is drawn scaled, pushed down by
					// height*(1-ratio)+1, and fixed at 240 wide. For example, ratio 0.5 moves
					// drawY2 from 218 to 218+11+1=230.
					float ratio = GetSideViewRatio();
					if(0f < ratio)
					{
						drawY2 += (int)(height * (1f - ratio)) + 1;
						
						g.PushMatrix(Matrix.Scale(ratio, ratio, 0f, 0f));
						g.BeginLocalCoordination(ref drawY1, ref drawY2);
						
						drawWidth = 240;
					}
					
					try
					{
						Lib.DrawWide(g, apdat_.resGame_, 9, 0, drawY2, drawWidth);
						
						if(mode_ == 0)
						{
							// Guards select_ against the current category's list. In each entry,
							// work[0] of -1 or -2 marks a special command; any other value means
							// work[1] indexes shipInChipModel_.
							if(Lib.CheckLength(buildList_[buildCategory_], select_))
							{
								int[] work = buildList_[buildCategory_][select_];
								
								string name = string.Empty;
								int cost = 0;
								
								ShipInChipModel model = null;
								if(work[0] == -1)
								{
									name = LT("撤去");
								}
								else if(work[0] == -2)
								{
									name = LT("配置交換");
									cost = 20;
								}
								else
								{
									model = apdat_.shipInChipModel_[work[1]];
									name = model.name_;
									cost = model.buildCost_.Get();
								}
								
								// A cost is drawn only when it is positive, so the -1 entry shows
								// none. When money is short, a balloon is drawn and the cost is
								// negated first. For example, cost 50 with 30 money passes -50 to
								// DrawCommaNum.
								if(0 < cost)
								{
									if(apdat_.player_.GetMoney() < cost)
									{
										Balloon.DrawFukidashi(g, 4, 32, GetBarY(221));
										cost = -cost;
									}
									apdat_.resCom_.DrawSeb(g, 10, GetBarY(223), 60);
									Lib.DrawCommaNum(g, cost, 28, GetBarY(224), 1, 1, 0, 1);
								}
								
								// 項目名
								int nowy = GetBarY(224);
								// There are two layouts. A model that can level up and has a
								// knowledge chip gets its name at x 80, plus a knowledge label and
								// icon on the right. Any other entry gets its name anchored at
								// ANCRX(232). Both subtract the per-type offset
								// configData_[type_][2].
								if(model != null && model.IsLvup() && model.IsGetKnowChip())
								{
									g.SetColor(201, 220, 104);
									g.DrawString(LF("10,,+1"), name, 80, nowy - configData_[type_][2]);
									g.DrawString(LF("10,+5,+1"), LT("獲得知識"), apdat_.frmGame_.ANCRX(212), nowy - configData_[type_][2], 4);
									AppData.DrawKnowIcon(g, (int)model.getKnow_[0], apdat_.frmGame_.ANCRX(220), nowy - configData_[type_][2] - 1);
								}
								else
								{
									g.SetColor(201, 220, 104);
									g.DrawString(LF("10,,+1"), name, apdat_.frmGame_.ANCRX(232), nowy - configData_[type_][2], 4);
								}
							}
						}
						else if(mode_ == 1 || mode_ == 2)
						{
							if(Lib.CheckLength(buildList_[buildCategory_], select_))
							{
								int[] work = buildList_[buildCategory_][select_];
								
								// This return still passes through the finally block, so the scale
								// matrix and origin are restored.
								if(!Lib.CheckLength(apdat_.shipInChipModel_, work[1]))
								{
									return;
								}
								
								ShipInChipModel model = apdat_.shipInChipModel_[work[1]];
								
								// The separator after the name is ": " when Jp() is false and ":"
								// when it is true.
								string explain = model.name_ + (!Jp() ? ": " : ":") + model.explain_;
								// In mode 2, a model with find_ == 1 gets an empty text, so
								// nothing is drawn below.
								if(mode_ == 2 && model.find_ == 1)
								{
									explain = string.Empty;
								}
								
								if(0 < StringEx.Length(explain))
								{
									int drawy = GetBarY(224);
									int drawx = 4;
									int basey = drawy;
									int width = (240 - 4 * 2);
									int lineHeight = 12;
									
									g.SetColor(201, 220, 104);
									// Jp() text is drawn as one string at half of ANCRX(240).
									// Other text is wrapped by TextLayout into a 232-wide box with
									// 12-pixel lines, starting at x 4.
									if(Jp())
									{
										g.DrawString(explain, apdat_.frmGame_.ANCRX(240) / 2, drawy - configData_[type_][2], 2);
									}
									else
									{
										TextLayout.Draw(g, explain, drawx, basey, width, lineHeight, Graphics.GetColorOfRGB(201, 220, 104), 0, 34);
									}
								}
							}
						}
					}
					finally
					{
						if(0f < ratio)
						{
							g.EndLocalCoordination();
							g.PopMatrix();
						}
						
						g.SetOrigin(backupX, backupY);
					}
            		}
            		
            		/// <summary>
            		/// Builds every list the royal family screen needs, in this order: prizes, the
            		/// reward queue, party leaders, world map chips, reachable lands with their map
            		/// boxes, and play points. It ends by starting BGM 8 and setting processStep_
            		/// to 0.
            		/// </summary>
            		private void  InitRoyalFamily()
            		{
					// 獲得済みの賞状情報を取得
					ary3_ = new Vector();
					for(int i = 0; i < apdat_.prizeList_.Length; ++i)
					{
						Prize prize = apdat_.prizeList_[i];
						
						// Prizes passing Check() are collected into ary3_ and reset to isGet_ 0
						// and find_ 0. Because of that reset, the loops below put them in the
						// second group.
						if(prize.Check())
						{
							prize.isGet_ = 0;
							prize.find_ = 0;
							
							ary3_.AddElement(prize);
						}
					}
					
					Vector[] work2 = new Vector[2];
					work2[0] = new Vector();
					work2[1] = new Vector();
					
					// The first group is prizes with find_ 0 and isGet_ 1; the second is find_ 0
					// and isGet_ 0. Each group is sorted by PrizeSort. Prizes with any other find_
					// value appear in neither group.
					for(int i = 0; i < apdat_.prizeList_.Length; ++i)
					{
						Prize prize = apdat_.prizeList_[i];
						
						if(prize.find_ == 0 && prize.isGet_ == 1)
						{
							work2[0].AddElement(prize);
						}
					}
					PrizeSort(work2[0]);
					
					for(int i = 0; i < apdat_.prizeList_.Length; ++i)
					{
						Prize prize = apdat_.prizeList_[i];
						
						if(prize.find_ == 0 && prize.isGet_ == 0)
						{
							work2[1].AddElement(prize);
						}
					}
					PrizeSort(work2[1]);
					
					ary1_ = new Vector();
					// ary1_ is group 0 followed by group 1. The menu shows it through
					// CreatePrizeTermList(0, ary1_).
					for(int i = 0; i < work2.Length; ++i)
					{
						for(int j = 0; j < work2[i].Size(); ++j)
						{
							ary1_.Add(work2[i].ElementAt(j));
						}
					}
					
					SetEvent(2);
					
					// 獲得した賞状情報を取得
					if(0 < ary3_.Size())
					{
						ary2_ = new Vector();
						
						for(int i = 0; i < ary3_.Size(); ++i)
						{
							Prize prize = (Prize)ary3_.ElementAt(i);
							
							int type = (int)prize.prize_[0];
							int getanime1secide = (type == 5 ? 1 : 0);
							
							if(type == 5)
							{
								// A type 5 entry is {1, state {phase, counter, treasure id},
								// prize}. Step 2 reads the id as an index into treasureList_.
								int id = (int)prize.prize_[1];
								ary2_.AddElement(new object[]{new JInteger(getanime1secide), new int[]{0, 0, id}, prize});
							}
							else
							{
								int[] tmp2 = null;
								// Other types become {0, state {phase, counter, 0, 1}, payload,
								// prize}. The payload's first value picks the grant in step 2:
								// type 0 gives {3, amount} for money, types 4 and 3 give {0, 0 or
								// 1, amount} for research points, and types 1 and 2 give {1 or 2,
								// id, count} for items or equipment.
								if(type == 0)
								{
									tmp2 = new int[2];
									tmp2[0] = 3;
									tmp2[1] = (int)prize.prize_[1];
								}
								else if(type == 4 || type == 3)
								{
									tmp2 = new int[3];
									tmp2[0] = 0;
									tmp2[1] = (type == 4 ? 0 : 1);
									tmp2[2] = (int)prize.prize_[1];
								}
								else if(type == 1)
								{
									tmp2 = new int[3];
									tmp2[0] = 1;
									tmp2[1] = (int)prize.prize_[1];
									tmp2[2] = (int)prize.prize_[2];
								}
								else if(type == 2)
								{
									tmp2 = new int[3];
									tmp2[0] = 2;
									tmp2[1] = (int)prize.prize_[1];
									tmp2[2] = (int)prize.prize_[2];
								}
								
								ary2_.AddElement(new object[]{new JInteger(getanime1secide), new int[]{0, 0, 0, 1}, tmp2, prize});
							}
						}
					}
					
					// 部隊の情報を取得
					ary4_ = new Vector();
					Vector force = apdat_.player_.GetForce();
					// Takes at most the first five non-empty parties and keeps each one's first
					// member. Positions use the count already added, so a skipped party leaves no
					// gap. The context is {current, target, frame}; for example, the second leader
					// gets {260, 157, 0}.
					for(int i = 0; i < 5 && i < force.Size(); ++i)
					{
						Vector party = (Vector)force.ElementAt(i);
						if(party.Size() <= 0)
						{
							continue;
						}
						
						Human human = (Human)party.ElementAt(0);
						int fx = 240+ary4_.Size()*20;
						int fy = 137+ary4_.Size()*20;
						ary4_.AddElement(new object[]{human, new int[]{fx, fy, 0}});
					}
					
					// ワールドマップ情報を取得
					worldChips_ = null;
					JarInflater jarInflater = null;
					RecordStore recordStore = null;
					
					try
					{
						recordStore = RecordStore.OpenRecordStore(1);
						byte[] worldMap = recordStore.ReadRecord(21);
						recordStore.CloseRecordStore();
						
						jarInflater = new JarInflater(worldMap);
						StringArrayStream textdat = new StringArrayStream(JString.New(jarInflater.GetData("map.map")), "\n");
						string[] tmpsplit1 = StringUtil.Split(textdat.GetString(), "\t");
						
						int maxx = JInteger.ParseInt(tmpsplit1[0]);
						int maxy = JInteger.ParseInt(tmpsplit1[1]);
						
						worldChips_ = JTool.MakeArray<int[][][]>(new int[]{maxy, maxx, 3});
						
						for(int y = 0; y < maxy; ++y)
						{
							for(int x = 0; x < maxx; ++x)
							{
								int[] chip = worldChips_[y][x];
								string[] tmpsplit2 = StringUtil.Split(textdat.GetString(), "\t");
								chip[0] = JInteger.ParseInt(tmpsplit2[0]);
								chip[1] = JInteger.ParseInt(tmpsplit2[1]);
								chip[2] = JInteger.ParseInt(tmpsplit2[2]);
							}
						}
					}
					finally
					{
						if(recordStore != null)
						{
							recordStore.CloseRecordStore();
						}
						recordStore = null;
						
						if(jarInflater != null)
						{
							jarInflater.Close();
						}
						jarInflater = null;
					}
					
					resWorldMap_ = new ResourceManager(null, null, null, null, null, null, null).SetRecordNameBits(0);
					resWorldMap_.Load(RecordStore.ReadRecord(1, 20), 3);
					
					// クエストが進んで開拓できる国を取得
					ary5_ = new Vector();
					int worldpow = apdat_.player_.GetWorldPow();
					
					Vector<Land> work = new Vector<Land>();
					for(int i = 0; i < apdat_.landList_.Length; ++i)
					{
						work.Add(apdat_.landList_[i]);
					}
					
					// Exchange sort by needPow_ ascending. For each i, it compares against every
					// later position from the end inward and swaps any smaller value forward.
					for(int i = 0; i < work.Size() - 1; ++i)
					{
						for(int j = work.Size() - 1; i < j; --j)
						{
							Land tmp1 = work.ElementAt(i);
							Land tmp2 = work.ElementAt(j);
							
							if(tmp2.needPow_.Get() < tmp1.needPow_.Get())
							{
								work.SetElementAt(tmp2, i);
								work.SetElementAt(tmp1, j);
							}
						}
					}
					
					// ary5_ gets every land whose needPow_ is at most the player's world power, in
					// ascending order.
					for(int i = 0; i < work.Size(); ++i)
					{
						Land land = work.ElementAt(i);
						
						if(land.needPow_.Get() <= worldpow)
						{
							ary5_.Add(land);
						}
					}
					
					// Also appends the first land that is still locked, i.e. the one just after
					// the last reachable land. For example, with needPow 0, 10, 20, 30 and power
					// 15, ary5_ becomes lands 0, 10 and 20. Step 3 rejects moving to that last
					// one.
					for(int i = 0; i < work.Size() - 1; ++i)
					{
						Land tmp1 = work.ElementAt(i);
						Land tmp2 = work.ElementAt(i + 1);
						if(tmp1.needPow_.Get() <= worldpow && worldpow < tmp2.needPow_.Get())
						{
							if(ary5_.IndexOf(tmp2) == -1)
							{
								ary5_.Add(tmp2);
								break;
							}
						}
					}
					
					// work3 holds every land not in ary5_. Its chips are blanked to {-1, 0, -1} in
					// the pass below.
					Vector<Land> work3 = new Vector<Land>();
					for(int i = 0; i < apdat_.landList_.Length; ++i)
					{
						if(ary5_.IndexOf(apdat_.landList_[i]) != -1)
						{
							continue;
						}
						work3.Add(apdat_.landList_[i]);
					}
					
					// One row per ary5_ land, {minX, minY, maxX, maxY}. Each row starts at extreme
					// values so the first matching chip sets all four.
					qlist1_ = JTool.MakeArray<int[][]>(new int[]{ary5_.Size(), 4});
					for(int i = 0; i < qlist1_.Length; ++i)
					{
						qlist1_[i][0] = int.MaxValue;
						qlist1_[i][1] = int.MaxValue;
						qlist1_[i][2] = int.MinValue;
						qlist1_[i][3] = int.MinValue;
					}
					
					// A single pass over all chips grows each listed land's bounding box and
					// blanks chips belonging to unlisted lands.
					for(int i = 0; i < worldChips_.Length; ++i)
					{
						for(int j = 0; j < worldChips_[i].Length; ++j)
						{
							int[] chip = worldChips_[i][j];
							
							for(int k = 0; k < ary5_.Size(); ++k)
							{
								Land land = (Land)ary5_.ElementAt(k);
								
								if(chip[2] == land.id_)
								{
									if(j < qlist1_[k][0])
									{
										qlist1_[k][0] = j;
									}
									if(i < qlist1_[k][1])
									{
										qlist1_[k][1] = i;
									}
									
									if(qlist1_[k][2] < j)
									{
										qlist1_[k][2] = j;
									}
									if(qlist1_[k][3] < i)
									{
										qlist1_[k][3] = i;
									}
								}
							}
							
							for(int k = 0; k < work3.Size(); ++k)
							{
								Land land = (Land)work3.ElementAt(k);
								
								if(chip[2] == land.id_)
								{
									chip[0] = -1;
									chip[1] = 0;
									chip[2] = -1;
								}
							}
						}
					}
					
					// Turns each box into pixel {x, y, width, height} at 7 pixels per chip. For
					// example, chips x 10 to 14 become x 70 and width 35.
					for(int i = 0; i < qlist1_.Length; ++i)
					{
						int[] tmp = qlist1_[i];
						tmp[2] -= tmp[0];
						tmp[3] -= tmp[1];
						
						tmp[2]++;
						tmp[3]++;
						
						tmp[0] *= 7;
						tmp[1] *= 7;
						
						tmp[2] *= 7;
						tmp[3] *= 7;
					}
					
					// ポイント計上
					playPoint_ = new long[4];
					// The points are stamina rank*200, money per 100000 (at least 1), clearPoint_
					// summed over treasures whose find_ is not 1, and the total quest score. For
					// example, money 50000 gives 0, which is raised to 1.
					playPoint_[0] = apdat_.player_.GetStaminaRank() * 200;
					playPoint_[1] = (int)(apdat_.player_.GetMoney() / 100000L);
					if(playPoint_[1] < 1)
					{
						playPoint_[1] = 1;
					}
					playPoint_[2] = 0;
					playPoint_[3] = apdat_.player_.GetTotalQuestScore();
					for(int i = 0; i < apdat_.treasureList_.Length; ++i)
					{
						Treasure treasure = apdat_.treasureList_[i];
						if(treasure.find_ == 1)
						{
							continue;
						}
						
						playPoint_[2] += (int)treasure.GetInfo().clearPoint_;
					}
					
					playPointAll_ = 0;
					for(int i = 0; i < playPoint_.Length; ++i)
					{
						playPointAll_ += playPoint_[i];
					}
					// Scales the total by a percent. For example, a total of 1000 in nightmare
					// mode becomes 1000*350/100=3500.
					playPointAll_ = (playPointAll_ * GetPlayPointRatio()) / 100L;
					
					// 音楽再生
					apdat_.PlayBgm(8);
					
					processStep_ = 0;
            		}
            		
            		/// <summary>
            		/// The nightmare check comes last, so it decides the ratio when both mode flags
            		/// are set.
            		/// </summary>
            		private int GetPlayPointRatio()
            		{
					int ret = 100;
					
					if(apdat_.player_.IsHardMode())
					{
						ret = 150;
					}
					
					if(apdat_.player_.IsNightmareMode())
					{
						ret = 350;
					}
					
					return ret;
            		}
            		
            		/// <summary>
            		/// Event flag 5 adds a fourth menu entry, the net battle rank.
            		/// </summary>
            		private bool  ShowNetRank()
            		{
					return apdat_.player_.CheckEventFlag(5);
            		}
            		
            		/// <summary>
            		/// Runs one frame of the screen. It returns the result of Push or Pop when the
            		/// form stack changes, and true otherwise.
            		/// </summary>
            		private bool  ProRoyalFamily()
            		{
					formMan_.DrawAllForms();

					// The play log is sent once per form instance.
					if (!isFirstProFamily)
					{
						isFirstProFamily = true;
						MonkeyGameLog.SendPlayerPlayData("clickCity");
					}

					// Moves each leader's current value 6 toward its target and cycles its frame.
					// isFirst stays true only once every leader has arrived, which is also the
					// case for an empty ary4_. With a 103 gap, a leader arrives on the 18th frame:
					// 240-6*18=132 is clamped to 137.
					if(processStep_ == 0)
					{
						bool isFirst = true;
						
						for(int i = 0; i < ary4_.Size(); ++i)
						{
							object[] ary4 = (object[])ary4_.ElementAt(i);
							Human human = (Human)ary4[0];
							int[] context = (int[])ary4[1];
							
							context[0] -= 6;
							
							if(context[0] < context[1])
							{
								context[0] = context[1];
								context[2] = 0;
							}
							else
							{
								// Crew types 0 and 1 use different animation lengths. Other types
								// keep their frame unchanged.
								if(human.crew_.type_ == 0)
								{
									context[2] = (context[2] + 1) % apdat_.resBody_.seb[24].GetMaxFrame();
								}
								else if(human.crew_.type_ == 1)
								{
									context[2] = (context[2] + 1) % apdat_.resEnemy_.seb[3].GetMaxFrame();
								}
								
								isFirst = false;
							}
						}
						
						// After all leaders arrive, value2_ counts frames. On the 11th, event 7
						// runs and the screen moves to the reward queue, or to the menu when there
						// is none.
						if(isFirst)
						{
							value2_++;
							if(10 < (int)value2_)
							{
								apdat_.eventList_[7].ExeEvent();

								if(ary2_ != null && 0 < ary2_.Size())
								{
									processStep_ = 2;
								}
								else
								{
									processStep_ = 1;
								}
							}
						}
					}
					else if(processStep_ == 1)
					{
						int len = (ShowNetRank() ? 4 : 3);
						
						// Until event flag 8 is set, the menu does not react. Action or soft key 3
						// then sets the flag and closes this form. Otherwise focus wraps; for
						// example, with 3 entries, up from 0 gives (0-1+3)%3=2.
						if(apdat_.player_.CheckEventFlag(8))
						{
							if(canvas_.CheckKeyRepeat(Def.KY_UP))
							{
								focus_ = (focus_ + (-1) + len) % len;
							}
							if(canvas_.CheckKeyRepeat(Def.KY_DOWN))
							{
								focus_ = (focus_ + (+1) + len) % len;
							}
						}
						else
						{
							if(canvas_.CheckKeyPulse(Def.KY_ACTION) || apdat_.IsPushSoftLabel(3))
							{
								apdat_.player_.EventFlagOn(8);
								MonkeyGameLog.SendPlayerPlayData("listen");
								return Pop();
							}
							
							return true;
						}
						
						// 入力定義
						if(canvas_.CheckKeyPulse(Def.KY_ACTION))
						{
							if(focus_ == 0)
							{
								value4_ = (XInt)0;
								processStep_ = 4;
								return true;
							}
							else if(focus_ == 1)
							{
								return Push(CreatePrizeTermList(0, ary1_));
							}
							else if(focus_ == 2)
							{
								// Moving needs at least three candidate lands, otherwise event 174
								// runs. value3_ starts at the player's current land, or 0 if it is
								// not listed.
								if(ary5_.Size() < 3)
								{
									apdat_.eventList_[174].ExeEvent();
									return true;
								}
								
								apdat_.eventList_[164].ExeEvent();
								
								// 現国位置
								value3_ = (XInt)0;
								for(int i = 0; i < ary5_.Size(); ++i)
								{
									Land tmp = (Land)ary5_.ElementAt(i);
									if(tmp.id_ == apdat_.player_.countryIndex_)
									{
										value3_ = (XInt)i;
										break;
									}
								}
								
								// カメラ位置を現国位置へ
								int maxchips = worldChips_[0].Length;
								int backtemp = (int)camX_ / 7;
								int temp2 = qlist1_[(int)value3_][0];
								int temp3 = qlist1_[(int)value3_][2] + temp2;
								
								temp2 /= 7;
								temp3 /= 7;
								temp3 += 2;
								
								if(temp2 < backtemp)
								{
									backtemp = temp2;
								}
								else if(backtemp < temp3)
								{
									backtemp = temp3;
								}
								
								backtemp -= 34;
								
								if(maxchips - 34 < backtemp)
								{
									backtemp = maxchips - 34;
								}
								if(backtemp < 0)
								{
									backtemp = 0;
								}
								
								camX_ = backtemp * 7;
								
								// camX_ is written again after the scroll update, using backtemp
								// as it stands after the call.
								SlipHorizontallScrollUpdate(backtemp, maxchips, 34, 7, 1);
								camX_ = backtemp * 7;
								
								processStep_ = 3;
								return true;
							}
							else if(focus_ == 3)
							{
								// Replaces this form with the net battle rank form.
								Pop();
								return Push(new SubForm(TYPE_NET_BATTLE_RANK));
							}
						}
						else if(apdat_.IsPushSoftLabel(3))
						{
							return Pop();
						}
					}
					else if(processStep_ == 2)
					{
						// Step 2 runs through value1_: 0 runs one of five greeting events chosen
						// by Lib.Random, 1 pushes the list of newly gained prizes, 2 works off
						// ary2_ one entry at a time, and 3 runs a closing event and returns to the
						// menu.
						if((int)value1_ == 0)
						{
							int[] evtIndex = new int[]{1, 165, 166, 167, 168};
							apdat_.eventList_[evtIndex[Lib.Random(evtIndex.Length)]].ExeEvent();
							select_ = 0;
							value1_ = (XInt)1;
							return true;
						}
						else if((int)value1_ == 1)
						{
							value1_ = (XInt)2;
							return Push(CreatePrizeTermList(1, ary3_));
						}
						else if((int)value1_ == 2)
						{
							if(ary2_.Size() <= 0)
							{
								value1_ = (XInt)3;
								return true;
							}
							
							object[] tmp = (object[])ary2_.ElementAt(0);
							int tmp1 = ((JInteger)tmp[0]).IntValue();
							bool ispush = canvas_.CheckKeyPulse(Def.KY_ACTION);
							
							// A treasure entry waits more than 20 frames or a key press, then on
							// the next press pushes every get-event form of that treasure and
							// drops the entry.
							if(tmp1 == 1)
							{
								int[] tmp2 = (int[])tmp[1];
								
								if(tmp2[0] == 0)
								{
									tmp2[1]++;
									if(20 < tmp2[1] || ispush)
									{
										tmp2[1] = 0;
										tmp2[0] = 1;	// 宝箱描画
									}
								}
								else if(tmp2[0] == 1)
								{
									if(ispush)
									{
										Vector getevtList = apdat_.treasureList_[tmp2[2]].GetGetEvent();
										for(int i = 0; i < getevtList.Size(); ++i)
										{
											Push((SubForm)getevtList.ElementAt(i));
										}
										
										formMan_.DrawAllForms();
										
										ary2_.RemoveElementAt(0);
										return true;
									}
								}
							}
							else if(tmp1 == 0)
							{
								// Other entries move through phases on timers: 0 lasts more than
								// 24 frames and 1 more than 16, and a key press skips either. In
								// phase 2, a press grants the payload and drops the entry.
								int[] tmp2 = (int[])tmp[1];
								int[] tmp3 = (int[])tmp[2];
								
								if(tmp2[0] == 0)
								{
									tmp2[1]++;
									if(24 < tmp2[1] || ispush)
									{
										tmp2[1] = 0;
										tmp2[0] = 1;	// 箱描画
									}
								}
								else if(tmp2[0] == 1)
								{
									tmp2[1]++;
									if(16 < tmp2[1] || ispush)
									{
										tmp2[1] = 0;
										tmp2[0] = 2;	// 中身描画
									}
								}
								else if(tmp2[0] == 2)
								{
									if(ispush)
									{
										if(tmp3[0] == 1)
										{
											apdat_.itemList_[tmp3[1]].Add(tmp3[2]);
										}
										else if(tmp3[0] == 2)
										{
											apdat_.equipList_[tmp3[1]].Add(tmp3[2]);
										}
										else if(tmp3[0] == 0)
										{
											apdat_.player_.AddResearchPoint(0, tmp3[1], tmp3[2]);
											// Research points with second value 1, which come from
											// type 3 prizes, are also reported to the coin log.
											if(tmp3[1] == 1)
											{
												MonkeyGameLog.SendPlayerCoinData("" + 0, "" + tmp3[2], "" + apdat_.GetMedal(), "subCASKET_TYPE_SMALL" , "1");
											}
										}
										else if(tmp3[0] == 3)
										{
											apdat_.player_.AddMoney(2, tmp3[1]);
										}
										
										formMan_.DrawAllForms();
										
										ary2_.RemoveElementAt(0);
										return true;
									}
								}
							}
						}
						else if((int)value1_ == 3)
						{
							int[] evtIndex = new int[]{2, 169, 170, 171, 172};
							apdat_.eventList_[evtIndex[Lib.Random(evtIndex.Length)]].ExeEvent();
							processStep_ = 1;
							return true;
						}
					}
					else if(processStep_ == 3)
					{
						// Left/down moves forward and right/up moves backward through ary5_,
						// wrapping at both ends. The camera target is recomputed only when the
						// choice changes, but the scroll update runs every frame.
						int maxchips = ary5_.Size();
						int backval = (int)value3_;
						if(canvas_.CheckKeyRepeat(Def.KY_LEFT) || canvas_.CheckKeyRepeat(Def.KY_DOWN))
						{
							value3_ = (XInt)(((int)value3_ + 1 + maxchips) % maxchips);
						}
						if(canvas_.CheckKeyRepeat(Def.KY_RIGHT) || canvas_.CheckKeyRepeat(Def.KY_UP))
						{
							value3_ = (XInt)(((int)value3_ - 1 + maxchips) % maxchips);
						}
						
						int temp = worldChips_[0].Length;
						int backtemp = (int)camX_ / 7;
						if(backval != (int)value3_)
						{
							int temp2 = qlist1_[(int)value3_][0];
							int temp3 = qlist1_[(int)value3_][2] + temp2;
							
							temp2 /= 7;
							temp3 /= 7;
							temp3 += 2;
							
							if(temp2 < backtemp)
							{
								backtemp = temp2;
							}
							else if(backtemp < temp3)
							{
								backtemp = temp3;
							}
							
							backtemp -= 34;
							
							if(temp - 34 < backtemp)
							{
								backtemp = temp - 34;
							}
							if(backtemp < 0)
							{
								backtemp = 0;
							}
							
							camX_ = backtemp * 7;
						}
						
						SlipHorizontallScrollUpdate(backtemp, temp, 34, 7, 1);
						
						if(canvas_.CheckKeyPulse(Def.KY_ACTION))
						{
							// 移転
							if(!Lib.CheckLength(ary5_, (int)value3_))
							{
								return true;
							}
							
							Land tmp1 = (Land)ary5_.ElementAt((int)value3_);
							
							if(apdat_.player_.countryIndex_ == tmp1.id_)
							{
								return true;
							}
							
							if(apdat_.player_.GetWorldPow() < tmp1.needPow_.Get())
							{
								apdat_.eventList_[174].ExeEvent();
								return true;
							}
							
							// On success, the country changes, the land is flagged new_, and this
							// form is replaced by the arrival form.
							apdat_.player_.ChangeCountry(tmp1.id_);
							tmp1.new_ = 1;
							
							Pop();
							return Push(CreateArriveNewLand(tmp1));
						}
						else if(apdat_.IsPushSoftLabel(3))
						{
							processStep_ = 1;
						}
					}
					else if(processStep_ == 4)
					{
						// スコア
						int len = 2;
						
						if(canvas_.CheckKeyRepeat(Def.KY_UP))
						{
							value4_ = (XInt)(((int)value4_ + (-1) + len) % len);
						}
						if(canvas_.CheckKeyRepeat(Def.KY_DOWN))
						{
							value4_ = (XInt)(((int)value4_ + (+1) + len) % len);
						}
						
						// 入力定義
						if(canvas_.CheckKeyPulse(Def.KY_ACTION))
						{
							if((int)value4_ == 0)
							{
								apdat_.sysSave_.strs[0] = apdat_.player_.saveName_;
								apdat_.SetHighScore(playPointAll_);
								
								Pop();
								return Push(new RankForm());
							}
							else
							{
								processStep_ = 1;
								return true;
							}
						}
						else if(apdat_.IsPushSoftLabel(3))
						{
							processStep_ = 1;
							return true;
						}
					}
					
					return true;
            		}
            	}
            }
