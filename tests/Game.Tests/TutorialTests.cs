using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    private const string Remote = "feature_tutorial_enabled=true";

    // A tap on the spotlight button the hand points at.
    private static string Tap(string chapter, string button)
    {
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
        int n = Array.FindIndex(buttons, b => b.name == button);
        Assert.True(n >= 0, button + " is not shown");
        return chapter + ".OnButtonClick Button#" + n;
    }

    // The stages saved under Tutorial02.
    private static Constants.TutorialStages[] Saved(GameRun game)
    {
        return System.Text.Json.JsonSerializer.Deserialize<Constants.TutorialStages[]>(game.Saved("Tutorial02"));
    }

    private static void TapButtons(GameRun game, string chapter, params string[] buttons)
    {
        foreach (string button in buttons)
        {
            game.Run("wait 0.3");
            game.Run(Tap(chapter, button), "wait 0.3");
        }
    }

    private static void TapScreen(GameRun game, string chapter, int times)
    {
        for (int i = 0; i < times; i++) game.Run(chapter + ".OnClickScreen", "wait 0.3");
    }

    private static void Store(GameRun game)
    {
        const string c = "TutorialChapter05";
        TapScreen(game, c, 2);
        TapButtons(game, c, "GemDrawerButton", "CashPurchaseButton");
        Assert.Contains("CashText: 400", game.Screen());
        TapScreen(game, c, 1);
        TapButtons(game, c, "RecordDrawerButton", "RecordPurchaseButton");
        Assert.Contains("CashText: 200", game.Screen());
        TapScreen(game, c, 1);
    }

    private static void Home(GameRun game)
    {
        const string c = "TutorialChapter06";
        TapButtons(game, c, "HomeButton", "RecordBagButton", "CollectionRecordButton", "InfoUpgradeButton", "UpgradeButton", "ExitInfoButton", "AddToBagButton");
        Assert.Contains("You are ready! Lets head out", game.Screen());
        TapScreen(game, c, 1);
    }

    private static void Name(GameRun game)
    {
        game.Run("wait 0.3", "TutorialChapter07.OnClickScreen", "wait 0.3", "InputField.set_text \"DJ Tutor\"", "TutorialChapter07.NameConfirmClicked", "wait 0.3");
        Assert.Contains("DJ Tutor! Time to make you a star!", game.Screen());
        game.Run("TutorialChapter07.OnClickScreen", "wait 6");
    }

    [Fact]
    public void J30_AFreshPlayerGetsTheIntroAndCalibrationThenTheMixingGig()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 12");
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("Hey! You there carrying that record bag, are you a DJ?", game.Screen());
            TapScreen(game, "TutorialChapter01", 3);
            game.Run("wait 8");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("But first lets calibrate the audio!", game.Screen());
            TapScreen(game, "TutorialChapter01", 1);
            game.Run("DelayAdjustmentController.ChangeDelay 10", "DelayAdjustmentController.ExitScene", "wait 1");
            Assert.Equal(0.11, GameDataHandler.Instance.SavedDelayInSeconds, 3);
            Assert.False(UnityEngine.Object.FindObjectOfType<TutorialChapter01>());
            Assert.True(UnityEngine.Object.FindObjectOfType<TutorialChapter02>());
            game.Run("wait 2");
            Assert.Equal((int)Constants.Scenes.WhereHaus, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void J30_ResumesAtTheFirstStageNotDoneAndRunsTheStoreHomeAndNameChaptersToTheHub()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 1", "GameDataHandler.SetTutorialStageCompleted Mixing", "GameDataHandler.SetTutorialStageCompleted FloorAction",
                "GameDataHandler.SetTutorialStageCompleted FirstGig", "quit");
            game.Start(Remote);
            game.Run("wait 12");
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("I will sell you new records", game.Screen());

            Store(game);
            Home(game);
            Assert.Contains(Constants.TutorialStages.Menus, Saved(game));
            Name(game);
            Assert.Equal("DJ Tutor", GameDataHandler.Instance.PlayerData.Name);
            Assert.Contains(Constants.TutorialStages.Complete, Saved(game));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(TutorialController.Instance == null);
        }
    }

    [Fact]
    public void SkipTutorialGoesToTheNameChapterAndMarksTheTutorialDone()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 12", "TutorialController.SkipTutorial", "wait 0.3");
            Assert.Contains("What is your DJ name?", game.Screen());
            Name(game);
            Assert.Equal(new[] { Constants.TutorialStages.Mixing, Constants.TutorialStages.Menus, Constants.TutorialStages.Complete }, Saved(game));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void TheBackKeyFiveTimesQuitsToTheHub()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 12");
            for (int i = 0; i < 4; i++) game.Run("Input.Press Escape", "wait 0.1");
            Assert.True(TutorialController.Instance != null);
            game.Run("Input.Press Escape", "wait 0.1");
            Assert.True(TutorialController.Instance == null);
            game.Run("wait 2.5");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
