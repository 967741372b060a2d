/*
 * Singleton that serves shared record balancing data: a drop rate and per-type stats for each
 * rarity, plus two editable description texts. Each lookup first matches the record's rarity, then
 * its type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecordValues : Singleton<RecordValues>
{
    [SerializeField] [TextArea] private string _descriptionClub;
    [SerializeField] [TextArea] private string _descriptionRadio;

    [SerializeField] private List<RecordSetups> _recordStatValues;

    public string DescriptionClub => _descriptionClub;

    public string DescriptionRadio => _descriptionRadio;

    [Serializable]
    public class RecordStats
    {
        public Constants.RecordTypes RecordType;
        public float Impact;
        public float Reach;
        public int Price;
    }

    [Serializable]
    private class RecordSetups
    {
        public Constants.RecordRarity RecordRarity;
        public int DropRatePercentage;
        public List<RecordStats> RecordStatses;
    }

    /// <summary>
    /// Returns null when no stats entry matches the type. When no setup matches the rarity, Find
    /// returns null and the chained member access throws a NullReferenceException.
    /// </summary>
    public RecordStats GetRecordStats(RecordCommonScriptableObject record)
    {
        return _recordStatValues.Find(x => x.RecordRarity == record.RecordRarity).RecordStatses
            .Find(y => y.RecordType == record.RecordType);
    }

    /// <summary>
    /// Uses the same rarity lookup as above, so a rarity with no configured entry throws instead of
    /// yielding a default rate.
    /// </summary>
    public int GetRecordDropRatePercentage(RecordCommonScriptableObject record)
    {
        return _recordStatValues.Find(x => x.RecordRarity == record.RecordRarity).DropRatePercentage;
    }
}
