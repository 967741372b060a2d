/*
 * Reports player actions to three analytics backends at once: Unity Analytics through
 * AnalyticsEvent, Firebase Analytics, and Facebook App Events. Each public event method builds its
 * parameters from its arguments and sends one event to each backend. Usually the event name and
 * keys are the same everywhere, but a few methods use a backend's standard level, ad, tutorial or
 * currency event instead. GigEnd and GemsToCashBought also call CashGained, and GigEnd also calls
 * FameGained, so one call can yield several events per backend. Awake starts the Facebook SDK that
 * the FB calls use, and the class keeps no fields besides its constants.
 */
using System.Collections.Generic;
using Facebook.Unity;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;

//Analytics Handler script
public class AnalyticsHandler : Singleton<AnalyticsHandler>
{
    //Custom Event Parameter keys
    private const string TimesKey      = "times";
    /// <summary>
    /// The same key strings are used in the Unity, Firebase and Facebook payloads, so one name
    /// carries the same value everywhere. In a few events, Firebase's built-in level and score
    /// parameters or Facebook's fb_level take the place of these keys.
    /// </summary>
    private const string AmountKey     = "amount";
    private const string StarsKey      = "stars";
    private const string CashKey       = "cash";
    private const string FameKey       = "fame";
    private const string ScoreKey      = "score";
    private const string FromKey       = "from";
    private const string TutorialSegmentKey  = "segment";
    private const string TutorialStepKey     = "step";
    private const string ResultKey     = "result";
    private const string RewardedKey   = "rewarded";
    private const string AdNetworkKey  = "ad_network";
    private const string PlacementIdKey  = "placement_id";
    private const string ItemIdKey     = "item_id";
    private const string BalanceKey    = "balance";
    private const string ItemTypeKey   = "item_type";
    private const string AdSourceKey   = "ad_source";
    private const string RecordKey     = "record";
    private const string LevelIdKey     = "level_id";
    
    //Event strings
    private const string GigStartString             = "gig_start";
    private const string GigEndString               = "gig_complete"; //we use complete not end for FB event mapping
    private const string CashGainedString           = "cash_gained";
    private const string FameGainedString           = "fame_gained";
    private const string LevelEndPremature          = "level_ended_premature";
    private const string RecordBagOpenString        = "recordbag_open";
    private const string RecordDragStartString      = "recordbag_drag_start";
    private const string RecordLoadedToPlayerString = "record_loaded_to_player";
    private const string TapToTempoSuccessString    = "taptotempo_success";
    private const string TapToTempoFailedString     = "taptotempo_failed";
    private const string TapSuccessString           = "tap_success";
    private const string TapFailedString            = "tap_failed";
    private const string HandOfGodTriggeredString   = "handofgod_triggered";
    private const string CrossFaderTappedString     = "crossfader_tapped";
    private const string OutroLoopedString          = "outro_looped";
    private const string IntroLoopedString          = "intro_looped";
    private const string RecordBoughtString         = "record_bought";
    private const string RecordRewardedString       = "record_rewarded";
    private const string MainMenuItemTappedString   = "mainmenu_item_tapped";
    private const string TutorialEventString        = "tutorial_segment_step";
    private const string AdWatchedString            = "ad_watched";
    private const string AdOfferedString            = "ad_offered";
    private const string AdBeginWatchString         = "ad_beginwatch";
    private const string GemsToCashContextString    = "gems_to_cash_store";
    private const string GemsToCashBoughtString     = "gems_to_cash_purchased";
    private const string PromoPackageOpenedString   = "promo_package_opened";
    private const string IapPurchasedString         = "iap_purchased"; 
    private const string GigendStatsStartedString   = "gigend_stats_started"; 
    private const string GigendStatsShownString     = "gigend_stats_shown"; 
    private const string GigEndScreenTappedString   = "gigend_screen_tapped"; 
    private const string GigEndAdSkippedString      = "gigend_ad_skipped"; 
    private const string FlyerUnlockedString        = "flyer_unlocked"; 
    private const string FlyerTappedString          = "flyer_tapped"; 
    private const string DifficultyChangedString    = "difficulty_changed"; 
    private const string CitySceneLoadedString      = "cityscene_loaded"; 
    
