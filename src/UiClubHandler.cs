using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A club on the city map: open, or locked with the fame it needs.
/// </summary>
public class UiClubHandler : MonoBehaviour
{
    [SerializeField] private GameObject _lockedParent;
    [SerializeField] private Text _fameNeededText;

    public void OpenClub()
    {
        _lockedParent.SetActive(false);
    }

    public void CloseClub(int clubId)
    {
        _lockedParent.SetActive(true);
        _fameNeededText.text = "FAME " + Singleton<GigSetupHandler>.Instance.GetFameRequirementsForClubById(clubId);
    }
}
