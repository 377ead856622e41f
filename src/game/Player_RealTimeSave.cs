/*
 * Advances the player's time-based counters by an elapsed number of seconds and writes the
 * player's whole state to a stream. UpdateRealTimeData runs under a lock. It moves each timer
 * toward its bound and clamps it there: treasure and merchant timers, shipyard progress, ring
 * recovery, farm eggs and several system-save counters. Its flag argument decides whether the city
 * the current ship is at, the revive-ring timer and similar extras also advance. Save writes
 * fields one after another with no tags. Collections get a count prefix and optional objects get a
 * presence byte, so the call order itself is the stream format.
 */
using java.io;
using java.lang;
using java.util;

using bririlin.unity.secure;
using bririlin.unity.util;

using ext.util;

using game.map;

namespace game
{
    /// <summary>
    /// プレイヤー情報
    /// </summary>
    public partial class Player
    {
        /*================================================================================================*/
        /// <summary>
        /// リアルタイムにゲームを更新する
        /// </summary>
        /// <param name="sec">リアルタイム</param>
        public void UpdateRealTimeData(long sec, bool flag)
        {
            // Every counter below is a read-modify-write followed by a clamp, so holding
            // UpdateRealTimeData_lock keeps two concurrent updates from interleaving and skipping
            // a clamp.
            lock (UpdateRealTimeData_lock)
            {
                // シュタインベルガー加速の時間
                apdat_.sysSave_.lngs[5] -= (sec);

                // The Steinberger acceleration time is floored at zero rather than left negative;
                // for example 10 remaining with sec = 30 gives -20, which becomes 0.
                if (apdat_.sysSave_.lngs[5] < 0)
                {
                    apdat_.sysSave_.lngs[5] = 0;
                }

                long curRealTime = JSystem.CurrentTimeMillis();

                // 宝箱の現在時間を更新
                for (int i = 0; i < apdat_.treasureList_.Length; i++)
                {
                    data.Treasure treasure = apdat_.treasureList_[i];

                    // A treasure whose lvupStart_ is 1 keeps its timer frozen for this update.
                    if (treasure.lvupStart_ == 1)
                    {
                        continue;
                    }

                    // Counts down one second at a time and stops as soon as the timer reaches
                    // zero. With lvupTime_ = 5 and sec = 100 the loop runs five times, ends at 0
                    // and breaks, so the work is bounded by the remaining time rather than by sec.
                    for (int list = 0; list < sec; list++)
                    {
                        // 現在の時間を更新する
                        treasure.lvupTime_ -= 1;

                        // 終了時間以内に収まっていなかったら
                        if ((int)treasure.lvupTime_ <= 0)
                        {
                            treasure.lvupTime_ = (XInt)0;
                            break;
                        }
                    }
                }

                // Shipyard areas advance in the opposite direction: buildNow_ grows by sec and is
                // capped at buildMax_, so 50 + 30 against a max of 60 ends at 60.
                for (int i = 0; i < apdat_.wharfAreaList_.Length; i++)
                {
                    data.WharfArea area = apdat_.wharfAreaList_[i];

                    // 造船所エリアが未解放だったら
                    if (area.isBuild_ == 1)
                    {
                        continue;
                    }

                    // 現在の時間を更新する
                    area.buildNow_.Add((int)sec);

                    // 終了時間以内に収まっていなかったら
                    if (area.buildMax_.Get() <= area.buildNow_.Get())
                    {
                        area.buildNow_.Set(area.buildMax_.Get());
                    }
                }

                // The ring countdown in stamina_[3] is first cut down to one full recovery
                // interval, so a shorter interval takes effect immediately.
                if (GetStaminaRecoveryTime() < stamina_[3].Get())
                {
                    stamina_[3].Set(GetStaminaRecoveryTime());
                }

                // Each second lowers the countdown by one. Only when it drops below zero is one
                // ring added to stamina_[2] and the countdown restarted from the recovery time, so
                // one ring takes interval + 1 seconds. For example, a countdown of 2 with sec = 3
                // reaches -1 on the third second and yields one ring. Once the ring count passes
                // GetStaminaMax() it is clamped to the max and the loop ends with the countdown
                // left at 0.
                for (int i = 0; i < sec; i++)
                {
                    // リング回復の時間を引く
                    stamina_[3].Add(-1);

                    // リング回復時間がマイナスになったら
                    if (stamina_[3].Get() < 0)
                    {
                        stamina_[3].Set(0);

                        // 現在の所持リングを先に加算
                        stamina_[2].Add(1);

                        // 所有リングMAXで抜ける
                        if ((int)GetStaminaMax() < stamina_[2].Get())
                        {
                            stamina_[2].Set(GetStaminaMax());
                            break;
                        }

                        // それ以外は加算
                        stamina_[3].Set(GetStaminaRecoveryTime());
                    }
                }

                // Multiplier for egg progress, so 60 elapsed seconds become 300 while weekly bonus
                // 15 applies.
                int farmEggAdd = 1;

                // 牧場
                if (CheckWeeklyBonus(15))
                {
                    // 週間ボーナスが適応されている場合は5倍にする
                    farmEggAdd = 5;
                }

                // Each farm entry is an object[] whose first element is an int[] whose element 0
                // is the kind; only kind 0 (egg) is advanced here. An egg with hatchingStart_
                // equal to 1 is skipped.
                for (int i = 0; i < farmMonsters_.Size(); i++)
                {
                    object[] monster = farmMonsters_.ElementAt(i);
                    int[] type = (int[])monster[0];

                    // 卵だったら
                    if (type[0] == 0)
                    {
                        Egg egg = (Egg)monster[1];

                        // ふ化開始していなかったら
                        if (egg.hatchingStart_ == 1)
                        {
                            continue;
                        }

                        egg.ProgressTime((int)(sec * farmEggAdd));
                    }
                }

                // 街データ
                data.City loadingCity = currentShip_ == null || currentShip_.state_ != 3 ? null : currentShip_.GetCity();
                // loadingCity is set only while the current ship has state_ 3. That city's
                // merchant time never rises. When flag is true it instead counts down and is
                // floored at 0, and every other city counts up.
                for (int i = 0; i < apdat_.cityList_.Length; i++)
                {
                    data.City city = apdat_.cityList_[i];

                    // 今いる街は、時間を加算しない
                    if (loadingCity == city)
                    {
                        if (flag)
                        {
                            // 商人到来時間を更新する
                            city.merchantTime_.Add(-(int)sec);
                            if (city.merchantTime_.Get() < 0)
                            {
                                city.merchantTime_.Set(0);
                            }
                        }
                        continue;
                    }

                    // 商人到来時間を更新する
                    int fdsa = city.merchantTime_.Get();
                    city.merchantTime_.Add((int)sec);
                    // Merchant time is capped at 3600; for example 3500 + 200 gives 3700, stored
                    // as 3600.
                    if (3600 <= city.merchantTime_.Get())
                    {
                        city.merchantTime_.Set(3600);
                    }
                }

                // The revive-ring reduction time grows only when flag is true and is capped at
                // 900.
                if (flag)
                {
                    // 復活リング短縮時間
                    upperEnemyTime_.Add(sec);
                    if (900 < upperEnemyTime_.Get())
                    {
                        upperEnemyTime_.Set(900);
                    }
                }

                // 加速待ち時間
                apdat_.sysSave_.ints[FLAG_END] -= (int)sec;
                // The acceleration wait stored at index FLAG_END counts down and is floored at
                // zero on every call, independent of flag.
                if (apdat_.sysSave_.ints[FLAG_END] < 0)
                {
                    apdat_.sysSave_.ints[FLAG_END] = 0;
                }

                // ints[16] counts down only while weekly bonus 2 or 1 is active; otherwise it is
                // reset to 0 at once rather than left to run down.
                if (apdat_.player_.CheckWeeklyBonus(2)
                    || apdat_.player_.CheckWeeklyBonus(1))
                {
                    // 加速待ち時間
                    apdat_.sysSave_.ints[16] -= (int)sec;
                    if (apdat_.sysSave_.ints[16] < 0)
                    {
                        apdat_.sysSave_.ints[16] = 0;
                    }
                }
                else
                {
                    apdat_.sysSave_.ints[16] = 0;
                }
            }
        }

