/*
 * Shows which dancer colour icons a gig uses, but only after that gig has been completed. Each
 * colour icon depends on that colour's Amount in the gig's list. The random icon depends on a
 * separate count.
 */
using UnityEngine;

public class DancerInfoScript : MonoBehaviour
{
    [SerializeField] private GameObject _pinkDancerIcon;
    [SerializeField] private GameObject _cyanDancerIcon;
    [SerializeField] private GameObject _blueDancerIcon;
    [SerializeField] private GameObject _yellowDancerIcon;
    [SerializeField] private GameObject _randomDancerIcon;
    
    public void SetupDancerInfo(GigSetupSciptableObject gigSetup)
    {
        if (!GameDataHandler.Instance.GigCompleted(gigSetup))
        {
            // Hiding everything matters when this panel is reused, so that icons from a gig shown
            // earlier do not stay visible.
            HideAll();
            return;
        }
        // Find's result is read directly, so the list must hold an entry for each of these four
        // colours. Only the first matching entry counts.
        _pinkDancerIcon.SetActive(gigSetup.DancersWithColors.Find(x => x.Colors == Constants.RecordAndDancerColors.Pink).Amount > 0);
        _cyanDancerIcon.SetActive(gigSetup.DancersWithColors.Find(x => x.Colors == Constants.RecordAndDancerColors.Cyan).Amount > 0);
        _blueDancerIcon.SetActive(gigSetup.DancersWithColors.Find(x => x.Colors == Constants.RecordAndDancerColors.Blue).Amount > 0);
        _yellowDancerIcon.SetActive(gigSetup.DancersWithColors.Find(x => x.Colors == Constants.RecordAndDancerColors.Yellow).Amount > 0);
        // Random dancers are a plain count rather than a colour entry, so they are checked
        // separately.
        _randomDancerIcon.SetActive(gigSetup.RandomDancers > 0);
    }

    private void HideAll()
    {
        _pinkDancerIcon.SetActive(false);
        _cyanDancerIcon.SetActive(false);
        _blueDancerIcon.SetActive(false);
        _yellowDancerIcon.SetActive(false);
        _randomDancerIcon.SetActive(false);
    }
}
