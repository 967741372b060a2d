/*
 * In-gig HUD menu. Pausing tells GameController first and then shows the pause menu. The back
 * button does the same, except in tutorial mode, where it is ignored.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class GigUiMenu : SimpleMenu<GigUiMenu>
{
    [SerializeField] private GameObject _debugOverlay;
    
    private void Start()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
    }

    public void PauseClicked()
    {
        GameController.Instance.PauseButtonClicked();
        SimpleMenu<GigPauseMenu>.Show();
    }

    public void ShowDebugOverlay()
    {
        _debugOverlay.SetActive(true);
    }

    public override void OnBackPressed()
    {
        if (GameController.Instance.TutorialMode)
            return;
        
        PauseClicked();
    }
}
