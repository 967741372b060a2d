/*
 * Builds the settings menu prefab and gives it one graphics choice for each of the two states,
 * High and Low.
 */
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        // The settings menu with its two graphics choices.
        private static void BuildSettings(MenuManager menus)
        {
            SettingsMenu settings = MenuPrefab<SettingsMenu>(menus, false);
            foreach (var state in new[] { GraphicSettingsHandler.GraphicsSettingsStates.High, GraphicSettingsHandler.GraphicsSettingsStates.Low })
            {
                var choice = Child<GraphicsSettingsSelectionScript>(settings, "Graphics" + state);
                // Each choice, named from its enum value (for example GraphicsHigh), keeps its
                // state and gets a newly added toggle.
                choice.Set("graphicsSetting", state).Set("toggle", choice.gameObject.AddComponent<ExtensionsToggle>());
            }
        }
    }
}
