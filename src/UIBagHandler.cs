/*
 * Fills a bag panel with one item per slot from a list of record definitions and shows how many
 * slots hold a record. Each PopulateBag call destroys the items from the previous call before
 * building new ones. The clickable-indicator methods then act on the current items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBagHandler : MonoBehaviour
{
    [SerializeField] private GameObject _itemPrefab;
    [SerializeField] private int _bagSize = 4;
    [SerializeField] private Text _fillmentText;

    private int _bagIndex;
    public int BagIndex => _bagIndex;

    private List<GameObject> _itemsList = new List<GameObject>();
    private List<CollectionItemScript> _recordList = new List<CollectionItemScript>();

    public void PopulateBag(RecordCommonScriptableObject[] recordCommonList, int bagIndex)
    {
        // Old items are destroyed and both lists cleared, so repeated calls do not stack items.
        if (_itemsList.Count > 0)
        {
            foreach (var item in _itemsList)
            {
                Destroy(item);
            }

            _itemsList.Clear();
            _recordList.Clear();
        }

        int populatedCount = 0;
        
        // One item is made per slot, so recordCommonList needs at least _bagSize entries; a null
        // entry still gets an item, with the null Record that GetUpgradeableRecord returns.
        for (var i = 0; i < _bagSize; i++)
        {
            var recordObject = Instantiate(_itemPrefab, transform);
            
            var item = recordObject.GetComponent<CollectionItemScript>();
            
            item.Record = Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(recordCommonList[i]);
            
            item.InBag = true;
            
            _recordList.Add(item);
            
            _itemsList.Add(item.gameObject);
            
            if (recordCommonList[i] != null)
            {
                populatedCount++;
            }
        }
        
        // For example, two filled slots out of four give "Max:" followed by a line break and
        // "2/4".
        _fillmentText.text = "Max:\n"+ populatedCount +"/"+_bagSize;
        
        _bagIndex = bagIndex;
    }

    public void ShowClickableIndicators()
    {
        foreach (var record in _recordList)
        {
            record.ShowClickableIndication();
        }
    }
    
    public void HideClickableIndicators()
    {
        foreach (var record in _recordList)
        {
            record.HideClickableIndication();
        }
    }
}
