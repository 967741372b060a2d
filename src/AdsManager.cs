/*
 * Shows Unity Ads videos and pays in-game rewards when a video finishes. The public ShowVideoAd
 * overloads first store context in fields (a freebie id, an amount of cash to double, a callback).
 * They then map the placement type to a result handler and a placement name and call
 * Advertisement.Show. Each handler reads those fields to grant cash, gems, a freebie or the
 * doubled cash, then reports the result to analytics using _placementId. The context fields are
 * shared by all ads and are not cleared after use, so the right overload must run before each ad.
 */
using UnityEngine.Advertisements;

using UnityEngine;
using UnityEngine.Events;
using ShowResult = UnityEngine.Advertisements.ShowResult;
using AdvertisingNetwork = UnityEngine.Analytics.AdvertisingNetwork;
using UnityEngine.UI.Extensions;

public class AdsManager : Singleton<AdsManager>
{
    /// <summary>
    /// Member names are sent to Unity Ads as placement strings through ToString, so renaming a
    /// member changes the placement that is requested.
    /// </summary>
    public enum AdPlacements
    {
        rewardedVideo,
        video,
        freebie,
        car,
        drone,
        gigEnd,
    }

    private const string GameId = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Set only in ShowAd once the SDK is initialized, and read by every result handler for
    /// analytics; until then it holds rewardedVideo, the first member.
    /// </summary>
    private AdPlacements _placementId = default;

    [SerializeField] private int _gemsFromAD = 10;
    /// <summary>
    /// Used only when the player owns at least 10 stars; below that the car reward is a flat 200.
    /// </summary>
    [SerializeField] private float _carAdCashAmountMultiplier;

    private const AdvertisingNetwork _currentAdvertisingNetwork = AdvertisingNetwork.UnityAds;

    public AdvertisingNetwork CurrentAdvertisingNetwork => _currentAdvertisingNetwork;

    // Start of reward to double
    private int _selectedFreebieID = -1;
    private int _cashToDouble = -1;
    /// <summary>
    /// Invoked only after a finished double-cash ad, and it stays stored after being called.
    /// </summary>
    private UnityAction _actionWhenFinished;
    // End


    public override void Awake()
    {
        base.Awake();
        // Initialization is also retried later by IsAdReady if the SDK is still not initialized.
        InitializeAds();
    }

    private bool InitializeAds()
    {
        if (!Advertisement.isSupported)
        {
            return false;
        }

        // The second argument of Advertisement.Initialize is the test-mode flag.
        Advertisement.Initialize(GameId, true);

        return true;
    }

    /// <summary>
    /// Returns false when ads are unsupported; otherwise initializes if needed and asks IsReady
    /// with no placement argument.
    /// </summary>
    public bool IsAdReady()
    {
        bool initSuccess = false;
        if (!Advertisement.isInitialized)
        {
            initSuccess = InitializeAds();

            if (!initSuccess)
            {
                return false;
            }
        }

        return Advertisement.IsReady();
    }


    /// <summary>
    /// Nothing is doubled here: the finished handler pays cashToDouble a second time on top of what
    /// the caller already paid.
    /// </summary>
    public void ShowVideoAdToDoubleCash(Constants.AdPlacementTypes adPlacementType, int cashToDouble, UnityAction actionWhenFinished = null)
    {
        _cashToDouble = cashToDouble;
        _actionWhenFinished = actionWhenFinished;
        ShowVideoAd(adPlacementType);
    }
    public void ShowVideoAd(Constants.AdPlacementTypes adPlacementType, int freebieID)
    {
        _selectedFreebieID = freebieID;
        ShowVideoAd(adPlacementType);
    }
    /// <summary>
    /// Cash maps to car, Gems to drone, Record to freebie and DoubleCash to gigEnd; any other value
    /// throws before analytics is called.
    /// </summary>
    public void ShowVideoAd(Constants.AdPlacementTypes adPlacementType)
    {
        ShowOptions options;
        AdPlacements placementID;

        switch (adPlacementType)
        {
            case Constants.AdPlacementTypes.Cash:
                options = new ShowOptions { resultCallback = HandleResultCashRewardAd };
                placementID = AdPlacements.car;
                break;
            case Constants.AdPlacementTypes.Gems:
                options = new ShowOptions { resultCallback = HandleResultGemRewardAd };
                placementID = AdPlacements.drone;
                break;
            case Constants.AdPlacementTypes.Record:
                options = new ShowOptions { resultCallback = HandleResultRecordRewardAd };
                placementID = AdPlacements.freebie;
                break;
            case Constants.AdPlacementTypes.DoubleCash:
                options = new ShowOptions { resultCallback = HandleResultDoubleCashRewardAd };
                placementID = AdPlacements.gigEnd;
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(adPlacementType), adPlacementType, null);
        }

