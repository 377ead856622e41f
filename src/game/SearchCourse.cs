/*
 * Runs one exploration course: it lays out a list of events along the course, walks the lead crew
 * member toward them frame by frame, and plays each event as a queue of int-array commands and
 * timed effect records. ProSearch is the per-frame driver and moves processStep_ through four
 * steps: slide the window open, play, slide it closed and autosave, then finish and report win or
 * fail. During play, Control moves the player until the front event is reached and then asks its
 * SearchEvent to queue commands plus an event-end command; Script runs the front command, which
 * may push dialogs or battles and waits until they resolve. DrawSearch renders from the same
 * fields, and Save and Load write and read them in one fixed order.
 */
using System;
using ext.util;
using form;
using data;
using main;

using bririlin.common.cfg;
using bririlin.unity.graph;
using bririlin.unity.secure;
using bririlin.unity.ui;
using bririlin.unity.util;

using Assets.MonkeyScript;

using java.io;
using java.util;
using java.lang;

namespace game
{
    public class SearchCourse
    {
        /// <summary>
        /// Static and overwritten by every constructor with AppData.GetInstance(), so all instances
        /// share the same application data.
        /// </summary>
        private static main.AppData apdat_;

        /// <summary>
        /// Course being explored; it supplies length, move speed, event tables and resources. It is
        /// set by the first constructor or by Load.
        /// </summary>
        public  CourseData course_;

        /// <summary>
        /// Each element is an object[] of {JInteger event number, int[][] object rows} in course
        /// order. Control and Script only look at the first element, which is removed as each event
        /// ends. In a row, index 1 is the x position and index 5 set to 1 hides the row.
        /// </summary>
        public  Vector event_ = new Vector();

        /// <summary>
        /// Loaded on first draw or in Load, and released by Dispose.
        /// </summary>
        public  ResourceManager res_;

        /// <summary>
        /// Course-space x of the lead crew member, compared with each event row's x; FirstStart
        /// puts it at -40 and ReStart at -20.
        /// </summary>
        public  float playerPosX_;

        public  float playerPosY_;

        public  int playerMotion_;

        public  int playerFrame_;

        /// <summary>
        /// When not -1 it replaces playerMotion_ for drawing (GetPlayerMotion) and stops
        /// ProSearch's idle frame loop, so commands and effects can hold a pose or frame.
        /// </summary>
        public  int playerOverwriteMotion_ = -1;

        /// <summary>
        /// Effect records are int arrays whose element 0 is an EFF_TYPE_ value; the rest of the
        /// layout depends on the type. Control stays still while any record exists.
        /// </summary>
        private Vector effect_ = new Vector();

        /// <summary>
        /// Command queue: element 0 of each int[] is an SCR_ value and the rest is per-command
        /// state that Script changes in place. Only the front command runs.
        /// </summary>
        private Vector script_ = new Vector();

        /// <summary>
        /// -1 outside Script. While a command runs it is 1, so commands added by that command go
        /// right after it instead of at the end.
        /// </summary>
        private int insertScriptIndex_ = -1;

        /// <summary>
        /// Casket source for SCR_CASKET commands whose element 3 is not 1; here it is only set by
        /// Load.
        /// </summary>
        private int[] casketInfo_;

        /// <summary>
        /// 0 while the search is running; 1 before the start and after the finish, which makes
        /// ProSearch and DrawSearch return false at once.
        /// </summary>
        private sbyte active_ = 1;

        /// <summary>
        /// 0 opening the window, 1 playing, 2 closing the window, 3 finished.
        /// </summary>
        private int processStep_;

        /// <summary>
        /// While nonzero, event objects and effects are advanced every frame in ProSearch; here
        /// only Load changes it.
        /// </summary>
        private sbyte forceEnd_ = 1;

        /// <summary>
        /// 0 means the course was cleared. It is set back to 1 on each frame of step 1 and set to 0
        /// by the all-clear command just before play ends, so step 3 reads the final result.
        /// </summary>
        public  sbyte courseClear_ = 1;

        /// <summary>
        /// 0 once the clear flag has been raised; DrawSearch then shows the progress bar as full.
        /// </summary>
        public  sbyte clearFlag_ = 1;

        /// <summary>
        /// Window slide state: openState_ holds the direction, openFrame_ counts frames within the
        /// slide, and openWidth_ holds the current width from 0 to WINDOW_WIDTH.
        /// </summary>
        private int openState_;

        private int openFrame_;

        private int openWidth_;

        private const int OPEN_STATE_OPEN = 0;

        private const int OPEN_STATE_CLOSE = 1;

        /// <summary>
        /// Full open width. DrawSearch shifts everything left by WINDOW_WIDTH minus openWidth_, so
        /// a closed window sits 105 pixels off to the left.
        /// </summary>
        private const int WINDOW_WIDTH = 105;

        /// <summary>
        /// Present while a battle started by SCR_BATTLE or SCR_SPECIFY_BATTLE is running or waiting
        /// for a continue choice; it is saved behind a presence byte.
        /// </summary>
        public  SearchBattle battle_;

        /// <summary>
        /// 0 at FirstStart and 1 after Suspend.
        /// </summary>
        public  sbyte perfect_;

        /// <summary>
        /// Counts losses in this run and is passed to each lose dialog.
        /// </summary>
        public  int continueCount_;

        /// <summary>
        /// Lose dialog read by the battle commands on a later pass; result_ 0 means continue. It is
        /// not saved, so after Load a waiting battle command builds it again.
        /// </summary>
        public  SubForm dialog_;

        private SubForm battleForm_;

        /// <summary>
        /// If the player is within this distance of the nearest row of the front event, element 7
        /// of every row of that event is set to 0.
        /// </summary>
        public  const int PLAYER_VIEW_AREA = 72;

        /// <summary>
        /// Command ids stored in element 0 of a script array. SCR_HEAL's value 10 is also used as a
        /// frame count for the arrival waits and for the window close during battles.
        /// </summary>
        public  const int SCR_BATTLE = 0;

        public  const int SCR_CASKET = 1;

        public  const int SCR_EVENT_END = 2;

        public  const int SCR_EVENT_ALL_CLEAR = 3;

        public  const int SCR_OPEN_CASKET = 4;

        public  const int SCR_EVENT = 5;

        public  const int SCR_SUSPEND = 6;

        public  const int SCR_SPECIFY_BATTLE = 7;

        public  const int SCR_RESIDENT_TALK = 8;

        public  const int SCR_EGG = 9;

        public  const int SCR_HEAL = 10;

        /// <summary>
        /// Effect type ids stored in element 0 of an effect record.
        /// </summary>
        private const int EFF_TYPE_GET_CASKET = 0;

        private const int EFF_TYPE_APPER_ENEMY = 1;

        private const int EFF_TYPE_OPEN_CASKET = 2;

        private const int EFF_TYPE_CLEAR_FLAG = 3;

        private const int EFF_TYPE_FLAG = 4;

        private const int EFF_TYPE_NORMAL = 5;

        private const int EFF_TYPE_GET_EGG = 6;

        private const int EFF_TYPE_HEAL = 7;

        /// <summary>
        /// Each entry is {Egg, JInteger key}; the key is also written into element 4 of the egg
        /// event's first row, which is how SCR_EGG finds its egg.
        /// </summary>
        private Vector<object[]> eggs_ = new Vector<object[]>();

        /// <summary>
        /// Written by Save when present and restored by Load; this class never creates it.
        /// </summary>
        public  Cheer cheer_;

        /// <summary>
        /// Six ints written and read in the same field order.
        /// </summary>
        public class Cheer
        {
            public  int cannonStock_;

            public  int cannonStockWait_;

            public  int useCannonID_;

            public  int cheerUpNum_;

            public  int commandPoint_;

            public  int commandGauge_;

            /// <summary>
            /// Writes the six fields in declaration order; Load must read them back in exactly this
            /// order.
            /// </summary>
            public  void Save(OutputStream os)
            {
                StreamUtil.WriteInt(os, cannonStock_);
                StreamUtil.WriteInt(os, cannonStockWait_);
                StreamUtil.WriteInt(os, useCannonID_);
                StreamUtil.WriteInt(os, cheerUpNum_);
                StreamUtil.WriteInt(os, commandPoint_);
                StreamUtil.WriteInt(os, commandGauge_);
            }

            public  void Load(InputStream ism)
            {
                // Reads the fields in the order Save wrote them.
                cannonStock_ = StreamUtil.ReadInt(ism);
                cannonStockWait_ = StreamUtil.ReadInt(ism);
                useCannonID_ = StreamUtil.ReadInt(ism);
                cheerUpNum_ = StreamUtil.ReadInt(ism);
                commandPoint_ = StreamUtil.ReadInt(ism);
                commandGauge_ = StreamUtil.ReadInt(ism);
            }

            public Cheer()
            {
            }
        }

        /// <summary>
        /// Used for a new run; FirstStart later reads course_.
        /// </summary>
        public SearchCourse(CourseData course)
        {
            apdat_ = main.AppData.GetInstance();
            course_ = course;
        }

        /// <summary>
        /// Used when restoring from a save; Load sets course_.
        /// </summary>
        public SearchCourse()
        {
            apdat_ = main.AppData.GetInstance();
        }

        static SearchCourse()
        {
        }

        public void StartSearch()
        {
            // A non-empty event list means this run was already laid out, for example when the
            // player comes back from a battle or loads a save, so it is resumed instead of being
            // rebuilt.
            if (event_ != null && 0 < event_.Size())
            {
                ReStart();
            }
            else
            {
                FirstStart();
            }
        }

