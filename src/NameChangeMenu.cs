/*
 * Lets the player enter a name. The heading asks for a first name until the tutorial's Complete
 * stage is done, and after that shows how many changes are left. Confirming saves non-empty input
 * and exits. Exiting marks the tutorial complete, refreshes an open settings menu and hides.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.Advertisements;
using TMPro;

public class NameChangeMenu : SimpleMenu<NameChangeMenu>
{
    [SerializeField] private TMP_Text topicText;
    [SerializeField] private TMP_InputField inputField;

    void Start()
    {
		if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete))
		{
			topicText.text = "Choose your DJ name:";
		}
		else
		{
			topicText.text = "Name changes left: " + Singleton<GameDataHandler>.Instance.NameChangesLeft;
		}
	}
	public void ConfirmButtonClicked()
	{
		string newName = inputField.text;
		// Only an exactly empty string is rejected; whitespace-only text is still saved.
		if (newName == string.Empty) return;
		Singleton<GameDataHandler>.Instance.SavePlayerName(newName, true);

		ExitMenu();
	}
	public void ExitMenu()
	{
		if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete))
		{
			Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Complete);
		}
		if(Menu<SettingsMenu>.Instance != null)
        {
			Menu<SettingsMenu>.Instance.CheckNameChangesLeft();
        }
		SimpleMenu<NameChangeMenu>.Hide();
	}
}
