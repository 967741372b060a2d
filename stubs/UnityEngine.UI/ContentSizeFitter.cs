// Stand-in for Unity UI's ContentSizeFitter (UnityEngine.UI): a component the game only switches on and off.
namespace UnityEngine.UI
{
    public class ContentSizeFitter : MonoBehaviour
    {
    }
}
