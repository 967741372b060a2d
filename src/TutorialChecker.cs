/*
 * Decides whether the tutorial should run and which stage it resumes from. CheckTutorialStatus
 * awaits the remote tutorial flag, then walks the stages in a fixed order and starts the first one
 * the saved data has not marked completed. Starting a stage stores it and loads scene 5, where
 * TutorialController reads StageToStart to pick a chapter. The method returns true only when such
 * a load was started.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class TutorialChecker : Singleton<TutorialChecker>
{
    [SerializeField] private Constants.TutorialStages stageToStart;
    public Constants.TutorialStages StageToStart => stageToStart;

    public async Task<bool> CheckTutorialStatus()
    {
        // With the tutorial switched off remotely, a player who never finished it is still shown
        // the name menu, and false is returned either way.
        if (!await Singleton<RemoteSettingsHandler>.Instance.TutorialEnabled())
        {
            if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete))
            {
                SimpleMenu<NameChangeMenu>.Show();
            }
            
            return false;
        }

        if (Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete)) { return false; }

        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Mixing))
        {
            CheckAndStart(Constants.TutorialStages.Mixing);
            return true;
        }

        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.FloorAction))
        {
            CheckAndStart(Constants.TutorialStages.FloorAction);
            return true;
        }

        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.FirstGig))
        {
            CheckAndStart(Constants.TutorialStages.FirstGig);
            return true;
        }

        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Menus))
        {
            CheckAndStart(Constants.TutorialStages.Menus);
            return true;
        }

        if (!Singleton<GameDataHandler>.Instance.IsTutorialStageCompleted(Constants.TutorialStages.Complete))
        {
            CheckAndStart(Constants.TutorialStages.Complete);
            return true;
        }

        return false;
    }

    private void CheckAndStart(Constants.TutorialStages stage)
    {
        // Set before the load, so the value is already in place when the tutorial scene's
        // controller reads it in Start.
        stageToStart = stage;
        
        Singleton<SceneLoader>.Instance.LoadScene(5);
    }
}
