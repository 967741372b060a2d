/*
 * Rare record asset that adds a second color to the common record, and its constructor overrides
 * the non-serialized rarity to Rare.
 */
using SonicBloom.Koreo;
using UnityEngine;

[CreateAssetMenu(menuName = "Record/Rare", fileName = "RecordRare_ArtistTitle")]
public class RecordRareScriptableObject : RecordCommonScriptableObject
{
    public Constants.RecordAndDancerColors SecondRecordAndDancerColor;

    public RecordRareScriptableObject()
    {
        RecordRarity = Constants.RecordRarity.Rare;
    }
}
