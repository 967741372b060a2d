/*
 * Debug menu that switches to the test player on start. It adds fame, cash or gems, restarts the
 * tutorial or resets saves, and redraws the shown texts after currency changes.
 */
using UnityEngine.UI.Extensions;

public class DebugMenu : SimpleMenu<DebugMenu>
{
    private void Start()
    {
        // Test users are skipped by DatabaseHandler.PostHighscore, so changes made here are never
        // posted.
        Singleton<GameDataHandler>.Instance.SetToTestPlayer();
    }

    public void OnFameButtonClicked(int amount)
    {
        Singleton<GameDataHandler>.Instance.PlayerData.Fame += amount;
        TextsUpdate();
    }

    public void OnCashButtonClicked(int amount)
    {
        Singleton<GameDataHandler>.Instance.PlayerData.Cash += amount;
        TextsUpdate();
    }

    public void OnGemsButtonClicked(int amount)
    {
        Singleton<GameDataHandler>.Instance.PlayerData.Gems += amount;
        TextsUpdate();
    }

    private void TextsUpdate()
    {
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
    }

    public void StartTutorial()
    {
        // The stages are cleared first, then the checker re-evaluates the tutorial status.
        Singleton<GameDataHandler>.Instance.ClearTutorialStages();
        Singleton<TutorialChecker>.Instance.CheckTutorialStatus();
    }

    public void ClearSaveData()
    {
        Singleton<GameDataHandler>.Instance.ResetSaveData();
    }
}
