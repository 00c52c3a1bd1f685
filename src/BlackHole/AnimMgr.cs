using System;
using DG.Tweening;
using UnityEngine;

namespace BlackHole
{
    public static class AnimMgr
    {
        /// <summary>
        /// Scales up to scale in half the time and back to 1 in the other half.
        /// </summary>
        public static void EnlargeAndShrink(Transform tr, float scale, float time, Action callback)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(tr.DOScale(scale, time / 2));
            seq.Append(tr.DOScale(1f, time / 2));
            seq.OnComplete(() => callback?.Invoke());
        }

        /// <summary>
        /// Grows from 0 to scale, stays for stay seconds (a no-op scale as the wait), then
        /// deactivates the object.
        /// </summary>
        public static void EnlargeAndCancelByOver(Transform tr, float scale, float time, float stay, Action callback)
        {
            tr.localScale = Vector3.zero;
            Sequence seq = DOTween.Sequence();
            seq.Append(tr.DOScale(scale, time));
            seq.Append(tr.DOScale(scale, stay));
            seq.OnComplete(() =>
            {
                tr.gameObject.SetActive(false);
                callback?.Invoke();
            });
        }
    }
}
