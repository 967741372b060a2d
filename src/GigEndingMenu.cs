/*
 * Shows the end-of-gig results screen and sends the player on from it. PresentGigStats fills the
 * text fields and star smileys, stores the total in _cashFromGig and starts StatsSequence.
 * StatsSequence fades the canvas in, then reveals the fields one at a time with a pause between
 * each. While that runs, a Continue tap only shortens the pauses that remain. Once it has ended, a
 * tap loads scene 5 in tutorial mode, or otherwise offers an ad that doubles _cashFromGig.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GigEndingMenu : SimpleMenu<GigEndingMenu>
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private GigEndLeaderboardHandler gigEndLeaderboardHandler;


    [Header("Gig Stats Fields")]

    [SerializeField] private TMPro.TMP_Text pointsText;
    [SerializeField] private GameObject _smileysParent;
    [SerializeField] private SmileysHandler _smileysHandler;

    [SerializeField] private TMPro.TMP_Text fameText;

    [SerializeField] private TMPro.TMP_Text feeText;
    [SerializeField] private TMPro.TMP_Text bonusText;
    [SerializeField] private TMPro.TMP_Text totalText;

    [SerializeField] private GameObject _managerParent;
    [SerializeField] private GameObject _bubbleParent;
    [SerializeField] private UnityEngine.UI.Text _speechText;
    [SerializeField] private string[] _managerSpeeches;

    /// <summary>
    /// Realtime pause between revealed fields. ContinueClicked sets it to 0 mid-sequence, and each
    /// wait reads it when it is created, so only the waits still to come are cut.
    /// </summary>
    [SerializeField] private float _secondsBetweenPresentedFields = 0.5f;

    private bool _sequenceRunning;
    /// <summary>
    /// Fee plus bonus from the last PresentGigStats call. The ad offer shows this value doubled and
    /// passes it to the ad, so the stats must be presented before Continue offers the right amount.
    /// </summary>
    private int _cashFromGig;

    /// <summary>
    /// Points the canvas at the main camera one unit away, so a camera-space canvas draws in front
    /// of the gig scene.
    /// </summary>
    private void Start()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
    }


    public void ContinueClicked()
    {
        AnalyticsHandler.Instance.GigEndScreenTapped();

        // A tap during the reveal only speeds it up. The player needs another tap after the total
        // appears to leave the screen.
        if (_sequenceRunning)
        {
            _secondsBetweenPresentedFields = 0f;
        }
        else
        {
            if (GameController.Instance.TutorialMode)
            {
                SceneLoader.Instance.LoadScene(5);
            }
            else
            {
                ShowAdOfferDialog();
            }
        }
    }

    private void ShowAdOfferDialog()
    {
        if (AdsManager.Instance.IsAdReady())
        {
            // With 120 cash from the gig, the label reads 240. The button event goes to
            // DoubleCashWithAd, and AdSkipped is handed to ShowDialog as its second callback.
            var adOfferContent = new DialogHandler.DialogContentStep
            {
                ContentString = "\n<size=75>Yo dude!</size>\nI’ve got a sweet deal for you.\n\n" +
                                "Watch this ad and I will <b><size=75>double</size></b> whatever the club just paid you!\n",
                SpeakerSide = Constants.LeftRight.Left,
                SpeakingCharacter = DialogHandler.SpeakingCharacters.Hombre,
                ButtonString = "Awesome!",
                ButtonClickedEvent = DoubleCashWithAd,
                LabelString = (_cashFromGig * 2).ToString(),
                FontSizeDifferentiation = 10
            };
            DialogHandler.Instance.ShowDialog(adOfferContent, AdSkipped);

            AnalyticsHandler.Instance.AdOffered(AdsManager.Instance.IsAdRewarded(AdsManager.AdPlacements.gigEnd), AdsManager.Instance.CurrentAdvertisingNetwork, AdsManager.AdPlacements.gigEnd,
                AnalyticsHandler.AdSource.GigEnd);
        }
        else
        {
            ExitGig();
        }
    }

    private void DoubleCashWithAd()
    {
        // ExitGig is given to the ads manager as the callback instead of being called here, so
        // leaving the gig is left to the ad flow.
        AdsManager.Instance.ShowVideoAdToDoubleCash(Constants.AdPlacementTypes.DoubleCash, _cashFromGig, ExitGig);
    }

    private void AdSkipped()
    {
        AnalyticsHandler.Instance.GigEndAdSkipped();
        ExitGig();
    }

    private void ExitGig()
    {
        // Both the skipped-ad path and the no-ad-ready path end here: the dialog is cleared, then
        // scene 0 loads.
        DialogHandler.Instance.ClearDialog(false);
        SceneLoader.Instance.LoadScene(0);
    }

    public void PresentGigStats(GigData gigData, int cashFromScore, int cashFromStars, int fame)
    {
        AnalyticsHandler.Instance.GigEndStatsStarted();

        _cashFromGig = cashFromScore + cashFromStars;

        pointsText.text = "Score: " + gigData.Score;

        Constants.DifficultyLevel difficulty = GigInitials.Instance.DifficultyLevel;
        // Star slots depend on difficulty. Normal gives 4, Hard gives 5, and Easy or any other
        // level keeps 3.
        int amountOfStarsAchievable = 3;

        if (difficulty == Constants.DifficultyLevel.Normal)
            amountOfStarsAchievable = 4;
        else if (difficulty == Constants.DifficultyLevel.Hard)
            amountOfStarsAchievable = 5;
        _smileysHandler.SetupSmileys(gigData.Stars, amountOfStarsAchievable);

        // The format signs positive and negative values and leaves zero bare, so 15 reads "+15",
        // -3 reads "-3" and 0 reads "0".
        fameText.text = "Fame: " + fame.ToString("+#;-#;0");

        feeText.text = "Fee: " + cashFromStars.ToString("+#;-#;0");
        bonusText.text = "Bonus: " + cashFromScore.ToString("+#;-#;0");
        totalText.text = "TOTAL " + _cashFromGig;

        _sequenceRunning = true;
        StartCoroutine(StatsSequence());
    }

    private IEnumerator StatsSequence()
    {
        // The timer grows by a quarter of each frame's scaled time, so alpha reaches 1 after about
        // four seconds. Lerp clamps at 1, which ends the loop. A Continue tap does not shorten
        // this fade.
        _canvasGroup.alpha = 0;
        float timer = 0;
        while (_canvasGroup.alpha < 1)
        {
            timer += Time.deltaTime/4;
            _canvasGroup.alpha = Mathf.Lerp(0, 1, timer);
            yield return null;
        }
        
        MusicController.Instance.PauseMusic();

        gigEndLeaderboardHandler.ShowLeaderboard(GigInitials.Instance.GigSetup);
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);

        pointsText.enabled = true;
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);
        
        _smileysParent.SetActive(true);
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);

        fameText.enabled = true;
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);

        feeText.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);

        bonusText.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(_secondsBetweenPresentedFields);

        totalText.transform.parent.gameObject.SetActive(true);

        // The flag is cleared only after the total is visible, so only a tap after that point
        // leaves the screen.
        _sequenceRunning = false;
        AnalyticsHandler.Instance.GigEndStatsShown();
    }
    /// <summary>
    /// Left empty, so the back button does nothing on this screen.
    /// </summary>
    public override void OnBackPressed()
    {
        
    }

}
