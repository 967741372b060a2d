// Stand-in for the UnityEngine.Rendering namespace: the game only imports it (PostProcessing's MaterialFactory); this one
// type makes the namespace exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
