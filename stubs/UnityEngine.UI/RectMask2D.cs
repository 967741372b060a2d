// Stand-in for Unity UI's RectMask2D (UnityEngine.UI): a component the game only switches on and off.
namespace UnityEngine.UI
{
    public class RectMask2D : MonoBehaviour
    {
    }
}
