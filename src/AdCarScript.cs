/*
 * Shows the reward that a car ad button offers and opens the ad dialog for that placement when
 * pressed. On each enable, the label is filled from the AdsManager reward for the placement: cash
 * gets a trailing "$", and gems are shown as a bare number.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class AdCarScript : MonoBehaviour
{
    [SerializeField] private Text _cashAmountText;

    [UnityEngine.Serialization.FormerlySerializedAs("_adReward")]
    [SerializeField] private Constants.AdPlacementTypes adPlacementType;
    
    private void OnEnable()
    {
        ShowReward();

        GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
    }
    
    public void OnButtonPressed()
    {
        AdDialogMenu.Show(adPlacementType);
    }
    
    private void ShowReward()
    {
        switch (adPlacementType)
        {
            case Constants.AdPlacementTypes.Cash:
                _cashAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(adPlacementType) + "$";
                break;
            
            case Constants.AdPlacementTypes.Gems:
                _cashAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(adPlacementType).ToString();
                break;
            
            // Any placement other than Cash or Gems throws, so adding a placement type needs a
            // case here.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
