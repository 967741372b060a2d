/*
 * Builds the end-of-gig leaderboard. It fetches the top scores, reads the player's saved gig data
 * and fetches the rivals next to the player. Rows 0 to 2 always show the top three. When the
 * player's rank fits within the row count, the remaining rows continue the top list. Otherwise
 * rows 3 to 5 show the player between neighbours. Any exception is logged by message only.
 */
using UnityEngine;

public class GigEndLeaderboardHandler : MonoBehaviour
{
    [SerializeField] private GigEndLeaderboardRowScript[] rowScripts;

    private void OnEnable()
    {
        // The serialized array is replaced by the child row components each time the object is
        // enabled.
        rowScripts = GetComponentsInChildren<GigEndLeaderboardRowScript>();
    }

    public async void ShowLeaderboard(GigSetupSciptableObject gigSetup)
    {
        try
        {
            var scores = await DatabaseHandler.Instance.GetTopScores(gigSetup, true);

            var gigData = GameDataHandler.Instance.GetSavedGigData(gigSetup);
            // Without saved data nothing is drawn, not even the top scores that were already
            // fetched.
            if (gigData == null)
            {
                return;
            }

            // A score saved under an older or different API version is shown as 0.
            var score = gigData.ApiVersion == DatabaseHandler.Instance.ApiVersion ? gigData.Score : 0;

            var rivals = await DatabaseHandler.Instance.GetPlayerRivals(gigData, 1);

            for (int i = 0; i < 3; i++)
            {
                if (i >= scores.Length)
                {
                    break;
                }

                // The displayed rank is the index plus one, so row 0 shows "1.".
                rowScripts[i].SetupRow(scores[i], i + 1);
            }

            // For example, with 6 rows and the player ranked 5th, rows 3 to 5 show ranks 4 to 6
            // from the top list, which includes the player.
            if (rivals.ranking <= rowScripts.Length)
            {
                for (int i = 3; i < rowScripts.Length; i++)
                {
                    if (i >= scores.Length)
                    {
                        break;
                    }
                    rowScripts[i].SetupRow(scores[i], i + 1);
                }
            }
            else
            {
                // Rows 3 to 5 show the rival directly above, the player, then the rival directly
                // below; this branch needs at least six rows and a non-empty higher array, and row 5
                // stays as it was when no one ranks below.
                rowScripts[3].SetupRow(rivals.higher[rivals.higher.Length - 1], rivals.ranking - 1);
                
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

                rowScripts[4].SetupRow(leaderboardScoreUnit, rivals.ranking);
                if (rivals.lower.Length > 0) rowScripts[5].SetupRow(rivals.lower[0], rivals.ranking + 1);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("Leaderboard setup failed: " + e.Message);
        }
    }
}
