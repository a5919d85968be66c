using UnityEngine;
using DG.Tweening;

namespace Fendanor.Framework.Helpers
{
    public class FloatExtensions
    {
        private float refFloat;
        public float floatVariable;
        /// <summary>
        /// Tweens a private copy and writes it back to floatVariable each update, so the field
        /// changes only while the tween runs, after the delay.
        /// </summary>
        public void To(float endFloat, float duration, object id, float delay, Ease easeType, out Tween tween)
        {
            this.refFloat = this.floatVariable;
            tween = DOTween.To(() => refFloat, x => refFloat = x, endFloat, duration).OnUpdate(UpdateFloatValue);
            tween.SetEase(easeType).SetDelay(delay);
            if (id != null)
                tween.SetId(id);
        }

        public void UpdateFloatValue()
        {
            floatVariable = refFloat;
        }
    }
}
