/*
 * Serializable data shapes for leaderboards: a score entry with its player, and a rival set around
 * a ranking holding higher and lower entries.
 */
using System;

[Serializable]
public class LeaderboardScoreUnit
{
	public byte smileys;
	public int score;
	public byte difficulty;
	public byte club_id;
	public byte gig_id;
	public LeaderboardPlayer player;
}

[Serializable]
public class LeaderboardRivals
{
	public int ranking;
	public LeaderboardScoreUnit[] higher;
	public LeaderboardScoreUnit[] lower;
}

[Serializable]
public class LeaderboardPlayer
{
	public string nick;
}
