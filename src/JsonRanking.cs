/*
 * Target for the ranking response parsed in GetPlayerRanking.
 */
using System;

[Serializable]
public class JsonRanking
{
    public int ranking;
}