        /*================================================================================================*/
        /// <summary>
        /// セーブ
        /// </summary>
        /// <param name="os">セーブデータストリーム</param>
        public void Save(OutputStream os)
        {
            // Everything below is positional: values carry no names or tags, so reordering,
            // removing or inserting a write changes where every later field sits in the stream.
            StreamUtil.WriteLong(os, appliUnixTime_.Get());
            StreamUtil.WriteLong(os, refreshUnixTime_.Get());
            StreamUtil.WriteLong(os, money_.Get());
            StreamUtil.WriteString(os, saveName_);
            StreamUtil.WriteString(os, humanName_);

            // Variable-length collections are written as an int count followed by each element's
            // own Save output.
            StreamUtil.WriteInt(os, delayEventStock_.Size());
            for (int i = 0; i < delayEventStock_.Size(); i++)
            {
                DelayEvent work = (DelayEvent)delayEventStock_.ElementAt(i);
                work.Save(os);
            }

            Lib.WriteExIntArray(os, researchPoint_);

            // moneyTable_ rows are written without a row count, so the number of rows comes from
            // moneyTable_.Length rather than being recorded in the stream.
            for (int i = 0; i < moneyTable_.Length; i++)
            {
                Lib.WriteLongDoubleArray(os, moneyTable_[i]);
            }

            // Each event flag is written as a single byte after the array length.
            StreamUtil.WriteInt(os, eventFlag_.Length);
            for (int i = 0; i < eventFlag_.Length; i++)
            {
                StreamUtil.WriteByte(os, eventFlag_[i].Get());
            }

            StreamUtil.WriteInt(os, playTime_);
            StreamUtil.WriteInt(os, destroyTeam_);
            StreamUtil.WriteInt(os, cursorX_);
            StreamUtil.WriteInt(os, cursorY_);
            StreamUtil.WriteInt(os, shipStorey_);

            StreamUtil.WriteInt(os, ships_.Size());
            for (int i = 0; i < ships_.Size(); i++)
            {
                WorldVehicle ship = (WorldVehicle)ships_.ElementAt(i);
                ship.Save(os);
            }

            // The current ship is stored as its position in ships_, not as a copy, so it relies on
            // the ships having just been written in that same order.
            StreamUtil.WriteInt(os, ships_.IndexOf(currentShip_));

            // Each force is a list of members, and every member is written as its index within
            // apdat_.humans_[0] rather than as its own data.
            Vector force = GetForce();
            StreamUtil.WriteInt(os, force.Size());
            for (int i = 0; i < force.Size(); i++)
            {
                Vector work = (Vector)force.ElementAt(i);
                StreamUtil.WriteInt(os, work.Size());
                for (int j = 0; j < work.Size(); j++)
                {
                    StreamUtil.WriteInt(os, apdat_.humans_[0].IndexOf(work.ElementAt(j)));
                }
            }

            StreamUtil.WriteInt(os, crewState_);

            // battleGroup_ is a fixed-length array, so only the inner lists get a count and the
            // number of groups is not written.
            for (int i = 0; i < battleGroup_.Length; i++)
            {
                Vector work = battleGroup_[i];
                StreamUtil.WriteInt(os, work.Size());
                for (int j = 0; j < work.Size(); j++)
                {
                    BattleGroup b = (BattleGroup)work.ElementAt(j);
                    b.Save(os);
                }
            }

            StreamUtil.WriteInt(os, bullet_.Size());
            for (int i = 0; i < bullet_.Size(); i++)
            {
                Bullet b = (Bullet)bullet_.ElementAt(i);
                b.Save(os);
            }

            StreamUtil.WriteInt(os, effect_.Size());
            for (int i = 0; i < effect_.Size(); i++)
            {
                Lib.WriteIntArray(os, (int[])effect_.ElementAt(i));
            }

            StreamUtil.WriteInt(os, dropItems_.Size());
            for (int i = 0; i < dropItems_.Size(); i++)
            {
                DeckFighter battleFighter = (DeckFighter)dropItems_.ElementAt(i);
                battleFighter.Save(os);
            }

            // Presence byte convention used for optional objects here and below: 1 means null with
            // nothing following, and 0 means the object's Save data follows.
            if (wharf_ == null)
            {
                StreamUtil.WriteByte(os, 1);
            }
            else
            {
                StreamUtil.WriteByte(os, 0);
                wharf_.Save(os);
            }

            Lib.WriteExLongArray(os, stamina_);

            // Only element 0 of each int[] in searchForceIndex_ is written.
            StreamUtil.WriteInt(os, searchForceIndex_.Size());
            for (int i = 0; i < searchForceIndex_.Size(); i++)
            {
                StreamUtil.WriteInt(os, searchForceIndex_.ElementAt(i)[0]);
            }

            StreamUtil.WriteInt(os, searchAreaIndex_);
            StreamUtil.WriteInt(os, searchState_);

            // Same presence convention: 0 followed by the course data, or 1 alone when there is no
            // search course.
            if (searchCourse_ != null)
            {
                StreamUtil.WriteByte(os, 0);
                searchCourse_.Save(os);
            }
            else
            {
                StreamUtil.WriteByte(os, 1);
            }

            // Each reserved casket entry starts with its type tag. Type 0 writes an int array.
            // Type 1 writes an int array plus an optional crew, which has a presence byte and then
            // its type_ before its body. Type 2 writes an egg. Any other tag writes only the tag.
            StreamUtil.WriteInt(os, reserveCasket_.Size());
            for (int i = 0; i < reserveCasket_.Size(); i++)
            {
                object[] reserveCasket = reserveCasket_.ElementAt(i);
                int type = ((JInteger)reserveCasket[0]).IntValue();

                StreamUtil.WriteInt(os, type);

                if (type == 0) // 乗組員
                {
                    int[] humanStatus = (int[])reserveCasket[1];
                    Lib.WriteIntArray(os, humanStatus);
                }
                else if (type == 1) // ヒューマン
                {
                    int[] humanStatus = (int[])reserveCasket[1];
                    Crew humanDetail = (Crew)reserveCasket[2];

                    Lib.WriteIntArray(os, humanStatus);
                    // Inverted presence byte: 1 when no crew detail is attached, 0 when the type
                    // and body follow.
                    StreamUtil.WriteByte(os, humanDetail == null ? (sbyte)1 : (sbyte)0);
                    if (humanDetail != null)
                    {
                        StreamUtil.WriteInt(os, humanDetail.type_);
                        humanDetail.Save(os);
                    }
                }
                else if (type == 2) // 卵
                {
                    Egg egg = (Egg)reserveCasket[1];

                    egg.Save(os);
                }
            }

            StreamUtil.WriteInt(os, countryIndex_);
            // landMap_ is saved without a presence byte, so it must be non-null at this point.
            landMap_.Save(os);
            StreamUtil.WriteInt(os, upperEnemyCountNow_.Get());
            StreamUtil.WriteInt(os, upperEnemyCountMax_.Get());
            StreamUtil.WriteInt(os, analyzeTelop_.Size());
            // Each telop entry is a start array, an end array and a count-prefixed list of int[]
            // move steps.
            for (int i = 0; i < analyzeTelop_.Size(); i++)
            {
                object[] telop = (object[])analyzeTelop_.ElementAt(i);

                int[] start = (int[])telop[0];
                int[] end = (int[])telop[1];
                Vector move = (Vector)telop[2];

                Lib.WriteIntArray(os, start);
                Lib.WriteIntArray(os, end);
                StreamUtil.WriteInt(os, move.Size());
                for (int j = 0; j < move.Size(); j++)
                {
                    Lib.WriteIntArray(os, (int[])move.ElementAt(j));
                }
            }
            StreamUtil.WriteInt(os, analyzeTelopCount_);
            StreamUtil.WriteInt(os, logAnalyzeResult_.Size());
            // Each analysis log entry is a start array, a long start time unboxed from JLong, and
            // an end array.
            for (int i = 0; i < logAnalyzeResult_.Size(); i++)
            {
                object[] log = (object[])logAnalyzeResult_.ElementAt(i);

                int[] start = (int[])log[0];
                long startTime = ((JLong)log[1]).LongValue();
                int[] end = (int[])log[2];

                Lib.WriteIntArray(os, start);
                StreamUtil.WriteLong(os, startTime);
                Lib.WriteIntArray(os, end);
            }
            StreamUtil.WriteInt(os, logBattleInfo_.Size());
            // Each battle log entry is a string, an int array and a long, written in that order.
            for (int i = 0; i < logBattleInfo_.Size(); i++)
            {
                object[] log = (object[])logBattleInfo_.ElementAt(i);
                StreamUtil.WriteString(os, (string)log[0]);
                Lib.WriteIntArray(os, (int[])log[1]);
                StreamUtil.WriteLong(os, ((JLong)log[2]).LongValue());
            }
            StreamUtil.WriteInt(os, enemyDownAllNum_);
            StreamUtil.WriteInt(os, shipAddSpeed_.Get());
            Lib.WriteExIntArray(os, paramAdd_);
            StreamUtil.WriteInt(os, resourcesAdd_.Get());
            StreamUtil.WriteInt(os, shipExtensionNum_.Get());
            StreamUtil.WriteInt(os, shipExtensionReserveNum_.Get());
            StreamUtil.WriteLong(os, loginTime_.Get());
            StreamUtil.WriteInt(os, loginDays_.Get());
            StreamUtil.WriteFloat(os, sailingMoveLengthNow_);
            StreamUtil.WriteFloat(os, sailingMoveLengthMax_);
            StreamUtil.WriteInt(os, sailingWindowState_);
            StreamUtil.WriteInt(os, sailingWindowFrame_);
            StreamUtil.WriteInt(os, sailingWindowWidth_);
            StreamUtil.WriteInt(os, worldPow_.Get());

            // Presence byte for the survey course, again 1 for null and 0 for present.
            StreamUtil.WriteByte(os, surveyCourse_ == null ? (sbyte)1 : (sbyte)0);
            if (surveyCourse_ != null)
            {
                surveyCourse_.Save(os);
            }

            StreamUtil.WriteInt(os, baseSizeUpReserveNum_.Get());

            // 賽の目情報
            if (dice_ != null)
            {
                StreamUtil.WriteByte(os, 0);
                dice_.Save(os);
            }
            else
            {
                StreamUtil.WriteByte(os, 1);
            }

            StreamUtil.WriteLong(os, sugorokuLastTime_.Get());
            StreamUtil.WriteInt(os, sugorokuPlayNum_.Get());
            StreamUtil.WriteInt(os, sugorokuSetNum_.Get());

            StreamUtil.WriteInt(os, bririlinPoint_.Get());

            // Farm entries write their type array first and then, by type[0], an egg (0) or a
            // monster (1). Other kinds write only the type array.
            StreamUtil.WriteInt(os, farmMonsters_.Size());
            for (int i = 0; i < farmMonsters_.Size(); i++)
            {
                object[] monster = farmMonsters_.ElementAt(i);
                int[] type = (int[])monster[0];

                Lib.WriteIntArray(os, type);

                // 卵だったら
                if (type[0] == 0)
                {
                    Egg egg = (Egg)monster[1];

                    // 保存
                    egg.Save(os);
                }
                // モンスターだったら
                else if (type[0] == 1)
                {
                    Monster m = (Monster)monster[1];

                    // 保存
                    m.Save(os);
                }
            }

            StreamUtil.WriteInt(os, smithCountExp_.Get());
            StreamUtil.WriteLong(os, upperEnemyTime_.Get());
            StreamUtil.WriteByte(os, allWorkEnable_);
            StreamUtil.WriteInt(os, allWorkFlag_);
            StreamUtil.WriteInt(os, medalBank_.Get());

            // Each event stack entry writes its flag array first, and flag[0] selects the payload.
            // -1 writes a count and then each crew's type_ before its body. -2 and -4 write one
            // int. -5 writes a count of characters saved without a type prefix. Any other value,
            // including -3, writes only the flag array.
            StreamUtil.WriteInt(os, eventStack_.Size());
            for (int i = 0; i < eventStack_.Size(); i++)
            {
                object[] stack = eventStack_.ElementAt(i);
                int[] stackFlag = (int[])stack[0];

                Lib.WriteIntArray(os, stackFlag);

                // 偉人
                if (stackFlag[0] == -1)
                {
                    Vector work = (Vector)stack[1];
                    StreamUtil.WriteInt(os, work.Size());
                    for (int j = 0; j < work.Size(); j++)
                    {
                        Crew human = (Crew)work.ElementAt(j);
                        StreamUtil.WriteInt(os, human.type_);
                        human.Save(os);
                    }
                }
                // 卵
                else if (stackFlag[0] == -2)
                {
                    StreamUtil.WriteInt(os, ((JInteger)stack[1]).IntValue());
                }
                // 地図
                else if (stackFlag[0] == -4)
                {
                    StreamUtil.WriteInt(os, ((JInteger)stack[1]).IntValue());
                }
                // みんな
                else if (stackFlag[0] == -5)
                {
                    Vector<Character> work = (Vector<Character>)stack[1];
                    StreamUtil.WriteInt(os, work.Size());
                    for (int j = 0; j < work.Size(); j++)
                    {
                        Character member = work.ElementAt(j);
                        member.Save(os);
                    }
                }
            }

            StreamUtil.WriteInt(os, highSpeedTime_.Get());
            StreamUtil.WriteByte(os, highSpeedEnable_.Get());

            // Each medal history entry is a long array written with Lib.WriteLongArray.
            StreamUtil.WriteInt(os, medalHistory_.Size());
            for (int i = 0; i < medalHistory_.Size(); i++)
            {
                Lib.WriteLongArray(os, medalHistory_.ElementAt(i));
            }

            StreamUtil.WriteInt(os, itemMaxAddNum_.Get());

            StreamUtil.WriteInt(os, battleForceLineNum_.Get());

            StreamUtil.WriteInt(os, whistleTime_.Get());
            StreamUtil.WriteByte(os, whistleEnable_.Get());

            StreamUtil.WriteInt(os, farmMaxSize_.Get());

            // The net manager's state is written last, so it ends the player's section of the
            // stream.
            netManager_.Save(os);
        }
    }
}
