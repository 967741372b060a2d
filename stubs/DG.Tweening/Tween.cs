// Stand-in for DOTween (DG.Tweening): tweens advanced by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        // Every tween not yet killed, in creation order (DOKill/DOComplete search it by target).
        internal static readonly List<Tween> Alive = new List<Tween>();

        public static void Init()
        {
        }
    }

    // A tween plays by itself after its delay: the start value is read when it first plays, then each frame
    // sets the value at elapsed / duration (linear), reversed on the odd loops of a Yoyo. At the end the end
    // value is set, and the tween is killed (OnKill).
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onKill;

        private Action _startup;
        private Action<float> _apply;
        private float _delayElapsed;
        private bool _complete;
        private int _completedLoops;

        public bool active { get; private set; }
        public bool playedOnce { get; private set; }
        // Seconds elapsed inside the current loop.
        public float position { get; private set; }

        internal void Setup(object tweenTarget, float tweenDuration, Action startup, Action<float> apply)
        {
            target = tweenTarget;
            duration = tweenDuration;
            _startup = startup;
            _apply = apply;
            active = true;
            DOTween.Alive.Add(this);
            EngineHost.OnFrame += Tick;
        }

        public bool IsPlaying()
        {
            return active && !_complete;
        }

        public bool IsComplete()
        {
            return _complete;
        }

        public int CompletedLoops()
        {
            return _completedLoops;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new CompletionWait(this);
        }

        // Jumps to the end value and kills the tween; an infinite loop has no end and is left playing.
        public void Complete()
        {
            if (!active || loops < 0)
            {
                return;
            }
            Start();
            Finish();
        }

        public void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            EngineHost.OnFrame -= Tick;
            DOTween.Alive.Remove(this);
            if (onKill != null)
            {
                onKill();
            }
        }

        private void Start()
        {
            if (playedOnce)
            {
                return;
            }
            playedOnce = true;
            _startup();
        }

        private void Tick()
        {
            try
            {
                Advance(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void Advance(float dt)
        {
            // A tween whose target was destroyed is killed, as DOTween's safe mode does.
            var targetObject = target as UnityEngine.Object;
            if (!ReferenceEquals(targetObject, null) && targetObject == null)
            {
                Kill();
                return;
            }
            if (!playedOnce)
            {
                _delayElapsed += dt;
                if (_delayElapsed < delay)
                {
                    return;
                }
                dt = _delayElapsed - delay;
                Start();
            }
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            position += dt;
            while (position >= duration)
            {
                if (loops >= 0 && _completedLoops >= loops - 1)
                {
                    Finish();
                    return;
                }
                position -= duration;
                _completedLoops++;
            }
            ApplyAt(_completedLoops, position / duration);
        }

        private void Finish()
        {
            int last = Math.Max(loops, 1) - 1;
            position = duration;
            _completedLoops = last + 1;
            ApplyAt(last, 1f);
            _complete = true;
            Kill();
        }

        private void ApplyAt(int loop, float fraction)
        {
            _apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - fraction : fraction);
        }

        private sealed class CompletionWait : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public CompletionWait(Tween tween)
            {
                _tween = tween;
            }

            public override bool keepWaiting
            {
                get { return _tween.active && !_tween.IsComplete(); }
            }
        }
    }

    public sealed class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // loops -1 is infinite.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }
}
