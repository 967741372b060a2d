// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens the game starts, and DOKill/DOComplete by target.
using System;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static T Make<T, TValue>(object target, float duration, Func<TValue> getter, Action<TValue> setter, TValue endValue,
            Func<TValue, TValue, float, TValue> lerp) where T : Tween, new()
        {
            var tween = new T();
            TValue start = default(TValue);
            // Each frame sets the value at a linear fraction of the duration, whereas DOTween
            // eases new tweens with OutQuad by default, so the in-between values differ from the
            // real library's.
            tween.Setup(target, duration, () => start = getter(), f => setter(lerp(start, endValue, f)));
            return tween;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Make<Tweener, float>(target, duration, () => target.position.z, v =>
            {
                Vector3 p = target.position;
                p.z = v;
                target.position = p;
            }, endValue, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make<Tweener, Vector3>(target, duration, () => target.localPosition, v => target.localPosition = v, endValue,
                Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make<Tweener, float>(target, duration, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v;
                target.localPosition = p;
            }, endValue, Lerp);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Make<Tweener, float>(target, duration, () => target.localPosition.z, v =>
            {
                Vector3 p = target.localPosition;
                p.z = v;
                target.localPosition = p;
            }, endValue, Lerp);
        }

        // Straight from the start to endValue, plus numJumps arcs of jumpPower height on local y.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Make<Sequence, Vector3>(target, duration, () => target.localPosition, v => target.localPosition = v, endValue,
                (a, b, t) =>
                {
                    float arc = t * Math.Max(numJumps, 1) % 1f;
                    return Vector3.LerpUnclamped(a, b, t) + Vector3.up * (jumpPower * 4f * arc * (1f - arc));
                });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Make<Tweener, Vector3>(target, duration, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), Vector3.LerpUnclamped);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Make<Tweener, Color>(target, duration, () => target.color, v => target.color = v, endValue, Color.Lerp);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Make<Tweener, Color>(target, duration, () => target.color, v => target.color = v, endValue, Color.Lerp);
        }

        // Kills every tween of this target; returns how many.
        public static int DOKill(this Component target)
        {
            Tween[] tweens = DOTween.Alive.Where(t => ReferenceEquals(t.target, target)).ToArray();
            foreach (Tween tween in tweens)
            {
                tween.Kill();
            }
            return tweens.Length;
        }

        // Sets the end value of every tween of this target and kills it; returns how many.
        public static int DOComplete(this Component target)
        {
            Tween[] tweens = DOTween.Alive.Where(t => ReferenceEquals(t.target, target)).ToArray();
            foreach (Tween tween in tweens)
            {
                tween.Complete();
            }
            return tweens.Length;
        }
    }
}
