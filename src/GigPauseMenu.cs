/*
 * Pause overlay for a running gig. Continue hides it and resumes through GameController. Quit
 * first opens a confirmation dialog that lists what quitting costs, and only the dialog's Yes
 * button exits the gig.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GigPauseMenu : SimpleMenu<GigPauseMenu>
{
    [SerializeField] private GameObject _confirmationDialog;
    [SerializeField] private Text _conseText;

    private void Start()
    {
        _confirmationDialog.SetActive(false);
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        canvas.planeDistance = 1;
    }

    public void ContinueButtonClicked()
    {
        Hide();
        GameController.Instance.PauseContinueButtonClicked();
    }

    public void QuitGigButtonClicked()
    {
        OpenConfirmationDialog();
    }

    public void DialogNoButtonClicked()
    {
        _confirmationDialog.SetActive(false);
    }

    public void DialogYesButtonClicked()
    {
        GameController.Instance.ExitGig();
    }

    private void OpenConfirmationDialog()
    {
        // Shows index 0 of the setup's fame and cash tables. This format writes zero as "+0",
        // while -10 stays "-10".
        _conseText.text = "Consequenses:" +
                          "\nFame: " + GigInitials.Instance.GigSetup.FameFromStars[0].ToString("+#;-#;+0") +
                          "\nCash: " + GigInitials.Instance.GigSetup.CashFromStars[0].ToString("+#;-#;+0");
        _confirmationDialog.SetActive(true);
    }

    public void ShowDebugOverlay()
    {
        Menu<GigUiMenu>.Instance.ShowDebugOverlay();
    }
}
