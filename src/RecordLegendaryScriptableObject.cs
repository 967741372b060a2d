/*
 * Legendary record asset that adds a fourth color to the epic record. Its constructor runs after
 * the base constructors, so the rarity ends as Legendary.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Record/Legendary", fileName = "RecordLegendary_ArtistTitle")]
public class RecordLegendaryScriptableObject : RecordEpicScriptableObject
{
    public Constants.RecordAndDancerColors FourthRecordAndDancerColor;

    public RecordLegendaryScriptableObject()
    {
        RecordRarity = Constants.RecordRarity.Legendary;
    }
}