        ShowAd(options, placementID);
    }
    private void ShowAd(ShowOptions options, AdPlacements adPlacement)
    {
        // The begin event is logged before the initialization check, so an uninitialized SDK
        // records a begin with no video shown and no result callback.
        AnalyticsHandler.Instance.AdBeginWatch();

        if (!Advertisement.isInitialized)
        {
            return;
        }
        
        // Stored before Show because the result handlers read it when they report the outcome.
        _placementId = adPlacement;

        Advertisement.Show(adPlacement.ToString(), options);
    }

    private void HandleResultCashRewardAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (Menu<MapMenu>.Instance != null)
                {
                    Menu<MapMenu>.Instance.HideAdCar();
                }
                AdDialogMenu.Hide();
                // The reward is computed when the callback runs, from the stars owned at that
                // moment.
                GameDataHandler.Instance.AcquireCash(GetCarAdReward(Constants.AdPlacementTypes.Cash));
                break;
            case ShowResult.Skipped:
                // Do nothing
                break;
            case ShowResult.Failed:
                // Do nothing
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(result), result, null);
        }

        // Runs for every result, including skipped and failed ones.
        AnalyticsHandler.Instance.AdWatched(result.ToString(), IsAdRewarded(_placementId), CurrentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Car);
    }

    private void HandleResultGemRewardAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (Menu<MapMenu>.Instance != null)
                    Menu<MapMenu>.Instance.HideAdDrone();
                AdDialogMenu.Hide();
                GameDataHandler.Instance.AcquireGems(GetCarAdReward(Constants.AdPlacementTypes.Gems));
                break;
            case ShowResult.Skipped:
                // Do nothing
                break;
            case ShowResult.Failed:
                // Do nothing
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(result), result, null);
        }

        AnalyticsHandler.Instance.AdWatched( result.ToString(), IsAdRewarded(_placementId), CurrentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Drone);
    }

    private void HandleResultRecordRewardAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Uses the id stored by the two-argument overload; the one-argument overload
                // leaves the earlier value, which starts at -1.
                GameDataHandler.Instance.FreebieEarned(_selectedFreebieID);
                break;
            case ShowResult.Skipped:
                // Do nothing
                break;
            case ShowResult.Failed:
                // Do nothing
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(result), result, null);
        }

        AnalyticsHandler.Instance.AdWatched( result.ToString(), IsAdRewarded(_placementId), CurrentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.Freebie);
    }

    private void HandleResultDoubleCashRewardAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
            case ShowResult.Finished:
                // Pays the value passed to ShowVideoAdToDoubleCash once more, so the club's 150 becomes 300.
                // The field starts at -1, so calling this before it is set would pay -1.
                GameDataHandler.Instance.AcquireCash(_cashToDouble);
                // Runs after the cash is paid, so the callback sees the updated balance.
                _actionWhenFinished?.Invoke();
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(result), result, null);
        }


        AnalyticsHandler.Instance.AdWatched( result.ToString(), IsAdRewarded(_placementId), CurrentAdvertisingNetwork, _placementId.ToString(), AnalyticsHandler.AdSource.GigEnd);
    }

    /// <summary>
    /// Example: with a multiplier of 25 and 12 owned stars, Cash returns RoundToInt(25 × 12) = 300;
    /// with 9 stars it returns 200. Gems returns the serialized gem amount.
    /// </summary>
    public int GetCarAdReward(Constants.AdPlacementTypes placementType)
    {
        int returnValue = 0;

        switch (placementType)
        {
            case Constants.AdPlacementTypes.Cash:
                int allStars = GameDataHandler.Instance.GetAllOwnedStars();
                returnValue = (allStars< 10 ? 200: Mathf.RoundToInt(_carAdCashAmountMultiplier * allStars));
                break;
            case Constants.AdPlacementTypes.Gems:
                returnValue = _gemsFromAD;
                break;
            // Record and DoubleCash fall through with the initial 0.
            case Constants.AdPlacementTypes.Record:
                // Impossible
                break;
            case Constants.AdPlacementTypes.DoubleCash:
                // Impossible
                break;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(placementType), placementType, null);
        }

        return returnValue;
    }
    /// <summary>
    /// Only video counts as unrewarded; ShowVideoAd never selects it, so every ad reported from
    /// this class is logged as rewarded.
    /// </summary>
    public bool IsAdRewarded(AdPlacements placements)
    {
        return placements != AdPlacements.video;
    }
}
