/*
 * Store item asset that wraps a record's shared data; its constructor sets the item type to
 * Record.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Store Item/Record", fileName = "StoreItemRecord_ArtistTitle")]
public class StoreItemRecordScriptableObject : StoreItemScriptableObject
{
    [Header("Record")]
    public RecordCommonScriptableObject RecordData = null;


    public StoreItemRecordScriptableObject()
    {
        StoreItemType = Constants.StoreItemTypes.Record;
    }
}
