// Stand-in for Unity UI's RawImage (UnityEngine.UI): a Graphic with nothing more the game uses.
namespace UnityEngine.UI
{
    public class RawImage : Graphic
    {
    }
}
