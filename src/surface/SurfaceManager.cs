/*
 * Lays out the game's three screen surfaces (the game view, the game pad and the ad banner) and
 * draws touch effects over them. Setup runs once. It records whether the app started wide, hands
 * the singleton to the Canvas, loads view and pad resources from the stored system.dat archive,
 * and registers the three surfaces in order. AdjustSurfaceLayout then sizes and places the
 * surfaces from the app and canvas sizes. It also picks a pad mode and a fullscreen state, and
 * drops touch effects on any surface whose size changed. Draw lets the base class draw the
 * surfaces, then has TouchEffectManager draw and advance its effects.
 */
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using form;
namespace surface
{
    public class SurfaceManager : SurfaceManagerBase
    {
        /// <summary>
        /// Set once by Setup, and later Setup calls return early. The static view_, gpad_ and gban_
        /// fields are therefore usable only after the first Setup.
        /// </summary>
        internal static SurfaceManager instance_;
        public static GameView view_;
        public static GamePad gpad_;
        public static GameBanner gban_;
        /// <summary>
        /// Orientation fixed at Setup: for a non-side app it means width &gt; height, for a side
        /// app width &lt; height. AdjustSurfaceLayout swaps width and height whenever the current
        /// sizes disagree with it, so the layout keeps this orientation.
        /// </summary>
        internal bool wide_;
        /// <summary>
        /// When set, AdjustSurfaceLayout caps the view height at viewport[1] scaled by the view's
        /// scale ratio.
        /// </summary>
        internal bool layoutMode_;
        private SurfaceManager()
        {
        }
        public static void Setup()
        {
            if (instance_ != null)
            {
                return;
            }
            instance_ = new SurfaceManager();
            IApplication current = IApplication.GetCurrentApp();
            if (!current.IsSide())
            {
                instance_.wide_ = (current.GetWidth() > current.GetHeight());
            }
            else
            {
                instance_.wide_ = (current.GetWidth() < current.GetHeight());
            }
            Canvas instance = Canvas.GetInstance();
            instance.SetSurfaceManager(instance_);
            JarInflater jarInflater = null;
            // Any failure while opening or reading the archive is swallowed. The finally block
            // still closes the inflater, and the surfaces below are registered either way.
            try
            {
                jarInflater = new JarInflater(Storage.Read(3, false, "system.dat"));
                GameView.Load(jarInflater);
                GamePad.Load(jarInflater);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (jarInflater != null)
                {
                    jarInflater.Close();
                }
                jarInflater = null;
            }
            // The static fields are filled in the same expressions that add the surfaces to
            // surfaceList_, in the order view, pad, banner.
            instance_.surfaceList_.Add(view_ = GameView.GetInstance());
            instance_.surfaceList_.Add(gpad_ = GamePad.GetInstance());
            instance_.surfaceList_.Add(gban_ = GameBanner.GetInstance());
        }
        public override void AdjustSurfaceLayout()
        {
            AppData instance = AppData.GetInstance();
            Canvas instance2 = Canvas.GetInstance();
            TouchEffectManager instance3 = TouchEffectManager.GetInstance();
            FormManager instance4 = FormManager.GetInstance();
            // Nothing is laid out until a form exists.
            if (instance4.GetFormsNum() == 0)
            {
                return;
            }
            FormBase form = instance4.GetForm(0);
            // True only on a layout before the pad has been given a height. It is used below to
            // wait after the first fullscreen switch.
            bool flag = gpad_.GetHeight() == 0;
            // Sets GamePad.SIZE_PLAIN to 65 before the plain pad height is computed below.
            this.UpdateAdMobView();
            if (!instance2.IsGetStatusBarHeight())
            {
                instance2.GetStatusBarHeight();
            }
            if (!instance2.IsGetStatusBarPosition())
            {
                instance2.GetStatusBarPosition();
            }
            IApplication current = IApplication.GetCurrentApp();
            int num = current.GetWidth();
            int num2 = current.GetHeight();
            int width = instance2.GetWidth2();
            int num3 = instance2.GetHeight2();
            int num4;
            // Outside debug builds, the app width/height and the canvas sizes are swapped as pairs
            // when the current orientation differs from wide_. For example, a wide_ non-side app
            // reporting 720x1280 is laid out as 1280x720.
            if (!Config.DEBUG)
            {
                if ((!this.wide_ && ((current.IsSide() && num < num2) || (!current.IsSide() && num > num2))) || (this.wide_ && ((current.IsSide() && num > num2) || (!current.IsSide() && num < num2))))
                {
                    num4 = num;
                    num = num2;
                    num2 = num4;
                    num4 = width;
                    width = num3;
                    num3 = num4;
                }
            }
            // Ad space comes off both the app and canvas heights when the ad size setting is 4 or
            // the screen is taller than wide.
            if (Config.AD_SIZE == 4 || num2 > num)
            {
                if (GameDefines.ADMOB_ENABLE)
                {
                    num2 -= GameDefines.GetAdHeight();
                    num3 -= GameDefines.GetAdHeight();
                }
            }
            float num5 = (float)current.GetScaleRatio(true);
            // The pad scale is 240*ratio/320, three quarters of the app scale ratio: a ratio of
            // 200 gives num6 = 480 and a pad scale of 150.
            float num6 = 240f * num5 / 100f;
            float num7 = 320f;
            view_.SetScaleRatio((float)current.GetScaleRatio(false));
            gpad_.SetScaleRatio(num6 * 100f / num7);
            int width2 = view_.GetWidth();
            int height = view_.GetHeight();
            int width3 = gpad_.GetWidth();
            int height2 = gpad_.GetHeight();
            float scaleRatio = view_.GetScaleRatio();
            float scaleRatio2 = gpad_.GetScaleRatio();
            // The view starts as a square 240 units on a side at its scale. The 0.01 lifts float
            // values lying just under a whole number before truncation, so scale 150 gives
            // 360x360.
            view_.SetSize((int)(240f * scaleRatio / 100f + 0.01f), (int)(240f * scaleRatio / 100f + 0.01f));
            gpad_.SetSize(view_.GetWidth(), num3);
            int num8 = (int)((float)GamePad.SIZE_FULL * scaleRatio2 / 100f + 0.01f);
            int num9 = (int)((float)GamePad.SIZE_PLAIN * scaleRatio2 / 100f + 0.01f);
            int num10 = (int)((float)GamePad.SIZE_PLAIN_MIN * scaleRatio2 / 100f + 0.01f);
            // num11 is the height left under the view, and it picks the pad mode. Below the scaled
            // minimum it gives mode 2 (fullscreen, no pad); below the full size, mode 1. Otherwise
            // the mode is the saved choice in sysSave_.ints[10], or 1 when no save is loaded.
            int num11 = num2 - view_.GetHeight();
            int num12 = gpad_.GetMode();
            if (num11 < num10)
            {
                num12 = 2;
            }
            else
            {
                if (num11 < num8)
                {
                    num12 = 1;
                }
                else
                {
                    num12 = ((instance.sysSave_ == null || instance.sysSave_.ints == null) ? 1 : instance.sysSave_.ints[10]);
                }
            }
            if (num12 != gpad_.GetMode())
            {
                gpad_.SetMode(num12);
            }
            // Pad height: in mode 0 the full size; in mode 1 the space left after the status bar,
            // capped at the plain size; in mode 2 zero. With pad scale 100 and SIZE_PLAIN 65, 50
            // left gives a 50 pad and 120 gives 65.
            int num13 = 0;
            if (num12 == 0)
            {
                num13 = num8;
            }
            else
            {
                if (num12 == 1)
                {
                    num11 -= instance2.GetStatusBarHeight();
                    num13 = ((num11 >= num9) ? num9 : num11);
                }
            }
            gpad_.SetHeight(num13);
            bool flag2 = false;
            if (num12 == 2)
            {
                flag2 = true;
            }
            // Fullscreen is on exactly in mode 2, and the canvas is switched only when its state
            // differs. On the first layout the thread then waits 100 ms before the canvas size is
            // read again.
            if (flag2 != instance2.IsFullscreen())
            {
                instance2.Fullscreen(flag2);
                if (flag)
                {
                    try
                    {
                        java.lang.JThread.Sleep(100L);
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
            // Canvas sizes are read again because a fullscreen switch may change them. This time
            // only the canvas height loses the ad space; the app height num2 was already reduced.
            width = instance2.GetWidth2();
            num3 = instance2.GetHeight2();
            if (Config.AD_SIZE == 4 || num2 > num)
            {
                if (GameDefines.ADMOB_ENABLE)
                {
                    num3 -= GameDefines.GetAdHeight();
                }
            }
            if (num12 == 2)
            {
                view_.SetSize(width, num3);
                view_.SetLocation(0, 0);
            }
            else
            {
                // Otherwise the view takes the height above the pad, capped in layout mode, and is
                // centred horizontally. Its bottom edge sits on the pad's top: y = num3 - (view
                // height + pad height).
                int num14 = 0;
                if (this.layoutMode_)
                {
                    int[] viewport = current.GetViewport();
                    num14 = (int)((float)viewport[1] * scaleRatio / 100f + 0.01f);
                }
                view_.SetHeight(num3 - num13);
                if (num14 > 0 && view_.GetHeight() > num14)
                {
                    view_.SetHeight(num14);
                }
                view_.SetLocation((width - view_.GetWidth()) / 2, num3 - (view_.GetHeight() + num13));
            }
            // The pad covers the whole canvas area, so its x works out to 0.
            gpad_.SetSize(width, num3);
            gpad_.SetLocation((width - gpad_.GetWidth()) / 2, 0);
            // Keeps the view's top edge on screen.
            if (view_.GetY() < 0)
            {
                view_.SetLocation(view_.GetX(), 0);
            }
            // Touch effects are drawn from their surface's position and scale, so effects on a
            // surface whose size changed are dropped.
            if (width3 != gpad_.GetWidth() || height2 != gpad_.GetHeight())
            {
                instance3.RemoveSurface(gpad_);
            }
            if (width2 != view_.GetWidth() || height != view_.GetHeight())
            {
                instance3.RemoveSurface(view_);
            }
            // The banner sits directly under the content area, at the canvas height less ad space,
            // spanning the app width.
            gban_.SetLocation(0, num3);
            gban_.SetSize(num, GameDefines.GetAdHeight());
        }
        public override void Draw(Graphics g)
        {
            Canvas instance = Canvas.GetInstance();
            TouchEffectManager instance2 = TouchEffectManager.GetInstance();
            // Touch effects are drawn over the surfaces, then advanced a frame, which removes the
            // expired ones.
            base.Draw(g);
            instance2.Draw(g);
            instance2.Frame();
        }
        public override void DrawComponents(Graphics g)
        {
            // Component outlines are drawn only when the pad's touch-range display is on and the
            // pad or the view is being touched.
            if (!gpad_.visibleTouchRange_)
            {
                return;
            }
            if (gpad_.IsTouch() || view_.IsTouch())
            {
                base.DrawComponents(g);
            }
        }
        public void UpdateAdMobView()
        {
            Canvas instance = Canvas.GetInstance();
            system.BririlinService instance2 = system.BririlinService.GetInstance();
            system.billing.MyBilling instance3 = system.billing.MyBilling.GetInstance();
            bool aDMOB_ENABLE = GameDefines.ADMOB_ENABLE;
            IApplication current = IApplication.GetCurrentApp();
            if (GameDefines.ADMOB_ENABLE && !aDMOB_ENABLE)
            {
                AppData instance4 = AppData.GetInstance();
                instance4.sysSave_.ints[11] = 0;
                current.ResetOrientation();
                int orientation = current.GetOrientation();
                if (current.GetWidth() > current.GetHeight())
                {
                    orientation = (orientation + 1) % 4;
                }
                instance4.sysSave_.ints[11] = orientation;
            }
            // Every call resets the plain pad size to 65 units.
            GamePad.SIZE_PLAIN = 65;
        }
        /// <summary>
        /// Takes effect at the next AdjustSurfaceLayout.
        /// </summary>
        public void SetLayoutMode(bool enable)
        {
            this.layoutMode_ = enable;
        }
        public bool IsLayoutMode()
        {
            return this.layoutMode_;
        }
    }
}
