/*
 * Checks the record store: today's deals and their stock, redrawing on a new day or after a paid
 * restock, buying records and cash, and the daily deal draw and bag placement at the data level.
 * The helpers set up a player by writing the deals file into the save folder between a quit and a
 * restart. They then find tiles among the scene's StoreItems and turn them into StoreItem#n taps.
 * A record tile's stock equals how often its id appears in the saved deals, and the tests read
 * that list back with a same-day GetDailyRecordDeals call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests
{
    // A player whose saved deals are these record ids, drawn on the given day; the hub is up, the name menu closed.
    private static GameRun WithDeals(DateTime drawn, params int[] ids)
    {
        var game = new GameRun();
        // The deals file is written while the game is quit, and Start then loads it. The date is
        // stored in round-trip ("o") form.
        game.Run("quit");
        File.WriteAllText(Path.Combine(game.SaveDir, "DailyRecordDeals.json"),
            "{\"SavedDate\": \"" + drawn.ToString("o") + "\", \"DailyRecordDeals\": [" + string.Join(",", ids) + "], \"FreebieRecords\": []}");
        game.Start();
        game.Run("wait 12", "NameChangeMenu.ExitMenu");
        return game;
    }

    private static StoreItem[] Items()
    {
        return UnityEngine.Object.FindObjectsOfType<StoreItem>();
    }

    private static StoreItem Record(int id)
    {
        // The one record tile for this id. Single throws if no tile lists it or more than one
        // does.
        return Items().Single(i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Record
                                   && ((StoreItemRecordScriptableObject)i.StoreItemData).RecordData.RecordID == id);
    }

    // The host command for a tap on this tile.
    private static string Tap(StoreItem item)
    {
        // IndexOf returns -1 if the tile is no longer among the scene's StoreItems.
        return "StoreItem#" + Array.IndexOf(Items(), item) + ".ItemClick";
    }

    // Today's deals as saved (a same-day call draws nothing).
    private static List<int> Deals()
    {
        return GameDataHandler.Instance.GetDailyRecordDeals(0, null, 0).DailyRecordDeals;
    }

    private static int Copies(int id)
    {
        // A record with no upgrade data counts as zero copies.
        UpgradeData data = GameDataHandler.Instance.UpgradeDatas.Find(u => u.RecordID == id);
        return data == null ? 0 : data.OwnedCopies;
    }

    private static bool Shaking(string counter)
    {
        // A counter is shaking while its text colour is not white. Single requires exactly one
        // shaker bound to a text with that name.
        return UnityEngine.Object.FindObjectsOfType<RedShakeScript>().Single(s => s.TextToUse.name == counter).TextToUse.color != Color.white;
    }

    [Fact]
    public void StoreOpensWithTodaysDealsGemsToCashGemPackBundleAndStockTimer()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu");
            // A bundle may be listed among the IAP products as well: it gets a tile there too.
            IAPHandler.Instance.IapProducts.Add(IAPHandler.Instance.IapBundles[0]);
            game.Run("MapMenu.RecordStoreClicked", "wait 1");
            string screen = game.Screen();

            List<int> deals = Deals();
            // Six deals are spread over eleven record tiles. Each tile's stock is the number of
            // times its id was drawn, so repeats raise the stock and records never drawn show out
            // of stock.
            Assert.Equal(6, deals.Count);
            StoreItem[] records = Items().Where(i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Record).ToArray();
            Assert.Equal(11, records.Length);
            foreach (StoreItem record in records)
                Assert.Equal(deals.Count(id => id == ((StoreItemRecordScriptableObject)record.StoreItemData).RecordData.RecordID), record.Stock);
            foreach (int stock in records.Select(r => r.Stock).Where(s => s > 0).Distinct())
                Assert.Contains("StoreItem(Clone)/_stockAmountText: x" + stock, screen);
            Assert.Contains("StoreItem(Clone)/_outOfStockText: OUT OF STOCK", screen);
            Assert.Single(Items(), i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie);

            Assert.Contains("_gemsCashContent/StoreItem(Clone)/_nameText: 3 gigs of cash", screen);
            // The three-gigs cash offer shows 480, that is 3 × 160.
            Assert.Contains("_gemsCashContent/StoreItem(Clone)/_infoText: 480", screen);
            Assert.Contains("_gemsCashContent/StoreItem(Clone)/_nameText: Pile of Gems", screen);
            Assert.Contains("_gemsCashContent/StoreItem(Clone)/_nameText: Starter Bundle", screen);
            Assert.Contains("_firstBundleContent/BundleStoreItem(Clone)/_discountText: -40%", screen);
            Assert.Matches(@"StoreMenu\(Clone\)/_headerText: New stock in: \d+h \d+min", screen);
            Assert.Contains("StoreMenu(Clone)/CashText: 1000", screen);

            // Set up once more, the records are built anew with today's single freebie.
            game.Run("Store.SetupStore", "wait 0.1");
            Assert.Equal(11, Items().Count(i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Record));
            Assert.Single(Items(), i => i.StoreItemData.StoreItemType == Constants.StoreItemTypes.Freebie);
        }
    }

    [Fact]
    public void DealsAreDrawnAgainOnANewDayAndRestockForGemsRefillsThemButNotWhenGemsAreShort()
    {
        using (GameRun game = WithDeals(DateTime.Today.AddDays(-1), 11))
        {
            // Deals saved yesterday put a ! on the map's store button. Opening the store redraws
            // them for today: six items again, saved under today's date.
            Assert.Contains("MapMenu(Clone)/StoreNotification/myText: !", game.Screen());
            game.Run("MapMenu.RecordStoreClicked", "wait 1");
            Assert.Equal(DateTime.Today, GameDataHandler.Instance.GetDailyRecordsDateTime().Date);
            Assert.Equal(6, Items().Sum(i => i.Stock));
            Assert.Contains(DateTime.Today.ToString("yyyy-MM-dd"), game.Saved("DailyRecordDeals"));

            // Starting from 0 gems, acquiring 30 leaves 10 after a restock, so a restock costs 20.
            // The stock returns to six.
            game.Run("GameDataHandler.AcquireGems 30", "Store.OnClickRestockButton", "wait 0.1");
            Assert.Equal(10, GameDataHandler.Instance.PlayerData.Gems);
            Assert.Equal(6, Items().Sum(i => i.Stock));
            Assert.False(Shaking("GemsText"));

            List<int> deals = Deals().ToList();
            // With 10 gems, a second restock is refused: the gem counter shakes, nothing is spent
            // and the deals stay the same. The shaking stops within 2 seconds.
            game.Run("Store.OnClickRestockButton", "wait 0.1");
            Assert.True(Shaking("GemsText"));
            Assert.Equal(10, GameDataHandler.Instance.PlayerData.Gems);
            Assert.Equal(deals, Deals());
            game.Run("wait 2");
            Assert.False(Shaking("GemsText"));
        }
    }

    [Fact]
    public void BuyingARecordForCashSpendsItsPriceAddsACopyAndLowersTheStockUnlessCashIsShort()
    {
        // Deals 1, 1 and 11 give record 1 a stock of two and record 11 a stock of one.
        using (GameRun game = WithDeals(DateTime.Now, 1, 1, 11))
        {
            game.Run("MapMenu.RecordStoreClicked", "wait 1");
            Assert.Equal(2, Record(1).Stock);
            int copies = Copies(1);

            // Buying record 1 costs 100 (1000 to 900). It adds a copy, removes one 1 from the
            // saved deals and closes the buy dialog.
            game.Run(Tap(Record(1)), "BuyDialogScript.BuyClicked", "wait 0.1");
            Assert.Equal(900, GameDataHandler.Instance.PlayerData.Cash);
            Assert.Equal(copies + 1, Copies(1));
            Assert.Equal(1, Record(1).Stock);
            Assert.Equal(new[] { 1, 11 }, Deals());
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<BuyDialogScript>());
            Assert.Contains("CashText: 900", game.Screen());

            // Record 11 costs 1500, more than the 900 left. The dialog stays open, the cash
            // counter shakes and nothing else changes.
            game.Run(Tap(Record(11)), "BuyDialogScript.BuyClicked", "wait 0.1");
            Assert.Contains("_buyDialog/_nameText: Artist I - Song 11", game.Screen());
            Assert.Contains("_buyDialog/_priceText: 1500", game.Screen());
            Assert.True(Shaking("CashText"));
            Assert.Equal(900, GameDataHandler.Instance.PlayerData.Cash);
            Assert.Equal(0, Copies(11));
            Assert.Equal(1, Record(11).Stock);
            Assert.DoesNotContain(11, GameDataHandler.Instance.PlayerData.RecordIDs);
        }
    }

    [Fact]
    public void GemsBuyCashWorthTheHighestUnlockedGigRewardTimesTheGigs()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "GameDataHandler.AcquireGems 50", "MapMenu.RecordStoreClicked", "wait 1");
            // The pattern match picks the gems-to-cash tile worth three gigs.
            StoreItem threeGigs = Items().Single(i => i.StoreItemData is StoreItemGemsToCashScriptableObject g && g.GigsWorthOfCash == 3);
            game.Run(Tap(threeGigs), "BuyDialogScript.BuyClicked", "wait 0.1");
            Assert.Equal(40, GameDataHandler.Instance.PlayerData.Gems);
            // The purchase takes 10 of the 50 gems and adds 3 × 160 = 480 to the 1000 cash, giving
            // 1480.
            Assert.Equal(1000 + 3 * 160, GameDataHandler.Instance.PlayerData.Cash);
            string screen = game.Screen();
            Assert.Contains("GemsText: 40", screen);
            Assert.Contains("CashText: 1480", screen);
        }
    }

    // A cash player of 1000 with 50 gems, in the hub.
    private static GameRun Player()
    {
        var game = new GameRun();
        game.Run("wait 2", "GameDataHandler.AcquireGems 50");
        return game;
    }

    [Fact]
    public void DailyDealsAreWeightedByDropRateKeptForTheDayAndDrawnAgainOnRestockOrANewDay()
    {
        using (Player())
        {
            RecordCommonScriptableObject common = RecordBank.Instance.GetRecordByID(1), legendary = RecordBank.Instance.GetRecordByID(11);
            Assert.Equal(Constants.RecordRarity.Common, common.RecordRarity);
            Assert.Equal(Constants.RecordRarity.Legendary, legendary.RecordRarity);
            var both = new List<RecordCommonScriptableObject> { common, legendary };
            GameDataHandler data = GameDataHandler.Instance;

            // A forced draw of 2000 deals from one common and one legendary record. Record 1's
            // share must fall between 0.88 and 0.96, close to 60 / 65 ≈ 0.92, and all 20 freebies
            // are record 1.
            DailyRecordDealsData deals = data.GetDailyRecordDeals(2000, both, 20, true);
            Assert.Equal(2000, deals.DailyRecordDeals.Count);
            Assert.InRange(deals.DailyRecordDeals.Count(id => id == 1) / 2000.0, 0.88, 0.96); // 60 : 5
            Assert.Equal(Enumerable.Repeat(1, 20), deals.FreebieRecords);

            List<int> drawn = deals.DailyRecordDeals.ToList();
            // An unforced call on the same day returns the kept list, whatever count is asked for.
            // A forced call draws a new one.
            Assert.Equal(drawn, data.GetDailyRecordDeals(3, both, 1).DailyRecordDeals);
            Assert.Equal(3, data.GetDailyRecordDeals(3, both, 1, true).DailyRecordDeals.Count);
            // Backdating SavedDate on the returned object makes the next call redraw, so that
            // object is the data the handler keeps. The redraw stamps today's date.
            data.GetDailyRecordDeals(3, both, 1).SavedDate = DateTime.Today.AddDays(-1);
            Assert.Equal(5, data.GetDailyRecordDeals(5, both, 1).DailyRecordDeals.Count);
            Assert.Equal(DateTime.Today, data.GetDailyRecordsDateTime().Date);
        }
    }

    [Fact]
    public void ANewRecordGoesToTheFirstFreeBagSlotWhileThereIsOneAndEveryCopyCounts()
    {
        using (Player())
        {
            List<RecordCommonScriptableObject[]> bags = RecordBagSetup.Instance.GetRecordBags();
            // Bag 1 starts with records 7 and 5 and two empty slots.
            Assert.Equal(new int?[] { 7, 5, null, null }, bags[1].Select(r => r?.RecordID));

            // Record 6 fills the first free slot and its second copy takes no slot. Record 8 fills
            // the last slot and record 9 finds none.
            foreach (int id in new[] { 6, 6, 8, 9 })
                GameDataHandler.Instance.RewardRecord(RecordBank.Instance.GetRecordByID(id));

            Assert.Equal(new int?[] { 7, 5, 6, 8 }, bags[1].Select(r => r?.RecordID));
            Assert.DoesNotContain(bags, bag => bag.Any(r => r != null && r.RecordID == 9));
            // Copies count every reward, so record 6 has two. RecordIDs holds each of the three
            // ids only once.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { 6, 8, 9 }.Select(Copies));
            Assert.Equal(3, GameDataHandler.Instance.PlayerData.RecordIDs.Count(id => id == 6 || id == 8 || id == 9));
        }
    }
}
