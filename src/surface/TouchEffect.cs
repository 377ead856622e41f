/*
 * A short-lived visual reaction to a touch, drawn on a surface and kept in TouchEffectManager's
 * pool. Init resets a pooled instance with the surface, kind (id_), position, the touched
 * component's key and a kind-specific argument. Frame moves the effect by its velocity and
 * acceleration and reports expiry after 400 ms. Draw grows and fades the picture with its age in
 * 50 ms steps, in the surface's scaled coordinates.
 */
using bririlin.common.cfg;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using main;
using data;
using game.map;
using form;
namespace surface
{
    public class TouchEffect
    {
        /// <summary>
        /// Values of id_ that choose how Draw renders the effect; ID_HUMAN draws nothing.
        /// </summary>
        public const int ID_BUTTON = 0;
        public const int ID_BUILDTAB = 1;
        public const int ID_HUMAN = 2;
        public const int ID_MAPCHIP = 3;
        public SurfaceBase surface_;
        public float x_;
        public float y_;
        public float vx_;
        public float vy_;
        public float ax_;
        public float ay_;
        /// <summary>
        /// Start time of the effect; its age in 50 ms steps drives both expiry and the fade.
        /// </summary>
        public long time_;
        /// <summary>
        /// Key of the touched component, or 0 when none was given. TouchEffectManager removes
        /// effects by it.
        /// </summary>
        public long key_;
        public int id_;
        /// <summary>
        /// Kind-specific data: for ID_BUTTON an object[] of an Image and a float[6], for ID_MAPCHIP
        /// an int[3].
        /// </summary>
        public object arg_;
        /// <summary>
        /// Time of the last Frame step; Frame integrates over the gap since then.
        /// </summary>
        internal long lastFrameTime_;
        public TouchEffect()
        {
        }
        public void Init(SurfaceBase surface, int id, float x, float y, TouchComponent component)
        {
            this.Init(surface, id, x, y, component, null);
        }
        public void Init(SurfaceBase surface, int id, float x, float y, TouchComponent component, object arg)
        {
            this.surface_ = surface;
            this.id_ = id;
            this.x_ = x;
            this.y_ = y;
            // Both clocks start at the same instant, so the first Frame step covers the time since
            // Init.
            this.time_ = (this.lastFrameTime_ = JSystem.CurrentTimeMillis());
            this.arg_ = arg;
            this.key_ = 0L;
            if (component != null)
            {
                this.key_ = component.GetKey();
            }
            // Motion is cleared so a reused instance does not keep the previous effect's velocity
            // or acceleration.
            this.vx_ = (this.vy_ = 0f);
            this.ax_ = (this.ay_ = 0f);
        }
        public bool Frame()
        {
            int num = 8;
            // Eight 50 ms steps give a life of 400 ms. At step 8 or later the effect reports
            // expiry and is not moved.
            int num2 = (int)(JSystem.CurrentTimeMillis() - this.time_) / 50;
            if (num2 >= num)
            {
                return true;
            }
            double num3 = (double)this.vx_;
            double num4 = (double)this.vy_;
            double num5 = (double)(JSystem.CurrentTimeMillis() - this.lastFrameTime_) / 1000.0;
            // Position moves with the velocity from before this step; then the velocity takes the
            // acceleration. Both are scaled by the elapsed seconds.
            this.x_ += (float)((double)this.vx_ * num5);
            this.y_ += (float)((double)this.vy_ * num5);
            this.vx_ += (float)((double)this.ax_ * num5);
            this.vy_ += (float)((double)this.ay_ * num5);
            // A velocity that would change sign stops at 0, so acceleration only brakes. For
            // example, vx 100 with ax -1000 over 0.2 s would give -100 and becomes 0.
            if ((num3 >= 0.0 && this.vx_ < 0f) || (this.vx_ >= 0f && num3 < 0.0))
            {
                this.vx_ = 0f;
            }
            if ((num4 >= 0.0 && this.vy_ < 0f) || (this.vy_ >= 0f && num4 < 0.0))
            {
                this.vy_ = 0f;
            }
            this.lastFrameTime_ = JSystem.CurrentTimeMillis();
            return false;
        }
        public void Draw(Graphics g)
        {
            // Effect positions are in the surface's unscaled units; the scale ratio is a
            // percentage, so 150 becomes 1.5.
            float scaleRatio = this.surface_.GetScaleRatio() / 100f;
            int num = (int)(JSystem.CurrentTimeMillis() - this.time_) / 50;
            if (this.id_ == 0)
            {
                // Button: array[1] holds the width and height at [0] and [1], plus four values at
                // [2]..[5]. Those four are rounded and passed as the last four arguments of
                // DrawScaledImage.
                object[] array = (object[])this.arg_;
                Image image = (Image)array[0];
                float[] array2 = (float[])array[1];
                // Alpha falls 18 per step from 160 (34 at step 7); a value of 0 or less draws
                // nothing.
                int num2 = 160 - 18 * num;
                if (num2 <= 0)
                {
                    return;
                }
                // The picture grows 2.5 units per step in each axis and is shifted back by half of
                // that, so it grows about its original centre.
                float num3 = 2.5f * (float)num * scaleRatio;
                float num4 = 2.5f * (float)num * scaleRatio;
                float x = this.surface_.GetX() + this.x_ * scaleRatio - num3 / 2f;
                float y = this.surface_.GetY() + this.y_ * scaleRatio - num4 / 2f;
                float dstWidth = array2[0] * scaleRatio;
                float dstHeight = array2[1] * scaleRatio;
                g.SetRenderMode(1, num2, 255 - num2);
                g.DrawScaledImage(image, x, y, dstWidth + num3, dstHeight + num4, (int)(array2[2] + 0.5f), (int)(array2[3] + 0.5f), (int)(array2[4] + 0.5f), (int)(array2[5] + 0.5f));
                g.SetRenderMode(0, 255, 0);
                return;
            }
            else
            {
                if (this.id_ == 1)
                {
                    AppData instance = AppData.GetInstance();
                    // Build tab: sprite[1] indexes the image in resCom_.img and [2]..[5] are the
                    // last four arguments of DrawScaledImage. Of those, [4],[5] also give the
                    // size, and [6],[7] are an offset added to the touch position.
                    int[] sprite = instance.resWindow_.seb[34].GetSprite(1, 0);
                    // Alpha falls 20 per step from 180 (40 at step 7) while the picture grows 3
                    // units per step.
                    int num2 = 180 - 20 * num;
                    if (num2 <= 0)
                    {
                        return;
                    }
                    float num5 = (float)(3 * num) * scaleRatio;
                    float num6 = (float)(3 * num) * scaleRatio;
                    float x2 = this.surface_.GetX() + ((float)sprite[6] + this.x_) * scaleRatio - num5 / 2f;
                    float y2 = this.surface_.GetY() + ((float)sprite[7] + this.y_) * scaleRatio - num6 / 2f;
                    float dstWidth2 = (float)sprite[4] * scaleRatio;
                    float dstHeight2 = (float)sprite[5] * scaleRatio;
                    g.SetRenderMode(1, num2, 255 - num2);
                    g.DrawScaledImage(instance.resCom_.img[sprite[1]], x2, y2, dstWidth2 + num5, dstHeight2 + num6, sprite[2], sprite[3], sprite[4], sprite[5]);
                    g.SetRenderMode(0, 255, 0);
                    return;
                }
                else
                {
                    if (this.id_ == 2)
                    {
                        return;
                    }
                    else
                    {
                        if (this.id_ == 3)
                        {
                            AppData instance2 = AppData.GetInstance();
                            // Map chip effects are drawn only while the player is on a ShipInMap.
                            if (instance2.player_ == null)
                            {
                                return;
                            }
                            MapBase currentMap = instance2.player_.GetCurrentMap();
                            if (!(currentMap is ShipInMap))
                            {
                                return;
                            }
                            // arg_ holds a column, a row and an index into shipInChipModel_; the
                            // chip grid is indexed row first.
                            int[] array3 = (int[])this.arg_;
                            int num7 = array3[0];
                            int num8 = array3[1];
                            ShipInChipModel shipInChipModel = instance2.shipInChipModel_[array3[2]];
                            int isometricX = currentMap.GetIsometricX(num7, num8) + instance2.frmGame_.GetViewOffsetX();
                            int isometricY = currentMap.GetIsometricY(num7, num8) + instance2.frmGame_.GetViewOffsetY();
                            // Anchor for the pulse: the chip's isometric origin plus one step,
                            // shifted half a step per extra cell of the model's footprint. A model
                            // 2 wide and 1 high moves STEP_X/2 left and STEP_Y/2 up.
                            int num9 = isometricX + currentMap.STEP_X + (-(shipInChipModel.GetWidthNum() - 1) + (shipInChipModel.GetHeightNum() - 1)) * currentMap.STEP_X / 2;
                            int num10 = isometricY + currentMap.STEP_Y + (-(shipInChipModel.GetWidthNum() - 1) - (shipInChipModel.GetHeightNum() - 1)) * currentMap.STEP_Y / 2;
                            // Alpha falls 15 per step from 128 (23 at step 7).
                            int num11 = 128 - 15 * num;
                            if (num11 <= 0)
                            {
                                return;
                            }
                            ShipInMap shipInMap = (ShipInMap)currentMap;
                            Matrix matrix = g.GetMatrix(null);
                            bool flag = g.IsLinearFilter();
                            try
                            {
                                // The matrix applies, in order: the surface scale, a move to the
                                // surface, 5% enlargement per step about the anchor, the game zoom
                                // about the surface origin, and a vertical shift of
                                // VIEW_Y*(1-zoom)*scale.
                                float num12 = 1f + (float)num * 0.05f;
                                float num13 = (float)instance2.frmGame_.GetScale() / 100f;
                                Matrix matrix2 = new Matrix();
                                matrix2.PostScale(scaleRatio, scaleRatio, 0f, 0f);
                                matrix2.PostTranslate(this.surface_.GetX(), this.surface_.GetY());
                                matrix2.PostScale(num12, num12, this.surface_.GetX() + (float)((int)((float)num9 * scaleRatio)), this.surface_.GetY() + (float)((int)((float)num10 * scaleRatio)));
                                matrix2.PostScale(num13, num13, this.surface_.GetX(), this.surface_.GetY());
                                matrix2.PostTranslate(0f, GameForm.VIEW_Y * (1f - num13) * scaleRatio);
                                g.SetMatrix(matrix2);
                                g.SetRenderMode(1, num11, 255 - num11);
                                g.LinearFilter(true);
                                shipInChipModel.Draw(g, isometricX, isometricY);
                                ShipInChip shipInChip = shipInMap.mapchips_[num8][num7];
                                instance2.resGame_.DrawSeb(g, (float)(shipInChip.GetDrawX() + instance2.frmGame_.GetViewOffsetX()), (float)(shipInChip.GetDrawY() + instance2.frmGame_.GetViewOffsetY()), 11, 0);
                                g.SetRenderMode(0, 255, 0);
                            }
                            finally
                            {
                                // The caller's matrix and filter state are restored even when
                                // drawing throws.
                                g.LinearFilter(flag);
                                g.SetMatrix(matrix);
                            }
                        }
                    }
                    return;
                }
            }
        }
    }
}
