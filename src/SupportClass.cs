/*
 * Shared extension helpers. They cover time formatting, an in-place Fisher-Yates shuffle that uses
 * a per-thread Random, enum-to-colour and enum-to-description lookups, rounding to tens, colour
 * blending and hex output, record colour checks and a generic clamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public static class SupportClass
{
    /// <summary>
    /// Uses only the Minutes and Seconds parts, not total minutes, so 1h 5m 7s gives "5:07". The
    /// minutes have no leading zero.
    /// </summary>
    public static string GetTimeMinutesSecondsAsString(this TimeSpan timeSpan)
    {
        return $"{timeSpan.Minutes:#0}:{timeSpan.Seconds:00}";
    }

    /// <summary>
    /// Uses the Hours part only, so whole days are dropped: 1d 2h 5m gives "2h 05min". Unlike the
    /// minutes helper, this is not an extension method.
    /// </summary>
    public static string GetTimeHoursMinutesAsString(TimeSpan timeSpan)
    {
        return $"{timeSpan.Hours:#0}h {timeSpan.Minutes:00}min";
    }
    
    // Fisher Yates shuffle
    public static void Shuffle<T>(this IList<T> list)
    {
        // Walks n down from the last index and swaps position n with a random index in 0..n
        // inclusive. Lists with zero or one element are left unchanged.
        int n = list.Count;
        
        while (n > 1)
        {
            n--;
            int k = ThreadSafeRandom.ThisThreadsRandom.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Maps each colour enum value to its Constants colour. Any other value throws.
    /// </summary>
    public static Color32 Color(this Constants.RecordAndDancerColors color)
    {
        switch (color)
        {
            case Constants.RecordAndDancerColors.Blue:
                return Constants.BlueColor;
            case Constants.RecordAndDancerColors.Yellow:
                return Constants.YellowColor;
            case Constants.RecordAndDancerColors.Pink:
                return Constants.PinkColor;
            case Constants.RecordAndDancerColors.Cyan:
                return Constants.CyanColor;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Crossover records have no description and return an empty string. Unknown types throw.
    /// </summary>
    public static string RecordTypeDescription(this Constants.RecordTypes recordType)
    {
        switch (recordType)
        {
            case Constants.RecordTypes.Club:
                return RecordValues.Instance.DescriptionClub;
            case Constants.RecordTypes.Radio:
                return RecordValues.Instance.DescriptionRadio;
            case Constants.RecordTypes.Crossover:
                return string.Empty;
            default:
                throw new ArgumentOutOfRangeException(nameof(recordType), recordType, null);
        }
    }

    /// <summary>
    /// Math.Floor rounds toward negative infinity, so 27 gives 20 and -3 gives -10. CeilingToTen
    /// gives 30 for 21 and 0 for -7.
    /// </summary>
    public static int FloorToTen(this int value)
    {
        return (int) Math.Floor(value / 10.0) * 10;
    }

    public static int CeilingToTen(this int value)
    {
        return (int) Math.Ceiling(value / 10.0) * 10;
    }
    
    /// <summary>
    /// The percentage is clamped to 0..100 and used as the Lerp factor toward black, so 25 moves a
    /// quarter of the way. Black has full alpha, so a translucent colour also becomes more opaque,
    /// and Lighten does the same toward white.
    /// </summary>
    public static Color32 Darken(this Color32 color, int percentage)
    {
        percentage = Mathf.Clamp(percentage, 0, 100);
        return UnityEngine.Color.Lerp(color, UnityEngine.Color.black, percentage / 100f);
    }
    
    public static Color32 Lighten(this Color32 color, int percentage)
    {
        percentage = Mathf.Clamp(percentage, 0, 100);
        return UnityEngine.Color.Lerp(color, UnityEngine.Color.white, percentage / 100f);
    }
    
    /// <summary>
    /// Checks one, two, three or four colour slots by rarity, after casting to that rarity's
    /// subclass. The cast throws if the object's type does not match its rarity. An unhandled
    /// rarity returns false.
    /// </summary>
    public static bool ContainsColor(this RecordCommonScriptableObject record, Constants.RecordAndDancerColors colorContained)
    {
        switch (record.RecordRarity)
        {
            case Constants.RecordRarity.Common:
                return record.RecordAndDancerColor == colorContained;
            case Constants.RecordRarity.Rare:
                RecordRareScriptableObject rareRecord = (RecordRareScriptableObject) record;
                return rareRecord.RecordAndDancerColor == colorContained
                       || rareRecord.SecondRecordAndDancerColor == colorContained;
            case Constants.RecordRarity.Epic:
                RecordEpicScriptableObject epicRecord = (RecordEpicScriptableObject) record;
                return epicRecord.RecordAndDancerColor == colorContained
                       || epicRecord.SecondRecordAndDancerColor == colorContained
                       || epicRecord.ThirdRecordAndDancerColor == colorContained;
            case Constants.RecordRarity.Legendary:
                RecordLegendaryScriptableObject legendaryRecord = (RecordLegendaryScriptableObject) record;
                return legendaryRecord.RecordAndDancerColor == colorContained
                       || legendaryRecord.SecondRecordAndDancerColor == colorContained
                       || legendaryRecord.ThirdRecordAndDancerColor == colorContained
                       || legendaryRecord.FourthRecordAndDancerColor == colorContained;
            default:
                return false;
        }
    }

    /// <summary>
    /// Output is "#" followed by RGBA hex, so opaque red gives "#FF0000FF".
    /// </summary>
    public static string ToHex(this Color32 color)
    {
        return "#" + ColorUtility.ToHtmlStringRGBA(color);
    }
    
    /// <summary>
    /// Returns min below the range, max above it, and the value otherwise; for example, 5.Clamp(0,
    /// 3) gives 3.
    /// </summary>
    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T> {
        if (val.CompareTo(min) < 0) return min;
        return val.CompareTo(max) > 0 ? max : val;
    }
}
