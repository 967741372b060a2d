/*
 * Epic record asset that adds a third color to the rare record and sets its rarity to Epic when
 * constructed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Record/Epic", fileName = "RecordEpic_ArtistTitle")]
public class RecordEpicScriptableObject : RecordRareScriptableObject
{
    public Constants.RecordAndDancerColors ThirdRecordAndDancerColor;

    public RecordEpicScriptableObject()
    {
        RecordRarity = Constants.RecordRarity.Epic;
    }
}
