// Stand-in for SleekRender's post-process component (SleekRender): a Behaviour the game only switches on and off.
namespace SleekRender
{
    public class SleekRenderPostProcess : UnityEngine.MonoBehaviour
    {
    }
}
