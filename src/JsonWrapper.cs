/*
 * Lets JsonUtility parse the wrapped top-score array in GetTopScores.
 */
using System;

[Serializable]
public class JsonWrapper
{
    public LeaderboardScoreUnit[] scoreUnits;
}
