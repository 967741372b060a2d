/*
 * Holds the gig setup and difficulty for the gig being played. LoadGigSetup copies both from
 * GigSetupHandler when it has a setup chosen, and otherwise falls back to the inspector's test
 * setup and test difficulty.
 */
using UnityEngine;

public class GigInitials : Singleton<GigInitials>
{

	[Header("Insert Gig Setup Below")]
	[SerializeField] private GigSetupSciptableObject _gigSetup;
	[SerializeField] private GigSetupSciptableObject _gigSetupTest;
	[SerializeField] private Constants.DifficultyLevel testDifficultyLevel;

	/// <summary>
	/// Stays Easy until LoadGigSetup runs.
	/// </summary>
	private Constants.DifficultyLevel _difficultyLevel = Constants.DifficultyLevel.Easy;

	public Constants.DifficultyLevel DifficultyLevel => _difficultyLevel;
	public GigSetupSciptableObject GigSetup => _gigSetup;

	public void LoadGigSetup()
	{
		if (GigSetupHandler.Instance.GigSetupToLoad != null)
		{
			_gigSetup = GigSetupHandler.Instance.GigSetupToLoad;
			_difficultyLevel = GigSetupHandler.Instance.DifficultyLevelToLoad;
		}
		else
		{
			_gigSetup = _gigSetupTest;
			_difficultyLevel = testDifficultyLevel;
		}
	}
}
