/*
 * Runs the result screen shown when a quest or battle ends. InitQuestClear picks the headline text
 * by mode_, computes questExp_ and a drop multiplier, and regroups the player's reserveCasket_
 * entries. ProQuestClear is then called once per frame and walks processStep_ through timed
 * stages: it reveals the texts, hands each reserve entry to ProReserveCasket, pushes the team exp
 * form, stores the best score and pops the form. Both methods share frame_, list1_, ary1_, value1_
 * and netBattleBonus_, so InitQuestClear must run before the first ProQuestClear call.
 */
using System.Collections.Generic;
using ext;
using form;
using game;
using bririlin.unity.secure;
using bririlin.unity.util;
using java;
using java.util;

namespace form
{
    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {
        public const int TYPE_SUGOROKU_STAGE_SELECT = 98;
        public const int TYPE_MEDAL_HISTORY = 100;
        public const int TYPE_BATTLE_OPTION = 120;

        /// <summary>
        /// Frame counter for the current stage. Every stage change resets it to 0, so each stage
        /// times its own delay from zero.
        /// </summary>
        private int frame_;
        /// <summary>
        /// Second result line, shown after text_. Its length sets how long step 6 lasts.
        /// </summary>
        public string text2_;
        /// <summary>
        /// Three counters that are zeroed around each ProReserveCasket call in step 9. On the
        /// net-bonus path it is replaced by four slots: index 3 is the sub-phase and indexes 0 to 2
        /// are its frame counters.
        /// </summary>
        public int[] list1_;
        /// <summary>
        /// Receives output from ProReserveCasket. If it is non-empty at step 98, it is passed to
        /// AddEvent(-1, ...).
        /// </summary>
        public Vector ary1_;
        /// <summary>
        /// Only the source matching mode_ is read: mode 0 uses courceData_, mode 1 uses landArea_
        /// and mode 2 uses shipData_. Score saving in step 11 writes back to courceData_ or
        /// landArea_.
        /// </summary>
        private data.CourseData courceData_;
        private data.LandArea landArea_;
        /// <summary>
        /// Computed in InitQuestClear and handed to CreateTeamGetQuestExp in step 10.
        /// </summary>
        private int questExp_;
        /// <summary>
        /// Set only for modes 3 and 4. When it is non-null after step 4, the screen goes to step
        /// 200 instead of showing texts.
        /// </summary>
        private object[] netBattleBonus_;
        private data.ShipData shipData_;
        /// <summary>
        /// Requires mode_ and its matching data field to be set, and the search force to have at
        /// least one member, because element 0 and a random element are read unguarded.
        /// </summary>
        private void InitQuestClear()
        {
            // Collects the job ID of each search-force member so that random members can be picked
            // below.
            Vector vector = new Vector();
            java.util.Vector searceForce_ = apdat_.player_.GetSearceForce(false);
            for (int i = 0; i < searceForce_.Size(); i++)
            {
                game.Human human = (game.Human)searceForce_.ElementAt(i);
                vector.AddElement(new int[]
				{
					((game.Character)human.crew_).jobID_
				});
            }
            // value1_ and value2_ each take the job ID of an independently chosen random member,
            // so both can come from the same member. Step 8 later reuses value1_ as a sub-phase.
            value1_ = (XInt)((int[])vector.ElementAt(ext.util.Lib.Random(vector.Size())))[0];
            value2_ = (XInt)((int[])vector.ElementAt(ext.util.Lib.Random(vector.Size())))[0];
            // Marks the net modes 3 and 4, which skip the exp computation and the reserve
            // regrouping below.
            bool flag = false;
            if (mode_ == 0)
            {
                text_ = LT("<0>から  帰還", courceData_.name_);
            }
            else if (mode_ == 1)
            {
                text_ = LT("<0>の測量完了", landArea_.GetNameA(false));
            }
            else if (mode_ == 2)
            {
                text_ = LT("<0>を撃破", shipData_.name_);
            }
            else if (mode_ == 3)
            {
                text_ = Language.TranslateText("Net対戦勝利", true);
                netBattleBonus_ = apdat_.player_.netManager_.netBattleBonus_;
                flag = true;
            }
            else if (mode_ == 4)
            {
                int num = 0;
                // friendBattleBonus_ is used as an index into netBonusList_ only when CheckLength
                // accepts it; otherwise entry 0 supplies the bonus.
                if (ext.util.Lib.CheckLength(apdat_.netBonusList_, apdat_.player_.netManager_.friendBattleBonus_))
                {
                    num = apdat_.player_.netManager_.friendBattleBonus_;
                }
                netBattleBonus_ = apdat_.netBonusList_[num].CreateBonus();
                flag = true;
            }
            // Counts reserveCasket_ before the regrouping below, so the number shown can differ
            // from the number of entries stepped through in step 9.
            text2_ = LT("<0>個獲得したものがあります", (long)apdat_.player_.reserveCasket_.Size());
            if (apdat_.player_.reserveCasket_.Size() <= 0)
            {
                text2_ = Language.TranslateText("獲得物はありませんでした", true);
            }
            vector = apdat_.player_.GetSearceForce(false);
            crew_ = ((game.Human)vector.ElementAt(0)).crew_;
            ary1_ = new Vector();
            list1_ = new int[3];
            apdat_.PlayBgm(-1);
            apdat_.PlaySe(44);
            // Passes 4 for mode 0 and 1 for every other mode.
            SetEvent((mode_ != 0) ? 1 : 4);
            if (!flag)
            {
                int num2 = 0;
                if (courceData_ != null)
                {
                    // The course level is checked before the land area. In mode 2 neither source
                    // is set, so num2 stays 0.
                    num2 = ext.util.Lib.GetRatioValue((int)courceData_.lv_, 80, 120);
                }
                else if (landArea_ != null)
                {
                    num2 = ext.util.Lib.GetRatioValue((int)landArea_.enemyLv_, 80, 120);
                }
                if (100 < num2)
                {
                    num2 = 100;
                }
                // Adds the capped value to save slot 16. For example, slot 16 = 50 with num2
                // clamped from 112 to 100 gives questExp_ 150.
                questExp_ = apdat_.save_.ints[16] + num2;
                // Multiplier for merged drops. It is 4 if any living Character member has ex skill
                // 23, plus 5 with weekly bonus 14, and 1 if neither applies. Both give 9; the
                // weekly bonus alone gives 5.
                int num3 = 0;
                for (int j = 0; j < searceForce_.Size(); j++)
                {
                    game.Human human2 = (game.Human)searceForce_.ElementAt(j);
                    if (!human2.crew_.IsDead())
                    {
                        if (human2.crew_ is game.Character)
                        {
                            if (((game.Character)human2.crew_).CheckExSkill(23))
                            {
                                num3 = 4;
                                // One qualifying member is enough; several members do not stack
                                // the 4.
                                break;
                            }
                        }
                    }
                }
                if (apdat_.player_.CheckWeeklyBonus(14))
                {
                    num3 += 5;
                }
                if (num3 <= 0)
                {
                    num3 = 1;
                }
                Assets.MonkeyScript.MonkeyGameLog.SendPlayerPlayData("fightbaogao");
                // Merges type-1 entries whose header starts with 1 by the pair (array3[0],
                // array3[1]). Each merged row is {key0, key1, summed amount, count}.
                java.util.Vector vector2 = new java.util.Vector();
                // Walks backward so that RemoveElementAt(k) only shifts entries that have already
                // been visited.
                for (int k = apdat_.player_.reserveCasket_.Size() - 1; 0 <= k; k--)
                {
                    object[] array = apdat_.player_.reserveCasket_.ElementAt(k);
                    int num4 = ((java.lang.JInteger)array[0]).IntValue();
                    if (num4 == 1)
                    {
                        int[] array2 = (int[])array[1];
                        game.Crew crew = (game.Crew)array[2];
                        if (array2[0] == 1)
                        {
                            // The header's third value picks the drop list and its second value
                            // picks the row. The row must hold at least three ints.
                            int[] array3 = apdat_.dropItemList_[array2[2]].Get(array2[1]);
                            int num5 = -1;
                            for (int l = 0; l < vector2.Size(); l++)
                            {
                                int[] array4 = (int[])vector2.ElementAt(l);
                                if (array4[0] == array3[0] && array4[1] == array3[1])
                                {
                                    num5 = l;
                                    break;
                                }
                            }
                            if (num5 == -1)
                            {
                                vector2.AddElement(new int[]
								{
									array3[0],
									array3[1],
									array3[2],
									1
								});
                            }
                            else
                            {
                                int[] array5 = (int[])vector2.ElementAt(num5);
                                // Merging sums the amounts and counts the drops. For example,
                                // {0,5,10} and {0,5,20} become {0,5,30,2}.
                                array5[2] += array3[2];
                                array5[3]++;
                            }
                            apdat_.player_.reserveCasket_.RemoveElementAt(k);
                        }
                    }
                }
                // Only rows whose key starts with 0 have their amount multiplied. For example, 30
                // with num3 = 5 becomes 150. Going backward while inserting at index 0 keeps
                // vector2's order at the front of the reserve.
                for (int m = vector2.Size() - 1; 0 <= m; m--)
                {
                    int[] array6 = (int[])vector2.ElementAt(m);
                    if (array6[0] == 0)
                    {
                        array6[2] *= num3;
                    }
                    apdat_.player_.reserveCasket_.InsertElementAt(new object[]
					{
						new java.lang.JInteger(1),
						new int[]
						{
							1,
							0,
							0
						},
						null,
						array6
					}, 0);
                }
                // Free warehouse slots. Zero or a negative value means no entries move into list.
                int num6 = apdat_.player_.warehouseMax_.Get() - apdat_.player_.GetWarehouseItemNum();
                java.util.Vector<object[]> list = new java.util.Vector<object[]>();
                java.util.Vector<object[]> list2 = new java.util.Vector<object[]>();
                // Each pass moves the first type-1 entry with header[0] == 0 into list; the break
                // restarts the scan. This puts at most num6 such entries into list.
                for (int n = 0; n < num6; n++)
                {
                    for (int num7 = 0; num7 < apdat_.player_.reserveCasket_.Size(); num7++)
                    {
                        object[] array7 = apdat_.player_.reserveCasket_.ElementAt(num7);
                        int num8 = ((java.lang.JInteger)array7[0]).IntValue();
                        if (num8 == 1)
                        {
                            int[] array8 = (int[])array7[1];
                            if (array8[0] == 0)
                            {
                                list.Add(array7);
                                apdat_.player_.reserveCasket_.RemoveElementAt(num7);
                                break;
                            }
                        }
                    }
                }
                // Every such entry left over beyond the free slots moves to list2. Because the
                // walk is backward, list2 is in reverse reserve order.
                for (int num9 = apdat_.player_.reserveCasket_.Size() - 1; 0 <= num9; num9--)
                {
                    object[] array9 = apdat_.player_.reserveCasket_.ElementAt(num9);
                    int num10 = ((java.lang.JInteger)array9[0]).IntValue();
                    if (num10 == 1)
                    {
                        int[] array10 = (int[])array9[1];
                        if (array10[0] == 0)
                        {
                            list2.Add(array9);
                            apdat_.player_.reserveCasket_.RemoveElementAt(num9);
                        }
                    }
                }
                // Groups list entries by header[1] and header[2]. The first entry of a group gets
                // a copy of its header with a trailing count of 1, and later matches only bump
                // that count. For example, three {0,7,2} entries become one entry with {0,7,2,3}.
                System.Collections.Generic.List<object[]> list3 = new System.Collections.Generic.List<object[]>();
                for (int num11 = 0; num11 < list.Size(); num11++)
                {
                    object[] array11 = list.ElementAt(num11);
                    int num12 = ((java.lang.JInteger)array11[0]).IntValue();
                    int[] array12 = (int[])array11[1];
                    int num13 = array12[1];
                    int num14 = array12[2];
                    bool flag2 = true;
                    for (int num15 = 0; num15 < list3.Count; num15++)
                    {
                        object[] array13 = list3[num15];
                        int[] array14 = (int[])array13[1];
                        if (array12[1] == array14[1])
                        {
                            if (array12[2] == array14[2])
                            {
                                int[] array15 = array14;
                                int num16 = array15.Length - 1;
                                array15[num16] += 1;
                                flag2 = false;
                                break;
                            }
                        }
                    }
                    if (flag2)
                    {
                        int[] array16 = new int[array12.Length + 1];
                        System.Array.Copy(array12, array16, array12.Length);
                        array16[array16.Length - 1] = 1;
                        array11[1] = array16;
                        list3.Add(array11);
                    }
                }
                // Appends the grouped entries after whatever remains in the reserve.
                for (int num17 = 0; num17 < list3.Count; num17++)
                {
                    apdat_.player_.reserveCasket_.Add(list3[num17]);
                }
                // Re-adds only list2's first entry, which is the last overflow entry in reserve
                // order, with list2's size appended to its header. The other overflow entries are
                // not put back. For example, 4 overflow entries yield one entry whose header ends
                // in 4.
                if (0 < list2.Size())
                {
                    object[] array17 = list2.ElementAt(0);
                    int[] array18 = (int[])array17[1];
                    game.Crew crew2 = (game.Crew)array17[2];
                    int[] array19 = new int[array18.Length + 1];
                    for (int num18 = 0; num18 < array18.Length; num18++)
                    {
                        array19[num18] = array18[num18];
                    }
                    array19[array19.Length - 1] = list2.Size();
                    array17[1] = array19;
                    apdat_.player_.reserveCasket_.Add(array17);
                }
            }
        }

        /// <summary>
        /// Advances the screen through processStep_: steps 0-3 are short delays, 4 waits for an
        /// effect, 5-6 reveal the texts, 7-8 pause, 9 hands out reserve entries, 10 shows exp, 11
        /// saves the score, 98 finishes and 200 shows the net bonus.
        /// </summary>
        private bool ProQuestClear()
        {
            SetSoftLabel(0, 0);
            // While key state 1048576 is held, 15 iterations run per call to fast-forward the
            // timed stages. Stages gated by i == 0 still run once per call, so input checks,
            // pushes and pops are not repeated.
            int num = (!canvas_.CheckKeyState(1048576)) ? 1 : 15;
            for (int i = 0; i < num; i++)
            {
                if (processStep_ < 4)
                {
                    this.frame_++;
                    // frame_ reaches 6 before it resets, so each of steps 0-3 lasts 6 iterations
                    // and step 4 begins after 24. loopCounter_ is reset on entering step 4.
                    if (5 < this.frame_)
                    {
                        this.frame_ = 0;
                        this.processStep_++;
                        if (this.processStep_ == 4)
                        {
                            this.loopCounter_ = 0;
                        }
                    }
                }
                else if (this.processStep_ == 4)
                {
                    int effectMaxFrame = apdat_.GetEffectMaxFrame(24);
                    this.frame_++;
                    // Leaves step 4 once frame_ reaches three times the length of effect 24 and
                    // loopCounter_, which this method only resets, is a multiple of the max frame
                    // of seb[26].
                    if (effectMaxFrame * 3 <= this.frame_ && this.loopCounter_ % apdat_.resBody_.seb[26].GetMaxFrame() == 0)
                    {
                        if (this.mode_ == 1)
                        {
                            apdat_.eventList_[this.landArea_.clearEvent_].ExeEvent(this.landArea_.GetNameA());
                        }
                        this.frame_ = 0;
                        this.processStep_ = 5;
                        // Net modes skip the text and reserve stages. With a bonus they switch to
                        // a fresh four-slot list1_ and go to step 200, returning at once;
                        // otherwise they go straight to step 98.
                        if (this.mode_ == 3 || this.mode_ == 4)
                        {
                            if (this.netBattleBonus_ != null)
                            {
                                this.list1_ = new int[4];
                                this.processStep_ = 200;
                                return true;
                            }
                            this.processStep_ = 98;
                        }
                    }
                }
                else if (this.processStep_ == 5)
                {
                    // PlayBgm(4) is called on every iteration of step 5, not just once.
                    apdat_.PlayBgm(4);
                    this.frame_++;
                    // Ends when frame_ / 2 exceeds the text length plus 3. For example, a
                    // 10-character text_ ends at frame_ 28, since 28 / 2 = 14 > 13.
                    if (java.lang.StringEx.Length(this.text_) - 1 + 4 < this.frame_ / 2)
                    {
                        this.frame_ = 0;
                        this.processStep_ = 6;
                    }
                }
                else if (this.processStep_ == 6)
                {
                    this.frame_++;
                    if (java.lang.StringEx.Length(this.text2_) - 1 + 4 < this.frame_ / 2)
                    {
                        this.frame_ = 0;
                        this.processStep_ = 7;
                    }
                }
                else if (this.processStep_ == 7)
                {
                    this.frame_++;
                    if (10 < this.frame_)
                    {
                        this.frame_ = 0;
                        this.processStep_ = 8;
                    }
                }
                else if (this.processStep_ == 8)
                {
                    this.frame_++;
                    if (10 < this.frame_)
                    {
                        // Resets value1_, which held a random job ID, to serve as step 9's
                        // sub-phase. select_ stays 0 because each finished entry is removed from
                        // index 0, so step 9 ends when the reserve is empty.
                        this.select_ = 0;
                        this.value1_ = (XInt)0;
                        this.frame_ = 0;
                        this.processStep_ = 9;
                    }
                }
                else if (this.processStep_ == 9)
                {
                    // Sub-phase 0 waits 11 frames, 1 waits 5, 2 waits 16 and then zeros the
                    // counters, and 3 calls ProReserveCasket every frame until it returns true.
                    if (this.select_ < apdat_.player_.reserveCasket_.Size())
                    {
                        if ((int)this.value1_ == 0)
                        {
                            this.frame_++;
                            if (10 < this.frame_)
                            {
                                this.frame_ = 0;
                                this.value1_ = (XInt)1;
                            }
                        }
                        else if ((int)this.value1_ == 1)
                        {
                            this.frame_++;
                            if (4 < this.frame_)
                            {
                                this.frame_ = 0;
                                this.value1_ = (XInt)2;
                            }
                        }
                        else if ((int)this.value1_ == 2)
                        {
                            this.frame_++;
                            if (15 < this.frame_)
                            {
                                this.list1_[0] = 0;
                                this.list1_[1] = 0;
                                this.list1_[2] = 0;
                                this.frame_ = 0;
                                this.value1_ = (XInt)3;
                            }
                        }
                        else if ((int)this.value1_ == 3 && apdat_.player_.ProReserveCasket(this.list1_, 0, this.ary1_))
                        {
                            // After ProReserveCasket finishes, the front entry is removed. The
                            // early return means the next entry starts on the following call, even
                            // while fast-forwarding.
                            this.list1_[0] = 0;
                            this.list1_[1] = 0;
                            this.list1_[2] = 0;
                            apdat_.player_.reserveCasket_.RemoveElementAt(0);
                            this.value1_ = (XInt)0;
                            this.frame_ = 0;
                            return true;
                        }
                    }
                    else
                    {
                        this.value5_ = (XInt)0;
                        this.frame_ = 0;
                        this.processStep_ = 10;
                    }
                }
                else if (this.processStep_ == 10 && i == 0)
                {
                    // Plays sound 24 on sub-phase 0's first frame and then waits for the length of
                    // effect 24 before moving to sub-phase 1.
                    if ((int)this.value5_ == 0)
                    {
                        if (this.frame_ == 0)
                        {
                            apdat_.PlaySe(24);
                        }
                        this.frame_++;
                        if (apdat_.GetEffectMaxFrame(24) < this.frame_)
                        {
                            this.value5_ = (XInt)1;
                            this.frame_ = 0;
                        }
                    }
                    else if ((int)this.value5_ == 1)
                    {
                        this.frame_++;
                        if (10 < this.frame_ && canvas_.CheckKeyPulse(Def.KY_ACTION))
                        {
                            // value5_ is set to 2 before the push, so control resumes in sub-phase
                            // 2 after the pushed form returns. If the quest force is empty,
                            // nothing is pushed and sub-phase 2 runs on the next call.
                            this.value5_ = (XInt)2;
                            this.frame_ = 0;
                            // The first argument is true when there is no course, which is the
                            // case for land-area and ship quests.
                            java.util.Vector vector = apdat_.player_.GetQuestForce(this.courceData_ == null, true);
                            if (0 < vector.Size())
                            {
                                return Push(CreateTeamGetQuestExp(vector, this.questExp_));
                            }
                        }
                    }
                    else if ((int)this.value5_ == 2)
                    {
                        // A positive value4_ means there is a score to present in step 11;
                        // otherwise the screen finishes.
                        if (0 < (int)this.value4_)
                        {
                            this.value5_ = (XInt)0;
                            this.loopCounter_ = 0;
                            this.processStep_ = 11;
                        }
                        else
                        {
                            this.processStep_ = 98;
                        }
                    }
                }
                else if (this.processStep_ == 11 && i == 0)
                {
                    // Step 11 reuses value5_ as its frame counter. Input is accepted only after 40
                    // calls.
                    this.value5_++;
                    if (40 < (int)this.value5_ && canvas_.CheckKeyPulse(Def.KY_ACTION))
                    {
                        if (this.mode_ == 0)
                        {
                            // Keeps the higher score: a stored score equal to or above value4_ is
                            // left unchanged.
                            if (this.courceData_.questScore_.Get() < (int)this.value4_)
                            {
                                this.courceData_.questScore_.Set((int)this.value4_);
                            }
                        }
                        else if (this.mode_ == 1 && this.landArea_.questScore_.Get() < (int)this.value4_)
                        {
                            this.landArea_.questScore_.Set((int)this.value4_);
                        }
                        this.processStep_ = 98;
                    }
                }
                else
                {
                    if (this.processStep_ == 98 && i == 0)
                    {
                        // Restores each quest-force member's battle HP and SP to their maximums.
                        // It then forwards ary1_ to AddEvent(-1, ...) if it is non-empty, and for
                        // mode 1 forwards the land area id to AddEvent(-2, ...), before popping
                        // the form.
                        java.util.Vector questForce_ = apdat_.player_.GetQuestForce(this.courceData_ == null, false);
                        for (int j = 0; j < questForce_.Size(); j++)
                        {
                            game.Human human = (game.Human)questForce_.ElementAt(j);
                            human.crew_.battleHP_ = (XInt)human.crew_.GetHPMax();
                            human.crew_.battleSP_ = (XInt)human.crew_.GetMPMax();
                        }
                        if (0 < this.ary1_.Size())
                        {
                            apdat_.player_.AddEvent(-1, this.ary1_);
                        }
                        if (this.mode_ == 1)
                        {
                            apdat_.player_.AddEvent(-2, new java.lang.JInteger(this.landArea_.id_));
                        }
                        return Pop();
                    }
                    if (this.processStep_ == 200)
                    {
                        // list1_[3] selects the sub-phase: 0 counts list1_[0] up to a clamped 10,
                        // 1 counts list1_[1] to 10 and plays sound 24, 2 runs list1_[2] past twice
                        // the effect length, and 3 waits for action input.
                        if (this.list1_[3] == 0)
                        {
                            this.list1_[0]++;
                            if (10 < this.list1_[0])
                            {
                                this.list1_[0] = 10;
                                this.list1_[3] = 1;
                            }
                        }
                        else if (this.list1_[3] == 1)
                        {
                            this.list1_[1]++;
                            if (10 < this.list1_[1])
                            {
                                this.list1_[1] = 10;
                                this.list1_[3] = 2;
                                apdat_.PlaySe(24);
                            }
                        }
                        else if (this.list1_[3] == 2)
                        {
                            this.list1_[2]++;
                            if (apdat_.GetEffectMaxFrame(24) * 2 < this.list1_[2])
                            {
                                this.list1_[3] = 3;
                            }
                        }
                        else if (this.list1_[3] == 3 && i == 0 && canvas_.CheckKeyPulse(Def.KY_ACTION))
                        {
                            // The bonus is applied once, only on action input and on the first
                            // iteration, and then the screen moves to step 98.
                            apdat_.player_.netManager_.AddBonus(this.netBattleBonus_);
                            this.processStep_ = 98;
                            return true;
                        }
                    }
                }
            }
            // Reached after all iterations of this call without a stage asking to return early.
            return true;
        }
    }
}
