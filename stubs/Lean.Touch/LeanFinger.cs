// Stand-in for Lean Touch's LeanFinger (Lean.Touch): the finger handed to OnSelect; the game reads nothing from it.
namespace Lean.Touch
{
    public class LeanFinger
    {
    }
}
