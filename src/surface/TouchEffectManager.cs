/*
 * Keeps the live touch effects and a pool of reusable TouchEffect objects. AddEffect takes a
 * pooled object that is not live, or makes a new one that stays in the pool, then initialises it
 * and makes it live. Frame advances the live effects and drops the expired ones; Draw paints them
 * in the order they were added. The Remove methods drop live effects by object, index, surface,
 * effect id or component, while pooled objects are never released.
 */
using bririlin.common.cfg;
using bririlin.unity.surface;
using bririlin.unity.ui;
using bririlin.unity.util;
namespace surface
{
    public class TouchEffectManager
    {
        internal static TouchEffectManager instance_;
        /// <summary>
        /// Live effects, in the order they were added.
        /// </summary>
        public FastVector<TouchEffect> effects = new FastVector<TouchEffect>();
        /// <summary>
        /// Every TouchEffect created by AddEffect. Nothing is removed from it, so it grows to the
        /// largest number live at once through AddEffect.
        /// </summary>
        private FastVector<TouchEffect> effectsBuffer_ = new FastVector<TouchEffect>();
        private TouchEffectManager()
        {
        }
        public static TouchEffectManager GetInstance()
        {
            if (instance_ != null)
            {
                return instance_;
            }
            return instance_ = new TouchEffectManager();
        }
        public void Add(TouchEffect effect)
        {
            this.effects.Add(effect);
        }
        public void Frame()
        {
            // Walks backwards so removing index i does not shift the effects still to be visited.
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                bool flag = this.effects.ElementAt(i).Frame();
                if (flag)
                {
                    this.effects.RemoveElementAt(i);
                }
            }
        }
        public void Draw(Graphics g)
        {
            for (int i = 0; i < this.effects.Size(); i++)
            {
                // An effect that throws while drawing is skipped and logged only when Config.PRINT
                // is set; the rest still draw.
                try
                {
                    this.effects.ElementAt(i).Draw(g);
                }
                catch (System.Exception ex)
                {
                    if (Config.PRINT)
                    {
                        Log.Info(ex);
                    }
                }
            }
        }
        public void Clear()
        {
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                this.RemoveEffect(i);
            }
            this.effects.RemoveAllElementsKeep();
        }
        public void RemoveEffect(TouchEffect effect)
        {
            this.effects.RemoveElement(effect);
        }
        public void RemoveEffect(int index)
        {
            this.effects.RemoveElementAt(index);
        }
        public void RemoveSurface(SurfaceBase surface)
        {
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                if (this.effects.ElementAt(i).surface_ == surface)
                {
                    this.RemoveEffect(i);
                }
            }
        }
        public void RemoveId(int id)
        {
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                if (this.effects.ElementAt(i).id_ == id)
                {
                    this.RemoveEffect(i);
                }
            }
        }
        public void RemoveComponentId(SurfaceBase surface, int componentId)
        {
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                TouchEffect touchEffect = this.effects.ElementAt(i);
                // Matches the component id decoded from the stored key, so on that surface the
                // effects of every component with that id go.
                if (touchEffect.surface_ == surface && TouchComponent.GetId(touchEffect.key_) == componentId)
                {
                    this.RemoveEffect(i);
                }
            }
        }
        public void RemoveComponentKey(SurfaceBase surface, long componentKey)
        {
            for (int i = this.effects.Size() - 1; i >= 0; i--)
            {
                TouchEffect touchEffect = this.effects.ElementAt(i);
                if (touchEffect.surface_ == surface && touchEffect.key_ == componentKey)
                {
                    this.RemoveEffect(i);
                }
            }
        }
        public TouchEffect AddEffect(SurfaceBase surface, int id, float x, float y, TouchComponent component)
        {
            return this.AddEffect(surface, id, x, y, component, null);
        }
        public TouchEffect AddEffect(SurfaceBase surface, int id, float x, float y, TouchComponent component, object arg)
        {
            TouchEffect touchEffect = null;
            // The reuse check is linear: each pooled object is looked up in the live list, so n
            // pooled and m live effects cost up to n*m comparisons.
            for (int i = 0; i < this.effectsBuffer_.Size(); i++)
            {
                TouchEffect touchEffect2 = this.effectsBuffer_.ElementAt(i);
                if (!this.effects.Contains(touchEffect2))
                {
                    touchEffect = touchEffect2;
                    break;
                }
            }
            if (touchEffect == null)
            {
                this.effectsBuffer_.Add(touchEffect = new TouchEffect());
            }
            // Init overwrites the reused object's earlier state, including its motion.
            touchEffect.Init(surface, id, x, y, component, arg);
            this.Add(touchEffect);
            return touchEffect;
        }
    }
}
