/*
 * Measures the average frame rate between StartTracking and StopTrackingAndAdjust using unscaled
 * time, so time scale changes do not skew it. When tracking stops, it applies Low graphics below
 * 35 fps and High otherwise.
 */
using System.Collections;
using UnityEngine;

public class FpsChecker : Singleton<FpsChecker>
{
    [SerializeField] private float averageFps = 0;
    private float _startTime;
    private int _startFrameCount;
    private bool _tracking = false;

    public void StartTracking()
    {
        averageFps = 0;
        _tracking = true;

        StartCoroutine(TrackFps());
    }

    public void StopTrackingAndAdjust()
    {
        _tracking = false;
    }

    private IEnumerator TrackFps()
    {
        _startTime = Time.unscaledTime;
        _startFrameCount = Time.frameCount;

        // The flag is read once per frame, so a stop takes effect on the next frame.
        while (_tracking)
        {
            // Frames elapsed divided by seconds elapsed, for example 105 frames over 3 s gives 35,
            // which selects High.
            averageFps = (Time.frameCount - _startFrameCount) / (Time.unscaledTime - _startTime);

            yield return null;
        }

        var setting = averageFps < 35 ? GraphicSettingsHandler.GraphicsSettingsStates.Low : GraphicSettingsHandler.GraphicsSettingsStates.High;
        GraphicSettingsHandler.Instance.SetGraphicSettings(setting);
        Debug.LogWarning($"aFPS: {averageFps}");

        yield return null;
    }
}
