/*
 * Plays shortened club gigs to their end and checks what the end screen and the save show: stars,
 * fame, cash, leaderboard rows and the ad offer. StartGig shortens the chosen gig to 20 seconds
 * and selects it before loading scene 3. Dropping a record starts the gig timer, so waits count
 * from that drop. Rivals post straight to the test server with tokens of their own. Row and
 * LitSmileys read the leaderboard back from the screen dump and from the row scripts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class GigEndTests
{
    private const int GigSeconds = 20;

    // The first record of bag 0 dropped on the left deck: the gig's timer starts.
    private static readonly string[] PlayARecord = Drop(0, 0);

    // A club gig picked in the hub (shortened), then the gig scene.
    private static GigSetupSciptableObject StartGig(GameRun game, string name, Constants.DifficultyLevel difficulty)
    {
        game.Run("wait 12", "NameChangeMenu.ExitMenu");
        GigSetupSciptableObject gig = Gig(name);
        gig.GigTime = GigSeconds;
        // SelectGig must accept the gig so that the scene load uses it with this difficulty.
        Assert.True(GigSetupHandler.Instance.SelectGig(gig, difficulty));
        game.Run("SceneLoader.LoadScene 3", "wait 3");
        return gig;
    }

    // Stars the club gig's table gives a score, as the results should show them on this difficulty (cap 3/4/5).
    private static int ExpectedStars(GigSetupSciptableObject gig, int score, int cap)
    {
        // Counts how many of StarRequirements[1..5] the score reaches, then applies the cap. With
        // thresholds 50, 150, 300, 450 and 600, a score of 460 reaches four, which shows as 3 on
        // Easy.
        return System.Math.Min(cap, Enumerable.Range(1, 5).Count(i => score >= gig.StarRequirements[i]));
    }

    private const string Api = "https://api.game-server.example/api/";

    private static string NewUserToken()
    {
        return new Firebase.Auth.FirebaseUser().TokenAsync(true).Result;
    }

    // Another player on the server: a user of its own, named, with a score for the gig.
    private static void Rival(GigSetupSciptableObject gig, string nick, int score, int stars)
    {
        string token = NewUserToken();
        // Each rival gets a fresh token, sets its name, then posts its score with difficulty 0 and
        // its stars. Any non-null request error fails the setup.
        Assert.Null(WWW.Server(Api + "updateUser/" + nick + "?apiv=2&token=" + token, null, null).error);
        Assert.Null(WWW.Server(Api + "postScore/" + score + "/" + gig.GigId + "/" + gig.ClubSetup.ClubId + "/0/" + stars + "?apiv=2&token=" + token, null, null).error);
    }

    private static string[] Row(string screen, int row)
    {
        string prefix = "GigEndingMenu(Clone)/Leaderboard/Row" + row + "/";
        // Finds the one screen line for each of the row's rank, name and score fields and keeps
        // the trimmed text after its first colon. An empty row gives three empty strings.
        return new[] { "rankText", "nameText", "scoreText" }.Select(f => screen.Split('\n').Single(l => l.Contains(prefix + f + ":")))
            .Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).ToArray();
    }

    private static int LitSmileys(int row)
    {
        var rowScript = Object.FindObjectsOfType<GigEndLeaderboardRowScript>().Single(r => r.name == "Row" + row);
        // A row's lit smileys are its smiley images that are enabled.
        return ((Image[])Field(rowScript, "smileys")).Count(i => i.enabled);
    }

    [Fact]
    public void WhenTheTimeRunsOutTheGigPaysSmileysFameAndCashIsSavedShowsTheResultsAndContinueLeadsBackToTheHub()
    {
        using (var game = new GameRun())
        {
            GigSetupSciptableObject gig = StartGig(game, "Open Mic", Constants.DifficultyLevel.Easy);
            PlayerData player = GameDataHandler.Instance.PlayerData;
            int cash = player.Cash, fame = player.Fame;
            game.Run(PlayARecord);
            // One second past the gig length, counted from the drop, lets the timer run out and
            // the results be paid.
            game.Run("wait " + (GigSeconds + 1));

            int score = ScoreSystem.Instance.RoundedScore;
            int stars = ExpectedStars(gig, score, 3);
            // The checks below need a single record on Easy to earn at least one star.
            Assert.True(stars > 0);
            GigData saved = GameDataHandler.Instance.GigDatas.Single(g => g.LevelId == gig.LevelId);
            Assert.Equal(new[] { score, stars }, new[] { saved.Score, saved.Stars });
            Assert.Contains("\"Score\":" + score, game.Saved("GigDatas").Replace(" ", ""));
            Assert.Equal(fame + gig.FameFromStars[stars], player.Fame);
            // Pay is the star table's cash plus a share of the points: a score of 1234 adds 12 on
            // top.
            int total = gig.CashFromStars[stars] + score / 100;
            Assert.Equal(cash + total, player.Cash);

            // The results are revealed after the fade; a tap meanwhile only hurries them.
            Assert.DoesNotContain("Points: Score:", game.Screen());
            // ContinueClicked during the reveal only hurries it. The scene stays, and the results
            // are read after the 5-second wait.
            game.Run("GigEndingMenu.ContinueClicked", "wait 5");
            string screen = game.Screen();
            Assert.Contains("GigEndingMenu(Clone)/Points: Score: " + score, screen);
            Assert.Contains("GigEndingMenu(Clone)/Fame: Fame: +" + gig.FameFromStars[stars], screen);
            Assert.Contains("totalRow/totalText: TOTAL " + total, screen);
            Assert.Contains("[button] MenuManager/GigEndingMenu(Clone)/ContinueButton", screen);
            SmileysHandler smileys = Object.FindObjectOfType<SmileysHandler>();
            Image[] images = (Image[])Field(smileys, "_smileys");
            // Easy shows three smiley slots, and as many of them show the full sprite as stars
            // were earned.
            Assert.Equal(3, images.Count(i => i.gameObject.activeInHierarchy));
            Assert.Equal(stars, images.Count(i => i.sprite == (Sprite)Field(smileys, "_fullSmiley")));
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

            // Continue: the ad offer; dismissing it returns to the hub with the plain pay.
            game.Run("GigEndingMenu.ContinueClicked", "wait 0.5");
            Assert.Contains("I will <b><size=75>double</size></b>", game.Screen());
            // Forwarding the dialog turns down the ad. The hub is build index 0, and cash stays at
            // the plain pay.
            game.Run("DialogHandler.OnClickDialogForward", "wait 3");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(cash + total, GameDataHandler.Instance.PlayerData.Cash);
        }
    }

    [Fact]
    public void TheScoreIsPostedAndTheLeaderboardShowsTheTopThreeThenTheRivalAboveThePlayerAndTheRivalBelow()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu");
            GigSetupSciptableObject gig = Gig("Open Mic");
            // Six rivals score 99999 down to 99994, with stars capped at 5, and one rival scores
            // 0. A player score below 99994 therefore ranks seventh of eight.
            for (int i = 1; i <= 6; i++) Rival(gig, "Rival" + i, 100000 - i, System.Math.Min(i, 5));
            Rival(gig, "Last", 0, 0);
            game.Run("wait 1");
            gig.GigTime = GigSeconds;
            GigSetupHandler.Instance.SelectGig(gig, Constants.DifficultyLevel.Hard);
            game.Run("SceneLoader.LoadScene 3", "wait 3");
            game.Run(PlayARecord);
            // Six seconds past the end gives time for the score post and the leaderboard fetch.
            game.Run("wait " + (GigSeconds + 6));

            int score = ScoreSystem.Instance.RoundedScore;
            int stars = ExpectedStars(gig, score, 5);
            string screen = game.Screen();
            // Rows 0 to 2 hold the top three, row 3 the rival just above the player, row 4 the
            // player and row 5 the one just below.
            Assert.Equal(new[] { "1.", "Rival1", "99999" }, Row(screen, 0));
            Assert.Equal(new[] { "2.", "Rival2", "99998" }, Row(screen, 1));
            Assert.Equal(new[] { "3.", "Rival3", "99997" }, Row(screen, 2));
            Assert.Equal(new[] { "6.", "Rival6", "99994" }, Row(screen, 3));
            Assert.Equal(new[] { "7.", GameDataHandler.Instance.PlayerData.Name, score.ToString() }, Row(screen, 4));
            Assert.Equal(new[] { "8.", "Last", "0" }, Row(screen, 5));
            // Lit smileys follow each row's stars: 1, 2, 3, then 5 for Rival6 (capped), then the
            // player's, then 0 for Last.
            Assert.Equal(new[] { 1, 2, 3, 5, stars, 0 }, Enumerable.Range(0, 6).Select(LitSmileys));
            string board = WWW.Server(Api + "getLeaderboard/" + gig.GigId + "/" + gig.ClubSetup.ClubId + "/10?apiv=2&token=" + NewUserToken(), null, null).text;
            // Hard reaches the server stored as difficulty 3.
            Assert.Contains("\"score\":" + score + ",\"difficulty\":3", board);
        }
    }

    [Fact]
    public void ThePlayerInTheTopSixIsShownInTheTopListAndThePlayerLastKeepsTheSixthRowEmpty()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu");
            GigSetupSciptableObject gig = Gig("Open Mic");
            Rival(gig, "Top", 100000, 3);
            gig.GigTime = GigSeconds;
            // Selected with no difficulty given; only ranks, names and scores are checked.
            GigSetupHandler.Instance.SelectGig(gig);
            game.Run("SceneLoader.LoadScene 3", "wait 3");
            game.Run(PlayARecord);
            game.Run("wait " + (GigSeconds + 6));
            int score = ScoreSystem.Instance.RoundedScore;
            string name = GameDataHandler.Instance.PlayerData.Name;
            string screen = game.Screen();
            Assert.Equal(new[] { "1.", "Top", "100000" }, Row(screen, 0));
            Assert.Equal(new[] { "2.", name, score.ToString() }, Row(screen, 1));
            // With only two entries, the third row is blank.
            Assert.Equal(new[] { "", "", "" }, Row(screen, 2));

            // Six others above and none below: the rival above and the player, the last row stays empty.
            for (int i = 1; i <= 5; i++) Rival(gig, "Rival" + i, 100000 - i, 1);
            // Refetching after five more rivals puts six above the player and none below. Row 3
            // shows the rival just above, row 4 the player at seventh, and row 5 stays empty.
            Object.FindObjectOfType<GigEndLeaderboardHandler>().ShowLeaderboard(gig);
            game.Run("wait 1");
            screen = game.Screen();
            Assert.Equal(new[] { "6.", "Rival5", "99995" }, Row(screen, 3));
            Assert.Equal(new[] { "7.", name, score.ToString() }, Row(screen, 4));
            Assert.Equal(new[] { "", "", "" }, Row(screen, 5));
        }
    }

    [Fact]
    public void TheAdOfferAfterTheResultsPaysTheFeeOnceMoreWithTheAdAndReturnsToTheHub()
    {
        using (var game = new GameRun())
        {
            GigSetupSciptableObject gig = StartGig(game, "Open Mic", Constants.DifficultyLevel.Normal);
            game.Run(PlayARecord);
            // Nine seconds past the end lets the results reveal finish, so the next Continue goes
            // straight to the ad offer.
            game.Run("wait " + (GigSeconds + 9));
            int score = ScoreSystem.Instance.RoundedScore;
            // Normal caps stars at four.
            int total = gig.CashFromStars[ExpectedStars(gig, score, 4)] + score / 100;
            int cash = GameDataHandler.Instance.PlayerData.Cash;

            game.Run("GigEndingMenu.ContinueClicked", "wait 0.5");
            string screen = game.Screen();
            Assert.Contains("[button] DialogHandler/speechBubblesParent/SpeechBubble(Clone)/button", screen);
            // The offer's label shows the pay doubled.
            Assert.Contains("labelText: " + total * 2, screen);
            game.Run("GigEndingMenu.DoubleCashWithAd", "wait 4");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // After the ad, the hub is loaded and cash is compared with the pay added once to the
            // balance read before Continue.
            Assert.Equal(cash + total, GameDataHandler.Instance.PlayerData.Cash);
        }
    }

    [Fact]
    public void ThePauseMenusDebugOverlayShowsTheDecksBeatCountsOnTheGigScreen()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "SceneLoader.LoadScene 3", "wait 3");
            game.Run(PlayARecord);
            // Pausing offers the debug overlay button. The overlay stays after Continue and shows
            // each deck's beat count.
            game.Run("wait 2", "GigUiMenu.PauseClicked");
            Assert.Contains("[button] MenuManager/GigPauseMenu(Clone)/DebugOverlayButton", game.Screen());
            game.Run("GigPauseMenu.ShowDebugOverlay", "GigPauseMenu.ContinueButtonClicked", "wait 2");
            string screen = game.Screen();
            Assert.Contains("GigUiMenu(Clone)/DebugOverlay/LeftBeatCount: LB: ", screen);
            Assert.Contains("GigUiMenu(Clone)/DebugOverlay/RightBeatCount", screen);
        }
    }

    [Fact]
    public void StarsFollowTheGigsThresholdsCappedAtThreeOnEasyFourOnNormalAndFiveOnHard()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "SceneLoader.LoadScene 3", "wait 3");
            // Test gig, club 1: 50, 150, 300, 450 and 600 points for one to five.
            int[] scores = { 0, 49, 50, 149, 150, 299, 300, 449, 450, 599, 600, 100000 };
            // The rows are Easy, Normal and Hard in turn: the same thresholds, capped at 3, 4 and
            // 5.
            var expected = new[]
            {
                new[] { 0, 0, 1, 1, 2, 2, 3, 3, 3, 3, 3, 3 },
                new[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 4, 4 },
                new[] { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 }
            };
            var levels = new[] { Constants.DifficultyLevel.Easy, Constants.DifficultyLevel.Normal, Constants.DifficultyLevel.Hard };
            for (int d = 0; d < 3; d++)
            {
                // Setting the private difficulty field changes the cap without reloading. GetStars
                // prints a count that is parsed back for comparison.
                Field(GigInitials.Instance, "_difficultyLevel", levels[d]);
                Assert.Equal(expected[d], scores.Select(s => int.Parse(game.Run("GameController.GetStars " + s))));
            }
        }
    }
}
