using System;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class DatabaseHandlerTests
{
    private static GigSetupSciptableObject Gig
    {
        get { return GigSetupHandler.Instance.Gigs[0]; }
    }

    private static GigData Data(int score)
    {
        // Builds a one-star score for the first gig, stamped with the handler's current
        // ApiVersion, so a version refusal appears only where a test changes that field.
        return new GigData { ClubId = Gig.ClubSetup.ClubId, GigId = Gig.GigId, LevelId = Gig.LevelId, Score = score, Stars = 1, ApiVersion = DatabaseHandler.Instance.ApiVersion };
    }

    private static T Await<T>(GameRun game, Task<T> task)
    {
        // Runs at most 20 half-second waits, ten game seconds, because the request finishes inside
        // the game loop. GetResult rethrows a faulted task's exception for Assert.Throws.
        for (int i = 0; i < 20 && !task.IsCompleted; i++) game.Run("wait 0.5");
        Assert.True(task.IsCompleted, "the request never finished");
        return task.GetAwaiter().GetResult();
    }

    [Fact]
    public void TheCacheAnswersPerLevelWithoutTheServerAndAForcedRefreshAsksIt()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12");
            Assert.Empty(Await(game, DatabaseHandler.Instance.GetTopScores(Gig)));
            // Once this level's first answer is cached, a second request succeeds with no server.
            // A forced refresh fails, and so does another level's first request.
            WWW.Server = null;
            Assert.Empty(Await(game, DatabaseHandler.Instance.GetTopScores(Gig)));
            Assert.Throws<Exception>(() => Await(game, DatabaseHandler.Instance.GetTopScores(Gig, true)));
            Assert.Throws<Exception>(() => Await(game, DatabaseHandler.Instance.GetTopScores(GigSetupHandler.Instance.Gigs[1])));
        }
    }

    [Fact]
    public void AWrongApiVersionIsRefusedAndATestUserNeverPosts()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12");
            GigData old = Data(10);
            old.ApiVersion = 1;
            var e = Assert.Throws<Exception>(() => Await(game, DatabaseHandler.Instance.GetPlayerRanking(old)));
            Assert.Equal("Wrong Api version!", e.Message);

            // A score posted as the test player never reaches the server, so a forced read still
            // finds the board empty.
            GameDataHandler.Instance.SetToTestPlayer();
            DatabaseHandler.Instance.PostHighscore(Data(5000), Constants.DifficultyLevel.Hard, Gig);
            game.Run("wait 3");
            Assert.Empty(Await(game, DatabaseHandler.Instance.GetTopScores(Gig, true)));
        }
    }

    [Fact]
    public void NoTokenGivesTokenNotAvailableAndAFailedPostIsRetried()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12");
            WWW.Server = null;
            DatabaseHandler.Instance.PostHighscore(Data(777), Constants.DifficultyLevel.Normal, Gig);
            game.Run("wait 3");
            // The post made while cut off is retried: once the server is installed again, within
            // the 21-second wait, its 777 heads the board.
            GameServer.LeaderboardServer.Install();
            game.Run("wait 21");
            Assert.Equal(777, Await(game, DatabaseHandler.Instance.GetTopScores(Gig, true))[0].score);

            // An empty token, with the Firebase controller destroyed, leaves nothing to fetch a
            // new one, so the request fails with that message.
            GameRun.Field(DatabaseHandler.Instance, "_token", "");
            UnityEngine.Object.Destroy(FirebaseController.Instance.gameObject);
            game.Run("wait 0.1");
            var e = Assert.Throws<Exception>(() => Await(game, DatabaseHandler.Instance.GetTopScores(Gig, true)));
            Assert.Equal("Token not available!", e.Message);
        }
    }
}
