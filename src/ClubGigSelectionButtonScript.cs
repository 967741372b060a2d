/*
 * Runs one gig flyer in the club menu behind two locks. First, the club's owned smileys must reach
 * StarsToUnlock. Second, an unlock timer must run out, and the first tap on the flyer starts it.
 * SetupGig fills the flyer and starts a coroutine that refreshes the lock text each second until
 * the gig unlocks. FlyerClicked opens the details only once both locks are passed, and PlayClicked
 * hands the gig and chosen difficulty to GigSetupHandler before loading the Free scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gig's flyer in the club menu: locked by the club's smileys or an unlock timer, else it opens
/// to its dancers, leaderboard, difficulty and play button.
/// </summary>
public class ClubGigSelectionButtonScript : MonoBehaviour
{
    [SerializeField] private Image _flyerImage;
    [SerializeField] private Text _gigNameText;
    [SerializeField] private Text _smileysText;

    [SerializeField] private GameObject _lockedParent;
    [SerializeField] private Text _lockedText;
    [SerializeField] private GameObject _newIndicator;

    [SerializeField] private GameObject _detailsParent;
    [SerializeField] private DancerInfoScript _dancerInfo;
    [SerializeField] private GigButtonLeaderBoardScript _leaderBoard;

    private GigSetupSciptableObject _gigSetup;
    private Constants.DifficultyLevel _selectedDifficulty = Constants.DifficultyLevel.Easy;

    public void SetupGig(GigSetupSciptableObject gigSetup)
    {
        _gigSetup = gigSetup;

        _flyerImage.sprite = gigSetup.FlyerSprite;
        _gigNameText.text = gigSetup.GigName;
        _gigNameText.fontSize = gigSetup.FontSize;
        _gigNameText.color = gigSetup.FontColor;

        var gigData = Singleton<GameDataHandler>.Instance.GetSavedGigData(gigSetup);
        // A gig with no saved data shows "0".
        _smileysText.text = (gigData != null ? gigData.Stars : 0).ToString();

        _detailsParent.SetActive(false);
        UpdateLock();

        if (!Singleton<GameDataHandler>.Instance.QueryUnlocked(gigSetup))
        {
            // The loop runs even while the smileys lock still applies. It ends only when
            // QueryUnlocked is true.
            StartCoroutine(UnlockTimerLoop());
        }
    }

    public void FlyerClicked()
    {
        if (IsLockedByStars())
        {
            return;
        }

        // The first tap on a gig behind a timer starts the timer; the flyer opens once it has run.
        if (!Singleton<GameDataHandler>.Instance.QueryUnlocked(_gigSetup))
        {
            Singleton<GameDataHandler>.Instance.StartUnlockTimer(_gigSetup);
            UpdateLock();
            return;
        }

        Singleton<AnalyticsHandler>.Instance.FlyerTapped(_gigSetup.LevelId);
        Singleton<GameDataHandler>.Instance.SetEventTappedOpen(_gigSetup.LevelId);
        _newIndicator.SetActive(false);

        _detailsParent.SetActive(true);
        _dancerInfo.SetupDancerInfo(_gigSetup);
        _leaderBoard.SetupRows(_gigSetup);
    }

    public void SetSelectedDifficulty(Constants.DifficultyLevel difficultyLevel)
    {
        // A repeated choice returns early, so analytics counts only real changes.
        if (difficultyLevel == _selectedDifficulty)
        {
            return;
        }

        _selectedDifficulty = difficultyLevel;
        Singleton<AnalyticsHandler>.Instance.DifficultyChanged();
    }

    public void PlayClicked()
    {
        // If SelectGig refuses, no scene loads.
        if (!Singleton<GigSetupHandler>.Instance.SelectGig(_gigSetup, _selectedDifficulty))
        {
            return;
        }

        Singleton<SceneLoader>.Instance.LoadScene(Constants.Scenes.Free);
    }

    private bool IsLockedByStars()
    {
        // The gig is locked when owned smileys are below the need. For example, 4 owned with 5
        // needed is locked, and 5 owned opens it.
        return Singleton<GameDataHandler>.Instance.GetOwnedStarsForClubId(_gigSetup.ClubSetup.ClubId) <
               _gigSetup.StarsToUnlock;
    }

    private void UpdateLock()
    {
        var gameData = Singleton<GameDataHandler>.Instance;

        if (IsLockedByStars())
        {
            _lockedParent.SetActive(true);
            _lockedText.text = gameData.GetOwnedStarsForClubId(_gigSetup.ClubSetup.ClubId) + "/" +
                               _gigSetup.StarsToUnlock + " smileys to unlock";
            _newIndicator.SetActive(false);
        }
        else if (!gameData.QueryUnlocked(_gigSetup))
        {
            _lockedParent.SetActive(true);
            // The time left is HoursToUnlock minus the timer's elapsed span. For example, 6 hours
            // with 2 hours run leaves 4 hours. Before the first tap, the text reads "Tap to unlock
            // in 6h".
            _lockedText.text = gameData.QueryTimerStarted(_gigSetup)
                ? "Unlocks in:\n" + SupportClass.GetTimeHoursMinutesAsString(
                      TimeSpan.FromHours(_gigSetup.HoursToUnlock) - gameData.GetTimerTimeSpan(_gigSetup))
                : "Tap to unlock in " + _gigSetup.HoursToUnlock + "h";
            _newIndicator.SetActive(false);
        }
        else
        {
            _lockedParent.SetActive(false);
            // The new marker stays on until FlyerClicked records the gig as tapped open.
            _newIndicator.SetActive(!gameData.QueryTappedOpen(_gigSetup.LevelId));
        }
    }

    private IEnumerator UnlockTimerLoop()
    {
        while (!Singleton<GameDataHandler>.Instance.QueryUnlocked(_gigSetup))
        {
            // The wait comes before each refresh, so one last UpdateLock shows the unlocked state
            // before the loop ends.
            yield return new WaitForSeconds(1f);
            UpdateLock();
        }

        // Sent once per coroutine, that is, per SetupGig call made while the gig was still locked.
        Singleton<AnalyticsHandler>.Instance.FlyerUnlocked();
    }
}
