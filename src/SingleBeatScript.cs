/*
 * Tints a beat block's images from a record's colours according to its rarity. Common paints every
 * listed image with the main colour. Rare paints the first image with the main colour and the
 * second with the second colour. Epic and Legendary log a warning and then run the Rare branch,
 * and any other rarity throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleBeatScript : MonoBehaviour
{
    [SerializeField] 
    private List<Image> _colorImages;

    public void SetupColors(RecordCommonScriptableObject record)
    {
        var color = record.RecordAndDancerColor.Color();

        switch (record.RecordRarity)
        {
            case Constants.RecordRarity.Common:
                foreach (Image image in _colorImages)
                {
                    // Colours are written only when they differ, which skips redundant
                    // assignments.
                    if (image.color != color)
                    {
                        image.color = color;
                    }
                }

                break;
            case Constants.RecordRarity.Rare:
                if (_colorImages[0].color != color)
                {
                    _colorImages[0].color = color;
                }

                // Rare, Epic and Legendary all reach this cast, so each such record must be a
                // RecordRareScriptableObject, and _colorImages needs at least two entries.
                color = ((RecordRareScriptableObject) record).SecondRecordAndDancerColor.Color();
                
                if (_colorImages[1].color != color)
                {
                    _colorImages[1].color = color;
                }
                
                break;
            
            case Constants.RecordRarity.Epic:
                Debug.LogWarning("Epic records not supported by Beat Blocks");
                goto case Constants.RecordRarity.Rare;
            case Constants.RecordRarity.Legendary:
                Debug.LogWarning("Legendary records not supported by Beat Blocks");
                goto case Constants.RecordRarity.Rare;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
