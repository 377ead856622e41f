/*
 * Drives a scripted visitor that leaves its wharf area, walks through the player's ship to a shop,
 * waits in that shop's queue, pays money and area experience, and then either picks another shop
 * or walks home and removes itself. Each frame, Update runs Script, which takes commands from
 * script_. Each command is an int array with its opcode in element 0, and Script changes the
 * remaining elements in place as progress counters. Moving commands call Move, which leaves a
 * velocity that Update applies once and then clears. Map changes between the wharf, the deck and
 * interior levels are multi-step commands: they insert sub-commands at the head of script_ and
 * advance their own step field. Drawing reads shared buffers from GetDrawPos and GetHeight, and
 * Save and Load must keep the same field order, with the map resolved later by DeserializeFinal.
 */
using System;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graph;
using ext.util;
using java.io;
using java.lang;
using java.util;
using Math = System.Math;
using Object = System.Object;
using game.map;
using data;

namespace game {

    public class Merchant : ScriptObjectBase {

        /// <summary>
        /// Handed to MapBase.MoveStart as the move type through ConvMoveType, so it shapes the
        /// paths that route commands produce. Load restores it from the save stream.
        /// </summary>
        public int moveState_ = 1;
        /// <summary>
        /// Vertical offset that MoveStart adds to the target y when the merchant already stands on
        /// it. The same amount is used as the route offset on maps whose baseType_ is 1.
        /// </summary>
        public const int humanMoveOffset_ = 10;
        /// <summary>
        /// Per-frame vertical offsets for the money number drawn during the payment step of
        /// SCR_VISIT_ACTION, indexed by the command's timer s[3]. The values climb from 2 to 6 and
        /// fall back to 0, so the number hops up and settles. Its length of 18 also sets how long
        /// the payment step lasts.
        /// </summary>
        private static readonly int[] jumpTable_ = new int[] { 2, 3, 4, 5, 6, 6
            , 6, 5, 4, 3, 2, 1, 0, 0, 0, 0, 0, 0
        };
        public const int STATE_NORMAL = 0;
        /// <summary>
        /// Opcodes stored in element 0 of each script entry. The elements that follow hold that
        /// command's parameters and, for multi-step commands, a step number and scratch values that
        /// Script overwrites while the command runs.
        /// </summary>
        public const int SCR_MOVE = 0;
        public const int SCR_MOVE_STEP = 1;
        public const int SCR_MOVE_ROUTE = 2;
        public const int SCR_MOVE_ACL = 3;
        public const int SCR_ROTATE = 4;
        public const int SCR_STATE = 5;
        public const int SCR_REMOVE = 6;
        public const int SCR_WAIT = 7;
        public const int SCR_ANIMATION = 8;
        public const int SCR_FUKIDASHI = 9;
        public const int SCR_HIDE = 10;
        public const int SCR_MOVE_MARGIN = 11;
        public const int SCR_CHANGE_MAP_DECK_TO_WHARF = 12;
        public const int SCR_CHANGE_MAP_ROUTE = 13;
        public const int SCR_CHANGE_MAP_UPPER_ROOM = 14;
        public const int SCR_CHANGE_MAP_DOWN_ROOM = 15;
        public const int SCR_CHANGE_MAP_DECK_TO_ROOM = 16;
        public const int SCR_CHANGE_MAP_WHARF_TO_DECK = 17;
        /// <summary>
        /// Opcodes from 200 up belong to the shop-visit flow: queue setup, waiting in the queue and
        /// the purchase action at the counter.
        /// </summary>
        public const int SCR_VISIT_QUEUE = 200;
        // 位置へ移動を待つ
        public const int SCR_VISIT_QUEUE_WAIT = 201;
        public const int SCR_VISIT_ACTION = 202;
        public const int SCR_GO_VISIT_POS = 203;
        public const int SCR_STAIRWAY_FRONT_DOWN = 206;
        /// <summary>
        /// Base walking speed in pixels per frame before the map and chip multipliers in
        /// GetMoveSpeed. The same value is reused as DEFAULT_SPEED.
        /// </summary>
        public const float BASE_SPEED = 2.23f;
        public int areaID_ = 0;
        public int modelID_ = 0;
        public int flag_ = 0;
        /// <summary>
        /// Frames for which Visible reports hidden even when hide_ is set. Update counts it down by
        /// one per frame until it reaches 0, and Save and Load keep it.
        /// </summary>
        private int hideCount_ = 0;

        public Merchant() {
            _init();
        }
        /// <summary>
        /// Full setup for a merchant that belongs to a wharf area. The parameterless constructor
        /// only runs the basic _init, so it leaves script_, modelID_ and the animation timers unset
        /// until Load or other code fills them.
        /// </summary>
        public Merchant(int areaID) {
            _init(areaID);
        }
        public new const float DEFAULT_SPEED = BASE_SPEED;
        public new const int SIDE_STEP = 4;
        /// <summary>
        /// Map the merchant currently walks on. Positions in x_ and y_ are local to this map, and
        /// GetDrawPos adds the map's parent offset to them. When it is null, Update assigns the
        /// player's wharf map and skips that frame.
        /// </summary>
        public game.map.MapBase map_;
        public int processStep_ = 0;
        private const int TOFF = 4;
        /// <summary>
        /// Debug-only trail of move targets. AddCommandMove appends to it, and SCR_MOVE and
        /// SCR_MOVE_MARGIN drop its first entry when a move completes, so it stays in step with
        /// pending moves while Config.DEBUG is on.
        /// </summary>
        public java.util.Vector moveLineCheck_;
        private int loopFrame_ = 0;
        public bool rise_;
        public int riseHeight_;

        /// <summary>
        /// Direction of the shop queue, passed to GetVisitOrderPosition. On arrival at a queue slot
        /// the merchant turns to face the opposite way.
        /// </summary>
        public sbyte visitQueueDir_ = (sbyte)0;
        public short visitModelID_ = (short)(-1);
        public short visitChipAx_ = (short)(-1);
        public short visitChipAy_ = (short)(-1);
        public short visitLevel_ = (short)(-1);
        /// <summary>
        /// Slot in the shop queue, where 0 is the front and -1 means no slot has been assigned yet.
        /// SCR_VISIT_QUEUE_WAIT assigns it and shifts it forward, and other merchants can decrement
        /// it while compacting the queue.
        /// </summary>
        public short visitQueueIndex_ = (short)(-1);
        public short visitBuildIndex_ = (short)(-1);
        /// <summary>
        /// Entries of [level, ax, ay], one per planned visit, written by SetVistQueue.
        /// ReturnVisitQueue tries another shop only while fewer than two entries exist, and
        /// ChoiceShopChip skips cells already listed here.
        /// </summary>
        public java.util.Vector<int[]> visitLog_ = new java.util.Vector<int[]>();
        /// <summary>
        /// Starts at 1. ReturnVisitQueue sets it to 0 when it sends the merchant home, which stops
        /// Update's battle check on the deck from re-running ReturnVisitQueue every frame.
        /// </summary>
        private sbyte modeReturn_ = (sbyte)1;
        /// <summary>
        /// Shared result buffers. GetDrawPos, GetDrawInfo and GetHeight return these same arrays on
        /// every call, so a caller must read or copy the values before the next call overwrites
        /// them.
        /// </summary>
        private int[] getDrawPosTmp_ = new int[2];
        private int[] drawOfs_ = new int[2];
        private int[] drawInfoTmp_ = new int[2];
        private int[] getHeightTmp_ = new int[2];
        public int state_ = STATE_NORMAL;
        private bool drawInfoIsStop_ = false;
        private int drawInfoLongWait_ = 0;
        private static int[] getDropItemTmp_ = new int[3];
        /// <summary>
        /// Sort depth computed by RegistZSort from the map depth at the draw position plus both
        /// values returned by GetHeight.
        /// </summary>
        private int depth_ = 0;

        /// <summary>
        /// Map index triple read by Load. It stays here until DeserializeFinal turns it into map_
        /// and clears it.
        /// </summary>
        private int[] loadFinalMapInfo_ = null;
        /// <summary>
        /// Shared return buffer for MoveStart, holding the last waypoint written.
        /// </summary>
        private int[] moveStart_tmp = new int[2];
        /// <summary>In the camera's view this frame.</summary>
        public bool isViewArea_ = true;

        /// <summary>A fresh merchant: shown, no balloon or pose, standing still.</summary>
        private void _init() {
            hide_ = 1;
            fukidashiNo_ = -1;
            overwriteSeb_ = -1;
            vx_ = 0;
            vy_ = 0;
        }

        /// <summary>Starts the merchant's walk animation and balloon time afresh.</summary>
        private void _setup() {
            frame_ = 0;
            fukidashiTime_ = 0;
            fukidashiTimeMax_ = 20;
        }

        /// <summary>
        /// Looks up the sprite model from the area block's merchant_ field, faces down, creates an
        /// empty command container and resets the state and animation timers.
        /// </summary>
        private void _init(int areaID) {
            _init();
            areaID_ = areaID;
            // areaID_ must be a valid index into wharfAreaList_, because the model comes from that
            // area's block here. Later code also uses areaID_ to find the home wharf chip and to
            // credit experience.
            modelID_ = apdat_.wharfAreaList_[areaID].GetBlock().merchant_;
            dir_ = DIR.DOWN;
            // Starts with an empty command list. Update returns false, and so removes the
            // merchant, on any frame where script_ is still empty, so commands must be added
            // before the first update.
            script_ = new ext.util.CacheArray<int[]>();
            ChangeState(STATE_NORMAL);
            _setup();
        }

        /// <summary>
        /// Convenience overload that takes x and y from pos[0] and pos[1].
        /// </summary>
        public void SetPosition(int[] pos, int dir)
        {
            SetPosition(pos[0], pos[1], dir);
        }

        /// <summary>
        /// Converts the map-local draw position to screen space. On a deck it adds the parent
        /// ship's position, on the wharf it adds the wharf parent's x_ and y_, and interior maps or
        /// a null map add nothing. The result lives in getDrawPosTmp_ and is overwritten by the
        /// next call, including the call that GetHeight makes internally.
        /// </summary>
        public int[] GetDrawPos() {
            getDrawPosTmp_[0] = drawX_;
            getDrawPosTmp_[1] = drawY_;
            // With no map the raw drawX_ and drawY_ are returned unchanged.
            if (map_ != null) {
                if (map_ is game.map.DeckMap) {
                    getDrawPosTmp_[0] += (int)((game.map.DeckMap)map_).
                        parentShip_.GetX();
                    getDrawPosTmp_[1] += (int)((game.map.DeckMap)map_).
                        parentShip_.GetY();
                } else if (map_ is game.map.WharfMap) {
                    getDrawPosTmp_[0] += (int)((game.map.WharfMap)map_).parent_
                        .x_;
                    getDrawPosTmp_[1] += (int)((game.map.WharfMap)map_).parent_
                        .y_;
                }
            }
            return getDrawPosTmp_;
        }

