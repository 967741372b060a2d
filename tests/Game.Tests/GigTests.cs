/*
 * Drives the gig scene on the test gig opened by OpenGig, using typed mouse events and waits, and
 * checks decks, records, dancers, scoring and pause. Records reach decks through Drop and
 * DropOnLeftDeck after a tap has opened the bag. A press on a record, an enter over a deck and a
 * release complete a drop. Many checks read private fields by reflection. Some tests set fields,
 * such as a dancer's meter or the mixing-mode flag, to reach a state at once instead of playing
 * until it comes. Song state, main deck and sync flags are read from GameController after fixed
 * waits.
 */
using System.Linq;
using SonicBloom.Koreo.Players;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

public class GigTests
{
    // The first record of bag 0 dragged onto the left deck (VinylPlayerHandler#0) and dropped there.
    private static readonly string[] DropOnLeftDeck =
    {
        "VinylHandler#0.OnMouseDown", "VinylHandler#0.OnMouseDrag", "VinylPlayerHandler#0.OnMouseEnter", "VinylHandler#0.OnMouseUp"
    };

    private static RecordController[] Records(int bag)
    {
        // The records of bag `bag` are the record controllers under the bag handler's child at
        // that index, in hierarchy order.
        return Object.FindObjectOfType<RecordBagHandler>().transform.GetChild(bag).GetComponentsInChildren<RecordController>();
    }

    private static Dancer[] Dancers()
    {
        return Object.FindObjectsOfType<Dancer>();
    }

    private static string GigTime()
    {
        // The gig clock as displayed, read from the UI handler's private text field.
        return ((TMPro.TMP_Text)Field(GigUiHandler.Instance, "_gigTimeText")).text;
    }

    [Fact]
    public void GigOpensWithTheSavedBagsRecordsAndTheGigsDancersByColourAtTheWall()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
            var bags = RecordBagSetup.Instance.GetRecordBags();
            for (int bag = 0; bag < bags.Count; bag++)
            {
                RecordController[] records = Records(bag);
                // Each bag's controllers follow the saved bag's slots in order, with an empty slot
                // compared as -1 on both sides.
                Assert.Equal(bags[bag].Select(r => r == null ? -1 : r.RecordID), records.Select(r => r.RecordData == null ? -1 : r.RecordData.Record.RecordID));
                Assert.All(records, r => Assert.True(r.InBag));
            }

