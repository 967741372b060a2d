/*
 * Drives whole game sessions through GameRun's text commands to check the ad rewards, player
 * renaming, store purchases that go through billing or an ad, and the gig flyer's leaderboard.
 * Each test starts a fresh GameRun and waits out 12 seconds of start-up. It then calls button
 * handlers by name, as a player would, and asserts on the player data, the screen text, the
 * printed log and the saved JSON. The store tests find a tile by its index in the scene's
 * StoreItem array, so they tap whichever tile holds a given item type.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void TheCarAdPaysCashAndTheDroneThatFliesInLaterPaysGems()
    {
        using (var game = new GameRun())
        {
            // Closing the name menu first uncovers the map, where the ad car offers 200 cash.
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "wait 1");
            Assert.Contains("AdCar/_cashAmountText: 200$", game.Screen());
            game.Run("AdCarScript.OnButtonPressed", "AdDialogMenu.OnYesButtonPressed", "wait 2");
            // From the starting 1000 cash, the 200 from the ad gives 1200, and the car then leaves
            // the screen.
            Assert.Equal(1200, GameDataHandler.Instance.PlayerData.Cash);
            Assert.DoesNotContain("AdCar/", game.Screen());

            Animator drone = MapMenu.Instance._adDroneAnimator;
            Assert.False(drone.GetBool(Animator.StringToHash("FlyIn")));
            // About 45 seconds of game time after the car ad, the drone's FlyIn flag turns on. The
            // same AdCarScript handler then pays 10 gems and sets InstantOut to send the drone
            // away.
            game.Run("wait 45");
            Assert.True(drone.GetBool(Animator.StringToHash("FlyIn")));
            game.Run("AdCarScript.OnButtonPressed", "AdDialogMenu.OnYesButtonPressed", "wait 2");
            Assert.Equal(10, GameDataHandler.Instance.PlayerData.Gems);
            Assert.True(drone.GetBool(Animator.StringToHash("InstantOut")));
        }
    }

    [Fact]
    public void RenamingSavesTheNameRenamesTheServerUserAndUsesUpTheChanges()
    {
        using (var game = new GameRun())
        {
            // An empty name is refused: the menu stays open and the counter stays at two changes.
            game.Run("wait 12", "TMP_InputField.set_text \"\"", "NameChangeMenu.ConfirmButtonClicked", "wait 1");
            Assert.Equal(2, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("NameChangeMenu(Clone)", game.Screen());

            // Printed captures the log of these commands, so the server's UpdateUser reply with
            // the new nick can be checked. A valid name uses one change, going from two to one.
            string printed = game.Printed("TMP_InputField.set_text Neo", "NameChangeMenu.ConfirmButtonClicked", "wait 3");
            Assert.Equal("Neo", GameDataHandler.Instance.PlayerData.Name);
            Assert.Equal(1, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("UpdateUser success: {\"nick\":\"Neo\"}", printed);

            // The last change goes through the settings menu. The slash in the name must survive
            // the server call and the saved JSON.
            printed = game.Printed("SettingsMenu.Show", "wait 1", "SettingsMenu.OnNameChangeButtonPressed", "wait 1",
                "TMP_InputField.set_text \"AC/DC Fan\"", "NameChangeMenu.ConfirmButtonClicked", "wait 3");
            Assert.Equal(0, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("UpdateUser success: {\"nick\":\"AC/DC Fan\"}", printed);
            // With no changes left, the settings menu shows the name button switched off.
            Assert.Contains("nameChangeButton (off)", game.Screen());
            Assert.Contains("\"Name\": \"AC/DC Fan\"", game.Saved("PlayerData"));
        }
    }
}

public class StorePurchaseServicesTests
{
    /// <summary>
    /// Every StoreItem in the scene, in the order that Tap uses for its #n index.
    /// </summary>
    private static StoreItem[] Items()
    {
        return UnityEngine.Object.FindObjectsOfType<StoreItem>();
    }

    private static string Tap(Constants.StoreItemTypes type)
    {
        // Builds the host command for a tap on the first tile of the given type. If no tile
        // matches, the index is -1.
        return "StoreItem#" + Array.FindIndex(Items(), i => i.StoreItemData.StoreItemType == type) + ".ItemClick";
    }

    [Fact]
    public void BillingRefusesTheGemPackAndBundleUnlessATestSetsItToPay()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.RecordStoreClicked", "wait 1");
            // Without the test switch, the gem pack and the bundle are each tried once and neither
            // pays: no gems and no record 9.
            game.Run(Tap(Constants.StoreItemTypes.GemsFromIAP), "BuyDialogScript.BuyClicked", "BundleStoreItem.BundleItemClicked", "BuyDialogScript.BuyClicked", "wait 1");
            Assert.Equal(0, GameDataHandler.Instance.PlayerData.Gems);
            Assert.DoesNotContain(9, GameDataHandler.Instance.PlayerData.RecordIDs);

            // With PayForTests set, the same two purchases grant 150 gems and the bundle's record
            // 9, and the gems are saved.
            Billing.BillingService.PayForTests = true;
            game.Run(Tap(Constants.StoreItemTypes.GemsFromIAP), "BuyDialogScript.BuyClicked", "BundleStoreItem.BundleItemClicked", "BuyDialogScript.BuyClicked", "wait 1");
            Assert.Equal(150, GameDataHandler.Instance.PlayerData.Gems);
            Assert.Contains(9, GameDataHandler.Instance.PlayerData.RecordIDs);
            Assert.Contains("\"Gems\": 150", game.Saved("PlayerData"));
        }
    }

    [Fact]
    public void TheFreebieRecordIsOwnedAfterItsAdAndGoneForToday()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.RecordStoreClicked", "wait 1");
            StoreItem freebie = Items().Single(i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie);
            int id = ((StoreItemRecordScriptableObject)freebie.StoreItemData).RecordData.RecordID;
            // Owned copies before the buy. FirstOrDefault gives 0 when the record has no upgrade
            // data yet.
            int copies = GameDataHandler.Instance.UpgradeDatas.Where(u => u.RecordID == id).Select(u => u.OwnedCopies).FirstOrDefault();
            game.Run(Tap(Constants.StoreItemTypes.Freebie), "BuyDialogScript.BuyClicked", "wait 2");
            Assert.Contains(id, GameDataHandler.Instance.PlayerData.RecordIDs);
            Assert.Equal(copies + 1, GameDataHandler.Instance.UpgradeDatas.Single(u => u.RecordID == id).OwnedCopies);
            Assert.Empty(GameDataHandler.Instance.GetFreebieIDs());
            // After its ad, the freebie is used up for the day: no freebie ids remain and no
            // active freebie tile is left.
            Assert.DoesNotContain(Items(), i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie && i.isActiveAndEnabled);
        }
    }
}

public class FlyerLeaderboardServicesTests
{
    [Fact]
    public void AGigFlyerShowsThePostedTopScoreAndThePlayersRank()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "TMP_InputField.set_text Neo", "NameChangeMenu.ConfirmButtonClicked", "wait 3");
            GigSetupSciptableObject gig = GigSetupHandler.Instance.Gigs[0];
            // A score of 4200 is saved locally and also posted as this player's high score for the
            // first gig, under the name Neo set above.
            var data = new GigData { ClubId = gig.ClubSetup.ClubId, GigId = gig.GigId, LevelId = gig.LevelId, Score = 4200, Stars = 2, ApiVersion = DatabaseHandler.Instance.ApiVersion };
            GameDataHandler.Instance.SaveGig(10, 40, data);
            DatabaseHandler.Instance.PostHighscore(data, Constants.DifficultyLevel.Normal, gig);
            // Waits for the post, then opens the small club and its gig flyer.
            game.Run("wait 3", "MapMenu.OnSmallClubClicked", "wait 1", "ClubGigSelectionButtonScript.FlyerClicked", "wait 2");

            string screen = game.Screen();
            // Row0 holds the top posted score and Row3 the player's own line, ranked first.
            Assert.Contains("Row0/playerNameText: Neo", screen);
            Assert.Contains("Row0/scoreText: 4200", screen);
            Assert.Contains("Row3/playerNameText: Neo", screen);
            Assert.Contains("Row3/positionText: 1.", screen);
        }
    }
}
