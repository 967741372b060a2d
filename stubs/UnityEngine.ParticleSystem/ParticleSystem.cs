// Stand-in for UnityEngine.ParticleSystem: nothing is emitted; the main module's start colour is held.
namespace UnityEngine
{
    public enum ParticleSystemGradientMode
    {
        Color,
        Gradient,
        TwoColors,
        TwoGradients,
        RandomColor
    }

    public class ParticleSystem : Component
    {
        private MinMaxGradient _startColor = Color.white;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        /// <summary>
        /// Does nothing here, whereas Unity's starts the system emitting.
        /// </summary>
        public void Play()
        {
        }

        // A view of the system's main settings: a copy still changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return _system._startColor; }
                set { _system._startColor = value; }
            }
        }

        /// <summary>
        /// The colour held here has no getter, unlike Unity's color property.
        /// </summary>
        public struct MinMaxGradient
        {
            private Color _color;

            public MinMaxGradient(Color color)
            {
                _color = color;
                mode = ParticleSystemGradientMode.Color;
                gradient = null;
            }

            public ParticleSystemGradientMode mode { get; set; }
            public Gradient gradient { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