            GigSetupSciptableObject gig = GigInitials.Instance.GigSetup;
            Dancer[] dancers = Dancers();
            // The dancer count equals the coloured groups' amounts plus the random dancers. Each
            // colour has at least its group's amount, since random dancers may add to it.
            Assert.Equal(gig.DancersWithColors.Sum(d => d.Amount) + gig.RandomDancers, dancers.Length);
            foreach (var group in gig.DancersWithColors)
                Assert.True(dancers.Count(d => d.DancerColor == group.Colors) >= group.Amount);
            Assert.All(dancers, d => Assert.Equal(Constants.DancerState.Waiting, d.DancerState));
            // Every dancer starts waiting at z 10, to three decimals, and no deck is main yet.
            Assert.All(dancers, d => Assert.Equal(10f, d.transform.position.z, 3));
            Assert.Equal(Constants.MainPlayer.Idle, GameController.Instance.MainPlayer);
        }
    }

    [Fact]
    public void ABagOpensOnMouseUpOverItItsRecordsFlyOutAndItClosesAgain()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            RecordBag bag = Object.FindObjectOfType<RecordBag>();
            Quaternion closed = bag.transform.localRotation;

            // Hovering without a mouse press leaves the bag closed.
            game.Run("RecordBag#0.OnMouseOver");
            Assert.True(Records(0).All(r => r.InBag));

            game.Run(TapBag0);
            Transform[] spots = ((System.Collections.Generic.List<Transform>)Field(RecordBagHandler.Instance, "_flyInSpots")).ToArray();
            RecordController[] records = Records(0);
            Assert.NotEqual(closed, bag.transform.localRotation);
            for (int i = 0; i < records.Length; i++)
            {
                Assert.False(records[i].InBag);
                // An opened bag's records sit at the fly-in spots in order, each with its first
                // child moved to x -0.0085.
                Assert.True(Vector3.Distance(spots[i].position, records[i].transform.position) < 1e-4f);
                Assert.Equal(-0.0085f, records[i].transform.GetChild(0).localPosition.x, 4);
            }

            // Half a second later, a second tap closes the bag, restoring its rotation and the
            // children's zero offsets.
            game.Run("wait 0.5");
            game.Run(TapBag0);
            Assert.Equal(closed, bag.transform.localRotation);
            Assert.All(Records(0), r => Assert.True(r.InBag));
            Assert.All(Records(0), r => Assert.Equal(0f, r.transform.GetChild(0).localPosition.x));
        }
    }

    [Fact]
    public void ARecordDroppedOnADeckPlaysStartsTheGigMovesTheFaderAndFillsTheFloor()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            game.Run(TapBag0);
            RecordController first = Records(0)[0];
            // The drop starts the intro, makes the left deck main and swings the knob to -1. It
            // also starts the clock, which reads 0:59 one second into the 60-second gig. The
            // dropped controller is back in the bag while its data plays on the left deck.
            game.Run(DropOnLeftDeck);
            game.Run("wait 1");

            GameController gc = GameController.Instance;
            Assert.Equal(Constants.SongState.Intro, gc.LeftPlayerSongState);
            Assert.Equal(Constants.SongState.Empty, gc.RightPlayerSongState);
            Assert.Equal(Constants.MainPlayer.Left, gc.MainPlayer);
            Assert.Equal(Constants.CrossFaderState.Left, gc.CrossFaderState);
            Transform knob = (Transform)Field(CrossFaderHandler.Instance, "_knob");
            Assert.Equal(-1f, knob.localPosition.x, 3);
            Assert.Equal("0:59", GigTime());
            Assert.True(first.InBag);
            Assert.Same(first.RecordData, MusicController.Instance.LeftVinylPlayerRecordData);

            game.Run("wait 5");
            RecordCommonScriptableObject record = first.RecordData.Record;
            // Five seconds on, a dancer of the record's colour dances, while those of colours the
            // record lacks still wait; the score then keeps growing.
            Assert.Contains(Dancers(), d => d.DancerColor == record.RecordAndDancerColor && d.DancerState == Constants.DancerState.Dancing);
            Assert.All(Dancers().Where(d => !record.ContainsColor(d.DancerColor)), d => Assert.Equal(Constants.DancerState.Waiting, d.DancerState));
            int score = ScoreSystem.Instance.RoundedScore;
            game.Run("wait 2");
            Assert.True(ScoreSystem.Instance.RoundedScore > score);

            // Ten seconds after the drop, the song has reached its main part.
            game.Run("wait 3");
            Assert.Equal(Constants.SongState.Main, gc.LeftPlayerSongState);

            // The meters hidden and shown again light bars for a share as before: 0.35 lights four.
            DancingBarHandler.Instance.gameObject.SetActive(false);
            DancingBarHandler.Instance.gameObject.SetActive(true);
            game.Run("DancingBar.UpdateBars 0.35");
            Assert.Equal(4, Object.FindObjectOfType<DancingBar>().GetComponentsInChildren<UnityEngine.UI.Image>().Length);

            // A reward text at a spot goes away whole once its animation ends.
            game.Run("GigUiHandler.ShowRewardText Middle +50", "wait 0.5");
            Assert.Empty(((Transform)Field(GigUiHandler.Instance, "RewardSpotMiddle")).Cast<Transform>());
        }
    }

    [Fact]
    public void PauseStopsTimeAndMusicContinueResumesQuitPaysTheNoSmileyFeeAndReturnsToTheHub()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            game.Run(TapBag0);
            game.Run(DropOnLeftDeck);
            // Pauses two seconds in. The intro player is the AudioSource under the left music
            // players' group.
            game.Run("wait 2", "GigUiMenu.PauseClicked");
            AudioSource intro = MusicController.Instance.GetComponentsInChildren<SimpleMusicPlayer>()
                .First(p => p.transform.parent.gameObject.name == "LeftMusicPlayers").GetComponent<AudioSource>();
            string time = GigTime();
            // Pause sets timeScale to 0 and stops the intro, and the clock text does not change
            // over a further two seconds.
            Assert.Equal(0f, Time.timeScale);
            Assert.False(intro.isPlaying);
            Assert.Contains("[button] MenuManager/GigPauseMenu(Clone)/ContinueButton", game.Screen());
            game.Run("wait 2");
            Assert.Equal(time, GigTime());

            // Continue restores timeScale 1 and the music, the clock moves again, and the pause
            // menu gives way to the pause button.
            game.Run("GigPauseMenu.ContinueButtonClicked", "wait 1");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(intro.isPlaying);
            Assert.NotEqual(time, GigTime());
            Assert.DoesNotContain("GigPauseMenu(Clone)", game.Screen());
            Assert.Contains("[button] MenuManager/GigUiMenu(Clone)/PauseButton", game.Screen());

            GigSetupSciptableObject gig = GigInitials.Instance.GigSetup;
            int cash = GameDataHandler.Instance.PlayerData.Cash, fame = GameDataHandler.Instance.PlayerData.Fame;
            game.Run("GigUiMenu.PauseClicked", "GigPauseMenu.QuitGigButtonClicked");
            // The quit dialog shows no fame or cash. The hub then pays the gig tables' zero-star
            // entries and restores timeScale.
            Assert.Contains("Consequenses: / Fame: +0 / Cash: +0", game.Screen());
            game.Run("GigPauseMenu.DialogYesButtonClicked", "wait 3");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(cash + gig.CashFromStars[0], GameDataHandler.Instance.PlayerData.Cash);
            Assert.Equal(fame + gig.FameFromStars[0], GameDataHandler.Instance.PlayerData.Fame);
        }
    }

    [Fact]
    public void QuittingAsTheGigAppearsLeavesNoLoadingScreenOverTheHub()
    {
        using (var game = new GameRun())
        {
            // The loading fader's object is taken from the handler's private canvas group before
            // the gig opens.
            GameObject loading = ((CanvasGroup)Field(LoadingUiHandler.Instance, "_faderCanvasGroup")).gameObject;
            OpenGig(game);
            // The loader is still up right after opening. Quitting at once and waiting eight
            // seconds must leave it hidden over the hub.
            Assert.True(loading.activeInHierarchy);
            game.Run("GigUiMenu.PauseClicked", "GigPauseMenu.QuitGigButtonClicked", "GigPauseMenu.DialogYesButtonClicked", "wait 8");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.False(loading.activeInHierarchy);
        }
    }

    [Fact]
    public void ScorePerSecondGrowsExponentiallyWithTheDancersAndNeedsOne()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            // Scoring with no dancers adds nothing.
            game.Run("ScoreSystem.StartScoring", "wait 5");
            Assert.Equal(0, ScoreSystem.Instance.RoundedScore);

            // Test gig: LocalPub (1), level 0: 10 * e^(0.075 * 4) = 13.5 points a second, shown floored to ten.
            game.Run("ScoreSystem.set_AmountOfDancers 4", "wait 10");
            // Ten seconds at 13.5 points a second gives 135, floored to 130 in the score and in
            // the zero-padded text.
            Assert.Equal(130, ScoreSystem.Instance.RoundedScore);
            string screen = game.Screen();
            Assert.Contains("GigUiHandler/_gigScoreText: 0000130", screen);
            Assert.Contains("GigUiHandler/_scoreMultiplierText: x1.5", screen);

            // Stopping leaves the score fixed.
            game.Run("ScoreSystem.StopScoring", "wait 5");
            Assert.Equal(130, ScoreSystem.Instance.RoundedScore);
        }
    }

    [Fact]
    public void AudibleColourIsTheMainDecksUntilSyncedThenTheCrossfadersSide()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            GameController gc = GameController.Instance;
            var colours = (Constants.RecordAndDancerColors[])System.Enum.GetValues(typeof(Constants.RecordAndDancerColors));
            // With no record on any deck, no colour is audible.
            Assert.All(colours, c => Assert.False(gc.CompareToAudibleRecordColor(c)));

            RecordController[] records = Records(0);
            RecordCommonScriptableObject left = records[0].RecordData.Record, right = records[1].RecordData.Record;
            // The second record must lack the first's main colour, so the left and right answers
            // differ.
            Assert.False(right.ContainsColor(left.RecordAndDancerColor));
            game.Run(Drop(0, 0));
            game.Run("wait 1");
            // The drop onto the right deck first exits the left deck. With both decks loaded,
            // mixing mode is on, and until the decks are synced only the main left deck's colours
            // are audible.
            game.Run(Drop(1, 1, 0));
            game.Run("wait 1");
            Assert.True(gc.MixingMode);
            Assert.All(colours, c => Assert.Equal(left.ContainsColor(c), gc.CompareToAudibleRecordColor(c)));

            // Once synced, the crossfader side decides: Right gives the right record's colours,
            // Middle either deck's, and Left the left one's.
            game.Run("GameController.set_PlayersSynced true", "GameController.CrossFaderTo Right");
            Assert.All(colours, c => Assert.Equal(right.ContainsColor(c), gc.CompareToAudibleRecordColor(c)));
            game.Run("GameController.CrossFaderTo Middle");
            Assert.All(colours, c => Assert.Equal(left.ContainsColor(c) || right.ContainsColor(c), gc.CompareToAudibleRecordColor(c)));
            game.Run("GameController.CrossFaderTo Left");
            Assert.All(colours, c => Assert.Equal(left.ContainsColor(c), gc.CompareToAudibleRecordColor(c)));
        }
    }

    [Fact]
    public void ARecordPlaysIntroThenLoopsMainUntilSyncedThenOutroAndTheOtherDeckBecomesMain()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            GameController gc = GameController.Instance;
            game.Run(Drop(0, 0));
            game.Run("wait 1");
            Assert.Equal(Constants.SongState.Intro, gc.LeftPlayerSongState);
            Assert.Equal(Constants.MainPlayer.Left, gc.MainPlayer);
            // Eight seconds later the intro has passed into main, which keeps looping while the
            // decks are unsynced.
            game.Run("wait 8");
            Assert.Equal(Constants.SongState.Main, gc.LeftPlayerSongState);
            game.Run("wait 8");
            Assert.Equal(Constants.SongState.Main, gc.LeftPlayerSongState);

            // Syncing moves the left deck into its outro. When the outro ends, the deck empties
            // and loses its record, the sync clears and the right deck becomes main.
            game.Run("GameController.set_PlayersSynced true", "wait 8");
            Assert.Equal(Constants.SongState.Outro, gc.LeftPlayerSongState);
            game.Run("wait 8");
            Assert.Equal(Constants.SongState.Empty, gc.LeftPlayerSongState);
            Assert.Null(MusicController.Instance.LeftVinylPlayerRecordData);
            Assert.False(gc.PlayersSynced);
            Assert.Equal(Constants.MainPlayer.Right, gc.MainPlayer);
        }
    }

    [Fact]
    public void ADeckRefusesARecordWhilePlayingOrInMixingMode()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            GameController gc = GameController.Instance;
            RecordController[] records = Records(0);
            game.Run(Drop(0, 0));
            game.Run("wait 1");

            // A drop on the playing left deck is refused. The deck keeps record 0, and record 1
            // stays out of the bag with its opened offset.
            game.Run(Drop(1, 0));
            Assert.Same(records[0].RecordData, MusicController.Instance.LeftVinylPlayerRecordData);
            Assert.False(records[1].InBag);
            Assert.Equal(-0.0085f, records[1].transform.GetChild(0).localPosition.x, 4);

            // With mixing mode forced on, a drop onto the empty right deck is refused as well.
            Field(MixingModeController.Instance, "_mixingModeOn", true);
            game.Run("VinylPlayerHandler#0.OnMouseExit", "VinylPlayerHandler#1.OnMouseEnter", "VinylHandler#1.OnMouseDown", "VinylHandler#1.OnMouseUp", "wait 1");
            Assert.Equal(Constants.SongState.Empty, gc.RightPlayerSongState);
            Assert.Null(MusicController.Instance.RightVinylPlayerRecordData);
        }
    }

    [Fact]
    public void ATemptedDancerWalksToTheFloorDancesAndWhenItsMeterEmptiesRagesAndWalksBackToTheWall()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            RecordCommonScriptableObject record = Records(0)[0].RecordData.Record;
            Dancer dancer = Dancers().First(d => d.DancerColor == record.RecordAndDancerColor);
            Field(dancer, "_domTargetValue", 100f);

            // Hit by its own colour's record, the dancer walks to the floor. Five seconds later it
            // dances at its dance position and is counted once in the controller's dancing totals.
            dancer.AffectDancer(UpgradeHandler.Instance.GetUpgradeableRecord(record));
            Assert.Equal(Constants.DancerState.WalkingToFloor, dancer.DancerState);
            game.Run("wait 5");
            Assert.Equal(Constants.DancerState.Dancing, dancer.DancerState);
            Assert.True(Vector3.Distance((Vector3)Field(dancer, "_myDancePosition"), dancer.transform.position) < 0.1f);
            Assert.Equal(1, ((int[])Field(DancerController.Instance, "_dancingDancersList")).Sum());

            // No record is audible: once the meter is empty the dancer rages, then walks back and waits.
            game.Run("wait 16");
            // A near-empty meter makes the dancer angry within half a second and drops it from the
            // totals. A fresh hit puts it straight back to dancing.
            Field(dancer, "_danceOMeter", 0.01f);
            game.Run("wait 0.5");
            Assert.Equal(Constants.DancerState.Angry, dancer.DancerState);
            Assert.Equal(0, ((int[])Field(DancerController.Instance, "_dancingDancersList")).Sum());
            dancer.AffectDancer(UpgradeHandler.Instance.GetUpgradeableRecord(record));
            Assert.Equal(Constants.DancerState.Dancing, dancer.DancerState);

            // After 17 more seconds it still dances. Emptying the meter again angers it, and ten
            // seconds later it waits back at its wall position.
            game.Run("wait 17");
            Assert.Equal(Constants.DancerState.Dancing, dancer.DancerState);
            Field(dancer, "_danceOMeter", 0.01f);
            game.Run("wait 0.5");
            Assert.Equal(Constants.DancerState.Angry, dancer.DancerState);
            game.Run("wait 10");
            Assert.Equal(Constants.DancerState.Waiting, dancer.DancerState);
            Assert.True(Vector3.Distance((Vector3)Field(dancer, "_myWallPosition"), dancer.transform.position) < 0.1f);
        }
    }

    [Fact]
    public void ADancerWithoutAModelWhoseMeterFillsTurnsGoldenOnceWhileMoreHitsRun()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            RecordCommonScriptableObject record = Records(0)[0].RecordData.Record;
            // A dancer built from the prefab with SetupDancer, given the record's colour and no
            // models.
            Dancer dancer = Object.Instantiate((GameObject)Field(DancerController.Instance, "_prefabDancer")).GetComponent<Dancer>();
            dancer.SetupDancer(record.RecordAndDancerColor, 1, Vector3.zero, null, null);
            game.Run("wait 0.1");
            int golden = 0;
            // Counts DancerPermanent events raised while the listener is attached.
            UnityEngine.Events.UnityAction count = () => golden++;
            EventManager.StartListening(EventManager.Events.DancerPermanent, count);

            // Two hits in a row fill the meter. Within three seconds the dancer turns permanent,
            // and the event fires exactly once.
            dancer.AffectDancer(UpgradeHandler.Instance.GetUpgradeableRecord(record));
            dancer.AffectDancer(UpgradeHandler.Instance.GetUpgradeableRecord(record));
            game.Run("wait 3");
            EventManager.StopListening(EventManager.Events.DancerPermanent, count);
            Assert.True(dancer.PermanentDancer);
            Assert.Equal(1, golden);
        }
    }
}
