using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        // The settings menu with its two graphics choices, and the hidden button sequence that opens the debug prompt.
        private static void BuildSettings(MenuManager menus)
        {
            SettingsMenu settings = MenuPrefab<SettingsMenu>(menus, false);
            foreach (var state in new[] { GraphicSettingsHandler.GraphicsSettingsStates.High, GraphicSettingsHandler.GraphicsSettingsStates.Low })
            {
                var choice = Child<GraphicsSettingsSelectionScript>(settings, "Graphics" + state);
                choice.Set("graphicsSetting", state).Set("toggle", choice.gameObject.AddComponent<ExtensionsToggle>());
            }

            var enabler = Object.FindObjectOfType<DebugEnabler>();
            var left = Child<Button>(enabler, "SecretLeft");
            var right = Child<Button>(enabler, "SecretRight");
            foreach (var button in new[] { left, right })
            {
                button.onClick.AddListener(() => enabler.OnButtonClick(button));
            }
            enabler.Set("_buttonsSequence", new List<Button> { left, left, right, left });
            enabler.MethodsToRunOnSuccess = new UnityEngine.Events.UnityEvent();
            enabler.MethodsToRunOnSuccess.AddListener(() => HomeMenu.Instance.OpenDebugPromptDialog());
        }
    }
}
