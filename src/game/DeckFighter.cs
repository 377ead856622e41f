/*
 * Runs one combatant in a deck battle, and also serves as a pickup item left on the deck after a
 * fighter dies. Each fighter works through a queue of int-array commands. Update(index, battle,
 * ...) ticks the timers and lets Script run queued commands until one needs more ticks. It then
 * advances animation and position, and when the queue is empty it picks a skill with ThinkSkill
 * and queues an action, which later becomes an attack or a spell. On death an is-dead command
 * turns into a dead effect: the body flies to a free cell found by GetDeadPos and may leave an
 * item built by _createItem. Save and Load must keep the same field order.
 */
using System;

namespace game
{
    /// <summary>
    /// Instances made by CreatePlayer use groupType 0 and those made by CreateEnemy use 1; item
    /// objects use -1 and have isItemObj_ set to 0.
    /// </summary>
    public class DeckFighter : FighterBase
    {
        public DeckFighter(bool classLoad) : base(-1, null)
        {
        }
        public DeckFighter(int groupType) : base(groupType, null)
        {
        }
        public DeckFighter(int groupType, Human h) : base(groupType, h)
        {
        }
        /// <summary>
        /// Delegates to the crew. Index 0 is read as maximum HP by InsertCommandStan and by the
        /// healing branch of the magic command.
        /// </summary>
        public override int GetParam(int type)
        {
            return crew_.GetParam(type);
        }
        /// <summary>
        /// group_ is assigned after construction, and must be set before Update, Draw, RegistZSort
        /// or GetUnderChip run, since all of them dereference group_ or its map_.
        /// </summary>
        public static DeckFighter CreatePlayer(BattleGroup group, Human h)
        {
            DeckFighter dispatchP = new DeckFighter(0, h);
            dispatchP.group_ = group;
            return dispatchP;
        }
        /// <summary>
        /// Unlike CreatePlayer, no Human is passed; the crew is built from the model type, model id
        /// and level through CreateEnemyCrew.
        /// </summary>
        public static DeckFighter CreateEnemy(BattleGroup group, int modelType, int modelID, int lv)
        {
            DeckFighter dispatchP = new DeckFighter(1);
            dispatchP.group_ = group;
            dispatchP.CreateEnemyCrew(modelType, modelID, lv);
            return dispatchP;
        }
        /// <summary>
        /// A capture item keeps the defeated crew object itself in itemCapture_. Its id and level
        /// are -1 because Draw renders the crew, not an item element.
        /// </summary>
        public static void CreateCaptureCrew(java.util.Vector vec, Crew crew, int x, int y)
        {
            _createItem(vec, crew, 2, -1, -1, x, y);
        }
        /// <summary>
        /// Analyze items (type 0) use the given id and level directly as an index into
        /// itemElementList_ when drawn.
        /// </summary>
        public static void CreateAnalyzeItem(java.util.Vector vec, int id, int lv, int x, int y)
        {
            _createItem(vec, null, 0, id, lv, x, y);
        }
        /// <summary>
        /// Drop items (type 1) pass id 0 only as a placeholder; _createItem replaces it with a
        /// randomly chosen row of the drop table for that level.
        /// </summary>
        public static void CreateMiniItem(java.util.Vector vec, int lv, int x, int y)
        {
            _createItem(vec, null, 1, 0, lv, x, y);
        }
        /// <summary>
        /// Builds an item object and appends it to vec. It marks the object as an item (isItemObj_
        /// 0, groupType_ -1) so that position, chip and drawing code use the player's current ship
        /// deck instead of a battle group map. For a drop item whose roll picks no row, nothing is
        /// added and vec is left unchanged.
        /// </summary>
        public static void _createItem(java.util.Vector vec, Crew crew, int itemType, int itemID, int itemLv, int x, int y)
        {
            DeckFighter dispatchP = new DeckFighter(-1);
            dispatchP.isItemObj_ = 0;
            dispatchP.groupType_ = -1;
            dispatchP.itemType_ = itemType;
            dispatchP.itemID_ = itemID;
            dispatchP.itemLv_ = itemLv;
            dispatchP.x_ = x;
            dispatchP.y_ = y;
            dispatchP.itemCapture_ = crew;
            if (itemType == 1)
            {
                // Reset to -1 so the check after the loop can tell whether any row was picked.
                dispatchP.itemID_ = -1;
                // One table per level, so itemLv must be a valid index into dropItemList_. The
                // first value of each row is that row's chance threshold.
                int[][] dropItemList = ScriptObjectBase.apdat_.dropItemList_[itemLv].script_;
                // Rows are tried in order and the first passing roll wins, so earlier rows take
                // priority. For example, if row 0 passes, the later rows are never rolled.
                for (int k = 0; k < dropItemList.Length; k++)
                {
                    int[] values = dropItemList[k];
                    if (ext.util.Lib.Random(101) < values[0])
                    {
                        dispatchP.itemID_ = k;
                        break;
                    }
                }
                // Every roll failed, so no item is created.
                if (dispatchP.itemID_ == -1)
                {
                    return;
                }
            }
            vec.Add((object)dispatchP);
        }
        private int[] loadFinalTmp_;
        public int itemType_ = -1;
        public int itemID_ = -1;
        public int itemLv_ = -1;
        public int itemCatchHumanID_ = -1;
        /// <summary>
        /// 1 for ordinary fighters; _createItem sets 0. Every test for 0 below takes the item path.
        /// </summary>
        private sbyte isItemObj_ = 1;
        /// <summary>
        /// Decremented once per battle Update, held at 0, and kept across Save and Load.
        /// </summary>
        private int showRareTime_ = 100;
        public const sbyte LINE_FRONT = 0;
        public const sbyte LINE_BACK = 1;
        /// <summary>
        /// LINE_FRONT or LINE_BACK; IsBackLine reads it and Save writes it as a byte.
        /// </summary>
        public sbyte line_;
        /// <summary>
        /// While positive, Draw shows the group marker under the fighter. Update lowers it by one
        /// per tick and stops at 0.
        /// </summary>
        public int showSignalTime_;
        public const int ITEM_TYPE_ANALYZE = 0;
        public const int ITEM_TYPE_DROP = 1;
        public const int ITEM_TYPE_CAPTURE = 2;
        /// <summary>
        /// Ticks since the item appeared. Update(int) removes the item once it passes
        /// ITEM_BREAK_TIME, and Draw blinks it over the last tenth of that span and uses it as the
        /// animation clock of a captured crew.
        /// </summary>
        public int itemBreakTime_;
        public const int ITEM_BREAK_TIME = 2400;
        public Crew itemCapture_;
        public BattleGroup group_;
        /// <summary>
        /// Both arrays are reused on every call, so a caller that keeps a result across another
        /// call sees it overwritten.
        /// </summary>
        private int[] getDrawPosTmp_ = new int[2];
        private int[] drawInfoTmp_ = new int[2];
        /// <summary>
        /// Starts from drawX_/drawY_ and, when the deck belongs to a ship (baseType_ 0), adds that
        /// ship's position, which turns deck-local coordinates into map coordinates. Items read the
        /// player's current ship deck; fighters read their group's map.
        /// </summary>
        public int[] GetDrawPos()
        {
            getDrawPosTmp_[0] = drawX_;
            getDrawPosTmp_[1] = drawY_;
            game.map.DeckMap deckMap = null;
            if (isItemObj_ == 0)
            {
                deckMap = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_;
            }
            else
            {
                deckMap = group_.map_;
            }
            // Other deck base types leave the local draw position unchanged.
            if (deckMap != null && deckMap.baseType_ == 0)
            {
                getDrawPosTmp_[0] += (int)deckMap.parentShip_.GetX();
                getDrawPosTmp_[1] += (int)deckMap.parentShip_.GetY();
            }
            return getDrawPosTmp_;
        }
        private bool isFront_;
        private bool curShowInfo_;
        /// <summary>
        /// Returns {seb index, frame} for DrawChar. Character crew use seb 4 + dir_ and monster
        /// crew use 1 + dir_; these must stay equal to the sebs whose frame counts Update reads, or
        /// frame_ could run past the animation.
        /// </summary>
        private int[] GetDrawInfo()
        {
            // With no crew the previous contents are returned untouched; that is all zeros on
            // first use.
            if (crew_ == null)
            {
                return drawInfoTmp_;
            }
            if (crew_.type_ == 0)
            {
                drawInfoTmp_[0] = 4 + dir_;
            }
            else if (crew_.type_ == 1)
            {
                drawInfoTmp_[0] = 1 + dir_;
            }
            drawInfoTmp_[1] = frame_;
            // A command such as attack, stun, guard or the dead effect pins a specific seb, which
            // replaces the direction-based one.
            if (overwriteSeb_ != -1)
            {
                drawInfoTmp_[0] = overwriteSeb_;
            }
            return drawInfoTmp_;
        }
        /// <summary>
        /// Registers this fighter for depth-sorted drawing. The height used (limitZ) combines
        /// drawH_, the deck's wave height, the height of the chip underneath and a stair slope, and
        /// it both raises the depth key and shifts the drawn y upward.
        /// </summary>
        public void RegistZSort(int ofsX, int ofsY)
        {
            // A fighter whose hide_ is 0 is not registered, so it is not drawn this frame.
            if (hide_ == 0)
            {
                return;
            }
            RecordPosition();
            // drawH_ is stored scaled by 4096; integer division drops the fraction.
            int limitZ = drawH_ / 4096;
            int plusZ = 0;
            int ofsSebX = 0;
            int ofsSebY = 0;
            int[] script = GetFirstScript();
            // During a dead effect, script[3] and script[4] hold the body's current arc offset, so
            // the sort position follows the flying body.
            if (script != null && script[0] == 7)
            {
                ofsSebX = script[3];
                ofsSebY = script[4];
            }
            game.map.DeckChip underChip = GetUnderChip();
            game.map.DeckMap deck = null;
            // Items always read the player's current ship deck, so the currentShip_ chain must be
            // valid while items exist.
            if (isItemObj_ == 0)
            {
                deck = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_;
                limitZ -= deck.waveHeight_;
            }
            else
            {
                deck = group_.map_;
                limitZ -= group_.map_.waveHeight_;
            }
            int i, x, y;
            if (underChip != null)
            {
                limitZ += underChip.GetHeight();
                // Standing on a stairway adds 2 to the depth key and, for the sloped types, extra
                // height that grows with the horizontal position across the chip.
                if (underChip.building_ != null && underChip.building_.GetModel().IsStairway())
                {
                    plusZ += 2;
                    int type = underChip.building_.GetModel().type_;
                    int ux = underChip.GetDrawX();
                    if (type == 4 || type == 5)
                    {
                        // p is the horizontal offset past ux+20 as a ratio of 25, treated as a
                        // percentage. Worked example: if p comes out as 40, limitZ grows by
                        // 29*40/100 = 11; for type 4 p flips to 60 and the gain is 17.
                        int p = ext.util.Lib.GetRatio((long)(drawX_ - (ux + 20)), 25L);
                        if (type == 4)
                        {
                            p = 100 - p;
                        }
                        limitZ += 29 * p / 100;
                    }
                    else if (type == 6)
                    {
                        // Type 6 measures from the parent chip of the building and over a span of
                        // 50 instead of 25, so the same 29-unit rise covers twice the width.
                        game.map.DeckChip uchip = underChip.building_.parentChip_;
                        ux = uchip.GetDrawX();
                        int p = ext.util.Lib.GetRatio((long)(drawX_ - (ux + 20)), 50L);
                        limitZ += 29 * p / 100;
                    }
                }
            }
            else
            {
                // Off any chip, a fixed height of 64 is used.
                limitZ += 64;
            }
            // pos is the shared array from GetDrawPos, so adding the seb offsets here changes that
            // array until the next call.
            int[] pos = GetDrawPos();
            pos[0] += ofsSebX;
            pos[1] += ofsSebY;
            // The is-test on deck only fails when deck is null. Size-2 monsters get six sort
            // entries, two layers by three columns, so that parts of a large body sort correctly
            // against neighbouring objects.
            if (deck is game.map.DeckMap && crew_ is Monster && ((Monster)crew_).GetModel().size_ == 2)
            {
                int bx = pos[0];
                int by = pos[1];
                for (i = 0; i < 2; i++)
                {
                    for (int j2 = 0; j2 < 3; j2++)
                    {
                        // Columns sit at x offsets -10, 0 and +10, and y offsets +10, 0 and +10
                        // (j2 = 0, 1, 2), sampling depth across the body's footprint.
                        x = bx + (j2 * 10 - 10);
                        y = by + (j2 % 2 != 0 ? 0 : 10);
                        // Layer 0 gets 70 added to its depth key and layer 1 gets none. The value
                        // i*100 + j2 gives each of the six entries a distinct number (0, 1, 2,
                        // 100, 101, 102).
                        int col = deck.GetDepth(x, y) + limitZ + plusZ + (70 - i * 70);
                        ScriptObjectBase.apdat_.InsertGameObject(0, 32, col, i * 100 + j2, 0, pos[0] + ofsX, pos[1] + ofsY - limitZ, this);
                    }
                }
            }
            else
            {
                // Every other fighter and every item gets one entry, keyed by the deck depth at
                // its position plus height and stair bonus.
                ScriptObjectBase.apdat_.InsertGameObject(0, 8, deck.GetDepth(pos[0], pos[1]) + limitZ + plusZ, pos[0] + ofsX, pos[1] + ofsY - limitZ, this);
            }
        }
        public game.map.DeckChip GetUnderChip()
        {
            return GetUnderChip(0, 0);
        }
        /// <summary>
        /// Converts deck-local x_/y_ to map coordinates by adding the ship position, then asks the
        /// map for the chip there. Items use the player's current ship deck.
        /// </summary>
        public game.map.DeckChip GetUnderChip(int ofx, int ofy)
        {
            if (isItemObj_ == 0)
            {
                game.map.DeckMap deckMap = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_;
                return deckMap.GetChip((int)(x_ + deckMap.parentShip_.GetX()), (int)(y_ + deckMap.parentShip_.GetY()));
            }
            return group_.map_.GetChip((int)(x_ + group_.map_.parentShip_.GetX()), (int)(y_ + group_.map_.parentShip_.GetY()));
        }
        /// <summary>
        /// Items and fighters draw by separate paths chosen by isItemObj_. For a fighter the layers
        /// go in this order: ground effects, marker, body, dead-effect burst, HP meter and action
        /// bar, skill icons, effects and the fukidashi balloon.
        /// </summary>
        public void Draw(bririlin.unity.ui.Graphics g, int px, int py)
        {
            if (isItemObj_ == 0)
            {
                // Blinks once past 90% of the 2400-tick life: the item is skipped on ticks where
                // itemBreakTime_/4 is even. For example, 2200/4 = 550 is even, so it is hidden,
                // while 2204/4 = 551 is odd, so it is drawn.
                int ratio = ext.util.Lib.GetRatio((long)itemBreakTime_, 2400L);
                if (90 < ratio && itemBreakTime_ / 4 % 2 == 0)
                {
                    return;
                }
                if (itemType_ == 0)
                {
                    ScriptObjectBase.apdat_.itemElementList_[itemID_].Draw(g, px, py, itemLv_);
                }
                else if (itemType_ == 1)
                {
                    ScriptObjectBase.apdat_.resGame_.DrawSeb(g, (float)px, (float)py, 56, 0);
                }
                else if (itemType_ == 2 && itemCapture_ != null && itemCapture_ is Character)
                {
                    // A captured crew is drawn with seb 50, and its frame cycles with
                    // itemBreakTime_ modulo that seb's frame count.
                    itemCapture_.Draw(g, px, py, 0, 50, itemBreakTime_ % ScriptObjectBase.apdat_.resBody_.seb[50].GetMaxFrame());
                }
            }
            else if (crew_ != null)
            {
                // IsFlashDraw decides body visibility, unless a dead effect overrides it below.
                bool b = IsFlashDraw();
                for (int j2 = 0; j2 < effect_.Size(); j2++)
                {
                    int[] e = (int[])effect_.ElementAt(j2);
                    int et = e[0];
                    // Only effects of type 2 whose e[3] is 0 or 3 are drawn here, before the body,
                    // so they appear underneath it.
                    if (et == 2)
                    {
                        if (e[3] == 0 || e[3] == 3)
                        {
                            ScriptObjectBase.apdat_.DrawEffect(g, (float)(px + e[1]), (float)(py + e[2]), 17, e[4], true, true);
                        }
                    }
                }
                int[] script = GetFirstScript();
                // In a dead effect, script[7] alone controls the body. It starts at 1 and is set
                // to 0 when the burst reaches frame 2, which hides the corpse.
                if (script != null && script[0] == 7)
                {
                    b = script[7] == 1;
                }
                // The marker frame is the group's type_, so each side gets its own marker.
                if (0 < showSignalTime_ || curShowInfo_)
                {
                    ScriptObjectBase.apdat_.resGame_.DrawSeb(g, (float)px, (float)py, 10, group_.type_);
                }
                if (b)
                {
                    int[] info = GetDrawInfo();
                    DrawChar(g, px, py, 0, info[0], info[1]);
                }
                // Phase 3 of the dead effect draws effect 21 at the frame held in script[5].
                if (script != null && script[0] == 7 && script[6] == 3)
                {
                    ScriptObjectBase.apdat_.DrawEffect(g, (float)px, (float)py, 21, script[5]);
                }
                // Player fighters always show the HP meter. Others show it only while info display
                // is on for them and they are alive.
                if ((curShowInfo_ && !crew_.IsDead()) || groupType_ == 0)
                {
                    int fx = px - 7;
                    int fy = py - 30;
                    int seb = (groupType_ != 0) ? 69 : 68;
                    ext.util.Lib.DrawMater(g, ScriptObjectBase.apdat_.resCom_, seb, fx, fy, crew_.GetHPRatio(), (int[])null);
                    if (script != null)
                    {
                        int level = -1;
                        int percent = 0;
                        // While an action command counts down, the bar fills as script[1] drains
                        // from its start. For example, script[1] = 2500 gives a ratio of 50, so
                        // percent is 50. During an attack the bar is full.
                        if (script[0] == 5)
                        {
                            percent = 100 - ext.util.Lib.GetRatio((long)script[1], 5000L);
                            level = 0;
                        }
                        else if (script[0] == 4)
                        {
                            percent = 100;
                            level = 1;
                        }
                        if (level != -1)
                        {
                            // The bar is at most 11 pixels wide. For example, 50% gives 11*50/100
                            // = 5 pixels, drawn one pixel high inside the meter.
                            int w = 11 * percent / 100;
                            g.SetColor(bririlin.unity.ui.Graphics.GetColorOfRGB(255, 255, 28));
                            g.FillRect(fx + 1, fy + 2, w, 1f);
                        }
                    }
                }
                // The skill icon is shown only during the attack's wind-up phase (script[1] == 1),
                // which exists only for attacks that carry a skill.
                if (script != null && script[0] == 4)
                {
                    data.Skill s = null;
                    // CheckLength guards the index, so an attack without a skill (id -1) leaves s
                    // null.
                    if (ext.util.Lib.CheckLength((object[])ScriptObjectBase.apdat_.skillList_, script[4]))
                    {
                        s = ScriptObjectBase.apdat_.skillList_[script[4]];
                    }
                    if (script[1] == 1 && s != null)
                    {
                        s.DrawIcon(g, px - 12 - 14 + 4, py - 26 - 7);
                        ScriptObjectBase.apdat_.resGame_.DrawSeb(g, (float)(px + 4), (float)(py - 26 + 14 - 7), 67, 0);
                    }
                }
                if (script != null && script[0] == 9)
                {
                    data.Skill s = null;
                    if (ext.util.Lib.CheckLength((object[])ScriptObjectBase.apdat_.skillList_, script[1]))
                    {
                        s = ScriptObjectBase.apdat_.skillList_[script[1]];
                    }
                    if (s != null)
                    {
                        // Frame 1 of the marker is used for skill type 4 and frame 2 for other
                        // magic.
                        ScriptObjectBase.apdat_.resGame_.DrawSeb(g, px, py - 26 + 14 - 7, 67, (s.type_ == 4) ? 1 : 2);
                    }
                }
                DrawEffect(g, px, py);
                // The balloon bobs by 0 to 3 pixels, changing every 4 ticks of fukidashiTime_.
                if (fukidashiNo_ != -1)
                {
                    int plusY = 0;
                    data.Balloon.DrawFukidashi(g, fukidashiNo_, px, py - 28 + 10 + fukidashiTime_ / 4 % 8 % 4 - plusY);
                }
            }
        }
        /// <summary>
        /// True while the first queued command is a move or a delayed move.
        /// </summary>
        public bool IsMove()
        {
            int id = GetFirstScriptID();
            return id == 0 || id == 3;
        }
        /// <summary>
        /// Command ids stored in element 0 of each queued int array; Script dispatches on them and
        /// GetDeadPos recognises SCR_DEAD_EFFECT by value.
        /// </summary>
        private const int SCR_MOVE = 0;
        private const int SCR_WAIT = 1;
        private const int SCR_DIR = 2;
        private const int SCR_DELAY_MOVE = 3;
        private const int SCR_ATTACK = 4;
        private const int SCR_ACTION = 5;
        private const int SCR_STAN = 6;
        private const int SCR_DEAD_EFFECT = 7;
        private const int SCR_IS_DEAD = 8;
        private const int SCR_MAGIC = 9;
        private const int SCR_NO_ACT_WAIT = 10;
        private const int SCR_GUARD = 11;
        /// <summary>
        /// Runs one battle tick for a fighter. It returns false when Script ends early or when the
        /// crew has died and must leave active play, and true otherwise. Script runs first, so
        /// commands queued during it take effect this tick. Movement is applied after, and AI is
        /// only consulted when nothing is queued.
        /// </summary>
        public bool Update(int index, bool battle, BattleGroup target, bool front, bool showInfo)
        {
            UpdateStart();
            // Info is shown only when showInfo and battle are both set and the fighter is on the
            // front line.
            curShowInfo_ = !showInfo || !battle ? false : front;
            isFront_ = front;
            showRareTime_--;
            if (showRareTime_ < 0)
            {
                showRareTime_ = 0;
            }
            showSignalTime_--;
            if (showSignalTime_ < 0)
            {
                showSignalTime_ = 0;
            }
            // Script returns false when an is-dead command has just queued the dead effect, or
            // when the dead effect has finished.
            bool ret = Script(index, target, front, battle);
            if (!ret)
            {
                return false;
            }
            UpdataEffect();
            SubEffectTime();
            if (crew_ != null && crew_.IsDead())
            {
                // A fighter already moved into deadFighter_ keeps running so its dead effect can
                // play out.
                if (group_.deadFighter_.IndexOf(this) != -1)
                {
                    return true;
                }
                // Clears any pending commands so the is-dead command runs next. It queues capture
                // ratio 0 with fisherman 1; these become elements 11 and 12 of the dead effect.
                ClearScript();
                AddCommandIsDead(0, (sbyte)1);
                return false;
            }
            if (crew_ == null)
            {
                ext.util.Lib.Log("null return");
                return false;
            }
            // frame_ advances only while no command pins a seb. The modulo uses the frame count of
            // the same seb GetDrawInfo picks, so frame_ stays in range.
            if (overwriteSeb_ == -1)
            {
                int maxFrame = 1;
                if (crew_.type_ == 0)
                {
                    int c_seb = 4 + dir_;
                    maxFrame = ScriptObjectBase.apdat_.resBody_.seb[c_seb].GetMaxFrame();
                }
                else if (crew_.type_ == 1)
                {
                    int e_seb = 1 + dir_;
                    maxFrame = ScriptObjectBase.apdat_.resEnemy_.seb[e_seb].GetMaxFrame();
                }
                frame_ = (frame_ + 1) % maxFrame;
            }
            // The group picks the facing from this tick's velocity. vx_/vy_ are applied once and
            // then zeroed, so movement must be set again every tick.
            dir_ = group_.GetDir(dir_, vx_, vy_, group_.GetRapid(), group_.map_);
            x_ += vx_;
            y_ += vy_;
            vx_ = 0;
            vy_ = 0;
            // AI runs only in battle and only with an empty queue, so a fighter never has two
            // actions pending.
            if (!battle || 0 < script_.Size())
            {
                return true;
            }
            data.Skill skill = ThinkSkill(front);
            if (skill == null || skill.IsAttackSkill())
            {
                // From the back line an attack happens only with a back-attack weapon, or when
                // IsWitchFront is true. Otherwise the fighter idles for one action period.
                if (!front)
                {
                    if (crew_.type_ == 0)
                    {
                        data.EquipData w = ((Character)crew_).GetEquipWeapon();
                        bool b = w != null && w.IsBackAttackWeapon();
                        b = b || IsWitchFront();
                        if (!b)
                        {
                            AddCommandNoActWait();
                            return true;
                        }
                    }
                    else if (crew_.type_ == 1)
                    {
                        bool b = false;
                        int size = ((Monster)crew_).GetModel().size_;
                        // Back-line monsters attack only when their level limit is broken and
                        // their model size is not 0.
                        if (crew_.IsEnemyLvLimitBreak())
                        {
                            b = size != 0;
                        }
                        if (!b)
                        {
                            AddCommandNoActWait();
                            return true;
                        }
                    }
                }
                // A null skill queues a plain attack with id -1.
                AddCommandAction(skill == null ? -1 : skill.id_);
            }
            else if (skill.IsMagicSkill())
            {
                AddCommandAction(skill.id_);
            }
            return true;
        }
        /// <summary>
        /// Chooses a skill from the crew's two lists: vec[0] holds attack skills, tried only on the
        /// front line (or when IsWitchFront), and vec[1] holds support skills. It returns null for
        /// a plain attack or when no skill applies.
        /// </summary>
        public data.Skill ThinkSkill(bool front)
        {
            java.util.Vector[] vec = crew_.GetBattleSkill(groupType_ == 0);
            front = front || IsWitchFront();
            if (front && 0 < vec[0].Size())
            {
                int bonus = 0;
                if (crew_ is Character)
                {
                    data.EquipData ed = ((Character)crew_).GetEquipWeapon();
                    // A weapon of type 0 raises every attack skill's chance by (weight+1)*10. For
                    // example, weight 2 adds 30, so a skill with moveRatio_ 20 passes on rolls up
                    // to 50.
                    if (ed != null && (int)ed.type_ == 0)
                    {
                        bonus = ((int)ed.weight_ + 1) * 10;
                    }
                }
                else if (crew_ is Monster && crew_.IsEnemyLvLimitBreak())
                {
                    // A monster past its level limit gets (size+1)*5, which is 5, 10 or 15 for
                    // sizes 0 to 2.
                    bonus = (((Monster)crew_).GetModel().size_ + 1) * 5;
                }
                // Each skill is rolled in list order and the first pass wins, so earlier skills
                // take precedence.
                for (int j = 0; j < vec[0].Size(); j++)
                {
                    data.Skill skill = (data.Skill)vec[0].ElementAt(j);
                    int rnd = ext.util.Lib.Random(101);
                    if (rnd <= skill.moveRatio_ + bonus)
                    {
                        return skill;
                    }
                }
            }
            if (0 < vec[1].Size())
            {
                bool isDamagedAlly = false;
                bool isSpeedUpOnAll = false;
                // Scans all living members of the fighter's own group, in every line.
                // isSpeedUpOnAll becomes true if any living member has no active speed-up.
                for (int i = 0; i < group_.line_.Length; i++)
                {
                    for (int j = 0; j < group_.line_[i].Size(); j++)
                    {
                        DeckFighter fighter = (DeckFighter)group_.line_[i].ElementAt(j);
                        if (fighter.crew_.IsDead())
                        {
                            continue;
                        }
                        if (!fighter.crew_.IsHPMax())
                        {
                            isDamagedAlly = true;
                        }
                        if (fighter.speedUpTime_ <= 0)
                        {
                            isSpeedUpOnAll = true;
                        }
                    }
                }
                // A weapon of type 1 doubles every support skill's chance. For example, moveRatio_
                // 25 needs a roll of 50 or less.
                int bonus = 1;
                if (crew_ is Character)
                {
                    data.EquipData rightWeapon = ((Character)crew_).GetEquipWeapon();
                    if (rightWeapon != null && (int)rightWeapon.type_ == 1)
                    {
                        bonus = 2;
                    }
                }
                for (int j = 0; j < vec[1].Size(); j++)
                {
                    data.Skill skill = (data.Skill)vec[1].ElementAt(j);
                    // The first support skill whose roll passes settles the outcome. A heal (type
                    // 3) needs a damaged ally, and a speed-up (type 4) needs a member without a
                    // speed-up. Otherwise null is returned and later skills are not tried.
                    if (ext.util.Lib.Random(101) <= skill.moveRatio_ * bonus)
                    {
                        if (skill.type_ == 3)
                        {
                            if (isDamagedAlly)
                            {
                                return skill;
                            }
                        }
                        if (skill.type_ == 4)
                        {
                            if (isSpeedUpOnAll)
                            {
                                return skill;
                            }
                        }
                        return null;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Every fighter moves at its group's pace.
        /// </summary>
        public override float GetMoveSpeed()
        {
            return group_.GetRapid();
        }
        /// <summary>
        /// Movement speed always comes from group_.GetRapid(), so members of a group move together.
        /// </summary>
        public bool Move(float x, float y, float rapid)
        {
            return MoveBase(x, y, group_.GetRapid());
        }
        /// <summary>
        /// Item lifetime tick: it returns false once itemBreakTime_ exceeds 2400, which happens on
        /// tick 2401, and the caller uses that to drop the item.
        /// </summary>
        public override bool Update(int index)
        {
            itemBreakTime_++;
            if (ITEM_BREAK_TIME < itemBreakTime_)
            {
                return false;
            }
            return true;
        }
        public override void Control(int index)
        {
        }
        /// <summary>
        /// The one-argument form does nothing here; battle fighters run through the four-argument
        /// Script.
        /// </summary>
        internal override bool Script(int thisIndex)
        {
            return false;
        }
        /// <summary>
        /// Processes the command queue for one tick. A command that finishes is removed and the
        /// loop moves straight on to the next. A command that needs more ticks returns true and
        /// stays at index 0. Returning false signals Update that the fighter is leaving play. The
        /// finally block guarantees that EndScript pairs with StartScript on every exit path,
        /// including exceptions.
        /// </summary>
        public bool Script(int thisIndex, BattleGroup target, bool front, bool battle)
        {
            try
            {
                for (; script_.Size() > 0; )
                {
                    int[] script = StartScript();
                    int command = script[0];
                    switch (command)
                    {
                        case SCR_MOVE:
                            {
                                // Removed once MoveBase reports arrival; until then the fighter
                                // keeps moving and the tick ends.
                                if (Move(script[1], script[2], script[3]))
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        case SCR_WAIT:
                            {
                                // A wait of w runs w+1 ticks, because removal happens only once
                                // the counter goes below 0.
                                script[1] -= 1;
                                if (script[1] < 0)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        case SCR_DIR:
                            {
                                // Takes no time: the facing is set and the next command runs in
                                // the same tick.
                                dir_ = script[1];
                                script_.RemoveElementAt(0);
                                continue;
                            }

                        case SCR_DELAY_MOVE:
                            {
                                // Counts down script[1] first and only then starts moving toward
                                // (script[2], script[3]). The command remains until arrival.
                                script[1]--;
                                if (script[1] < 0)
                                {
                                    if (Move(script[2], script[3], 0))
                                    {
                                        script_.RemoveElementAt(0);
                                        continue;
                                    }
                                }
                                return true;
                            }

                        // Layout: [1] phase, [2] seb head or -1, [3] frame and hit counter for
                        // HitScript, [4] skill id, [5] wind-up ticks. Phase 0 sets up, phase 1
                        // winds up (skills only) and phase 2 plays the hit.
                        case SCR_ATTACK:
                            {
                                data.Skill skill = null;
                                if (ext.util.Lib.CheckLength((object[])ScriptObjectBase.apdat_.skillList_, script[4]))
                                {
                                    skill = ScriptObjectBase.apdat_.skillList_[script[4]];
                                }
                                // The attack is dropped without effect outside battle, when the
                                // target group is busy or not in state 4, when its front line is
                                // all dead, or when the attacker's own group has pending commands.
                                if (target == null || !battle)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                if (0 < target.script_.Size() || target.state_ != 4)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                if (target.IsFrontAllDead())
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                if (0 < group_.script_.Size())
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                // frame_ follows the counter HitScript uses, so the pose matches
                                // the hit timing.
                                frame_ = script[3];
                                // Setup runs once. Skill types 0, 1 and 2 map to attack types 1, 2
                                // and 3, and plain attacks stay 0 unless a character's extra skill
                                // 9 check turns them into type 1.
                                if (script[1] == 0)
                                {
                                    int attackType = 0;
                                    if (skill != null)
                                    {
                                        if (skill.type_ == 0) attackType = 1;
                                        if (skill.type_ == 1) attackType = 2;
                                        if (skill.type_ == 2) attackType = 3;
                                    }
                                    if (crew_.type_ == 0)
                                    {
                                        if (attackType == 0)
                                        {
                                            Character c = (Character)crew_;
                                            if (c.CheckMoveExSkill(9, c.GetEquipWeapon()))
                                            {
                                                attackType = 1;
                                            }
                                        }
                                        // The chosen motion seb is stored both in script[2],
                                        // marking setup as done for phase 2, and in overwriteSeb_,
                                        // so drawing and frame counting use it.
                                        overwriteSeb_ = script[2] = ((Character)crew_).GetMotionSebHead(attackType == 1, false) + dir_;
                                    }
                                    else if (crew_.type_ == 1)
                                    {
                                        overwriteSeb_ = script[2] = ((Monster)crew_).GetAttackSebHead(attackType) + dir_;
                                    }
                                    // Plain attacks go straight to the hit phase. A skill costs
                                    // its SP here, floored at 0, and moves to the wind-up phase.
                                    script[1] = 2;
                                    if (skill != null)
                                    {
                                        crew_.battleSP_ = (bririlin.unity.secure.XInt)((int)crew_.battleSP_ - skill.GetUseSP(crew_));
                                        if ((int)crew_.battleSP_ < 0)
                                        {
                                            crew_.battleSP_ = (bririlin.unity.secure.XInt)0;
                                        }
                                        script[1] = 1;
                                        script[5] = 0;
                                    }
                                }
                                else if (script[1] == 1)
                                {
                                    script[5]++;
                                    // The wind-up lasts six ticks, because phase 2 starts after
                                    // script[5] passes 5.
                                    if (5 < script[5])
                                    {
                                        script[1] = 2;
                                    }
                                }
                                else if (script[1] == 2)
                                {
                                    // If no seb was set up (script[2] still -1) the attack is
                                    // dropped. Otherwise HitScript advances it, and the command
                                    // ends when script[3] is back at 0.
                                    if (script[2] != -1)
                                    {
                                        HitScript(skill, script, 2, 3, target);
                                        if (script[3] == 0)
                                        {
                                            script_.RemoveElementAt(0);
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        script_.RemoveElementAt(0);
                                        continue;
                                    }
                                }
                                return true;
                            }

                        // Holds the chosen skill id in script[2] while a timer drains. On expiry
                        // it queues the real attack or magic, removes itself, and the loop then
                        // starts that command in the same tick.
                        case SCR_ACTION:
                            {
                                if (target == null || !battle)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                // script[1] is lowered each tick by GetActionSpeed, so faster
                                // fighters act sooner.
                                script[1] -= GetActionSpeed();
                                if (script[1] < 0)
                                {
                                    data.Skill skill = null;
                                    if (ext.util.Lib.CheckLength((object[])ScriptObjectBase.apdat_.skillList_, script[2]))
                                    {
                                        skill = ScriptObjectBase.apdat_.skillList_[script[2]];
                                    }
                                    if (skill == null || skill.IsAttackSkill())
                                    {
                                        AddCommandAttack(skill == null ? -1 : skill.id_);
                                    }
                                    else if (skill.IsMagicSkill())
                                    {
                                        AddCommandMagic(skill.id_);
                                    }
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        case SCR_STAN:
                            {
                                // A stunned character is shown in the pinned seb 14+dir_ at frame
                                // 0. Monsters keep their current seb and only the frame is reset.
                                frame_ = 0;
                                if (crew_.type_ == 0)
                                {
                                    overwriteSeb_ = 14 + dir_;
                                }
                                script[1] -= 1;
                                if (script[1] < 0)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        // Layout: [1],[2] target offset, [3],[4] current arc offset, [5] arc
                        // progress and later burst frame, [6] phase, [7] body visible, [8] spin
                        // counter, [9] landed flag, [10] pause counter, [11] capture ratio, [12]
                        // fisherman. The phases go 0 setup, 1 flight, 2 pause (player characters
                        // only), 3 burst.
                        case SCR_DEAD_EFFECT:
                            {
                                frame_ = 0;
                                // While flying, a character spins: script[8] cycles 0 to 7 and the
                                // facing steps once every two ticks. After landing it uses seb
                                // 46+dir_.
                                if (script[9] == 0)
                                {
                                    if (crew_.type_ == 0)
                                    {
                                        script[8] = (script[8] + 1) % 8;
                                        int step = (dir_ + script[8] / 2) % 4;
                                        overwriteSeb_ = 14 + step;
                                    }
                                }
                                else if (crew_.type_ == 0)
                                {
                                    overwriteSeb_ = 46 + dir_;
                                }
                                if (script[6] == 0)
                                {
                                    // When no free cell is found, script[1] and [2] stay 0 and the
                                    // body arcs in place.
                                    int[] deadPos = GetDeadPos();
                                    if (deadPos != null)
                                    {
                                        int[] pos = group_.map_.GetCellCenter(deadPos[0], deadPos[1]);
                                        script[1] = pos[0] - (int)x_;
                                        script[2] = pos[1] - (int)y_;
                                    }
                                    // The sound plays only while the player's current map is a
                                    // deck map.
                                    if (ScriptObjectBase.apdat_.player_.GetCurrentMap() is game.map.DeckMap)
                                    {
                                        ScriptObjectBase.apdat_.PlaySe(33);
                                    }
                                    script[6] = 1;
                                }
                                else if (script[6] == 1)
                                {
                                    // Progress grows by 341 per tick toward 4096. 341*12 = 4092,
                                    // so the arc is drawn for 12 ticks and the thirteenth tick
                                    // (4433) ends the flight.
                                    script[5] += 341;
                                    if (4096 <= script[5])
                                    {
                                        script[6] = 3;
                                        // Player characters land with a random facing and a
                                        // randomly chosen balloon, and go through the pause phase;
                                        // everyone else goes straight to the burst.
                                        if (crew_.type_ == 0 && groupType_ == 0)
                                        {
                                            dir_ = ext.util.Lib.Random(4);
                                            script[9] = 1;
                                            int[] comments = new[] { 16, 17 };
                                            SetFukidashi(comments[ext.util.Lib.Random(comments.Length)], 20);
                                            script[6] = 2;
                                        }
                                        script[5] = 0;
                                    }
                                    else
                                    {
                                        int[] petr = new int[2];
                                        // The arc runs from (0,0) to (script[1], script[2])
                                        // through a middle point 60 lower in y than the midpoint,
                                        // giving a hop.
                                        bririlin.unity.graph.Graph.Bezier(0, 0, script[1] / 2, script[2] / 2 - 60, script[1], script[2], script[5], petr);
                                        script[3] = petr[0];
                                        script[4] = petr[1];
                                    }
                                }
                                else if (script[6] == 2)
                                {
                                    // Pauses for 41 ticks, until script[10] passes 40.
                                    script[10]++;
                                    if (40 < script[10])
                                    {
                                        script[6] = 3;
                                    }
                                }
                                else if (script[6] == 3)
                                {
                                    // Loops through the frames of effect 21. script[5] was reset
                                    // to 0, so it reaches 2 on the second tick of the phase.
                                    script[5] = (script[5] + 1) % ScriptObjectBase.apdat_.resEffect_.seb[21].GetMaxFrame();
                                    // At burst frame 2 the body is hidden, enemy deaths are
                                    // logged, and loot is rolled once.
                                    if (script[5] == 2)
                                    {
                                        script[7] = 0;
                                        if (groupType_ == 1)
                                        {
                                            ScriptObjectBase.apdat_.player_.AddBattleLog(crew_, 0);
                                        }
                                        // script[12] selects the analyze item. When none is
                                        // available, a mini drop still happens on half of the
                                        // Random(100) rolls.
                                        int itemID = GetDropItemID(script[12]);
                                        bool rand = itemID != -1;
                                        if (!rand)
                                        {
                                            rand = ext.util.Lib.Random(100) < 50;
                                        }
                                        if (groupType_ == 1)
                                        {
                                            // An enemy character can be captured instead, when the
                                            // roll is at most the capture ratio. The capture item
                                            // is placed where the body landed, and the tick ends
                                            // there.
                                            if (crew_.type_ == 0 && ext.util.Lib.Random(101) <= script[11])
                                            {
                                                if (crew_ is Character)
                                                {
                                                    ((Character)crew_).DivParam();
                                                }
                                                CreateCaptureCrew(ScriptObjectBase.apdat_.player_.dropItems_, crew_, (int)x_ + script[3], (int)y_ + script[4]);
                                                return true;
                                            }
                                            else if (rand)
                                            {
                                                // An analyze item uses dropAnalyzeItemLv_. A mini
                                                // item uses the crew's racial level, which selects
                                                // the drop table row set. Only analyze drops are
                                                // logged.
                                                if (itemID != -1)
                                                {
                                                    CreateAnalyzeItem(ScriptObjectBase.apdat_.player_.dropItems_, itemID, dropAnalyzeItemLv_, (int)x_ + script[3], (int)y_ + script[4]);
                                                }
                                                else
                                                {
                                                    CreateMiniItem(ScriptObjectBase.apdat_.player_.dropItems_, (int)crew_.racialLv_, (int)x_ + script[3], (int)y_ + script[4]);
                                                }
                                                if (itemID != -1)
                                                {
                                                    ScriptObjectBase.apdat_.player_.AddBattleLog(crew_, 2, itemID, (int)crew_.racialLv_);
                                                }
                                            }
                                        }
                                    }
                                    // When the burst wraps back to frame 0 the dead effect ends,
                                    // and false tells Update the fighter is finished.
                                    if (script[5] == 0)
                                    {
                                        script_.RemoveElementAt(0);
                                        return false;
                                    }
                                }
                                return true;
                            }

                        case SCR_IS_DEAD:
                            {
                                frame_ = 0;
                                // Turns the is-dead marker into the full dead effect, passing
                                // capture ratio and fisherman through. The false return stops this
                                // tick.
                                AddCommandDeadEffect(script[1], script[2]);
                                script_.RemoveElementAt(0);
                                return false;
                            }

                        case SCR_MAGIC:
                            {
                                script[2]++;
                                // The spell fires on the eleventh tick, when the counter passes 10
                                // (the value of SCR_NO_ACT_WAIT).
                                if (SCR_NO_ACT_WAIT < script[2])
                                {
                                    data.Skill skill = null;
                                    if (ext.util.Lib.CheckLength((object[])ScriptObjectBase.apdat_.skillList_, script[1]))
                                    {
                                        skill = ScriptObjectBase.apdat_.skillList_[script[1]];
                                    }
                                    if (skill != null)
                                    {
                                        // SP is spent before any counter check, so an interrupted
                                        // spell still costs its SP.
                                        int useSP = skill.GetUseSP(crew_);
                                        crew_.battleSP_ = (bririlin.unity.secure.XInt)((int)crew_.battleSP_ - useSP);
                                        if ((int)crew_.battleSP_ < 0)
                                        {
                                            crew_.battleSP_ = (bririlin.unity.secure.XInt)0;
                                        }
                                        if (target != null)
                                        {
                                            // Characters in the target group that have extra skill
                                            // 41 and at least 50 SP can cancel the spell.
                                            java.util.Vector<FighterBase> supporter = new java.util.Vector<FighterBase>();
                                            for (int i = 0; i < target.line_.Length; i++)
                                            {
                                                for (int j = 0; j < target.line_[i].Size(); j++)
                                                {
                                                    FighterBase ft = (FighterBase)target.line_[i].ElementAt(j);
                                                    if (ft.crew_ is Character && ((Character)ft.crew_).CheckExSkill(41))
                                                    {
                                                        if ((int)ft.crew_.battleSP_ < 50)
                                                        {
                                                            continue;
                                                        }
                                                        supporter.Add(ft);
                                                    }
                                                }
                                            }
                                            // One random qualifying supporter pays 50 SP, floored
                                            // at 0. The caster loses the spell and is stunned for
                                            // 5 ticks, and the loop goes on to the stun it just
                                            // inserted at the front.
                                            if (0 < supporter.Size())
                                            {
                                                FighterBase fs = supporter.ElementAt(ext.util.Lib.Random(supporter.Size()));
                                                fs.crew_.battleSP_ = (bririlin.unity.secure.XInt)((int)fs.crew_.battleSP_ - 50);
                                                if ((int)fs.crew_.battleSP_ < 0)
                                                {
                                                    fs.crew_.battleSP_ = (bririlin.unity.secure.XInt)0;
                                                }
                                                script_.RemoveElementAt(0);
                                                SetFlash();
                                                InsertCommandStan(5);
                                                AddEffectNormal(20);
                                                AddEffectHitInfoCancel();
                                                damageShock_ = 12;
                                                continue;
                                            }
                                        }
                                        // The spell reaches all living members of the caster's
                                        // group in every line, the caster included.
                                        java.util.Vector temp = new java.util.Vector();
                                        for (int i = 0; i < group_.line_.Length; i++)
                                        {
                                            for (int j = 0; j < group_.line_[i].Size(); j++)
                                            {
                                                temp.AddElement(group_.line_[i].ElementAt(j));
                                            }
                                        }
                                        for (int i = 0; i < temp.Size(); i++)
                                        {
                                            DeckFighter f = (DeckFighter)temp.ElementAt(i);
                                            if (f.crew_.IsDead())
                                            {
                                                continue;
                                            }
                                            f.AddEffectNormal((skill.type_ == 3) ? 31 : 33);
                                            if (skill.type_ == 3)
                                            {
                                                // A heal restores 30% of max HP (GetParam(0)), at
                                                // least 5 and at most 50000, and never above max.
                                                // For example, max 400 gives 120, and max 10 gives
                                                // 3, raised to 5.
                                                int max = f.GetParam(0);
                                                int add = max * 30 / 100;
                                                if (add < 5)
                                                {
                                                    add = 5;
                                                }
                                                if (50000 < add)
                                                {
                                                    add = 50000;
                                                }
                                                f.crew_.battleHP_ = (bririlin.unity.secure.XInt)((int)f.crew_.battleHP_ + add);
                                                if (max < (int)f.crew_.battleHP_)
                                                {
                                                    f.crew_.battleHP_ = (bririlin.unity.secure.XInt)max;
                                                }
                                            }
                                            else if (skill.type_ == 4)
                                            {
                                                // A speed-up sets each member's speedUpTime_ to 200.
                                                // ThinkSkill reads this to decide whether another
                                                // speed-up is worthwhile.
                                                f.speedUpTime_ = 200;
                                            }
                                        }
                                    }
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        // Same timer as the action command, but nothing is queued on expiry.
                        // Back-line fighters without a ranged option spend their turn this way.
                        case SCR_NO_ACT_WAIT:
                            {
                                if (target == null || !battle)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                script[1] -= GetActionSpeed();
                                if (script[1] < 0)
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }

                        case SCR_GUARD:
                            {
                                // Guard pins seb 91+dir_ and ends on its sixth tick, when the
                                // counter passes 5.
                                script[1]++;
                                frame_ = 0;
                                overwriteSeb_ = 91 + dir_;
                                if (5 < script[1])
                                {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                                return true;
                            }
                    }
                    // An unknown command id leaves the loop and the method returns true, so that
                    // command stays at the head of the queue.
                    break;
                }
            }
            catch (Exception ex)
            {
                // With the debug flag on, the head command's values are logged as comma-separated
                // text before the exception is rethrown.
                if (bririlin.common.cfg.Config.DEBUG)
                {
                    string s = string.Empty;
                    if (script_.Size() > 0)
                    {
                        int[] script = script_.FirstElement();
                        for (int i = 0; i < script.Length; i++)
                        {
                            if (i != 0)
                            {
                                s += ",";
                            }
                            s += script[i];
                        }
                    }
                    ext.util.Lib.Log("script=" + s);
                }
                throw ex;
            }
            finally
            {
                EndScript();
            }
            return true;
        }
        /// <summary>
        /// Passes every crew in the fighter's own group, in all lines and including dead members,
        /// to GetCaptureRatio.
        /// </summary>
        public override int CaptureRatio(FighterBase target)
        {
            java.util.Vector<Crew> crew = new java.util.Vector<Crew>();
            for (int i = 0; i < group_.line_.Length; i++)
            {
                for (int j = 0; j < group_.line_[i].Size(); j++)
                {
                    DeckFighter d = (DeckFighter)group_.line_[i].ElementAt(j);
                    crew.AddElement(d.crew_);
                }
            }
            return GetCaptureRatio(crew, target);
        }
        public override bool IsBackLine()
        {
            return line_ == DeckFighter.LINE_BACK;
        }
        /// <summary>
        /// A gun that is not light hits one random living fighter in each of the two lines, and
        /// passes the line index in the gunWeight slot. Any other attack hits one random living
        /// front-line fighter. Empty lines are skipped.
        /// </summary>
        public override void DamageNormal(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
        {
            if (gunWeight != -1 && gunWeight != data.EquipData.WEIGHT_LIGHT)
            {
                for (int i = 0; i < 2; i++)
                {
                    java.util.Vector vec = ((BattleGroup)target).GetLiveLine(i);
                    if (0 < vec.Size())
                    {
                        ColDamage((FighterBase)vec.ElementAt(ext.util.Lib.Random(vec.Size())), damage, effectSeb, weight, isDiv, i, bowWeight, -1);
                    }
                }
            }
            else
            {
                java.util.Vector vec = ((BattleGroup)target).GetLiveFrontLine();
                if (0 < vec.Size())
                {
                    ColDamage((FighterBase)vec.ElementAt(ext.util.Lib.Random(vec.Size())), damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
                }
            }
        }
        /// <summary>
        /// Same targeting as DamageNormal, done twice. Each pick is independent, so the same
        /// fighter can be hit twice.
        /// </summary>
        public override void DamageDouble(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
        {
            if (gunWeight != -1 && gunWeight != data.EquipData.WEIGHT_LIGHT)
            {
                for (int j = 0; j < 2; j++)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        java.util.Vector vec = ((BattleGroup)target).GetLiveLine(i);
                        if (0 < vec.Size())
                        {
                            ColDamage((FighterBase)vec.ElementAt(ext.util.Lib.Random(vec.Size())), damage, effectSeb, weight, isDiv, i, bowWeight, -1);
                        }
                    }
                }
            }
            else
            {
                java.util.Vector vec = ((BattleGroup)target).GetLiveFrontLine();
                if (0 < vec.Size())
                {
                    for (int i = 0; i < 2; i++)
                    {
                        ColDamage((FighterBase)vec.ElementAt(ext.util.Lib.Random(vec.Size())), damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
                    }
                }
            }
        }
        /// <summary>
        /// Hits every living front-line fighter of the target.
        /// </summary>
        public override void DamageFront(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
        {
            java.util.Vector vec = ((BattleGroup)target).GetLiveFrontLine();
            for (int index = 0; index < vec.Size(); index++)
            {
                FighterBase f = (FighterBase)vec.ElementAt(index);
                ColDamage(f, damage, effectSeb, weight, isDiv, gunWeight, bowWeight, -1);
            }
        }
        /// <summary>
        /// Monsters choose the effect seb from their attribute: 39, 41, 43, 45 or 47 for attributes
        /// 0 to 4, and 3 for any other. A witch front uses 49, and everyone else keeps the given
        /// seb. Every entry in every target line is passed to ColDamage, with 1 as the last
        /// argument for back-line fighters.
        /// </summary>
        public override void DamageAll(int damage, int effectSeb, int weight, object target, bool isDiv, int gunWeight, int bowWeight)
        {
            java.util.Vector[] line = ((BattleGroup)target).line_;
            int seb = effectSeb;
            if (crew_ is Monster)
            {
                seb = 3;
                int attri = (int)((Monster)crew_).GetModel().attribute_;
                if (attri == 0) seb = 39;
                if (attri == 1) seb = 41;
                if (attri == 2) seb = 43;
                if (attri == 3) seb = 45;
                if (attri == 4) seb = 47;
            }
            else if (IsWitchFront())
            {
                seb = 49;
            }
            for (int i = 0; i < line.Length; i++)
            {
                for (int j = 0; j < line[i].Size(); j++)
                {
                    bool div = isDiv;
                    DeckFighter d = (DeckFighter)line[i].ElementAt(j);
                    ColDamage((FighterBase)line[i].ElementAt(j), damage, seb, weight, div, gunWeight, bowWeight, (d.IsBackLine()) ? 1 : 0);
                }
            }
        }
        /// <summary>
        /// Gives knowledge experience to living characters in the fighter's own group by weapon
        /// range. No weapon or range 0 goes to kind 0, range 4 to kind 1, and range 2 splits the
        /// experience. Monsters and other ranges get nothing.
        /// </summary>
        public override void AddKonwExp(int exp)
        {
            for (int i = 0; i < group_.line_.Length; i++)
            {
                java.util.Vector vec = group_.line_[i];
                for (int j = 0; j < vec.Size(); j++)
                {
                    DeckFighter d = (DeckFighter)vec.ElementAt(j);
                    if (d.crew_.IsDead())
                    {
                        continue;
                    }
                    if (d.crew_ is Character)
                    {
                        data.EquipData ed = ((Character)d.crew_).GetEquipWeapon();
                        if (ed == null || ed.GetAttackRange() == 0)
                        {
                            d.crew_.AddKnowExp(0, exp);
                        }
                        else if (ed.GetAttackRange() == 2)
                        {
                            // Integer halves drop the remainder. For example, 7 exp gives 3 to
                            // each kind.
                            d.crew_.AddKnowExp(0, exp / 2);
                            d.crew_.AddKnowExp(1, exp / 2);
                        }
                        else if (ed.GetAttackRange() == 4)
                        {
                            d.crew_.AddKnowExp(1, exp);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Finds a random free cell near the group's cell (ax_, ay_) for a body to land on. It
        /// searches outward in growing squares up to 99 cells out and returns {ax, ay}, or null if
        /// nothing qualifies.
        /// </summary>
        private int[] GetDeadPos()
        {
            // workFlag_ marks visited cells. It is cleared before the search and again in finally,
            // so the flags are left clear even if the search throws.
            group_.map_.ClearWorkFlag();
            try
            {
                for (int i = 1; i < 100; i++)
                {
                    java.util.Vector vec = new java.util.Vector();
                    game.map.DeckChip[][] field = group_.map_.mapchips_;
                    for (int y = -i; y < i + 1; y++)
                    {
                        for (int x = -i; x < i + 1; x++)
                        {
                            int ax = group_.ax_ + x;
                            int ay = group_.ay_ + y;
                            // Map cell (0,0) is never a candidate.
                            if (ax == 0 && ay == 0)
                            {
                                continue;
                            }
                            if (0 <= ay && ay < field.Length && 0 <= ax && ax < field[ay].Length)
                            {
                                game.map.DeckChip chip = field[ay][ax];
                                // Cells seen in an earlier, smaller square already have workFlag_
                                // 0 and are skipped. Each pass therefore adds only the new outer
                                // ring, and a rejected cell is never retried.
                                if (chip.workFlag_ == 0)
                                {
                                    continue;
                                }
                                chip.workFlag_ = 0;
                                // A candidate must have a floor model and no object on it.
                                if (chip.GetModel() == null || chip.GetObjModel() != null)
                                {
                                    continue;
                                }
                                vec.AddElement(chip);
                            }
                        }
                    }
                    // Candidates are drawn at random from the current ring. Each rejected one is
                    // removed, and the next ring is searched only when the whole ring fails.
                    while (0 < vec.Size())
                    {
                        int j = ext.util.Lib.Random(vec.Size());
                        game.map.DeckChip chip = (game.map.DeckChip)vec.ElementAt(j);
                        bool check = true;
                        // Rejects a cell holding any other group that is not all dead.
                        for (int k = 0; k < ScriptObjectBase.apdat_.player_.battleGroup_.Length && check != false; k++)
                        {
                            java.util.Vector vg = ScriptObjectBase.apdat_.player_.battleGroup_[k];
                            for (int l = 0; l < vg.Size() && check != false; l++)
                            {
                                BattleGroup g = (BattleGroup)vg.ElementAt(l);
                                if (g == group_)
                                {
                                    continue;
                                }
                                if (!g.IsAllDead() && g.ax_ == chip.GetAX() && g.ay_ == chip.GetAY())
                                {
                                    check = false;
                                    break;
                                }
                            }
                        }
                        // Rejects a cell already holding a dropped item; item positions are mapped
                        // through the player's current ship deck.
                        for (int k = 0; k < ScriptObjectBase.apdat_.player_.dropItems_.Size(); k++)
                        {
                            DeckFighter d = (DeckFighter)ScriptObjectBase.apdat_.player_.dropItems_.ElementAt(k);
                            int[] pc = ScriptObjectBase.apdat_.player_.currentShip_.GetShip().deck_.GetCellLocation(d.x_, d.y_);
                            if (chip.GetAX() == pc[0] && chip.GetAY() == pc[1])
                            {
                                check = false;
                                break;
                            }
                        }
                        // Rejects a cell where a body from a group in battleGroup_[0] is currently
                        // flying or resting during its dead effect, using that body's arc offset.
                        for (int k = 0; k < ScriptObjectBase.apdat_.player_.battleGroup_[0].Size() && check != false; k++)
                        {
                            BattleGroup g = (BattleGroup)ScriptObjectBase.apdat_.player_.battleGroup_[0].ElementAt(k);
                            for (int l = 0; l < g.deadFighter_.Size() && check != false; l++)
                            {
                                DeckFighter d = (DeckFighter)g.deadFighter_.ElementAt(l);
                                int[] s = d.GetFirstScript();
                                if (s == null || s[0] != SCR_DEAD_EFFECT)
                                {
                                    continue;
                                }
                                int[] pc = group_.map_.GetCellLocation(d.x_ + s[3], d.y_ + s[4]);
                                if (pc[0] == chip.GetAX() && pc[1] == chip.GetAY())
                                {
                                    check = false;
                                    break;
                                }
                            }
                        }
                        if (check)
                        {
                            return new[] { chip.GetAX(), chip.GetAY() };
                        }
                        vec.RemoveElementAt(j);
                    }
                }
            }
            finally
            {
                group_.map_.ClearWorkFlag();
            }
            return null;
        }
        public void AddCommandMove(int x, int y)
        {
            // Speed 0 here only fills the array slot; Move always uses the group's speed.
            AddCommand(new[] { SCR_MOVE, x, y, 0 });
        }
        public void AddCommandMove(int x, int y, int rapid)
        {
            AddCommand(new[] { SCR_MOVE, x, y, rapid });
        }
        public void AddCommandWait(int wait)
        {
            AddCommand(new[] { SCR_WAIT, wait });
        }
        public void AddCommandDir(int dir)
        {
            AddCommand(new[] { SCR_DIR, dir });
        }
        public void AddCommandDelayMove(int delay, int x, int y)
        {
            AddCommand(new[] { SCR_DELAY_MOVE, delay, x, y });
        }
        public void AddCommandAttack(int skillID)
        {
            // Starts in phase 0 with no seb chosen yet (-1), counter 0 and wind-up 0. See the
            // attack case for the layout.
            AddCommand(new[] { SCR_ATTACK, 0, -1, 0, skillID, 0 });
        }
        public void AddCommandAction(int skillID)
        {
            // The delay comes from GetRatioValue over 3750 with 80 and 120, and is drained each
            // tick by GetActionSpeed.
            AddCommand(new[] { SCR_ACTION, ext.util.Lib.GetRatioValue(15 * 250, 80, 120), skillID });
        }
        /// <summary>
        /// Inserted at the front so the stun interrupts whatever is running. Its length is
        /// maxHP/200 clamped to 1 to 5, times 20 ticks. For example, max HP 600 gives 3, so 60,
        /// which runs 61 ticks.
        /// </summary>
        public override void InsertCommandStan()
        {
            int maxHP = GetParam(0);
            int wait = maxHP / 200;
            if (5 < wait)
            {
                wait = 5;
            }
            if (wait < 1)
            {
                wait = 1;
            }
            script_.InsertElementAt(new[] { SCR_STAN, wait * 20 }, 0);
        }
        /// <summary>
        /// Also placed at the front, with an exact tick count instead of one derived from HP.
        /// </summary>
        public override void InsertCommandStan(int wait)
        {
            script_.InsertElementAt(new[] { SCR_STAN, wait }, 0);
        }
        public void AddCommandMagic(int skillID)
        {
            AddCommand(new[] { SCR_MAGIC, skillID, 0 });
        }
        public void AddCommandDeadEffect(int capRatio, int fisherman)
        {
            // Element 7 starts at 1 so the body stays visible until the burst. All other state
            // starts at 0; see the dead-effect case for the layout.
            AddCommand(new[] { SCR_DEAD_EFFECT, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, capRatio, fisherman });
        }
        public override void AddCommandIsDead(int capRatio, sbyte fisherman)
        {
            // Only a marker: when Script reaches it, it becomes the dead effect carrying the same
            // capture ratio and fisherman value.
            AddCommand(new[] { SCR_IS_DEAD, capRatio, fisherman });
        }
        public void AddCommandNoActWait()
        {
            AddCommand(new[] { SCR_NO_ACT_WAIT, ext.util.Lib.GetRatioValue(15 * 250, 80, 120) });
        }
        public override void InsertCommandGuard()
        {
            // Inserted at the front so the guard pose runs at once.
            script_.InsertElementAt(new[] { SCR_GUARD, 0 }, 0);
        }
        /// <summary>
        /// Writes the base state, then this class's fields in a fixed order that Load reads back. A
        /// captured crew is preceded by marker 0 and its type, and its absence is written as marker
        /// 1.
        /// </summary>
        public void Save(java.io.OutputStream os)
        {
            SaveBase(os);
            bririlin.unity.util.StreamUtil.WriteByte(os, line_);
            bririlin.unity.util.StreamUtil.WriteInt(os, showSignalTime_);
            bririlin.unity.util.StreamUtil.WriteInt(os, itemType_);
            bririlin.unity.util.StreamUtil.WriteInt(os, itemID_);
            bririlin.unity.util.StreamUtil.WriteInt(os, itemLv_);
            bririlin.unity.util.StreamUtil.WriteInt(os, itemCatchHumanID_);
            bririlin.unity.util.StreamUtil.WriteInt(os, itemBreakTime_);
            if (itemCapture_ != null)
            {
                bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)0);
                bririlin.unity.util.StreamUtil.WriteInt(os, itemCapture_.type_);
                itemCapture_.Save(os);
            }
            else
            {
                bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)1);
            }
            bririlin.unity.util.StreamUtil.WriteByte(os, isItemObj_);
            bririlin.unity.util.StreamUtil.WriteInt(os, showRareTime_);
        }
        /// <summary>
        /// Must read exactly what Save wrote, in the same order. group_ is set from the argument
        /// because it is not stored in the stream.
        /// </summary>
        public void Load(BattleGroup group, java.io.InputStream @in)
        {
            LoadBase(@in);
            group_ = group;
            line_ = bririlin.unity.util.StreamUtil.ReadByte(@in);
            showSignalTime_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            itemType_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            itemID_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            itemLv_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            itemCatchHumanID_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            itemBreakTime_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
            // Marker 0 means a captured crew follows. Its type picks Character (0) or Monster (1)
            // before that crew loads its own data.
            if (bririlin.unity.util.StreamUtil.ReadByte(@in) == 0)
            {
                int captureType = bririlin.unity.util.StreamUtil.ReadInt(@in);
                if (captureType == 0)
                {
                    itemCapture_ = new Character();
                }
                if (captureType == 1)
                {
                    itemCapture_ = new Monster();
                }
                itemCapture_.Load(@in, null);
            }
            isItemObj_ = bririlin.unity.util.StreamUtil.ReadByte(@in);
            showRareTime_ = bririlin.unity.util.StreamUtil.ReadInt(@in);
        }
        public void LoadFinal()
        {
            LoadFinalBase();
            if (loadFinalTmp_ == null)
            {
                return;
            }
            loadFinalTmp_ = null;
        }
        public override void ChangeState(int state)
        {
        }
        public override int StanScrID()
        {
            return SCR_STAN;
        }
        /// <summary>
        /// True only when this fighter is in the group's front line list (index LINE_FRONT).
        /// </summary>
        public override bool IsFrontLine()
        {
            for (int i = 0; i < group_.line_.Length; i++)
            {
                if (i != DeckFighter.LINE_FRONT)
                {
                    continue;
                }
                if (group_.line_[i].IndexOf(this) != -1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
