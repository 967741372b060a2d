using UnityEngine;
namespace DG.Tweening
{
    /// <summary>
    /// Other way to achieve a similar "wait for tween completion" effect,
    /// is by doing "yield return tween.WaitForCompletion()".
    /// You can change your tween's loop and even rewind it with other methods,
    /// and then keep waiting for completion.
    /// Also remember that coroutines executed after a tween is killed
    /// might break and stop running, so if you kill or rewind/flip infinite tweens
    /// take that into account
    /// </summary>
    public static class DOTweenCYInstruction
    {
        /// <summary>WaitForCompletion yield instruction</summary>
        public class WaitForCompletion : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForCompletion(Tween tween) { t = tween; }

            public override bool keepWaiting {
                // Ends on completion or kill. An infinite-loop tween never completes, so only
                // killing it ends this wait.
                get { return t.active && !t.IsComplete(); }
            }
        }

        /// <summary>WaitForRewind yield instruction</summary>
        public class WaitForRewind : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForRewind(Tween tween) { t = tween; }

            public override bool keepWaiting {
                // The product is positive whenever position is, since completed loops are never
                // negative. So the wait ends once the tween has played and sits back at position
                // 0, or is killed.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0); }
            }
        }

        /// <summary>WaitForKill yield instruction</summary>
        public class WaitForKill : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForKill(Tween tween) { t = tween; }

            public override bool keepWaiting {
                // Ends only when the tween is killed and becomes inactive.
                get { return t.active; }
            }
        }

        /// <summary>WaitForElapsedLoops yield instruction</summary>
        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            readonly Tween t;
            readonly int elapsedLoops;

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }

            public override bool keepWaiting {
                // Ends once CompletedLoops reaches elapsedLoops. A value of 0 or below ends it at
                // once, as does a kill.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }
        }

        /// <summary>WaitForPosition yield instruction</summary>
        public class WaitForPosition : CustomYieldInstruction
        {
            readonly Tween t;
            readonly float position;

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }

            public override bool keepWaiting {
                // Position is multiplied by completed loops plus one. At position 0.5 after 2
                // completed loops that gives 0.5 × 3 = 1.5, which meets a target of 1.5.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }
        }

        /// <summary>WaitForStart yield instruction</summary>
        public class WaitForStart : CustomYieldInstruction
        {
            readonly Tween t;

            public WaitForStart(Tween tween) { t = tween; }

            public override bool keepWaiting {
                // Ends as soon as the tween first starts playing, or if it is killed before that.
                get { return t.active && !t.playedOnce; }
            }
        }
    }
}
