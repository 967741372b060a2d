/*
 * Runs a settings menu. On Start it hides the Facebook gem icon and reward text if GameDataHandler
 * reports that reward as earned; otherwise it shows the reward amount. It also enables the
 * name-change button only while changes are left. The button handlers award the Facebook gems and
 * open the page, open a Discord invite, load scene 4, or show NameChangeMenu.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class SettingsMenu : SimpleMenu<SettingsMenu> 
{
    [SerializeField] private UnityEngine.UI.Image gemImageFacebook;
    [SerializeField] private TMPro.TMP_Text rewardTextFacebook;

    [SerializeField] private UnityEngine.UI.Button nameChangeButton;

    [SerializeField] private int gemRewardForFacebook = 20;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        CheckFacebookReward();
        CheckNameChangesLeft();
    }

    void CheckFacebookReward()
    {
        if (GameDataHandler.Instance.QueryGemRewardEarned(Constants.GemRewardTypes.FacebookLike))
        {
            gemImageFacebook.enabled = false;
            rewardTextFacebook.enabled = false;
        }
        else 
        {
            rewardTextFacebook.text = gemRewardForFacebook.ToString();
        }
    }
    
    public void CheckNameChangesLeft()
    {
        // A count of zero or below disables the button.
        nameChangeButton.interactable = GameDataHandler.Instance.NameChangesLeft > 0;
    }

    public void OnFacebookButtonPressed()
    {
        GameDataHandler.Instance.EarnGemReward(Constants.GemRewardTypes.FacebookLike, gemRewardForFacebook);
        // Runs after the award so the display reflects the reward's new earned state before the
        // page opens.
        CheckFacebookReward();
        Application.OpenURL("https://www.facebook.com/examplegamepage/");
    }

    public void OnDiscordButtonPressed()
    {
        Application.OpenURL("https://discord.gg/EXAMPLE");
    }

    public void OnGearTuningButtonPressed()
    {
        SceneLoader.Instance.LoadScene(4);
    }

    public void OnNameChangeButtonPressed()
    {
        NameChangeMenu.Show();
    }
}