        private void FirstStart()
        {
            // Resets the whole run: eggs, queues, window, flags and player state.
            eggs_ = new Vector<object[]>();
            apdat_.save_.ints[16] = 0;
            apdat_.player_.RemoveReserveCasket();
            clearFlag_ = 1;
            courseClear_ = 1;
            perfect_ = 0;
            active_ = 0;
            processStep_ = 0;
            script_ = new Vector();
            effect_ = new Vector();
            continueCount_ = 0;
            openState_ = 0;
            openFrame_ = 0;
            openWidth_ = 0;
            // Starts the player 40 units before the course origin so it walks into view.
            playerPosX_ = -40f;
            playerPosY_ = 0f;
            playerMotion_ = 0;
            playerOverwriteMotion_ = -1;
            playerFrame_ = 0;
            Vector temp = new Vector();
            // Fixed events take the sort key position*100, which puts them on the same 0 to 10000
            // scale as the random slots below.
            for (int i = 0; i < course_.fixEvent_.Length; i++)
            {
                int pos = (int)course_.fixEvent_[i][0] * 100;
                int evNum = (int)course_.fixEvent_[i][1];
                int appearAt = course_.fixEvent_[i].Length <= 2 ? -1 : course_.fixEvent_[i][2].Value;
                SearchEvent eventDat = apdat_.searchEventList_[evNum];
                // A fixed event is kept when its oneLimit_ is 1, or when oneLimit_ is 0 and
                // exeNum_ is still 0; an event with oneLimit_ 0 that has already run is left out.
                if ((int)eventDat.exeNum_ == 0 && eventDat.oneLimit_ == 0)
                {
                    temp.AddElement(new int[]
                                        {
                                            pos,
                                            evNum
                                        });
                }
                else
                {
                    if (eventDat.oneLimit_ == 1)
                    {
                        temp.AddElement(new int[]
                                            {
                                                pos,
                                                evNum
                                            });
                    }
                }
            }

            // eventNum is the target total and counts the fixed events. Random slots get keys
            // order*widthRatio; for example eventNum 4 gives widthRatio 2000 and keys 2000, 4000,
            // 6000 and 8000.
            int eventNum = Lib.GetRand((int)course_.eventNum_[0], (int)course_.eventNum_[1]);
            int interval = 0;
            int widthRatio = 10000 / (eventNum + 1);
            int order = 1;
            Vector rand_src = new Vector();
            for (int j = 0; j < course_.randomEvent_.Length; j++)
            {
                int appearAt = course_.randomEvent_[j].Length <= 2 ? -1 : course_.randomEvent_[j][2].Value;
                // Each entry is copied into an int array; element 0 is the chance threshold and
                // element 1 is the event number.
                rand_src.AddElement(XInt.ToArray(course_.randomEvent_[j]));
            }

            // Each round adds up to interval random events (an interval of 0 is raised to 1) and
            // then, if still short, one filler with event number 0. Example with no fixed events,
            // eventNum 4 and interval 2: random, random, filler, random. If fixed events already
            // reach eventNum, nothing is added.
            while (temp.Size() < eventNum)
            {
                interval = Lib.GetRand((int)course_.eventInterval_[0], (int)course_.eventInterval_[1]);
                if (interval == 0)
                {
                    interval = 1;
                }

                for (int i = 0; i < interval; i++)
                {
                    if (temp.Size() < eventNum && 0 < rand_src.Size())
                    {
                        int evNum = -1;
                        while (evNum == -1)
                        {
                            // The entries are tried in order and the first whose threshold passes
                            // Lib.Random(100) <= dat[0] wins, so earlier entries are picked more
                            // often; the scan repeats until some entry passes.
                            for (int j = 0; j < rand_src.Size(); j++)
                            {
                                int[] dat = (int[])rand_src.ElementAt(j);
                                if (Lib.Random(100) <= dat[0])
                                {
                                    evNum = dat[1];
                                    break;
                                }
                            }
                        }

                        temp.AddElement(new int[]
                                            {
                                                order * widthRatio,
                                                evNum
                                            });
                        order++;
                    }
                }

                if (temp.Size() < eventNum)
                {
                    temp.AddElement(new int[]
                                        {
                                            order * widthRatio,
                                            0
                                        });
                    order++;
                }
            }

            // 順番にソート
            for (int i = 0; i < temp.Size() - 1; i++)
            {
                // Bubble sort by key, ascending. After this the keys are only used for the order,
                // because real positions are spread evenly below.
                for (int j = temp.Size() - 1; j > i; j--)
                {
                    int[] a = (int[])temp.ElementAt(i);
                    int[] b = (int[])temp.ElementAt(j);
                    if (a[0] > b[0])
                    {
                        temp.SetElementAt(b, i);
                        temp.SetElementAt(a, j);
                    }
                }
            }

            for (int i = 0; i < temp.Size(); i++)
            {
                int[] a = (int[])temp.ElementAt(i);
                int evNum = a[1];
                int len = course_.GetLength();
                // Spreads events evenly, and the last one always lands at the course length.
                // Example: length 1000 and 3 events give (i+1)*100/3 = 33, 66, 100, so positions
                // 330, 660 and 1000.
                int evPos = len * ((i + 1) * 100 / temp.Size()) / 100;
                int[][] evObj = apdat_.searchEventList_[evNum].GetEventObj(evPos, 0);
                event_.AddElement(new object[]
                                      {
                                          new JInteger(evNum),
                                          evObj
                                      });
                // When the first row's type is 5, an egg is made for the course rank and its index
                // in eggs_ is stored in row element 4 as the key.
                if (evObj[0][0] == 5)
                {
                    Egg egg = Egg.CreateEgg(CourseData.GetEggRank((int)course_.lv_));
                    evObj[0][4] = eggs_.Size();
                    eggs_.Add(new object[]
                                  {
                                      egg,
                                      new JInteger(evObj[0][4])
                                  });
                }
            }
        }

        // 戦闘から再発進
        public void ReStart()
        {
            // Keeps event_, eggs_, the flags and perfect_, and clears only the queues, window and
            // player state. Whatever the earlier position, the player ends at x -20.
            apdat_.player_.RemoveReserveCasket();
            active_ = 0;
            processStep_ = 0;
            continueCount_ = 0;
            playerPosX_ -= 20;
            playerPosY_ = 0;
            script_.RemoveAllElements();
            effect_.RemoveAllElements();
            openState_ = OPEN_STATE_OPEN;
            openFrame_ = 0;
            openWidth_ = 0;
            playerPosX_ = -20;
            playerPosY_ = 0;
            playerMotion_ = 0;
            playerOverwriteMotion_ = -1;
            playerFrame_ = 0;
            // Makes every row visible again by setting element 5 back to 0, including rows hidden
            // by commands that had run.
            for (int i = 0; i < event_.Size(); i++)
            {
                object[] evObj = (object[])event_.ElementAt(i);
                int[][] evList = (int[][])evObj[1];
                foreach (int[] item in evList)
                {
                    item[5] = 0;
                }
            }
        }

        public void Suspend()
        {
            // Marks the run as not perfect and drops pending commands, effects and reserve
            // caskets. Script returns false right after this, so ProSearch goes on to close the
            // window.
            perfect_ = 1;
            script_.RemoveAllElements();
            effect_.RemoveAllElements();
            apdat_.player_.RemoveReserveCasket();
        }

        /// <summary>
        /// 先頭の偵察乗組員を返す
        /// </summary>
        private Crew GetForceFirst()
        {
            // Search order: the first living member of the search force; then the first living
            // Monster in humans_[0] that is not an external force member; and if none, the first
            // search-force member even if dead.
            Vector v = apdat_.player_.GetSearceForce(false);
            for (int i = 0; i < v.Size(); i++)
            {
                Human human = (Human)v.ElementAt(i);
                if (human.crew_.IsDead())
                {
                    continue;
                }

                return human.crew_;
            }

            for (int i = 0; i < apdat_.humans_[0].Size(); i++)
            {
                Human human = (Human)apdat_.humans_[0].ElementAt(i);
                if (human.crew_ is Monster && !human.crew_.IsDead())
                {
                    if (human.isExtForce_ == 1)
                    {
                        continue;
                    }

                    return human.crew_;
                }
            }

            return ((Human)v.FirstElement()).crew_;
        }

