/*
 * Fills a gig button's leaderboard. Rows 0 to 2 get the global top scores, and row 3 gets the
 * player's saved score and then the player's ranking. Each of the two async fills has its own busy
 * flag, so a call made while that fill is still fetching is dropped, not queued. Exceptions are
 * logged as warnings.
 */
using UnityEngine;

public class GigButtonLeaderBoardScript : MonoBehaviour
{
    [SerializeField] private ScoreRowScript[] scoreRowScripts;

    private bool _fetchingData;
    private bool _fetchingRanking;

    public void SetupRows(GigSetupSciptableObject gigSetup)
    {
        SetupTop3Rows(gigSetup);
        SetupPlayerRow(gigSetup);
    }

    private async void SetupTop3Rows(GigSetupSciptableObject gigSetup)
    {
        if (_fetchingData)
        {
            return;
        }

        _fetchingData = true;
        try
        {
            var scores = await DatabaseHandler.Instance.GetTopScores(gigSetup);

            // Clamp gives the smaller of 3 and the score count, so with 2 scores only rows 0 and 1
            // are filled and row 2 keeps its old content.
            for (int i = 0; i < Mathf.Clamp(3, 0, scores.Length); i++)
            {
                scoreRowScripts[i].SetupRow(scores[i]);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }
        
        _fetchingData = false;
    }

    private async void SetupPlayerRow(GigSetupSciptableObject gigSetup)
    {
        if (_fetchingRanking)
        {
            return;
        }

        _fetchingRanking = true;

        try
        {
            var gigData = GameDataHandler.Instance.GetSavedGigData(gigSetup);
            // There is no score - no need to continue
            if (gigData == null)
            {
                // The flag is cleared here because this return skips the reset at the end of the
                // method.
                _fetchingRanking = false;
                return;
            }

            // A score saved under a different API version is shown as 0.
            var score = gigData.ApiVersion == DatabaseHandler.Instance.ApiVersion ? gigData.Score : 0;

            var leaderboardScoreUnit = new LeaderboardScoreUnit
            {
                score = score,
                gig_id = (byte)gigSetup.GigId,
                club_id = (byte)gigSetup.ClubSetup.ClubId,

                smileys = (byte)gigData.Stars,

                player = new LeaderboardPlayer
                {
                    nick = GameDataHandler.Instance.PlayerData.Name
                }
            };

            // The row appears with the score first, and the ranking is filled in only after the
            // second request returns.
            scoreRowScripts[3].SetupRow(leaderboardScoreUnit);
            int ranking = await DatabaseHandler.Instance.GetPlayerRanking(gigData);
            scoreRowScripts[3].SetRanking(ranking);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
        }

        _fetchingRanking = false;
    }
}
