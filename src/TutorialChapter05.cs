/*
 * Runs the record store chapter inside the store view, with Bror speaking from the left. Dialog
 * steps end in break and reach the delayed EnableScreenClick call. Pointer steps highlight a
 * drawer or purchase button and activate it after clickBufferSeconds without enabling screen
 * clicks. No event listeners are registered; the gem exchange and the purchase are shown by
 * writing cashToGive-based values into the three Text fields. Step 8 hides the store and reports
 * the chapter complete.
 */
using UnityEngine;

public class TutorialChapter05 : TutorialChapter
{
    /// <summary>
    /// Step 0 sets this to cashToGive, and steps 4 and 7 overwrite the cash and gems texts.
    /// </summary>
    [SerializeField] private UnityEngine.UI.Text gemsToCashText;
    [SerializeField] private UnityEngine.UI.Text cashText;
    [SerializeField] private UnityEngine.UI.Text gemsText;
    
    #region Hands and Boxes

    /// <summary>
    /// These four buttons are activated in steps 2, 3, 5 and 6 in the order declared.
    /// </summary>
    [SerializeField] private GameObject gemDrawerButton;
    [SerializeField] private GameObject cashPurchaseButton;
    [SerializeField] private GameObject recordDrawerButton;
    [SerializeField] private GameObject recordPurchaseButton;

    #endregion

    /// <summary>
    /// Serialized, so an inspector value replaces the default 400. Step 4 shows it as cash and step
    /// 7 subtracts 200; with 400 the shown cash goes 400 then 200.
    /// </summary>
    [SerializeField] private int cashToGive = 400;
    protected override void StepSequence()
    {
        switch (Step)
        {
            case 0: // Bror Introduction
                // ShowStore is called with 0 here and in step 6, and with 1 in step 3.
                Singleton<TutorialController>.Instance.ShowStore(0);
                gemsToCashText.text = cashToGive.ToString();
                var tutorialBrorDialog =
                    "Yo! I will sell you new records or upgrade old ones. You need them to play better & bigger clubs!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_Store_1");
                break;
            case 1:
                // A dialog-only step that hides any highlight and hand, then breaks to the screen
                // click.
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<HighlightScript>.Instance.HideHand();
                tutorialBrorDialog =
                    "You don't got any money, but I can exchange those gems of yours into cash. Tap the gem icon";
                    Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                break;
            case 2: // Point at the gem icon
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Points at the gem icon; the case returns, so only gemDrawerButton is activated.
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-131, -859), new Vector2(315.2f,270.3f));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-65f,-746f),141, true);

                WaitAndStartMethod(clickBufferSeconds, () => { gemDrawerButton.SetActive(true); });
                return;
            case 3:
                // Switches the store view with ShowStore(1) and points at the cash purchase
                // button.
                Singleton<TutorialController>.Instance.ShowStore(1);
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-346, -200), new Vector2(438.4f,511.5f));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-121,-59),120, true);

                tutorialBrorDialog = "That will get you cash worth 10 gigs. Plenty to start with!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_Store_2");

                WaitAndStartMethod(clickBufferSeconds, () => { cashPurchaseButton.SetActive(true); });
                return;
            case 4:
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<HighlightScript>.Instance.HideHand();
                // Only the texts change here. With the default value, gems read "0", cash reads
                // "400" and the dialog says "Done! 400 $ ...".
                gemsText.text = "0";
                cashText.text = cashToGive.ToString();
                tutorialBrorDialog = "Done! " + cashToGive + " $ plenty enough to buy few records. Lets get you sorted!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                break;
            case 5:
                Singleton<DialogHandler>.Instance.ClearDialog();
                // Points at the record drawer icon, just left of the gem icon highlighted in step
                // 2.
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-408, -854), new Vector2(315.5f,270.3f));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-286,-736),141, true);
                WaitAndStartMethod(clickBufferSeconds, () => { recordDrawerButton.SetActive(true); });
                return;
            case 6:
                // Returns to ShowStore(0) and points at the yellow record's purchase button.
                Singleton<TutorialController>.Instance.ShowStore(0);
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(3.9f, 168.2f), new Vector2(482.7f,488.8f));
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(168,358),141, true);
                tutorialBrorDialog = "I heard there will be yellow clubbers on your next gig. Buy the yellow record to get them going!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex,"_Store_3");

                WaitAndStartMethod(clickBufferSeconds, () => { recordPurchaseButton.SetActive(true); });
                return;
            case 7:
                Singleton<DialogHandler>.Instance.ClearDialog();
                Singleton<HighlightScript>.Instance.HideHighlight();
                Singleton<HighlightScript>.Instance.HideHand();
                // This assumes a 200 price: with cashToGive 400 the text becomes "200".
                cashText.text = (cashToGive - 200).ToString();
                // Done
                tutorialBrorDialog = "Thanks! Pleasure doing business with you. Come back soon, I get new stock every day!";
                Singleton<DialogHandler>.Instance.ShowTutorialText(tutorialBrorDialog, DialogHandler.SpeakingCharacters.Bror, Constants.LeftRight.Left);
                break;
            case 8:
                // Hides the store and reports the chapter complete; it returns, so no screen click
                // is enabled.
                Singleton<TutorialController>.Instance.HideStore();
                Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
                return;
        }

        // Reached by steps 0, 1, 4 and 7. With no default case, any Step value that matches no
        // case also reaches it.
        WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }
}
