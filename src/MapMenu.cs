/*
 * Runs the city map screen. If a tutorial check lets it go on, it unmasks the map, may offer a car
 * ad, and opens or locks each club by the player's fame. It also reopens a club menu after a gig
 * and starts a loop that keeps the promo package countdown current. Club taps go through
 * ShowClubMenu, which checks fame again, so a locked club opens nothing. The package button's look
 * is switched by PackageArrived and PackageNotArrived, and each does nothing when the button
 * already shows the wanted state.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapMenu : SimpleMenu<MapMenu>
{
    /// <summary>
    /// Animator parameter hashes are computed once here. Each trigger is read with GetBool before
    /// it is set, so it is set only when not already pending.
    /// </summary>
    private static readonly int InstantOut = Animator.StringToHash("InstantOut");
    private static readonly int FlyIn = Animator.StringToHash("FlyIn");
    private static readonly int FlyOut = Animator.StringToHash("FlyOut");


    [SerializeField] private ScrollRect _mapScrollRect;
    [SerializeField] private System.Collections.Generic.List<UiClubHandler> _clubHandlers;

    [SerializeField] private RectMask2D _mapMask;

    [Header("ADs Related")] [SerializeField]
    public GameObject _adCar;

    [SerializeField] public GameObject _adDrone;
    /// <summary>
    /// Chance that WaitForAd shows the car once an ad is ready. With 30, the Random.Range(0, 100)
    /// results 0 to 29 show it: 30 of the 100 possible values.
    /// </summary>
    [SerializeField] [Range(0, 100)] private int _adOfferChancePercentage;
    public Animator _adDroneAnimator;

    [SerializeField] private Text _packageArrivalText;

    [SerializeField] private Image _packageImage;
    [SerializeField] private Button _packageButton;
    [SerializeField] private GameObject _packageShineGameObject;
    DateTime _tempPromoTime;
    [SerializeField] private Sprite _notArrivedSprite;
    [SerializeField] private Sprite _arrivedSprite;

    [Header("Promo Package")] [SerializeField]
    private int _hoursForNextArrival = 16;

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// This is async void and is started from Start. Its steps run only after the tutorial check
    /// has been awaited.
    /// </summary>
    private async void Initialize()
    {
        // When a TutorialChecker exists and reports true, none of the steps below run, including
        // hiding the loading UI.
        if (TutorialChecker.Instance != null && await TutorialChecker.Instance.CheckTutorialStatus())
            return;
        _mapMask.enabled = true;

        DrawAd();

        SetupClubs();

        StartCoroutine(PromoTimerUpdateLoop());
        CheckIfBackFromGig();
        DialogHandler.Instance.ClearDialog(true);
        DOTween.Init();
        LoadingUiHandler.Instance.Hide();
    }

    /// <summary>
    /// Coroutines on this behaviour stop when its GameObject is deactivated, so enabling it again
    /// restarts the countdown loop here.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(PromoTimerUpdateLoop());
    }

    protected override void OnDestroy()
    {
        // Pairs with the CityStarted call in DrawAd.
        AdDroneHandler.Instance.CityLeft();
        base.OnDestroy();
    }

    public override void OnBackPressed()
    {
        Quit();
    }

    private static void Quit()
    {
        Application.Quit();
    }

    public void RecordStoreClicked()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();

        StoreMenu.Show();
    }

    public void HomeClicked()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();

        HomeMenu.Show();
    }

    public void ManagerHouseClicker()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();
    }

    /// <summary>
    /// Opens the SmallClub entry of Constants.Clubs.
    /// </summary>
    public void OnClubClicked()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();

        ShowClubMenu(Constants.Clubs.SmallClub);
    }

    /// <summary>
    /// Opens the LocalPub entry of Constants.Clubs.
    /// </summary>
    public void OnSmallClubClicked()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();

        ShowClubMenu(Constants.Clubs.LocalPub);
    }

    public void OnWhereHausClicked()
    {
        AnalyticsHandler.Instance.MainMenuItemTapped();

        ShowClubMenu(Constants.Clubs.WhereHaus);
    }

    public void OnSettingsClicked()
    {
        SettingsMenu.Show();
    }

    /// <summary>
    /// Pairs fame thresholds with club handlers by index and stops at the shorter list. CloseClub
    /// gets the 1-based club number. Example: thresholds [0, 50, 200] with fame 60 open handlers 0
    /// and 1 and call CloseClub(3) on handler 2.
    /// </summary>
    private void SetupClubs()
    {
        var clubFameUnlocks = GigSetupHandler.Instance.FameToUnlockClubs;
        for (var i = 0; i < clubFameUnlocks.Count; i++)
        {
            if (_clubHandlers.Count <= i)
                break;
            if (clubFameUnlocks[i] <= GameDataHandler.Instance.PlayerData.Fame)
                _clubHandlers[i].OpenClub();
            else
                _clubHandlers[i].CloseClub(i + 1);
        }
    }

    /// <summary>
    /// Club enum values are 1-based against FameToUnlockClubs, so value 1 reads index 0. The value
    /// must be at least 1 and within the list. When fame is below the threshold, nothing opens.
    /// </summary>
    private void ShowClubMenu(Constants.Clubs club)
    {
        if (GigSetupHandler.Instance.FameToUnlockClubs[(int) club - 1] <=
            GameDataHandler.Instance.PlayerData.Fame)
        {
            ClubMenu.Show(club);
        }
    }

    /// <summary>
    /// A pending gig setup means the map was loaded after a gig. That club's menu is shown, still
    /// through the fame check. The setup is then cleared so the next map load does not reopen it.
    /// </summary>
    private void CheckIfBackFromGig()
    {
        if (GigSetupHandler.Instance.GigSetupToLoad == null)
            return;

        ShowClubMenu((Constants.Clubs) GigSetupHandler.Instance.GigSetupToLoad.ClubSetup.ClubId);

        GigSetupHandler.Instance.ClearGigSetup();
    }

    private void DrawAd()
    {
        // The car starts hidden, so it appears only when WaitForAd decides to show it.
        HideAdCar();
        StartCoroutine(WaitForAd());
        AdDroneHandler.Instance.CityStarted();
    }

    private IEnumerator WaitForAd()
    {
        // WaitUntil polls IsAdReady every frame. The chance is rolled once, after it first returns
        // true, and is not rolled again.
        yield return new WaitUntil(AdsManager.Instance.IsAdReady);
        if (UnityEngine.Random.Range(0, 100) < _adOfferChancePercentage)
        {
            _adCar.SetActive(true);

            AnalyticsHandler.Instance.AdOffered(AdsManager.Instance.IsAdRewarded(AdsManager.AdPlacements.car), AdsManager.Instance.CurrentAdvertisingNetwork,
                AdsManager.AdPlacements.car, AnalyticsHandler.AdSource.Car);
        }

        yield return null;
    }

    public void HideAdCar()
    {
        _adCar.SetActive(false);
    }

    public void HideAdDrone()
    {
        if (!_adDroneAnimator.GetBool(InstantOut))
            _adDroneAnimator.SetTrigger(InstantOut);
        AdDroneHandler.Instance.DroneHiddenFromAd();
    }

    /// <summary>
    /// Moves the map to normalizedPosition zero and shows the car without any chance roll. It logs
    /// the offer, then scrolls after the delay.
    /// </summary>
    public void CenterOnAdOffer(float secondsToWait)
    {
        _mapScrollRect.normalizedPosition = Vector2.zero;
        _adCar.SetActive(true);

        AnalyticsHandler.Instance.AdOffered(AdsManager.Instance.IsAdRewarded(AdsManager.AdPlacements.car), AdsManager.Instance.CurrentAdvertisingNetwork,
            AdsManager.AdPlacements.car, AnalyticsHandler.AdSource.Car);
        StartCoroutine(WaitAndScroll(secondsToWait));
    }

    private IEnumerator WaitAndScroll(float secondsToWait)
    {
        yield return new WaitForSeconds(secondsToWait);
        // Needs a ScrollRectTweener on the same GameObject as the scroll rect, because
        // GetComponent returns null otherwise.
        _mapScrollRect.GetComponent<ScrollRectTweener>().ScrollHorizontal(.5f, 6f);
    }

    public void DroneFlyIn()
    {
        if (!_adDroneAnimator.GetBool(FlyIn))
            _adDroneAnimator.SetTrigger(FlyIn);
        AnalyticsHandler.Instance.AdOffered(AdsManager.Instance.IsAdRewarded(AdsManager.AdPlacements.drone), AdsManager.Instance.CurrentAdvertisingNetwork,
            AdsManager.AdPlacements.drone, AnalyticsHandler.AdSource.Drone);
    }

    public void DroneFlyOut()
    {
        if (!_adDroneAnimator.GetBool(FlyOut))
            _adDroneAnimator.SetTrigger(FlyOut);
    }

    /// <summary>
    /// First shows the checking text and the not-arrived state. It waits three end-of-frame yields
    /// before the first real update, then refreshes every 17 seconds until the coroutine is
    /// stopped.
    /// </summary>
    IEnumerator PromoTimerUpdateLoop()
    {
        _packageArrivalText.text = "Checking\nDelivery Time...";
        PackageNotArrived();
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        UpdatePromoTimer();

   
        while (true)
        {
            yield return new WaitForSeconds(17f);
            UpdatePromoTimer();
        }
    }

    void UpdatePromoTimer()
    {
        _tempPromoTime = DateTime.Now;
        var promoPackageOpened = GameDataHandler.Instance.GetPromoPackageOpened();
        // Example: opened at 08:00 with 16 hours gives 00:00 the next day. At 22:30, timeLeft is
        // 1h30m, so the countdown shows. At or after midnight, it is not positive and the package
        // can be collected.
        var timeLeft = promoPackageOpened.AddHours(_hoursForNextArrival) - DateTime.Now;
        if (timeLeft.TotalSeconds <= 0)
        {
            PackageArrived();
            _packageArrivalText.text = "TAP TO\nCollect!";
        }
        else
        {
            PackageNotArrived();
            _packageArrivalText.text = "Arrives in:\n" + SupportClass.GetTimeHoursMinutesAsString(timeLeft);
        }
    }

    private void PackageNotArrived()
    {
        // The button being non-interactable already means the not-arrived state, so repeated
        // refreshes do no work.
        if (!_packageButton.interactable)
            return;

        _packageButton.interactable = false;
        _packageImage.sprite = _notArrivedSprite;
        _packageShineGameObject.SetActive(false);
    }

    private void PackageArrived()
    {
        // The button being interactable already means the package has arrived, so the sprite and
        // shine are not set again.
        if (_packageButton.interactable)
            return;
        _packageButton.interactable = true;
        _packageImage.sprite = _arrivedSprite;
        _packageShineGameObject.SetActive(true);
    }

    public void OnClickPromoPackage()
    {
        PromoPackageMenu.Show();
    }
}
