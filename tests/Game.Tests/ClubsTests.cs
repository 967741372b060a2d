/*
 * Drives the hub's club screens and the save-backed unlock rules through GameRun. Each test boots
 * a fresh game on its own save folder, types menu calls and waits, then checks the printed screen
 * or GameDataHandler's state. Two tests quit part-way, rewrite save keys as JSON in that folder
 * with WriteSave, and call Start again so the restarted game loads the edited timers, stars or
 * package time. The others call GameDataHandler directly after a short wait. They scale gig cash
 * rewards or backdate a live timer to cross unlock boundaries without real waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

public class ClubsTests
{
    // Writes a save key as the game's save files hold it, for a restart to load.
    private static void WriteSave(GameRun game, string key, object value)
    {
        File.WriteAllText(Path.Combine(game.SaveDir, key + ".json"), JsonConvert.SerializeObject(value));
    }

    /// <summary>
    /// Sums owned copies over every upgrade, so a before/after difference counts the copies a
    /// reward added, whichever upgrades received them.
    /// </summary>
    private static int OwnedCopies()
    {
        return GameDataHandler.Instance.UpgradeDatas.Sum(u => u.OwnedCopies);
    }

    [Fact]
    public void ClubTapOpensItsGigsAndPlayLoadsTheGigSceneWithThePickedDifficulty()
    {
        using (var game = new GameRun())
        {
            // Twelve seconds lets the boot reach the name prompt, and closing it uncovers the map.
            // Tapping this club entry must not open a club menu, unlike the small-club entry tried
            // next.
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.OnClubClicked", "wait 1");
            Assert.DoesNotContain("ClubMenu", game.Screen());

            game.Run("MapMenu.OnSmallClubClicked", "wait 1");
            string screen = game.Screen();
            Assert.Contains("GigFlyer(Clone)/_gigNameText: Open Mic", screen);
            Assert.Contains("GigFlyer(Clone)/_gigNameText: Happy Hour", screen);
            Assert.Contains("GigFlyer(Clone)/_gigNameText: Late Lounge", screen);
            Assert.DoesNotContain("MapMenu(Clone)", screen);

            // Opens the first flyer, then turns on toggle index 2, which the later assertion ties
            // to Hard. The details panel with its Play button appears once a flyer is open.
            game.Run("ClubGigSelectionButtonScript.FlyerClicked", "DifficultToggleScript#2.ToggleValueChanged true");
            Assert.Contains("_detailsParent/PlayButton", game.Screen());
            game.Run("ClubGigSelectionButtonScript.PlayClicked", "wait 3");
            // Play leaves the hub for build index 3, carrying the opened flyer's gig and the
            // toggled difficulty through GigSetupHandler.
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("Open Mic", GigSetupHandler.Instance.GigSetupToLoad.GigName);
            Assert.Equal(Constants.DifficultyLevel.Hard, GigSetupHandler.Instance.DifficultyLevelToLoad);
        }
    }

    [Fact]
    public void TimerGigOpensWhenItsSavedTimerHasRunAndStarGigWhenTheClubHasTheSmileys()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "MapMenu.OnSmallClubClicked", "wait 1");
            // On a fresh save the timer gig shows its full two-hour wait. Tapping flyers 1 and 2
            // starts that timer and shows the other gig's 0/3 smiley requirement, and neither
            // opens its details.
            Assert.Contains("_lockedText: Tap to unlock in 2h", game.Screen());
            game.Run("ClubGigSelectionButtonScript#1.FlyerClicked", "ClubGigSelectionButtonScript#2.FlyerClicked", "wait 2");
            string screen = game.Screen();
            Assert.Contains("_lockedText: Unlocks in: / 1h 59min", screen);
            Assert.Contains("_lockedText: 0/3 smileys to unlock", screen);
            Assert.DoesNotContain("_detailsParent", screen);
            // Quitting leaves the save files that the next lines read and edit before the restart.
            game.Run("quit");

            var timers = JsonConvert.DeserializeObject<List<UnlockTimerData>>(game.Saved("UnlockTimers"));
            // Only the tapped timer gig, level 2, has a timer record; tapping the smiley-gated gig
            // created none.
            Assert.Equal(2, Assert.Single(timers).LevelId);
            // Backdating the start by two hours means the timer has already run out when the game
            // loads. Three stars on the club's level-1 gig supply the three smileys the other gig
            // needs.
            timers[0].UnlockStarted = DateTime.Now.AddHours(-2);
            WriteSave(game, "UnlockTimers", timers);
            WriteSave(game, "GigDatas", new List<GigData> { new GigData { ClubId = 1, GigId = 1, LevelId = 1, Stars = 3 } });

            game.Start();
            game.Run("wait 12", "MapMenu.OnSmallClubClicked", "wait 1");
            Assert.DoesNotContain("_lockedText", game.Screen());
            game.Run("ClubGigSelectionButtonScript#1.FlyerClicked", "ClubGigSelectionButtonScript#2.FlyerClicked");
            // With both gigs open, opening both flyers gives two Play buttons, counted line by
            // line in the screen dump.
            Assert.Equal(2, game.Screen().Split('\n').Count(l => l.Contains("_detailsParent/PlayButton")));
        }
    }

    [Fact]
    public void PromoPackageDueAfterSixteenHoursIsCollectedAndItsTimerRestarts()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "wait 1");
            string screen = game.Screen();
            // A new save shows the package sixteen hours away (15h 59min once the first minute
            // starts), with its button off.
            Assert.Contains("_packageArrivalText: Arrives in: / 15h 59min", screen);
            Assert.Contains("_packageButton (off)", screen);
            game.Run("quit");

            // The save holds the package time as a DateTime. Setting it 17 hours back puts it past
            // the 16-hour wait when the game restarts.
            WriteSave(game, "PromoPackage", DateTime.Now.AddHours(-17));
            game.Start();
            game.Run("wait 13");
            Assert.Contains("_packageArrivalText: TAP TO / Collect!", game.Screen());
            PlayerData player = GameDataHandler.Instance.PlayerData;
            // Balances taken before collecting, so the reward can be checked as 320 cash, 5 gems
            // and 2 upgrade copies added on top.
            int cash = player.Cash, gems = player.Gems, copies = OwnedCopies();

            game.Run("MapMenu.OnClickPromoPackage", "wait 1");
            screen = game.Screen();
            Assert.Contains("PromoPackageMenu(Clone)/_cashAmountText: 320", screen);
            Assert.Contains("PromoPackageMenu(Clone)/_gemsAmountText: 5", screen);
            Assert.Equal(cash + 320, player.Cash);
            Assert.Equal(gems + 5, player.Gems);
            Assert.Equal(copies + 2, OwnedCopies());
            // Collecting stamps the opened time with now, which restarts the wait shown again
            // after the menu closes.
            Assert.True(DateTime.Now - GameDataHandler.Instance.GetPromoPackageOpened() < TimeSpan.FromMinutes(1));

            game.Run("PromoPackageMenu.OnClickCloseButton", "wait 0.1");
            screen = game.Screen();
            Assert.DoesNotContain("PromoPackageMenu", screen);
            Assert.Contains("_packageButton (off)", screen);
            Assert.Contains("_packageArrivalText: Arrives in: / 15h 59min", screen);
        }
    }

    [Fact]
    public void HighestUnlockedGigRewardIsTheFullStarCashOfTheLastGigTheClubsSmileysOpenInTheLastClubTheFameOpens()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 2");
            // Sets each gig's five-star cash to its level id times 100, so the returned reward
            // names the level: 200 means level 2.
            foreach (GigSetupSciptableObject gig in GigSetupHandler.Instance.Gigs) gig.CashFromStars[5] = gig.LevelId * 100;
            GameDataHandler data = GameDataHandler.Instance;

            // Fame 0 opens the pub only; with no smileys its gigs needing none count, the timer gig too.
            Assert.Equal(200, data.GetHighestUnlockedGigReward());
            // Three stars on the pub's level 1 give smileys that open level 3, so the reward
            // becomes 300.
            data.SaveGig(0, 0, new GigData { ClubId = 1, GigId = 1, LevelId = 1, Stars = 3 });
            Assert.Equal(300, data.GetHighestUnlockedGigReward());

            // The next club's fame moves it there, where the pub's smileys do not count.
            data.SaveGig(20, 0);
            Assert.Equal(400, data.GetHighestUnlockedGigReward());
            // Three stars on the second club's level 4 open level 5. Fame 40 then moves the result
            // on to level 6.
            data.SaveGig(0, 0, new GigData { ClubId = 2, GigId = 1, LevelId = 4, Stars = 3 });
            Assert.Equal(500, data.GetHighestUnlockedGigReward());
            data.SaveGig(40, 0);
            Assert.Equal(600, data.GetHighestUnlockedGigReward());
        }
    }

    [Fact]
    public void UnlockTimerOpensItsGigOnceItsHoursHavePassedAndStartsOnlyOnce()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 2");
            GameDataHandler data = GameDataHandler.Instance;
            GigSetupSciptableObject timed = Gig("Happy Hour");
            // Open Mic needs nothing. Happy Hour waits on a timer not yet started, whose span
            // reads between -1 and 0 seconds.
            Assert.True(data.QueryUnlocked(Gig("Open Mic")));
            Assert.False(data.QueryUnlocked(timed));
            Assert.False(data.QueryTimerStarted(timed));
            Assert.InRange(data.GetTimerTimeSpan(timed).TotalSeconds, -1, 0);

            data.StartUnlockTimer(timed);
            Assert.True(data.QueryTimerStarted(timed));
            Assert.False(data.QueryUnlocked(timed));
            // The span is the time elapsed since the start: near zero now, and between 119 and 120
            // minutes once backdated by 119.
            Assert.InRange(data.GetTimerTimeSpan(timed), TimeSpan.Zero, TimeSpan.FromMinutes(1));

            // Reaches the private timer list to backdate the stored start in place; the queries
            // below see the edited value.
            var timers = (List<UnlockTimerData>)Field(data, "_unlockTimerDatas");
            UnlockTimerData timer = Assert.Single(timers);
            timer.UnlockStarted = DateTime.Now.AddMinutes(-119);
            Assert.False(data.QueryUnlocked(timed));
            Assert.InRange(data.GetTimerTimeSpan(timed), TimeSpan.FromMinutes(119), TimeSpan.FromMinutes(120));
            // Past 120 minutes, the gig counts as unlocked.
            timer.UnlockStarted = DateTime.Now.AddMinutes(-121);
            Assert.True(data.QueryUnlocked(timed));

            // Starting again keeps the same single record, so the timer does not restart.
            data.StartUnlockTimer(timed);
            Assert.Same(timer, Assert.Single(timers));
            Assert.True(data.QueryUnlocked(timed));
        }
    }
}