        /// <summary>
        /// Draws either the merchant sprite or, on a wharf chip with no model, the boat sprite
        /// instead. It also shows the bought goods icon during a short window of the payment step.
        /// </summary>
        public void Draw(bririlin.unity.ui.Graphics g, int px, int py) {
            int[] s = GetFirstScript();
            int scrId = -1;
            if (s != null) {
                scrId = s[0];
            }
            int a = -1;
            a = 0;

            // 画像描画
            ChipBase underChip = GetUnderChip();
            bool drawMerchant = true;
            // A WharfChip whose GetModel returns null gets the boat sprite and the merchant body
            // is not drawn.
            if (underChip != null && underChip is WharfChip) {
                WharfChip wharfChip = (WharfChip)underChip;
                WharfChipModel wharfChipModel = wharfChip.GetModel();
                if (wharfChipModel == null) {
                    drawMerchant = false;
                    DrawBoat(g, px, py);
                }
            }
            if (drawMerchant) {
                int[] drawInfo = GetDrawInfo();
                apdat_.merchantList_[modelID_]
                    .Draw(g, px, py, drawInfo[0], drawInfo[1]);
            }

            // 商人発言
            if (s != null && s[0] == SCR_VISIT_ACTION && s[1] == 1 && s[6] != -1
                && -25 <= s[3] && s[3] < -15) {
                // Drawn only during payment step 1, when goods were taken (s[6] != -1), and while
                // the timer s[3] is in -25..-16. That is the same window in which Script forces
                // pose 4. The offsets use the constant values, so the icon sits at px-19 and
                // py-26.
                apdat_.DrawShopGoods(g, px - 8 - SCR_MOVE_MARGIN, py - SCR_CHANGE_MAP_DECK_TO_ROOM
                    - 10, s[6]);
            }
        }

        /// <summary>
        /// Boat pose index is 5 + dir_ and the frame is fixed at 0, so the boat shows no walk
        /// animation.
        /// </summary>
        private void DrawBoat(Graphics g, int x, int y) {
            apdat_.merchantList_[modelID_].Draw(g, x, y, 5 + dir_, 0);
        }

        /// <summary>
        /// Returns [pose, frame]. The pose is the facing direction unless a script has set
        /// overwriteSeb_. The result is a shared buffer.
        /// </summary>
        private int[] GetDrawInfo() {
            drawInfoTmp_[0] = 0 + dir_;
            drawInfoTmp_[1] = frame_;
            if (overwriteSeb_ != -1) {
                drawInfoTmp_[0] = overwriteSeb_;
            }
            return drawInfoTmp_;
        }

        /// <summary>
        /// Draws overlays above the merchant: the floating money number, the area experience gauge
        /// with its count, and the speech balloon. It does nothing when the merchant is hidden or
        /// has no map.
        /// </summary>
        public void DrawOpt(Graphics g, int ofX, int ofY) {
            if (!Visible()) {
                return;
            }
            if (map_ == null) {
                return;
            }
            // 情報表示
            int[] drawServe = GetHeight();

            // GetHeight is called first because both calls fill shared buffers. drawServe still
            // holds the height after GetDrawPos runs, since the two buffers are separate arrays.
            int[] drawPos = GetDrawPos();
            int drawX = drawPos[0] + ofX;
            // The screen y is raised by the climb height stored in drawH_ (a fixed-point value
            // scaled by 4096) and by the chip height from GetHeight.
            int drawY = drawPos[1] + ofY - drawH_ / 4096
                - drawServe[0];
            int[] s = GetFirstScript();
            int scrID = s != null ? s[0] : -1;
            ChipBase chip = GetUnderChip();
            bool notViewMode = !apdat_.IsViewMode();
            // The overlays below only appear while the current command is SCR_VISIT_ACTION, and
            // which one shows depends on its step in s[1].
            if (s != null && s[0] == SCR_VISIT_ACTION) {
                // During step 1 the money amount s[4] is drawn, raised by jumpTable_[s[3]]. Timer
                // values below 0 or past the table are skipped by the length check, so nothing is
                // drawn while the timer counts up from -30.
                if (s[1] == 1 && Lib.CheckLength(jumpTable_, s[3])) {
                    Lib.DrawCommaNum(g, s[4], drawX,
                        drawY - 32 - jumpTable_[s[3]], 2, (sbyte)1, (sbyte)0);
                }
                if (notViewMode) {
                    // Steps 2 and 3 show the area experience gauge: an icon, a meter filled to exp
                    // as a percentage of needExp_, and either the prize figure or a max-level
                    // marker. The meter is forced to 100 once the area is at max level.
                    if (s[1] == 2 || s[1] == 3) {
                        apdat_.resGame_.DrawSeb(g, drawX - 27, drawY - 32
                            , 65);
                        WharfArea area = apdat_.wharfAreaList_[areaID_];
                        int per = Lib.GetRatio(area.exp_.Get(), area
                            .GetBlockInfo().needExp_);
                        if (area.IsLvMax()) {
                            per = 100;
                        }
                        Lib.DrawMater(g, apdat_.resCom_, 63
                            , drawX - 27 + 19, drawY - 32, per, null);
                        if (area.IsLvMax()) {
                            apdat_.resCom_.DrawSeb(g, drawX - 27 + 19
                                + 12, drawY - 32, 10);
                        } else if (s[1] == 2) {
                            Lib.DrawCommaNum(g, s[5], drawX + 19, drawY - 32
                                , 2, (sbyte)0, (sbyte)1);
                        } else if (s[1] == 3) {
                            // In step 3 the shown figure eases from s[5] down to 0 over 20 frames
                            // using the timer s[3]. This matches Script adding the prize to the
                            // area in 20 eased slices during the same step.
                            Lib
                                .DrawCommaNum(g, Graph.Easing(s[5], 0, 20, s[3]
                                , 100), drawX + 19, drawY - 32, 2, (sbyte)0
                                , (sbyte)1);
                        }
                    }
                }
            }
            bool moveFlag = false;
            if (fukidashiNo_ != -1) {
                int seb = 0;
                // The balloon bobs by fukidashiTime_ / 4 % 8 % 4, a value from 0 to 3 that changes
                // every 4 frames. For example, times 0-3 give 0, 4-7 give 1, and 16-19 give 0
                // again.
                data.Balloon.DrawFukidashi(g, fukidashiNo_, drawX
                    , drawY - 28 + 10 + fukidashiTime_ / 4 % 8 % 4 - seb);
            }
        }

        /// <summary>
        /// Registers the merchant for depth-sorted drawing, but only for the map currently being
        /// sorted. A hidden merchant, or one on another map, is skipped so it is not drawn twice or
        /// on the wrong map.
        /// </summary>
        public void RegistZSort(game.map.MapBase map
            , int index
            , int ofX, int ofY) {
            if (!Visible()) {
                return;
            }
            if (map_ == null) {
                return;
            }
            if (map_ != map) {
                return;
            }
            int[] drawPos = GetDrawPos();
            int[] drawServe = GetHeight();
            drawOfs_[0] = ofX;
            drawOfs_[1] = ofY;
            int[] s = GetFirstScript();
            ChipBase underChip = GetUnderChip();
            // Depth is the map depth at the screen position plus the height and the extra offset
            // from GetHeight. During some stair steps that offset is -10, which lowers the sort
            // depth.
            depth_ = map_.GetDepth(drawPos[0], drawPos[1])
                + drawServe[0]
                + drawServe[1];
            // Queues the object at the screen position lifted by the chip height. The climb height
            // in drawH_ is not subtracted here; DrawOpt does subtract it for the overlay.
            apdat_.InsertGameObject(0
                , 28, index, depth_, 0
                , dir_, drawPos[0] + ofX, drawPos[1] + ofY
                - drawServe[0]);
        }

