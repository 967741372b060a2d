// Stand-in for UnityEngine.Light: nothing is lit; the intensity is held.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
