/*
 * Launches the game through GameRun and checks the first launch screens, the saved player data and
 * the bag layout. It also checks a remote tutorial flag, missing-key defaults and how empty bag
 * slots are saved. Tests that go through menus wait 12 seconds; the others wait 2.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FreshLaunchShowsNameMenuOverMapSavesStartingRecordsAndRelaunchLoadsThem()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12");
            string screen = game.Screen();
            Assert.Contains("NameChangeMenu(Clone)/topicText: Choose your DJ name:", screen);
            Assert.Contains("MapMenu(Clone)/_packageArrivalText: Arrives in:", screen);
            Assert.Contains("FAME ", screen);
            // The debug cash button adds 500 to the default 1000, so 1500 must be saved after
            // quit.
            game.Run("DebugMenu.Show", "DebugMenu.OnCashButtonClicked 500", "quit");

            int[] starting = StartingItems.Instance.StartingRecords.Select(r => r.Record.RecordID).ToArray();
            Assert.NotEmpty(starting);
            string player = game.Saved("PlayerData");
            Assert.Contains("\"Cash\": 1500", player);
            // Each starting record ID is only searched for as a substring of the saved player
            // text.
            foreach (int id in starting) Assert.Contains(id.ToString(), player);

            game.Start();
            game.Run("wait 12");
            Assert.Equal(1500, GameDataHandler.Instance.PlayerData.Cash);
            Assert.Equal(starting, GameDataHandler.Instance.PlayerData.RecordIDs);
            Assert.Equal(2, RecordBagSetup.Instance.GetRecordBags().Count);
            // After a relaunch, the first bag holds the first four starting records in order,
            // skipping null slots.
            Assert.Equal(starting.Take(4), RecordBagSetup.Instance.GetRecordBags()[0].Where(r => r != null).Select(r => r.RecordID));
        }
    }

    [Fact]
    public void RemoteTutorialGateLoadsTheTutorialSceneForAPlayerWithNoStageDone()
    {
        // The constructor string sets the remote flag, and a player with no stage done should land
        // in build index 5.
        using (var game = new GameRun("feature_tutorial_enabled=true"))
        {
            game.Run("wait 12");
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void MissingSaveKeysKeepTheirDefaults()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 2");
            GameDataHandler data = GameDataHandler.Instance;
            Assert.Equal(2, data.NameChangesLeft);
            Assert.Equal(1, data.GraphicSetting);
            Assert.Equal(0.1, data.SavedDelayInSeconds);
            Assert.Equal(1000, data.PlayerData.Cash);
        }
    }

    [Fact]
    public void BagsAreSavedWithMinusOneForEmptySlots()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 2", "RecordBagSetup.RemoveRecord 1 3");
            string bags = game.Saved("RecordBags").Replace(" ", "").Replace("\n", "").Replace("\r", "");
            // Removing bag 1's slot 3 must save that last slot as -1, once spaces and line breaks
            // are stripped.
            Assert.EndsWith(",-1]}]", bags);
        }
    }
}