        /// <summary>
        /// Called once per frame; returns true when the run is over, either after step 3 or after
        /// an error in release builds.
        /// </summary>
        public bool ProSearch()
        {
            if (active_ == 1)
            {
                return false;
            }

            // Event objects and effects advance before the step logic, so effect waits inside
            // Script see this frame's updates.
            if (forceEnd_ != 0)
            {
                UpdataEventObj();
                UpdataEffect();
            }

            // Step 0: the window slides open over 20 frames before play starts.
            if (processStep_ == 0)
            {
                if (OpenWindow(20))
                {
                    processStep_ = 1;
                }
            }
            else if (processStep_ == 1)
            {
                // Step 1: movement and the command queue run each frame until Script reports false
                // (all clear or suspend).
                try
                {
                    courseClear_ = 1;
                    Control();
                    if (!Script())
                    {
                        processStep_ = 2;
                    }

                    // Idle walk loop, only when no pose is forced. (f + 1 + max) % max cycles the
                    // frame; for example max 4 and frame 3 give 0. While commands are queued the
                    // frame is held at 0.
                    if (playerOverwriteMotion_ == -1)
                    {
                        Crew tempCrew = GetForceFirst();
                        if (script_.Size() == 0 && tempCrew != null)
                        {
                            int maxFrame = tempCrew.GetMotionMaxFrame(playerMotion_);
                            playerFrame_ = (playerFrame_ + 1 + maxFrame) % maxFrame;
                        }
                        else
                        {
                            playerFrame_ = 0;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // In debug builds the error is logged and rethrown. Otherwise the events are
                    // dropped and true is returned so the caller ends the run.
                    if (Config.DEBUG)
                    {
                        Log.Info(exc);
                        throw exc;
                    }
                    else
                    {
                        event_.RemoveAllElements();
                        return true;
                    }
                }
            }
            else if (processStep_ == 2)
            {
                // Step 2: once the window has closed over 20 frames the game is autosaved and step
                // 3 follows.
                if (CloseWindow(20))
                {
                    processStep_ = 3;
                    apdat_.AutoSave();
                }
            }
            else if (processStep_ == 3)
            {
                // Step 3 runs once: it marks the run inactive, bumps a saved counter, sends play
                // logs and, on a clear, counts the clear and pushes the clear form.
                active_ = 1;
                apdat_.save_.ints[24]++;
                MonkeyGameLog.SendPlayerPlayData("fightover");
                // Values other than 0 and 1 push nothing and send no battle log. Logging errors
                // are caught and ignored in both branches.
                if (courseClear_ == 0)
                {
                    course_.clearNum_++;
                    apdat_.Push(SubForm.CreateQuestClear(course_));
                    try
                    {
                        MonkeyGameLog.SendPlayerBattleData(
                            apdat_.player_.GetLandMap(),
                            (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetUnderChip() : null,
                            (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetCity() : null,
                            "" + course_.id_,
                            course_.name_,
                            "courseQuest",
                            "" + course_.battleGroupID_,
                            "win");
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (courseClear_ == 1)
                {
                    try
                    {
                        MonkeyGameLog.SendPlayerBattleData(
                            apdat_.player_.GetLandMap(),
                            (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetUnderChip() : null,
                            (apdat_.player_.currentShip_ != null) ? apdat_.player_.currentShip_.GetCity() : null,
                            "" + course_.id_,
                            course_.name_,
                            "courseQuest",
                            "" + course_.battleGroupID_,
                            "fail");
                    }
                    catch (Exception)
                    {
                    }
                }

                return true;
            }

            return false;
        }

        private void UpdataEventObj()
        {
            // Element 3 of every type-3 row, in every event and not only the front one, goes up by
            // 1 each frame.
            for (int i = 0; i < event_.Size(); i++)
            {
                object[] evObj = (object[])event_.ElementAt(i);
                int[][] evList = (int[][])evObj[1];
                foreach (int[] eventList in evList)
                {
                    int type = eventList[0];
                    if (type == 3)
                    {
                        eventList[3]++;
                    }
                }
            }
        }

        private bool OpenWindow(int openLength)
        {
            return MoveWindow(OPEN_STATE_OPEN, openLength);
        }

        private bool CloseWindow(int closeLength)
        {
            return MoveWindow(OPEN_STATE_CLOSE, closeLength);
        }

        /// <summary>
        /// Changing direction restarts the frame count. Up to length-1 frames the width eases from
        /// start to end and snaps to the end when within 2; on frame length it sets the end width
        /// and returns true, and later calls keep returning true. Example opening over 20 frames:
        /// frames 1 to 19 return false and frame 20 sets 105.
        /// </summary>
        private bool MoveWindow(int state, int length)
        {
            if (openState_ != state)
            {
                openState_ = state;
                openFrame_ = 0;
            }

            openFrame_++;
            int startPos = (openState_ != OPEN_STATE_OPEN) ? WINDOW_WIDTH : 0;
            int endPos = (openState_ != OPEN_STATE_OPEN) ? 0 : WINDOW_WIDTH;
            if (openFrame_ < length)
            {
                openWidth_ = Graph.Easing(startPos, endPos, length, openFrame_, 80);
                if (JMath.Abs(endPos - openWidth_) <= 2)
                {
                    openWidth_ = endPos;
                }

                return false;
            }
            else
            {
                openWidth_ = endPos;
                openFrame_ = length;
                return true;
            }
        }

        public int GetPlayerMotion()
        {
            // A forced pose wins over the walk motion.
            if (playerOverwriteMotion_ != -1)
            {
                return playerOverwriteMotion_;
            }

            return playerMotion_;
        }

        /// <summary>
        /// Returns true while the window has any width, so the caller knows whether something was
        /// drawn.
        /// </summary>
        public bool DrawSearch(Graphics g, int ofx, int ofy)
        {
            if (active_ == 1)
            {
                return false;
            }

            ofx += openWidth_ - WINDOW_WIDTH;
            if (res_ == null)
            {
                res_ = course_.LoadResource();
            }

            int worksRad = course_.GetLength();
            int playerPos = (int)playerPosX_;
            // Progress for the background bar, forced to 100 once cleared or when no events
            // remain.
            int worksRatio = Lib.GetRatio(playerPos, worksRad);
            if (clearFlag_ == 0 || event_.Size() == 0)
            {
                worksRatio = 100;
            }

            int backX = ofx + 2;
            int backY = ofy + 18;
            int originX = backX + 32;
            int originDrawX = 0;
            // Camera scroll: once the player passes originX-30, the scene shifts left by the
            // excess, and the shift is limited to worksRad-originX. Example with ofx 0 after the
            // shift: originX 34 and player 100 give originDrawX -96, so the player is drawn at
            // 2+30-96+100 = 36.
            if (originX - 30 < playerPos)
            {
                int backWidth = playerPos - (originX - 30);
                int worksMaxWidth = worksRad - 90 - (originX - 90);
                originDrawX = backWidth;
                originDrawX = -AppData.Clamp(originDrawX, 0, worksMaxWidth);
            }

            // The background scrolls at 10/15 of the scene speed.
            Player.DrawSearchBack(g, res_, ofx, ofy, worksRatio, originDrawX * 10 / 15, apdat_.player_.reserveCasket_.Size());
            // Objects and the crew are clipped to the 101x32 course strip.
            g.SetClip(ofx + 2, ofy + 18, 101, 32);
            DrawEventObj(g, backX + 30 + originDrawX, backY + 30);
            int playerBaseX = backX + 30 + originDrawX + playerPos;
            int playerBaseY = (int)playerPosY_ + backY + 30;
            Crew tempCrew = GetForceFirst();
            if (tempCrew != null)
            {
                tempCrew.DrawSearch(g, playerBaseX, playerBaseY, GetPlayerMotion(), playerFrame_);
            }

            g.ClearClip();
            // Effects use the same strip extended 80 pixels upward, so lifted items and sparkles
            // can rise above it.
            g.SetClip(ofx + 2, ofy + 18 - 80, 101, 112);
            DrawEffect(g, backX + 30 + originDrawX, backY + 30);
            g.ClearClip();
            g.SetClip(ofx + 2, ofy + 18, 101, 32);
            // The repeated foreground layer scrolls at full scene speed.
            apdat_.DrawRepeat(g, res_, 0, 0, backX, backY - 16 - 20, 1, 102, originDrawX * 10 / 10);
            g.ClearClip();
            if (battle_ != null)
            {
                // The battle is drawn below the strip without a clip.
                battle_.Draw(g, 0, 240);
            }

            return 0 < openWidth_;
        }

        // イベントオブジェクトの描画
        private void DrawEventObj(Graphics g, int ofx, int ofy)
        {
            // Draws the rows of every remaining event, not only the front one; eggs_ is passed so
            // egg rows can find their egg.
            for (int i = 0; i < event_.Size(); i++)
            {
                object[] evObj = (object[])event_.ElementAt(i);
                int evNum = ((JInteger)evObj[0]).IntValue();
                int[][] evList = (int[][])evObj[1];
                for (int j = 0; j < evList.Length; j++)
                {
                    int[] ev = evList[j];

                    // 表示しないときは何もしない
                    if (ev[5] == 1)
                    {
                        continue;
                    }

                    // イベントオブジェクトの描画
                    SearchEvent.Draw(g, evList[j], ofx, ofy, eggs_);
                }
            }
        }

        // 制御
        private void Control()
        {
            // Moves the player only when no command or effect is pending and an event remains, so
            // the player stands still during every command and effect.
            if (0 < script_.Size() || event_.Size() <= 0 || 0 < effect_.Size())
            {
                return;
            }

            float moveSpeed = course_.GetMoveSpeed();
            playerPosX_ += moveSpeed;
            int courseLen = course_.GetLength();
            int playerPos = (int)playerPosX_;
            // Moving beyond 120% of the course length throws, and ProSearch catches the error.
            // Example: with length 1000 the throw happens at x 1200.
            if (120 <= playerPos * 100 / courseLen)
            {
                throw new Exception("通り過ぎ");
            }

            object[] evObj = (object[])event_.FirstElement();
            int evNum = ((JInteger)evObj[0]).IntValue();
            int[][] evList = (int[][])evObj[1];
            int targetIndex = 0;
            int targetDiff = int.MaxValue;
            // Picks the row of the front event nearest the player; on a tie the earlier row is
            // kept.
            for (int i = 0; i < evList.Length; i++)
            {
                int diff = JMath.Abs((int)playerPosX_ - evList[i][1]);
                if (diff < targetDiff)
                {
                    targetDiff = diff;
                    targetIndex = i;
                }
            }

            if (JMath.Abs(playerPosX_ - evList[targetIndex][1]) <= PLAYER_VIEW_AREA)
            {
                for (int i = 0; i < evList.Length; i++)
                {
                    evList[i][7] = 0;
                }
            }

            // 最大移動距離から算出した当たり判定より短い場合にイベント発生
            int width = evNum != 0 ? 16 : 55;
            // On a hit the event queues its commands first and the event-end command last.
            // insertScriptIndex_ is -1 here, so they are added in order at the end; the queue is
            // then non-empty, which stops further movement checks until it drains.
            if (JMath.Abs(playerPosX_ - evList[targetIndex][1]) <= width)
            {
                SearchEvent eventDat = apdat_.searchEventList_[evNum];
                eventDat.AddCommandScript(this);
                AddCommandEventEnd();
            }
        }

        // 戦闘イベントが一番最後のイベントかどうか
        private bool IsLastBattle(object[] target)
        {
            // Scans events from last to first and stops at the first script code 0 found,
            // returning whether that event is target. Within this scan, code 4 in an event with
            // exeNum_ 0 and oneLimit_ 0 returns false first. Codes are checked in script order
            // inside each event.
            if (target == null)
            {
                return false;
            }

            for (int i = event_.Size() - 1; 0 <= i; i--)
            {
                object[] evObj = (object[])event_.ElementAt(i);
                int evNum = ((JInteger)evObj[0]).IntValue();
                int[][] evList = (int[][])evObj[1];
                SearchEvent eventDat = apdat_.searchEventList_[evNum];
                for (int j = 0; j < eventDat.script_.Length; j++)
                {
                    int scriptCmd = eventDat.script_[j][0];
                    if (scriptCmd == 4)
                    {
                        if ((int)eventDat.exeNum_ == 0 && eventDat.oneLimit_ == 0)
                        {
                            return false;
                        }
                    }

                    if (scriptCmd == 0)
                    {
                        return evObj == target;
                    }
                }
            }

            return false;
        }

        // 先頭キャラの移動処理
        private void ScriptWalk()
        {
            // Forces the walk motion as an override, so ProSearch's idle loop stops and this
            // method advances the frame instead. The override stays until a command or effect
            // resets it.
            playerPosX_ += course_.GetMoveSpeed();
            playerOverwriteMotion_ = playerMotion_;
            Crew forceFirst = GetForceFirst();
            if (forceFirst != null)
            {
                int maxFrame = forceFirst.GetMotionMaxFrame(playerMotion_);
                playerFrame_ = (playerFrame_ + 1 + maxFrame) % maxFrame;
            }
        }

        // イベントオブジェクトを検索
        private int SearchObj(int[][] evObj, int[] types)
        {
            // Returns the first row whose type matches any entry of types; row order decides, not
            // the order of types. Returns -1 when nothing matches.
            for (int i = 0; i < evObj.Length; i++)
            {
                for (int j = 0; j < types.Length; j++)
                {
                    if (evObj[i][0] == types[j])
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        // スクリプトの実行
        private bool Script()
        {
            // Returns false when no events remain or after a suspend or all clear, which makes
            // ProSearch close the window; any other exit returns true. A command that removes
            // itself uses continue so the next one can start in the same frame; waiting states
            // break or return and try again next frame.
            if (event_.Size() <= 0)
            {
                return false;
            }

            while (0 < script_.Size() && 0 < event_.Size())
            {
                try
                {
                    // Set for each command, so commands added while it runs go right after it.
                    // Example: a lost battle queues a suspend at index 1, then removes itself at
                    // index 0, so the suspend is next.
                    insertScriptIndex_ = 1;
                    int[] script = (int[])script_.FirstElement();
                    int command = script[0];
                    object[] evObj = (object[])event_.FirstElement();
                    int evNum = ((JInteger)evObj[0]).IntValue();
                    int[][] evList = (int[][])evObj[1];
                    SearchEvent eventDat = apdat_.searchEventList_[evNum];

                    // 戦闘
                    if (command == SCR_BATTLE)
                    {
                        // Battle state 0: chooses an enemy group, keeps its index in script[2] and
                        // adds the enemy-appear effect at the event's x.
                        if (script[1] == 0)
                        {
                            script[2] = course_.ChoiceEnemyGroupIndex();
                            int[] data = apdat_.enemyGroupList_[script[2]].GetGroupLeader();
                            int x = evList[0][1];
                            AddEffectApperEnemy(x, 80, data[0], data[1]);
                            script[1] = 1;
                        }
                        else if (script[1] == 1)
                        {
                            // State 1: the player walks toward the enemy. Within 60 the effect's
                            // rise counter goes up; within 20 a sound plays, the burst is enabled
                            // by clearing element 5, and state 2 follows.
                            int[] effDat = GetFirstEffect(EFF_TYPE_APPER_ENEMY);
                            if (JMath.Abs(playerPosX_ - effDat[1]) <= 60)
                            {
                                effDat[6]++;
                            }

                            if (JMath.Abs(playerPosX_ - effDat[1]) <= 20)
                            {
                                apdat_.PlaySe(32);
                                effDat[5] = 0;
                                script[1] = 2;
                            }
                            else
                            {
                                ScriptWalk();
                            }
                        }
                        else if (script[1] == 2)
                        {
                            // State 2: plays one loop of effect 3. The first pass moves the frame
                            // from 0 to 1, so the battle is created only when the frame wraps back
                            // to 0. It counts as the last battle only on nightmare courses when
                            // IsLastBattle agrees.
                            int[] effDat = GetFirstEffect(EFF_TYPE_APPER_ENEMY);
                            effDat[7] = (effDat[7] + 1) % apdat_.GetEffectMaxFrame(3);
                            if (effDat[7] == 0)
                            {
                                script[1] = 3;
                                bool last = course_.IsNightmare() && IsLastBattle(evObj);
                                battle_ = new SearchBattle(res_, script[2], (int)course_.lv_, last);
                            }
                        }
                        else if (script[1] == 3)
                        {
                            // State 3: in cheer battles a battle form takes over until the
                            // battle's state_ is 3. Otherwise the battle runs here, and Update
                            // returning false means it has ended.
                            if (apdat_.player_.IsCheerBattle() && battle_.state_ != 3)
                            {
                                apdat_.Push(SubForm.CreateQuestBattle(battle_, this));
                                return true;
                            }

                            // 枠外描画のため穴埋め
                            CloseWindow(SCR_HEAL);
                            // Passes the value 10 of SCR_HEAL as the close length.
                            if (!battle_.Update(null))
                            {
                                RemoveEffect(EFF_TYPE_APPER_ENEMY);
                                int battleEndState = battle_.battleEndState_;
                                script[1] = 4;
                                // End state 1 moves each dropped item into the reserve caskets and
                                // disposes the battle. End state 2 counts a continue and shows the
                                // lose dialog. Any other end state stays in state 4 with the
                                // battle kept.
                                if (battleEndState == 1)
                                {
                                    for (int i = 0; i < battle_.dropItem_.Size(); i++)
                                    {
                                        apdat_.player_.AddReserveCasketBattle((object[])battle_.dropItem_.ElementAt(i));
                                    }

                                    battle_.Dispose();
                                    battle_ = null;
                                }
                                else if (battleEndState == 2)
                                {
                                    continueCount_++;
                                    dialog_ = SubForm.CreateLose(continueCount_, course_);
                                    apdat_.Push(dialog_);
                                    script[1] = 5;
                                    return true;
                                }
                            }
                        }
                        else if (script[1] == 4)
                        {
                            // State 4: the command leaves the queue once the window has opened
                            // again.
                            if (OpenWindow(20))
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                        }
                        else if (script[1] == 5)
                        {
                            if (dialog_ != null)
                            {
                                // State 5 with a dialog: result 0 restores full HP and SP to the
                                // search force and to every Monster in humans_[0], restarts the
                                // battle, autosaves and goes back to state 3. Any other result
                                // disposes the battle and queues a suspend to run next.
                                int result = dialog_.result_;
                                dialog_ = null;
                                if (result == 0)
                                {
                                    Vector forceList = apdat_.player_.GetSearceForce(false);
                                    for (int i = 0; i < forceList.Size(); i++)
                                    {
                                        Human human = (Human)forceList.ElementAt(i);
                                        human.crew_.battleHP_ = (XInt)human.crew_.GetHPMax();
                                        human.crew_.battleSP_ = (XInt)human.crew_.GetMPMax();
                                    }

                                    for (int i = 0; i < apdat_.humans_[0].Size(); i++)
                                    {
                                        Human human = (Human)apdat_.humans_[0].ElementAt(i);
                                        if (human.crew_ is Monster)
                                        {
                                            human.crew_.battleHP_ = (XInt)human.crew_.GetHPMax();
                                            human.crew_.battleSP_ = (XInt)human.crew_.GetMPMax();
                                        }
                                    }

                                    battle_.ContinueInit(1);
                                    script[1] = 3;
                                    apdat_.AutoSave();
                                    continue;
                                }

                                battle_.Dispose();
                                battle_ = null;
                                AddCommandSuspend();
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            else
                            {
                                // No dialog, as after loading a save: the lose dialog is shown
                                // again and the command waits.
                                dialog_ = SubForm.CreateLose(continueCount_, course_);
                                apdat_.Push(dialog_);
                                return true;
                            }
                        }

                        break;
                    }
                    // 宝箱をあける
                    else if (command == SCR_CASKET)
                    {
                        if (script[1] == 0)
                        {
                            // Casket state 0: looks for the first casket row (type 1 or 2); with
                            // none, the command is dropped.
                            int index = SearchObj(evList, new int[]
                                                              {
                                                                  1,
                                                                  2
                                                              });
                            if (index == -1)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            if (JMath.Abs(playerPosX_ - evList[index][1]) <= 16)
                            {
                                // After reaching the casket the player waits: script[2] counts
                                // from 1, and on count 10 the pick-up goes ahead.
                                script[2]++;
                                if (script[2] < SCR_HEAL)
                                {
                                    return true;
                                }

                                playerOverwriteMotion_ = 1;
                                playerFrame_ = 0;
                                int[] eventCasket = null;
                                // script[3] 1, as set by AddCommandCasket, takes the casket from
                                // the course; otherwise casketInfo_ is used. With no casket the
                                // command is dropped.
                                if (script[3] == 1)
                                {
                                    eventCasket = course_.GetCasketInfo();
                                }
                                else
                                {
                                    eventCasket = casketInfo_;
                                }

                                if (eventCasket == null)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }

                                apdat_.player_.AddReserveCasketNormal(eventCasket);
                                // The effect uses the x and type of the event's first row; the
                                // picked row is hidden after this.
                                AddEffectgetCasket(evList[0][1], 0, evList[0][0]);
                                script[5] = 0;
                                script[1] = 1;
                                evList[index][5] = 1;
                            }
                            else
                            {
                                ScriptWalk();
                                return true;
                            }
                        }
                        else if (script[1] == 1)
                        {
                            // State 1 waits for every get-casket effect to end; state 2 on the
                            // next frame clears the pose and removes the command.
                            if (CheckEffectNum(EFF_TYPE_GET_CASKET) == 0)
                            {
                                script[1]++;
                            }
                        }
                        else if (script[1] == 2)
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = -1;
                            script_.RemoveElementAt(0);
                            continue;
                        }

                        break;
                    }
                    // イベント終了
                    else if (command == SCR_EVENT_END)
                    {
                        // Waits for every effect to end. Then it counts the run for the event,
                        // which changes how FirstStart and IsLastBattle treat it later, and moves
                        // to the next event. On the last event the event is kept and an all-clear
                        // command is inserted to run next.
                        if (0 < effect_.Size())
                        {
                            return true;
                        }

                        playerOverwriteMotion_ = -1;
                        playerFrame_ = 0;
                        eventDat.exeNum_++;
                        ClearEffect();
                        if (1 < event_.Size())
                        {
                            event_.RemoveElementAt(0);
                        }
                        else
                        {
                            AddCommandEventAllClear();
                        }

                        script_.RemoveElementAt(0);
                        continue;
                    }
                    // 宝箱を開く
                    else if (command == SCR_OPEN_CASKET)
                    {
                        // Same approach and 10-frame wait as SCR_CASKET, but it opens the casket
                        // on the spot, showing item script[3] through an open-casket effect, and
                        // removes itself when that effect has ended.
                        if (script[1] == 0)
                        {
                            int index = SearchObj(evList, new int[]
                                                              {
                                                                  1,
                                                                  2
                                                              });
                            if (index == -1)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }

                            if (JMath.Abs(playerPosX_ - evList[index][1]) <= 16)
                            {
                                script[2]++;
                                if (script[2] < SCR_HEAL)
                                {
                                    return true;
                                }

                                evList[index][5] = 1;
                                AddEffectOpenCasket(evList[index][0], evList[index][1], evList[index][2], script[3]);
                                script[1] = 1;
                            }
                            else
                            {
                                ScriptWalk();
                                return true;
                            }
                        }
                        else if (script[1] == 1)
                        {
                            if (CheckEffectNum(EFF_TYPE_OPEN_CASKET) == 0)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                        }
                    }
                    // イベント全クリア終了
                    else if (command == SCR_EVENT_ALL_CLEAR)
                    {
                        // All-clear state 0 hides the last event's rows. State 1 waits 21 frames
                        // (script[2] from 1 until it passes 20), then sets the clear flag and adds
                        // the clear-flag effect at the player.
                        if (script[1] == 0)
                        {
                            for (int i = 0; i < evList.Length; i++)
                            {
                                evList[i][5] = 1;
                            }

                            playerFrame_ = 0;
                            script[1] = 1;
                            script[2] = 0;
                        }
                        else if (script[1] == 1)
                        {
                            script[2]++;
                            if (20 < script[2])
                            {
                                clearFlag_ = 0;
                                script[2] = 0;
                                script[1] = 2;
                                AddEffectClearFlag((int)playerPosX_, 0);
                            }
                        }
                        else if (script[1] == 2)
                        {
                            // State 2 waits for the clear-flag effect. UpdataEffect swaps it for a
                            // flag effect, which this count does not include, so the flag stays
                            // drawn.
                            if (CheckEffectNum(EFF_TYPE_CLEAR_FLAG) == 0)
                            {
                                playerFrame_ = 0;
                                script[2] = 0;
                                script[1] = 3;
                            }
                        }
                        else if (script[1] == 3)
                        {
                            // State 3 plays motion 3; after three full loops (script[2] 1, 2, 3)
                            // the course is marked cleared, all events and commands are dropped,
                            // and play ends.
                            playerOverwriteMotion_ = 3;
                            int num = GetForceFirst().GetMotionMaxFrame(playerOverwriteMotion_);
                            playerFrame_ = (playerFrame_ + 1) % num;
                            if (playerFrame_ == 0)
                            {
                                script[2]++;
                                if (2 < script[2])
                                {
                                    courseClear_ = 0;
                                    event_.RemoveAllElements();
                                    script_.RemoveAllElements();
                                    return false;
                                }
                            }
                        }
                    }
                    // 特定戦闘
                    else if (command == SCR_SPECIFY_BATTLE)
                    {
                        // Here script[1] is the fixed enemy group and script[2] is the state.
                        // State 0 plays effect 3 just above the event; state 1 starts the battle
                        // once that effect is gone, marked last when the course type is 4.
                        if (script[2] == 0)
                        {
                            script[2] = 1;
                            AddEffectNormal(3, evList[0][1] - 5, evList[0][2] - 10);
                        }
                        else if (script[2] == 1)
                        {
                            if (CheckEffectNum(EFF_TYPE_NORMAL) <= 0)
                            {
                                battle_ = new SearchBattle(res_, script[1], (int)course_.lv_, (int)course_.type_ == 4);
                                script[2] = 2;
                            }
                        }
                        else if (script[2] == 2)
                        {
                            // States 2 to 4 match battle states 3 to 5, except that a win also
                            // hides every row of the event.
                            if (apdat_.player_.IsCheerBattle() && battle_.state_ != 3)
                            {
                                apdat_.Push(SubForm.CreateQuestBattle(battle_, this));
                                return true;
                            }

                            // 枠外描画のため穴埋め
                            CloseWindow(SCR_HEAL);
                            if (!battle_.Update(null))
                            {
                                RemoveEffect(EFF_TYPE_APPER_ENEMY);
                                int battleEndState = battle_.battleEndState_;
                                script[2] = 3;
                                if (battleEndState == 1)
                                {
                                    for (int i = 0; i < battle_.dropItem_.Size(); i++)
                                    {
                                        apdat_.player_.AddReserveCasketBattle((object[])battle_.dropItem_.ElementAt(i));
                                    }

                                    for (int i = 0; i < evList.Length; i++)
                                    {
                                        int[] ev = evList[i];

                                        // 非表示にする
                                        ev[5] = 1;
                                    }

                                    battle_.Dispose();
                                    battle_ = null;
                                }
                                else if (battleEndState == 2)
                                {
                                    continueCount_++;
                                    dialog_ = SubForm.CreateLose(continueCount_, course_);
                                    apdat_.Push(dialog_);
                                    script[2] = 4;
                                    return true;
                                }
                            }
                        }
                        else if (script[2] == 3)
                        {
                            if (OpenWindow(20))
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                        }
                        else if (script[2] == 4)
                        {
                            if (dialog_ != null)
                            {
                                int result = dialog_.result_;
                                dialog_ = null;
                                if (result == 0)
                                {
                                    Vector forceList = apdat_.player_.GetSearceForce(false);
                                    for (int i = 0; i < forceList.Size(); i++)
                                    {
                                        Human human = (Human)forceList.ElementAt(i);
                                        human.crew_.battleHP_ = (XInt)human.crew_.GetHPMax();
                                        human.crew_.battleSP_ = (XInt)human.crew_.GetMPMax();
                                    }

                                    for (int i = 0; i < apdat_.humans_[0].Size(); i++)
                                    {
                                        Human human = (Human)apdat_.humans_[0].ElementAt(i);
                                        if (human.crew_ is Monster)
                                        {
                                            human.crew_.battleHP_ = (XInt)human.crew_.GetHPMax();
                                            human.crew_.battleSP_ = (XInt)human.crew_.GetMPMax();
                                        }
                                    }

                                    battle_.ContinueInit(1);
                                    script[2] = 2;
                                    apdat_.AutoSave();
                                    continue;
                                }

                                battle_.Dispose();
                                battle_ = null;
                                AddCommandSuspend();
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            else
                            {
                                dialog_ = SubForm.CreateLose(continueCount_, course_);
                                apdat_.Push(dialog_);
                                return true;
                            }
                        }

                        break;
                    }
                    // 出現型住人トーク
                    else if (command == SCR_RESIDENT_TALK)
                    {
                        // Pushes a talk form for index script[2] using the first row's element 4;
                        // the command is dropped on the next pass after that.
                        if (script[1] == 0)
                        {
                            script[1] = 1;
                            int[] ev = evList[0];
                            apdat_.Push(SubForm.MakeTalkForm(script[2], 3, ev[4]));
                        }
                        else
                        {
                            script_.RemoveElementAt(0);
                            continue;
                        }
                    }
                    // 卵発見
                    else if (command == SCR_EGG)
                    {
                        // After a 10-frame wait at the egg (script[3]), the egg whose key matches
                        // row element 4 is moved into the reserve caskets and removed from eggs_.
                        // With no match the command is dropped.
                        if (script[1] == 0)
                        {
                            if (JMath.Abs(playerPosX_ - evList[0][1]) <= 16)
                            {
                                script[3]++;
                                if (script[3] < SCR_HEAL)
                                {
                                    return true;
                                }

                                evList[0][5] = 1;
                                int eggColor = -1;
                                for (int i = eggs_.Size() - 1; 0 <= i; i--)
                                {
                                    object[] dat = eggs_.ElementAt(i);
                                    Egg egg = (Egg)dat[0];
                                    int tempEvNum = ((JInteger)dat[1]).IntValue();
                                    if (tempEvNum == evList[0][4])
                                    {
                                        eggColor = egg.GetImgIndex();
                                        apdat_.player_.AddReserveCasketEgg(egg);
                                        eggs_.RemoveElementAt(i);
                                        break;
                                    }
                                }

                                if (eggColor == -1)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }

                                // State 1 removes the command once the get-egg effect has ended.
                                AddEffectGetEgg(eggColor, evList[0][1], evList[0][2]);
                                script[1] = 1;
                            }
                            else
                            {
                                ScriptWalk();
                                return true;
                            }
                        }
                        else if (script[1] == 1)
                        {
                            if (CheckEffectNum(EFF_TYPE_GET_EGG) == 0)
                            {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                        }
                    }
                    // 回復スポット
                    else if (command == SCR_HEAL)
                    {
                        // After a 10-frame wait at the spot, the row is hidden, motion 3 starts
                        // and the heal effect and sound play. State 1 holds until one loop of
                        // motion 3 is done.
                        if (script[1] == 0)
                        {
                            if (JMath.Abs(playerPosX_ - evList[0][1]) <= 16)
                            {
                                script[3]++;
                                if (script[3] < SCR_HEAL)
                                {
                                    return true;
                                }

                                evList[0][5] = 1;
                                playerOverwriteMotion_ = 3;
                                playerFrame_ = 0;
                                AddEffectHeal((int)playerPosX_, (int)playerPosY_);
                                apdat_.PlaySe(24);
                                script[1] = 1;
                            }
                            else
                            {
                                ScriptWalk();
                                return true;
                            }
                        }
                        else if (script[1] == 1)
                        {
                            int num = GetForceFirst().GetMotionMaxFrame(playerOverwriteMotion_);
                            playerFrame_ = (playerFrame_ + 1) % num;
                            if (playerFrame_ == 0)
                            {
                                script[1] = 2;
                            }
                        }
                        else if (script[1] == 2)
                        {
                            // State 2 adds GetParam(0) to HP and GetParam(1) to SP for each living
                            // search crew member. script[4] 0 adds the full amounts; otherwise
                            // they are halved with integer division, so 75 becomes 37.
                            Vector forceList = apdat_.player_.GetSearceForce(false);
                            for (int i = 0; i < forceList.Size(); i++)
                            {
                                Human human = (Human)forceList.ElementAt(i);
                                if (human.crew_.IsDead())
                                {
                                    continue;
                                }

                                int param0 = human.crew_.GetParam(0);
                                int param1 = human.crew_.GetParam(1);
                                if (script[4] == 0)
                                {
                                    human.crew_.AddBattleHP(param0);
                                    human.crew_.AddBattleSP(param1);
                                }
                                else
                                {
                                    human.crew_.AddBattleHP(param0 / 2);
                                    human.crew_.AddBattleSP(param1 / 2);
                                }
                            }

                            script_.RemoveElementAt(0);
                            continue;
                        }
                    }
                    // イベント
                    else if (command == SCR_EVENT)
                    {
                        // Starts event script[1] and removes the command right away.
                        bool result = apdat_.StartEvent(script[1], -99, 0, string.Empty);
                        script_.RemoveElementAt(0);
                        continue;
                    }
                    // 中断
                    else if (command == SCR_SUSPEND)
                    {
                        // Suspend clears the queue and effects, and returning false makes
                        // ProSearch close the window.
                        Suspend();
                        return false;
                    }

                    // A command id not handled above stays at the front and ends this frame's
                    // loop.
                    break;
                }
                catch (Exception exc)
                {
                    // With printing on, the front command's values are logged joined by commas,
                    // such as "script=0,3,2", before the error is rethrown to ProSearch.
                    if (Config.PRINT)
                    {
                        string dispScript = string.Empty;
                        if (script_.Size() > 0)
                        {
                            int[] values = (int[])script_.FirstElement();
                            for (int i = 0; i < values.Length; i++)
                            {
                                if (i != 0)
                                {
                                    dispScript += ",";
                                }

                                dispScript += values[i];
                            }
                        }

                        Lib.Log("script=" + dispScript);
                    }

                    throw exc;
                }
                finally
                {
                    // Runs on every exit path, so any addition made outside a running command is
                    // appended at the end.
                    insertScriptIndex_ = -1;
                }
            }

            return true;
        }

        public void AddCommandBattle()
        {
            // All zeros: SCR_BATTLE, state 0, and a slot for the chosen group index.
            AddCommand(new int[3]);
        }

        /// <summary>
        /// 宝箱をあけるスクリプトを追加する
        /// </summary>
        public void AddCommandCasket()
        {
            // Layout: command, state, wait count, casket source (1 means the course's casket
            // info), an unused -1, and element 5.
            AddCommand(new int[]
                           {
                               SCR_CASKET,
                               0,
                               0,
                               1,
                               -1,
                               0
                           });
        }

        /// <summary>
        /// イベント終了のスクリプトを追加する
        /// </summary>
        public void AddCommandEventEnd()
        {
            // Queued last by Control after each event's own commands.
            AddCommand(new int[]
                           {
                               SCR_EVENT_END
                           });
        }

        public void AddCommandEventAllClear()
        {
            // Command, state, and the frame or loop counter used by the states.
            AddCommand(new int[]
                           {
                               SCR_EVENT_ALL_CLEAR,
                               0,
                               0,
                               0
                           });
        }

        public void AddCommandOpenCasket(int itemElement)
        {
            // Command, state, wait count, and the item shown by the open-casket effect.
            AddCommand(new int[]
                           {
                               SCR_OPEN_CASKET,
                               0,
                               0,
                               itemElement
                           });
        }

        public void AddCommandEvent(int index)
        {
            AddCommand(new int[]
                           {
                               SCR_EVENT,
                               index
                           });
        }

        public void AddCommandSuspend()
        {
            AddCommand(new int[]
                           {
                               SCR_SUSPEND
                           });
        }

        public void AddCommandSpecifyBattle(int index)
        {
            // Unlike the other commands, element 1 holds the enemy group and element 2 holds the
            // state.
            AddCommand(new int[]
                           {
                               SCR_SPECIFY_BATTLE,
                               index,
                               0,
                               0
                           });
        }

        public void AddCommandResidentTalk(int index)
        {
            // Element 2 holds the talk index passed to the talk form.
            AddCommand(new int[]
                           {
                               SCR_RESIDENT_TALK,
                               0,
                               index
                           });
        }

        public void AddCommandEgg()
        {
            // Element 3 is the arrival wait counter.
            AddCommand(new int[]
                           {
                               SCR_EGG,
                               0,
                               0,
                               0
                           });
        }

        public void AddCommandHeal(bool full)
        {
            // Element 4 is 0 for a full heal and 1 for a half heal.
            AddCommand(new int[]
                           {
                               SCR_HEAL,
                               0,
                               0,
                               0,
                               full ? 0 : 1
                           });
        }

        private void AddCommand(int[] script)
        {
            // Outside Script this appends. During a command it inserts after the front and moves
            // the index on, so several additions keep their order. Example: [A, END] with X then Y
            // added during A gives [A, X, Y, END].
            if (insertScriptIndex_ == -1)
            {
                script_.AddElement(script);
            }
            else
            {
                script_.InsertElementAt(script, insertScriptIndex_);
                insertScriptIndex_++;
            }
        }

        public int[] GetFirstScript()
        {
            // Returns null when the queue is empty.
            if (script_.Size() == 0)
            {
                return null;
            }

            return (int[])script_.FirstElement();
        }

        public void ClearScript()
        {
            // Inside Script this sets the insert index to 0, so commands added after the clear go
            // to the front.
            script_.RemoveAllElements();
            if (insertScriptIndex_ != -1)
            {
                insertScriptIndex_ = 0;
            }
        }

        public void AddEffectgetCasket(int x, int y, int type)
        {
            // Layout: type, x, y, phase (element 3), phase counter (element 4), start counter
            // (element 5), and casket type (element 6).
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_GET_CASKET,
                                       x,
                                       y,
                                       0,
                                       0,
                                       0,
                                       type
                                   });
        }

        private void AddEffectApperEnemy(int x, int y, int modelType, int modelID)
        {
            // Element 3 picks the model list (1 characters, 0 enemies) and element 4 the model.
            // Element 5 starts at 1, which hides the burst; element 6 counts the rise and element
            // 7 is the burst frame.
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_APPER_ENEMY,
                                       x,
                                       y,
                                       modelType,
                                       modelID,
                                       1,
                                       0,
                                       0
                                   });
        }

        private void AddEffectOpenCasket(int casket, int x, int y, int itemElement)
        {
            // Layout: type, casket, x, y, item, phase (element 5), sparkle counter (element 6),
            // opened flag (element 7), and phase counter (element 8).
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_OPEN_CASKET,
                                       casket,
                                       x,
                                       y,
                                       itemElement,
                                       0,
                                       0,
                                       0,
                                       0
                                   });
        }

        private void AddEffectClearFlag(int x, int y)
        {
            // Type, x, y, and the phase in element 3.
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_CLEAR_FLAG,
                                       x,
                                       y,
                                       0,
                                       0
                                   });
        }

        private void AddEffectFlag(int x, int y)
        {
            // A flag marker with no timer; it stays until effects are cleared.
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_FLAG,
                                       x,
                                       y
                                   });
        }

