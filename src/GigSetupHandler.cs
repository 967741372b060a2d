/*
 * Keeps the available gigs, the fame each club needs, and the gig and difficulty chosen for the
 * next gig, which GigInitials reads when a gig loads. SelectGig accepts only gigs in the list.
 * StartTutorialGig sets any setup and loads the given scene, and ClearGigSetup drops the chosen
 * setup.
 */
using System.Collections.Generic;
using System.Linq;
using static Constants;
using UnityEngine;

public class GigSetupHandler : Singleton<GigSetupHandler>
{
    [SerializeField] private GigSetupSciptableObject _gigSetupToLoad;
    public GigSetupSciptableObject GigSetupToLoad => _gigSetupToLoad;

    /// <summary>
    /// Starts at Normal, while SelectGig defaults its own argument to Easy.
    /// </summary>
    private DifficultyLevel _difficultyLevelToLoad = DifficultyLevel.Normal;
    public DifficultyLevel DifficultyLevelToLoad => _difficultyLevelToLoad;

    [SerializeField] private GigSetupSciptableObject[] _gigs;
    public GigSetupSciptableObject[] Gigs => _gigs;

    [SerializeField] private List<int> _fameToUnlockClubs;
    public List<int> FameToUnlockClubs => _fameToUnlockClubs;

    public bool SelectGig(GigSetupSciptableObject gigSetupToSelect, DifficultyLevel difficultyLevel = DifficultyLevel.Easy)
    {
        if (_gigs.Contains(gigSetupToSelect))
        {
            _gigSetupToLoad = gigSetupToSelect;
            _difficultyLevelToLoad = difficultyLevel;
            return true;
        }
        else
            return false;
    }

    public void StartTutorialGig(Scenes sceneForTutorial, GigSetupSciptableObject gigSetup, DifficultyLevel difficultyLevel)
    {
        _gigSetupToLoad = gigSetup;
        _difficultyLevelToLoad = difficultyLevel;
        SceneLoader.Instance.LoadScene(sceneForTutorial);
    }


    public List<GigSetupSciptableObject> GetGigsByClubId(int clubId)
    {
        return _gigs.Where(gig => gig.ClubSetup.ClubId == clubId).ToList();
    }

    public int GetFameRequirementsForClubById(int clubId)
    {
        // Club ids start at 1, so club 1 reads index 0 and club 3 reads index 2.
        return _fameToUnlockClubs[clubId - 1];
    }

    public void ClearGigSetup()
    {
        // Only the setup is cleared; the difficulty keeps its last value.
        _gigSetupToLoad = null;
    }
}
