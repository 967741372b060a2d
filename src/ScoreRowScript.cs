/*
 * Fills one leaderboard row from a score entry: the rank text, the player's nick, the score, and a
 * number of visible smiley images.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreRowScript : MonoBehaviour
{
    [SerializeField] private TMP_Text positionText;
    [SerializeField] private TMP_Text playerNameText;
    [SerializeField] private TMP_Text scoreText;
    [SerializeField] private Image[] smileys;

    public void SetRanking(int position)
    {
        positionText.text = position + ".";
    }

    public void SetupRow(LeaderboardScoreUnit scoreUnit)
    {
        playerNameText.text = scoreUnit.player.nick;
        scoreText.text = scoreUnit.score.ToString();
        // Hides every smiley first, so a reused row never keeps icons left from an earlier entry.
        foreach (var smiley in smileys)
        {
            smiley.enabled = false;
        }

        // Shows the first N images. A count larger than the array length throws an
        // IndexOutOfRangeException.
        for (var i = 0; i < scoreUnit.smileys; i++)
        {
            smileys[i].enabled = true;
        }
    }
}