    //Custom Event Parameter Enums    
    public enum CashFrom
    {
        /// <summary>
        /// Member names are sent as data. CashGained uses ToString() as the Unity and Facebook key
        /// and as the Firebase from value, so renaming a member changes the reported strings.
        /// </summary>
        GigComplete,
        Purchase
    }
    
    /// <summary>
    /// Every ad event sends this through ToString() under ad_source, so the member names are the
    /// reported values and renaming one changes what is logged.
    /// </summary>
    public enum AdSource
    {
        Car,
        Drone,
        Freebie,
        GigEnd
    }
    
    //==================================================================================================================
    private void InitCallback ()
    {
        // FB.Init calls this when setup ends. The activation is logged only if the SDK reports
        // itself initialized; otherwise just a log line is written.
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    
    /// <summary>
    /// FB.Init takes this as its hide-Unity callback. It freezes game time while the game is hidden
    /// and sets timeScale back to exactly 1 when shown, not to any value it held before hiding.
    /// </summary>
    private void OnHideUnity (bool isGameShown)
    {
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }
    
    /// <summary>
    /// base.Awake runs first so the base class keeps its Awake behaviour. If the SDK is already
    /// initialized, only the activation is logged instead of initializing again.
    /// </summary>
    public override void  Awake ()
    {
        base.Awake ();
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }
    
    //==================================================================================================================
    #region Gig Start
    
    public void GigStart(GigSetupSciptableObject gigSetup)
    {
        //raise a Unity event.   
        AnalyticsEvent.LevelStart(gigSetup.LevelId);
        
        // Firebase gets its standard level-start event with the level parameter, while Facebook
        // gets the custom gig_start name with fb_level. The backends share the level id but not
        // the event name.
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventLevelStart, 
            FirebaseAnalytics.ParameterLevel, gigSetup.LevelId
        );
        
        FB.LogAppEvent( 
            GigStartString, 
            null, 
            new Dictionary<string, object>{{"fb_level", gigSetup.LevelId}}    
        );
    }
    
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Gig End
    
    public void GigEnd(GigData gigData, int cash, int fame)
    {
        int gigLevel = gigData.LevelId;

        // Unity receives stars, score, cash and fame as extra data on its standard LevelComplete
        // event.
        var dataParams = new Dictionary<string, object>() 
        {
            {StarsKey, gigData.Stars}, {ScoreKey, gigData.Score}, {CashKey, cash}, {FameKey, fame}
        };
        AnalyticsEvent.LevelComplete(gigLevel, dataParams);
        
        // Firebase uses its standard level-end event with its built-in level and score parameters.
        // The level id is passed as a long and the other values as ints.
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventLevelEnd,
            new Parameter(FirebaseAnalytics.ParameterLevel, (long) gigData.LevelId),
            new Parameter(StarsKey, gigData.Stars),
            new Parameter(FirebaseAnalytics.ParameterScore, gigData.Score),
            new Parameter(CashKey, cash),
            new Parameter(FameKey, fame)
        );    
        
        FB.LogAppEvent ( 
            GigEndString,
            null,
            new Dictionary<string, object>() 
            {
                {"fb_level", gigData.LevelId},{StarsKey, gigData.Stars}, 
                {ScoreKey, gigData.Score}, {CashKey, cash}, {FameKey, fame}
            }
        );
        
