/*
 * Checks the settings menu opened from the map, the graphics quality switch, the one-time social
 * reward and the hidden debug menu, each through a fresh GameRun. The debug test restarts the game
 * twice. The first restart loads a save whose tutorial is marked complete, with the remote
 * tutorial flag on. The second comes after the debug menu's StartTutorial has switched scenes, and
 * is where the clear-save button is pressed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SettingsOpenFromTheMapWithTheFacebookRewardOnOffer()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.OnSettingsClicked", "wait 1");
            string screen = game.Screen();
            Assert.Contains("SettingsMenu(Clone)/rewardTextFacebook: 20", screen);
            // The appended newline makes the match end right after the button's name. It therefore
            // fails if the line carries an (off) marker, even when it is the last line of the
            // screen.
            Assert.Contains("[button] MenuManager/SettingsMenu(Clone)/nameChangeButton\n", screen + "\n");
        }
    }

    [Fact]
    public void GraphicsHighAndLowSwitchBloomAndAreSaved()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.OnSettingsClicked", "wait 1");
            // Bloom starts off. Selecting option #0 turns it on and saves setting 0.
            Assert.False(GraphicSettingsHandler.Instance.BloomEnabled);

            game.Run("GraphicsSettingsSelectionScript#0.OnSelectionChanged true");
            Assert.True(GraphicSettingsHandler.Instance.BloomEnabled);
            Assert.Equal("0", game.Saved("GraphicSetting").Trim());

            // Deselecting option #1 changes nothing. Selecting it turns bloom off and saves
            // setting 1.
            game.Run("GraphicsSettingsSelectionScript#1.OnSelectionChanged false");
            Assert.True(GraphicSettingsHandler.Instance.BloomEnabled);
            game.Run("GraphicsSettingsSelectionScript#1.OnSelectionChanged true");
            Assert.False(GraphicSettingsHandler.Instance.BloomEnabled);
            Assert.Equal("1", game.Saved("GraphicSetting").Trim());
        }
    }

    [Fact]
    public void FacebookPays20GemsOnceAndBothLinksArePrinted()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.OnSettingsClicked", "wait 1");
            int gems = GameDataHandler.Instance.PlayerData.Gems;
            // The reward button is pressed twice, yet only 20 gems are paid and the reward label
            // is hidden. Both buttons print the link they open.
            string printed = game.Printed("SettingsMenu.OnFacebookButtonPressed", "SettingsMenu.OnFacebookButtonPressed", "SettingsMenu.OnDiscordButtonPressed");

            Assert.Equal(gems + 20, GameDataHandler.Instance.PlayerData.Gems);
            Assert.False(((TMPro.TMP_Text)GameRun.Field(SettingsMenu.Instance, "rewardTextFacebook")).enabled);
            Assert.Contains("OpenURL: https://www.facebook.com/examplegamepage/", printed);
            Assert.Contains("OpenURL: https://discord.gg/EXAMPLE", printed);
        }
    }

    [Fact]
    public void HiddenSequenceOpensDebugMenuWhoseButtonsAddStartTheTutorialAndClearTheSave()
    {
        using (var game = new GameRun())
        {
            // Saves the tutorial as complete and quits. The restart then loads that save with the
            // remote tutorial flag on.
            game.Run("wait 2", "GameDataHandler.SetTutorialStageCompleted Complete", "quit");
            game.Start("feature_tutorial_enabled=true");
            game.Run("wait 12", "HomeMenu.Show", "wait 1");

            Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
            int left = Array.FindIndex(buttons, b => b.name == "SecretLeft");
            int right = Array.FindIndex(buttons, b => b.name == "SecretRight");
            var prompt = (GameObject)GameRun.Field(HomeMenu.Instance, "DebugDialog");
            // The prompt is hidden first, so that any activation can only come from the tap
            // sequence.
            prompt.SetActive(false);
            // The five taps left, right, left, left, right do not open the prompt yet. The sixth,
            // on left, does.
            foreach (int i in new[] { left, right, left, left, right }) game.Run("DebugEnabler.OnButtonClick Button#" + i);
            Assert.False(prompt.activeInHierarchy);
            game.Run("DebugEnabler.OnButtonClick Button#" + left);
            Assert.True(prompt.activeInHierarchy);

            // Opening the debug menu hides the prompt and marks the player as a test user in the
            // saved data.
            game.Run("HomeMenu.OpenDebug", "wait 1");
            Assert.False(prompt.activeInHierarchy);
            Assert.NotNull(DebugMenu.Instance);
            Assert.Contains("\"TestUser\": true", game.Saved("PlayerData"));

            PlayerData player = GameDataHandler.Instance.PlayerData;
            int fame = player.Fame, cash = player.Cash, gems = player.Gems;
            // Each debug button adds its argument to the matching counter.
            game.Run("DebugMenu.OnFameButtonClicked 100", "DebugMenu.OnCashButtonClicked 500", "DebugMenu.OnGemsButtonClicked 10");
            Assert.Equal(new[] { fame + 100, cash + 500, gems + 10 }, new[] { player.Fame, player.Cash, player.Gems });

            // StartTutorial clears the Complete stage, queues the Mixing stage and loads scene 5.
            game.Run("DebugMenu.StartTutorial", "wait 5");
            Assert.False(GameDataHandler.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete));
            Assert.Equal(Constants.TutorialStages.Mixing, TutorialChecker.Instance.StageToStart);
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);

            // After a restart, the clear-save button quits the game and leaves the save folder
            // empty.
            game.Start();
            game.Run("wait 2", "DebugMenu.Show", "DebugMenu.ClearSaveData");
            Assert.True(game.Host.Quitted);
            Assert.Empty(Directory.GetFiles(game.SaveDir));
        }
    }
}