        /// <summary>
        /// Returns [height, depth offset] in a shared buffer. The height starts from drawH_ / 4096
        /// and adds what the chip under the merchant contributes. On a deck that is wave motion,
        /// chip height and stair ramps; on the wharf it is chip height and sloped chips; inside the
        /// ship only the depth offset changes during stair steps. It calls GetDrawPos, so it
        /// overwrites that buffer too.
        /// </summary>
        public int[] GetHeight() {
            int[] drawPos = GetDrawPos();
            int sz = drawH_ / 4096;
            int[] ofs = new int[2];
            ChipBase underChip = GetUnderChip();
            int[] s = GetFirstScript();
            // On a deck the wave height is subtracted before chip heights are added, so the
            // merchant rides the ship's swell.
            if (map_ is game.map.DeckMap) {
                DeckChip deckChip = (DeckChip)underChip;
                sz -= (int)((game.map.DeckMap)map_).waveHeight_;
                if (underChip != null) {
                    sz += deckChip.GetHeight();
                    // Stair buildings add 2 to the depth offset, and types 4, 5 and 6 turn the
                    // horizontal distance into a percentage of CHIP_H. Type 4 reverses the ramp
                    // direction with 100 - per, and type 6 measures from the parent chip's x over
                    // 50 pixels instead of 25.
                    if (deckChip.building_ != null && deckChip.building_.GetModel().IsStairway()) {
                        ofs[1] += 2;
                        int type = deckChip.building_.GetModel().type_;
                        int dx = deckChip.GetDrawX();
                        if (type == 4 || type == 5)
                        {
                            // The distance is measured from 20 pixels right of the chip's draw x,
                            // across a 25-pixel ramp. The percentage from Lib.GetRatio then scales
                            // CHIP_H.
                            int per = Lib.GetRatio(drawPos[0] - (dx + 20), 25);
                            if (type == 4)
                            {
                                per = 100 - per;
                            }
                            sz += map_.CHIP_H * per / 100;
                            
                        }
                        else if (deckChip.building_.GetModel().type_ == 6)
                        {
                            DeckChip parentChip = deckChip.building_.parentChip_;
                            dx = parentChip.GetDrawX();
                            int per = Lib.GetRatio(drawPos[0] - (dx + 20), 50);
                            sz += map_.CHIP_H * per / 100;
                        }
                    }
                }
            } else if (map_ is game.map.WharfMap) {
                // Wharf chips add their own height. Model type 1 adds up to 32 pixels over a
                // 30-pixel run, measured from the chip's screen x plus 14.
                if (underChip != null) {
                    WharfChip wharfChip = (WharfChip)underChip;
                    WharfChipModel wharfChipModel = wharfChip.GetModel();
                    sz += wharfChip.GetHeight();
                    if (wharfChipModel != null) {
                        if (wharfChipModel.type_ == 1) {
                            int wx = wharfChip.GetDrawX() + (int)((WharfMap)map_).parent_.x_;
                            int per = Lib.GetRatio(drawPos[0] - wx - SCR_CHANGE_MAP_UPPER_ROOM, 30);
                            // When the chip's drawInfo_[1] is 0 or 1, the slope runs the other
                            // way, so the height is taken from 100 - per.
                            if (wharfChip.drawInfo_[1] == 1 || wharfChip.drawInfo_[1] == 0) {
                                per = 100 - per;
                            }
                            sz += 32 * per / 100;
                        }
                    }
                }
                // While SCR_CHANGE_MAP_WHARF_TO_DECK is walking to the deck (step 2), the height
                // is replaced by the last entry of WharfChip.heightList and ignores the chips
                // underneath.
                if (s != null && s[0] == SCR_CHANGE_MAP_WHARF_TO_DECK
                    && s[1] == 2) {
                    sz = WharfChip.heightList[WharfChip.heightList.Length - 1];
                }
            } else if (map_ is game.map.ShipInMap) {
                // Interior maps add no height. They only lower the depth offset by 10 during steps
                // 3 and 4 of going up and steps 1 and 2 of going down, which are the steps walked
                // near the stair cells.
                if (s != null) {
                    if (s[0] == SCR_CHANGE_MAP_UPPER_ROOM) {
                        if (s[1] == 3) {
                            ofs[1] -= 10;
                        }
                        if (s[1] == 4) {
                            ofs[1] -= 10;
                        }
                    } else if (s[0] == SCR_CHANGE_MAP_DOWN_ROOM) {
                        if (s[1] == 1 || s[1] == 2) {
                            ofs[1] -= 10;
                        }
                    }
                }
            }
            getHeightTmp_[0] = sz;
            getHeightTmp_[1] = ofs[1];
            return getHeightTmp_;
        }
        /// <summary>
        /// Runs the command list for one frame. A case that ends with continue has finished or
        /// queued work and lets the next head command run in the same frame. A case that ends with
        /// break leaves the current command at the head for the next frame. Returning false
        /// (SCR_REMOVE) tells Update to remove the merchant, and EndScript runs after every pass
        /// through the finally block.
        /// </summary>
        internal override bool Script(int thisIndex) {
            while (script_.Size() > 0) {
                try {
                    // StartScript supplies the array the switch reads. The switch changes its
                    // elements (step, counters, cached targets) in place, so progress survives
                    // between frames as long as the array stays in script_.
                    int[] a = StartScript();
                    switch (a[0]) {
                        case SCR_MOVE_ROUTE:
                            // SCR_MOVE_ROUTE, gx, gy, rapid, offset 経路探移動
                            MoveStart(a[1], a[2], a[3], a[4]);
                            // The route command expands at once into the plain and sidestep moves
                            // produced by MoveStart, and then removes itself.
                            script_.RemoveElementAt(0);
                            continue;
                        // Move returns true once the merchant has reached the target. Until then
                        // it only sets the velocity for this frame, and the command stays at the
                        // head.
                        case SCR_MOVE:
                            // SCR_MOVE, gx, gy, rapid 指定位置まで移
                            if (Move(a[1], a[2], a[3])) {
                                script_.RemoveElementAt(0);
                                // Keeps the debug trail in step by dropping the target that was
                                // just reached.
                                if (Config.DEBUG && moveLineCheck_ != null 
                                    && 0 < moveLineCheck_.Size()) {
                                    moveLineCheck_.RemoveElementAt(0);
                                }
                                continue;
                            }
                            break;
                        case SCR_MOVE_STEP:
                            // param1_gx param2_gy param3_rapid param4_sideStep param5_non/left/right
                            bool m_step_left = a[4] == 1;
                            // A side value of -1 means automatic: the sidestep goes left when the
                            // merchant currently faces left or right. Otherwise side 1 means left
                            // and 0 means right.
                            if (a[4] == -1) {
                                m_step_left = dir_ == DIR.RIGHT || dir_ == DIR.LEFT;
                            }
                            AddMoveCommand((int)x_, (int)y_, a[1], a[2], a[3], m_step_left);
                            script_.RemoveElementAt(0);
                            continue;
                        // Turns toward a[1], using a[2] as a wait counter. When the current and
                        // target directions differ by 2 in DIR's numbering, it first faces an
                        // in-between direction and holds it for the next frame. For example, with
                        // a[2] = 0 that facing is set, the following frame decrements a[2] to 0,
                        // and the frame after that sets a[1] and removes the command.
                        case SCR_ROTATE:
                            // SCR_ROTATE, dir_, count
                            if (a[2] > 0) {
                                a[2]--;
                            } else {
                                if (System.Math.Abs(dir_ - a[1]) == 2) {
                                    if (dir_ == DIR.UP || dir_ == DIR.DOWN) {
                                        dir_ = DIR.LEFT;
                                    } else {
                                        dir_ = DIR.DOWN;
                                    }
                                    a[2] = 1;
                                } else {
                                    dir_ = a[1];
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }
                            break;
                        // a[2] == 1 goes through ChangeState, which also resets frame_ and
                        // processStep_. Otherwise only state_ is changed.
                        case SCR_STATE:
                            if (a[2] == 1) {
                                ChangeState(a[1]);
                            } else {
                                state_ = a[1];
                            }
                            if (script_.Size() > 0) {
                                script_.RemoveElementAt(0);
                            }
                            continue;
                        case SCR_REMOVE:
                            // SCR_REMOVE
                            return false;
                        // Counts a[1] down once per frame and removes the command when it reaches
                        // 0 or below. A wait of 1 therefore finishes in the same frame it starts,
                        // and a wait of 3 holds for two frames. With a[2] == 1 the walk frame is
                        // held at 0 while waiting.
                        case SCR_WAIT:
                            if (a[2] == 1) {
                                frame_ = 0;
                            }
                            a[1]--;
                            if (a[1] <= 0) {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            break;
                        // Shows pose a[1] and sets frame_ to an incremented a[2] each frame for
                        // a[3] frames. It returns directly so nothing behind it runs. Update
                        // resets overwriteSeb_ every frame, so the pose lasts only while this
                        // command is at the head.
                        case SCR_ANIMATION:
                            overwriteSeb_ = a[1];
                            a[2] = frame_ = a[2] + 1;
                            if (--a[3] <= 0) {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            return true;
                        case SCR_FUKIDASHI:
                            SetFukidashi(a[1], a[2]);
                            script_.RemoveElementAt(0);
                            continue;
                        case SCR_HIDE:
                            hide_ = (sbyte)a[1];
                            script_.RemoveElementAt(0);
                            continue;

                        // The margin a[4] is in hundredths, so 250 gives 2 + 0.5 = 2.5. The
                        // Lib.Length value is compared with that margin squared. Move is only
                        // called while the merchant is outside the margin, and the velocity is
                        // zeroed on finish so no extra step is applied this frame.
                        case SCR_MOVE_MARGIN:
                            // SCR_MOVE_MARGIN, pos_x, pos_y, rapid, sq_margin
                            // paran4_sq_margin 二乗したマージン
                            float fmargin = (a[4] / 100) + ((a[4] % 100) / 100f);
                            long sqlen
                                = Lib.Length(a[1], a[2], (int)x_, (int)y_);
                            if (sqlen <= fmargin * fmargin || Move(a[1], a[2], a[3])) {
                                vx_ = 0f;
                                vy_ = 0f;
                                script_.RemoveElementAt(0);
                                if (Config.DEBUG && moveLineCheck_ != null 
                                    && 0 < moveLineCheck_.Size()) {
                                    moveLineCheck_.RemoveElementAt(0);
                                }
                                continue;
                            }
                            break;
                        // Walks from the deck to the wharf in three steps. Step 0 queues a route
                        // to the deck's first connect point. Step 1 caches the wharf port cell's
                        // centre, shifted by the wharf's x_ and y_, in a[2] and a[3]. Step 2 walks
                        // there and then switches to the wharf map.
                        case SCR_CHANGE_MAP_DECK_TO_WHARF:

                            // The inserted route runs before this command, and step 1 runs on a
                            // later pass once the commands ahead of it have been consumed.
                            if (a[1] == 0) {
                                int[][] conp
                                    = ((game.map.DeckMap)map_).connectPoint_;
                                int[] pos = ((game.map.DeckMap)map_)
                                    .GetCellCenter(conp[0][0], conp[0][1]);
                                InsertCommandMoveRoute(pos[0], pos[1]);
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                WharfMap wharfMap = apdat_.player_.wharf_.wharfMap_;
                                int[] pos = wharfMap
                                    .GetCellCenter(wharfMap.portPoint_[0]
                                    , wharfMap.portPoint_[1]);
                                a[2] = pos[0] + (int)apdat_.player_.wharf_.x_;
                                a[3] = pos[1] + (int)apdat_.player_.wharf_.y_;
                                a[1] = 2;
                            } else if (a[1] == 2) {
                                // On arrival the same wharf offset is subtracted again, so the
                                // position becomes local to the wharf map after SetMap.
                                if (Move(a[2], a[3], 0)) {
                                    SetMap(apdat_.player_.wharf_.wharfMap_);
                                    SetPosition(
                                        a[2]
                                            - (int)apdat_.player_.wharf_
                                                .x_
                                        , a[3]
                                            - (int)apdat_.player_.wharf_
                                                .y_, dir_);
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }
                            break;
                        // Moves toward cell (a[4], a[5]) on the map identified by a[1..3]. If the
                        // merchant is already on that map, it queues a route and finishes.
                        // Otherwise it inserts one map-change command at the head and stays, so
                        // after each change it checks again from the new map. For example, going
                        // from an interior level to the wharf climbs level by level to the deck
                        // and then crosses to the wharf.
                        case SCR_CHANGE_MAP_ROUTE:
                            // SCR_MAP_JUMP, mix, sx, sy, ax, ay, openDoor
                            MapBase jumpMap = apdat_.player_.GetMap(a[1]
                                , a[2], a[3]);
                            if (jumpMap == map_) {
                                int[] pos = map_.GetCellCenter(a[4], a[5]);
                                AddCommandMoveRoute(pos[0], pos[1]);
                                script_.RemoveElementAt(0);
                                continue;
                            } else {
                                // Lower interior level numbers are higher up: climbing from level
                                // 0 reaches the deck. So a target level greater than the current
                                // one means going down, and anything else means going up, with
                                // a[6] passed on as the door flag.
                                if (jumpMap is game.map.WharfMap) {
                                    if (map_ is game.map.DeckMap) {
                                        InsertChangeMapDeckToWharf();
                                    } else if (map_ is game.map.ShipInMap) {
                                        InsertCommandChangeMapUpperRoom(0);
                                    }
                                } else if (jumpMap is game.map.ShipInMap) {
                                    if (map_ is game.map.WharfMap) {
                                        InsertCommandChangeMapWharfToDeck();
                                    } else if (map_ is game.map.DeckMap) {
                                        InsertCommandChangeMapDeckToRoom();
                                    } else if (map_ is game.map.ShipInMap) {
                                        if (((game.map.ShipInMap)map_).level_
                                            < ((game.map.ShipInMap)jumpMap).level_) {
                                            InsertCommandChangeMapDownRoom();
                                        } else {
                                            InsertCommandChangeMapUpperRoom((sbyte)a[6]);
                                        }
                                    }
                                } else if (jumpMap is game.map.DeckMap) {
                                    if (map_ is game.map.ShipInMap) {
                                        InsertCommandChangeMapUpperRoom((sbyte)a[6]);
                                    } else if (map_ is game.map.WharfMap) {
                                        InsertCommandChangeMapWharfToDeck();
                                    }
                                }
                            }

                            break;
                        // Climbs from an interior level. Step 0 queues a route to the nearest up
                        // stair. Steps 1 and 2 walk across the stair while drawH_ rises. Arrival
                        // places the merchant either on the deck or on the level above, and steps
                        // 3 and 4 walk off that level's landing.
                        case SCR_CHANGE_MAP_UPPER_ROOM:
                            // SCR_CHANGE_MAP_UPPER_ROOM, step
                            game.map.ShipInMap upperMap_Chip
                                = (game.map.ShipInMap)map_;
                            if (a[1] == 0) {
                                game.map.ShipInChip upperMap_UpperStairway = null;
                                int minlen = int.MaxValue;
                                // The stair is chosen by the smallest Lib.Length to the merchant's
                                // position. The search needs at least one chip in stairwayUpChips_
                                // to have a stair to use.
                                for (int i = 0; i < upperMap_Chip
                                    .stairwayUpChips_.Size(); i++) {
                                    ShipInChip chip = (ShipInChip)upperMap_Chip
                                        .stairwayUpChips_.ElementAt(i);
                                    int len = (int)Lib.Length(x_, y_
                                        , chip.GetDrawX(), chip.GetDrawY());
                                    if (len < minlen) {
                                        minlen = len;
                                        upperMap_UpperStairway = chip;
                                    }
                                }
                                a[2] = upperMap_UpperStairway.GetAX();
                                a[3] = upperMap_UpperStairway.GetAY();
                                int[] pos = upperMap_Chip
                                    .GetCellCenter(a[2], a[3]);
                                InsertCommandMoveRoute(pos[0], pos[1]);
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                int[] center = map_.GetCellCenter(a[2], a[3]);
                                int tx = center[0] + TOFF / 2;
                                int ty = center[1];
                                // Step 1 goes to half a step down-left of the stair cell centre,
                                // which is shifted right by TOFF / 2 = 2 pixels, so the climb
                                // always starts from the same spot.
                                if (Move(tx - map_.STEP_X / 2,
                                    ty + map_.STEP_Y / 2, 0)) {
                                    a[1] = 2;
                                }
                            } else if (a[1] == 2) {
                                int[] center = map_.GetCellCenter(a[2], a[3]);
                                int tx = center[0] + TOFF / 2;
                                int ty = center[1];
                                // Step 2 crosses to half a step up-right. While it is still
                                // walking, the else branch below raises drawH_ in proportion to
                                // how far across it is.
                                if (Move(tx + map_.STEP_X / 2,
                                    ty - map_.STEP_Y / 2, 0)) {
                                    // The climb height is cleared on arrival, because the new
                                    // map's own chip heights take over from here.
                                    drawH_ = 0;
                                    // 商人階段登り切った
                                    if (upperMap_Chip.level_ == 0) {
                                        // Level 0 leads out to the deck. The merchant appears on
                                        // the deck's first door chip facing down, and the door
                                        // opens only when the door flag in a[4] is 0.
                                        DeckMap level0_Chip
                                            = apdat_.player_.currentShip_
                                            .GetShip().deck_;
                                        DeckChip doorChip
                                            = (DeckChip)level0_Chip.doorChips_
                                            .ElementAt(0);
                                        int[] pos = level0_Chip
                                            .GetCellCenter((int)doorChip.GetAX()
                                            , (int)doorChip.GetAY());

                                        if (a[4] == 0) {
                                            doorChip.building_.OpenDoor();
                                        }

                                        SetPosition(pos[0], pos[1], DIR.DOWN);
                                        drawH_ = 0;
                                        SetMap(level0_Chip);
                                    } else if (0 < upperMap_Chip.level_) {
                                        ShipInMap level1_Chip
                                            = apdat_.player_.currentShip_
                                            .GetShip().inMap_[upperMap_Chip.level_
                                            - 1];
                                        int tmpax = 0;
                                        int tmpay = 0;
                                        // The landing on the level above is a corner cell that
                                        // mirrors the stair's corner: column 0 or the last column
                                        // depending on whether a[2] is 0, and row 0 or the last
                                        // row depending on whether a[3] is 0.
                                        if (a[2] == 0) {
                                            if (a[3] != 0) {
                                                tmpay = level1_Chip
                                                    .mapchips_.Length - 1;
                                            }
                                        } else {
                                            tmpax = level1_Chip
                                                .mapchips_[0].Length - 1;
                                            if (a[3] != 0) {
                                                tmpay = level1_Chip.mapchips_
                                                    .Length - 1;
                                            }
                                        }
                                        int[] pos = level1_Chip
                                            .GetCellCenter(tmpax, tmpay);
                                        SetPosition(pos[0], pos[1], DIR.UP);
                                        SetMap(level1_Chip);

                                        // The landing cell is stored in a[2] and a[3] so steps 3
                                        // and 4 can walk from it. continue runs step 3 in the same
                                        // frame.
                                        a[2] = tmpax;
                                        a[3] = tmpay;
                                        a[1] = 3;
                                        continue;

                                    }
                                    script_.RemoveElementAt(0);
                                    continue;
                                } else {
                                    // Height during the climb is (STEP_X - |target x - x|) * 100 /
                                    // STEP_X percent of CHIP_H, stored scaled by 4096. For
                                    // example, if STEP_X were 40 and the merchant were 10 pixels
                                    // short of the target, r would be 75 and drawH_ would be 0.75
                                    // * CHIP_H * 4096.
                                    int maxh = map_.STEP_X;
                                    int r = ((maxh - Math
                                        .Abs(tx + map_.STEP_X / 2
                                        - (int)x_)) * 100) / maxh;
                                    drawH_ = map_.CHIP_H * r / 100;
                                    drawH_ *= 4096;
                                }
                            } else if (a[1] == 3) {
                                // 次ステップ移動・上部屋
                                int[] center = map_.GetCellCenter(a[2], a[3]);
                                // Step 3 walks half a step down-right of the landing centre, and
                                // step 4 then moves 10 pixels below the centre, which ends the
                                // command.
                                int tx = center[0];
                                int ty = center[1];
                                if (Move(tx + map_.STEP_X / 2, ty
                                    + map_.STEP_Y / 2, 0)) {
                                    a[1] = 4;
                                }
                            } else if (a[1] == 4) {
                                int[] center = map_.GetCellCenter(a[2], a[3]);
                                int tx = center[0];
                                int ty = center[1];
                                if (Move(tx, ty + 10, 0)) {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }
                            break;
                        // Goes down one interior level. Step 0 picks the nearest down stair and
                        // routes to it unless the merchant already stands on it. Step 1 steps half
                        // a cell down-right. Step 2 walks onto the stair centre, moves to the
                        // level below and inserts the descent walk. Step 3 removes the command
                        // once that walk has finished.
                        case SCR_CHANGE_MAP_DOWN_ROOM:
                            // 自艦の中部屋に下りる
                            game.map.ShipInMap bottomMap_Chip
                                = (game.map.ShipInMap)map_;
                            if (a[1] == 0) {
                                game.map.ShipInChip upperMap_DownStairway = null;
                                int minlen = int.MaxValue;
                                for (int i = 0; i < bottomMap_Chip
                                    .stairwayDownChips_.Size(); i++) {
                                    ShipInChip chip = (ShipInChip)bottomMap_Chip
                                        .stairwayDownChips_.ElementAt(i);
                                    int len = (int)Lib.Length(x_, y_
                                        , chip.GetDrawX(), chip.GetDrawY());
                                    if (len < minlen) {
                                        minlen = len;
                                        upperMap_DownStairway = chip;
                                    }
                                }
                                a[2] = upperMap_DownStairway.GetAX();
                                a[3] = upperMap_DownStairway.GetAY();
                                ChipBase underChip = GetUnderChip();
                                // The route is skipped when the chip under the merchant is already
                                // the stair cell. This check needs GetUnderChip to return a chip,
                                // so the merchant must be inside the map's bounds.
                                if (underChip.GetAX() != a[2]
                                    || underChip.GetAY() != a[3]) {
                                    int[] pos = bottomMap_Chip
                                        .GetCellCenter(a[2], a[3]);

                                    InsertCommandMoveRoute(pos[0], pos[1]);
                                }
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                int[] center = map_.GetCellCenter(a[2], a[3]);
                                int tx = center[0];
                                int ty = center[1];
                                if (Move(tx + map_.STEP_X / 2, ty
                                    + map_.STEP_Y / 2, 0)) {
                                    a[1] = 2;
                                }

                            } else if (a[1] == 2) {
                                int[] pos = map_.GetCellCenter(a[2], a[3]);
                                if (Move(pos[0], pos[1], 0)) {
                                    game.map.ShipInMap[] tmapchips
                                        = apdat_.player_.currentShip_
                                        .GetShip().inMap_;
                                    game.map.ShipInMap upperMap = null;
                                    // The next level is inMap_[level + 1]. When that index is out
                                    // of range, the last interior map is used instead.
                                    if (Lib.CheckLength(tmapchips
                                        , bottomMap_Chip.level_ + 1)) {
                                        upperMap = tmapchips[
                                            bottomMap_Chip.level_ + 1];
                                    } else {
                                        upperMap = tmapchips[
                                            tmapchips.Length - 1];
                                    }
                                    int upperx = 0;
                                    int uppery = 0;
                                    if (a[2] == 0) {
                                        if (a[3] != 0) {
                                            uppery = upperMap.mapchips_.Length - 1;
                                        }
                                    } else {
                                        upperx = upperMap.mapchips_[0].Length - 1;
                                        if (a[3] != 0) {
                                            uppery = upperMap.mapchips_.Length - 1;
                                        }
                                    }
                                    // The arrival corner uses the same column and row rule as the
                                    // climb. The merchant is placed half a step up-right of it,
                                    // offset by the current map's STEP_X and STEP_Y before SetMap
                                    // replaces map_.
                                    pos = upperMap.GetCellCenter(upperx, uppery);
                                    SetPosition(pos[0] + map_.STEP_X / 2
                                        , pos[1] - map_.STEP_Y / 2
                                        , dir_);
                                    SetMap(upperMap);
                                    // Starts at full chip height so SCR_STAIRWAY_FRONT_DOWN can
                                    // lower it while walking down the stair.
                                    drawH_ = map_.CHIP_H * 4096;
                                    InsertCommandStairwayFrontDown(upperx, uppery);
                                    a[1] = 3;
                                }
                            } else if (a[1] == 3) {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            break;
                        // Enters the ship from the deck. Step 0 routes to the deck's first door
                        // chip. Step 1 opens that door and places the merchant at a random up
                        // stair on interior level 0, at full height, and inserts the descent walk.
                        // Step 2 removes the command after that walk has finished.
                        case SCR_CHANGE_MAP_DECK_TO_ROOM:

                            DeckMap deck = apdat_.player_.currentShip_
                                .GetShip().deck_;
                            DeckChip deckChip
                                = (DeckChip)deck.doorChips_.ElementAt(0);
                            if (a[1] == 0) {
                                int[] pos = deck.GetCellCenter(
                                    (int)deckChip.GetAX()
                                    , (int)deckChip.GetAY());
                                InsertCommandMoveRoute(pos[0], pos[1]);
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                // ドア開け寸前
                                deckChip.building_.OpenDoor();
                                ShipInMap inmap = apdat_.player_.currentShip_
                                    .GetShip().inMap_[0];
                                java.util.Vector stairways
                                    = inmap.stairwayUpChips_;
                                // stairwayUpChips_ on level 0 needs at least one entry, because
                                // Lib.Random is given its size and the result is used as an index.
                                int rnd = Lib
                                    .Random(stairways.Size());
                                ShipInChip stairwayChip
                                    = (ShipInChip)stairways.ElementAt(rnd);
                                SetMap(inmap);
                                int[] pos = inmap.GetCellCenter(
                                    (int)stairwayChip.GetAX(),
                                    (int)stairwayChip.GetAY());
                                // The start position is half a step up-right of the stair centre,
                                // using the STEP sizes of the interior map that SetMap has just
                                // made current.
                                SetPosition(pos[0] + map_.STEP_X / 2
                                    , pos[1] - map_.STEP_Y / 2
                                    , dir_);
                                drawH_ = map_.CHIP_H * 4096;
                                InsertCommandStairwayFrontDown(stairwayChip.GetAX(),
                                    stairwayChip.GetAY());
                                a[1] = 2;
                            } else if (a[1] == 2) {
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            break;
                        // Mirror of the deck-to-wharf walk. The deck connect point's centre has
                        // the wharf offset subtracted in step 1, and on arrival the offset is
                        // added back after switching to the deck map.
                        case SCR_CHANGE_MAP_WHARF_TO_DECK:
                            if (a[1] == 0) {
                                WharfMap wharfMap = (WharfMap)map_;
                                int[] pos
                                    = wharfMap.GetCellCenter(
                                        wharfMap.portPoint_[0],
                                        wharfMap.portPoint_[1]);
                                InsertCommandMoveRoute(pos[0], pos[1]);
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                DeckMap deckMap = apdat_.player_
                                    .currentShip_.GetShip().deck_;
                                int[] conp
                                    = deckMap.connectPoint_[0];
                                int[] pos = deckMap.GetCellCenter(
                                    conp[0], conp[1]);
                                a[2] = pos[0] - (int)apdat_.player_.wharf_.x_;
                                a[3] = pos[1] - (int)apdat_.player_.wharf_.y_;
                                a[1] = 2;
                            } else if (a[1] == 2) {
                                if (Move(a[2], a[3], 0)) {
                                    drawH_ = 0;
                                    SetMap(apdat_.player_.currentShip_
                                    .GetShip().deck_);
                                    SetPosition(a[2]
                                        + (int)apdat_.player_.wharf_.x_
                                        , a[3]
                                            + (int)apdat_.player_.wharf_.y_
                                        , dir_);
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }
                            break;

                        // Sets up the queue target and the commands that follow it, then removes
                        // itself. Unlike most one-shot commands it ends this frame's pass instead
                        // of continuing.
                        case SCR_VISIT_QUEUE:
                            // SCR_VISIT_QUEUE, level, ax, ay
                            SetVistQueue(a[1], a[2], a[3]);
                            script_.RemoveElementAt(0);
                            break;
                        case SCR_VISIT_QUEUE_WAIT:
                            // 自艦にいない、店舗がだめ、船から来訪なときにキャッ
                            // キャンセル
                            if (!IsShipInMap()) {
                                // The wait is dropped when the merchant is not on an interior map.
                                script_.RemoveElementAt(0);
                                continue;
                            }
                            // If the shop cell has changed model, is being built, or is no longer
                            // a shop, the visit is abandoned and ReturnVisitQueue picks the next
                            // goal.
                            ShipInChip visitChip = GetVisitChip();
                            if (visitChip == null || !visitChip.GetModel().IsShop()) {
                                ReturnVisitQueue();
                                return true;
                            }
                            // The first time through, the merchant takes the slot just behind the
                            // last occupied one, as reported by apdat_.
                            if (visitQueueIndex_ == -1) {
                                // 商品が置かれる最終の場所の次
                                visitQueueIndex_ = (short)(apdat_
                                    .GetVisitMerchantLastLineQueueIndex(0
                                        , visitLevel_, visitChipAx_
                                        , visitChipAy_) + 1);
                            }
                            // With slot 5 or beyond, the queue is treated as full: the merchant
                            // shows balloon 54 for 10 frames and abandons this shop.
                            if (5 <= visitQueueIndex_) {
                                SetFukidashi(54, 10);
                                ReturnVisitQueue();
                                return true;
                            }
                            int tgIndex = visitQueueIndex_;
                            int[] visitOrderPosition = apdat_
                                .GetVisitOrderPosition(map_, visitChipAx_
                                    , visitChipAy_, tgIndex, visitQueueDir_);
                            // Walks to its slot position each frame, and arrival is checked again
                            // every frame because the slot can move forward.
                            bool arrive = Move(visitOrderPosition[0]
                                , visitOrderPosition[1], 0);
                            if (arrive) {
                                // Faces opposite to visitQueueDir_, so a queue direction of UP
                                // leaves the merchant facing DOWN.
                                dir_ = visitQueueDir_;
                                if (dir_ == DIR.UP) {
                                    dir_ = DIR.DOWN;
                                } else if (dir_ == DIR.DOWN) {
                                    dir_ = DIR.UP;
                                } else if (dir_ == DIR.RIGHT) {
                                    dir_ = DIR.LEFT;
                                } else if (dir_ == DIR.LEFT) {
                                    dir_ = DIR.RIGHT;
                                }
                                // At the front of the queue, ArriveVisitQueue adds the purchase
                                // action and the wait finishes.
                                if (visitQueueIndex_ == 0) {
                                    if (ArriveVisitQueue(visitChip)) {
                                        if (script_.Size() > 0) {
                                            script_.RemoveElementAt(0);
                                        }
                                        continue;
                                    }
                                } else {
                                    // キューの前埋まっていない最先頭を見つけて
                                    // それを基準に詰める
                                    int cnt2 = apdat_.merchants_.Size();
                                    // Moves up only if no merchant with the same shop column and
                                    // row holds the slot directly ahead. Only visitChipAx_ and
                                    // visitChipAy_ are compared here, not the level.
                                    bool isContinue = true;
                                    for (int i = 0; i < cnt2; i++) {
                                        Merchant m = apdat_.merchants_
                                            .ElementAt(i);
                                        if (m.visitChipAx_ == visitChipAx_
                                            && m.visitChipAy_ == visitChipAy_
                                            && m.visitQueueIndex_
                                            == visitQueueIndex_ - 1) {
                                            isContinue = false;
                                        }
                                    }
                                    // When the slot ahead is empty, every merchant behind at this
                                    // shop and this one all move forward by one. For example, with
                                    // this merchant at 3 and nobody at 2, a merchant at 4 becomes
                                    // 3 and this one becomes 2.
                                    if (isContinue) {
                                        for (int i = 0; i < cnt2; i++) {
                                            Merchant m = apdat_.merchants_
                                                .ElementAt(i);
                                            if (m.visitChipAx_ == visitChipAx_
                                                && m.visitChipAy_ == visitChipAy_
                                                && m.visitQueueIndex_
                                                > visitQueueIndex_) {
                                                m.visitQueueIndex_--;
                                            }
                                        }
                                        visitQueueIndex_--;
                                    }
                                }
                            }
                            break;
                        // Walks down off a stair front while lowering drawH_. Step 0 sets full
                        // height. Step 1 walks from half a step up-right to half a step down-left
                        // of the front, so the ratio falls from 100 to 0. Step 2 moves 10 pixels
                        // below the centre and ends the command.
                        case SCR_STAIRWAY_FRONT_DOWN:
                            // SCR_STAIRWAY_FRONT_DOWN, bottom_move, ax, ay
                            int[] frontCenter = map_.GetCellCenter(a[2], a[3]);
                            int frontX = frontCenter[0] + TOFF / 2;
                            int frontY = frontCenter[1];
                            if (a[1] == 0) {
                                drawH_ = map_.CHIP_H * 4096;
                                a[1] = 1;
                            } else if (a[1] == 1) {
                                if (Move(frontX - map_.STEP_X / 2, frontY
                                    + map_.STEP_Y / 2, 0)) {
                                    a[1] = 2;
                                } else {
                                    // Same ratio formula as the climb, measured from the upper
                                    // end. At the start point frontX + STEP_X / 2 the ratio is
                                    // 100, giving full CHIP_H, and it reaches 0 at the bottom end.
                                    int maxh = map_.STEP_X;
                                    int ratio = ((maxh - Math.Abs(frontX + map_
                                        .STEP_X / 2 - (int)x_)) * 100)
                                        / maxh;
                                    drawH_ = map_.CHIP_H
                                        * ratio / 100;
                                    drawH_ *= 4096;
                                }
                            } else if (a[1] == 2) {
                                if (Move(frontX, frontY + 10, 0)) {
                                    script_.RemoveElementAt(0);
                                    continue;
                                }
                            }
                            break;
                        case SCR_GO_VISIT_POS:
                            break;

                        // Purchase at the counter. Step 0 waits for the shop human, takes one
                        // goods item and computes money and prize. Step 1 animates and pays the
                        // money. Step 2 pauses for 10 frames. Step 3 adds experience to the area
                        // over 20 frames and then awards the prize experience to the city and
                        // sends the merchant on.
                        case SCR_VISIT_ACTION:
                            ShipInChip visitActAt = GetVisitChip();
                            WharfArea area
                                = apdat_.wharfAreaList_[areaID_];
                            // If the shop has gone, any human at home on that cell whose first
                            // command id is 600 has that command dropped before the merchant
                            // leaves.
                            if (visitActAt == null) {
                                for (int i = 0; i < apdat_.humans_[0].Size(); i++) {
                                    Human human = (Human)apdat_.humans_[0]
                                        .ElementAt(i);
                                    if (human.GetFirstScriptID()
                                        != 600) {
                                        continue;
                                    }
                                    if (human.homeLevel_ == visitLevel_
                                        && human.homeX_ == visitChipAx_
                                        && human.homeY_ == visitChipAy_) {
                                        human.script_.RemoveElementAt(0);
                                    }
                                }
                                ReturnVisitQueue();
                                return true;
                            }
                            if (visitActAt != null) {
                                // The visit is abandoned if the shop has no house human or that
                                // human's crew is not a Character, because the payout reads a
                                // Character parameter.
                                Human shopHuman = visitActAt.building_.GetHouseHuman();
                                if (shopHuman == null
                                    || !(shopHuman.crew_ is Character)) {
                                    ReturnVisitQueue();
                                    return true;
                                }
                            }
                            if (a[1] == 0) {
                                Human shopHuman = visitActAt.building_.GetHouseHuman();
                                int shopHumanScrID = shopHuman.GetFirstScriptID();
                                // Step 0 only proceeds while the shop human's first command id is
                                // 207 or 600, and otherwise it retries next frame. With 207 the
                                // human is given the merchant-shop command.
                                if (shopHumanScrID == 207
                                    || shopHumanScrID == 600) {
                                    if (shopHumanScrID 
                                        == 207) {
                                        shopHuman.
                                            InsertCommandMerchantShop();
                                    }
                                    a[6] = -1;
                                    int add = 0;
                                    // Takes the first goods entry, if any. add becomes (goods id +
                                    // 1) * 10 plus the building's exAddParam_[11]. For example,
                                    // goods id 2 gives 30 plus that parameter.
                                    if (0 < visitActAt.building_.
                                        shopGoods_.Size()) {
                                        a[6] = visitActAt.building_.
                                            shopGoods_.ElementAt(0)[0];
                                        visitActAt.building_.
                                            shopGoods_.RemoveElementAt(0);
                                        add = (a[6] + 1) * 10;
                                        add += visitActAt.building_.exAddParam_
                                            [SCR_MOVE_MARGIN];
                                    }

                                    int power
                                        = ((Character)shopHuman.crew_)
                                        .GetParam(5);
                                    int mope
                                        = visitActAt.building_
                                            .GetParamValue(0);
                                    // Money is power/25 + mope/50 + add, and prize is mope/25 +
                                    // power/50 + add. Both are then scaled by Lib.GetRatioValue
                                    // with 80 and 120 and clamped to at least 1 and 5. For
                                    // example, power 100, mope 200 and no goods give 4 + 4 = 8
                                    // money and 8 + 2 = 10 prize before scaling.
                                    int mny = power / 25 + mope / 50
                                        + add;
                                    mny = Lib.GetRatioValue(mny
                                        , 80, 120);
                                    if (mny < 1) {
                                        mny = 1;
                                    }
                                    int prize = mope / 25
                                        + power / 50 + add;
                                    prize = Lib.GetRatioValue(prize
                                        , 80, 120);
                                    if (prize < 5) {
                                        prize = 5;
                                    }
                                    // Both values double when the shop type matches the home
                                    // area's merchant type, and double again with weekly bonus 12,
                                    // so together they can reach four times the base.
                                    int lvmtype = apdat_.wharfAreaList_
                                        [areaID_].GetBlockMerchantType();
                                    if (visitActAt.GetModel().shopType_
                                        == lvmtype) {
                                        mny *= 2;
                                        prize *= 2;
                                    }
                                    if (apdat_.player_
                                        .CheckWeeklyBonus(12)) {
                                        mny *= 2;
                                        prize *= 2;
                                    }
                                    a[4] = mny;
                                    a[5] = prize;
                                    // When goods were taken, the timer starts at -30 instead of 0.
                                    // This adds the window in which the goods icon and pose 4 show
                                    // before the money number hops.
                                    if (a[6] != -1) {
                                        a[3] = -30;
                                    }
                                    a[1] = 1;
                                }
                            } else if (a[1] == 1) {
                                dir_ = 3;
                                if (-25 <= a[3] && a[3] < -15) {
                                    overwriteSeb_ = 4;
                                }
                                a[3]++;
                                // Money is paid once the timer passes jumpTable_.Length (18), that
                                // is when it reaches 19. That takes 19 frames from 0, or 49 frames
                                // from -30.
                                if (jumpTable_.Length < a[3]) {
                                    apdat_.player_.AddMoney(2
                                        , a[4]);
                                    a[3] = 0;
                                    a[1] = 2;
                                }
                            } else if (a[1] == 2) {
                                dir_ = 3;
                                a[3]++;
                                if (10 < a[3]) {
                                    a[3] = 0;
                                    a[1] = 3;
                                }
                            } else if (a[1] == 3) {
                                dir_ = 3;
                                a[3]++;
                                // Each frame adds the difference between the eased values at t and
                                // t - 1. These slices sum to the eased value at 20 minus the value
                                // at 0 over the 20 frames, so per-frame rounding does not add up.
                                // Nothing is added once the area is at max level.
                                if (a[3] <= 20 && !area.IsLvMax()) {
                                    // 街商認定経験値
                                    int a1 = Graph.Easing(0
                                        , a[5]
                                        , 20, a[3] - 1, 0);
                                    int a2 = Graph.Easing(0
                                        , a[5]
                                        , 20, a[3], 0);
                                    int blockExp = a2 - a1;
                                    
                                    if (0 < blockExp) {
                                        // When AddExp reports a level-up, the level-up subform is
                                        // pushed.
                                        var result = area.AddExp(blockExp);
                                        if (result) {
                                            apdat_.Push(form.SubForm.CreateWharfBlockLvUp(area));
                                        }
                                    }
                                } else {
                                    // When the experience phase ends, the city gains the prize
                                    // divided by 2 if the shop type matches the area's merchant
                                    // type, or by 4 if it does not, with a minimum of 1.
                                    int av = area.GetBlockMerchantType();
                                    int pv = visitActAt.GetModel().shopType_;
                                    int rv = av != pv
                                        ? 4
                                        : 2;
                                    area.GetCity().AddPrizeExp(pv, main.AppData
                                        .ClampMin(a[5] / rv, 1));
                                    script_.RemoveElementAt(0);
                                    ReturnVisitQueue();
                                    continue;
                                }
                            }
                            break;
                    }
                    // Reached after any case that used break. It leaves the loop so the head
                    // command resumes next frame.
                    break;
                }
                catch (System.Exception e) {
                    // Logs the command state for diagnosis and rethrows the exception. The finally
                    // block still runs EndScript.
                    ShowScriptException();
                    Lib.Log("err state=" + state_);
                    throw e;
                }
                finally {
                    EndScript();
                }
            }
            return true;
        }

        /// <summary>
        /// Per-frame driver. It removes the merchant when no commands are left, ticks the hide and
        /// balloon timers, runs Script, advances the walk animation, and then applies and clears
        /// the velocity that Move set.
        /// </summary>
        public override bool Update(int index) {
            if (script_.Size() <= 0) {
                Lib.Log("---- remove -----");
                return false;
            }
            if (map_ == null) {
                map_ = apdat_.player_.wharf_.wharfMap_;
                return true;
            }
            // Frame counter that wraps back to 0 before int overflow.
            loopFrame_ = (loopFrame_ + 1) % int.MaxValue;
            if (hideCount_ > 0) {
                hideCount_--;
            }
            // Cleared every frame, so a forced pose only stays while SCR_ANIMATION or a payment
            // step keeps setting it.
            overwriteSeb_ = -1;
            if (fukidashiNo_ != -1) {
                if (++fukidashiTime_ >= fukidashiTimeMax_) {
                    fukidashiNo_ = -1;
                }
            }
            // On the deck, while battleGroup_[1] is not empty and the merchant has not yet turned
            // home, it abandons its visit and shows a random one of balloons 55, 56 and 57 for 20
            // frames.
            if (modeReturn_ == 1 && map_ is game.map.DeckMap
                && 0 < apdat_.player_.battleGroup_[1].Size()) {
                ReturnVisitQueue();
                int[] tgFukidashi = new int[] {
                    55, 56, 57
                };
                SetFukidashi(tgFukidashi[Lib.Random(tgFukidashi.Length)], 20);
            }
            // コマンドの実行
            bool c = Script(index);
            if (!c) {
                return false;
            }
            // アニメーションの更新
            if (overwriteSeb_ == -1) {
                // The walk frame advances only while a velocity is set, modulo the pose's frame
                // count from resMerchant_. A standing merchant is reset to frame 0.
                if (vx_ != 0.0f || vy_ != 0.0f) {
                    int maxSeb = 1;
                    int seb = 0 + dir_;
                    maxSeb = apdat_.resMerchant_.seb[seb].GetMaxFrame();
                    frame_ = (frame_ + 1) % maxSeb;
                } else {
                    frame_ = 0;
                }
            }
            // Facing is updated from the velocity before it is applied.
            dir_ = GetDir(dir_, vx_, vy_, GetMoveSpeed(), map_);
            x_ += vx_;
            y_ += vy_;
            // Velocity applies to one frame only, so a moving command must call Move every frame
            // until it arrives.
            vx_ = 0;
            vy_ = 0;
            return true;
        }

        public override void Control(int index) {
            if (map_ == null) {
                return;
            }
            if (script_.Size() > 0) {
                return;
            }
        }

        /// <summary>
        /// Hidden when hide_ is 0 or while hideCount_ is still counting down. DrawOpt and
        /// RegistZSort both check this.
        /// </summary>
        public bool Visible() {
            if (hide_ == 0 || hideCount_ > 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Besides setting the state, it restarts the walk frame and resets processStep_ to 0.
        /// </summary>
        public override void ChangeState(int state) {
            bool isActivePush = Visible();
            frame_ = 0;
            state_ = state;
            processStep_ = 0;
        }

        // 目的の位置まで移
        public void AddCommandMove(int x, int y) {
            // In debug builds the target is also recorded in moveLineCheck_, which SCR_MOVE pops
            // on arrival.
            if (Config.DEBUG && moveLineCheck_ != null) {
                moveLineCheck_.AddElement(new int[] { x, y });
            }
            AddCommand(new int[] {
                SCR_MOVE, x, y, 0
            });
        }

        /// <summary>
        /// Insert variants put a command at the head of script_, so it runs before the command that
        /// inserted it. That command then resumes at the step it recorded. The Add variants go
        /// through the base AddCommand instead.
        /// </summary>
        private void InsertCommandMove(int x, int y) {
            script_.InsertElementAt(new int[] {
                SCR_MOVE, x, y, 0
            }, 0);
        }

        public void AddCommandMove(int x, int y, int rapid) {
            if (Config.DEBUG && moveLineCheck_ != null) {
                moveLineCheck_.AddElement(new int[] { x, y });
            }
            AddCommand(new int[] {
                SCR_MOVE, x, y, rapid
            });
        }

        public void AddCommandMove(int[] pos, int rapid) {
            AddCommand(new int[] {
                SCR_MOVE, pos[0], pos[1], rapid
            });
        }
        public void AddCommandMove(int[] pos) {
            AddCommand(new int[] {
                SCR_MOVE, pos[0], pos[1], 0
            });
        }

        // 目標の位置まで横移
        public void AddCommandMoveStep(int x, int y, int rapid, bool side) {
            // The side flag is stored as 1 for left and 0 for right. The overloads without a flag
            // store -1, which means the direction is picked automatically when the command runs.
            AddCommand(new int[] {
                SCR_MOVE_STEP, x, y, rapid, side ? 1 : 0
            });
        }

        // 目標の位置まで横移
        public void AddCommandMoveStep(int x, int y, int rapid) {
            AddCommand(new int[] {
                SCR_MOVE_STEP, x, y, rapid, -1
            });
        }

        // 目標の位置まで横移
        public void AddCommandMoveStep(int[] pos, bool side) {
            AddCommand(new int[] {
                SCR_MOVE_STEP, pos[0], pos[1], 0, side ? 1 : 0
            });
        }
        // 目標の位置まで横移
        public void AddCommandMoveStep(int[] pos) {
            AddCommand(new int[] {
                SCR_MOVE_STEP, pos[0], pos[1], 0, -1
            });
        }

        // 経路探査付き移
        public void AddCommandMoveRoute(int x, int y, int rapid, int offset) {
            // offset is passed through to MapBase.MoveStart together with the target and rapid.
            AddCommand(new int[] {
                SCR_MOVE_ROUTE, x, y, rapid, offset
            });
        }
        public void AddCommandMoveRoute(int[] pos, int rapid, int offset) {
            AddCommand(new int[] {
                SCR_MOVE_ROUTE, pos[0], pos[1], rapid, offset
            });
        }
        public void AddCommandMoveRoute(int[] pos) {
            AddCommand(new int[] {
                SCR_MOVE_ROUTE, pos[0], pos[1], 0, 0
            });
        }
        public void AddCommandMoveRoute(int x, int y) {
            AddCommand(new int[] {
                SCR_MOVE_ROUTE, x, y, 0, 0
            });
        }
        private void InsertCommandMoveRoute(int x, int y) {
            script_.InsertElementAt(new int[] {
                SCR_MOVE_ROUTE, x, y, 0, 0
            }, 0);
        }

        /// <summary>
        /// Without an init flag the state change goes through ChangeState, which resets the
        /// animation frame and processStep_.
        /// </summary>
        public void AddCommandState(int state) {
            AddCommand(new int[] {
                SCR_STATE, state, 1
            });
        }
        public void AddCommandState(int state, bool init) {
            AddCommand(new int[] {
                SCR_STATE, state, init ? 1 : 0
            });
        }

        public void AddCommandRemove() {
            AddCommand(new int[] {
                SCR_REMOVE
            });
        }

        /// <summary>
        /// stopAnimation is stored as 1 or 0 in a[2]. The one-argument overload passes true, so the
        /// walk frame is held at 0 during the wait.
        /// </summary>
        public void AddCommandWait(int wait, bool stopAnimation) {
            AddCommand(new int[] {
                SCR_WAIT, wait, stopAnimation ? 1 : 0
            });
        }
        public void AddCommandWait(int wait) {
            AddCommandWait(wait, true);
        }
        /// <summary>
        /// Head-inserted wait that always holds the walk frame at 0.
        /// </summary>
        private void InsertCommandwait(int wait) {
            script_.InsertElementAt(new int[] {
                SCR_WAIT, wait, 1
            }
            , 0);
        }
        public void AddCommandRotate(int dir) {
            AddCommand(new int[] {
                SCR_ROTATE, dir, 0
            });
        }
        /// <summary>
        /// seb becomes the forced pose, frame the starting frame counter, and count the number of
        /// frames the animation runs.
        /// </summary>
        public void AddCommandAnimation(int seb, int frame, int count) {
            AddCommand(new int[] {
                SCR_ANIMATION, seb, frame, count
            });
        }
        public void AddCommandFukidashi(int fukidashiNo, int time) {
            AddCommand(new int[] {
                SCR_FUKIDASHI, fukidashiNo, time
            });
        }
        /// <summary>
        /// flag is written straight into hide_, where 0 hides the merchant.
        /// </summary>
        public void AddCommandHide(
            sbyte flag) {
            AddCommand(new int[] {
                SCR_HIDE, flag
            });
        }
        public void AddCommandChangeMapDeckToWharf() {
            AddCommand(new int[] {
                SCR_CHANGE_MAP_DECK_TO_WHARF, 0, 0, 0
            });
        }
        /// <summary>
        /// The trailing zeros are the step number and the two cached target coordinates that the
        /// command fills in as it runs.
        /// </summary>
        public void InsertChangeMapDeckToWharf() {
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_DECK_TO_WHARF, 0, 0, 0
            }, 0);
        }
        /// <summary>
        /// Defaults the door flag to 1, which the climb to the deck reads as not opening the door.
        /// </summary>
        public void AddCommandChangeMapRoute(game.map.MapBase map
            , int ax, int ay) {
            AddCommandChangeMapRoute(map, ax, ay, (sbyte)1);
        }
        /// <summary>
        /// Stores the map as the triple returned by MapIndexOf, so the target can be compared with
        /// apdat_.player_.GetMap when the command runs.
        /// </summary>
        public void AddCommandChangeMapRoute(game.map.MapBase map
            , int ax, int ay, sbyte openDoor) {
            int[] tmp = apdat_.player_.MapIndexOf(map);
            AddCommand(new int[] {
                SCR_CHANGE_MAP_ROUTE, tmp[0], tmp[1], tmp[2], ax, ay
                , openDoor
            });
        }
        private void InsertCommandChangeMapRoute(game.map.MapBase map
                , int ax, int ay, sbyte openDoor) {
            int[] tmp = apdat_.player_.MapIndexOf(map);
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_ROUTE, tmp[0], tmp[1], tmp[2], ax, ay
                , openDoor
            }, 0);
        }
        /// <summary>
        /// Element 4 carries openDoor, and the deck door is opened only when it is 0. The zeros in
        /// between are the step and the stair cell coordinates.
        /// </summary>
        public void InsertCommandChangeMapUpperRoom(sbyte openDoor) {
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_UPPER_ROOM, 0, 0, 0, openDoor
            }, 0);
        }
        public void AddCommandChangeMapDownRoom() {
            AddCommand(new int[] {
                SCR_CHANGE_MAP_DOWN_ROOM
            });
        }
        public void InsertCommandChangeMapDownRoom() {
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_DOWN_ROOM, 0, 0, 0
            }, 0);
        }
        public void AddCommandChangeMapDeckToRoom() {
            AddCommand(new int[] {
                SCR_CHANGE_MAP_DECK_TO_ROOM, 0
            });
        }
        public void InsertCommandChangeMapDeckToRoom() {
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_DECK_TO_ROOM, 0
            }, 0);
        }
        public void InsertCommandChangeMapWharfToDeck() {
            script_.InsertElementAt(
            new int[] {
                SCR_CHANGE_MAP_WHARF_TO_DECK, 0, 0, 0
            }, 0);
        }
        /// <summary>
        /// The parameters are the interior level and the shop cell; SetVistQueue resolves them when
        /// the command runs.
        /// </summary>
        public void AddCommandVisitQueue(int level, int ax, int ay) {
            AddCommand(new int[] {
                SCR_VISIT_QUEUE, level, ax, ay
            });
        }
        private void AddCommandVisitQueueWait() {
            AddCommand(new int[] {
                SCR_VISIT_QUEUE_WAIT
            });
        }
        /// <summary>
        /// margin is in hundredths of a pixel; SCR_MOVE_MARGIN converts it before comparing.
        /// </summary>
        private void InsertCommandMoveMargin(int x, int y, int margin) {
            script_.InsertElementAt(new int[] {
                SCR_MOVE_MARGIN, x, y, 0, margin
            }, 0);
        }
        private void AddCommandGoVisitPos() {
            AddCommand(new int[] {
                SCR_GO_VISIT_POS
            });

        }
        // param2 到着位置ax
        // param3 到着位置ay
        private void AddCommandStairwayFrontDown(int ax, int ay) {
            AddCommand(new int[] {
                SCR_STAIRWAY_FRONT_DOWN, 0, ax, ay
            });
        }
        private void InsertCommandStairwayFrontDown(int ax, int ay) {
            script_.InsertElementAt(new int[] {
                SCR_STAIRWAY_FRONT_DOWN, 0, ax, ay
            }, 0);
        }
        /// <summary>
        /// Elements 1-6 hold the step, an unused slot, the timer, the money, the prize and the
        /// goods id, all filled in by SCR_VISIT_ACTION.
        /// </summary>
        private void AddCommandVisitAction() {
            AddCommand(new int[] {
                SCR_VISIT_ACTION, 0, 0, 0, 0, 0, 0
            });
        }

