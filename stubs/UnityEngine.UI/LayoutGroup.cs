// Stand-in for Unity UI's LayoutGroup (UnityEngine.UI): a component the game only switches on and off.
namespace UnityEngine.UI
{
    public class LayoutGroup : MonoBehaviour
    {
    }
}
