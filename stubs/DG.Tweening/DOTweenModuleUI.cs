// Stand-in for DOTween's UI module (DG.Tweening): the tween on a CanvasGroup (the UI stand-in's type) the game starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Make<Tweener, float>(target, duration, () => target.alpha, v => target.alpha = v, endValue,
                ShortcutExtensions.Lerp);
        }
    }
}