        //指定した位置まで移動し
        public bool Move(float x, float y, float rapid) {
            // A rapid in [0, 0.1) means the current map and chip speed from GetMoveSpeed is used.
            // Negative values pass through unchanged.
            if (0 <= rapid && rapid < 0.1f) {
                rapid = GetMoveSpeed();
            }
            // On the deck, while battleGroup_[1] is not empty, the speed doubles. For example, the
            // default 2.23 becomes 4.46 before chip multipliers apply.
            if (map_ is game.map.DeckMap
                && 0 < apdat_.player_.battleGroup_[1].Size()) {
                rapid *= 2;
            }
            return MoveBase(x, y, rapid);
        }

        public static int GetDirect(int x1, int y1, int x2, int y2) {
            return 0;
        }

        /// <summary>
        /// Splits a move into at most two legs through the cross point from apdat_.GetCrossPoint. A
        /// leg is skipped when the cross point equals its start or end, so if both coincide no
        /// command is added.
        /// </summary>
        public void AddMoveCommand(int x1, int y1, int x2, int y2, int rapid
            , bool side) {
            int[] cross = apdat_.GetCrossPoint(x1, y1, x2, y2, side);
            if (cross[0] != x1 || cross[1] != y1) {
                AddCommandMove(cross[0], cross[1], rapid);
            }
            if (cross[0] != x2 || cross[1] != y2) {
                AddCommandMove(x2, y2, rapid);
            }

        }

