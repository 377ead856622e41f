/*
 * Loads one land map from a packed data record into a grid of LandChip objects, works out how much
 * of each chip is revealed from its neighbours' areas, and queues the map's terrain, markers and
 * cursors for depth-sorted drawing. Create reads the record, runs the constructor to parse it,
 * then calls UpdataMapInfo with firstUpdata_ set, so UpdateOpenState(false) sets every chip's open
 * state once. UpdataMapInfo also rebuilds the port, cleared-search and uncleared-search lists that
 * the lookup methods and RegistZSort read. DrawOffScreen paints the flat layers and RegistZSort
 * hands the sortable ones to apdat_. Save and Load walk the chips in the same row-major order, so
 * the two must stay in step.
 */
using ext.util;
using game;
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;

namespace game.map
{
    public class LandMap : MapBase
    {
        /// <summary>
        /// Pixel size of one chip, passed to the base constructor along with STEP_X and STEP_Y.
        /// </summary>
        public const int CHIP_W = 20;

        public const int CHIP_H = 9;

        public const int SIZE_W = CHIP_W;

        public const int SIZE_H = CHIP_H;

        /// <summary>
        /// Chip grid indexed as [y][x]: the outer array holds rows (map height) and each row holds
        /// columns (map width).
        /// </summary>
        public LandChip[][] mapchips_;

        /// <summary>
        /// Home base cell as {x, y}; RegistZSort compares it with each drawn chip's grid position
        /// to place the base marker.
        /// </summary>
        public int[] basePos_;

        /// <summary>
        /// Each entry is {x, y, pirateID}. It starts as an empty array so the loops over it do
        /// nothing on a map built with the parameterless constructor.
        /// </summary>
        public int[][] piratePos_ = new int[0][];

        public int countryIndex_;

        /// <summary>
        /// Chips whose model has port_ == 0, rebuilt by UpdataMapInfo and searched by GetPortChip.
        /// </summary>
        public Vector portPoint_;

        /// <summary>
        /// Search-point chips whose area has clear_ == 1; uncleared search points go to
        /// netBattlePos_ instead.
        /// </summary>
        public Vector searchParentChips_;

        public Vector<LandChip> netBattlePos_;

        /// <summary>
        /// Animation counter advanced once per Frame; RegistZSort takes it modulo a sprite's frame
        /// count for animated water.
        /// </summary>
        private int waveFrame_;

        private int searcParentFrame_;

        internal bool firstUpdata_;

        /// <summary>
        /// One random wall frame per column (sideDrawW_) and per row (sideDrawH_). They are filled
        /// on the first draw and kept, so the edge walls do not flicker between frames.
        /// </summary>
        private int[] sideDrawW_;

        private int[] sideDrawH_;

        /// <summary>
        /// Half-steps of the diamond projection: one step in grid x moves +10 px right and +5 px
        /// down, one step in grid y moves 10 px left and 5 px down (see the port-range marker in
        /// RegistZSort).
        /// </summary>
        public const int STEP_X = 10;

        public const int STEP_Y = 5;

