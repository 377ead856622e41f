/*
 * A deck-battle squad: it sorts DeckFighter units into front and back lines, places them in a
 * formation on a DeckMap, and moves, engages, retreats and saves them as a unit. The factories
 * build the group for a player force or from an enemy group table. Each frame Control chooses new
 * orders, but only while the script queue is empty, and Update runs that queue through Script,
 * updates every fighter and applies the frame's velocity. Orders are int arrays whose first
 * element is an SCR_ code, and many steps expand into further commands. Groups on both sides find
 * each other through the shared lists in apdat_.player_.battleGroup_. After Load, LoadFinal must
 * run before the group is used.
 */
using System;
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using game.map;
using data;
using ext.util;
using main;

namespace game
{
    /// <summary>
    /// Keeps a deck position both in pixels (x_, y_ from the base class) and in cells (ax_, ay_).
    /// The cell pair is what other groups check when testing whether a tile is taken.
    /// </summary>
    public class BattleGroup : ScriptObjectBase
    {
        /// <summary>
        /// Control uses the literal 100 for this limit: an idle enemy group tries a random one-cell
        /// move when freeMoveNowCount_ goes above it.
        /// </summary>
        public const int FREE_MOVE_COUNT = 100;

        /// <summary>
        /// Control uses the literal 2400 for this limit: an idle enemy group whose escapeCount_
        /// reaches it queues an escape.
        /// </summary>
        public const int ESCAPE_TIME = 2400;

        /// <summary>
        /// Values held in state_. Control acts on 0 (idle), 4 (fighting) and 6 (battle setup), and
        /// Script sets 4 when a battle starts.
        /// </summary>
        public const int STATE_NORMAL = 0;

        public const int STATE_GO_POST = 1;

        public const int STATE_GO_PLAYER_SHIP = 2;

        public const int STATE_BATTLE = 4;

        public const int STATE_CANNON = 5;

        public const int STATE_BATTLE_SETUP = 6;

        /// <summary>
        /// CreatePlayerGroup puts fighters into lines three at a time and allows at most three
        /// back-attack fighters to be moved to the back line.
        /// </summary>
        public const int ONE_LINE_MAX = 3;

        public const int MAX_LINE = 2;

        public const int LINE_FRONT = 0;

        public const int LINE_BACK = 1;

        /// <summary>
        /// GetRapid's base speed of 4.1812496 is 1.5 times this value (2.7875 × 1.5 = 4.18125).
        /// </summary>
        public const float BASE_SPEED = 2.7875f;

        public const float DEFAULT_SPEED = 2.7875f;

        /// <summary>
        /// Delay placed on the first leg of every route that MoveStart queues. Later legs get no
        /// delay.
        /// </summary>
        private const int DELAY_FRAME = 5;

        /// <summary>
        /// Force ID given to a group built from a single Human. Update and Control compare
        /// playerForceID_ with -99 to choose the single-unit handling.
        /// </summary>
        public const int PLAYER_MONSTER_ID = -99;

        /// <summary>
        /// Command codes, kept at index 0 of each int[] in script_. The AddCommand methods below
        /// define the argument layout that follows each code.
        /// </summary>
        private const int SCR_DELAY_MOVE = 0;

        private const int SCR_DELAY_MOVE_STEP = 1;

        private const int SCR_MOVE_ROUTE = 2;

        private const int SCR_MOVE_END = 3;

        private const int SCR_SET_DIR = 4;

        private const int SCR_STATE = 5;

        private const int SCR_WAIT = 6;

        private const int SCR_CHANGE_MAP = 7;

        private const int SCR_MOVE = 8;

        private const int SCR_GO_POST = 9;

        private const int SCR_SET_TARGET_DIR = 10;

        private const int SCR_FIRE_CANNON = 11;

        private const int SCR_START_BATTLE = 12;

        private const int SCR_LINE_CHANGE = 13;

        private const int SCR_MOVE_STOP_CHECK = 14;

        private const int SCR_ESCAPE = 15;

        public const int SCR_BATTLE_SETUP_WAIT = 16;

        /// <summary>
        /// Index into the player's force list, or -99 for a single-Human group. It stays -1 for
        /// enemy groups, so IsForce never matches them.
        /// </summary>
        public int playerForceID_ = -1;

        /// <summary>
        /// 0 for player-side groups, 1 for enemy groups. Save and LoadFinal look up the opposing
        /// list as battleGroup_[(type_ + 1) % 2].
        /// </summary>
        public int type_;

        public Vector[] line_;

        public sbyte leader_;

        public DeckMap map_;

        /// <summary>
        /// Ship the group belongs to. Save writes it as the index of its parent_ in the player's
        /// ship list.
        /// </summary>
        public Ship motherShip_;

        /// <summary>
        /// Fighters whose crew has died. They keep being updated and drawn until their own Update
        /// returns false, and only then are they dropped.
        /// </summary>
        public Vector deadFighter_ = new Vector();

        /// <summary>
        /// Set together by SetWorkInfo. SCR_FIRE_CANNON reads workX_/workY_ as the cannon's cell
        /// and workDir_ as the bullet direction.
        /// </summary>
        public int workDir_ = -1;

        public int workX_ = -1;

        public int workY_ = -1;

        /// <summary>
        /// Cell coordinates on map_. MoveStart and SetTarget set them to the destination cell when
        /// a move begins, so other groups treat that cell as taken before the group gets there.
        /// </summary>
        public int ax_;

        public int ay_;

        /// <summary>
        /// Index into apdat_.enemyGroupList_. It stays -1 for player groups, which makes the bounds
        /// check in DrawOpt fail for them.
        /// </summary>
        public int enemyGroupID_ = -1;

        /// <summary>
        /// Frame counter for idle enemy wandering. Control resets it to 0 each time it goes above
        /// 100.
        /// </summary>
        public int freeMoveNowCount_;

        public int freeMoveMaxCount_;

        /// <summary>
        /// Counts frames an enemy group spends idle with no target. It is not reset in this class,
        /// so idle time adds up across separate idle spells.
        /// </summary>
        public int escapeCount_;

        /// <summary>
        /// Counts frames an enemy group holds a target. Update forces an escape once it passes
        /// 3600, and resets it whenever the group has no target.
        /// </summary>
        private int forceRemoveTime_;

        /// <summary>
        /// Opposing group this one is engaging. A link is usually set both ways, and Control breaks
        /// it when the other side stops pointing back or stops fighting.
        /// </summary>
        public BattleGroup targetGroup_;

        public bool showInfo_;

        /// <summary>
        /// Allocated only in debug builds. MoveStart sets it to null.
        /// </summary>
        public Vector moveLine_ = !Config.DEBUG ? null : new Vector();

        /// <summary>
        /// Frames left for DrawOpt's marker. SCR_ESCAPE sets it to 0, which allows at most one more
        /// drawn frame, because DrawOpt stops once the value is below zero.
        /// </summary>
        private int showRare_ = 100;

        /// <summary>
        /// Reused buffer returned by GetOriginalPos. A caller must copy the values before the next
        /// call overwrites them.
        /// </summary>
        private int[] orgTmp_ = new int[2];

        /// <summary>
        /// Reused buffer that MoveStart returns, holding the last route point. If a route has no
        /// points, it still holds the point from the previous call.
        /// </summary>
        private int[] moveStart_tmp = new int[2];

        /// <summary>
        /// Values read by Load and resolved into references by LoadFinal: a map index triple, a
        /// ship index, and an index in the opposing group list (-1 means no target).
        /// </summary>
        private int[] loadFinalTmp_;

        private int loadFinalMotherShipIndex_;

        private int loadFinalTarget_ = -1;

        /// <summary>
        /// Cached AppData singleton shared by all groups. The constructor refreshes it, and the
        /// static factories fill it in if it is still null.
        /// </summary>
        private static AppData apdat_ = null;

        /// <summary>
        /// Order in which SetTarget tries the four sides of a target: direction 3, then 0, 2 and 1.
        /// </summary>
        private static sbyte[] dirList_ = new sbyte[]
        {
            3,
            0,
            2,
            1
        };

        public BattleGroup()
        {
            BattleGroup.apdat_ = AppData.GetInstance();
        }

