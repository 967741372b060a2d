/*
 * Plays the tutorial as a player would, through GameRun with the remote tutorial flag on, by
 * tapping prompts, highlighted buttons, bags, decks and beat markers. Buttons and other components
 * are found by name among the scene's objects and addressed by their index in that array. The
 * chapter helpers wait for the next prompt text wherever the game's pacing varies. The tests check
 * the scene reached and the stages saved under Tutorial02 for a fresh run, a resumed run, a skip
 * and a quit with the back key.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// The remote setting passed to GameRun that switches the tutorial on.
    /// </summary>
    private const string Remote = "feature_tutorial_enabled=true";

    // A tap on the spotlight button the hand points at.
    private static string Tap(string chapter, string button)
    {
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
        // The index into this FindObjectsOfType array becomes the Button#n argument. The assert
        // fails early if the named button is not on screen.
        int n = Array.FindIndex(buttons, b => b.name == button);
        Assert.True(n >= 0, button + " is not shown");
        return chapter + ".OnButtonClick Button#" + n;
    }

    // The stages saved under Tutorial02.
    private static Constants.TutorialStages[] Saved(GameRun game)
    {
        // Tutorial02 holds a JSON array of stage values, read back as enum values.
        return System.Text.Json.JsonSerializer.Deserialize<Constants.TutorialStages[]>(game.Saved("Tutorial02"));
    }

    private static void TapButtons(GameRun game, string chapter, params string[] buttons)
    {
        foreach (string button in buttons)
        {
            game.Run("wait 0.3");
            game.Run(Tap(chapter, button), "wait 0.3");
        }
    }

    private static void TapScreen(GameRun game, string chapter, int times)
    {
        // Fixed-rate taps for prompts that need no waiting. The overload below waits for the tap
        // button instead.
        for (int i = 0; i < times; i++) game.Run(chapter + ".OnClickScreen", "wait 0.3");
    }

    // A tap once the screen takes it (the tap button turns on after each prompt).
    private static void TapScreen(GameRun game, string chapter)
    {
        // The chapter class is looked up by name in the assembly that holds TutorialChapter. Its
        // ScreenClickButton child shows when the screen accepts a tap.
        var tap = ((Component)UnityEngine.Object.FindObjectOfType(typeof(TutorialChapter).Assembly.GetType(chapter))).transform.Find("ScreenClickButton").GetComponent<Button>();
        WaitUntil(game, () => tap.interactable);
        game.Run(chapter + ".OnClickScreen");
    }

    // Runs frames until the condition holds; fails after a minute of game time.
    private static void WaitUntil(GameRun game, Func<bool> condition)
    {
        // 600 checks, 0.1 seconds apart, give the one-minute cap. The condition is tested before
        // each wait, so one that already holds costs no frames.
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 600, "waited a minute in vain");
            game.Run("wait 0.1");
        }
    }

    // The loading screen covers everything while it fades in or out: a player waits for it.
    private static bool Loading()
    {
        var fader = (CanvasGroup)GameRun.Field(LoadingUiHandler.Instance, "_faderCanvasGroup");
        // Loading is judged by whether the fader's object is active, not by its alpha.
        return fader.gameObject.activeInHierarchy;
    }

    private static void WaitFor(GameRun game, string text)
    {
        // Taps wait until the loading screen no longer covers the prompt.
        WaitUntil(game, () => !Loading() && game.Screen().Contains(text));
    }

    // A tap on bag n (released over it).
    private static void OpenBag(GameRun game, int n)
    {
        // Mouse0 is held, then the bag gets the pointer-over call. 0.3 seconds of game time follow
        // before the next step.
        game.Run("Input.Press Mouse0", "wait 0.02", "RecordBag#" + n + ".OnMouseOver", "wait 0.3");
    }

    // A record out of the open bag, off cooldown, dragged onto an empty deck; false if none is there.
    private static bool DropOnEmptyDeck(GameRun game)
    {
        VinylPlayerHandler[] decks = UnityEngine.Object.FindObjectsOfType<VinylPlayerHandler>();
        // If the left deck is not empty, the right one is chosen, whether it is free or not.
        string empty = GameController.Instance.LeftPlayerSongState == Constants.SongState.Empty ? "LeftDeck" : "RightDeck";
        int to = Array.FindIndex(decks, d => d.name == empty);
        VinylHandler[] vinyls = UnityEngine.Object.FindObjectsOfType<VinylHandler>();
        // Vinyls still in a bag, or with their collider disabled, are skipped.
        int r = Array.FindIndex(vinyls, v => !v.GetComponentInParent<RecordController>().InBag && v.GetComponent<CircleCollider2D>().enabled);
        if (r < 0) return false;
        // The drag is replayed as: mouse-down on the vinyl, exit from the other deck (index 1 -
        // to, which assumes exactly two decks), enter on the target, then mouse-up.
        game.Run("VinylHandler#" + r + ".OnMouseDown", "VinylPlayerHandler#" + (1 - to) + ".OnMouseExit", "VinylPlayerHandler#" + to + ".OnMouseEnter",
            "VinylHandler#" + r + ".OnMouseUp", "wait 0.3");
        return true;
    }

    // A tap on a line's deck (or the mixer for the middle line) for every marker in its hitting zone.
    private static bool TapMarkers(GameRun game)
    {
        bool tapped = false;
        foreach (MixingHitMarker marker in UnityEngine.Object.FindObjectsOfType<MixingHitMarker>())
        {
            float y = marker.transform.localPosition.y;
            // A marker counts only when it is on its line and within 0.25 of y = -2, that is
            // between -2.25 and -1.75 in local units.
            if (!marker.onLine || Math.Abs(y + 2) > 0.25f) continue;
            MixingModeController.Lines line = marker.MarkerValues.line;
            // Middle-line markers are hit on the mixer. The others are hit on the deck named after
            // their line.
            if (line == MixingModeController.Lines.Middle)
            {
                game.Run("MixerObjectHandler.OnSelect");
            }
            else
            {
                int deck = Array.FindIndex(UnityEngine.Object.FindObjectsOfType<VinylPlayerHandler>(),
                    d => d.name == (line == MixingModeController.Lines.Left ? "LeftDeck" : "RightDeck"));
                game.Run("VinylPlayerHandler#" + deck + ".OnSelect");
            }
            tapped = true;
        }
        // True if at least one marker was tapped. Mixing uses this to show that a marker was in
        // the zone.
        return tapped;
    }

    // Taps on beat until the text shows.
    private static void PlayOnBeat(GameRun game, string text)
    {
        WaitUntil(game, () =>
        {
            // Markers are tapped on every check, so each 0.1-second wait is also a chance to hit
            // the beat.
            TapMarkers(game);
            return !Loading() && game.Screen().Contains(text);
        });
    }

    private static void Store(GameRun game)
    {
        const string c = "TutorialChapter05";
        TapScreen(game, c, 2);
        TapButtons(game, c, "GemDrawerButton", "CashPurchaseButton");
        // After the gem drawer's purchase the screen shows 400 cash, and after the record purchase
        // 200.
        Assert.Contains("CashText: 400", game.Screen());
        TapScreen(game, c, 1);
        TapButtons(game, c, "RecordDrawerButton", "RecordPurchaseButton");
        Assert.Contains("CashText: 200", game.Screen());
        TapScreen(game, c, 1);
    }

    private static void Home(GameRun game)
    {
        const string c = "TutorialChapter06";
        // The home chapter is all button taps: from the bag, through the upgrade info, and back to
        // adding a record to the bag.
        TapButtons(game, c, "HomeButton", "RecordBagButton", "CollectionRecordButton", "InfoUpgradeButton", "UpgradeButton", "ExitInfoButton", "AddToBagButton");
        Assert.Contains("You are ready! Lets head out", game.Screen());
        TapScreen(game, c, 1);
    }

    private static void Name(GameRun game)
    {
        // The name is typed into the chapter's input field and confirmed. The callers check scene
        // 0 once the final 6-second wait is over.
        game.Run("wait 0.3", "TutorialChapter07.OnClickScreen", "wait 0.3", "InputField.set_text \"DJ Tutor\"", "TutorialChapter07.NameConfirmClicked", "wait 0.3");
        Assert.Contains("DJ Tutor! Time to make you a star!", game.Screen());
        game.Run("TutorialChapter07.OnClickScreen", "wait 6");
    }

    // Chapter 2: the guided mixing gig in scene 2 (the gig pauses at each prompt; the centre point stops it with a
    // marker in the zone).
    private static void Mixing(GameRun game)
    {
        const string c = "TutorialChapter02";
        WaitFor(game, "This is the club!");
        TapScreen(game, c);
        WaitFor(game, "Ok lets mix two records!");
        TapScreen(game, c);
        WaitFor(game, "Tap the record now!");
        // The prompt asks for one tap on the beat. A true result from TapMarkers shows that a
        // marker was already in the zone when the gig paused.
        Assert.True(TapMarkers(game));
        WaitFor(game, "Great! Now tap 3 more times on beat");
        TapScreen(game, c);
        // PlayOnBeat keeps tapping until the next praise shows, however many beats that takes.
        PlayOnBeat(game, "Perfect! Lets play them together.");
        TapScreen(game, c);
        WaitFor(game, "Tap the crossfader now");
        Assert.True(TapMarkers(game));
        WaitFor(game, "Fantastic! Now keep the record in sync");
        TapScreen(game, c);
        PlayOnBeat(game, "Not bad! Tap the crossfader once more");
        TapScreen(game, c);
        PlayOnBeat(game, "That's it, you got this!");
        TapScreen(game, c);
        WaitFor(game, "here's your fee!");
        TapScreen(game, c);
    }

    // Chapter 3: the pub on the mock map, its first event, then the floor gig in scene 3: two records from the bags
    // and the mix between them.
    private static void PubFloor(GameRun game)
    {
        const string c = "TutorialChapter03";
        WaitFor(game, "Lets see if the local pub needs a DJ.");
        TapButtons(game, c, "LocalPubButton");
        WaitFor(game, "Here's the events you can play.");
        TapScreen(game, c);
        WaitFor(game, "Tap the flier to play the event!");
        TapButtons(game, c, "Gig1FlyerButton");
        WaitFor(game, "Lets start the party! Pick a record from your bag");
        // The floor gig runs in the Free scene.
        Assert.Equal((int)Constants.Scenes.Free, SceneManager.GetActiveScene().buildIndex);
        TapScreen(game, c);
        // Bag 0 is opened and one of its records is dropped on the empty deck. The prompt that
        // follows begins with "You picked".
        OpenBag(game, 0);
        Assert.True(DropOnEmptyDeck(game));
        WaitFor(game, "You picked ");
        TapScreen(game, c);
        WaitFor(game, "the bars on top of the clubbers fills up or depletes");
        TapScreen(game, c);
        WaitFor(game, "If the bar hits zero the clubber leaves the dancefloor");
        TapScreen(game, c);
        WaitFor(game, "Wow! This means the clubber will stay");
        TapScreen(game, c);
        WaitFor(game, "Now try to get more clubbers dance and mix another record!");
        TapScreen(game, c);
        OpenBag(game, 0);
        Assert.True(DropOnEmptyDeck(game));
        PlayOnBeat(game, "Awesome! You received full three smileys.");
        TapScreen(game, c);
    }

    // Chapter 4: the unlocked event, played alone to its end (records from the bags, every mix), then the map's
    // record store.
    private static void FirstGig(GameRun game)
    {
        const string c = "TutorialChapter04";
        WaitFor(game, "The next event is now unlocked!");
        TapButtons(game, c, "Gig2Button");
        // Waits until the Free scene is active and the loading screen is gone before play starts.
        WaitUntil(game, () => !Loading() && SceneManager.GetActiveScene().buildIndex == (int)Constants.Scenes.Free);
        int bag = 0;
        // Each 0.1-second pass either drops a record or taps markers, for up to 1500 passes, about
        // 150 seconds of game time.
        for (int i = 0; !game.Screen().Contains("Amazing!! You were on fire!"); i++)
        {
            Assert.True(i < 1500, "the gig did not end");
            GameController gig = GameController.Instance;
            bool deckFree = gig.LeftPlayerSongState == Constants.SongState.Empty || gig.RightPlayerSongState == Constants.SongState.Empty;
            // Short-circuit evaluation calls DropOnEmptyDeck only when the earlier checks pass, so
            // no record is dragged during a mix, with both decks busy, or after the gig.
            if (gig.MixingMode || !deckFree || gig.GigEnded || !DropOnEmptyDeck(game))
            {
                TapMarkers(game);
                // A free deck with no usable vinyl out of the open bag leads to opening the other
                // bag, switching between 0 and 1.
                if (!gig.MixingMode && deckFree && !gig.GigEnded)
                {
                    OpenBag(game, bag);
                    bag = 1 - bag;
                }
            }
            game.Run("wait 0.1");
        }
        TapScreen(game, c);
        WaitFor(game, "...but you need more records first!");
        TapButtons(game, c, "RecordStoreButton");
    }

    [Fact]
    public void AFreshPlayerRunsTheSevenChaptersInOrderToTheHubEachStageSaved()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 12");
            // A fresh player starts in scene 5. Three taps and 8 seconds later, the calibration in
            // scene 4 follows.
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("Hey! You there carrying that record bag, are you a DJ?", game.Screen());
            TapScreen(game, "TutorialChapter01", 3);
            game.Run("wait 8");
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("But first lets calibrate the audio!", game.Screen());
            TapScreen(game, "TutorialChapter01", 1);
            // Raising the delay by 10 and leaving saves 0.11 seconds (checked to three decimals),
            // and chapter 1 is gone. Two seconds later the club scene is active.
            game.Run("DelayAdjustmentController.ChangeDelay 10", "DelayAdjustmentController.ExitScene", "wait 1");
            Assert.Equal(0.11, GameDataHandler.Instance.SavedDelayInSeconds, 3);
            Assert.False(UnityEngine.Object.FindObjectOfType<TutorialChapter01>());
            game.Run("wait 2");
            Assert.Equal((int)Constants.Scenes.WhereHaus, SceneManager.GetActiveScene().buildIndex);

            Mixing(game);
            WaitFor(game, "Lets see if the local pub needs a DJ.");
            // A stage is saved as each chapter finishes, in order.
            Assert.Equal(new[] { Constants.TutorialStages.Mixing }, Saved(game));
            PubFloor(game);
            WaitFor(game, "The next event is now unlocked!");
            Assert.Equal(new[] { Constants.TutorialStages.Mixing, Constants.TutorialStages.FloorAction }, Saved(game));
            // Chapter 3 ended at its last step and stays there while the loading screen shows again.
            var pub = ((TutorialChapter[])GameRun.Field(TutorialController.Instance, "tutorialChapters"))[2];
            FirstGig(game);
            Assert.Equal(21, GameRun.Field(pub, "Step"));
            WaitFor(game, "I will sell you new records");
            Assert.Contains(Constants.TutorialStages.FirstGig, Saved(game));

            Store(game);
            Home(game);
            WaitFor(game, "What is your DJ name?");
            Name(game);
            Assert.Equal(new[]
            {
                Constants.TutorialStages.Mixing, Constants.TutorialStages.FloorAction, Constants.TutorialStages.FirstGig,
                Constants.TutorialStages.Menus, Constants.TutorialStages.Complete
            }, Saved(game));
            Assert.Equal("DJ Tutor", GameDataHandler.Instance.PlayerData.Name);
            // The finished tutorial ends in scene 0 with all five stages saved.
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void ResumesAtTheFirstStageNotDoneAndRunsTheStoreHomeAndNameChaptersToTheHub()
    {
        using (var game = new GameRun(Remote))
        {
            // Saving the first three stages and restarting makes the tutorial resume at the store
            // chapter in scene 5.
            game.Run("wait 1", "GameDataHandler.SetTutorialStageCompleted Mixing", "GameDataHandler.SetTutorialStageCompleted FloorAction",
                "GameDataHandler.SetTutorialStageCompleted FirstGig", "quit");
            game.Start(Remote);
            game.Run("wait 12");
            Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
            Assert.Contains("I will sell you new records", game.Screen());

            Store(game);
            Home(game);
            Assert.Contains(Constants.TutorialStages.Menus, Saved(game));
            Name(game);
            Assert.Equal("DJ Tutor", GameDataHandler.Instance.PlayerData.Name);
            Assert.Contains(Constants.TutorialStages.Complete, Saved(game));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            // Unity's overloaded == reports a destroyed object as null, so this shows the
            // controller is gone once the tutorial completes.
            Assert.True(TutorialController.Instance == null);
        }
    }

    [Fact]
    public void SkipTutorialGoesToTheNameChapterAndMarksTheTutorialDone()
    {
        using (var game = new GameRun(Remote))
        {
            // Skipping goes straight to the name prompt, after which the saved stages are Mixing,
            // Menus and Complete.
            game.Run("wait 12", "TutorialController.SkipTutorial", "wait 0.3");
            Assert.Contains("What is your DJ name?", game.Screen());
            Name(game);
            Assert.Equal(new[] { Constants.TutorialStages.Mixing, Constants.TutorialStages.Menus, Constants.TutorialStages.Complete }, Saved(game));
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }

    [Fact]
    public void TheBackKeyFiveTimesQuitsToTheHub()
    {
        using (var game = new GameRun(Remote))
        {
            game.Run("wait 12");
            // Four presses of Escape leave the tutorial running and the fifth ends it. Scene 0 is
            // active 2.5 seconds later.
            for (int i = 0; i < 4; i++) game.Run("Input.Press Escape", "wait 0.1");
            Assert.True(TutorialController.Instance != null);
            game.Run("Input.Press Escape", "wait 0.1");
            Assert.True(TutorialController.Instance == null);
            game.Run("wait 2.5");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
    }
}
