using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // Build index 4: the delay calibration, a looping song whose beat marker falls onto the target box.
        private static void BuildCalibration()
        {
            var go = new GameObject("DelayAdjustment");
            go.AddComponent<Koreographer>();
            go.AddComponent<AudioSource>().loop = true;
            GameData.Apply(go.AddComponent<SimpleMusicPlayer>());
            var controller = go.AddComponent<DelayAdjustmentController>();
            controller.Set("latencyMarker", Child<LatencyMarker>(controller, "LatencyMarker"));
            GameData.Apply(controller);
        }
    }
}
