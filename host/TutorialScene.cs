/*
 * Builds the tutorial scene's object tree in code and wires every serialized field the tutorial
 * scripts read. BuildTutorial makes the dialog first, then the controller root with its FPS
 * checker, highlight and pointing hand. It adds the mock map, club, store, home and info screens
 * and the seven chapters, then fills each chapter's fields with parts of those screens. Chapter,
 * Spotlight, TutorialPart and TutorialChild do the repeated work: Spotlight hooks a button's taps
 * to its chapter, and TutorialPart and TutorialChild make named children. Chapters must exist
 * before their fields are filled, and chapter n sits at chapters[n - 1].
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        // Build index 5: the tutorial. Its root (the controller, chapters, mock screens, dialog and highlight) is
        // persistent: chapters 1-4 load the calibration and gig scenes and go on listening there. A second load of
        // scene 5 (chapter 7) makes duplicates that the persistent singletons destroy.
        private static void BuildTutorial()
        {
            DialogHandler dialog = TutorialDialog();
            var controller = Root<TutorialController>(true);
            // Passing false keeps the dialog's local position, rotation and scale under the
            // controller rather than its world ones.
            dialog.transform.SetParent(controller.transform, false);
            Child<FpsChecker>(controller, "FpsChecker").Set("IsPersistant", true);
            // The hand carries two components that go to different owners: the RawImage goes to
            // the highlight's _hand, and the Animator goes to the controller's handAnimator. Both
            // therefore move and animate the same object.
            var hand = new GameObject("Hand");
            hand.transform.SetParent(controller.transform, false);
            RawImage handImage = hand.AddComponent<RawImage>();
            Animator handAnimator = hand.AddComponent<Animator>();
            Child<HighlightScript>(controller, "Highlight").Set("IsPersistant", true).Set("_hand", handImage);

            // TutorialPart's default leaves these five screens active. Their hidden pieces are
            // made inactive one by one further down.
            GameObject map = TutorialPart(controller, "Map");
            // Adding a RectTransform turns MapContent into a UI transform, and the controller
            // reads it as mapRectTransform.
            var mapContent = new GameObject("MapContent").AddComponent<RectTransform>();
            mapContent.transform.SetParent(map.transform, false);
            GameObject club = TutorialPart(controller, "Club");
            GameObject store = TutorialPart(controller, "Store");
            GameObject home = TutorialPart(controller, "Home");
            GameObject info = TutorialPart(controller, "Info");
            // The store and home screens each get a ScrollSnap, which the controller receives
            // together with the screen's parent object.
            controller.Set("handAnimator", handAnimator).Set("mapParent", map).Set("mapRectTransform", mapContent)
                .Set("clubParent", club).Set("storeParent", store).Set("storeScrollSnap", store.AddComponent<ScrollSnap>())
                .Set("homeParent", home).Set("homeScrollSnap", home.AddComponent<ScrollSnap>()).Set("infoParent", info);

            // Chapter sets chapterIndex to number - 1, so array slot and index agree. For example,
            // chapters[6] is TutorialChapter07 with chapterIndex 6.
            var chapters = new TutorialChapter[]
            {
                Chapter<TutorialChapter01>(controller, 1),
                Chapter<TutorialChapter02>(controller, 2),
                Chapter<TutorialChapter03>(controller, 3),
                Chapter<TutorialChapter04>(controller, 4),
                Chapter<TutorialChapter05>(controller, 5),
                Chapter<TutorialChapter06>(controller, 6),
                Chapter<TutorialChapter07>(controller, 7),
            };
            controller.Set("tutorialChapters", chapters);

            // chapters[1] is chapter 2. Its gig ending menu starts hidden, and it shares the hand
            // image used by the highlight.
            chapters[1].Set("handImage", handImage).Set("gigEndingMenu", TutorialPart(chapters[1], "GigEndingMenu", false));
            chapters[2].Set("endingParent", TutorialPart(chapters[2], "EndingParent", false))
                .Set("localPubButton", Spotlight(chapters[2], map, "LocalPubButton"))
                .Set("gig1FlyerButton", Spotlight(chapters[2], club, "Gig1FlyerButton"));
            // The club's lock screen is a plain active part, not a spotlight. Only the two buttons
            // are hidden and reported back to chapter 4.
            chapters[3].Set("clubButtonLockScreen", TutorialPart(club, "ClubButtonLockScreen"))
                .Set("gig2Button", Spotlight(chapters[3], club, "Gig2Button"))
                .Set("recordStoreButton", Spotlight(chapters[3], map, "RecordStoreButton"));
            // Chapter 5's three texts are children of the store screen, and its four purchase-flow
            // buttons are spotlights there.
            chapters[4].Set("gemsToCashText", TutorialChild<Text>(store, "GemsToCashText")).Set("cashText", TutorialChild<Text>(store, "CashText"))
                .Set("gemsText", TutorialChild<Text>(store, "GemsText"))
                .Set("gemDrawerButton", Spotlight(chapters[4], store, "GemDrawerButton"))
                .Set("cashPurchaseButton", Spotlight(chapters[4], store, "CashPurchaseButton"))
                .Set("recordDrawerButton", Spotlight(chapters[4], store, "RecordDrawerButton"))
                .Set("recordPurchaseButton", Spotlight(chapters[4], store, "RecordPurchaseButton"));
            HomeWalkthrough(chapters[5], map, home, info);

            // Chapter 7's name prompt starts hidden. The cast on the next lines holds because
            // chapters[6] was built as TutorialChapter07.
            GameObject prompt = TutorialPart(chapters[6], "NamePrompt", false);
            var confirm = TutorialChild<Button>(prompt, "ConfirmButton");
            confirm.onClick.AddListener(((TutorialChapter07)chapters[6]).NameConfirmClicked);
            chapters[6].Set("namePrompt", prompt).Set("nameField", TutorialChild<InputField>(prompt, "NameField"));
        }

        // A chapter starts inactive (the controller starts it) with its own screen-tap button.
        private static T Chapter<T>(TutorialController controller, int number) where T : TutorialChapter
        {
            // "Chapter0" + number gives Chapter01 to Chapter07 for the numbers used here.
            T chapter = Child<T>(controller, "Chapter0" + number).Set("chapterIndex", number - 1);
            var tap = Child<Button>(chapter, "ScreenClickButton");
            tap.onClick.AddListener(chapter.OnClickScreen);
            chapter.Set("screenClickButton", tap);
            // The chapter is deactivated only after its tap button is wired.
            chapter.gameObject.SetActive(false);
            return chapter;
        }

        // The dialog, made before the controller so that it clears itself before the first chapter speaks: speakers
        // under their parent (ClearDialog hides them all), bubbles from a prefab whose button and label start hidden.
        private static DialogHandler TutorialDialog()
        {
            var dialog = Root<DialogHandler>(true);
            // The Dialog panel hangs under the handler, and Speakers and Bubbles hang under the
            // panel.
            GameObject panel = TutorialPart(dialog, "Dialog");
            GameObject speakers = TutorialPart(panel, "Speakers");
            GameObject bubbles = TutorialPart(panel, "Bubbles");
            var forward = TutorialChild<Button>(panel, "DialogForwardButton");
            forward.onClick.AddListener(dialog.OnClickDialogForward);
            // The bubble is built as a scene object and then handed to EngineHost.MakePrefab for
            // speechBubblePrefab.
            var bubble = new GameObject("SpeechBubble");
            var bubbleButton = TutorialChild<Button>(bubble, "Button");
            GameObject label = TutorialPart(bubble, "Label", false);
            bubble.AddComponent<SpeechBubbleScript>().Set("button", bubbleButton).Set("labelParent", label)
                .Set("buttonText", TutorialChild<TMP_Text>(bubbleButton.gameObject, "ButtonText"))
                .Set("labelText", TutorialChild<TMP_Text>(label, "LabelText"));
            // The label is created inactive by TutorialPart, and the button is hidden here, so a
            // new bubble shows neither.
            bubbleButton.gameObject.SetActive(false);
            Object.DontDestroyOnLoad(bubble); // an asset: the persistent dialog instantiates it in later scenes
            // The panel's own Image serves as the dialog background. The four speaker images are
            // children of Speakers, so hiding imagesParent's children reaches all of them.
            dialog.Set("dialogParent", panel).Set("dialogBackgroundImage", panel.AddComponent<Image>())
                .Set("speechBubblesParent", bubbles.transform).Set("imagesParent", speakers.transform)
                .Set("speechBubblePrefab", EngineHost.MakePrefab(bubble)).Set("dialogForwardButton", forward)
                .Set("leftBrorImage", TutorialChild<Image>(speakers, "Bror")).Set("rightManagerImage", TutorialChild<Image>(speakers, "Manager"))
                .Set("leftDjImage", TutorialChild<Image>(speakers, "Dj")).Set("leftHombreImage", TutorialChild<Image>(speakers, "Hombre"));
            return dialog;
        }

        // The mock home and info screens of chapter 6: the bought record, its upgrade and the bag's plus signs.
        private static void HomeWalkthrough(TutorialChapter chapter, GameObject map, GameObject home, GameObject info)
        {
            // ActiveRecord starts hidden, so the InfoUpgradeButton spotlight under it stays unseen
            // even when activated until ActiveRecord is shown.
            GameObject activeRecord = TutorialPart(home, "ActiveRecord", false);
            GameObject plusParent = TutorialPart(home, "PlusSigns");
            var plusSigns = new GameObject[4];
            // Makes four plus signs, Plus0 to Plus3, under PlusSigns, each starting hidden.
            for (int i = 0; i < plusSigns.Length; i++) plusSigns[i] = TutorialPart(plusParent, "Plus" + i, false);
            // Each plain and upgraded pair starts with the plain one shown and the upgraded one
            // hidden. The pairs are CollectionRecord with UpgradedCollectionRecord, and Info with
            // UpgradedInfo.
            chapter.Set("activeRecord", activeRecord).Set("activeRecordLevel", TutorialChild<Text>(activeRecord, "Level"))
                .Set("plusSigns", plusSigns)
                .Set("nonUpgradedCollectionRecord", TutorialPart(home, "CollectionRecord"))
                .Set("upgradedCollectionRecord", TutorialPart(home, "UpgradedCollectionRecord", false))
                .Set("bagRecord", TutorialPart(home, "BagRecord", false))
                .Set("nonupgradedInfo", TutorialPart(info, "Info"))
                .Set("upgradedInfo", TutorialPart(info, "UpgradedInfo", false))
                .Set("homeButton", Spotlight(chapter, map, "HomeButton"))
                .Set("recordBagButton", Spotlight(chapter, home, "RecordBagButton"))
                .Set("collectionRecordButton", Spotlight(chapter, home, "CollectionRecordButton"))
                .Set("infoUpgradeButton", Spotlight(chapter, activeRecord, "InfoUpgradeButton"))
                .Set("upgradeButton", Spotlight(chapter, info, "UpgradeButton"))
                .Set("exitInfoButton", Spotlight(chapter, info, "ExitInfoButton"))
                .Set("addToBagButton", Spotlight(chapter, home, "AddToBagButton"));
        }

        // A spotlight button: hidden until its step shows it; a tap hides it and moves the chapter on.
        private static GameObject Spotlight(TutorialChapter chapter, GameObject parent, string name)
        {
            var button = TutorialChild<Button>(parent, name);
            GameObject go = button.gameObject;
            // The lambda captures go, so the chapter learns which of its several spotlights was
            // tapped.
            button.onClick.AddListener(() => chapter.OnButtonClick(go));
            go.SetActive(false);
            return go;
        }

        // A bare object under a parent, shown or hidden at the start.
        private static GameObject TutorialPart(object parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            // The parent must be a GameObject or a Component. Any other object fails the cast with
            // an InvalidCastException.
            go.transform.SetParent(parent is GameObject g ? g.transform : ((Component)parent).transform, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Takes a GameObject parent and hands Child its transform, so the screen objects made by
        /// TutorialPart can hold typed children.
        /// </summary>
        private static T TutorialChild<T>(GameObject parent, string name) where T : Component
        {
            return Child<T>(parent.transform, name);
        }
    }
}
