/*
 * Runs the closing tutorial chapter, which makes sure scene 5 is active, asks the player for a DJ
 * name and then marks the whole tutorial complete. Steps 0 and 2 return without enabling screen
 * clicks. Step 0 advances through StartChapter once the scene is present or its loading fade-in
 * event fires. Step 2 waits on NameConfirmClicked. Both helpers advance by incrementing Step and
 * calling StepSequence again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialChapter07 : TutorialChapter
{
    [SerializeField] private GameObject namePrompt;
    [SerializeField] private InputField nameField;
    
    protected override void StepSequence()
    {
        
        switch (Step)
        {
            case 0:

                // Build index 5 is also the scene TutorialChecker loads; if it is already active
                // the chapter starts at once, otherwise it starts when the loading UI reports it
                // has faded in.
                if (SceneManager.GetActiveScene() == SceneManager.GetSceneByBuildIndex(5))
                {
                    StartChapter();
                }
                else
                {
                    Singleton<SceneLoader>.Instance.LoadScene(5);
                    
                    StartListening(EventManager.Events.LoadingUiFadedIn, StartChapter);
                }
                return;
            case 1:
                Singleton<TutorialController>.Instance.ShowMap(0f);
                
                var text = "Only one thing left now. What is your DJ name?";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Name_1");

                break;
            case 2:
                
                namePrompt.SetActive(true);
                
                return;
            case 3:
                
                text = $"{Singleton<GameDataHandler>.Instance.PlayerData.Name}! Time to make you a star!";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Name_2");
                
                break;
            case 4:
                
                Singleton<GigSetupHandler>.Instance.ClearGigSetup();
                
                // Marks the tutorial as complete, so TutorialChecker returns false on later
                // checks.
                Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Complete);

                Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
                
                return;
        }
        
        WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }

    private void StartChapter()
    {
        // Removing the listener first means a later LoadingUiFadedIn event does not advance the
        // chapter a second time.
        EventManager.StopListening(EventManager.Events.LoadingUiFadedIn, StartChapter);
            
        Step++;
            
        StepSequence();
    }
    
    public void NameConfirmClicked()
    {
        // Only a fully empty field is rejected; any other text, spaces included, is saved.
        if (nameField.text == string.Empty) { return; }

        Singleton<GameDataHandler>.Instance.SavePlayerName(nameField.text);
        
        namePrompt.SetActive(false);
        
        // Refreshes the registered text elements so the new name appears, before step 3 reads it
        // back from PlayerData.
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();

        Step++;
            
        StepSequence();
    }
}
