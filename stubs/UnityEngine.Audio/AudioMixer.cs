// Stand-in for UnityEngine.Audio's mixer assets: a group to route a source to and snapshots to move to (nothing is mixed).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach)
        {
        }
    }
}
