using UnityEngine;
using UnityEngine.UI.Extensions;

/// <summary>
/// One club's gigs, as a flyer each.
/// </summary>
public class ClubMenu : Menu<ClubMenu>
{
    [SerializeField] private GameObject _gigButtonPrefab;
    [SerializeField] private Transform _gigButtonsParent;

    public static void Show(Constants.Clubs club)
    {
        Open();
        // Open comes first so Instance exists before it is set up.
        Instance.SetupClub(club);
    }

    private void SetupClub(Constants.Clubs club)
    {
        var clubId = (int) club;

        // The smileys text reads the last opened club, so it is refreshed once the id is set.
        Singleton<TextDataUpdater>.Instance.SetLastOpenedClubId(clubId);
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();

        foreach (var gigSetup in Singleton<GigSetupHandler>.Instance.GetGigsByClubId(clubId))
        {
            var gigButton = Instantiate(_gigButtonPrefab, _gigButtonsParent).GetComponent<ClubGigSelectionButtonScript>();
            gigButton.SetupGig(gigSetup);
        }
    }
}
