// Stand-in for UI Extensions' ScrollRectEx (UnityEngine.UI.Extensions): a ScrollRect as far as the game uses it.
namespace UnityEngine.UI.Extensions
{
    public class ScrollRectEx : ScrollRect
    {
    }
}