        // After the gig summary, the earnings are reported again as separate currency events. For
        // example, a gig paying 300 cash and 20 fame produces one gig event, one cash_gained event
        // from GigComplete and one fame_gained event in each backend. Calling CashGained or
        // FameGained separately for the same amounts would report them twice.
        CashGained(AnalyticsHandler.CashFrom.GigComplete, cash);
        FameGained(fame);
    }
    
    //------------------------------------------------------------------------------------------------------------------
    public void CashGained(AnalyticsHandler.CashFrom cashFrom, int amount)
    {
        // For Unity and Facebook, the source name itself is the key: CashFrom.Purchase with 500
        // becomes {"Purchase": 500}. Firebase instead gets its earn-virtual-currency event with
        // cash=500 and from="Purchase".
        var dataParams = new Dictionary<string, object>()
        {
            {cashFrom.ToString(), amount}
        };
        AnalyticsEvent.Custom(CashGainedString, dataParams);
        
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventEarnVirtualCurrency,
            new Parameter(CashKey, amount),
            new Parameter(FromKey, cashFrom.ToString())
        );    
        
        FB.LogAppEvent ( 
            CashGainedString,
            null,
            new Dictionary<string, object>() 
            {
                {cashFrom.ToString(), amount}
            }
        );
    }
    
    public void FameGained(int amount)
    {
        var dataParams = new Dictionary<string, object>()
        {
            {AmountKey, amount}
        };
        AnalyticsEvent.Custom(FameGainedString, dataParams);
        
        // Fame uses the same Firebase earn-virtual-currency event as CashGained. The two can only
        // be told apart by whether a fame or a cash parameter is present.
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventEarnVirtualCurrency,
            FameKey, amount
        );    
        
        // The dictionary built for Unity is reused here, so Facebook also gets the value under
        // amount.
        FB.LogAppEvent ( 
            FameGainedString,
            null,
            dataParams
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Premature Gig End
    
    public void PrematureGigExit(GigSetupSciptableObject gigSetup)
    {
        //raise a Unity event.   
        AnalyticsEvent.LevelQuit(gigSetup.LevelId);
        
        // Firebase logs this as a level-end event, the same event GigEnd uses. Here the level id
        // goes under a parameter named level_ended_premature instead of level, which is what
        // separates quits from completions there.
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventLevelEnd,
            LevelEndPremature, gigSetup.LevelId
        );
        
        FB.LogAppEvent ( 
            LevelEndPremature,
            null,
            new Dictionary<string, object>{{"fb_level", gigSetup.LevelId}}    
        );
    }
    
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Record Bag
    
    public void RecordBagOpen()
    {
        // Like the other parameterless methods that follow, this sends only the event name,
        // identical on all three backends.
        AnalyticsEvent.Custom(RecordBagOpenString);
        
        FirebaseAnalytics.LogEvent(RecordBagOpenString);
        
        FB.LogAppEvent ( 
            RecordBagOpenString
        );
    }
    
    public void RecordDragStart()
    {
        AnalyticsEvent.Custom(RecordDragStartString);
        
        FirebaseAnalytics.LogEvent(RecordDragStartString);
        
        FB.LogAppEvent ( 
            RecordDragStartString
        );
    }
    
    public void RecordLoadedToPlayer()
    {
        AnalyticsEvent.Custom(RecordLoadedToPlayerString);
        
        FirebaseAnalytics.LogEvent(RecordLoadedToPlayerString);
        
        FB.LogAppEvent ( 
            RecordLoadedToPlayerString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Tap To Tempo
    
    public void TapToTempoSuccess()
    {
        AnalyticsEvent.Custom(TapToTempoSuccessString);
        
        FirebaseAnalytics.LogEvent(TapToTempoSuccessString);
        
        FB.LogAppEvent ( 
            TapToTempoSuccessString
        );
    }

    public void TapToTempoFailed()
    {
        AnalyticsEvent.Custom(TapToTempoFailedString);
        
        FirebaseAnalytics.LogEvent(TapToTempoFailedString);
        
        FB.LogAppEvent ( 
            TapToTempoFailedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Tap On Time
    
    public void TapSuccess()
    {
        AnalyticsEvent.Custom(TapSuccessString);
        
        FirebaseAnalytics.LogEvent(TapSuccessString);
        
        FB.LogAppEvent ( 
            TapSuccessString
        );
    }

    public void TapFailed()
    {
        AnalyticsEvent.Custom(TapFailedString);
        
        FirebaseAnalytics.LogEvent(TapFailedString);
        
        FB.LogAppEvent ( 
            TapFailedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Hand of God
    public void HandOfGodTriggered()
    {
        AnalyticsEvent.Custom(HandOfGodTriggeredString);
        
        FirebaseAnalytics.LogEvent(HandOfGodTriggeredString);
        
        FB.LogAppEvent ( 
            HandOfGodTriggeredString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Crossfader
    
    public void CrossfaderTapped()
    {
        AnalyticsEvent.Custom(CrossFaderTappedString);
        
        FirebaseAnalytics.LogEvent(CrossFaderTappedString);
        
        FB.LogAppEvent ( 
            CrossFaderTappedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Track Looped
    
    public void OutroLooped(int times)
    {
        // times is sent unchanged. One dictionary serves Unity and Facebook, and Firebase gets the
        // value as a single times parameter.
        var dataParams = new Dictionary<string, object>(){{TimesKey, times}};
        AnalyticsEvent.Custom(OutroLoopedString, dataParams);
        
        FirebaseAnalytics.LogEvent(OutroLoopedString, TimesKey, times);
        
        FB.LogAppEvent ( 
            OutroLoopedString, 
            null, 
            dataParams
        );
    }

    public void IntroLooped(int times)
    {
        var dataParams = new Dictionary<string, object>(){{TimesKey, times}};
        AnalyticsEvent.Custom(IntroLoopedString, dataParams);
        
        FirebaseAnalytics.LogEvent(IntroLoopedString, TimesKey, times);
        
        FB.LogAppEvent ( 
            IntroLoopedString, 
            null, 
            dataParams
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Record Bought/Rewarded

    public void RecordBought(RecordCommonScriptableObject recordCommon)
    {
        // A null record sends nothing to any backend.
        if (recordCommon == null) return; 
        
        // Records are identified by an "Artist - SongName" string; artist "A" and song "B" give "A
        // - B". Two records with the same artist and title are therefore reported identically.
        string recordName = recordCommon.Artist + " - " + recordCommon.SongName;
        var dataParams = new Dictionary<string, object>(){{RecordKey, recordName}};
        AnalyticsEvent.Custom(RecordBoughtString, dataParams);
        FirebaseAnalytics.LogEvent(RecordBoughtString, RecordKey, recordName);
        
        FB.LogAppEvent ( 
            RecordBoughtString, 
            null, 
            dataParams
        );
    }
    
    public void RecordRewarded(RecordCommonScriptableObject recordCommon)
    {
        // Uses the same null guard and name format as RecordBought; only the event name differs.
        if (recordCommon == null) return; 

        string recordName = recordCommon.Artist + " - " + recordCommon.SongName;
        var dataParams = new Dictionary<string, object>(){{RecordKey, recordName}};
        AnalyticsEvent.Custom(RecordRewardedString, dataParams);
        FirebaseAnalytics.LogEvent(RecordRewardedString, RecordKey, recordName);
        
        FB.LogAppEvent ( 
            RecordRewardedString, 
            null, 
            dataParams
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Main Menu Button Pressed

    public void MainMenuItemTapped()
    {
        AnalyticsEvent.Custom(MainMenuItemTappedString);
        
        FirebaseAnalytics.LogEvent(MainMenuItemTappedString);
        
        FB.LogAppEvent ( 
            MainMenuItemTappedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Tutorial Events
    public void TutorialEvent(int chapter, string key)
    {
        // The step name joins the literal "Chapter", the number and the key with no separator, so
        // chapter 2 with key "Intro" gives "Chapter2Intro". Unity also receives the chapter as its
        // step index, while Firebase and Facebook only see the combined string under segment.
        string stepName = "Chapter" + chapter + key;
        AnalyticsEvent.TutorialStep(chapter, stepName);
        
        FirebaseAnalytics.LogEvent(
            TutorialEventString,
            new Parameter(TutorialSegmentKey, stepName)
        );    
        
        //No standard FB tutorial event value for segment/step so we map it to tutorial completion.
        FB.LogAppEvent ( 
            "fb_mobile_tutorial_completion", 
            null, 
            new Dictionary<string, object>(){{TutorialSegmentKey, stepName}}
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Ad Watched

    public void AdWatched(string result, bool rewarded, AdvertisingNetwork network, string placementId, AdSource adSource)
    {
        // Unity's standard AdComplete event already carries rewarded, network and placement, so
        // only result and ad source go in the extra data.
        var dataParams = new Dictionary<string, object>(){{ResultKey, result},{AdSourceKey, adSource.ToString()}};
        AnalyticsEvent.AdComplete(rewarded, network, placementId, dataParams);
        
        // Firebase receives every value as a string: rewarded becomes "True" or "False", and
        // network becomes its enum name.
        FirebaseAnalytics.LogEvent(
            AdWatchedString,
            new Parameter(ResultKey, result),
            new Parameter(RewardedKey, rewarded.ToString()),
            new Parameter(AdNetworkKey, network.ToString()),
            new Parameter(PlacementIdKey, placementId),
            new Parameter(AdSourceKey, adSource.ToString())
        );    
        
        // Unlike Firebase, Facebook gets rewarded as a bool and network as the enum value itself;
        // only the ad source is converted with ToString().
        FB.LogAppEvent ( 
            AdWatchedString, 
            null,
            new Dictionary<string, object>()
            {
                {ResultKey, result},
                {RewardedKey, rewarded},
                {AdNetworkKey, network}, 
                {PlacementIdKey, placementId},
                {AdSourceKey, adSource.ToString()}
            }
        );
    }
    
    /// <summary>
    /// Here placementId is an enum, unlike the string in AdWatched. Unity and Firebase get its name
    /// through ToString(), while Facebook receives the enum value.
    /// </summary>
    public void AdOffered(bool rewarded, AdvertisingNetwork network, AdsManager.AdPlacements placementId, AdSource adSource)
    {
        var dataParams = new Dictionary<string, object>(){{AdSourceKey, adSource.ToString()}};
        AnalyticsEvent.AdOffer(rewarded, network, placementId.ToString(), dataParams);
        
        FirebaseAnalytics.LogEvent(
            AdOfferedString,
            new Parameter(RewardedKey, rewarded.ToString()),
            new Parameter(AdNetworkKey, network.ToString()),
            new Parameter(PlacementIdKey, placementId.ToString()),
            new Parameter(AdSourceKey, adSource.ToString())
        );    
        
        FB.LogAppEvent ( 
            AdOfferedString, 
            null,
            new Dictionary<string, object>()
            {
                {RewardedKey, rewarded},
                {AdNetworkKey, network}, 
                {PlacementIdKey, placementId},
                {AdSourceKey, adSource.ToString()}
            }
        );
    }
    
    public void AdBeginWatch()
    {
        AnalyticsEvent.Custom(AdBeginWatchString);
        
        FirebaseAnalytics.LogEvent(AdBeginWatchString);
        
        FB.LogAppEvent ( 
            AdBeginWatchString
        );    
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region In-Game Currency Purchase

    public void GemsToCashBought(int amountOfCash, string itemId)
    {
        // Unity records a soft-currency acquisition in the gems_to_cash_store context, with the
        // cash balance read from the player data at call time. Whether that balance already
        // includes amountOfCash depends on whether the caller credited the cash before calling.
        // Each backend reads the balance separately.
        AnalyticsEvent.ItemAcquired(AcquisitionType.Soft, GemsToCashContextString, amountOfCash, itemId,
            Singleton<GameDataHandler>.Instance.PlayerData.Cash, CashKey);
        
        // Firebase gets the amount as a string but the balance as a number.
        FirebaseAnalytics.LogEvent(
            GemsToCashBoughtString,
            new Parameter(AmountKey, amountOfCash.ToString()),
            new Parameter(ItemIdKey, itemId),
            new Parameter(BalanceKey, Singleton<GameDataHandler>.Instance.PlayerData.Cash),
            new Parameter(ItemTypeKey, CashKey)
        );    
        
        // Here amountOfCash is passed as Facebook's value-to-sum argument rather than as a
        // dictionary entry, unlike the other Facebook calls in this class.
        FB.LogAppEvent ( 
            GemsToCashBoughtString, 
            amountOfCash,
            new Dictionary<string, object>()
            {
                {ItemIdKey, itemId},
                {BalanceKey, Singleton<GameDataHandler>.Instance.PlayerData.Cash}, 
                {ItemTypeKey, CashKey}
            }
        );  
        
        // The purchase is then also logged as a cash_gained event from Purchase, so one purchase
        // produces two events per backend.
        CashGained(AnalyticsHandler.CashFrom.Purchase, amountOfCash);
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Promo Package

    public void PromoPackageOpened()
    {
        AnalyticsEvent.Custom(PromoPackageOpenedString);
        
        FirebaseAnalytics.LogEvent(PromoPackageOpenedString);
        
        FB.LogAppEvent ( 
            PromoPackageOpenedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region IAP Purchase

    public void IapPurchased(int gigId)
    {
        // The gig id is sent under the record key in all three backends.
        var dataParams = new Dictionary<string, object>(){{RecordKey, gigId}};
        AnalyticsEvent.Custom(IapPurchasedString, dataParams);
        
        FirebaseAnalytics.LogEvent(IapPurchasedString, RecordKey, gigId);
        
        FB.LogAppEvent ( 
            IapPurchasedString, 
            null, 
            dataParams
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Gig End Screen Events

    public void GigEndStatsStarted()
    {
        AnalyticsEvent.Custom(GigendStatsStartedString);
        
        FirebaseAnalytics.LogEvent(GigendStatsStartedString);
        
        FB.LogAppEvent ( 
            GigendStatsStartedString
        );
    }

    public void GigEndStatsShown()
    {
        AnalyticsEvent.Custom(GigendStatsShownString);
        
        FirebaseAnalytics.LogEvent(GigendStatsShownString);
        
        FB.LogAppEvent ( 
            GigendStatsShownString
        );
    }

    public void GigEndScreenTapped()
    {
        AnalyticsEvent.Custom(GigEndScreenTappedString);
        
        FirebaseAnalytics.LogEvent(GigEndScreenTappedString);
        
        FB.LogAppEvent ( 
            GigEndScreenTappedString
        );
    }
    
    public void GigEndAdSkipped()
    {
        AnalyticsEvent.Custom(GigEndAdSkippedString);
        
        FirebaseAnalytics.LogEvent(GigEndAdSkippedString);
        
        FB.LogAppEvent ( 
            GigEndAdSkippedString
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------
    #region Flyer

    public void FlyerUnlocked()
    {
        AnalyticsEvent.Custom(FlyerUnlockedString);
        
        FirebaseAnalytics.LogEvent(FlyerUnlockedString);
        
        FB.LogAppEvent ( 
            FlyerUnlockedString
        );
    }
    
    public void FlyerTapped(int levelId)
    {
        // The level id goes under level_id to all three backends, through one dictionary shared by
        // Unity and Facebook.
        var dataParams = new Dictionary<string, object>(){{LevelIdKey, levelId}};
        AnalyticsEvent.Custom(FlyerTappedString, dataParams);
        
        FirebaseAnalytics.LogEvent(FlyerTappedString, LevelIdKey, levelId);
        
        FB.LogAppEvent ( 
            FlyerTappedString, 
            null, 
            dataParams
        );
    }
    #endregion
    //------------------------------------------------------------------------------------------------------------------

    public void DifficultyChanged()
    {
        // Only the fact that a change happened is logged; neither the old nor the new difficulty
        // is sent.
        AnalyticsEvent.Custom(DifficultyChangedString);
        
        FirebaseAnalytics.LogEvent(DifficultyChangedString);
        
        FB.LogAppEvent ( 
            DifficultyChangedString
        );
    }

    public void CitySceneLoaded()
    {
        // Sent with no parameters, identically to all three backends.
        AnalyticsEvent.Custom(CitySceneLoadedString);
        
        FirebaseAnalytics.LogEvent(CitySceneLoadedString);
        
        FB.LogAppEvent ( 
            CitySceneLoadedString
        );
    }
    //==================================================================================================================
}
