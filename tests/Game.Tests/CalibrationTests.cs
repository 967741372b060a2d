/*
 * Drives a scripted game run into the gear-tuning scene, build index 4, and checks the delay it
 * shows, the delay set on the Koreographer and saved, the exit back to the hub scene, build index
 * 0, and how far the delay may move.
 */
using SonicBloom.Koreo;
using UnityEngine.SceneManagement;
using Xunit;

public class CalibrationTests
{
    [Fact]
    public void GearTuningChangesTheSavedDelayAndExitReturnsToTheHub()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "SettingsMenu.Show", "wait 1", "SettingsMenu.OnGearTuningButtonPressed", "wait 8");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            // The asserts expect the text to read 10 ms under the stored delay: 100ms on screen
            // goes with 0.11 s on the Koreographer and in the save.
            Assert.Contains("delayText: 90ms", game.Screen());

            game.Run("DelayAdjustmentController.ChangeDelay 10");
            Assert.Contains("delayText: 100ms", game.Screen());
            Assert.Equal(0.11f, UnityEngine.Object.FindObjectOfType<Koreographer>().EventDelayInSeconds, 3);
            Assert.Equal("0.11", game.Saved("SavedDelay").Trim());

            game.Run("DelayAdjustmentController.ExitScene", "wait 8");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(0.11, GameDataHandler.Instance.SavedDelayInSeconds, 3);
        }
    }

    [Fact]
    public void TheDelayStaysBetweenTenAndFourHundredMilliseconds()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "SceneLoader.LoadScene 4", "wait 8");
            // The stored delay is expected to stay within 0.01 to 0.4 s: up from 90ms shown, the
            // steps give 190, 290 and 390, then stop at the cap; going down, it stops at 0.01 s,
            // shown as 0ms.
            for (int i = 0; i < 5; i++) game.Run("DelayAdjustmentController.ChangeDelay 100");
            Assert.Contains("delayText: 390ms", game.Screen());
            Assert.Equal(0.4, GameDataHandler.Instance.SavedDelayInSeconds, 3);
            for (int i = 0; i < 5; i++) game.Run("DelayAdjustmentController.ChangeDelay -100");
            Assert.Contains("delayText: 0ms", game.Screen());
            Assert.Equal(0.01, GameDataHandler.Instance.SavedDelayInSeconds, 3);
        }
    }
}
