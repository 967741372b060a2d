/*
 * Writes one leaderboard row: the rank with a trailing dot, the nickname, the score, and the
 * smiley count shown as enabled images.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GigEndLeaderboardRowScript : MonoBehaviour
{
    [SerializeField] private TMP_Text rankText;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text scoreText;
    [SerializeField] private Image[] smileys;

    public void SetupRow(LeaderboardScoreUnit scoreUnit, int ranking)
    {
        rankText.text = ranking + ".";
        nameText.text = scoreUnit.player.nick;
        scoreText.text = scoreUnit.score.ToString();

        // Only images up to the count are enabled, so a smiley value of 2 turns on images 0 and 1
        // and leaves the others unchanged.
        for (int i = 0; i < scoreUnit.smileys; i++)
        {
            smileys[i].enabled = true;
        }
    }
}
