/*
 * Holds one ship's deck as a grid of DeckChip cells indexed [row][column], built either from a
 * packed text model or from a save stream. Create reads the model through GetStringArrayStream,
 * the constructor parses the header and the chips and builds objects, and UpdataMapInfo then sorts
 * object chips into door, cannon and general lists that Frame and GetCannonChip rely on. Load
 * fills the same fields in the order Save writes them, and LoadFinal (or another UpdataMapInfo
 * call) has to follow it before Frame, since the chip lists are only set there. World coordinates
 * are made ship-local by subtracting the parent ship's position before any cell lookup.
 */
using System;
using data;
using ext.util;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace game.map
{
    public class DeckMap : MapBase
    {
        //チップの幅
        public const int CHIP_W = 60;
        //チップの高さ
        public const int CHIP_H = 29;

        //マップサイズ
        public const int SIZE_W = 60;
        //マップサイズ
        public const int SIZE_H = 29;

        //ずれる量
        public const int STEP_X = 30; //CHIP_W/2;
        //ずれる量
        public const int STEP_Y = 15; //CHIP_H/2;

        /// <summary>
        /// Owning ship; its position converts world coordinates to deck coordinates, and its type_
        /// (0 for the player's own ship in Frame's check) changes warehouse animation and the draw
        /// flag in RegistZSort.
        /// </summary>
        public Ship parentShip_;
        public int modelID_;
        /// <summary>
        /// Indexed [y][x] and sized by the model header or the save stream; chips are read, built
        /// and saved row by row.
        /// </summary>
        public DeckChip[][] mapchips_;
        /// <summary>
        /// Wave and animation counter; RegistZSort and DrawBody pass frame_ / 20 to the chips as
        /// their animation frame.
        /// </summary>
        public int frame_;
        public int waveHeight_;
        /// <summary>
        /// Ten-step wave cycle that rises to 2 and falls to -2; Frame picks one entry per 12 counts
        /// of frame_, and the result shifts all deck drawing vertically.
        /// </summary>
        public static readonly int[] waveHeight = new int[] { 0, 1, 2, 2, 1, 0, -1, -2, -2, -1 };

        //接続部の接続ポイント
        public const int CONNECT_LEFT = 0;
        public const int CONNECT_RIGHT = 1;

        /// <summary>
        /// Two entries indexed by CONNECT_LEFT and CONNECT_RIGHT, each holding two ints read from
        /// the model's second header line.
        /// </summary>
        public int[][] connectPoint_;
        /// <summary>
        /// Rows read from a nested stream; GetEnemyPos uses the first two values of each row.
        /// </summary>
        public int[][] enemyPos_;
        public int[] bossPos_;

        /// <summary>
        /// These three lists are rebuilt by UpdataMapInfo and stay null until it has run.
        /// </summary>
        public java.util.Vector doorChips_;
        public java.util.Vector objChips_;
        public java.util.Vector cannonChips_;
        //ロード直後の室内オブジェクトの参照を見るリスト
        public java.util.Vector loadFinalScr_;

        /// <summary>
        /// Builds the deck from model number modelID, refreshes the chip lists, and only then
        /// attaches the parent ship.
        /// </summary>
        public static DeckMap Create(Ship parent, int modelID, int ofx, int ofy)
        {
            DeckMap newMap = new DeckMap(GetStringArrayStream(modelID), ofx, ofy);
            newMap.modelID_ = modelID;
            newMap.UpdataMapInfo();
            newMap.parentShip_ = parent;
            return newMap;
        }


        /// <summary>
        /// Reads record 6 of record store 1 as a compressed archive, splits its list.inf into lines
        /// that name one entry per model, and returns the entry at index modelID split into lines;
        /// a modelID past the end of the list throws.
        /// </summary>
        private static StringArrayStream GetStringArrayStream(int modelID)
        {
            // Garbage is collected before and after inflating, after data is set to null, so the
            // raw record can be reclaimed once the archive holds it.
            ext.util.Lib.Gc();

            bririlin.unity.util.JarInflater inflater = null;
            bririlin.unity.io.RecordStore recordStore = null;
            recordStore = bririlin.unity.io.RecordStore.OpenRecordStore(1);
            byte[] data = recordStore.ReadRecord(6);
            recordStore.CloseRecordStore();
            inflater = new bririlin.unity.util.JarInflater(data);
            data = null;

            ext.util.Lib.Gc();

            string[] modelList = bririlin.unity.util.StringUtil.Split(java.lang.JString.New(inflater.GetData("list.inf")), "\n", true);

            StringArrayStream sa = new StringArrayStream(java.lang.JString.New(inflater.GetData(modelList[modelID])), "\n");

            return sa;
        }



        /// <summary>
        /// Parses the header, then reads one sub-stream per chip in row order, then builds objects
        /// in a second pass once every chip exists.
        /// </summary>
        private DeckMap(StringArrayStream sa, int ofx, int ofy)
            : base(0, CHIP_W, CHIP_H, STEP_X, STEP_Y)
        {
            ReadDataHead(sa);
            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int n = 0; n < mapchips_[i].Length; n++)
                {
                    mapchips_[i][n] = new DeckChip(sa.GetStringArrayStream(), n, i);
                }
            }


            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int n = 0; n < mapchips_[i].Length; n++)
                {
                    // Chips that already carry a building_, possibly set by an earlier Build in
                    // this loop, and chips whose obj_ is below zero are skipped.
                    if (mapchips_[i][n].building_ != null) continue;
                    if (mapchips_[i][n].obj_ < 0) continue;
                    mapchips_[i][n].Build(this, mapchips_[i][n].obj_);
                }
            }
        }

        /// <summary>
        /// Header format, one tab-separated line each: width and height; the two connect points as
        /// four ints; the boss position; then a nested stream with the enemy positions. A line with
        /// too few fields throws on the missing index.
        /// </summary>
        private void ReadDataHead(StringArrayStream sa)
        {
            String[] dataHead = StringUtil.Split(sa.GetString(), "\t");
            int sizeX = (java.lang.JInteger.ParseInt(dataHead[0]));
            int sizeY = (java.lang.JInteger.ParseInt(dataHead[1]));

            // Rows come first, so this makes sizeY arrays of sizeX chips.
            mapchips_ = java.util.JTool.MakeArray<DeckChip[][]>(new int[] { sizeY, sizeX });


            dataHead = StringUtil.Split(sa.GetString(), "\t");

            connectPoint_ = new int[2][];
            connectPoint_[0] = new int[2];
            connectPoint_[1] = new int[2];

            connectPoint_[0][0] = (java.lang.JInteger.ParseInt(dataHead[0]));
            connectPoint_[0][1] = (java.lang.JInteger.ParseInt(dataHead[1]));

            connectPoint_[1][0] = (java.lang.JInteger.ParseInt(dataHead[2]));
            connectPoint_[1][1] = (java.lang.JInteger.ParseInt(dataHead[3]));

            //敵の座標

            dataHead = StringUtil.Split(sa.GetString(), "\t");
            bossPos_ = new int[2];
            bossPos_[0] = java.lang.JInteger.ParseInt(dataHead[0]);
            bossPos_[1] = java.lang.JInteger.ParseInt(dataHead[1]);
            this.enemyPos_ = sa.GetStringArrayStream().GetDoubleArray();
        }

        /// <summary>
        /// Reports 0 for every chip and angle.
        /// </summary>
        public override int CheckRoute(ChipBase chip, int angle)
        {
            return 0;
        }

        public override ChipBase[][] GetMapChips()
        {
            return mapchips_;
        }

        /// <getChipによって座標からチップの取得</getChipによって座標からチップの取得>
        public DeckChip GetChip(int x, int y)
        {
            //船から見た座標に変更
            x -= (int)(parentShip_.GetX());
            y -= (int)(parentShip_.GetY());
            // Cell indices come back as [x, y]; a point outside the grid returns null instead of
            // throwing.
            int[] cell = GetCellLocation(x, y);
            if (ext.util.Lib.CheckLength((object[][])mapchips_, cell[0], cell[1]) == true)
            {
                return mapchips_[cell[1]][cell[0]];
            }
            return null;
        }

        /// <summary>
        /// Same ship-local conversion as GetChip, but returns the raw cell, which may lie outside
        /// the grid.
        /// </summary>
        public int[] GetShipOffsetCellLocation(int x, int y)
        {
            //船から見た座標に変更
            x -= (int)(parentShip_.GetX());
            y -= (int)(parentShip_.GetY());
            int[] cell = GetCellLocation(x, y);
            return cell;
        }

        /// <getAryChipによって配列値からチップの取得</getAryChipによって配列値からチップの取得>
        public DeckChip GetAryChip(int ax, int ay)
        {
            // ax is the column and ay the row; out-of-range indices give null.
            if (ext.util.Lib.CheckLength((object[][])mapchips_, ax, ay) == true)
            {
                return mapchips_[ay][ax];
            }
            return null;
        }



        /// <frameによってフレーム処理</frameによってフレーム処理>
        public override void Frame()
        {
            // A counter of zero is reseeded from Lib.Random(100), giving each deck its own
            // starting wave phase.
            if (frame_ == 0)
            {
                frame_ = ext.util.Lib.Random(100);
            }
            // The counter advances by a random step from GetRand(0, 2) per call. Example: frame_
            // 50 gives 50 / 12 = 4, and waveHeight[4] is 1.
            frame_ = (frame_ + ext.util.Lib.GetRand(0, 2)) % int.MaxValue;
            waveHeight_ = waveHeight[(frame_ / 12) % waveHeight.Length];

            // Each chip in objChips_ is a building's parent chip, so each listed building updates
            // once per call.
            for (int i = 0; i < objChips_.Size(); i++)
            {
                DeckChip chip = (DeckChip)objChips_.ElementAt(i);
                chip.building_.Updata();
                //倉庫の動きを決める
                if (parentShip_.type_ == 0 //船が自船
                    && chip.building_.GetModel().type_ == 7) //倉庫である
                {
                    // A warehouse's animation frame wraps at its sprite's frame count, and
                    // workFrame_ counts down to a floor of 0.
                    int maxFrame = MapBase.apdat_.resDeckObj_.seb[chip.building_.GetModel().seb_].GetMaxFrame();
                    chip.building_.frame_ = (chip.building_.frame_ + 1) % maxFrame;
                    chip.building_.workFrame_--;
                    if (chip.building_.workFrame_ < 0)
                    {
                        chip.building_.workFrame_ = 0;
                    }
                }
            }
        }




        /// <summary>
        /// Refreshes the view rectangle and rebuilds the door, cannon and object lists from the
        /// chips as they are at the time of the call.
        /// </summary>
        public override void UpdataMapInfo()
        {
            base.UpdataMapInfo();

            // With no chips or no player, the view adjustment and the list rebuild are both
            // skipped.
            if (mapchips_ == null || apdat_.player_ == null)
            {
                //エディタを対象
                return;
            }
            bool aparentScreen = true;
            // When the player's current ship at a wharf is this map's ship and its state_ is 3,
            // the view copies the wharf map's rectangle shifted by the wharf position.
            if (apdat_.player_.wharf_ != null &&
                apdat_.player_.currentShip_ != null &&
                (object)parentShip_ == (object)apdat_.player_.currentShip_.GetShip() &&
                apdat_.player_.currentShip_.state_ == 3)
            {
                aparentScreen = false;
                WharfMap wharfMap = apdat_.player_.wharf_.wharfMap_;
                viewX_ = wharfMap.viewX_;
                viewY_ = wharfMap.viewY_;
                viewW_ = wharfMap.viewW_;
                viewH_ = wharfMap.viewH_;
                viewX_ += (int)apdat_.player_.wharf_.x_;
                viewY_ += (int)apdat_.player_.wharf_.y_;
            }
            // In every other case the view is extended 64 pixels upward while its bottom edge
            // stays put.
            if (aparentScreen)
            {
                viewY_ -= 64;
                viewH_ += 64;
            }


            //以下はオプジェクトの情報が欲しい場合に更新されるように書いてある

            doorChips_ = new java.util.Vector();
            objChips_ = new java.util.Vector();
            cannonChips_ = new java.util.Vector();
            for (int iy = 0; iy < mapchips_.Length; iy++)
            {
                for (int ix = 0; ix < mapchips_[iy].Length; ix++)
                {
                    DeckChip chip = mapchips_[iy][ix];
                    data.DeckChipModel chmodel = chip.GetModel();
                    data.DeckObjModel objModel = chip.GetObjModel();

                    // Only a building's parent chip is listed, so a multi-cell object appears
                    // once; chips with no object are skipped.
                    if (objModel == null || chip.IsBuildParentChip() == false)
                    {
                        continue;
                    }
                    // Type 12 goes to doors, 0 and 1 to cannons; every type except 4, 5 and 6 also
                    // goes to objChips_, so doors and cannons appear in both lists.
                    if (objModel.type_ == 12)
                    {
                        doorChips_.AddElement(chip);
                    }
                    else if (objModel.type_ == 0
                              || objModel.type_ == 1)
                    {
                        cannonChips_.AddElement(chip);
                    }
                    if (objModel.type_ != 4
                        && objModel.type_ != 5
                        && objModel.type_ != 6)
                    {
                        objChips_.AddElement(chip);
                    }
                }
            }
        }



        /// <setDrawAreaによって描画領域のセット</setDrawAreaによって描画領域のセット>
        public override void SetDrawArea(int x, int y, int w, int h, int camX, int camY)
        {
            // The final flag is true when the draw origin differs from the ship's sortOldX_ or
            // sortOldY_.
            base.SetDrawArea(x, y, w, h, camX, camY,
                    (int)(parentShip_.GetX()), (int)(parentShip_.GetY()),
                    (x != parentShip_.sortOldX_) || (y != parentShip_.sortOldY_));
        }

        public override void DrawOffScreen(Graphics g, int viewX, int viewY, int viewW, int viewH, int ofX, int ofY)
        {
        }

        /// <registZSortによって描画順イベントの登録</registZSortによって描画順イベントの登録>
        public override void RegistZSort(int ofX, int ofY)
        {
            //描画領域の基本の配置(船の配置も考慮）
            int[] basicCell = GetCellLocation(parentShip_.GetX(), parentShip_.GetY());
            // Walks the visible cells collected in drawChips_ as [x, y] pairs, drawChipCount_ of
            // them.
            for (int i = 0; i < drawChipCount_; i++)
            {
                int cell_ax = drawChips_[i][0];
                int cell_ay = drawChips_[i][1];
                DeckChip chip = mapchips_[cell_ay][cell_ax];
                data.DeckChipModel chmodel = chip.GetModel();
                // Cells without a chip model register nothing.
                if (chmodel == null) continue;
                data.DeckObjModel objModel = chip.GetObjModel();
                int cellW = 1;
                int cellH = 1;
                if (objModel != null)
                {
                    cellW = objModel.sizeW_;
                    cellH = objModel.sizeH_;
                }
                int chDrawX = chip.GetDrawX();
                int chDrawY = chip.GetDrawY();
                int chAx = chip.GetAX();
                int chAy = chip.GetAY();
                //単純なdrawXDrawYは足元を表現できていないので補正

                /// <基本のcell位置を配置してからcell位置を算出する
                /// 衝突部分の描画を別にするかでcell位置が微妙に異なる
                ///</基本のcell位置を配置してからcell位置を算出する></基本のcell位置を配置してからcell位置を算出する>
                int _cell_ax = chAx + basicCell[0];
                int _cell_ay = chAy + basicCell[1];

                // The sort key shifts the cell back by the object's size minus one on each axis,
                // with both axes stepping by CHIP_H. Example: chip (3, 2), ship cell (0, 0) and a
                // 2x2 object give (3 - 1) * 29 + (2 - 1) * 29 = 87, to which drawY, the ship's Y
                // and the wave height are added.
                int wwww = (_cell_ax - (cellW - 1)) * CHIP_H +
                        (_cell_ay - (cellH - 1)) * CHIP_H;
                int yyyy = chDrawY + wwww + (int)parentShip_.GetY() + waveHeight_;
                // zzz repeats yyyy; the call's last argument is 1 for ships whose type_ is not 0.
                int zzz = yyyy;

                /* データから描画順を算出 */
                chip.RegistZSort(this, chAx, chAy,
                        ofX + (int)parentShip_.GetX(),
                        ofY + waveHeight_ + (int)parentShip_.GetY(),
                        frame_ / 20,
                        yyyy, zzz,
                        parentShip_.type_ != 0 ? (sbyte)1 : (sbyte)0);
            }
        }

        /// <drawBodyによって室内の本体描画</drawBodyによって室内の本体描画>
        public void DrawBody(Graphics g, int x, int y)
        {
            //変数初期化
            for (int i = 0; i < drawChipCount_; i++)
            {
                // Uses the same visible-cell list as RegistZSort, with the wave height added to y.
                int cell_ax = drawChips_[i][0];
                int cell_ay = drawChips_[i][1];
                DeckChip chip = mapchips_[cell_ay][cell_ax];
                data.DeckChipModel chmodel = chip.GetModel();
                if (chmodel == null) continue;
                //描画
                chip.DrawBody(g,
                        x,
                        y + waveHeight_,
                        frame_ / 20,
                        this);
            }
        }

        public override int GetDepth(float x, float y)
        {
            // Truncates toward zero, then uses the integer version.
            return GetDepth((int)x, (int)y);
        }

        /// <summary>
        /// Computes a depth for a world point from the cell it falls in, in the same CHIP_H units
        /// as RegistZSort's key.
        /// </summary>
        public override int GetDepth(int x, int y)
        {
            x -= (int)(parentShip_.GetX());
            y -= (int)(parentShip_.GetY());
            int[] cell = GetCellLocation(x, y);

            int _ax = cell[0];
            int _ay = cell[1];
            data.DeckObjModel objModel = null;
            int cellW = 1;
            int cellH = 1;
            DeckChip chip = null;
            if (CheckRange(_ax, _ay))
            {
                //座標のチップを取得
                chip = mapchips_[_ay][_ax];
                // A cell covered by a building takes its parent chip's cell, while the size still
                // comes from this chip's object model.
                if (chip.building_ != null)
                {
                    _ax = chip.building_.parentChip_.GetAX();
                    _ay = chip.building_.parentChip_.GetAY();
                }
                //建物のモデルを取得
                objModel = chip.GetObjModel();
            }
            if (objModel != null)
            {
                cellW = objModel.sizeW_;
                cellH = objModel.sizeH_;
            }
            // Sizes below 1 are clamped; a point outside the grid keeps its raw cell and a size of
            // 1.
            if (cellW < 1) cellW = 1;
            if (cellH < 1) cellH = 1;

            //描画領域の基本の配置(船の配置も考慮）
            int[] basicCall = GetCellLocation(parentShip_.GetX(), parentShip_.GetY());
            _ax += basicCall[0];
            _ay += basicCall[1];

            //③y+(cellx-(cellW-1))*h+(celly-(cellH-1))*h
            int yyyy = y + (_ax - (cellW - 1)) * CHIP_H
                       + (_ay - (cellH - 1)) * CHIP_H;

            // Example: y 100, cell (5, 4) after the ship offset and a 2x2 object give 100 + 4 * 29
            // + 3 * 29 = 303, plus 29 / 2 = 14, for 317.
            yyyy += (cellH - 1) * CHIP_H / 2;

            //デッキ船の縦横のパットの室内にいるときキャラクターが衝突異常で途中消失することがあった
            //港でのマップ表示もしたかったので、条件をheight_==0にしている
            if (chip != null)
            {
                if (chip.height_ == 0)
                {
                    yyyy += chip.GetHeight();
                    yyyy -= 64;
                }
            }
            // The ship's Y is added back so the depth is in world terms.
            return yyyy + (int)parentShip_.GetY();
        }

        /// <summary>
        /// Entries are int[3] {kind, x, y}: kind 0 for the boss, listed first, then kind 1 for each
        /// enemyPos_ row.
        /// </summary>
        public java.util.Vector GetEnemyPos()
        {
            java.util.Vector res = new java.util.Vector();

            //ボスの座標
            res.AddElement(new int[] { 0, bossPos_[0], bossPos_[1] });

            //ボスの側の座標
            for (int i = 0; i < enemyPos_.Length; i++)
            {
                int[] block = enemyPos_[i];
                res.AddElement(new int[] { 1, block[0], block[1] });
            }
            return res;
        }

        /// <summary>
        /// Filters cannonChips_ by direction: type 0 matches dir 3 and type 1 matches dir 1, so any
        /// other dir gives an empty vector.
        /// </summary>
        public java.util.Vector GetCannonChip(sbyte dir)
        {
            java.util.Vector res = new java.util.Vector();
            for (int i = 0; i < cannonChips_.Size(); i++)
            {
                DeckChip chip = (DeckChip)cannonChips_.ElementAt(i);
                int type = chip.GetObjModel().type_;
                if ((type == 0 && dir == 3)
                    || (type == 1 && dir == 1))
                {
                    res.AddElement(chip);
                }
            }
            return res;
        }

        /// <clearWorkFlagによって追い込みフラグのクリアー</clearWorkFlagによって追い込みフラグのクリアー>
        public void ClearWorkFlag()
        {
            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int n = 0; n < mapchips_[i].Length; n++)
                {
                    if (mapchips_[i][n] == null) continue;
                    mapchips_[i][n].workFlag_ = 1;
                }
            }
        }

        /// <summary>
        /// Collects chips that have a model, whose walk_ is not 1 and that hold no object, scanning
        /// row by row.
        /// </summary>
        public java.util.Vector GetEmptyChip()
        {
            java.util.Vector res = new java.util.Vector();
            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int n = 0; n < mapchips_[i].Length; n++)
                {
                    DeckChip chip = mapchips_[i][n];
                    DeckChipModel chipModel = chip.GetModel();
                    if (chipModel == null || chipModel.walk_ == 1 || chip.GetObjModel() != null)
                    {
                        continue;
                    }
                    res.AddElement(chip);
                }
            }
            return res;
        }

        /// <summary>
        /// Writes in the order Load reads: frame, wave, width, height, connect points, enemy and
        /// boss positions, each chip row by row, then the cursor. The width is taken from row 0, so
        /// the grid needs at least one row.
        /// </summary>
        public void Save(java.io.OutputStream os)
        {
            StreamUtil.WriteInt(os, frame_);
            StreamUtil.WriteInt(os, waveHeight_);
            StreamUtil.WriteInt(os, mapchips_[0].Length);
            StreamUtil.WriteInt(os, mapchips_.Length);
            StreamUtil.WriteInt(os, connectPoint_[0][0]);
            StreamUtil.WriteInt(os, connectPoint_[0][1]);
            StreamUtil.WriteInt(os, connectPoint_[1][0]);
            StreamUtil.WriteInt(os, connectPoint_[1][1]);
            ext.util.Lib.WriteIntDoubleArray(os, enemyPos_);
            ext.util.Lib.WriteIntArray(os, bossPos_);
            for (int i = 0; i < mapchips_.Length; i++)
            {
                for (int n = 0; n < mapchips_[i].Length; n++)
                {
                    mapchips_[i][n].Save(os);
                }
            }
            //カーソル座標
            StreamUtil.WriteInt(os, curX_);
            StreamUtil.WriteInt(os, curY_);
        }

        /// <summary>
        /// Leaves every field unset; Load fills them from the stream.
        /// </summary>
        private DeckMap()
            : base(0, CHIP_W, CHIP_H, STEP_X, STEP_Y)
        {

        }

        /// <summary>
        /// modelID_ and parentShip_ are not read here, and the chip lists stay null until LoadFinal
        /// or UpdataMapInfo runs.
        /// </summary>
        public static DeckMap Load(java.io.InputStream var_is)
        {
            DeckMap map = new DeckMap();
            map.frame_ = StreamUtil.ReadInt(var_is);
            map.waveHeight_ = StreamUtil.ReadInt(var_is);
            int mapWidth = StreamUtil.ReadInt(var_is);
            int mapHeight = StreamUtil.ReadInt(var_is);
            DeckChip[][] mapchips = java.util.JTool.MakeArray<DeckChip[][]>(new int[] { mapHeight, mapWidth });
            map.connectPoint_ = new int[2][];
            map.connectPoint_[0] = new int[2];
            map.connectPoint_[1] = new int[2];
            map.connectPoint_[0][0] = StreamUtil.ReadInt(var_is);
            map.connectPoint_[0][1] = StreamUtil.ReadInt(var_is);
            map.connectPoint_[1][0] = StreamUtil.ReadInt(var_is);
            map.connectPoint_[1][1] = StreamUtil.ReadInt(var_is);
            map.enemyPos_ = ext.util.Lib.ReadIntDoubleArray(var_is);
            map.bossPos_ = ext.util.Lib.ReadIntArray(var_is);
            map.loadFinalScr_ = new java.util.Vector();
            for (int i = 0; i < mapchips.Length; i++)
            {
                for (int n = 0; n < mapchips[i].Length; n++)
                {
                    mapchips[i][n] = DeckChip.Load(var_is, n, i);
                    // Chips loaded with a building are queued so that LoadFinal can relink each
                    // building's area chips once the whole grid exists.
                    if (mapchips[i][n].building_ != null)
                    {
                        map.loadFinalScr_.AddElement(mapchips[i][n].building_);
                    }
                }
            }
            map.mapchips_ = mapchips;

            //カーソル座標
            map.curX_ = StreamUtil.ReadInt(var_is);
            map.curY_ = StreamUtil.ReadInt(var_is);
            return map;
        }

        /// <loadFinalによって特別な処理を行う箇所は別の場所で初期化を行う　ロードしたオブジェクトから位置情報から
        /// 施設のチップの参照を作るのに必要な情報があるのに
        /// DeckMap#loadだと船のゲート位置などを再配置したらマップチップの参照がなくなってロードしたデータが無駄になる</loadFinalによって特別な処理を行う箇所は別の場所で初期化を行う　ロードしたオブジェクトから位置情報から></loadFinalによって特別な処理を行う箇所は別の場所で初期化を行う　ロードしたオブジェクトから位置情報から>
        /// <なので、ポート追加で室内に作った施設がある部屋から位置変更なしでポートにいれば部屋にロードしたときに>
        /// <ポート上の施設だけがレイヤBに登録されてチップの参照がなくなってしままう状態がある>
        /// <なので、ロードした情報が船に追加されている状態にしてデフォルトの動作で<registObjLayerB>を呼び出すように変更>
        /// <全部使った訳ではないので、どれか(たとえば建物の配置)を呼び間違っても船の位置とかに反映されないのを注意してください>
        public void LoadFinal()
        {
            // Returns at once when no load is pending, so a second call, or a call on a map made
            // by Create, does nothing.
            if (loadFinalScr_ == null)
            {
                return;
            }
            // Relinks each queued building to this map's chips, then rebuilds the lists; clearing
            // loadFinalScr_ makes this happen once per load.
            for (int i = 0; i < loadFinalScr_.Size(); i++)
            {
                DeckBuild build = (DeckBuild)loadFinalScr_.ElementAt(i);
                build.SetAreaChips(this);
            }
            UpdataMapInfo();
            loadFinalScr_ = null;
        }

    }

}