        /// <summary>
        /// Parses a newline-split text record in a fixed order: country index, "W\tH", base "x\ty",
        /// pirate count, that many "x\ty\tid" lines, then W*H chip sub-streams in row-major order.
        /// Reading any field out of order shifts every field after it.
        /// </summary>
        public LandMap(StringArrayStream sa) : base(2, CHIP_W, CHIP_H, STEP_X, STEP_Y)
        {
            //■chip_t図
            countryIndex_ = sa.GetInt();
            //■picth
            var tmpArray = StringUtil.Split(sa.GetString(), "\t");
            // The "picth" pair is width first, then height; the grid below is allocated height by
            // width.
            var picthW = JInteger.ParseInt(tmpArray[0]);
            var picthH = JInteger.ParseInt(tmpArray[1]);
            //■BasePos
            tmpArray = StringUtil.Split(sa.GetString(), "\t");
            basePos_ = new int[2];
            basePos_[0] = JInteger.ParseInt(tmpArray[0]);
            basePos_[1] = JInteger.ParseInt(tmpArray[1]);
            //■海賊配置
            var piratePosNum = sa.GetInt();
            // A pirate count of zero leaves an empty array, and both pirate loops are skipped.
            piratePos_ = new int[piratePosNum][];
            for (var i = 0; i < piratePosNum; i++)
            {
                tmpArray = StringUtil.Split(sa.GetString(), "\t");
                var posX = JInteger.ParseInt(tmpArray[0]);
                var posY = JInteger.ParseInt(tmpArray[1]);
                var pirateID = JInteger.ParseInt(tmpArray[2]);
                piratePos_[i] = new[] { posX, posY, pirateID };
            }
            //■マップ配列
            mapchips_ = JTool.MakeArray<LandChip[][]>(picthH, picthW);
            for (var y = 0; y < picthH; y++)
            {
                for (var x = 0; x < picthW; x++)
                {
                    mapchips_[y][x] = new LandChip(sa.GetStringArrayStream(), x, y);
                }
            }
            // Pirate IDs are stamped onto chips only after the whole grid exists. Each pirate x
            // must be below W and each y below H, or the index throws.
            for (var i = 0; i < piratePos_.Length; i++)
            {
                var posX = piratePos_[i][0];
                var posY = piratePos_[i][1];
                var pirateID = piratePos_[i][2];
                mapchips_[posY][posX].pirateID_ = pirateID;
            }
        }

        /// <summary>
        /// Builds an empty map: mapchips_ stays null (UpdataMapInfo returns early on that) and
        /// piratePos_ stays empty.
        /// </summary>
        public LandMap() : base(2, CHIP_W, CHIP_H, STEP_X, STEP_Y)
        {
        }

