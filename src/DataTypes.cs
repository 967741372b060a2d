/*
 * Serializable, data-only classes for saved game state: bag slots, daily deal lists with the date
 * they were saved, gig results, the player profile, store entries, level unlock timers and
 * per-record upgrade progress. Their only defaults are four bag slots, a starting cash of 1000 and
 * a placeholder player name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BagData
{
    public int[] Records = new int[4];
}

[Serializable]
public class DailyRecordDealsData
{
    public DateTime SavedDate;
    public List<int> DailyRecordDeals = new List<int>();
    public List<int> FreebieRecords = new List<int>();
}

[Serializable]
public class GigData
{
    public int ClubId;
    public int GigId;
    public int LevelId;
    public int Score;
    public int Stars;
    public int ApiVersion;
}

[Serializable]
public class PlayerData
{
    public string Name = "DJ PlayerName";
    public int Cash = 1000;
    public int Fame;
    public int Gems;
    public List<int> RecordIDs;
    public bool TestUser;
}

[Serializable]
public class StoreItemRecordAndAmount
{
    public RecordCommonScriptableObject Record;
    public int Amount;
}

[Serializable]
public class UnlockTimerData
{
    public int LevelId;
    public DateTime UnlockStarted;
}

[Serializable]
public class UpgradeData
{
    public int RecordID;
    public int Level;
    public int OwnedCopies;
}
