/*
 * Runs the tutorial chapter that walks through the home screen: opening the record collection,
 * upgrading a record in its info panel, and moving it into the record bag. StepSequence is driven
 * by the inherited Step value, and each case sets up one screen of the walk-through: panels
 * through TutorialController, the highlight frame and hand through HighlightScript, and the
 * manager's line through DialogHandler. Most cases reveal the one button for that step only after
 * clickBufferSeconds. Every case except the last also ends by scheduling EnableScreenClick after
 * that delay. The final step records the Menus stage as completed and passes control to
 * TutorialController.ChapterComplete.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialChapter06 : TutorialChapter
{
    /// <summary>
    /// The selected record in the home panel; step 3 shows it and step 7 hides it again when the
    /// record moves into the bag.
    /// </summary>
    [SerializeField] private GameObject activeRecord;
    /// <summary>
    /// Level label on the selected record; step 5 overwrites it so the upgrade shows on screen.
    /// </summary>
    [SerializeField] private Text activeRecordLevel;
    /// <summary>
    /// Markers that step 6 turns on and step 7 turns off; step 7 also reads the first element's
    /// parent, so the array needs at least one entry.
    /// </summary>
    [SerializeField] private GameObject[] plusSigns;
    [SerializeField] private GameObject nonUpgradedCollectionRecord;
    [SerializeField] private GameObject upgradedCollectionRecord;
    [SerializeField] private GameObject bagRecord;
    /// <summary>
    /// Info-panel contents before the upgrade; step 5 swaps them for upgradedInfo.
    /// </summary>
    [SerializeField] private GameObject nonupgradedInfo;
    [SerializeField] private GameObject upgradedInfo;
    /// <summary>
    /// Each button object below is activated, after the click buffer, by the step that asks the
    /// player to press it: homeButton by step 0, recordBagButton by 1, collectionRecordButton by 2,
    /// infoUpgradeButton by 3, upgradeButton by 4, exitInfoButton by 5 and addToBagButton by 6.
    /// </summary>
    [SerializeField] private GameObject homeButton;
    [SerializeField] private GameObject recordBagButton;
    [SerializeField] private GameObject collectionRecordButton;
    [SerializeField] private GameObject infoUpgradeButton;
    [SerializeField] private GameObject upgradeButton;
    [SerializeField] private GameObject exitInfoButton;
    [SerializeField] private GameObject addToBagButton;

    protected override void StepSequence()
    {
        
        // Step values outside 0 to 8 match no case, so only the trailing EnableScreenClick is
        // scheduled.
        switch (Step)
        {
            case 0:
                
                Singleton<TutorialController>.Instance.ShowMap(0f);
                
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-100f, 278f), new Vector2(736.5f, 1179.1f));
        
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(18f, 200f));
                
                // text is declared here, but a switch block is a single scope in C#, so later
                // cases assign to this same variable instead of declaring their own.
                var text = "One more stop before we head to the clubs...";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                // Analytics events are sent only from steps 0, 2, 4 and 7, tagged with this
                // chapter's index.
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Home_1");

                // Delaying activation by clickBufferSeconds keeps the button inactive, and so
                // unclickable, for that long after the step begins.
                WaitAndStartMethod(clickBufferSeconds, () => {
                        homeButton.SetActive(true);
                    }
                );
                break;
            case 1:
                
                Singleton<DialogHandler>.Instance.ClearDialog();

                // Opens the home view on scroll page 1; step 2 then switches it to page 0.
                Singleton<TutorialController>.Instance.ShowHome(1);
                
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-292.65f, -260f), new Vector2(494.7f, 477f));
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-119f, -335f));
                
                text = "Lets go see your record collection!";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);

                WaitAndStartMethod(clickBufferSeconds, () => {
                        recordBagButton.SetActive(true);
                    }
                );
                break;
            
            case 2:
                
                Singleton<DialogHandler>.Instance.ClearDialog();
                
                Singleton<TutorialController>.Instance.ShowHome(0);
                
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-375.7f, -292.6f), new Vector2(328.6f, 331.1f));
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-249f, -360f));
                
                text = "Select the yellow record you just bought!";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Home_2");

                WaitAndStartMethod(clickBufferSeconds, () => {
                        collectionRecordButton.SetActive(true);
                    }
                );
                break;
            case 3:

                Singleton<DialogHandler>.Instance.ClearDialog();

                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(-376f, -342f), new Vector2(413.9f, 429.9f));
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(-222f, -530f));
                
                // The selected record appears here, before step 4 opens its info panel.
                activeRecord.SetActive(true);

                text = "Looks like you got enough copies of the record to upgrade it! ";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                WaitAndStartMethod(clickBufferSeconds, () => {
                        infoUpgradeButton.SetActive(true);
                        }
                    );
                break;
            case 4:
                
                Singleton<DialogHandler>.Instance.ClearDialog();
                
                Singleton<TutorialController>.Instance.ShowInfo();
                
                // Step 4 shows the hand without a highlight frame, pointing at the upgrade button
                // revealed below.
                Singleton<HighlightScript>.Instance.HideHighlight();
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(473f, -11f));
                
                text = "Here is the stats of the record. Upgrade them to make the record more effective on the club. ";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Home_3");
                
                WaitAndStartMethod(clickBufferSeconds, () => {
                        upgradeButton.SetActive(true);
                    }
                );
                break;
            case 5:
                
                // Step 5 only changes this chapter's own objects: it swaps the info panel to its
                // upgraded version and sets the label to level 1.
                nonupgradedInfo.SetActive(false);

                upgradedInfo.SetActive(true);
                
                Singleton<DialogHandler>.Instance.ClearDialog();

                activeRecordLevel.text = "LvL 1";
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(476f, 577f), -14);
                
                WaitAndStartMethod(clickBufferSeconds, () => {
                        exitInfoButton.SetActive(true);
                    }
                );
                break;
            
            case 6:
                
                // Closes the info panel that step 4 opened.
                Singleton<TutorialController>.Instance.HideInfo();

                foreach (var plus in plusSigns)
                {
                    plus.SetActive(true);
                }
                
                Singleton<HighlightScript>.Instance.ShowHighlight(new Vector2(129f, 558f), new Vector2(202f, 202f));
                
                Singleton<HighlightScript>.Instance.ShowHand(new Vector2(198f, 492f), 24);
                
                text = "Now put the record on your record bag so you can play it on your next gig.";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);

                WaitAndStartMethod(clickBufferSeconds, () => {
                        addToBagButton.SetActive(true);
                    }
                );
                break;
            case 7:
                
                Singleton<DialogHandler>.Instance.ClearDialog();

                // Moves the record into the bag on screen: the selected and collection copies are
                // hidden and bagRecord is shown.
                activeRecord.SetActive(false);
                
                nonUpgradedCollectionRecord.SetActive(false);
                
                bagRecord.SetActive(true);

                // Hides the object that holds the first plus sign, together with everything under
                // it.
                plusSigns[0].transform.parent.gameObject.SetActive(false);
                
                Singleton<HighlightScript>.Instance.HideHighlight();

                Singleton<HighlightScript>.Instance.HideHand();

                // The loop also deactivates each sign itself, so the signs stay off if that parent
                // is shown again.
                foreach (var plus in plusSigns)
                {
                    plus.SetActive(false);
                }

                // Step 7 reveals no button, so only the screen click scheduled after the switch
                // leads on to step 8.
                text = "You are ready! Lets head out";
                
                Singleton<DialogHandler>.Instance.ShowTutorialText(text, DialogHandler.SpeakingCharacters.Manager, Constants.LeftRight.Right);
                
                Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapterIndex, "_Home_4");

                break;
            case 8:
                
                // Marks the Menus stage done before handing off, so TutorialChecker does not start
                // this stage again.
                Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Menus);
                
                Singleton<TutorialController>.Instance.HideHome();
                
                Singleton<TutorialController>.Instance.ChapterComplete(chapterIndex);
                
                // return skips the trailing EnableScreenClick, because the chapter is finished.
                return;
        }
        
        // Common tail for every step that breaks out of the switch: the screen becomes clickable
        // again after the buffer delay.
        WaitAndStartMethod(clickBufferSeconds, EnableScreenClick);
    }
}
