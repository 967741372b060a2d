// Stand-in for UnityEngine.AudioClip: a silent clip that only knows its length in samples and its rate.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A blank clip (a placeholder): no samples.
        private AudioClip()
        {
            frequency = 44100;
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return (float)samples / frequency; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }
}
