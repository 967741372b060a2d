using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the record collection.
/// </summary>
public class CollectionPageScript : MonoBehaviour
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private int _recordsPerPage = 12;

    /// <summary>
    /// Takes up to a page of records off the queue, an item each, and returns the rest.
    /// </summary>
    public Queue<RecordCommonScriptableObject> PopulatePage(Queue<RecordCommonScriptableObject> records)
    {
        for (var i = 0; i < _recordsPerPage && records.Count > 0; i++)
        {
            var item = Instantiate(_itemPrefab, transform).GetComponent<CollectionItemScript>();
            item.Record = Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(records.Dequeue());
        }

        return records;
    }
}