        private void AddEffectNormal(int index, int x, int y)
        {
            // Type, effect index, x, y, and the frame.
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_NORMAL,
                                       index,
                                       x,
                                       y,
                                       0
                                   });
        }

        private void AddEffectGetEgg(int eggColor, int x, int y)
        {
            // Layout: type, phase (element 1), sparkle counter (element 2), phase counter (element
            // 3), egg image index (element 4), x and y.
            effect_.AddElement(new int[]
                                   {
                                       EFF_TYPE_GET_EGG,
                                       0,
                                       0,
                                       0,
                                       eggColor,
                                       x,
                                       y
                                   });
        }

        private void AddEffectHeal(int x, int y)
        {
            // Type, x, y, and the frame.
            effect_.Add(new int[]
                            {
                                EFF_TYPE_HEAL,
                                x,
                                y,
                                0
                            });
        }

        private int[] GetFirstEffect(int type)
        {
            // Returns null when no effect of that type exists.
            for (int i = 0; i < effect_.Size(); i++)
            {
                int[] dat = (int[])effect_.ElementAt(i);
                if (dat[0] == type)
                {
                    return dat;
                }
            }

            return null;
        }

        private void RemoveEffect(int type)
        {
            // Walks backward so that removing an element does not skip the next one.
            for (int i = effect_.Size() - 1; 0 <= i; i--)
            {
                int[] dat = (int[])effect_.ElementAt(i);
                if (dat[0] == type)
                {
                    effect_.RemoveElementAt(i);
                }
            }
        }

        // 指定タイプの数を返す
        private int CheckEffectNum(int type)
        {
            // Script uses a count of 0 to know that an effect has finished.
            int count = 0;
            for (int i = 0; i < effect_.Size(); i++)
            {
                int[] dat = (int[])effect_.ElementAt(i);
                if (dat[0] == type)
                {
                    count++;
                }
            }

            return count;
        }

        public void ClearEffect()
        {
            // After this, ProSearch lets Control move the player again.
            if (effect_ == null)
            {
                return;
            }

            effect_.RemoveAllElements();
        }

        /// <summary>
        /// エフェクトのフレーム更新
        /// </summary>
        private void UpdataEffect()
        {
            // Walks backward so records can be removed at i. A flag effect added during the pass
            // is appended beyond i, so it is first updated on the next frame.
            for (int i = effect_.Size() - 1; 0 <= i; i--)
            {
                int[] cell = (int[])effect_.ElementAt(i);
                // 宝箱獲得時
                if (cell[0] == EFF_TYPE_GET_CASKET)
                {
                    // Get-casket: frames 1 to 9 hold pose 1 frame 0. Phase 0 then raises the
                    // casket from 0 to -17 over 10 frames with frame 1. Phase 1 lasts max*2+20
                    // frames of effect 24 (36 when max is 8) and then releases the pose and
                    // removes the record.
                    cell[5]++;
                    if (cell[5] < SCR_HEAL)
                    {
                        playerFrame_ = 0;
                        playerOverwriteMotion_ = 1;
                    }
                    else if (cell[3] == 0) // 花火現れるまで
                    {
                        cell[4]++;
                        if (cell[4] == 1)
                        {
                            playerFrame_ = 1;
                            playerOverwriteMotion_ = 1;
                        }

                        if (cell[4] < SCR_HEAL)
                        {
                            cell[2] = Graph.Easing(0, -17, SCR_HEAL, cell[4], 0);
                        }
                        else
                        {
                            apdat_.PlaySe(24);
                            cell[4] = 0;
                            cell[3] = 1;
                        }
                    }
                    else if (cell[3] == 1) // 花火スタート
                    {
                        cell[4]++;
                        if (apdat_.GetEffectMaxFrame(24) * 2 + 20 <= cell[4])
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = -1;
                            effect_.RemoveElementAt(i);
                        }
                    }
                }

                // 宝箱を開けるとき
                if (cell[0] == EFF_TYPE_OPEN_CASKET)
                {
                    // Open-casket: phases 0 and 1 each wait 11 frames (counter above 10); the
                    // second one marks the casket opened.
                    if (cell[5] == 0) // 宝箱を手渡し
                    {
                        cell[8]++;
                        if (SCR_HEAL < cell[8])
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = 1;
                            cell[8] = 0;
                            cell[5] = 1;
                        }
                    }
                    else if (cell[5] == 1) // 宝箱を開ける
                    {
                        cell[8]++;
                        if (SCR_HEAL < cell[8])
                        {
                            playerFrame_ = 1;
                            playerOverwriteMotion_ = 1;
                            cell[7] = 1;
                            cell[8] = 0;
                            cell[5] = 2;
                        }
                    }
                    else if (cell[5] == 2) // 宝箱からアイテムを持ち上げる
                    {
                        // Phase 2 moves the lift parameter by 341 and caps it at 4096, which takes
                        // 13 frames (341*12 = 4092 is still under the cap).
                        playerFrame_ = 1;
                        playerOverwriteMotion_ = 1;
                        cell[8] += (341);
                        if (4096 < cell[8])
                        {
                            cell[8] = 4096;
                            cell[5] = 3;
                            apdat_.PlaySe(24);
                        }
                    }
                    else if (cell[5] == 3) // プレイヤーが手を挙げてからエフェクトスタート
                    {
                        // Phase 3 holds the raised pose for max*2+20 frames of effect 24 and then
                        // removes the record.
                        playerFrame_ = 1;
                        playerOverwriteMotion_ = 1;
                        cell[6]++;
                        if (apdat_.GetEffectMaxFrame(24) * 2 + 20 <= cell[6])
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = -1;
                            effect_.RemoveElementAt(i);
                        }
                    }
                }
                else if (cell[0] == EFF_TYPE_APPER_ENEMY)
                {
                }
                else if (cell[0] == EFF_TYPE_CLEAR_FLAG)
                {
                    // Clear-flag: holds pose 2 for one full loop, then replaces itself with a flag
                    // effect 7 units to the right.
                    if (cell[3] == 0) // クリア報告のためのポーズのみ
                    {
                        playerFrame_ = 0;
                        playerOverwriteMotion_ = 2;
                        cell[3] = 1;
                    }
                    else if (cell[3] == 1)
                    {
                        playerOverwriteMotion_ = 2;
                        int num = GetForceFirst().GetMotionMaxFrame(playerOverwriteMotion_);
                        playerFrame_ = (playerFrame_ + 1) % num;
                        if (playerFrame_ == 0)
                        {
                            playerOverwriteMotion_ = -1;
                            effect_.RemoveElementAt(i);
                            AddEffectFlag(cell[1] + 7, cell[2]);
                        }
                    }
                }
                else if (cell[0] == EFF_TYPE_FLAG)
                {
                }
                else if (cell[0] == EFF_TYPE_NORMAL)
                {
                    // Plays one loop of effect cell[1] and removes itself when the frame wraps to
                    // 0.
                    cell[4] = (cell[4] + 1) % apdat_.GetEffectMaxFrame(cell[1]);
                    if (cell[4] == 0)
                    {
                        effect_.RemoveElementAt(i);
                    }
                }
                else if (cell[0] == EFF_TYPE_GET_EGG)
                {
                    // Get-egg uses the same four phases and timings as the open-casket effect,
                    // with cell[1] as phase, cell[3] as counter and cell[2] as sparkle counter.
                    if (cell[1] == 0)
                    {
                        cell[3]++;
                        if (SCR_HEAL < cell[3])
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = 1;
                            cell[3] = 0;
                            cell[1] = 1;
                        }
                    }
                    else if (cell[1] == 1)
                    {
                        cell[3]++;
                        if (SCR_HEAL < cell[3])
                        {
                            playerFrame_ = 1;
                            playerOverwriteMotion_ = 1;
                            cell[3] = 0;
                            cell[1] = 2;
                        }
                    }
                    else if (cell[1] == 2)
                    {
                        playerFrame_ = 1;
                        playerOverwriteMotion_ = 1;
                        cell[3] += (341);
                        if (4096 < cell[3])
                        {
                            cell[3] = 4096;
                            cell[1] = 3;
                            apdat_.PlaySe(24);
                        }
                    }
                    else if (cell[1] == 3)
                    {
                        playerFrame_ = 1;
                        playerOverwriteMotion_ = 1;
                        cell[2]++;
                        if (apdat_.GetEffectMaxFrame(24) * 2 + 20 <= cell[2])
                        {
                            playerFrame_ = 0;
                            playerOverwriteMotion_ = -1;
                            effect_.RemoveElementAt(i);
                        }
                    }
                }
                else if (cell[0] == EFF_TYPE_HEAL)
                {
                    // Plays one loop of effect 31 and then removes itself.
                    cell[3] = (cell[3] + 1) % apdat_.GetEffectMaxFrame(31);
                    if (cell[3] == 0)
                    {
                        effect_.RemoveElementAt(i);
                    }
                }
            }
        }

        // エフェクトの描画
        private void DrawEffect(Graphics g, int ofx, int ofy)
        {
            // Draws from last to first, so earlier records are painted on top.
            for (int i = effect_.Size() - 1; 0 <= i; i--)
            {
                int[] cell = (int[])effect_.ElementAt(i);
                if (cell[0] == EFF_TYPE_GET_CASKET)
                {
                    // The casket is drawn at its eased y. In phase 1 effect 24 plays at half speed
                    // for max*2 frames, and sprite 9 appears after the fourth counter tick.
                    apdat_.resGame_.DrawSeb(g, cell[1] + ofx, cell[2] + ofy, 35, 0, 0);
                    if (cell[3] == 1)
                    {
                        if (cell[4] < apdat_.GetEffectMaxFrame(24) * 2)
                        {
                            apdat_.DrawEffect(g, cell[1] + ofx, cell[2] + ofy - 17, 24, cell[4] / 2);
                        }

                        if (2 < cell[4] / 2)
                        {
                            apdat_.resCom_.DrawSeb(g, cell[1] + ofx - 15, cell[2] + ofy - 17 - 6 + 2, 9);
                        }
                    }
                }
                else if (cell[0] == EFF_TYPE_APPER_ENEMY)
                {
                    // The rise parameter is 163 per counter step and is capped at 4096, which it
                    // reaches after 26 steps (163*26 = 4238).
                    int offset = 163 * cell[6];
                    if (4096 < offset)
                    {
                        offset = 4096;
                    }

                    int[] pos = Graph.Bezier(0, 0, 0, -160, 0, -80, offset, null);
                    if (cell[3] == 1)
                    {
                        apdat_.charList_[cell[4]].Draw(g, cell[1] + ofx, cell[2] + ofy + pos[1], 6, 0);
                    }
                    else if (cell[3] == 0)
                    {
                        apdat_.enemyModelList_[cell[4]].Draw(g, cell[1] + ofx, cell[2] + ofy + pos[1], 0, 3, 0);
                    }

                    // The burst is drawn only after state 1 enables it by clearing element 5, and
                    // only on nonzero frames.
                    if (cell[5] == 0 && cell[7] != 0)
                    {
                        apdat_.DrawEffect(g, cell[1] + ofx - 10, cell[2] + ofy + pos[1] + 10, 3, cell[7], true, false);
                    }
                }
                else if (cell[0] == EFF_TYPE_OPEN_CASKET)
                {
                    // In phase 2 the item rises along a curve driven by the lift counter; in phase
                    // 3 it is fixed 15 pixels up. It is drawn only once the casket is opened.
                    int posX = cell[2] + ofx;
                    int posY = cell[3] + ofy;
                    if (cell[5] == 2)
                    {
                        posY -= Lib.Bezier(0, 30, 15, cell[8]);
                    }

                    if (cell[7] != 0)
                    {
                        if (cell[5] == 3)
                        {
                            posY -= 15;
                        }

                        apdat_.itemElementList_[cell[4]].Draw(g, posX, posY);
                    }

                    if (cell[5] == 3)
                    {
                        if (cell[6] < apdat_.GetEffectMaxFrame(24) * 2)
                        {
                            apdat_.DrawEffect(g, posX, posY - 17, 24, cell[6] / 2);
                        }

                        if (2 < cell[6] / 2)
                        {
                            apdat_.resCom_.DrawSeb(g, posX - 15, posY - 17 - 6 + 2, 9);
                        }
                    }

                    // The casket is drawn last, using the opened flag as its frame.
                    apdat_.resGame_.DrawSeb(g, cell[2] + ofx, cell[3] + ofy, 35, cell[7], SearchEvent.GetCasketType(cell[1]));
                }
                else if (cell[0] == EFF_TYPE_CLEAR_FLAG)
                {
                }
                else if (cell[0] == EFF_TYPE_FLAG)
                {
                    // Drawn every frame until the effect list is cleared.
                    apdat_.resGame_.DrawSeb(g, cell[1] + ofx, cell[2] + ofy, 43);
                }
                else if (cell[0] == EFF_TYPE_NORMAL)
                {
                    // Draws effect cell[1] at its current frame.
                    apdat_.DrawEffect(g, cell[2] + ofx, cell[3] + ofy, cell[1], cell[4]);
                }
                else if (cell[0] == EFF_TYPE_GET_EGG)
                {
                    // Sprite parts with a negative image index are skipped. Parts with image index
                    // 50 use that image and are never lifted; the others use the egg's image and
                    // rise from phase 2 on, fully raised after phase 2.
                    int posX = cell[5] + ofx;
                    int posY = cell[6] + ofy;
                    int[][] eggPart = apdat_.resEgg_.seb[1].GetSprites(0);
                    for (int j = 0; j < eggPart.Length; j++)
                    {
                        int[] part = eggPart[j];

                        // 表示しない設定なら除外
                        if (part[1] < 0)
                        {
                            continue;
                        }

                        int add = 0;
                        Image img = null;
                        if (part[1] == 50)
                        {
                            img = apdat_.resEgg_.img[part[1]];
                        }
                        else
                        {
                            if (2 <= cell[1])
                            {
                                add = -Lib.Bezier(0, 20, 15, cell[1] != 2 ? 4096 : cell[3]);
                            }

                            img = apdat_.resEgg_.img[cell[4]];
                        }

                        g.DrawImage(img, posX + part[6], posY + add + part[7], part[2], part[3], part[4], part[5]);
                    }

                    // In phase 3 the sparkle and sprite 9 are drawn 15 pixels higher than for
                    // caskets.
                    if (cell[1] == 3)
                    {
                        if (cell[2] < apdat_.GetEffectMaxFrame(24) * 2)
                        {
                            apdat_.DrawEffect(g, posX, posY - 17 - 15, 24, cell[2] / 2);
                        }

                        if (2 < cell[2] / 2)
                        {
                            apdat_.resCom_.DrawSeb(g, posX - 15, posY - 17 - 6 + 2 - 15, 9);
                        }
                    }
                }
                else if (cell[0] == EFF_TYPE_HEAL)
                {
                    // The heal effect is drawn with sprite 67 frame 2 30 pixels above it.
                    apdat_.DrawEffect(g, cell[1] + ofx, cell[2] + ofy, 31, cell[3]);
                    apdat_.resGame_.DrawSeb(g, cell[1] + ofx, cell[2] + ofy - 30, 67, 2);
                }
            }
        }

        public void Dispose()
        {
            // DrawSearch loads the resources again if it is called after this.
            if (res_ != null)
            {
                res_.Dispose();
            }

            res_ = null;
        }

        // ロード、セーブ
        public void Save(OutputStream os)
        {
            // Load reads fields in exactly this order, so any change here must be made there too.
            StreamUtil.WriteInt(os, course_.id_);
            StreamUtil.WriteByte(os, active_);
            StreamUtil.WriteInt(os, insertScriptIndex_);
            StreamUtil.WriteInt(os, script_.Size());
            for (int i = 0; i < script_.Size(); i++)
            {
                int[] dat = (int[])script_.ElementAt(i);
                Lib.WriteIntArray(os, dat);
            }

            StreamUtil.WriteInt(os, event_.Size());
            for (int i = 0; i < event_.Size(); i++)
            {
                object[] dat = (object[])event_.ElementAt(i);
                int evNum = ((JInteger)dat[0]).IntValue();
                int[][] evDat = (int[][])dat[1];
                StreamUtil.WriteInt(os, evNum);
                Lib.WriteIntDoubleArray(os, evDat);
            }

            StreamUtil.WriteInt(os, processStep_);
            StreamUtil.WriteInt(os, openState_);
            StreamUtil.WriteInt(os, openFrame_);
            StreamUtil.WriteInt(os, openWidth_);
            StreamUtil.WriteFloat(os, playerPosX_);
            StreamUtil.WriteFloat(os, playerPosY_);
            StreamUtil.WriteInt(os, playerMotion_);
            StreamUtil.WriteInt(os, playerFrame_);
            StreamUtil.WriteInt(os, playerOverwriteMotion_);
            StreamUtil.WriteInt(os, effect_.Size());
            for (int i = 0; i < effect_.Size(); i++)
            {
                int[] dat = (int[])effect_.ElementAt(i);
                Lib.WriteIntArray(os, dat);
            }

            Lib.WriteIntArray(os, casketInfo_);
            StreamUtil.WriteByte(os, forceEnd_);
            // Inverted presence byte: 0 means a battle record follows and 1 means none.
            if (battle_ != null)
            {
                StreamUtil.WriteByte(os, 0);
                battle_.Save(os);
            }
            else
            {
                StreamUtil.WriteByte(os, 1);
            }

            StreamUtil.WriteByte(os, perfect_);
            StreamUtil.WriteByte(os, courseClear_);
            StreamUtil.WriteByte(os, clearFlag_);
            StreamUtil.WriteInt(os, continueCount_);
            StreamUtil.WriteInt(os, eggs_.Size());
            for (int i = 0; i < eggs_.Size(); i++)
            {
                object[] dat = eggs_.ElementAt(i);
                Egg egg = (Egg)dat[0];
                int evNum = ((JInteger)dat[1]).IntValue();
                egg.Save(os);
                StreamUtil.WriteInt(os, evNum);
            }

            // A boolean says whether a cheer block follows.
            StreamUtil.WriteBoolean(os, !(cheer_ == null));
            if (cheer_ != null)
            {
                cheer_.Save(os);
            }
        }

        public void Load(InputStream @is)
        {
            int courseID = StreamUtil.ReadInt(@is);
            // The course is looked up by its saved id, and its resources are loaded before the
            // battle because SearchBattle is built with them.
            course_ = apdat_.courseDataList_[courseID];
            res_ = course_.LoadResource();
            active_ = StreamUtil.ReadByte(@is);
            insertScriptIndex_ = StreamUtil.ReadInt(@is);
            int temp = StreamUtil.ReadInt(@is);
            script_ = new Vector();
            for (int i = 0; i < temp; i++)
            {
                script_.AddElement(Lib.ReadIntArray(@is));
            }

            event_ = new Vector();
            temp = StreamUtil.ReadInt(@is);
            for (int i = 0; i < temp; i++)
            {
                int evNum = StreamUtil.ReadInt(@is);
                int[][] dat = Lib.ReadIntDoubleArray(@is);
                event_.AddElement(new object[]
                                      {
                                          new JInteger(evNum),
                                          dat
                                      });
            }

            processStep_ = StreamUtil.ReadInt(@is);
            openState_ = StreamUtil.ReadInt(@is);
            openFrame_ = StreamUtil.ReadInt(@is);
            openWidth_ = StreamUtil.ReadInt(@is);
            playerPosX_ = StreamUtil.ReadFloat(@is);
            playerPosY_ = StreamUtil.ReadFloat(@is);
            playerMotion_ = StreamUtil.ReadInt(@is);
            playerFrame_ = StreamUtil.ReadInt(@is);
            playerOverwriteMotion_ = StreamUtil.ReadInt(@is);
            effect_ = new Vector();
            temp = StreamUtil.ReadInt(@is);
            for (int i = 0; i < temp; i++)
            {
                effect_.AddElement(Lib.ReadIntArray(@is));
            }

            casketInfo_ = Lib.ReadIntArray(@is);
            forceEnd_ = StreamUtil.ReadByte(@is);
            // Only byte 0 creates a battle; any other value leaves battle_ as it was.
            if (StreamUtil.ReadByte(@is) == 0)
            {
                battle_ = new SearchBattle(res_);
                battle_.Load(@is);
            }

            perfect_ = StreamUtil.ReadByte(@is);
            courseClear_ = StreamUtil.ReadByte(@is);
            clearFlag_ = StreamUtil.ReadByte(@is);
            continueCount_ = StreamUtil.ReadInt(@is);
            temp = StreamUtil.ReadInt(@is);
            eggs_ = new Vector<object[]>();
            for (int i = 0; i < temp; i++)
            {
                Egg egg = new Egg();
                egg.Load(@is);
                int evNum = StreamUtil.ReadInt(@is);
                eggs_.Add(new object[]
                              {
                                  egg,
                                  new JInteger(evNum)
                              });
            }

            // The cheer flag and block are read only while apdat_.save_.ints[26] is 0; otherwise
            // cheer_ stays null.
            cheer_ = null;
            if (apdat_.save_.ints[26] == 0 && StreamUtil.ReadBoolean(@is))
            {
                cheer_ = new Cheer();
                cheer_.Load(@is);
            }
        }

        public void LoadFinal()
        {
            // Second step after Load, passed on to a restored battle.
            if (battle_ != null)
            {
                battle_.LoadFinal();
            }
        }
    }
}
