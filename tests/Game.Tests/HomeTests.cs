/*
 * Drives the home screen through GameRun by sending string commands such as waits, menu handlers
 * and record acquire or remove calls. It then checks the screen text dump, live scene objects and
 * saved data. The helpers at the bottom turn scene objects back into record IDs. Collection reads
 * the items outside bags, Shown matches an item's cover sprite to a record, and Slot finds a bag
 * slot. Tap clicks an item by its index, and Bags flattens the saved bag data. Some tests send
 * "quit" and then Start again to check what a relaunch loads from the save.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;
using Object = UnityEngine.Object;

public class HomeTests
{
    [Fact]
    public void HomeShowsCollectedCountAndPagesAndSortingCyclesRarityColorArtist()
    {
        using (var game = new GameRun())
        {
            // Bag 2's free slots take 6 and 8; 9, 10 and 11 and the two taken out of bag 1 stay in the collection.
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "GameDataHandler.AcquireRecord 6", "GameDataHandler.AcquireRecord 8",
                "GameDataHandler.AcquireRecord 9", "GameDataHandler.AcquireRecord 10", "GameDataHandler.AcquireRecord 11",
                "RecordBagSetup.RemoveRecord 0 0", "RecordBagSetup.RemoveRecord 0 1", "MapMenu.HomeClicked", "wait 0.1");
            // The dump is read once and reused for several substring checks, since each line pairs
            // an object path with its text.
            string screen = game.Screen();
            Assert.Contains("HomeMenu(Clone)/_collectedAmountText: Collected 11/11", screen);
            Assert.Contains("_sortingButtonText: By Rarity", screen);
            // The five collection records 1, 2, 9, 10 and 11 are expected to fill a first page of
            // four and a second page of one.
            Assert.Equal(new[] { 4, 1 }, Object.FindObjectsOfType<CollectionPageScript>()
                .Select(p => p.GetComponentsInChildren<CollectionItemScript>().Length));
            Assert.Equal(new[] { 1, 2, 10, 9, 11 }, Collection());

            // Each click steps the sort from rarity to color to artist and back to rarity, so the
            // third click must restore the first order.
            game.Run("HomeMenu.SortingButtonClicked", "wait 0.1");
            Assert.Contains("_sortingButtonText: By Color", game.Screen());
            Assert.Equal(new[] { 1, 10, 2, 11, 9 }, Collection());
            game.Run("HomeMenu.SortingButtonClicked", "wait 0.1");
            Assert.Contains("_sortingButtonText: By Artist", game.Screen());
            Assert.Equal(new[] { 2, 1, 9, 11, 10 }, Collection());
            game.Run("HomeMenu.SortingButtonClicked", "wait 0.1");
            Assert.Contains("_sortingButtonText: By Rarity", game.Screen());
            Assert.Equal(new[] { 1, 2, 10, 9, 11 }, Collection());

            // The bag button turns to the record bag page; back turns to the home page before it leaves home.
            game.Run("HomeMenu.RecordBagButtonClicked");
            // Page 0 is the bag page; the first Escape only turns to page 1, and HomeMenu.Instance
            // going null after the second Escape shows home was left.
            Assert.Equal(0, Object.FindObjectOfType<ScrollSnap>().CurrentPage());
            game.Run("Input.Press Escape", "wait 0.1");
            Assert.Equal(1, Object.FindObjectOfType<ScrollSnap>().CurrentPage());
            Assert.NotNull(HomeMenu.Instance);
            game.Run("Input.Press Escape", "wait 0.1");
            Assert.Null(HomeMenu.Instance);
        }
    }

    [Fact]
    public void PickARecordDropItInABagSlotMoveItAndRemoveIt()
    {
        using (var game = new GameRun())
        {
            // Both bags full ([1,2,3,4], [7,5,6,8]) and kept over a relaunch; 9 waits in the collection.
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "GameDataHandler.AcquireRecord 6", "GameDataHandler.AcquireRecord 8",
                "GameDataHandler.AcquireRecord 9", "quit");
            // After "quit", Start launches again, so the bag check below reads bags loaded from
            // the save, not from the session that filled them.
            game.Start();
            game.Run("wait 12", "MapMenu.HomeClicked", "wait 0.1");
            Assert.Equal(new[] { 7, 5, 6, 8 }, RecordBagSetup.Instance.GetRecordBags()[1].Select(r => r.RecordID));
            // Single picks the one item outside the bags, record 9, making it the active record;
            // it shows no remove button because it is not in a bag.
            Tap(game, Object.FindObjectsOfType<CollectionItemScript>().Single(i => !i.InBag));
            string screen = game.Screen();
            Assert.Contains("ActiveRecord/_parent/_artistNameText: Artist G", screen);
            Assert.Contains("ActiveRecord/_parent/_rarityText: EPIC", screen);
            Assert.DoesNotContain("_removeButton", screen);

            // With a collection record active, tapping bag 1's slot 3 swaps the records: 9 goes
            // in, 8 returns to the collection, and the active panel closes.
            Tap(game, Slot(1, 3));
            Assert.Contains("[7,5,6,9]", Bags(game));
            Assert.Equal(new[] { 8 }, Collection());
            Assert.DoesNotContain("ActiveRecord/_parent", game.Screen());

            // Tapping a bag item selects it and offers removal; tapping bag 0's slot 0 then moves
            // it. For example, [1,2,3,4],[7,5,6,9] becomes [9,2,3,4],[7,5,6,-1], and 1 joins 8 in
            // the collection.
            Tap(game, Slot(1, 3));
            Assert.Contains("[button] MenuManager/HomeMenu(Clone)/ActiveRecord/_parent/_removeButton", game.Screen());
            Tap(game, Slot(0, 0));
            Assert.Contains("[9,2,3,4]", Bags(game));
            Assert.Contains("[7,5,6,-1]", Bags(game));
            Assert.Equal(new[] { 1, 8 }, Collection());

            Tap(game, Slot(0, 0));
            game.Run("BagActiveRecordHandler.RemoveButtonClicked", "wait 0.1");
            Assert.Contains("[-1,2,3,4]", Bags(game));
            Assert.Contains("Collected 9/11", game.Screen());
            // Shown returns null here because no record's sprite matches the emptied slot's image.
            Assert.Null(Shown(Slot(0, 0)));
        }
    }

    [Fact]
    public void RecordInfoShowsStatsAndUpgradeSpendsCopiesForTheNextLevel()
    {
        using (var game = new GameRun())
        {
            // Record 1 (Common Club: reach 2, impact 6; +0.5 and +1 a level) gets its second copy: level 0 needs 2.
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "GameDataHandler.AcquireRecord 1", "MapMenu.HomeClicked", "wait 0.1");
            Tap(game, Slot(0, 0));
            game.Run("BagActiveRecordHandler.InfoUpgradeButtonClicked", "wait 0.1");
            string screen = game.Screen();
            Assert.Contains("InfoMenu(Clone)/_artistSongText: Artist C / Song 1", screen);
            Assert.Contains("InfoMenu(Clone)/_levelText: LvL / 0", screen);
            // At level 0 the counter reads 2/2, so there are enough copies and the upgrade button
            // is on.
            Assert.Contains("_copiesText: 2/2", screen);
            Assert.Contains("_reachAmountText: 2\n", screen);
            Assert.Contains("_reachUpAmountText: +0.5", screen);
            Assert.Contains("_impactAmountText: 6\n", screen);
            Assert.Contains("_impactUpAmountText: +1", screen);
            Assert.Contains("_rarityText: COMMON CLUB RECORD", screen);
            Assert.Contains("[button] MenuManager/InfoMenu(Clone)/_upgradeButton", screen);
            Assert.DoesNotContain("_upgradeButton (off)", screen);

            game.Run("InfoMenu.OnUpgradeButtonPressed", "wait 0.1");
            screen = game.Screen();
            // The upgrade spends both copies, and the next level needs four. Reach goes from 2 +
            // 0.5 to 2.5 and impact from 6 + 1 to 7, and with 0/4 the button turns off.
            Assert.Contains("InfoMenu(Clone)/_levelText: LvL / 1", screen);
            Assert.Contains("_copiesText: 0/4", screen);
            Assert.Contains("_reachAmountText: 2.5", screen);
            Assert.Contains("_impactAmountText: 7", screen);
            Assert.Contains("[button] MenuManager/InfoMenu(Clone)/_upgradeButton (off)", screen);
            // Carriage returns are stripped so the saved JSON matches whatever line endings it was
            // written with.
            Assert.Contains("\"RecordID\": 1,\n    \"Level\": 1,\n    \"OwnedCopies\": 0", game.Saved("UpgradeData").Replace("\r", ""));

            game.Run("InfoMenu.Hide", "wait 0.1");
            Assert.Contains("HomeMenu(Clone)/Bag1/CollectionItem(Clone)/_levelText: LvL 1", game.Screen());
        }
    }

    [Fact]
    public void UpgradeNeedsTheCopiesOfItsLevelSpendsThemAndIsSaved()
    {
        using (var game = new GameRun())
        {
            // Two seconds suffice here because these checks call the handlers directly instead of
            // using menus.
            game.Run("wait 2");
            UpgradeHandler upgrades = UpgradeHandler.Instance;
            RecordCommonScriptableObject record = RecordBank.Instance.GetRecordByID(1);
            Constants.UpgradeableRecord upgradeable = upgrades.GetUpgradeableRecord(record);
            Assert.Equal(0, upgrades.GetAmountOfUpgradeableRecords());

            // With one copy at level 0, the upgrade fails, nothing changes, and the upgradeable
            // count stays 0.
            Assert.False(upgrades.UpgradeRecord(upgradeable));
            Assert.Equal(0, upgradeable.UpgradeData.Level);
            Assert.Equal(1, upgradeable.UpgradeData.OwnedCopies);

            // Four rewards raise the copies from 1 to 5. The upgrade spends 2, leaving level 1
            // with 3 copies, which is short of the next level's need, so a second try fails.
            for (int i = 0; i < 4; i++) GameDataHandler.Instance.RewardRecord(record);
            Assert.Equal(1, upgrades.GetAmountOfUpgradeableRecords());
            Assert.True(upgrades.UpgradeRecord(upgrades.GetUpgradeableRecord(record)));
            UpgradeData saved = upgrades.GetUpgradeableRecord(record).UpgradeData;
            Assert.Equal(1, saved.Level);
            Assert.Equal(3, saved.OwnedCopies);
            Assert.False(upgrades.UpgradeRecord(upgrades.GetUpgradeableRecord(record)));
            Assert.Equal(0, upgrades.GetAmountOfUpgradeableRecords());

            // Quitting and launching again must load level 1 with 3 copies from the save.
            game.Run("quit");
            game.Start();
            game.Run("wait 2");
            saved = UpgradeHandler.Instance.GetUpgradeableRecord(RecordBank.Instance.GetRecordByID(1)).UpgradeData;
            Assert.Equal(1, saved.Level);
            Assert.Equal(3, saved.OwnedCopies);
        }
    }

    [Fact]
    public void MaxLevelIsTheRarityLevelCountLessOneAndStopsUpgradesAndTheUpgradeableCount()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 2");
            UpgradeHandler upgrades = UpgradeHandler.Instance;
            RecordBank bank = RecordBank.Instance;
            // The records 1, 7, 9 and 11 are expected to have max levels 4, 3, 2 and 1 in that
            // order.
            Assert.Equal(new[] { 4, 3, 2, 1 }, new[] { 1, 7, 9, 11 }.Select(id => upgrades.GetMaxLevel(bank.GetRecordByID(id))));

            RecordCommonScriptableObject legendary = bank.GetRecordByID(11);
            for (int i = 0; i < 10; i++) GameDataHandler.Instance.RewardRecord(legendary);
            Assert.True(upgrades.UpgradeRecord(upgrades.GetUpgradeableRecord(legendary)));
            Constants.UpgradeableRecord maxed = upgrades.GetUpgradeableRecord(legendary);
            Assert.Equal(1, maxed.UpgradeData.Level);
            Assert.Equal(8, maxed.UpgradeData.OwnedCopies);

            // At max level the upgrade fails and the copies stay at 8. The record is also not
            // counted as upgradeable, even with copies to spare.
            Assert.False(upgrades.UpgradeRecord(maxed));
            Assert.Equal(1, maxed.UpgradeData.Level);
            Assert.Equal(8, maxed.UpgradeData.OwnedCopies);
            Assert.Equal(0, upgrades.GetAmountOfUpgradeableRecords());
        }
    }

    // The record IDs of the collection's items, page by page.
    private static int[] Collection()
    {
        // The order follows FindObjectsOfType, which the expected arrays rely on to match page
        // order.
        return Object.FindObjectsOfType<CollectionItemScript>().Where(i => !i.InBag).Select(i => Shown(i).RecordID).ToArray();
    }

    // The record whose cover an item shows; null for an empty slot.
    private static RecordCommonScriptableObject Shown(CollectionItemScript item)
    {
        Sprite cover = item.GetComponentInChildren<UnityEngine.UI.Image>().sprite;
        return RecordBank.Instance.GetRecords().FirstOrDefault(r => r.RecordSprite == cover);
    }

    private static CollectionItemScript Slot(int bag, int slot)
    {
        // Slots are the item scripts under the UIBagHandler whose BagIndex matches, indexed in
        // child order.
        return Object.FindObjectsOfType<UIBagHandler>().Single(b => b.BagIndex == bag).GetComponentsInChildren<CollectionItemScript>()[slot];
    }

    // Taps an item as a player would: its button calls ItemClicked.
    private static void Tap(GameRun game, CollectionItemScript item)
    {
        game.Run("CollectionItemScript#" + Array.IndexOf(Object.FindObjectsOfType<CollectionItemScript>(), item) + ".ItemClicked", "wait 0.1");
    }

    private static string Bags(GameRun game)
    {
        // Removing all whitespace lets bag contents be matched as compact strings such as
        // "[7,5,6,9]".
        return string.Concat(game.Saved("RecordBags").Where(c => !char.IsWhiteSpace(c)));
    }
}
