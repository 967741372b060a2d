/*
 * Holds the bag layout as a list of four-slot record arrays. The list is loaded from
 * GameDataHandler on Start, or on the first request if that comes earlier, and the whole list is
 * saved after each change. InsertRecord first clears the record from every slot, so afterwards it
 * sits in one slot only. While a tutorial controller exists, GetRecordBags returns an empty list,
 * so no records are spawned.
 */
using System.Collections.Generic;

public class RecordBagSetup : Singleton<RecordBagSetup>
{
    /// <summary>
    /// Two empty four-slot bags, used until LoadBags replaces the list.
    /// </summary>
    private List<RecordCommonScriptableObject[]> _recordBags = new List<RecordCommonScriptableObject[]>
    {
        new RecordCommonScriptableObject[4],
        new RecordCommonScriptableObject[4]
    };
    private bool _bagsLoaded;

    /// <summary>
    /// Reads the length of the first bag only.
    /// </summary>
    public int BagSize => _recordBags[0].Length;

    #region Methods

    private void Start()
    {
        LoadBags();
    }

    private void LoadBags()
    {
        _recordBags = GameDataHandler.Instance.LoadRecordBags();

        _bagsLoaded = true;
    }

    public List<RecordCommonScriptableObject[]> GetRecordBags()
    {
        // When a tutorial controller is present, the bags are neither loaded nor returned.
        if (TutorialController.Instance)
            return new List<RecordCommonScriptableObject[]>();

        if (!_bagsLoaded)
            LoadBags();

        return _recordBags;
    }

    /// <summary>
    /// Null slots are copied too, so the result has one entry for every slot across all bags.
    /// </summary>
    public List<RecordCommonScriptableObject> GetRecordsInBags()
    {
        List<RecordCommonScriptableObject> records = new List<RecordCommonScriptableObject>();

        foreach (RecordCommonScriptableObject[] bagArray in _recordBags)
        {
            records.AddRange(bagArray);
        }

        return records;
    }

    public void InsertRecord(RecordCommonScriptableObject recordCommon, int bagNumber, int spot)
    {
        // Check if we have the record somewhere else in bags, removes it if we do.
        for (int i = 0; i < _recordBags.Count; i++)
        {
            for (int j = 0; j < _recordBags[i].Length; j++)
            {
                if (_recordBags[i][j] == recordCommon)
                {
                    RemoveRecord(i, j);
                }
            }
        }

        // Missing bags up to bagNumber are added as empty four-slot arrays; spot must lie within
        // the bag's length.
        if (_recordBags.Count <= bagNumber)
        {
            while (_recordBags.Count <= bagNumber)
            {
                _recordBags.Add(new RecordCommonScriptableObject[4]);
            }
        }

        _recordBags[bagNumber][spot] = recordCommon;
        GameDataHandler.Instance.SaveRecordBags(_recordBags);
    }

    public void RemoveRecord(int bagNumber, int spot)
    {
        if (_recordBags.Count <= bagNumber)
        {
            while (_recordBags.Count <= bagNumber)
            {
                _recordBags.Add(new RecordCommonScriptableObject[4]);
            }
        }

        _recordBags[bagNumber][spot] = null;

        GameDataHandler.Instance.SaveRecordBags(_recordBags);
    }

    public void RemoveSpecificRecord(RecordCommonScriptableObject recordCommon)
    {
        for (int i = 0; i < _recordBags.Count; i++)
        {
            for (int j = 0; j < _recordBags[i].Length; j++)
            {
                if (_recordBags[i][j] == recordCommon)
                {
                    RemoveRecord(i, j);
                }
            }
        }

        GameDataHandler.Instance.SaveRecordBags(_recordBags);
    }

    /// <summary>
    /// Fills the first empty slot, searching bag by bag, and saves the bags. If every slot is full
    /// the record is dropped.
    /// </summary>
    public void AddToBagIfSpace(RecordCommonScriptableObject record)
    {
        foreach (RecordCommonScriptableObject[] recordArray in _recordBags)
        {
            for (int i = 0; i < recordArray.Length; i++)
            {
                if (recordArray[i] != null)
                    continue;

                recordArray[i] = record;
                GameDataHandler.Instance.SaveRecordBags(_recordBags);
                return;
            }
        }
    }
    #endregion Methods
}
