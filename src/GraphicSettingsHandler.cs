/*
 * Applies one of two graphics presets and saves the choice through GameDataHandler. Other
 * components read the bloom and glow flags it exposes. At Start it applies the saved setting
 * again, casting the stored number to the enum.
 */
using UnityEngine;

public class GraphicSettingsHandler : Singleton<GraphicSettingsHandler>
{
    public enum GraphicsSettingsStates
    {
        High,
        Low
    }

    private bool _bloomEnabled;

    public bool BloomEnabled => _bloomEnabled;

    public bool GlowBeneathDecksEnabled { get; private set; }

    private void Start()
    {
        SetGraphicSettings((GraphicsSettingsStates)GameDataHandler.Instance.GraphicSetting);
    }

    public void SetGraphicSettings(GraphicsSettingsStates setting)
    {
        switch (setting)
        {
            case GraphicsSettingsStates.High:
                // Both presets set the same target frame rate, so they differ only in the bloom
                // and glow flags.
                Application.targetFrameRate = 120; // Frame rate is throttled to platform's native speed (60 or 120 depending on device)
                _bloomEnabled = true;
                GlowBeneathDecksEnabled = true;
                break;
            case GraphicsSettingsStates.Low:
                Application.targetFrameRate = 120; // Frame rate is throttled to platform's native speed (60 or 120 depending on device)
                _bloomEnabled = false;
                GlowBeneathDecksEnabled = false;
                break;
            default:
                // A stored value outside the enum reaches this case and throws.
                throw new System.ArgumentOutOfRangeException(nameof(setting), setting, null);
        }

        // The setting is saved on every call, including the one made at Start.
        GameDataHandler.Instance.SetGraphicSettings(setting);
    }
}
