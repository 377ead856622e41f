/*
 * A land-map cell holding model, height, city, search-area and pirate indexes, where -1 means
 * none. City, area and pirate indexes first select an entry in the player's country
 * (landList_[countryIndex_]), and that entry then indexes the matching global list in apdat_. Its
 * draw position follows a 20 by 10 pixel diamond grid raised by the height table, and route costs
 * reach any in-bounds neighbour that is not sea. Save and Load store only openState_.
 */
using data;
using ext.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.io;

namespace game.map
{
    public class LandChip : ChipBase
    {
        /// <summary>
        /// With -1, GetModel returns null, IsNullModel is true and Draw draws nothing.
        /// </summary>
        public int modelID_ = -1;
        /// <summary>
        /// Index into heightList; a height_ of 3 raises the tile by 6 pixels in GetDrawHeightY,
        /// GetHeight and Draw.
        /// </summary>
        public int height_;
        //街の場合、定義された町の番号
        public int cityID_ = -1;


        public int searchID_ = -1;
        /// <summary>
        /// 0 marks the parent cell of the search area, and IsSearchParent reads it only when
        /// searchID_ is set.
        /// </summary>
        public sbyte searchParent_ = 1;

        //このチップが海賊監視エリアなら海賊の番号 海賊自身の座標パットが+1された
        public int pirateID_ = -1;

        public static int[] heightList = new int[] { 0, 2, 4, 6, 8, 10 };
        //海賊封鎖のための防壁の開閉状態
        public sbyte openState_;
        public const sbyte OPEN_STATE_OPEN = 0;
        public const sbyte OPEN_STATE_HALF = 1;
        public const sbyte OPEN_STATE_CLOSE = 2;

        public LandChip(int ax, int ay)
          : base(2, ax, ay)
        {
        }

        /// <summary>
        /// Reads in order: model int, height byte, city int, search-area int, parent byte;
        /// pirateID_ and openState_ keep their defaults.
        /// </summary>
        public LandChip(StringArrayStream sa, int ix, int iy)
          : base(2, ix, iy)
        {
            modelID_ = sa.GetInt();
            height_ = sa.GetByte();
            cityID_ = sa.GetInt();
            searchID_ = sa.GetInt();
            searchParent_ = sa.GetByte();
        }

        public data.City GetCity()
        {
            if (cityID_ == -1)
            {
                return null;
            }
            int landType = (int)apdat_.landList_[apdat_.player_.countryIndex_].citys_[cityID_];
            return apdat_.cityList_[landType];
        }

        public data.ShipData GetEnemyPirate()
        {
            if (pirateID_ == -1)
            {
                return null;
            }
            int n = (int)apdat_.landList_[apdat_.player_.countryIndex_].pirate_[pirateID_];
            data.ShipData ship = apdat_.shipList_[n];
            // Returns the ship only when its destroy_ is non-zero, otherwise null.
            return (ship.destroy_ != 0) ? ship : null;
        }

        public data.LandChipModel GetModel()
        {
            if (modelID_ == -1)
            {
                return null;
            }
            return apdat_.landChipModel_[modelID_];
        }

        public data.LandArea GetArea()
        {
            if (searchID_ == -1) return null;
            int n = (int)apdat_.landList_[apdat_.player_.countryIndex_].area_[searchID_];
            return apdat_.landAreaList_[n];
        }

        public bool IsSearchParent()
        {
            return (searchID_ == -1) ? false : (searchParent_ == 0);
        }

        /// <summary>
        /// True only for city cells; with seaCheck, a city whose model has sea_ 0 is rejected.
        /// </summary>
        public bool IsSelect(bool seaCheck)
        {
            data.City city = GetCity();
            if (city != null)
            {
                if (seaCheck == true && GetModel().sea_ == 0)
                {
                    return false;
                }
            }
            return (city != null);
        }

        public override int GetDrawX()
        {
            // Example: ax 3 and ay 1 give drawX 20 and drawY 20.
            return GetAX() * 10 - GetAY() * 10;
        }

