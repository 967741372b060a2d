/*
 * Links one toggle to one graphics preset. The toggle is switched on at Start when the saved
 * setting matches, and it applies the preset whenever it is turned on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsSettingsSelectionScript : MonoBehaviour
{
    [SerializeField] private GraphicSettingsHandler.GraphicsSettingsStates graphicsSetting;
    [SerializeField] private ExtensionsToggle toggle;

    private void Start()
    {
        // The saved setting is compared with the enum's numeric value, where High is 0 and Low is
        // 1.
        if (GameDataHandler.Instance.GraphicSetting == (byte)graphicsSetting)
        {
            toggle.IsOn = true;
        }
    }

    public void OnSelectionChanged(bool isOn)
    {
        // Turning the toggle off changes nothing, so only a toggle being turned on applies a
        // preset.
        if (!isOn)
        {
            return;
        }

        GraphicSettingsHandler.Instance.SetGraphicSettings(graphicsSetting);
    }
}
