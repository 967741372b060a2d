/*
 * Runs the tutorial scene: it picks the first chapter from TutorialChecker.StageToStart, chains
 * the chapters together, and shows or hides the background panels and hand animations that
 * chapters ask for. Chapters are objects in tutorialChapters and are started by activating them.
 * Each finished chapter calls ChapterComplete, which deactivates it and activates the next, until
 * the last one leaves for scene 0. The player can also leave by pressing Escape five times, or
 * jump ahead with SkipTutorial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

public class TutorialController : Singleton<TutorialController>
{
    [SerializeField] private TutorialChapter[] tutorialChapters;

    [SerializeField] private Animator handAnimator;

    [SerializeField] private GameObject mapParent;
    [SerializeField] private RectTransform mapRectTransform;

    [SerializeField] private GameObject clubParent;

    [SerializeField] private GameObject storeParent;
    [SerializeField] private ScrollSnap storeScrollSnap;

    [SerializeField] private GameObject homeParent;
    [SerializeField] private ScrollSnap homeScrollSnap;

    [SerializeField] private GameObject infoParent;

    public RecordCommonScriptableObject[] tutorialBag01;
    public RecordCommonScriptableObject[] tutorialBag02;

    public bool testing;
    [SerializeField] private int startFromChapter;

    private int _backCounter;

    private void Start()
    {
        // Every panel, the highlight and the hand start hidden, so the first chapter begins from
        // an empty screen.
        HideBackgrounds();

        Singleton<LoadingUiHandler>.Instance.Hide();

        // Stage to chapter mapping: Mixing 0, FloorAction 2, FirstGig 3, Menus 4, Complete 6;
        // chapters 1 and 5 are reached only through ChapterComplete from the chapter before.
        switch (Singleton<TutorialChecker>.Instance.StageToStart)
        {
            case Constants.TutorialStages.Mixing:
                
                StartChapter(0);
                
                break;
            case Constants.TutorialStages.FloorAction:
                
                StartChapter(2);
                
                break;
            case Constants.TutorialStages.FirstGig:
                
                StartChapter(3);
                
                break;
            case Constants.TutorialStages.Menus:
                
                StartChapter(4);
                
                break;
            case Constants.TutorialStages.Complete:
                
                StartChapter(6);
                
                break;
            default:
                StartChapter(0);
                
                break;
                
        }

    }

    // Update is called once per frame
    private void Update()
    {
        CheckBackPressed();
    }

    private void StartChapter(int chapterIndex)
    {
        tutorialChapters[chapterIndex].gameObject.SetActive(true);
    }

    public void ChapterComplete(int chapterIndex)
    {
        // Finishing the last chapter leaves the tutorial; with seven chapters, index 6 gives 7 <=
        // 7 and quits instead of reading index 7.
        if (tutorialChapters.Length <= chapterIndex + 1)
        {
            QuitTutorial();
            return;
        }
        
        Singleton<DialogHandler>.Instance.ClearDialog();
        
        tutorialChapters[chapterIndex].gameObject.SetActive(false);
        
        StartChapter(chapterIndex + 1);
    }

    public void PlayHandClick()
    {
        // Layer -1 plays the first state with this name on any layer, and normalized time 0
        // restarts the clip even if it is already playing.
        handAnimator.Play("HandClickAnim", -1, 0f);
    }

    public void PointWithHand()
    {
        handAnimator.Play("HandPointAnim", -1, 0f);
    }

    private void CheckBackPressed()
    {
        //If back was pressed
        if (!Input.GetKeyUp(KeyCode.Escape))
        {
            return;
        }
        
        //count each back button presses
        _backCounter++;

        //If back is not pressed five times, return
        if (_backCounter < 5)
        {
            return;
        }

        // _backCounter is never reset, so any five releases of Escape during this controller's
        // life end the tutorial, not only five in a row.
        QuitTutorial();
    }

    private void QuitTutorial()
    {
        // Loads scene 0 and then destroys this controller's object, which also ends its Update
        // calls.
        Singleton<SceneLoader>.Instance.LoadScene(0);
        
        Destroy(gameObject);
    }
    
    public void ShowMap(float mapPosition = 0)
    {
        mapParent.SetActive(true);

        // Only the x offset comes from the argument; y is always 0.
        mapRectTransform.localPosition = new Vector2(mapPosition, 0f);
    }

    public void HideMap()
    {
        mapParent.SetActive(false);
    }

    public void ShowClub()
    {
        clubParent.SetActive(true);
    }
    
    public void HideClub()
    {
        clubParent.SetActive(false);
    }

    public void ShowStore(int page)
    {
        storeParent.SetActive(true);

        storeScrollSnap.ChangePage(page);
    }

    public void HideStore()
    {
        storeParent.SetActive(false);
    }

    public void ShowHome(int page)
    {
        homeParent.SetActive(true);
        
        homeScrollSnap.ChangePage(page);
    }

    public void HideHome()
    {
        homeParent.SetActive(false);
    }

    public void ShowInfo()
    {
        infoParent.SetActive(true);
    }

    public void HideInfo()
    {
        infoParent.SetActive(false);
    }

    public void SkipTutorial()
    {
        
        // Stays -1 when no chapter is active; otherwise the loop leaves it at the highest active
        // index, which is the value sent with the skip event.
        var chapter = -1;
        
        for (var i = 0; i < tutorialChapters.Length; i++)
        {
            if (!tutorialChapters[i].gameObject.activeInHierarchy)
            {
                continue;
            }

            tutorialChapters[i].gameObject.SetActive(false);

            chapter = i;
        }

        Singleton<DialogHandler>.Instance.ClearDialog();
        
        HideBackgrounds();
        
        // Only the Mixing and Menus stages are recorded here, and play continues at chapter 6, the
        // chapter that the Complete stage also starts from.
        Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Mixing);

        Singleton<GameDataHandler>.Instance.SetTutorialStageCompleted(Constants.TutorialStages.Menus);
        
        Singleton<AnalyticsHandler>.Instance.TutorialEvent(chapter, "_skipped");

        StartChapter(6);
    }

    private void HideBackgrounds()
    {
        HideMap();
        HideClub();
        HideStore();
        HideHome();
        HideInfo();
        
        Singleton<HighlightScript>.Instance.HideHighlight();
        Singleton<HighlightScript>.Instance.HideHand();
    }
}
