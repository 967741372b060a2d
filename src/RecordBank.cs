/*
 * Serves the inspector-assigned record array: lookups by ID or by rarity, and timing figures read
 * from the first record's first song. GetRecordByID returns null when no record has the ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecordBank : Singleton<RecordBank>
{
    #region Fields
    [SerializeField] private RecordCommonScriptableObject[] _records;
    #endregion

    #region Methods
    public RecordCommonScriptableObject[] GetRecords()
    {
        return _records;
    }

    public int GetRecordsCount()
    {
        return _records.Length;
    }

    public float GetRecordLength()
    {
        // The length, sample count and beat gap all read record zero, so the array must not be
        // empty.
        return _records[0].Song[0].SourceClip.length;
    }

    public int GetRecordSampleLength()
    {
        return _records[0].Song[0].SourceClip.samples;
    }

    public int GetRecordDelta()
    {
        // Start of the second event in the sheet music: the gap between beats, as the first starts at sample zero
        return _records[0].Song[0].GetTrackAtIndex(0).GetAllEvents()[1].StartSample;
    }

    public RecordCommonScriptableObject GetRecordByID(int recordId)
    {
        return _records.FirstOrDefault(record => record.RecordID == recordId);
    }

    public List<RecordCommonScriptableObject> GetRecordsByRarity(Constants.RecordRarity recordRarity)
    {
        return _records.Where(record => record.RecordRarity == recordRarity).ToList();
    }
    #endregion Methods
}
