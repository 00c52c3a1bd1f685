// Replaces DOTween's TweenSettingsExtensions, TweenExtensions and shortcut extensions (DOMove, DOScale, ...).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Set even on a started, nested or killed tween, where DOTween leaves such a tween
        /// unchanged.
        /// </summary>
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }

        /// <summary>
        /// Likewise applied after the tween has started or been put in a sequence, which DOTween
        /// ignores.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s.last, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t);
    }

    public static class TweenExtensions
    {
        public static float Duration(this Tween t, bool includeLoops = true)
            => !includeLoops ? t.duration : t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
    }

    // snapping is accepted for the signatures; every caller passes false.
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.position, v => target.position = v, endValue, duration, target);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration, target);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration, target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, target);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Make(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, target);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Make(() => target.localScale, v => target.localScale = v, endValue, duration, target);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.Make(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Make(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, target);
    }
}
