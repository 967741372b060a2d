using System;
using UnityEngine;

/// <summary>
/// The game's shared enums, colours and small data classes.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Beats in one tap-to-tempo loop.
    /// </summary>
    public const int TtTLoopCount = 8;

    public static readonly Color32 BlueColor = new Color32(0, 0, 255, 255);
    public static readonly Color32 YellowColor = new Color32(255, 255, 0, 255);
    public static readonly Color32 PinkColor = new Color32(255, 105, 180, 255);
    public static readonly Color32 CyanColor = new Color32(0, 255, 255, 255);

    public static readonly Color FlashingColorRed = new Color(1f, 0f, 0f, 1f);

    /// <summary>
    /// Used as indices (dancers' textures, dance spots, dancing bars), so the values run from 0.
    /// </summary>
    public enum RecordAndDancerColors
    {
        Blue = 0,
        Yellow = 1,
        Pink = 2,
        Cyan = 3
    }

    public enum RecordRarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }

    /// <summary>
    /// Indexes UpgradeHandler's upgrade setups.
    /// </summary>
    public enum RecordTypes
    {
        Club = 0,
        Radio = 1,
        Crossover = 2
    }

    /// <summary>
    /// Club ids start at 1; club n needs FameToUnlockClubs[n - 1].
    /// </summary>
    public enum Clubs
    {
        LocalPub = 1,
        SmallClub = 2,
        WhereHaus = 3
    }

    /// <summary>
    /// Build indices of the gig scenes (0 is the hub, 4 the delay calibration, 5 the tutorial).
    /// </summary>
    public enum Scenes
    {
        LocalPub = 1,
        WhereHaus = 2,
        Free = 3
    }

    public enum DifficultyLevel
    {
        Tutorial,
        Easy,
        Normal,
        Hard
    }

    public enum LeftRight
    {
        Right,
        Left
    }

    public enum MainPlayer
    {
        Idle = 0,
        Right,
        Left
    }

    public enum SongState
    {
        Empty = 0,
        Intro,
        Main,
        Outro,
        Inactive
    }

    public enum CrossFaderState
    {
        Middle,
        Left,
        Right
    }

    public enum DancerState
    {
        Waiting = 0,
        WalkingToFloor,
        Dancing,
        Angry,
        WalkingToWall
    }

    public enum TutorialStages
    {
        Mixing,
        FloorAction,
        FirstGig,
        Menus,
        Complete
    }

    public enum StoreItemTypes
    {
        Record,
        CashFromGems,
        GemsFromIAP,
        Freebie,
        BundleIAP
    }

    public enum CurrencyTypes
    {
        Cash,
        Gems,
        IAP,
        VideoAd
    }

    public enum AdPlacementTypes
    {
        Cash,
        Gems,
        Record,
        DoubleCash
    }

    public enum GemRewardTypes
    {
        FacebookLike
    }

    /// <summary>
    /// A record with its saved upgrade state and the multipliers of its record type.
    /// </summary>
    [Serializable]
    public class UpgradeableRecord
    {
        public RecordCommonScriptableObject Record;
        public UpgradeData UpgradeData;
        public UpgradeValuesScriptableObject UpgradeMultipliers;
    }

    /// <summary>
    /// How many dancers of one colour a gig starts with.
    /// </summary>
    [Serializable]
    public class DancerInit
    {
        public RecordAndDancerColors Colors;
        public int Amount = 1;
    }
}
