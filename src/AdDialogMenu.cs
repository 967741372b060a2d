/*
 * Explains an ad reward in a dialog and starts the video ad when the player accepts. Show opens
 * the menu first and only then configures the instance, so Instance is used after Open. It stores
 * the placement so that OnYesButtonPressed requests the ad for the same placement that was
 * explained.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Text = UnityEngine.UI.Text;
using Image = UnityEngine.UI.Image;

public class AdDialogMenu : Menu<AdDialogMenu>
{
    [SerializeField] private Text _rewardAmountText;
    [SerializeField] private Text _rewardPatternText;
    [SerializeField] private Image _rewardCurrencyImage;
    
    [SerializeField] private Sprite _cashSprite;
    [SerializeField] private Sprite _gemSprite;

    private Constants.AdPlacementTypes _currentPlacementType;

    public static void Show(Constants.AdPlacementTypes placementType)
    {
        Open();
        Instance.SetupAdExplanation(placementType);
    }

    public static void Hide()
    {
        Close();
    }

    public void OnYesButtonPressed()
    {
        Singleton<AdsManager>.Instance.ShowVideoAd(_currentPlacementType);
    }

    private void SetupAdExplanation(Constants.AdPlacementTypes placementType)
    {
        _currentPlacementType = placementType;
        switch (placementType)
        {
            case Constants.AdPlacementTypes.Cash:
                // For cash, the pattern line reads "x 12 =" when 12 stars are owned, placed ahead
                // of the reward amount.
                _rewardPatternText.text = "x " + Singleton<GameDataHandler>.Instance.GetAllOwnedStars() + " =";
                _rewardAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(placementType).ToString();
                _rewardCurrencyImage.sprite = _cashSprite;
                break;
            
            case Constants.AdPlacementTypes.Gems:
                _rewardPatternText.gameObject.SetActive(false);
                _rewardAmountText.text = Singleton<AdsManager>.Instance.GetCarAdReward(placementType).ToString();
                _rewardCurrencyImage.sprite = _gemSprite;
                break;
            
            default:
                // The placement is already stored above, so an unsupported value still becomes the
                // current placement before this throws.
                throw new ArgumentOutOfRangeException(nameof(placementType), placementType, null);
        }
    }
}