        /// <summary>
        /// Expands a routed move into waypoint commands appended by the AddCommand helpers, and
        /// returns the last waypoint in the shared buffer.
        /// </summary>
        public int[] MoveStart(int x, int y, int rapid, int offset) {
            // Maps whose baseType_ is 1 (the interior, per IsShipInMap) use a vertical route
            // offset of 10, and other maps use 0.
            int roffset = map_.baseType_ == 1
                ? humanMoveOffset_ : 0;
            // When the merchant already stands on the target, or 10 below it on an interior map,
            // no commands are added. The target with y + 10 is returned.
            if ((int)x_ == x) {
                if ((int)y_ == y || (int)y_ == y + roffset) {
                    moveStart_tmp[0] = x;
                    moveStart_tmp[1] = y + humanMoveOffset_;
                    return moveStart_tmp;
                }
            }
            ext.util.CacheArray<int[]> pos
                = game.map.MapBase.MoveStart(map_
                    , ConvMoveType(), (int)x_
                    , (int)y_, x, y, dir_, offset
                    , 0, roffset);
            int px = (int)x_;
            int py = (int)y_;
            for (int i = 0; i < pos.Size(); i++) {
                int[] at = pos.ElementAt(i);
                int dx = at[0] - px;
                int dy = at[1] - py;
                // A leg is a plain move when |dx| / 2 is within 4 of |dy|, which is the 2:1
                // diagonal of the grid, and a sidestep otherwise. For example, dx 40 and dy 20
                // give 0 and a plain move, while dx 40 and dy 0 give 20 and a sidestep.
                int md = Math.Abs(Math.Abs(dx / 2) - Math.Abs(dy));
                if (md <= 4) {
                    AddCommandMove(at[0], at[1], rapid);
                } else {
                    AddCommandMoveStep(at[0], at[1], rapid);
                }
                // Each waypoint becomes the start of the next leg's check, and the buffer ends up
                // holding the final waypoint.
                px = moveStart_tmp[0] = at[0];
                py = moveStart_tmp[1] = at[1];
            }
            return moveStart_tmp;
        }

