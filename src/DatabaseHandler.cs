/*
 * Talks to a remote leaderboard service over HTTP GET requests. It reads top scores, a player's
 * ranking and nearby rivals, and it posts scores and the player's name. Every request first gets
 * an auth token through CheckToken, which keeps the token after its first success. Top scores and
 * rankings are cached in dictionaries and reused unless forceUpdate is set, and a successful score
 * post refreshes both caches. Posting and user updates run as fire-and-forget loops that retry
 * every 20 seconds until their attempt budget runs out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class DatabaseHandler : Singleton<DatabaseHandler>
{
    /// <summary>
    /// Top-score arrays keyed by level id, filled and overwritten by GetTopScores.
    /// </summary>
    private readonly Dictionary<int, LeaderboardScoreUnit[]> _leaderboardScoresCache =
        new Dictionary<int, LeaderboardScoreUnit[]>();

    [SerializeField] private byte leaderboardSizeToLoad = 10;

    /// <summary>
    /// Rankings keyed by club and gig only. The score is not part of the key, so PostHighscore
    /// forces a refresh after a successful post.
    /// </summary>
    private readonly Dictionary<string, int> _playerRankingsCache = new Dictionary<string, int>();

    /// <summary>
    /// Stays empty until the first successful fetch and is never cleared here, so later requests
    /// reuse it.
    /// </summary>
    private string _token = string.Empty;

    /// <summary>
    /// Attempt budget shared by PostHighscore and UpdateUser. Each failure costs one attempt plus a
    /// 20-second wait, so 20 attempts mean about 400 seconds of waiting.
    /// </summary>
    [SerializeField] private byte timesToTryPost = 20;
    /// <summary>
    /// Sent as the apiv query parameter and compared with GigData.ApiVersion, so data saved under
    /// another version is not used.
    /// </summary>
    [SerializeField] private byte apiVersion = 2;

    public byte ApiVersion => apiVersion;

    private async Task CheckToken()
    {
        // A token is requested only when none is held. On failure the original message is replaced
        // by a generic one and _token stays empty, so the next call tries again.
        if (string.IsNullOrEmpty(_token))
            try
            {
                _token = await Singleton<FirebaseController>.Instance.GetToken();
            }
            catch (Exception)
            {
                throw new Exception("Token not available!");
            }
    }


    //Get Top Scores:
    public async Task<LeaderboardScoreUnit[]> GetTopScores(GigSetupSciptableObject gigSetup, bool forceUpdate = false)
    {
        var levelId = gigSetup.LevelId;
        // The cached array instance itself is returned, with no request made.
        if (!forceUpdate && _leaderboardScoresCache.ContainsKey(levelId))
            return _leaderboardScoresCache[levelId];

        await CheckToken();

        var www = new WWW(
            $"https://api.game-server.example/api/getLeaderboard/{gigSetup.GigId}/{gigSetup.ClubSetup.ClubId}/{leaderboardSizeToLoad}?apiv={apiVersion}&token={_token}");

        await www;
        if (!string.IsNullOrEmpty(www.error)) throw new Exception(www.error);

        // JsonUtility cannot parse a top-level JSON array, so the array is wrapped in an object
        // whose field name matches JsonWrapper.scoreUnits; for example "[{...},{...}]" becomes
        // {"scoreUnits":[{...},{...}]}.
        var result = "{\"scoreUnits\":" + www.text + "}";
        var jsonWrapper = JsonUtility.FromJson<JsonWrapper>(result);

        var tempLeaderboardScores = jsonWrapper.scoreUnits;


        // Inserts or overwrites, so a forced update replaces the cached array.
        if (!_leaderboardScoresCache.ContainsKey(levelId))
            _leaderboardScoresCache.Add(levelId, tempLeaderboardScores);
        else
            _leaderboardScoresCache[levelId] = tempLeaderboardScores;
        Debug.Log("Fetching Scores Success");
        return tempLeaderboardScores;
    }

    public async Task<int> GetPlayerRanking(GigData gigData, bool forceUpdate = false)
    {
        // A version mismatch throws before the cache is checked.
        if (gigData.ApiVersion != apiVersion)
        {
            throw new Exception("Wrong Api version!");
        }

        // For example, club 3 and gig 7 give the key "3_7".
        var keyValue = gigData.ClubId + "_" + gigData.GigId;
        if (!forceUpdate && _playerRankingsCache.ContainsKey(keyValue))
        {
            return _playerRankingsCache[keyValue];
        }

        await CheckToken();

        var www = new WWW(
            $"https://api.game-server.example/api/getRanking/{gigData.Score}/{gigData.GigId}/{gigData.ClubId}?apiv={apiVersion}&token={_token}");

        await www;
        if (!string.IsNullOrEmpty(www.error)) throw new Exception(www.error);

        // The response is expected to be an object with a single ranking field.
        var tempRanking = JsonUtility.FromJson<JsonRanking>(www.text).ranking;


        if (!_playerRankingsCache.ContainsKey(keyValue))
            _playerRankingsCache.Add(keyValue, tempRanking);
        else
            _playerRankingsCache[keyValue] = tempRanking;
        Debug.Log("Fetching Ranking Success: " + tempRanking);
        return tempRanking;
    }

    public async Task<LeaderboardRivals> GetPlayerRivals(GigData gigData, int count)
    {
        if (gigData.ApiVersion != apiVersion)
        {
            throw new Exception("Wrong Api version!");
        }

        // Rivals are never cached, so every call makes a request.
        await CheckToken();

        var www = new WWW(
            $"https://api.game-server.example/api/getRivals/{gigData.GigId}/{gigData.ClubId}/{gigData.Score}/{count}/{count}?apiv={apiVersion}&token={_token}");

        await www;
        if (!string.IsNullOrEmpty(www.error)) throw new Exception(www.error);

        return JsonUtility.FromJson<LeaderboardRivals>(www.text);
    }

    //Post Score:
    public async void PostHighscore(GigData gigData, Constants.DifficultyLevel difficultyLevel,
        GigSetupSciptableObject gigSetup)
    {
        // Test users never post, so debug edits to player data stay off the leaderboard.
        if (Singleton<GameDataHandler>.Instance.PlayerData.TestUser)
            return;

        // Unlike the getters, a version mismatch here returns quietly instead of throwing.
        if (gigData.ApiVersion != apiVersion)
        {
            return;
        }

        byte timesTried = timesToTryPost;
        // Tells a failed post apart from a failed cache refresh after a post that succeeded.
        bool posted = false;

        while (true)
            try
            {
                await CheckToken();

                var url =
                    $"https://api.game-server.example/api/postScore/{gigData.Score}/{gigData.GigId}/{gigData.ClubId}/{(int) difficultyLevel}/{gigData.Stars}?apiv={apiVersion}&token={_token}";

                var www = new WWW(url);
                await www;

                if (!string.IsNullOrEmpty(www.error)) throw new Exception(www.error);

                Debug.Log("Post success: " + www.text);
                posted = true;
                // Refreshes both caches so the new score shows right away; a failure here ends the
                // loop without posting the score again.
                await GetTopScores(gigSetup, true);
                await GetPlayerRanking(gigData, true);
                break;
            }
            catch (Exception exception)
            {
                if (posted)
                    break;
                // The counter drops before the wait, so the last failure still waits 20 seconds
                // before leaving. If timesToTryPost is 0, the byte wraps to 255 and the loop keeps
                // retrying.
                timesTried--;
                Debug.Log("Post failed: " + exception.Message);
                await new WaitForSeconds(20);
                if (timesTried <= 0)
                    break;
            }
    }

    //Update User:
    public async void UpdateUser()
    {
        byte timesTried = timesToTryPost;

        while (true)
            try
            {
                await CheckToken();

                // The name is percent-escaped so spaces and slashes stay inside one path segment.
                var url =
                    $"https://api.game-server.example/api/updateUser/{Uri.EscapeDataString(Singleton<GameDataHandler>.Instance.PlayerData.Name)}?apiv={apiVersion}&token={_token}";

                var www = new WWW(url);
                await www;

                if (!string.IsNullOrEmpty(www.error)) throw new Exception(www.error);

                Debug.Log("UpdateUser success: " + www.text);
                break;
            }
            catch (Exception exception)
            {
                // Uses the same retry scheme as PostHighscore; there is no later step whose
                // failure needs to be told apart.
                timesTried--;
                Debug.Log("UpdateUser failed: " + exception.Message);
                await new WaitForSeconds(20);
                if (timesTried <= 0)
                    break;
            }
    }
}