        /// <summary>
        /// Returns the parsed and initialised map, or null if any step throws. The record is an
        /// archive whose "list.inf" names one entry per line, and modelID picks the line, so it
        /// must lie in the range 0 to the number of lines minus 1.
        /// </summary>
        public static LandMap Create(int modelID)
        {
            Lib.Gc();
            JarInflater ji = null;
            RecordStore rs = null;
            LandMap state = null;
            try
            {
                rs = RecordStore.OpenRecordStore(1);
                byte[] rec = rs.ReadRecord(19);
                // The store is closed as soon as the record bytes are in memory. The finally block
                // closes it again and ignores any exception, so a failure before this line still
                // releases it.
                rs.CloseRecordStore();

                ji = new JarInflater(rec);
                // The raw record is dropped and Lib.Gc called before inflating, so the compressed
                // bytes can be reclaimed while the text is built.
                rec = null;
                Lib.Gc();
                var list = StringUtil.Split(JString.New(ji.GetData("list.inf")), "\n", true);
                state = new LandMap(new StringArrayStream(JString.New(ji.GetData(list[modelID])), "\n"));
                // Setting this before UpdataMapInfo makes that call run the one-time full
                // open-state pass.
                state.firstUpdata_ = true;
                state.UpdataMapInfo();
            }
            catch (System.Exception e)
            {
                if (Config.DEBUG)
                {
                    Lib.Log("LandMap.create() : 読込に失敗=" + modelID);
                    Log.Info(e);
                }
                return null;
            }
            finally
            {
                if (ji != null)
                {
                    ji.Close();
                }
                ji = null;
                if (rs != null)
                {
                    try
                    {
                        rs.CloseRecordStore();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                rs = null;
            }
            return state;
        }

        // from game.map.MapBase
        public override void Frame()
        {
            // Taking the next value modulo int.MaxValue wraps the counter to 0 before it can
            // overflow: at int.MaxValue - 1 the next value is int.MaxValue % int.MaxValue = 0.
            waveFrame_ = (waveFrame_ + 1) % int.MaxValue;
            searcParentFrame_ = (searcParentFrame_ + 1) % int.MaxValue;
            for (var i = 0; i < mapchips_.Length; i++)
            { 
                for (var j = 0; j < mapchips_[i].Length; j++)
                { 
                    var chip_ = mapchips_[i][j];
                    if (chip_.modelID_ == -1 || chip_.GetModel().sea_ == 1) 
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the derived lists from the chips' current area and model data, and widens the
        /// view rectangle. Callers can run it again after area states change to refresh the lists.
        /// </summary>
        public override void UpdataMapInfo()
        {
            base.UpdataMapInfo();
            if (mapchips_ == null)
            {
                return;
            }
            //State3以下アップデート
            if (firstUpdata_)
            {
                firstUpdata_ = false;
                // The full pass (opend false) recomputes every chip, not only fully revealed ones,
                // and it runs only on the first update.
                UpdateOpenState(false);
            }
            //港リスト
            portPoint_ = new Vector();
            //探索ポイント
            searchParentChips_ = new Vector();
            netBattlePos_ = new Vector<LandChip>();
            // A search point whose area is cleared goes to searchParentChips_, otherwise to
            // netBattlePos_. GetArea must be non-null for every search-point chip here, since
            // clear_ is read without a check.
            for (var i = 0; i < mapchips_.Length; i++)
            {
                for (var j = 0; j < mapchips_[i].Length; j++)
                {
                    var chip_ = mapchips_[i][j];
                    var base_ = chip_.GetModel();
                    //■探索ポイント
                    if (chip_.IsSearchParent())
                    {
                        var landArea = chip_.GetArea();
                        if (landArea.clear_ == 1)
                        {
                            searchParentChips_.AddElement(chip_);
                        }
                        else
                        {
                            netBattlePos_.Add(chip_);
                        }
                    }
                    //足場リスト
                    if (base_ != null)
                    {
                        if (base_.port_ == 0)
                        {
                            portPoint_.AddElement(chip_);
                        }
                    }
                }
            }
            //ネット戦の船の位置
            if (MapBase.apdat_.player_ != null && this == MapBase.apdat_.player_.GetLandMap())
            {
                MapBase.apdat_.player_.netManager_.CheckNetShipPos();
            }
            //■View補正
            viewY_ -= CHIP_H * 3;
            viewH_ += CHIP_H * 12;

            viewX_ -= CHIP_W * 1;
            viewW_ += CHIP_W * 2;
        }

        /// <summary>
        /// When opend is true, only chips still fully hidden (state 2) are recomputed; when false,
        /// every chip is. A chip without an area is always hidden.
        /// </summary>
        public void UpdateOpenState(bool opend)
        {
            // For each chip that has an area, its neighbours in Lib.DIR_LIST are first counted
            // wherever Lib.CheckLength passes (the same test that guards the indexing below), then
            // counted again among those whose area has open_ == 1. Zero open neighbours gives
            // state 0, some gives 1, and all gives 2.
            var dirList = Lib.DIR_LIST;
            for (var i = 0; i < mapchips_.Length; i++)
            {
                for (var j = 0; j < mapchips_[i].Length; j++)
                {
                    var chip_ = mapchips_[i][j];
                    if (opend && (chip_.openState_ != 2))
                    {
                        continue;
                    }
                    if (chip_.GetArea() == null)
                    {
                        chip_.openState_ = 0;
                    }
                    else
                    {
                        //周囲数
                        var flagCount = 0;
                        var k = 0;
                        for (k = 0; k < dirList.Length; k++)
                        {
                            // The cast lets Lib.CheckLength take the chip grid as a generic jagged
                            // array; x is the column (j) and y the row (i).
                            if (Lib.CheckLength((object[][])mapchips_, j + dirList[k][0], i + dirList[k][1]))
                            {
                                flagCount++;
                            }
                        }
                        var openFlag = 0;
                        for (var dir = 0; dir < dirList.Length; dir++)
                        {
                            if (Lib.CheckLength((object[][])mapchips_, j + dirList[dir][0], i + dirList[dir][1]))
                            {
                                var area_ = mapchips_[i + dirList[dir][1]][j + dirList[dir][0]].GetArea();
                                // A neighbour with no area still counts toward flagCount but never
                                // toward openFlag, so a chip beside area-less cells cannot reach
                                // state 2.
                                if (area_ == null)
                                {
                                    continue;
                                }
                                if (area_.open_ == 1)
                                {
                                    openFlag++;
                                }
                            }
                        }
                        //非表示
                        if (openFlag == 0)
                        {
                            chip_.openState_ = 0;
                        }
                        //小表示
                        if (openFlag != 0)
                        {
                            chip_.openState_ = 1;
                        }
                        //完全表示
                        if (openFlag == flagCount)
                        {
                            chip_.openState_ = 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live grid, not a copy.
        /// </summary>
        public override ChipBase[][] GetMapChips()
        {
            return mapchips_;
        }

        public override int CheckRoute(ChipBase chip, int angle)
        {
            return 0;
        }

        /// <summary>
        /// Draws the layers that need no depth sorting: a tiled background, a reveal overlay on
        /// each visible chip that is not state 0, and walls along the four map edges. The
        /// background uses the viewX_/viewY_/viewW_/viewH_ fields, which UpdataMapInfo has widened.
        /// </summary>
        public override void DrawOffScreen(Graphics g, int viewX, int viewY, int viewW, int viewH, int ofsX, int ofsY)
        {
            //■BG塗りつぶし
            var bgSprite = MapBase.apdat_.resLandMap_.seb[2].GetSprite(0, 0);
            // Elements 4 and 5 of a sprite record serve as its width and height. They step the
            // tiling loops, so the tiles cover the view exactly and the last row or column may run
            // past its edge.
            var bgSpriteW = bgSprite[4];
            var bgSpriteH = bgSprite[5];
            for (var y = viewY_; y < viewY_ + viewH_; y += bgSpriteH)
            {
                for (var x = viewX_; x < viewX_ + viewW_; x += bgSpriteW)
                {
                    g.DrawImage(
                                MapBase.apdat_.resLandMap_.img[bgSprite[1]],
                                x + ofsX,
                                y + ofsY,
                                bgSprite[2],
                                bgSprite[3],
                                bgSpriteW,
                                bgSpriteH
                    );
                }
            }
            //■開く
            for (var i = 0; i < drawChipCount_; i++)
            {
                var chipX = drawChips_[i][0];
                var chipY = drawChips_[i][1];
                var chip_ = mapchips_[chipY][chipX];
                if (chip_.openState_ == 0)
                {
                    continue;
                }
                var drawX = chip_.GetDrawX() + ofsX;
                //■開示
                var drawY = chip_.GetDrawY() + ofsY;
                MapBase.apdat_.resLandMap_.DrawSeb
                (
                    g,
                    drawX,
                    drawY,
                    11,
                    chip_.openState_ == 2 ? 0 : 1
                );
            }
            //■側面塗りつぶ
            //■壁
            var POINT_WARL_SEB = MapBase.apdat_.resLandMap_.seb[37];
            // The arrays are built on the first draw, sized by column count (mapchips_[0].Length)
            // and row count. This assumes the grid has at least one row.
            if (sideDrawW_ == null || sideDrawH_ == null)
            {
                sideDrawW_ = new int[mapchips_[0].Length];
                sideDrawH_ = new int[mapchips_.Length];
                var maxFrame = POINT_WARL_SEB.GetMaxFrame();
                for (var i = 0; i < sideDrawW_.Length; i++)
                {
                    sideDrawW_[i] = Lib.Random(maxFrame);
                }
                for (var i = 0; i < sideDrawH_.Length; i++)
                {
                    sideDrawH_[i] = Lib.Random(maxFrame);
                }
            }
            var wallImage = MapBase.apdat_.resLandMap_.img;
            // Walls along the last row and the first row are drawn per column from right to left,
            // using sprite rows 0 and 3 respectively. Elements 6 and 7 of the sprite record offset
            // the image from the chip's draw position.
            for (var i = sideDrawW_.Length - 1; 0 <= i; i--)
            {
                var chip_ = mapchips_[mapchips_.Length - 1][i];
                if (chip_.IsShow())
                {
                    bgSprite = POINT_WARL_SEB.GetSprite(sideDrawW_[i], 0);
                    g.DrawImage(
                                wallImage[bgSprite[1]],
                                chip_.GetDrawX() + bgSprite[6] + ofsX,
                                chip_.GetDrawY() + bgSprite[7] + ofsY,
                                bgSprite[2],
                                bgSprite[3],
                                bgSprite[4],
                                bgSprite[5]
                    );
                }
                chip_ = mapchips_[0][i];
                if (chip_.IsShow())
                {
                    bgSprite = POINT_WARL_SEB.GetSprite(sideDrawW_[i], 3);
                    g.DrawImage(
                                wallImage[bgSprite[1]],
                                chip_.GetDrawX() + bgSprite[6] + ofsX,
                                chip_.GetDrawY() + bgSprite[7] + ofsY,
                                bgSprite[2],
                                bgSprite[3],
                                bgSprite[4],
                                bgSprite[5]
                    );
                }
            }
            // Walls along the last column and the first column are drawn per row from bottom to
            // top, using sprite rows 1 and 2. Each edge reuses its column's or row's stored random
            // frame.
            for (var i = sideDrawH_.Length - 1; 0 <= i; i--)
            {
                var chip_ = mapchips_[i][mapchips_[0].Length - 1];
                if (chip_.IsShow())
                {
                    bgSprite = POINT_WARL_SEB.GetSprite(sideDrawH_[i], 1);
                    g.DrawImage(
                                wallImage[bgSprite[1]],
                                chip_.GetDrawX() + bgSprite[6] + ofsX,
                                chip_.GetDrawY() + bgSprite[7] + ofsY,
                                bgSprite[2],
                                bgSprite[3],
                                bgSprite[4],
                                bgSprite[5]
                    );
                }
                chip_ = mapchips_[i][0];
                if (chip_.IsShow())
                {
                    bgSprite = POINT_WARL_SEB.GetSprite(sideDrawH_[i], 2);
                    g.DrawImage(
                                wallImage[bgSprite[1]],
                                chip_.GetDrawX() + bgSprite[6] + ofsX,
                                chip_.GetDrawY() + bgSprite[7] + ofsY,
                                bgSprite[2],
                                bgSprite[3],
                                bgSprite[4],
                                bgSprite[5]
                    );
                }
            }
        }

        /// <summary>
        /// Queues the depth-sorted objects for every listed chip: terrain, pirates, base marker,
        /// search highlights and search states. It then adds cursor outlines, the net battle marker
        /// and the port arrival marker. Each object's sort key is its drawY + 4 plus height terms,
        /// so lower chips sort later.
        /// </summary>
        public void RegistZSort(int ofX, int ofY, LandChip cursor)
        {
            //■おうくドック
            var fcursor = cursor != null && cursor.GetCity() != null && cursor.IsSelect(false);
            var isSreachParent = cursor != null && cursor.GetArea() != null && cursor.GetArea().clear_ == 1;
            LandChip fcursorLinkedArea = null;
            // Finds the first cleared search-point chip with the cursor's area id; the highlight
            // below is limited to chips within one cell of it.
            if (isSreachParent)
            {
                if (cursor.GetArea() != null)
                {
                    for (var i = 0; i < searchParentChips_.Size(); i++)
                    {
                        var chip_ = (LandChip)searchParentChips_.ElementAt(i);
                        if (chip_.GetArea() == null)
                            continue;
                        if (chip_.GetArea().id_ == cursor.GetArea().id_)
                        {
                            fcursorLinkedArea = chip_;
                            break;
                        }
                    }
                }
            }
            for (var i = 0; i < drawChipCount_; i++)
            {
                var chipX = drawChips_[i][0];
                var chipY = drawChips_[i][1];
                var chip_ = mapchips_[chipY][chipX];
                var drawX = chip_.GetDrawX() + ofX;
                var drawY = chip_.GetDrawY() + ofY;
                var TMP_Y = 0;
                var HEIGHT_Y = 0;
                // Terrain, the city tint and pirates are queued only for chips at open state 0;
                // chips in other states get only the markers further down.
                if (chip_.openState_ == 0)
                {
                    var base_ = chip_.GetModel();
                    var DRW_OPT = 0;
                    //■高さ描画
                    if (chip_.height_ != 0)
                    {
                        // heightList turns the height level into a pixel lift (TMP_Y) that later
                        // markers add to their sort key. The raw height is also added to HEIGHT_Y,
                        // which the terrain and pirate sort keys use.
                        TMP_Y = LandChip.heightList[(int)chip_.height_];
                        HEIGHT_Y += chip_.height_;
                    }
                    if (fcursor)
                    {
                        // Chips of the cursor's city get flag 4 if their model is a port (port_ ==
                        // 0), otherwise flag 2.
                        if (chip_.cityID_ == cursor.cityID_)
                        {
                            if (base_ != null && base_.port_ == 0)
                            {
                                DRW_OPT |= 4;
                            }
                            else
                            {
                                DRW_OPT |= 2;
                            }
                        }
                    }
                    var seaFrame = 0;
                    if (base_ != null)
                    {
                        // Models with sea_ != 0 stay on frame 0. Otherwise the frame cycles with
                        // waveFrame_, for example 25 % 8 frames = frame 1.
                        seaFrame =
                            base_.sea_ != 0 ?
                            0 :
                            waveFrame_ % MapBase.apdat_.resLandMap_.seb[base_.seb_].GetMaxFrame();
                    }
                    // A chip with no model is still queued when it carries a city tint flag.
                    if (base_ != null || DRW_OPT != 0)
                    {
                        MapBase.apdat_.InsertGameObject(
                            0,
                            13,
                            drawY + 4 + HEIGHT_Y,
                            DRW_OPT,
                            seaFrame,
                            drawX,
                            drawY,
                            chip_
                        );
                    }
                    //海賊
                    var enemyPirate = chip_.GetEnemyPirate();
                    if (enemyPirate != null)
                    {
                        // The pirate is shown when its chip has no area or its area is not cleared
                        // (clear_ == 0).
                        var isDied = true;
                        if (chip_.GetArea() != null)
                        {
                            isDied = chip_.GetArea().clear_ == 0;
                        }
                        if (isDied)
                        {
                            sbyte isApear = 1;
                            ShipData pirateData = enemyPirate;
                            var currentShip = MapBase.apdat_.player_.currentShip_;
                            if (currentShip != null && currentShip.GetPirateShip() != null)
                            {
                                // The visibility flag drops to 0 only when the player's current
                                // ship is fighting this very pirate, so that pirate's sprite is
                                // flagged not to appear during its own battle.
                                isApear = (currentShip.GetPirateShip() != pirateData || !currentShip.IsPirateBattle()) ? (sbyte)1 : (sbyte)0;
                            }
                            MapBase.apdat_.InsertGameObject(
                                0,
                                5,
                                isApear,
                                drawY + 4 + HEIGHT_Y,
                                73,
                                MapBase.apdat_.resGame_.seb[73].GetCurFrame(),
                                drawX,
                                drawY
                            );
                        }
                    }
                }
                //■拠点
                if (basePos_[0] == chipX && basePos_[1] == chipY)
                {
                    MapBase.apdat_.InsertGameObject(
                        0,
                        13,
                        drawY + 4 + TMP_Y + HEIGHT_Y,
                        1,
                        0,
                        drawX,
                        drawY,
                        chip_
                    );
                }
                //■探索場所
                if (isSreachParent)
                {
                    if (cursor.GetArea() != null)
                    {
                        if (chip_.GetArea() != null)
                        {
                            if (cursor.GetArea().id_ == chip_.GetArea().id_)
                            {
                                // A chip in the cursor's area is highlighted only if it is within
                                // one cell of the linked search point on both axes. For example,
                                // with the linked chip at (4,6), a chip at (5,7) is drawn but one
                                // at (6,6) (nx = 2) is not.
                                var bln = true;
                                if (fcursorLinkedArea != null)
                                {
                                    var nx = JMath.Abs(chip_.GetAX() - fcursorLinkedArea.GetAX());
                                    var ny = JMath.Abs(chip_.GetAY() - fcursorLinkedArea.GetAY());
                                    if (1 < nx || 1 < ny)
                                    {
                                        bln = false;
                                    }
                                }
                                if (bln)
                                {
                                    MapBase.apdat_.InsertGameObject(
                                        0,
                                        18,
                                        chip_.searchParent_,
                                        drawY + 4 + TMP_Y + HEIGHT_Y,
                                        chip_.searchParent_,
                                        searcParentFrame_,
                                        drawX,
                                        drawY
                                    );
                                }
                            }
                        }
                    }
                }
                //探索状態
                if (chip_.IsSearchParent() && chip_.GetArea() != null && chip_.GetArea().clear_ == 1)
                {
                    MapBase.apdat_.InsertGameObject(
                        0,
                        17,
                        chip_.GetArea().id_,
                        drawY + 4 + TMP_Y + HEIGHT_Y,
                        0,
                        searcParentFrame_,
                        drawX,
                        drawY
                    );
                }
            }
            //■カーソル

            InsertCursor(cursor, ofX, ofY, basePos_[0], basePos_[1]);

            for (var i = 0; i < piratePos_.Length; i++)
            {
                if (mapchips_[piratePos_[i][1]][piratePos_[i][0]].GetEnemyPirate() != null)
                {
                    var chip_ = mapchips_[piratePos_[i][1]][piratePos_[i][0]];
                    if (chip_ != null && chip_.GetArea() != null)
                    {
                        var landArea = chip_.GetArea();
                        if (landArea.clear_ == 1)
                        {
                            continue;
                        }
                    }
                    InsertCursor(cursor, ofX, ofY, piratePos_[i][0], piratePos_[i][1]);
                }

            }
            //ネットインベーダカーソル
            var netBattlePos = MapBase.apdat_.player_.netManager_.GetNetBattlePos();
            // The net battle marker is skipped when GameDefines.ISForShenHe is set or the reported
            // position fails Lib.CheckLength.
            if (!GameDefines.ISForShenHe && Lib.CheckLength((object[][])mapchips_, netBattlePos[0], netBattlePos[1]))
            {
                var chip_ = mapchips_[netBattlePos[1]][netBattlePos[0]];
                var drawX = chip_.GetDrawX() + ofX;
                var drawY = chip_.GetDrawY() + ofY;
                var TMP_Y = 0;
                MapBase.apdat_.InsertGameObject(
                    0,
                    5,
                    0,
                    drawY + 4 + TMP_Y,
                    77,
                    MapBase.apdat_.resGame_.seb[77].GetCurFrame(),
                    drawX,
                    drawY
                );

                InsertCursor(cursor, ofX, ofY, netBattlePos [0], netBattlePos [1]);
            }
            //港有効範囲
            if (MapBase.apdat_.player_.currentShip_ != null)
            {
                var arriveAX = MapBase.apdat_.player_.currentShip_.arriveAx_;
                var arriveAY = MapBase.apdat_.player_.currentShip_.arriveAy_;

                // Diamond projection of the arrival cell. For example, ax = 3, ay = 1 and zero
                // offsets give x = 30 - 10 + 10 = 30 and y = 5 + 15 + 5 = 25; the chip's height
                // lift then raises it.
                var posX = arriveAX * STEP_X - arriveAY * STEP_X + ofX + STEP_X;
                var posY = arriveAY * STEP_Y + arriveAX * STEP_Y + ofY + STEP_Y;

                // -1 in either coordinate means no arrival cell, so nothing is queued. The sort
                // key int.MaxValue places the marker at the extreme end of the depth order.
                if (arriveAX != -1 && arriveAY != -1)
                {
                    var chip_ = (LandChip)GetAryBaseChip(arriveAX, arriveAY);
                    var TMP_Y = 0;
                    if (chip_ != null && chip_.height_ != 0)
                    {
                        TMP_Y = LandChip.heightList[(int)chip_.height_];
                    }
                    MapBase.apdat_.InsertGameObject(
                        0,
                        5,
                        0,
                        int.MaxValue,
                        43,
                        1,
                        posX,
                        posY - TMP_Y
                    );
                }
            }
        }

        /// <summary>
        /// Queues a 3x3 block of cursor pieces centred on the target cell, but only when the cursor
        /// is at most one cell from the target on both axes. For example, target (5,5) with cursor
        /// (6,4) draws the block, while cursor (7,5) draws nothing.
        /// </summary>
        private void InsertCursor(LandChip cursor, int ofX, int ofY, int targetX, int targetY)
        {
            if (cursor == null)
            {
                return;
            }
            //前額表示
            if (JMath.Abs(targetX - cursor.GetAX()) <= 1 && JMath.Abs(targetY - cursor.GetAY()) <= 1)
            {
                for (var j = -1; j <= 1; j++)
                {
                    for (var k = -1; k <= 1; k++)
                    {
                        if (Lib.CheckLength((object[][])mapchips_, targetX + k, targetY + j))
                        {
                            var chipX = targetX + k;
                            var chipY = targetY + j;
                            var chip_ = mapchips_[chipY][chipX];
                            var drawX = chip_.GetDrawX() + ofX;
                            var drawY = chip_.GetDrawY() + ofY;
                            var TMP_Y = 0;
                            var CUR_Y = 0;
                            if (chip_.height_ != 0)
                            {
                                TMP_Y = LandChip.heightList[(int)chip_.height_];
                                CUR_Y += chip_.height_;
                            }
                            var dx = targetX - chipX;
                            var dy = targetY - chipY;
                            // The centre piece gets flag 0 and sort key int.MaxValue. The eight
                            // surrounding pieces get flag 1 and sort with their chip's depth, and
                            // pieces off the map are skipped.
                            sbyte areaIsClear = (dx != 0 || dy != 0) ? (sbyte)1 : (sbyte)0;
                            var zSort = areaIsClear != 0 ? (drawY + 4 + TMP_Y + CUR_Y) : int.MaxValue;
                            MapBase.apdat_.InsertGameObject(
                                                            0,
                                                            18,
                                                            areaIsClear,
                                                            zSort,
                                                            0,
                                                            searcParentFrame_,
                                                            drawX,
                                                            drawY
                            );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The two-argument override queues nothing; this map's objects are queued through the
        /// overload that also takes a cursor chip.
        /// </summary>
        public override void RegistZSort(int ofX, int ofY)
        {
        }
        /// <summary>
        /// 指定した都市の港を取得する
        /// </summary>
        /// <returns>The port chip.</returns>
        /// <param name="cityIndex">City index.</param>
        public LandChip GetPortChip(int cityIndex)
        {
            for (var i = 0; i < portPoint_.Size(); i++)
            {
                var chip_ = (LandChip)portPoint_.ElementAt(i);
                var city_ = chip_.GetCity();
                if (city_ != null)
                {
                    if (city_.id_ == cityIndex)
                    {
                        return chip_;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only search points whose area was cleared at the last UpdataMapInfo, so an
        /// uncleared area returns null; area must not be null.
        /// </summary>
        public LandChip GetSearchParent(LandArea area)
        {
            for (var i = 0; i < searchParentChips_.Size(); i++)
            {
                var chip_ = (LandChip)searchParentChips_.ElementAt(i);
                if (chip_.GetArea().id_ == area.id_)
                {
                    return chip_;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the whole grid row by row and returns a new Vector of every chip whose area id
        /// matches; it is empty when no chip matches.
        /// </summary>
        public Vector GetAreaChips(LandArea targetArea)
        {
            var areaChips = new Vector();
            for (var i = 0; i < mapchips_.Length; i++)
            {
                for (var j = 0; j < mapchips_[i].Length; j++)
                {
                    var area_ = mapchips_[i][j].GetArea();
                    if (area_ == null)
                    {
                        continue;
                    }
                    if (area_.id_ == targetArea.id_)
                    {
                        areaChips.AddElement(mapchips_[i][j]);
                    }
                }
            }
            return areaChips;
        }

        /// <summary>
        /// Writes the cursor position, then each chip's state in row-major order; Load reads them
        /// back in this exact order.
        /// </summary>
        public void Save(OutputStream os)
        {
            StreamUtil.WriteInt(os, curX_);
            StreamUtil.WriteInt(os, curY_);
            for (var i = 0; i < mapchips_.Length; i++)
            {
                for (var j = 0; j < mapchips_[i].Length; j++)
                {
                    mapchips_[i][j].Save(os);
                }
            }
        }

        /// <summary>
        /// Reads into the existing chips rather than creating new ones, so the map must already be
        /// built with the same dimensions as the saved one, for example from Create with the same
        /// modelID.
        /// </summary>
        public void Load(InputStream var_in)
        {
            curX_ = StreamUtil.ReadInt(var_in);
            curY_ = StreamUtil.ReadInt(var_in);
            for (var i = 0; i < mapchips_.Length; i++)
            {
                for (var j = 0; j < mapchips_[i].Length; j++)
                {
                    mapchips_[i][j].Load(var_in);
                }
            }
        }
    }
}