        private int ConvMoveType() {
            return moveState_;
        }

        //　移動速度を調整する
        public override float GetMoveSpeed() {
            // Speed is BASE_SPEED times a ratio that starts at 1. The wharf adds 1, interior chip
            // models 3 and 58 add 0.25 and 0.75, and a building both under the merchant and next
            // to it halves the ratio.
            float speed = BASE_SPEED;
            float ratio = 1.0f;
            if (map_ != null && map_ is game.map.WharfMap)
            {
                ratio += 1;
            }
            if (map_ != null && map_ is game.map.ShipInMap)
            {
                game.map.ShipInChip underChip = (game.map.ShipInChip)GetUnderChip();
                // An interior position outside the map grid returns the plain base speed.
                if (underChip == null) return BASE_SPEED;
                int modelid = underChip.modelID_;
                if (modelid == 3) {
                    ratio += 0.25f;
                }
                if (modelid == 58) {
                    ratio += 0.75f;
                }

                if (underChip.building_ != null) {
                    int dax = -1;
                    int day = -1;
                    // The neighbour checked is the right one (ax + 1) once x_ is past the chip's
                    // draw x plus 30, and the one below (ay + 1) otherwise. For example, model 58
                    // with a built neighbour gives (1 + 0.75) / 2 = 0.875, which is about 1.95
                    // pixels per frame.
                    if (0.0f < x_ - (underChip.GetDrawX() + 30)) {
                        dax = underChip.GetAX() + 1;
                        day = underChip.GetAY();
                    } else {
                        dax = underChip.GetAX();
                        day = underChip.GetAY() + 1;
                    }
                    // The neighbour is checked against the grid size first, and mapchips_ is
                    // indexed row first ([day][dax]).
                    if (Lib.CheckLength(((game.map.ShipInMap)map_).mapchips_, dax, day)) {
                        game.map.ShipInChip chip
                            = (game.map.ShipInChip)((game.map.ShipInMap)map_)
                            .mapchips_[day][dax];
                        if (chip.building_ != null) {
                            ratio /= 2;
                        }
                    }
                }
            }
            return speed * ratio;
        }
        public bool Check(int bit) {
            return BitUtil.Check(flag_, bit);
        }