        /// <summary>
        /// Picks an enemy from candidates and queues the approach. Each entry is
        /// object[]{BattleGroup, sbyte[4]}, where element k is 1 if side k of that enemy is closed
        /// and 0 if it is open. The candidate list is trimmed in place. Returns false if no
        /// candidate has a free, reachable side. Otherwise it claims the first open side in
        /// dirList_ order on the nearest candidate and queues the move, facing and battle start.
        /// </summary>
        private bool SetTarget(Vector target)
        {
            if (target.Size() == 0)
            {
                return false;
            }
            // Pass 1: a side opens only if the target's cell has a non-negative route cost toward
            // it in cost table 1, and the neighbor cell is at the same height or holds a stairway
            // building.
            sbyte[] array = BattleGroup.dirList_;
            for (int i = target.Size() - 1; i >= 0; i--)
            {
                object[] array2 = (object[])target.ElementAt(i);
                BattleGroup battleGroup = (BattleGroup)array2[0];
                sbyte[] array3 = (sbyte[])array2[1];
                bool flag = false;
                for (int j = 0; j < array.Length; j++)
                {
                    int[] array4 = Lib.DIR_LIST[(int)array[j]];
                    DeckMap deckMap = this.map_;
                    DeckChip aryChip = deckMap.GetAryChip(battleGroup.ax_, battleGroup.ay_);
                    DeckMap deckMap2 = this.map_;
                    DeckChip aryChip2 = deckMap2.GetAryChip(battleGroup.ax_ + array4[0], battleGroup.ay_ + array4[1]);
                    if (aryChip != null && aryChip.neighborRouteCost_[1][(int)array[j]] >= 0)
                    {
                        if (aryChip == null || aryChip.height_ == aryChip2.height_ || (aryChip2.building_ != null && aryChip2.building_.GetModel().IsStairway()))
                        {
                            array3[(int)array[j]] = 0;
                            flag = true;
                        }
                    }
                }
                // A candidate with no passable side is dropped. The loop runs backward so that
                // removing an entry does not skip the next one.
                if (!flag)
                {
                    target.RemoveElementAt(i);
                }
            }
            if (target.Size() == 0)
            {
                return false;
            }
            // Pass 2: closes sides taken by any third group, then drops candidates whose sides are
            // now all closed.
            for (int k = target.Size() - 1; k >= 0; k--)
            {
                object[] array5 = (object[])target.ElementAt(k);
                BattleGroup target2 = (BattleGroup)array5[0];
                sbyte[] array6 = (sbyte[])array5[1];
                this.CheckGroupDirInfo(target2, array6);
                bool flag2 = false;
                for (int l = 0; l < array6.Length; l++)
                {
                    if (array6[l] == 0)
                    {
                        flag2 = true;
                        break;
                    }
                }
                if (!flag2)
                {
                    target.RemoveElementAt(k);
                }
            }
            if (target.Size() == 0)
            {
                return false;
            }
            // Pass 3: the nearest candidate by Lib.Length between cell coordinates wins. On a tie
            // the earlier entry is kept, so bucket order and list order decide.
            object[] array7 = null;
            int num = 2147483647;
            for (int m = 0; m < target.Size(); m++)
            {
                object[] array8 = (object[])target.ElementAt(m);
                BattleGroup battleGroup2 = (BattleGroup)array8[0];
                sbyte[] array9 = (sbyte[])array8[1];
                int num2 = (int)Lib.Length((long)this.ax_, (long)this.ay_, (long)battleGroup2.ax_, (long)battleGroup2.ay_);
                if (num2 < num)
                {
                    num = num2;
                    array7 = array8;
                }
            }
            BattleGroup battleGroup3 = (BattleGroup)array7[0];
            sbyte[] array10 = (sbyte[])array7[1];
            // The index goes through dirList_, so sides are tried as 3, 0, 2, 1, the same order
            // pass 1 used.
            for (int n = 0; n < array10.Length; n++)
            {
                if (array10[(int)array[n]] != 1)
                {
                    this.targetGroup_ = battleGroup3;
                    // The back-link and target turn are set only if the enemy is not already
                    // engaged. The queued SCR_SET_TARGET_DIR turns the enemy toward the side this
                    // group is coming from.
                    if (battleGroup3.targetGroup_ == null)
                    {
                        battleGroup3.targetGroup_ = this;
                        this.AddCommandSetTargetDir(array[n]);
                    }
                    // The cell next to the target is claimed at once through ax_/ay_, so groups
                    // deciding later in the same frame see it as occupied.
                    this.ax_ = battleGroup3.ax_ + Lib.DIR_LIST[(int)array[n]][0];
                    this.ay_ = battleGroup3.ay_ + Lib.DIR_LIST[(int)array[n]][1];
                    this.AddCommandMoveRoute(this.map_.GetCellCenter(this.ax_, this.ay_), 0);
                    // Faces the opposite way to the chosen side, that is, toward the target. For
                    // example, approaching on side 3 gives facing (3 + 2) % 4 = 1.
                    this.AddCommandSetDir((array[n] + 2) % 4);
                    this.AddCommandStartBattle();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Marks side i of target as closed (1) when any group other than this one and target sits
        /// on the cell next to target in direction i. Sides already at 1 are skipped. The
        /// &amp;&amp; angle[i] == 0 guards stop the scan once a side closes, and sides with any
        /// other value are not scanned.
        /// </summary>
        public void CheckGroupDirInfo(BattleGroup target, sbyte[] angle)
        {
            for (int i = 0; i < angle.Length; i++)
            {
                if (angle[i] != 1)
                {
                    for (int j = 0; j < BattleGroup.apdat_.player_.battleGroup_.Length && angle[i] == 0; j++)
                    {
                        for (int k = 0; k < BattleGroup.apdat_.player_.battleGroup_[j].Size() && angle[i] == 0; k++)
                        {
                            BattleGroup battleGroup = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[j].ElementAt(k);
                            if (battleGroup != this && battleGroup != target && target.ax_ + Lib.DIR_LIST[i][0] == battleGroup.ax_ && target.ay_ + Lib.DIR_LIST[i][1] == battleGroup.ay_)
                            {
                                angle[i] = 1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same occupancy test as the overload above, but around this group's own cell, and only
        /// this group is excluded.
        /// </summary>
        public void CheckGroupDirInfo(sbyte[] angle)
        {
            for (int i = 0; i < angle.Length; i++)
            {
                if (angle[i] != 1)
                {
                    for (int j = 0; j < BattleGroup.apdat_.player_.battleGroup_.Length && angle[i] == 0; j++)
                    {
                        for (int k = 0; k < BattleGroup.apdat_.player_.battleGroup_[j].Size() && angle[i] == 0; k++)
                        {
                            BattleGroup battleGroup = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[j].ElementAt(k);
                            if (battleGroup != this && this.ax_ + Lib.DIR_LIST[i][0] == battleGroup.ax_ && this.ay_ + Lib.DIR_LIST[i][1] == battleGroup.ay_)
                            {
                                angle[i] = 1;
                            }
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return "BattleGroup";
        }

        /// <summary>
        /// Movement speed for the base class is the group speed from GetRapid.
        /// </summary>
        public override float GetMoveSpeed()
        {
            return this.GetRapid();
        }

        /// <summary>
        /// Wraps one Human in a one-element force and tags the group with force ID -99, the
        /// single-unit marker checked in Update and Control.
        /// </summary>
        public static BattleGroup CreatePlayerGroup(Human human, float ofx, float ofy)
        {
            Vector vector = new Vector();
            vector.Add(human);
            return BattleGroup.CreatePlayerGroup(vector, -99, ofx, ofy);
        }

        /// <summary>
        /// Builds a group from the player's force list entry at forceID, and keeps that ID so
        /// IsForce and SCR_GO_POST can use it.
        /// </summary>
        public static BattleGroup CreatePlayerGroup(int forceID, float ofx, float ofy)
        {
            return BattleGroup.CreatePlayerGroup((Vector)BattleGroup.apdat_.player_.GetForce().ElementAt(forceID), forceID, ofx, ofy);
        }

        /// <summary>
        /// Builds a two-line player group on the deck of the player's current ship. Fighters are
        /// sorted into lines, then the group's pixel position and cell are set from the offset.
        /// Every fighter's x_/y_ is shifted by the same offset and all face direction 2. No
        /// formation is applied here.
        /// </summary>
        public static BattleGroup CreatePlayerGroup(Vector force, int forceID, float ofx, float ofy)
        {
            if (BattleGroup.apdat_ == null)
            {
                BattleGroup.apdat_ = AppData.GetInstance();
            }
            DeckMap deckMap = BattleGroup.apdat_.player_.currentShip_.GetShip().deck_;
            BattleGroup battleGroup = new BattleGroup();
            battleGroup.map_ = deckMap;
            battleGroup.type_ = 0;
            battleGroup.leader_ = 1;
            battleGroup.motherShip_ = BattleGroup.apdat_.player_.currentShip_.GetShip();
            battleGroup.line_ = new Vector[2];
            for (int i = 0; i < battleGroup.line_.Length; i++)
            {
                battleGroup.line_[i] = new Vector();
            }
            battleGroup.playerForceID_ = forceID;
            Vector vector = new Vector();
            // Stays true only if every crew of type 0 holds a back-attack weapon. Crews of other
            // types do not affect it.
            bool flag = true;
            for (int j = 0; j < force.Size(); j++)
            {
                DeckFighter deckFighter = DeckFighter.CreatePlayer(battleGroup, (Human)force.ElementAt(j));
                vector.AddElement(deckFighter);
                if (deckFighter.crew_.type_ == 0)
                {
                    EquipData equipWeapon = ((Character)deckFighter.crew_).GetEquipWeapon();
                    if (equipWeapon == null || !equipWeapon.IsBackAttackWeapon(true))
                    {
                        flag = false;
                    }
                }
            }
            if (!flag)
            {
                for (int k = vector.Size() - 1; k >= 0; k--)
                {
                    DeckFighter deckFighter2 = (DeckFighter)vector.ElementAt(k);
                    if (deckFighter2.crew_.type_ == 0)
                    {
                        EquipData equipWeapon2 = ((Character)deckFighter2.crew_).GetEquipWeapon();
                        if (equipWeapon2 != null && equipWeapon2.IsBackAttackWeapon(true))
                        {
                            if (battleGroup.line_[1].Size() < 3)
                            {
                                battleGroup.line_[1].AddElement(deckFighter2);
                                vector.RemoveElementAt(k);
                            }
                        }
                    }
                }
            }
            for (int l = 0; l < vector.Size(); l++)
            {
                DeckFighter deckFighter3 = (DeckFighter)vector.ElementAt(l);
                battleGroup.line_[l / 3].AddElement(deckFighter3);
            }
            battleGroup.x_ = ofx;
            battleGroup.y_ = ofy;
            int[] cellLocation = deckMap.GetCellLocation(ofx, ofy);
            battleGroup.ax_ = cellLocation[0];
            battleGroup.ay_ = cellLocation[1];
            battleGroup.dir_ = 2;
            for (int m = 0; m < battleGroup.line_.Length; m++)
            {
                Vector vector2 = battleGroup.line_[m];
                for (int n = 0; n < vector2.Size(); n++)
                {
                    DeckFighter deckFighter4 = (DeckFighter)vector2.ElementAt(n);
                    deckFighter4.x_ += ofx;
                    deckFighter4.y_ += ofy;
                    deckFighter4.dir_ = 2;
                }
            }
            return battleGroup;
        }

        /// <summary>
        /// Uses -1 as the facing, which makes the group lay out its formation at once instead of
        /// walking into it.
        /// </summary>
        public static BattleGroup CreateEnemyGroup(DeckMap map, sbyte leader, int groupID, float ofx, float ofy, int lv)
        {
            return BattleGroup.CreateEnemyGroup(map, leader, groupID, ofx, ofy, lv, -1);
        }

        /// <summary>
        /// Builds an enemy group from apdat_.enemyGroupList_[groupID]. The level is scaled by the
        /// player's enemy level ratio. A dir of -1 places the formation at once for direction 2.
        /// Any other dir queues moves into a formation facing dir. Then all fighters get isLeader_
        /// 1, except the first one for which IsGroupLeaderCapture is true, which gets 0.
        /// </summary>
        public static BattleGroup CreateEnemyGroup(DeckMap map, sbyte leader, int groupID, float ofx, float ofy, int lv, sbyte dir)
        {
            if (BattleGroup.apdat_ == null)
            {
                BattleGroup.apdat_ = AppData.GetInstance();
            }
            lv *= BattleGroup.apdat_.player_.GetEnemyLvRatio();
            if (Config.DEBUG)
            {
                Lib.Log(string.Concat(new object[]
                {
                    "甲板Lv=",
                    lv,
                    ":",
                    BattleGroup.apdat_.player_.GetEnemyLvRatio(),
                    "倍"
                }));
            }
            BattleGroup battleGroup = new BattleGroup();
            battleGroup.map_ = map;
            battleGroup.type_ = 1;
            battleGroup.leader_ = leader;
            battleGroup.enemyGroupID_ = groupID;
            battleGroup.motherShip_ = map.parentShip_;
            EnemyGroup enemyGroup = BattleGroup.apdat_.enemyGroupList_[groupID];
            battleGroup.line_ = new Vector[enemyGroup.data_.Length];
            for (int i = 0; i < battleGroup.line_.Length; i++)
            {
                battleGroup.line_[i] = new Vector();
            }
            for (int j = 0; j < enemyGroup.data_.Length; j++)
            {
                if (enemyGroup.data_[j].Length > 0)
                {
                    for (int k = 0; k < enemyGroup.data_[j].Length; k++)
                    {
                        // Each entry row is {kind flag, id, min, max}. A flag of 1 maps to the
                        // first CreateEnemy argument 0, and anything else maps to 1. Without the
                        // min/max pair one fighter is made, otherwise Lib.GetRand(min, max) of
                        // them.
                        int[] array = enemyGroup.data_[j][k];
                        int num;
                        if (array[0] == 1)
                        {
                            num = 0;
                        }
                        else
                        {
                            num = 1;
                        }
                        int num2 = num;
                        int num3 = array[1];
                        int num4 = 1;
                        if (2 < array.Length)
                        {
                            num4 = Lib.GetRand(array[2], array[3]);
                        }
                        for (int l = 0; l < num4; l++)
                        {
                            battleGroup.line_[j].AddElement(DeckFighter.CreateEnemy(battleGroup, num2, num3, lv));
                        }
                    }
                }
            }
            battleGroup.x_ = ofx;
            battleGroup.y_ = ofy;
            int[] cellLocation = map.GetCellLocation(ofx, ofy);
            battleGroup.ax_ = cellLocation[0];
            battleGroup.ay_ = cellLocation[1];
            battleGroup.dir_ = 2;
            // The instant layout uses SetPosition with offsets from the group origin, so the
            // origin is moved back by (30, 15) before fighters are shifted. This matches the
            // -30/-15 that SetFormation applies in its scripted branch.
            if (dir == -1)
            {
                battleGroup.SetFormation(2, false);
                ofx -= 30f;
                ofy -= 15f;
            }
            for (int m = 0; m < battleGroup.line_.Length; m++)
            {
                Vector vector = battleGroup.line_[m];
                for (int n = 0; n < vector.Size(); n++)
                {
                    DeckFighter deckFighter = (DeckFighter)vector.ElementAt(n);
                    deckFighter.x_ += ofx;
                    deckFighter.y_ += ofy;
                }
            }
            // In the scripted case fighters are first placed at the raw offset, and then
            // SetFormation queues moves into their formation slots.
            if (dir != -1)
            {
                battleGroup.SetFormation((int)dir, true);
            }
            bool flag = false;
            for (int num5 = 0; num5 < battleGroup.line_.Length; num5++)
            {
                Vector vector2 = battleGroup.line_[num5];
                for (int num6 = 0; num6 < vector2.Size(); num6++)
                {
                    FighterBase fighterBase = (FighterBase)vector2.ElementAt(num6);
                    fighterBase.isLeader_ = 1;
                    if (!flag && BattleGroup.apdat_.enemyGroupList_[groupID].IsGroupLeaderCapture(fighterBase))
                    {
                        flag = true;
                        fighterBase.isLeader_ = 0;
                    }
                }
            }
            return battleGroup;
        }

        public void SetFormation(int dir)
        {
            this.SetFormation(dir, false, false);
        }

        public void SetFormation(int dir, bool addScript)
        {
            this.SetFormation(dir, addScript, false);
        }

        /// <summary>
        /// Lays out each non-empty line as a row of fighters. A line's offset depends on dir and on
        /// num, its position among non-empty lines, so an empty line leaves no gap. Spacing is 30 /
        /// (size + 1), stretched by 1.7 for more than one fighter and flipped for dir 2. With
        /// addScript, move and facing commands are queued toward the group's cell center plus the
        /// offset. Otherwise fighters are placed directly.
        /// </summary>
        public void SetFormation(int dir, bool addScript, bool addOffSet)
        {
            int num = 0;
            for (int i = 0; i < this.line_.Length; i++)
            {
                Vector vector = this.line_[i];
                if (vector.Size() > 0)
                {
                    int b = 0;
                    int b2 = 0;
                    if (dir == 0)
                    {
                        // For example, dir 0 with three fighters in the front line: b = -8 and b2
                        // = 4. The spacing is 30 / 4 = 7, stretched to 11. The centering term is
                        // (30 - 22) / 2 = 4, giving b = -4, then b2 = 6 and, after the increment
                        // below, 7. Fighters land at x = 26, 37, 48 and y = 7, 12, 18.
                        b = -(10 * (num + 1)) + 2;
                        b2 = 5 * (num + 1) - 1;
                    }
                    else if (dir == 2)
                    {
                        b = 10 * (num + 1) - 2;
                        b2 = -(5 * (num + 1)) + 1;
                    }
                    else if (dir == 1)
                    {
                        b = 50 - 10 * num - 30;
                        b2 = 10 - 5 * num;
                    }
                    else if (dir == 3)
                    {
                        b = 10 * (num + 1) - 30;
                        b2 = 20 - 5 * num;
                    }
                    // Lines after the first are pushed further out by half for dirs 0 and 2. For
                    // dirs 1 and 3 the x offset shrinks to 10% of itself.
                    if (num != 0)
                    {
                        if (dir == 0 || dir == 2)
                        {
                            b += b / 2;
                            b2 += b2 / 2;
                        }
                        else if (dir == 1)
                        {
                            b -= b * 90 / 100;
                            b2 -= b2 * 90 / 100;
                        }
                        else if (dir == 3)
                        {
                            b -= b * 90 / 100;
                            b2 += b2 * 90 / 100;
                        }
                    }
                    int b3 = 30 / (vector.Size() + 1);
                    if (1 < vector.Size())
                    {
                        b3 = b3 * 170 / 100;
                    }
                    if (dir == 2)
                    {
                        b3 = -b3;
                    }
                    // A multi-fighter line is centered in a 30-pixel span by num2. A single
                    // fighter is shifted by one spacing step instead.
                    if (1 < vector.Size())
                    {
                        int num2 = (30 - JMath.Abs(b3) * (vector.Size() - 1)) / 2;
                        if (dir == 0)
                        {
                            b += num2;
                            b2 += num2 / 2;
                        }
                        else if (dir == 2)
                        {
                            b -= num2;
                            b2 -= num2 / 2;
                        }
                        else if (dir == 1)
                        {
                            b -= num2;
                            b2 += num2 / 2;
                        }
                        else if (dir == 3)
                        {
                            b += num2;
                            b2 -= num2 / 2;
                        }
                    }
                    else if (dir == 0 || dir == 2)
                    {
                        b += b3;
                        b2 += b3 / 2;
                    }
                    else if (dir == 1)
                    {
                        b -= b3;
                        b2 += b3 / 2;
                    }
                    else if (dir == 3)
                    {
                        b += b3;
                        b2 -= b3 / 2;
                    }
                    if (dir == 0 || dir == 2)
                    {
                        b2++;
                    }
                    else if (dir == 1)
                    {
                        b2 += 2;
                    }
                    for (int j = 0; j < vector.Size(); j++)
                    {
                        float b4 = 0f;
                        float b5 = 0f;
                        if (dir == 0 || dir == 2)
                        {
                            b4 = (float)(b + b3 * j);
                            b5 = (float)(b2 + b3 * j / 2);
                        }
                        else if (dir == 1)
                        {
                            b4 = (float)(b - b3 * j);
                            b5 = (float)(b2 + b3 * j / 2);
                        }
                        else if (dir == 3)
                        {
                            b4 = (float)(b + b3 * j);
                            b5 = (float)(b2 - b3 * j / 2);
                        }
                        b4 += 30f;
                        if (dir == 2)
                        {
                            b5 += 30f;
                        }
                        DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                        // Any line other than 0 is tagged as the back line (1) on the fighter.
                        deckFighter.line_ = (sbyte)((i != 0) ? 1 : 0);
                        if (addScript)
                        {
                            // Targets are taken from the center of the group's current cell, not
                            // the raw x_/y_, so the formation snaps to the grid.
                            int[] cellLocation = this.map_.GetCellLocation(this.x_, this.y_);
                            cellLocation = this.map_.GetCellCenter(cellLocation[0], cellLocation[1]);
                            deckFighter.AddCommandMove((int)((float)cellLocation[0] + b4) - 30, (int)((float)cellLocation[1] + b5) - 15);
                            deckFighter.AddCommandDir(dir);
                        }
                        else
                        {
                            deckFighter.SetPosition(b4, b5, dir);
                        }
                    }
                    num++;
                }
            }
        }

        public bool IsAllDead()
        {
            return this.line_[0].Size() <= 0 && !(this.line_[1].Size() > 0);
        }

        /// <summary>
        /// True if the front line is empty or every crew in it reports IsDead. Fighters still
        /// listed but dead count as dead here.
        /// </summary>
        public bool IsFrontAllDead()
        {
            if (this.line_[0].Size() <= 0)
            {
                return true;
            }
            for (int i = 0; i < this.line_[0].Size(); i++)
            {
                DeckFighter deckFighter = (DeckFighter)this.line_[0].ElementAt(i);
                if (!deckFighter.crew_.IsDead())
                {
                    return false;
                }
            }
            return true;
        }

        public Vector GetLiveFrontLine()
        {
            return this.GetLiveLine(0);
        }

        /// <summary>
        /// Returns a new Vector of the fighters in the given line whose crew is not dead. The line
        /// itself is left unchanged.
        /// </summary>
        public Vector GetLiveLine(int line)
        {
            Vector vector = new Vector();
            for (int i = 0; i < this.line_[line].Size(); i++)
            {
                DeckFighter deckFighter = (DeckFighter)this.line_[line].ElementAt(i);
                if (!deckFighter.crew_.IsDead())
                {
                    vector.AddElement(deckFighter);
                }
            }
            return vector;
        }

        /// <summary>
        /// Registers dead fighters first, then live ones in line order, with the same screen offset
        /// for all.
        /// </summary>
        public void RegistZSort(int ofsX, int ofsY)
        {
            for (int i = this.deadFighter_.Size() - 1; i >= 0; i--)
            {
                DeckFighter deckFighter = (DeckFighter)this.deadFighter_.ElementAt(i);
                deckFighter.RegistZSort(ofsX, ofsY);
            }
            for (int j = 0; j < this.line_.Length; j++)
            {
                for (int k = 0; k < this.line_[j].Size(); k++)
                {
                    DeckFighter deckFighter2 = (DeckFighter)this.line_[j].ElementAt(k);
                    deckFighter2.RegistZSort(ofsX, ofsY);
                }
            }
        }

        /// <summary>
        /// Draws a marker over the group's chip for an enemy group whose table entry has rare_ 0,
        /// during the group's first 100 draw calls. The countdown is spent whenever the chip
        /// exists, even for groups that are not drawn. The offset is moved to world space by adding
        /// the parent ship's position.
        /// </summary>
        public void DrawOpt(Graphics g, int ofsX, int ofsY)
        {
            DeckChip underChip = this.GetUnderChip(0, 0);
            if (underChip == null || this.showRare_ < 0)
            {
                return;
            }
            this.showRare_--;
            if (Lib.CheckLength(BattleGroup.apdat_.enemyGroupList_, this.enemyGroupID_))
            {
                if (BattleGroup.apdat_.enemyGroupList_[this.enemyGroupID_].rare_ == 0)
                {
                    if (this.map_ != null)
                    {
                        ofsX += (int)this.map_.parentShip_.GetX();
                        ofsY += (int)this.map_.parentShip_.GetY();
                    }
                    BattleGroup.apdat_.resGame_.DrawSeb(g, (float)(underChip.GetDrawX() + 30 + ofsX), (float)(underChip.GetDrawHeightY() + 15 - 30 + ofsY), 76);
                }
            }
        }

        /// <summary>
        /// Converts the group position to world coordinates by adding the parent ship's position
        /// before the map lookup. The ofx/ofy arguments do not enter the calculation.
        /// </summary>
        public DeckChip GetUnderChip(int ofx, int ofy)
        {
            return this.map_.GetChip((int)(this.x_ + this.map_.parentShip_.GetX()), (int)(this.y_ + this.map_.parentShip_.GetY()));
        }

        /// <summary>
        /// Counts only for player-side groups. A Monster crew is always counted as belonging, and
        /// otherwise the Human's force ID must match this group's.
        /// </summary>
        public bool IsForce(Human human)
        {
            if (human == null)
            {
                return false;
            }
            if (this.type_ != 0)
            {
                return false;
            }
            if (human.crew_ is Monster)
            {
                return true;
            }
            if (this.playerForceID_ == human.GetForceID())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs once per frame. A false return means the group is finished: either the escape step
        /// ran out of fighters, or all lines are empty and no dead fighter is still playing out.
        /// Order matters: the script runs first, so its moves and state changes are seen by the
        /// fighter updates and by the velocity applied at the end.
        /// </summary>
        public override bool Update(int index)
        {
            if (this.IsAllDead())
            {
                this.targetGroup_ = null;
            }
            // An enemy group held in one engagement for more than 3600 frames drops all queued
            // orders and starts escaping.
            if (this.type_ == 1)
            {
                if (this.targetGroup_ != null)
                {
                    this.forceRemoveTime_++;
                    if (this.forceRemoveTime_ > 3600)
                    {
                        this.forceRemoveTime_ = 0;
                        this.ClearScript();
                        this.AddCommandEscape();
                    }
                }
                else
                {
                    this.forceRemoveTime_ = 0;
                }
            }
            if (!this.Script(index))
            {
                return false;
            }
            if (this.deadFighter_.Size() == 0 && this.IsAllDead())
            {
                return false;
            }
            // Dead fighters are kept until their own Update returns false. A single-unit player
            // group also reports the crew's Human to the player at that point.
            for (int i = this.deadFighter_.Size() - 1; i >= 0; i--)
            {
                DeckFighter deckFighter = (DeckFighter)this.deadFighter_.ElementAt(i);
                if (!deckFighter.Update(i, false, null, false, false))
                {
                    if (this.type_ == 0 && this.playerForceID_ == -99)
                    {
                        BattleGroup.apdat_.player_.RemoveBattleGroupProcess(this, deckFighter.crew_.human_);
                    }
                    this.deadFighter_.RemoveElementAt(i);
                }
            }
            for (int j = 0; j < this.line_.Length; j++)
            {
                Vector vector = this.line_[j];
                for (int k = vector.Size() - 1; k >= 0; k--)
                {
                    DeckFighter deckFighter2 = (DeckFighter)vector.ElementAt(k);
                    if (!deckFighter2.Update(k, this.state_ == 4, this.targetGroup_, j == 0, this.showInfo_))
                    {
                        if (deckFighter2.crew_ != null)
                        {
                            // A fighter leaving the line is kept as a dead fighter only if its
                            // crew died, and for enemy groups this also grants rewards. A fighter
                            // that leaves without dying, or has no crew, is simply dropped.
                            if (deckFighter2.crew_.IsDead())
                            {
                                if (this.type_ == 1)
                                {
                                    if (BattleGroup.apdat_.player_.surveyCourse_ != null)
                                    {
                                        BattleGroup.apdat_.save_.ints[16] += AppData.ClampMin(deckFighter2.GetDefExp() / 50, 5);
                                    }
                                    BattleGroup.apdat_.player_.AddStaminaExp(deckFighter2.GetStaminaExp());
                                    if (deckFighter2.crew_ is Monster)
                                    {
                                        ((Monster)deckFighter2.crew_).CampaignCount();
                                    }
                                }
                                this.deadFighter_.AddElement(deckFighter2);
                            }
                        }
                        vector.RemoveElementAt(k);
                    }
                }
            }
            // Facing follows this frame's velocity. The velocity is then applied once and cleared,
            // so it must be set again each frame.
            this.dir_ = this.GetDir(this.dir_, this.vx_, this.vy_, this.GetRapid(), this.map_);
            this.x_ += this.vx_;
            this.y_ += this.vy_;
            this.vx_ = 0f;
            this.vy_ = 0f;
            return true;
        }

        /// <summary>
        /// Chooses new orders, but only when the group is alive and has no queued commands. State 0
        /// looks for a fight or wanders. State 4 checks that the engagement still holds and brings
        /// the back line forward if the front is empty. State 6 sends player groups to their posts.
        /// </summary>
        public override void Control(int index)
        {
            if (this.IsAllDead())
            {
                return;
            }
            if (this.script_.Size() > 0)
            {
                return;
            }
            if (this.state_ == 0)
            {
                if (this.type_ == 0)
                {
                    // Idle player group: enemy groups on the same deck that have no orders queued
                    // are sorted into buckets, then SetTarget is tried bucket by bucket. Bucket 0
                    // holds idle, untargeted enemies. Bucket 1 holds idle enemies that already
                    // have a target. Bucket 2 holds enemies already fighting. Other states get -1
                    // and are skipped by the bounds check.
                    this.targetGroup_ = null;
                    Vector vector = BattleGroup.apdat_.player_.battleGroup_[1];
                    Vector[] array = new Vector[3];
                    array[0] = new Vector();
                    array[1] = new Vector();
                    array[2] = new Vector();
                    for (int i = 0; i < vector.Size(); i++)
                    {
                        BattleGroup battleGroup = (BattleGroup)vector.ElementAt(i);
                        if (battleGroup.map_ == this.map_ && battleGroup != this && battleGroup.script_.Size() <= 0 && !battleGroup.IsAllDead())
                        {
                            int num = -1;
                            if (battleGroup.state_ == 0 && battleGroup.targetGroup_ == null)
                            {
                                num = 0;
                            }
                            else if (battleGroup.state_ == 0 || battleGroup.state_ == 4)
                            {
                                num = ((battleGroup.state_ != 0) ? 2 : 1);
                            }
                            if (Lib.CheckLength((object[])array, (int)num))
                            {
                                array[num].AddElement(new object[]
                                {
                                    battleGroup,
                                    new sbyte[]
                                    {
                                        1,
                                        1,
                                        1,
                                        1
                                    }
                                });
                            }
                        }
                    }
                    for (int j = 0; j < array.Length; j++)
                    {
                        if (this.SetTarget(array[j]))
                        {
                            return;
                        }
                    }
                }
                else if (this.type_ == 1)
                {
                    // Idle enemy group with no target: both counters tick each frame. On the frame
                    // freeMoveNowCount_ reaches 101 it tries a one-cell wander. On all other
                    // frames it checks the escape timer.
                    if (this.targetGroup_ == null)
                    {
                        this.escapeCount_++;
                        this.freeMoveNowCount_++;
                        if (this.freeMoveNowCount_ > 100)
                        {
                            this.freeMoveNowCount_ = 0;
                            // Each entry is {direction, closed flag}. The passability test matches
                            // SetTarget's pass 1, applied to this group's own cell.
                            Vector vector2 = new Vector();
                            vector2.AddElement(new sbyte[]
                            {
                                0,
                                1
                            });
                            vector2.AddElement(new sbyte[]
                            {
                                1,
                                1
                            });
                            vector2.AddElement(new sbyte[]
                            {
                                2,
                                1
                            });
                            vector2.AddElement(new sbyte[]
                            {
                                3,
                                1
                            });
                            bool flag = false;
                            for (int k = vector2.Size() - 1; k >= 0; k--)
                            {
                                sbyte[] array2 = (sbyte[])vector2.ElementAt(k);
                                int[] array3 = Lib.DIR_LIST[(int)array2[0]];
                                DeckMap deckMap = this.map_;
                                DeckChip aryChip = deckMap.GetAryChip(this.ax_, this.ay_);
                                DeckMap deckMap2 = this.map_;
                                DeckChip aryChip2 = deckMap2.GetAryChip(this.ax_ + array3[0], this.ay_ + array3[1]);
                                DeckMap deckMap3 = this.map_;
                                DeckChip aryChip3 = deckMap3.GetAryChip(this.ax_, this.ay_);
                                if (aryChip3 != null)
                                {
                                    if (aryChip3.neighborRouteCost_[1][(int)array2[0]] >= 0)
                                    {
                                        if (aryChip == null || aryChip.height_ == aryChip2.height_ || (aryChip2.building_ != null && aryChip2.building_.GetModel().IsStairway()))
                                        {
                                            array2[1] = 0;
                                            flag = true;
                                            continue;
                                        }
                                    }
                                }
                            }
                            // If no side is passable, nothing is queued this frame. The escape
                            // check is also skipped, because it lives in the other branch.
                            if (!flag)
                            {
                                return;
                            }
                            for (int l = vector2.Size() - 1; l >= 0; l--)
                            {
                                sbyte[] array4 = (sbyte[])vector2.ElementAt(l);
                                if (array4[1] == 1)
                                {
                                    vector2.RemoveElementAt(l);
                                }
                            }
                            // Drops open sides whose neighbor cell is the ax_/ay_ of any other
                            // group in either list, then moves to a random remaining side.
                            for (int m = vector2.Size() - 1; m >= 0; m--)
                            {
                                sbyte[] array5 = (sbyte[])vector2.ElementAt(m);
                                int num2 = this.ax_ + Lib.DIR_LIST[(int)array5[0]][0];
                                int num3 = this.ay_ + Lib.DIR_LIST[(int)array5[0]][1];
                                flag = true;
                                for (int j = 0; j < BattleGroup.apdat_.player_.battleGroup_.Length && flag; j++)
                                {
                                    for (int k = 0; k < BattleGroup.apdat_.player_.battleGroup_[j].Size() && flag; k++)
                                    {
                                        BattleGroup battleGroup2 = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[j].ElementAt(k);
                                        if (battleGroup2 != this)
                                        {
                                            if (battleGroup2.ax_ == num2 && battleGroup2.ay_ == num3)
                                            {
                                                flag = false;
                                            }
                                        }
                                    }
                                }
                                if (!flag)
                                {
                                    vector2.RemoveElementAt(m);
                                }
                            }
                            if (0 < vector2.Size())
                            {
                                sbyte[] array6 = (sbyte[])vector2.ElementAt(Lib.Random(vector2.Size()));
                                int num4 = this.ax_ + Lib.DIR_LIST[(int)array6[0]][0];
                                int num5 = this.ay_ + Lib.DIR_LIST[(int)array6[0]][1];
                                this.AddCommandMoveRoute(this.map_.GetCellCenter(num4, num5), 0);
                                return;
                            }
                        }
                        else if (2400 <= this.escapeCount_)
                        {
                            this.AddCommandEscape();
                        }
                    }
                }
            }
            else if (this.state_ == 4)
            {
                // Fighting player group: if it has no target, or the target no longer targets it,
                // the group drops the target and queues a return to state 0.
                if (this.type_ == 0)
                {
                    bool flag2 = false;
                    if (this.targetGroup_ == null)
                    {
                        flag2 = true;
                    }
                    else if (this.targetGroup_.targetGroup_ == null)
                    {
                        flag2 = true;
                    }
                    if (flag2)
                    {
                        if (this.targetGroup_ != null && this.targetGroup_.targetGroup_ != null)
                        {
                            this.targetGroup_.targetGroup_.state_ = 0;
                            this.targetGroup_.targetGroup_ = null;
                        }
                        this.targetGroup_ = null;
                        this.AddCommandState(0);
                        return;
                    }
                    // The target is engaged with another group. If any other enemy group is idle,
                    // alive and has no orders, this group disengages so its next idle pass can
                    // pick a new target.
                    if (this.targetGroup_ != null)
                    {
                        if (this.targetGroup_.targetGroup_ != this)
                        {
                            Vector vector3 = BattleGroup.apdat_.player_.battleGroup_[1];
                            for (int l2 = 0; l2 < vector3.Size(); l2++)
                            {
                                BattleGroup battleGroup3 = (BattleGroup)vector3.ElementAt(l2);
                                if (battleGroup3 != this)
                                {
                                    if (battleGroup3.script_.Size() <= 0 && !battleGroup3.IsAllDead())
                                    {
                                        if (battleGroup3.state_ == 0)
                                        {
                                            this.targetGroup_ = null;
                                            this.AddCommandState(0);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (this.type_ == 1)
                {
                    // Fighting enemy group: the engagement holds only if its target is a player
                    // group that is itself in state 4. Otherwise every player group pointing at it
                    // is sent back to state 0, and so is this group.
                    bool flag3 = false;
                    for (int l3 = 0; l3 < BattleGroup.apdat_.player_.battleGroup_[0].Size(); l3++)
                    {
                        BattleGroup battleGroup4 = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[0].ElementAt(l3);
                        if (battleGroup4 == this.targetGroup_ && battleGroup4.state_ == 4)
                        {
                            flag3 = true;
                        }
                    }
                    if (!flag3)
                    {
                        for (int l4 = 0; l4 < BattleGroup.apdat_.player_.battleGroup_[0].Size(); l4++)
                        {
                            BattleGroup battleGroup5 = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[0].ElementAt(l4);
                            if (battleGroup5.targetGroup_ == this)
                            {
                                battleGroup5.AddCommandState(0);
                                battleGroup5.targetGroup_ = null;
                            }
                        }
                        this.AddCommandState(0);
                        this.targetGroup_ = null;
                        return;
                    }
                }
                // Checked at the end of state-4 handling. It brings the back line forward once the
                // front line is empty.
                if (this.line_[0].Size() == 0 && 0 < this.line_[1].Size())
                {
                    this.AddCommandLineChange();
                }
            }
            else if (this.state_ == 6)
            {
                if (this.type_ == 0)
                {
                    // A single-unit group picks an enemyPos_ entry by index modulo the table
                    // length. It then tries a random free chip next to it, one with a model and no
                    // building, in rows -1 to 1 and columns -1 to 0, skipping the post cell
                    // itself. If none qualifies it uses the post cell. It then faces direction 1.
                    if (this.playerForceID_ == -99)
                    {
                        int[] array7 = this.map_.enemyPos_[index % this.map_.enemyPos_.Length];
                        Vector vector4 = new Vector();
                        for (int l5 = -1; l5 <= 1; l5++)
                        {
                            for (int num6 = -1; num6 < 1; num6++)
                            {
                                if (l5 != 0 || num6 != 0)
                                {
                                    if (l5 != 0 || num6 != 1)
                                    {
                                        int num7 = array7[0] + num6;
                                        int num8 = array7[1] + l5;
                                        if (Lib.CheckLength((object[][])this.map_.mapchips_, num7, num8))
                                        {
                                            DeckChip deckChip = this.map_.mapchips_[num8][num7];
                                            DeckChipModel model = (deckChip != null) ? deckChip.GetModel() : null;
                                            if (deckChip != null)
                                            {
                                                if (model != null)
                                                {
                                                    if (deckChip.building_ == null)
                                                    {
                                                        vector4.Add(deckChip);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (0 < vector4.Size())
                        {
                            DeckChip deckChip2 = (DeckChip)vector4.ElementAt(Lib.Random(vector4.Size()));
                            this.AddCommandMoveRoute(this.map_.GetCellCenter((int)deckChip2.GetAX(), (int)deckChip2.GetAY()), 0);
                        }
                        else
                        {
                            this.AddCommandMoveRoute(this.map_.GetCellCenter(array7[0], array7[1]), 0);
                        }
                        this.AddCommandSetDir(1);
                    }
                    else
                    {
                        this.AddCommandGoPost(this.playerForceID_);
                    }
                    // Holds the rest of the queue until the player's current ship leaves state 6.
                    // Because the queue is then non-empty, Control makes no new decisions
                    // meanwhile.
                    this.AddCommandSetupWait();
                }
            }
        }

        /// <summary>
        /// Matches by crew_ reference, not by Human, in both this method and GetDeckFighter.
        /// </summary>
        public bool IsInDeadFighter(Human h)
        {
            for (int i = this.deadFighter_.Size() - 1; i >= 0; i--)
            {
                DeckFighter deckFighter = (DeckFighter)this.deadFighter_.ElementAt(i);
                if (deckFighter.crew_ == h.crew_)
                {
                    return true;
                }
            }
            return false;
        }

        public DeckFighter GetDeckFighter(Human h)
        {
            for (int i = 0; i < this.line_.Length; i++)
            {
                for (int j = 0; j < this.line_[i].Size(); j++)
                {
                    DeckFighter deckFighter = (DeckFighter)this.line_[i].ElementAt(j);
                    if (deckFighter.crew_ == h.crew_)
                    {
                        return deckFighter;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// World position: the group position plus the parent ship's position, truncated to int and
        /// written into the shared orgTmp_ buffer.
        /// </summary>
        public int[] GetOriginalPos()
        {
            this.orgTmp_[0] = (int)(this.x_ + this.map_.parentShip_.GetX());
            this.orgTmp_[1] = (int)(this.y_ + this.map_.parentShip_.GetY());
            return this.orgTmp_;
        }

        /// <summary>
        /// Chooses connect point 1 when the mother ship's ladderL_ is 0, otherwise point 0. Returns
        /// the pixel center of that connect cell on the given ship's deck.
        /// </summary>
        public int[] GetConnectPos(Ship ship)
        {
            int num = 0;
            if (this.motherShip_.ladderL_ == 0)
            {
                num = 1;
            }
            else if (this.motherShip_.ladderR_ == 0)
            {
                num = 0;
            }
            DeckMap deck_ = ship.deck_;
            int num2 = deck_.connectPoint_[num][0];
            int num3 = deck_.connectPoint_[num][1];
            return deck_.GetCellCenter(num2, num3);
        }

        public void SetWorkInfo(int dir, int ax, int ay)
        {
            this.workDir_ = dir;
            this.workX_ = ax;
            this.workY_ = ay;
        }

        /// <summary>
        /// Sets the state at once, unlike AddCommandState, which waits for its turn in the queue.
        /// </summary>
        public override void ChangeState(int state)
        {
            this.state_ = state;
        }

        private void AddCommandMove(int x, int y)
        {
            this.AddCommand(new int[] { SCR_MOVE, x, y });
        }

        public void AddCommandDelayMove(int delay, int x, int y)
        {
            this.AddCommand(new int[] { SCR_DELAY_MOVE, delay, x, y });
        }

        private void AddCommandDelayMoveStep(int delay, int x, int y)
        {
            this.AddCommand(new int[] { SCR_DELAY_MOVE_STEP, delay, x, y });
        }

        /// <summary>
        /// A stop value of 0 makes the route end with SCR_MOVE_END, which waits for the fighters
        /// and then re-forms the group. Any other value leaves the group unformed.
        /// </summary>
        public void AddCommandMoveRoute(int[] pos, sbyte stop)
        {
            this.AddCommandMoveRoute(pos[0], pos[1], stop);
        }

        private void AddCommandMoveRoute(int ix, int iy, sbyte stop)
        {
            this.AddCommand(new int[] { SCR_MOVE_ROUTE, ix, iy, stop });
        }

        public void AddCommandMoveEnd(sbyte setForce)
        {
            this.AddCommand(new int[] { SCR_MOVE_END, setForce });
        }

        public void AddCommandSetDir(int dir)
        {
            this.AddCommand(new int[] { SCR_SET_DIR, dir });
        }

        public void AddCommandState(int state)
        {
            this.AddCommand(new int[] { SCR_STATE, state });
        }

        public void AddCommandWait(int wait)
        {
            this.AddCommand(new int[] { SCR_WAIT, wait });
        }

        public void AddCommandChangeMap(int[] info)
        {
            this.AddCommandChangeMap(info[0], info[1], info[2]);
        }

        public void AddCommandChangeMap(int type, int groupID, int index)
        {
            this.AddCommand(new int[] { SCR_CHANGE_MAP, type, groupID, index });
        }

        public void AddCommandGoPost(int postID)
        {
            this.AddCommand(new int[] { SCR_GO_POST, postID });
        }

        public void AddCommandSetTargetDir(int dir)
        {
            this.AddCommand(new int[] { SCR_SET_TARGET_DIR, dir });
        }

        /// <summary>
        /// The extra element is the step's phase counter, starting at 0. SCR_START_BATTLE and
        /// SCR_ESCAPE use the same pattern.
        /// </summary>
        public void AddCommandFireCannon()
        {
            this.AddCommand(new int[] { SCR_FIRE_CANNON, 0 });
        }

        public void AddCommandStartBattle()
        {
            this.AddCommand(new int[] { SCR_START_BATTLE, 0 });
        }

        public void AddCommandLineChange()
        {
            this.AddCommand(new int[] { SCR_LINE_CHANGE });
        }

        public void AddCommandMoveStopCheck()
        {
            this.AddCommand(new int[] { SCR_MOVE_STOP_CHECK });
        }

        public void AddCommandEscape()
        {
            this.AddCommand(new int[] { SCR_ESCAPE, 0 });
        }

        /// <summary>
        /// Places the escape step at the head of the queue, so it runs before anything already
        /// queued.
        /// </summary>
        private void InsertCommanEscape()
        {
            this.script_.InsertElementAt(new int[] { SCR_ESCAPE, 0 }, 0);
        }

        public void AddCommandSetupWait()
        {
            this.AddCommand(new int[] { SCR_BATTLE_SETUP_WAIT });
        }

        /// <summary>
        /// Splits a move into two legs through the cross point from AppData.GetCrossPoint. A leg of
        /// zero length is skipped, so a straight move may queue only one DELAY_MOVE.
        /// </summary>
        public void AddMoveCommand(int x1, int y1, int x2, int y2, int delay, bool side)
        {
            int[] crossPoint = BattleGroup.apdat_.GetCrossPoint(x1, y1, x2, y2, side);
            if (crossPoint[0] != x1 || crossPoint[1] != y1)
            {
                this.AddCommandDelayMove(delay, crossPoint[0], crossPoint[1]);
            }
            if (crossPoint[0] != x2 || crossPoint[1] != y2)
            {
                this.AddCommandDelayMove(delay, x2, y2);
            }
        }

        /// <summary>
        /// Runs queued commands from the head. A step that ends with break is removed, and the loop
        /// goes on to the next command in the same call. A step that returns true stays at the head
        /// and is run again on the next call. Counters kept in command[1] record how far the step
        /// has got. Returns false only when an escape has removed every fighter. Any exception is
        /// reported and rethrown, and EndScript always runs.
        /// </summary>
        internal override bool Script(int thisIndex)
        {
            try
            {
                while (this.script_.Size() > 0)
                {
                    int[] command = this.StartScript();
                    switch (command[0])
                    {
                        // The group itself moves at GetRapid speed. The command stays queued until
                        // Move reports arrival.
                        case SCR_MOVE:
                            if (!this.Move(command[1], command[2], this.GetRapid()))
                            {
                                return true;
                            }
                            break;
                        // Fighters are sent one after another in line order. Each waits command[1]
                        // frames longer than the one before, so a delay of 5 starts them at 0, 5,
                        // 10 and so on. The group's own move is appended at the tail, so it runs
                        // after the commands already queued behind this one.
                        case SCR_DELAY_MOVE:
                            {
                                int count = 0;
                                for (int i = 0; i < this.line_.Length; i++)
                                {
                                    for (int j = 0; j < this.line_[i].Size(); j++)
                                    {
                                        DeckFighter deckFighter = (DeckFighter)this.line_[i].ElementAt(j);
                                        deckFighter.AddCommandDelayMove(command[1] * count, command[2], command[3]);
                                        count++;
                                    }
                                }
                                this.AddCommandMove(command[2], command[3]);
                                break;
                            }
                        // Dirs 1 and 3 pass side = true to the cross-point split. The two
                        // resulting DELAY_MOVE legs are appended at the tail.
                        case SCR_DELAY_MOVE_STEP:
                            {
                                bool side = this.dir_ == 3 || this.dir_ == 1;
                                this.AddMoveCommand((int)this.x_, (int)this.y_, command[2], command[3], command[1], side);
                                break;
                            }
                        // MoveStart expands the route into further commands, appended at the tail.
                        case SCR_MOVE_ROUTE:
                            this.MoveStart(command[1], command[2], 0, 0, command[3]);
                            break;
                        // Blocks while any fighter is still moving. With argument 0 it then queues
                        // SCR_SET_DIR for the current facing, which re-forms the group at its new
                        // cell.
                        case SCR_MOVE_END:
                            {
                                for (int i = 0; i < this.line_.Length; i++)
                                {
                                    Vector vector = this.line_[i];
                                    for (int j = 0; j < vector.Size(); j++)
                                    {
                                        DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                                        if (deckFighter.IsMove())
                                        {
                                            return true;
                                        }
                                    }
                                }
                                if (command[1] == 0)
                                {
                                    this.AddCommandSetDir(this.dir_);
                                }
                                break;
                            }
                        // Facing changes immediately, and fighters are sent into the new formation
                        // by queued moves.
                        case SCR_SET_DIR:
                            this.dir_ = command[1];
                            this.SetFormation(command[1], true);
                            break;
                        case SCR_STATE:
                            this.state_ = command[1];
                            break;
                        // A wait of n blocks n calls and passes on the next. With 2, the counter
                        // goes to 1 and blocks, then 0 and blocks, then -1 and passes.
                        case SCR_WAIT:
                            command[1]--;
                            if (command[1] >= 0)
                            {
                                return true;
                            }
                            break;
                        // Moves the group to another ship's deck, chosen by the type, group and
                        // index arguments. Fighters and group are placed at that ship's connect
                        // point and the group's cell is recomputed. Each fighter also gets a move
                        // command to the same point.
                        case SCR_CHANGE_MAP:
                            {
                                this.map_ = (DeckMap)BattleGroup.apdat_.player_.GetMap(command[1], command[2], command[3]);
                                int[] connectPos = this.GetConnectPos(this.map_.parentShip_);
                                for (int i = 0; i < this.line_.Length; i++)
                                {
                                    Vector vector = this.line_[i];
                                    for (int j = 0; j < vector.Size(); j++)
                                    {
                                        DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                                        deckFighter.AddCommandMove(connectPos[0], connectPos[1]);
                                        deckFighter.x_ = connectPos[0];
                                        deckFighter.y_ = connectPos[1];
                                    }
                                }
                                this.x_ = connectPos[0];
                                this.y_ = connectPos[1];
                                connectPos = this.map_.GetCellLocation(connectPos[0], connectPos[1]);
                                this.ax_ = connectPos[0];
                                this.ay_ = connectPos[1];
                                break;
                            }
                        // The post is taken from enemyPos_ with the argument modulo the table
                        // length. The group routes there with a formation and then faces direction
                        // 1.
                        case SCR_GO_POST:
                            {
                                int[] post = this.map_.enemyPos_[command[1] % this.map_.enemyPos_.Length];
                                this.AddCommandMoveRoute(this.map_.GetCellCenter(post[0], post[1]), 0);
                                this.AddCommandSetDir(1);
                                break;
                            }
                        case SCR_SET_TARGET_DIR:
                            if (this.targetGroup_ != null)
                            {
                                this.targetGroup_.AddCommandSetDir(command[1]);
                            }
                            break;
                        // The command is dropped if the work cell holds no cannon parent chip.
                        // Phase 0 clears the building's isFire_ flag and waits one call. In phase
                        // 1, every call adds a cannon bullet at the fire position, in world
                        // coordinates with direction workDir_. The step ends once isFire_ reads 1.
                        case SCR_FIRE_CANNON:
                            {
                                DeckChip chip = this.map_.GetAryChip(this.workX_, this.workY_);
                                if (chip == null || !chip.IsBuildParentChip() || !chip.GetObjModel().IsCannnon())
                                {
                                    break;
                                }
                                DeckBuild build = chip.building_;
                                if (command[1] == 0)
                                {
                                    build.isFire_ = 0;
                                    command[1] = 1;
                                    return true;
                                }
                                if (command[1] == 1)
                                {
                                    int[] firePos = build.GetCannonFirePos();
                                    if (firePos != null)
                                    {
                                        int bulletX = chip.GetDrawX() + firePos[0] + (int)this.map_.parentShip_.GetX();
                                        int bulletY = chip.GetDrawY() + firePos[1] + (int)this.map_.parentShip_.GetY();
                                        BattleGroup.apdat_.player_.bullet_.AddElement(Bullet.CreateCannon(bulletX, bulletY, (sbyte)this.workDir_));
                                    }
                                    if (build.isFire_ == 1)
                                    {
                                        break;
                                    }
                                }
                                return true;
                            }
                        // Phase 0 sets an 80-frame signal on every fighter of both groups and
                        // waits one call. Phase 1 waits until fighters have no orders left, then
                        // switches to state 4. For a mutual engagement it waits on both groups'
                        // fighters and sets both groups to state 4. Otherwise it waits only on its
                        // own fighters and sets only its own state.
                        case SCR_START_BATTLE:
                            {
                                BattleGroup[] groups = new BattleGroup[] { this, this.targetGroup_ };
                                if (command[1] == 0)
                                {
                                    for (int i = 0; i < groups.Length; i++)
                                    {
                                        BattleGroup group = groups[i];
                                        if (group == null)
                                        {
                                            continue;
                                        }
                                        for (int j = 0; j < group.line_.Length; j++)
                                        {
                                            Vector vector = group.line_[j];
                                            for (int k = 0; k < vector.Size(); k++)
                                            {
                                                DeckFighter deckFighter = (DeckFighter)vector.ElementAt(k);
                                                deckFighter.showSignalTime_ = 80;
                                            }
                                        }
                                    }
                                    command[1] = 1;
                                    return true;
                                }
                                if (command[1] != 1)
                                {
                                    return true;
                                }
                                if (this.targetGroup_ != null && this.targetGroup_.targetGroup_ == this)
                                {
                                    for (int i = 0; i < groups.Length; i++)
                                    {
                                        BattleGroup group = groups[i];
                                        if (group == null)
                                        {
                                            continue;
                                        }
                                        for (int j = 0; j < group.line_.Length; j++)
                                        {
                                            Vector vector = group.line_[j];
                                            for (int k = 0; k < vector.Size(); k++)
                                            {
                                                DeckFighter deckFighter = (DeckFighter)vector.ElementAt(k);
                                                if (deckFighter.script_.Size() > 0)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                    for (int i = 0; i < groups.Length; i++)
                                    {
                                        if (groups[i] != null)
                                        {
                                            groups[i].state_ = 4;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < this.line_.Length; i++)
                                    {
                                        Vector vector = this.line_[i];
                                        for (int j = 0; j < vector.Size(); j++)
                                        {
                                            DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                                            if (deckFighter.script_.Size() > 0)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                    this.state_ = 4;
                                }
                                break;
                            }
                        // Moves every back-line fighter to the front, clearing their queued
                        // orders. Because it iterates from the end, their order is reversed. It
                        // then queues SCR_SET_DIR so they form up as the front line.
                        case SCR_LINE_CHANGE:
                            if (this.line_[0].Size() <= 0 && this.line_[1].Size() > 0)
                            {
                                for (int i = this.line_[1].Size() - 1; i >= 0; i--)
                                {
                                    DeckFighter deckFighter = (DeckFighter)this.line_[1].ElementAt(i);
                                    deckFighter.script_.RemoveAllElements();
                                    this.line_[0].AddElement(deckFighter);
                                    this.line_[1].RemoveElementAt(i);
                                }
                                this.AddCommandSetDir(this.dir_);
                            }
                            break;
                        // If another group shares this cell, the whole queue is cleared, this
                        // command included, and the call ends. Control then chooses fresh orders
                        // on a later frame.
                        case SCR_MOVE_STOP_CHECK:
                            for (int i = 0; i < BattleGroup.apdat_.player_.battleGroup_.Length; i++)
                            {
                                Vector vector = BattleGroup.apdat_.player_.battleGroup_[i];
                                for (int j = 0; j < vector.Size(); j++)
                                {
                                    BattleGroup battleGroup = (BattleGroup)vector.ElementAt(j);
                                    if (battleGroup != this && battleGroup.ax_ == this.ax_ && battleGroup.ay_ == this.ay_)
                                    {
                                        this.script_.RemoveAllElements();
                                        return true;
                                    }
                                }
                            }
                            break;
                        // One fighter leaves every sixth call: the counter blocks while it is 1–5,
                        // and on 6 it resets. The fighter leaving is the first one in the first
                        // non-empty line. It gets a battle-log entry and effect 21 at its drawn
                        // position, raised by its chip's height. It is not added to deadFighter_.
                        // With four fighters, they leave on calls 6, 12, 18 and 24, and call 30
                        // returns false.
                        case SCR_ESCAPE:
                            this.showRare_ = 0;
                            command[1]++;
                            if (command[1] <= 5)
                            {
                                return true;
                            }
                            command[1] = 0;
                            for (int i = 0; i < this.line_.Length; i++)
                            {
                                if (this.line_[i].Size() > 0)
                                {
                                    DeckFighter deckFighter = (DeckFighter)this.line_[i].ElementAt(0);
                                    BattleGroup.apdat_.player_.AddBattleLog(deckFighter.crew_, 1);
                                    int[] drawPos = deckFighter.GetDrawPos();
                                    int height = (deckFighter.GetUnderChip() != null) ? deckFighter.GetUnderChip().GetHeight() : 0;
                                    BattleGroup.apdat_.player_.AddEffect(21, drawPos[0], drawPos[1] - height);
                                    this.line_[i].RemoveElementAt(0);
                                    return true;
                                }
                            }
                            return false;
                        // Blocks for as long as the player's current ship is in state 6.
                        case SCR_BATTLE_SETUP_WAIT:
                            if (BattleGroup.apdat_.player_.currentShip_.state_ == 6)
                            {
                                return true;
                            }
                            break;
                        default:
                            return true;
                    }
                    this.script_.RemoveElementAt(0);
                }
                return true;
            }
            catch (System.Exception)
            {
                this.ShowScriptException();
                throw;
            }
            finally
            {
                this.EndScript();
            }
        }

        /// <summary>
        /// Sets ax_/ay_ to the destination cell at once, then finds a path with MapBase.MoveStart
        /// and smooths it. Each leg becomes a DELAY_MOVE if it is close to a 2:1 slope and a
        /// DELAY_MOVE_STEP otherwise. Only the first leg gets DELAY_FRAME. Ends with SCR_MOVE_END
        /// when stop is 0. Returns the last route point in the shared moveStart_tmp buffer.
        /// </summary>
        public int[] MoveStart(int x, int y, int rapid, int offset, int stop)
        {
            int[] cellLocation = this.map_.GetCellLocation(x, y);
            this.ax_ = cellLocation[0];
            this.ay_ = cellLocation[1];
            CacheArray<int[]> route = MapBase.MoveStart(this.map_, 1, (int)this.x_, (int)this.y_, x, y, this.dir_, offset, 0, 0);
            MapBase.Smooth(this.map_, route, this.x_, this.y_);
            this.moveLine_ = null;
            int prevX = (int)this.x_;
            int prevY = (int)this.y_;
            for (int i = 0; i < route.Size(); i++)
            {
                int[] point = route.ElementAt(i);
                int dx = point[0] - prevX;
                int dy = point[1] - prevY;
                // Measures how far a leg is from |dy| = |dx| / 2. For dx = 40, dy = 20 it is |20 -
                // 20| = 0, so the leg is taken directly. For dx = 40, dy = 0 it is 20, so the leg
                // is split through a cross point.
                int diff = JMath.Abs(JMath.Abs(dx / 2) - JMath.Abs(dy));
                int delay = (i != 0) ? 0 : DELAY_FRAME;
                if (diff <= 4)
                {
                    this.AddCommandDelayMove(delay, point[0], point[1]);
                }
                else
                {
                    this.AddCommandDelayMoveStep(delay, point[0], point[1]);
                }
                prevX = this.moveStart_tmp[0] = point[0];
                prevY = this.moveStart_tmp[1] = point[1];
            }
            if (stop == 0)
            {
                this.AddCommandMoveEnd(0);
            }
            return this.moveStart_tmp;
        }

        public bool Move(float x, float y, float rapid)
        {
            return this.MoveBase(x, y, rapid);
        }

        /// <summary>
        /// Returns 1.5 times BASE_SPEED. A player group with any Monster crew in any line moves at
        /// half that, about 2.09.
        /// </summary>
        public float GetRapid()
        {
            float speed = 4.1812496f;
            if (this.type_ == 0)
            {
                for (int i = 0; i < this.line_.Length; i++)
                {
                    for (int j = 0; j < this.line_[i].Size(); j++)
                    {
                        DeckFighter deckFighter = (DeckFighter)this.line_[i].ElementAt(j);
                        if (deckFighter.crew_ is Monster)
                        {
                            return speed / 2f;
                        }
                    }
                }
            }
            return speed;
        }

        /// <summary>
        /// Write order must match Load field for field. The map, mother ship and target are stored
        /// as indexes into the player's lists, not as objects.
        /// </summary>
        public void Save(OutputStream os)
        {
            this.SaveBase(os);
            StreamUtil.WriteInt(os, this.playerForceID_);
            StreamUtil.WriteInt(os, this.type_);
            StreamUtil.WriteByte(os, this.leader_);
            StreamUtil.WriteInt(os, this.line_.Length);
            for (int i = 0; i < this.line_.Length; i++)
            {
                Vector vector = this.line_[i];
                StreamUtil.WriteInt(os, vector.Size());
                for (int j = 0; j < vector.Size(); j++)
                {
                    DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                    deckFighter.Save(os);
                }
            }
            Lib.WriteIntArray(os, BattleGroup.apdat_.player_.MapIndexOf(this.map_));
            StreamUtil.WriteInt(os, this.ax_);
            StreamUtil.WriteInt(os, this.ay_);
            StreamUtil.WriteInt(os, this.workDir_);
            StreamUtil.WriteInt(os, this.workX_);
            StreamUtil.WriteInt(os, this.workY_);
            StreamUtil.WriteInt(os, BattleGroup.apdat_.player_.ships_.IndexOf(this.motherShip_.parent_));
            // Stores the target's index in the opposing list. An absent target is read back as -1
            // and left null by LoadFinal.
            StreamUtil.WriteInt(os, BattleGroup.apdat_.player_.battleGroup_[(this.type_ + 1) % 2].IndexOf(this.targetGroup_));
            StreamUtil.WriteInt(os, this.deadFighter_.Size());
            for (int k = 0; k < this.deadFighter_.Size(); k++)
            {
                DeckFighter deckFighter2 = (DeckFighter)this.deadFighter_.ElementAt(k);
                deckFighter2.Save(os);
            }
            StreamUtil.WriteInt(os, this.enemyGroupID_);
            StreamUtil.WriteInt(os, this.freeMoveNowCount_);
            StreamUtil.WriteInt(os, this.freeMoveMaxCount_);
            StreamUtil.WriteInt(os, this.escapeCount_);
            StreamUtil.WriteInt(os, this.forceRemoveTime_);
        }

        /// <summary>
        /// Reads fields in Save's order. Map, ship and target are kept as raw indexes until
        /// LoadFinal, because the lists they point into may not be fully loaded yet.
        /// </summary>
        public void Load(InputStream var_in)
        {
            this.LoadBase(var_in);
            this.playerForceID_ = StreamUtil.ReadInt(var_in);
            this.type_ = StreamUtil.ReadInt(var_in);
            this.leader_ = StreamUtil.ReadByte(var_in);
            int num = StreamUtil.ReadInt(var_in);
            this.line_ = new Vector[num];
            for (int i = 0; i < this.line_.Length; i++)
            {
                this.line_[i] = new Vector();
                num = StreamUtil.ReadInt(var_in);
                for (int j = 0; j < num; j++)
                {
                    DeckFighter deckFighter = new DeckFighter(-1);
                    deckFighter.Load(this, var_in);
                    this.line_[i].AddElement(deckFighter);
                }
            }
            this.loadFinalTmp_ = Lib.ReadIntArray(var_in);
            this.ax_ = StreamUtil.ReadInt(var_in);
            this.ay_ = StreamUtil.ReadInt(var_in);
            this.workDir_ = StreamUtil.ReadInt(var_in);
            this.workX_ = StreamUtil.ReadInt(var_in);
            this.workY_ = StreamUtil.ReadInt(var_in);
            this.loadFinalMotherShipIndex_ = StreamUtil.ReadInt(var_in);
            this.loadFinalTarget_ = StreamUtil.ReadInt(var_in);
            num = StreamUtil.ReadInt(var_in);
            this.deadFighter_ = new Vector();
            for (int k = 0; k < num; k++)
            {
                DeckFighter deckFighter2 = new DeckFighter(-1);
                deckFighter2.Load(this, var_in);
                this.deadFighter_.AddElement(deckFighter2);
            }
            this.enemyGroupID_ = StreamUtil.ReadInt(var_in);
            this.freeMoveNowCount_ = StreamUtil.ReadInt(var_in);
            this.freeMoveMaxCount_ = StreamUtil.ReadInt(var_in);
            this.escapeCount_ = StreamUtil.ReadInt(var_in);
            this.forceRemoveTime_ = StreamUtil.ReadInt(var_in);
        }

        /// <summary>
        /// Must run after every group and ship has been loaded. It finishes each fighter, then
        /// turns the stored indexes back into the map, the mother ship and, if one was saved, the
        /// target group.
        /// </summary>
        public void LoadFinal()
        {
            for (int i = 0; i < this.line_.Length; i++)
            {
                Vector vector = this.line_[i];
                for (int j = 0; j < vector.Size(); j++)
                {
                    DeckFighter deckFighter = (DeckFighter)vector.ElementAt(j);
                    deckFighter.LoadFinal();
                }
            }
            for (int k = 0; k < this.deadFighter_.Size(); k++)
            {
                DeckFighter deckFighter2 = (DeckFighter)this.deadFighter_.ElementAt(k);
                deckFighter2.LoadFinal();
            }
            if (this.loadFinalTmp_ != null)
            {
                this.map_ = (DeckMap)BattleGroup.apdat_.player_.GetMap(this.loadFinalTmp_[0], this.loadFinalTmp_[1], this.loadFinalTmp_[2]);
            }
            this.motherShip_ = ((WorldVehicle)BattleGroup.apdat_.player_.ships_.ElementAt(this.loadFinalMotherShipIndex_)).GetShip();
            if (this.loadFinalTarget_ != -1)
            {
                this.targetGroup_ = (BattleGroup)BattleGroup.apdat_.player_.battleGroup_[(this.type_ + 1) % 2].ElementAt(this.loadFinalTarget_);
            }
        }

        /// <summary>
        /// Uses the base class hash unchanged.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
