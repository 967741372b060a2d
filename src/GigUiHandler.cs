/*
 * Front for the in-gig HUD: other code passes finished strings and numbers, and each setter writes
 * them to its field. The time, score, multiplier and prompt setters remember the last string and
 * skip repeats, and the prompts play a fly-in or Show animation. Reward popups are spawned from a
 * prefab at one of four anchor transforms. Tapping feedback and the floating middle text are
 * handed to their own scripts.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class GigUiHandler : Singleton<GigUiHandler>
{
	[SerializeField] private TMP_Text _gigTimeText;
	[SerializeField] private TMP_Text _gigScoreText;

	[SerializeField] private Text _upPromptText;
	[SerializeField] private TMP_Text middlePromptText;

	[SerializeField] private Animator _upPromptAnimator;
	[SerializeField] private Animator _middlePromptAnimator;

	[SerializeField] private TMP_Text _scoreMultiplierText;

	[SerializeField] private Text _middleStayInText;
	[SerializeField] private UiMiddleFloatingTextScript floatingTextScript;


	[SerializeField] private TMP_Text timerAnnounceText;
	[SerializeField] private Animator timerAnnounceAnimator;
	
	[Header("Reward Text")]
	[SerializeField] private GameObject RewardTextPrefab;
	[SerializeField] private Transform RewardSpotDancefloor;
	[SerializeField] private Transform RewardSpotPlayerRight;
	[SerializeField] private Transform RewardSpotPlayerLeft;
	[SerializeField] private Transform RewardSpotMiddle;
	
	private const string FlyInString = "FlyIn";
	/// <summary>
	/// Animator hash of "FlyIn", computed on first use; 0 means it has not been computed yet.
	/// </summary>
	private int _flyInHash;


	/// <summary>
	/// Last string written to each field, compared before writing so that an unchanged value does
	/// not touch the text again.
	/// </summary>
	private string _tempUpPromtText = string.Empty;
	private string _tempMiddlePromtText = string.Empty;
	private string _tempTimerString = string.Empty;
	private string _tempScoreString = string.Empty;
	private string _tempMultiplierString = string.Empty;

	[SerializeField] private TappingRewardScript tappingRewardScript;

	public void SetGigTimeText(string formattedString)
	{
		// The cache is updated even when the text field is missing.
		if (_tempTimerString == formattedString)
			return;
		_tempTimerString = formattedString;

		if (_gigTimeText != null)
			_gigTimeText.text = formattedString;
	}

	public void SetGigTimerTextRed()
	{
		_gigTimeText.color = Color.red;
	}

	public void ShowTimerAnnounce(string announcement)
	{
		if (_flyInHash == 0)
			_flyInHash = Animator.StringToHash(FlyInString);

		timerAnnounceText.text = announcement;
		// Layer -1 with normalized time 0 restarts the fly-in from its beginning, even if it is
		// already playing.
		timerAnnounceAnimator.Play(_flyInHash, -1, 0);
	}

	public void SetMiddlePromptText(string stringToShow)
	{
		if (_flyInHash == 0)
			_flyInHash = Animator.StringToHash(FlyInString);

		// Returning here also skips the cache update, so the same text is still shown once the
		// animator is active again.
		if (!_middlePromptAnimator.isActiveAndEnabled)
		{
			return;
		}

		// A repeated string neither rewrites the text nor replays the animation.
		if (stringToShow == _tempMiddlePromtText)
			return;

		if (middlePromptText != null)
			middlePromptText.text = stringToShow;

		if(_middlePromptAnimator != null)
			_middlePromptAnimator.Play(_flyInHash, -1, 0);

		_tempMiddlePromtText = stringToShow;
	}

	public void SetUpPromptText(string stringToShow)
	{
		if (!_upPromptAnimator.isActiveAndEnabled)
		{
				return;
		}

		if (_upPromptAnimator != null)
		{
			// The Show trigger fires on every call, including repeats of the same text; for
			// repeats only the text write is skipped.
			_upPromptAnimator.SetTrigger("Show");
		}

		if (stringToShow == _tempUpPromtText)
			return;

		if (_upPromptText != null)
			_upPromptText.text = stringToShow;


		_tempUpPromtText = stringToShow;
	}

	public void ClickOnPauseButton()
	{
		Menu<GigUiMenu>.Instance.PauseClicked();
	}

	public void SetScoreText(string scoreString)
	{
		if (_tempScoreString == scoreString)
			return;
		_tempScoreString = scoreString;
		
		if (_gigScoreText != null)
			_gigScoreText.text = scoreString;
	}

	public void SetScoreMultiplier(string multiplierString)
	{
		if (multiplierString == _tempMultiplierString)
			return;
		
		_tempMultiplierString = multiplierString;
		if (_scoreMultiplierText != null)
			_scoreMultiplierText.text = multiplierString;
	}

	public void ShowMiddleStayInText(string firstPartString, string secondPartString = "", float duration = 0)
	{
		// A zero or negative duration calls the overload without a duration, leaving the length to
		// the floating-text script.
		if (duration <= 0)
		{
			floatingTextScript.ShowFloatingText(firstPartString, secondPartString);
		}
		else
		{
			floatingTextScript.ShowFloatingText(firstPartString, secondPartString, duration);
		}
	}

	public void HideMiddleStayInText()
	{
		floatingTextScript.HideFloatingText();
	}

	public void ShowMissed()
	{
		tappingRewardScript.ShowMissed();
	}
	public void ShowTappingRewardText(int amount)
	{
		tappingRewardScript.ShowReward(amount);
	}
	public void ShowHitsText(int amount)
	{
		tappingRewardScript.ShowHitsLeft(amount);
	}

	
	public enum RewardSpots
	{
		Dancefloor,
		RightPlayer,
		LeftPlayer,
		Middle
	}

	public void ShowRewardText(RewardSpots rewardSpotToUse, string rewardString)
	{
		Transform spot;
		switch (rewardSpotToUse)
		{
			case RewardSpots.Dancefloor:
				spot = RewardSpotDancefloor;
				break;
			case RewardSpots.RightPlayer:
				spot = RewardSpotPlayerRight;
				break;
			case RewardSpots.LeftPlayer:
				spot = RewardSpotPlayerLeft;
				break;
			case RewardSpots.Middle:
				spot = RewardSpotMiddle;
				break;
			default:
				// Any value outside the four spots throws.
				throw new ArgumentOutOfRangeException(nameof(rewardSpotToUse), rewardSpotToUse, null);
		}

		// The popup is created as a child of the chosen spot, so it appears at that spot, and then
		// it is given its text.
		var rewardText = Instantiate(RewardTextPrefab, spot).GetComponent<RewardTextScript>();
		rewardText.Initialize(rewardString);
	}
}