        /// <summary>
        /// Empties the command list and drops the references held by script_ and positionList_.
        /// </summary>
        public void Dispose() {
            if (script_ != null) {
                script_.RemoveAllElements();
            }
            script_ = null;
            positionList_ = null;
        }

        public void SetMap(game.map.MapBase map) {
            map_ = map;
        }
        /// <summary>
        /// Frees the building's visitHuman_ slot at visitBuildIndex_ when the index fits, then
        /// resets every visit field to -1, except the queue direction, which goes to 0.
        /// </summary>
        public void ClearVisitQueue() {
            // Looks up the old target before its coordinates are cleared below.
            ShipInChip preChip = apdat_.player_.GetShipInChip(visitLevel_, visitChipAx_, visitChipAy_);
            if (preChip != null && preChip.building_ != null &&
                Lib.CheckLength(preChip.building_.visitHuman_, (int)visitBuildIndex_)) {
                preChip.building_.visitHuman_[visitBuildIndex_] = null;
            }
            visitModelID_ = -1;
            visitChipAx_ = -1;
            visitChipAy_ = -1;
            visitLevel_ = -1;
            visitQueueIndex_ = -1;
            visitQueueDir_ = 0;
            visitBuildIndex_ = -1;
        }
        /// <summary>
        /// Targets a shop cell. Any previous target is cleared, a random arrival cell of the shop
        /// is picked and logged, and a route to that cell is added followed by the queue wait. If
        /// the chip or its arrival cells are missing, or any step throws, the commands are cleared
        /// and replaced by a removal.
        /// </summary>
        public void SetVistQueue(int level, int ax, int ay) {
            ClearVisitQueue();
            ShipInChip visitChip
                = apdat_.player_.GetShipInChip(level, ax, ay);
            if (visitChip == null) {
                if (Config.DEBUG) {
                    Lib.Log("Merchant.setVistQueue() null chip level="
                        + level + " pos=" + ax + "," + ay);
                }
                ClearScript();
                AddCommandRemove();
                return;
            }
            // The model id is kept so GetVisitChip can tell if the cell changes to a different
            // building while the merchant is on its way.
            visitModelID_ = (short)visitChip.GetModelID();
            visitLevel_ = (short)level;
            visitChipAx_ = (short)ax;
            visitChipAy_ = (short)ay;
            visitQueueDir_ = 0;
            visitQueueIndex_ = -1;
            visitBuildIndex_ = -1;
            // step marks how far the setup got, and the debug log prints it if an exception is
            // caught.
            int step = 0;
            try {
                Vector vec = visitChip.GetArriveChips();
                if (vec == null) {
                    ClearVisitQueue();
                    ClearScript();
                    AddCommandRemove();
                    return;
                }
                step = 1;
                ShipInChip arriveChip = (ShipInChip)vec.ElementAt(Lib
                    .Random(vec.Size()));
                step = 2;
                // Logs the level and the arrival cell. ReturnVisitQueue counts these entries, and
                // ChoiceShopChip compares them with shop cells.
                visitLog_.Add(new int[] { level, arriveChip.GetAX(),
                    arriveChip.GetAY() });

                // The route targets inMap_[level] of the current ship, so level must be a valid
                // interior index.
                AddCommandChangeMapRoute(apdat_.player_.
                    currentShip_.GetShip().inMap_[level], arriveChip.GetAX(),
                    arriveChip.GetAY());
                AddCommandVisitQueueWait();
            } catch (System.Exception e) {
                if (Config.DEBUG) {
                    Lib.Log("err=" + step);
                    Log.Info(e);
                }
                // Any failure leaves the merchant with no target and a single removal command.
                ClearVisitQueue();
                ClearScript();
                AddCommandRemove();
            }
        }
        /// <summary>
        /// Returns the target shop chip, or null when no cell is found there, its model id no
        /// longer matches visitModelID_, or its building reports IsBuild.
        /// </summary>
        public ShipInChip GetVisitChip() {
            ShipInChip chip = apdat_.player_.
                GetShipInChip(visitLevel_, visitChipAx_, visitChipAy_);
            if (chip == null) {
                return null;
            }
            if (chip.GetModelID() != visitModelID_
                || (chip.building_ != null && chip.building_.IsBuild())) {
                return null;
            }
            return chip;
        }