        public override int GetDrawY()
        {
            return GetAY() * 5 + GetAX() * 5;
        }
        public override int GetDrawHeightY()
        {
            return GetAY() * 5 + GetAX() * 5 - heightList[height_];
        }

        public override bool IsNullModel()
        {
            return GetModel() == null;
        }

        public override int GetHeight()
        {
            return heightList[height_];
        }

        /// <summary>
        /// Returns the shared bboxTmp_ buffer, overwritten on each call, with a fixed size of 20 by
        /// 9.
        /// </summary>
        public override int[] GetBBox()
        {
            bboxTmp_[0] = GetDrawX();
            bboxTmp_[1] = GetDrawY();
            bboxTmp_[2] = 20;
            bboxTmp_[3] = 9;
            return bboxTmp_;
        }

        /// <updateNeighborRouteCostによって自分の位置から周囲3×3の4方向へ移動したさいのルートコスト&一手先のルートからの歩行コスト計算</updateNeighborRouteCostによって自分の位置から周囲3×3の4方向へ移動したさいのルートコスト&一手先のルートからの歩行コスト計算>
        public override void UpdateNeighborRouteCost(MapBase map)
        {
            // Each direction starts at -2 in both rows and stays there for out-of-grid, null or
            // sea neighbours; the others get ONE_STEP_COST in both rows, since chipCost is 1.
            if (neighborRouteCost_.Length == 0) return;
            LandChip[][] pchips = (LandChip[][])(object)map.GetMapChips();
            //周囲8方向の移動コスト
            //周りの8方向距離を１としてマップ移動の距離;
            //なので四方はONE_STEP - (ONE_STEP-1)/4このままでも良いがキャラクター同士の兼ね合いで変更してる
            for (int i = 0; i < main.AppData.DIRECT1.Length; i++)
            {
                neighborRouteCost_[0][i] = neighborRouteCost_[1][i] = -2;
                int cAx = GetAX() + main.AppData.DIRECT1[i][0];
                int cAy = GetAY() + main.AppData.DIRECT1[i][1];
                if (cAy < 0 || pchips.Length <= cAy || cAx < 0 || pchips[cAy].Length <= cAx) continue;
                LandChip chip = pchips[cAy][cAx];
                if (chip == null) continue;
                LandChipModel chipModel = chip.GetModel();
                if (chipModel != null && chipModel.sea_ == 1) continue;
                int chipCost = 1;
                neighborRouteCost_[0][i] = (short)map.ONE_STEP_COST;
                neighborRouteCost_[1][i] = (short)(chipCost * map.ONE_STEP_COST);
            }
        }

        /// <summary>
        /// Cells with no area are shown; otherwise the area's show_ must be 0.
        /// </summary>
        public override bool IsShow()
        {
            LandArea area = GetArea();
            if (area == null)
            {
                return true;
            }
            return (area.show_ == 0);
        }

        public override void Draw(Graphics g, int ofx, int ofy)
        {
            Draw(g, ofx, ofy, 0);
        }

        public void Draw(Graphics g, int x, int y, int frame)
        {
            if (this.modelID_ == -1)
            {
                return;
            }
            LandChipModel model = apdat_.landChipModel_[modelID_];
            int _height = 0;
            // A raised tile first draws sprite 0, using height_ as its frame, as a base, and both
            // layers are shifted up by the pixel height.
            if (height_ != 0)
            {
                _height = heightList[height_];
                apdat_.resLandMap_.DrawSeb(g, x, y - _height, 0, height_);
            }
            apdat_.resLandMap_.DrawSeb(g, x, y - _height, model.seb_, frame);
        }

        public void Save(java.io.OutputStream os)
        {
            StreamUtil.WriteByte(os, openState_);
        }

        public void Load(java.io.InputStream var_in)
        {
            openState_ = StreamUtil.ReadByte(var_in);
        }

    }

}