        /// <summary>
        /// Drops the current visit and all commands, then picks a new goal. While fewer than two
        /// visits are logged it queues at another shop if ChoiceShopChip finds one. Otherwise it
        /// routes to its home area's wharf shop chip and adds a removal.
        /// </summary>
        public void ReturnVisitQueue() {
            ClearVisitQueue();
            ClearScript();
            // With a shop found, the method returns here, so modeReturn_ stays 1 and no removal is
            // added.
            if (visitLog_.Size() < 2) {
                ShipInChip toChip = ChoiceShopChip();
                if (toChip != null) {
                    AddCommandVisitQueue(toChip.level_, toChip.GetAX(),
                        toChip.GetAY());
                    return;
                }
            }
            // 港に戻る
            java.util.Vector l = apdat_.player_.wharf_.wharfMap_.shopChips_;
            // The home chip is the first wharf shop chip whose area id equals areaID_.
            WharfChip wc = null;
            for (int i = 0; i < l.Size(); i++) {
                int aid = ((WharfChip)l.ElementAt(i)).GetArea().id_;
                if (areaID_ == aid) {
                    wc = (WharfChip)l.ElementAt(i);
                    break;
                }
            }
            modeReturn_ = 0;
            // The walk home targets the chip cell plus the block's arrive offsets. If no home chip
            // exists, only the removal is added.
            if (wc != null) {
                AddCommandChangeMapRoute(apdat_.player_.wharf_.wharfMap_,
                    wc.GetAX() + wc.GetArea().GetBlockInfo().arriveX_,
                    wc.GetAY() + wc.GetArea().GetBlockInfo().arriveY_);
            }
            AddCommandRemove();
        }
        /// <summary>
        /// Adds the purchase action and always returns true, which lets the queue wait finish.
        /// </summary>
        private bool ArriveVisitQueue(ShipInChip chip) {
            AddCommandVisitAction();
            return true;
        }

        /// <summary>
        /// Returns the chip at the merchant's cell, or null outside the grid. map_ must be set,
        /// because it is read without a null check.
        /// </summary>
        public ChipBase GetUnderChip() {
            int[] loc = map_.GetCellLocation(x_, y_);
            ChipBase[][] mapChips = map_.GetMapChips();
            if (Lib.CheckLength(mapChips, loc[0], loc[1])) {
                return mapChips[loc[1]][loc[0]];
            }
            return null;
        }
        /// <summary>
        /// True on maps whose baseType_ is 1. The queue wait requires this, and MoveStart uses the
        /// same test for its route offset.
        /// </summary>
        public bool IsShipInMap() {
            return map_ != null && map_.baseType_ == 1;
        }
        /// <summary>
        /// Picks a random shop on any interior level of the current ship, skipping shops with no
        /// house human or already in visitLog_. It prefers the home area's merchant type. It
        /// returns null when nothing is left, the home chip is missing, the area is not built, or
        /// the type is -1.
        /// </summary>
        private ShipInChip ChoiceShopChip() {
            java.util.Vector[] chips_ = new java.util.Vector[4];
            java.util.Vector flatch = new java.util.Vector();
            for (int i = 0; i < chips_.Length; i++) {
                chips_[i] = new java.util.Vector();
            }
            ShipInMap[] maps = apdat_.player_
                .currentShip_.GetShip().inMap_;
            for (int layer = 0; layer < maps.Length; layer++) {
                // Chips are bucketed by their shopChips_ type index into four lists and also
                // collected into one flat list.
                for (int type = 0; type < maps[layer].shopChips_.Length; type++) {
                    java.util.Vector vec = maps[layer].shopChips_[type];
                    for (int i = 0; i < vec.Size(); i++) {
                        ShipInChip chip = (ShipInChip)vec.ElementAt(i);
                        // A shop with no house human is skipped, because the purchase would be
                        // abandoned there.
                        if (chip.building_.GetHouseHuman() == null) {
                            continue;
                        }
                        bool next = false;
                        // Skips cells whose level, column and row match any entry in visitLog_.
                        for (int j = 0; j < visitLog_.Size(); j++) {
                            int[] d = visitLog_.ElementAt(j);
                            if (d[0] == layer && d[1] == chip.GetAX()
                                && d[2] == chip.GetAY()) {
                                next = true;
                                break;
                            }
                        }
                        if (next) {
                            continue;
                        }
                        chips_[type].AddElement(vec.ElementAt(i));
                        flatch.Add(vec.ElementAt(i));
                    }
                }
            }
            // No candidate left means the caller sends the merchant home instead.
            if (flatch.Size() <= 0) {
                return null;
            }
            // 到着した街のタイプから優先だよ
            java.util.Vector l = apdat_.player_.wharf_.wharfMap_.shopChips_;
            WharfChip wc = null;
            for (int i = 0; i < l.Size(); i++) {
                int aid = ((WharfChip)l.ElementAt(i)).GetArea().id_;
                if (areaID_ == aid) {
                    wc = (WharfChip)l.ElementAt(i);
                    break;
                }
            }
            if (wc == null) {
                return null;
            }
            WharfArea wa = wc.GetArea();
            int shpTyp = wa.GetBlockMerchantType();

            // An area with isBuild_ 0, or a merchant type of -1, offers no preference, so no shop
            // is chosen.
            if (wa.isBuild_ == 0 || shpTyp == -1) {
                return null;
            }
            ShipInChip selected = null;
            // Type 4 takes any candidate. Other types take from their own bucket and fall back to
            // all candidates when that bucket is empty.
            if (shpTyp == 4) {
                selected = (ShipInChip)flatch.ElementAt(Lib.Random(flatch.Size()));
            } else {
                if (0 < chips_[shpTyp].Size()) {
                    selected = (ShipInChip)chips_[shpTyp].ElementAt(Lib
                        .Random(chips_[shpTyp].Size()));
                } else {
                    selected = (ShipInChip)flatch.ElementAt(Lib.Random(flatch.Size()));
                }
            }
            return selected;
        }

        /// <summary>
        /// Writes the base state, then the fields in a fixed order that Load reads back one for
        /// one. Changing the order or types in one method needs the same change in the other.
        /// </summary>
        public new void Save(java.io.OutputStream os) {
            SaveBase(os);
            StreamUtil.WriteInt(os, areaID_);
            StreamUtil.WriteInt(os, modelID_);
            StreamUtil.WriteInt(os, flag_);
            StreamUtil.WriteInt(os, hideCount_);
            StreamUtil.WriteInt(os, state_);
            StreamUtil.WriteInt(os, moveState_);
            StreamUtil.WriteInt(os, processStep_);
            // The map is saved as its index triple from MapIndexOf, not as a reference.
            Lib.WriteIntArray(os, apdat_.player_.MapIndexOf(map_));
            StreamUtil.WriteShort(os, visitModelID_);
            StreamUtil.WriteShort(os, visitChipAx_);
            StreamUtil.WriteShort(os, visitChipAy_);
            StreamUtil.WriteShort(os, visitLevel_);
            StreamUtil.WriteShort(os, visitQueueIndex_);
            StreamUtil.WriteByte(os, visitQueueDir_);
            StreamUtil.WriteShort(os, visitBuildIndex_);
            StreamUtil.WriteByte(os, modeReturn_);
            // visitLog_ is written as a count followed by three ints per entry.
            StreamUtil.WriteInt(os, visitLog_.Size());
            for (int i = 0; i < visitLog_.Size(); i++) {
                int[] d = visitLog_.ElementAt(i);
                StreamUtil.WriteInt(os, d[0]);
                StreamUtil.WriteInt(os, d[1]);
                StreamUtil.WriteInt(os, d[2]);
            }
            return;
        }
        /// <summary>
        /// Reads the fields in the exact order Save wrote them. map_ is not set here; the index
        /// triple waits in loadFinalMapInfo_ until DeserializeFinal runs.
        /// </summary>
        public void Load(java.io.InputStream @is) {
            LoadBase(@is);
            areaID_ = StreamUtil.ReadInt(@is);
            modelID_ = StreamUtil.ReadInt(@is);
            flag_ = StreamUtil.ReadInt(@is);
            hideCount_ = StreamUtil.ReadInt(@is);
            state_ = StreamUtil.ReadInt(@is);
            moveState_ = StreamUtil.ReadInt(@is);
            processStep_ = StreamUtil.ReadInt(@is);
            // The map triple is kept for DeserializeFinal.
            loadFinalMapInfo_ = Lib.ReadIntArray(@is);
            visitModelID_ = StreamUtil.ReadShort(@is);
            visitChipAx_ = StreamUtil.ReadShort(@is);
            visitChipAy_ = StreamUtil.ReadShort(@is);
            visitLevel_ = StreamUtil.ReadShort(@is);
            visitQueueIndex_ = StreamUtil.ReadShort(@is);
            visitQueueDir_ = StreamUtil.ReadByte(@is);
            visitBuildIndex_ = StreamUtil.ReadShort(@is);
            modeReturn_ = StreamUtil.ReadByte(@is);
            int cnt = StreamUtil.ReadInt(@is);
            // The log is rebuilt from the stored count, so entries from before loading are
            // discarded.
            visitLog_ = new java.util.Vector<int[]>();
            for (int i = 0; i < cnt; i++) {
                int[] d = new int[3];
                d[0] = StreamUtil.ReadInt(@is);
                d[1] = StreamUtil.ReadInt(@is);
                d[2] = StreamUtil.ReadInt(@is);
                visitLog_.Add(d);
            }
        }

        /// <summary>
        /// Resolves the saved map triple to a map and clears it, so a second call leaves map_
        /// unchanged. If it never runs, map_ stays null and Update falls back to the wharf map.
        /// </summary>
        public void DeserializeFinal() {
            if (loadFinalMapInfo_ != null) {
                map_ = apdat_.player_.GetMap(loadFinalMapInfo_[0], loadFinalMapInfo_[1], loadFinalMapInfo_[2]);
                loadFinalMapInfo_ = null;
            }
        }
    }
}
