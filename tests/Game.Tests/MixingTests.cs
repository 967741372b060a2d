using System.Linq;
using SonicBloom.Koreo;
using UnityEngine;
using Xunit;
using static GameRun;
using Lines = MixingModeController.Lines;

public class MixingTests
{
    // Test gig (Easy): 4 hits needed; a part is 16 beats at 120 BPM; markers move one line unit a beat; hitting line at -2.
    private const float Zone = 0.25f;

    // The first record on the left deck, two seconds later the second on the right: mixing mode starts.
    private static void StartMixing(GameRun game)
    {
        game.Run(Drop(0, 0));
        game.Run("wait 2");
        game.Run(Drop(1, 1, 0));
        game.Run("wait 1");
    }

    // The tap for a line: the left deck, the mixer, the right deck (Lean OnSelect).
    private static string Tap(Lines line)
    {
        return line == Lines.Left ? "VinylPlayerHandler#0.OnSelect" : line == Lines.Middle ? "MixerObjectHandler.OnSelect" : "VinylPlayerHandler#1.OnSelect";
    }

    private static MixingHitMarker[] Markers()
    {
        return Object.FindObjectsOfType<MixingHitMarker>().Where(m => m.onLine).ToArray();
    }

    private static float Y(MixingHitMarker marker)
    {
        return marker.transform.localPosition.y;
    }

    // Watches the lines a few frames at a time (at most `seconds`) until a marker is between low and high.
    private static MixingHitMarker WaitForMarker(GameRun game, float low, float high, float seconds = 20)
    {
        for (float t = 0; t < seconds; t += 0.017f)
        {
            MixingHitMarker marker = Markers().FirstOrDefault(m => Y(m) > low && Y(m) < high);
            if (marker != null) return marker;
            game.Run("wait 0.017");
        }
        throw new Xunit.Sdk.XunitException("no marker came between " + low + " and " + high);
    }

    // Taps every marker that reaches the hitting zone until `done`.
    private static void TapMarkersUntil(GameRun game, System.Func<bool> done, float seconds = 40)
    {
        for (float t = 0; t < seconds && !done(); t += 0.05f)
        {
            MixingHitMarker marker = Markers().FirstOrDefault(m => Mathf.Abs(Y(m) + 2) < Zone);
            game.Run(marker != null ? Tap(marker.MarkerValues.line) : "wait 0.05");
        }
        Assert.True(done());
    }

    private static bool Beatmatched()
    {
        return GameController.Instance.PlayersSynced;
    }

    [Fact]
    public void ASecondRecordStartsMixingMarkersRunDownOnTheBeatAndHitsBeatmatchTheTracks()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "GameDataHandler.SaveDelay 0.25", "SceneLoader.LoadScene 3", "wait 3");
            Assert.Equal(0.25f, MusicController.Instance.LeftKoreographer.EventDelayInSeconds);
            Assert.Equal(0.25f, MusicController.Instance.RightKoreographer.EventDelayInSeconds);

            StartMixing(game);
            Assert.True(MixingModeController.Instance.MixingModeOn);
            Assert.Contains("_firstPartText: Mixing", game.Screen());

            // Markers a beat apart move down a unit a beat (half a second) and reach the hitting zone.
            MixingHitMarker[] markers = Markers();
            Assert.NotEmpty(markers);
            float first = Y(markers[0]);
            Assert.All(markers, m => Assert.InRange(Mathf.Abs(Y(m) - first) % 1f, 0f, 0.02f));
            game.Run("wait 0.5");
            Assert.InRange(first - Y(markers[0]), 0.98f, 1.02f);
            WaitForMarker(game, -2 - Zone, -2 + Zone);

            for (int hitsLeft = 3; hitsLeft > 0; hitsLeft--)
            {
                MixingHitMarker marker = WaitForMarker(game, -2 - Zone, -2 + Zone);
                game.Run(Tap(marker.MarkerValues.line));
                Assert.False(marker.onLine);
                string screen = game.Screen();
                Assert.Contains("amountText: " + hitsLeft, screen);
                Assert.Contains("extraText: More!", screen);
            }
            Assert.False(Beatmatched());
            MixingHitMarker last = WaitForMarker(game, -2 - Zone, -2 + Zone);
            game.Run(Tap(last.MarkerValues.line));
            Assert.Contains("_secondPartText: Beatmatched!", game.Screen());
            Assert.True(Beatmatched());
            Assert.Equal(MusicController.Instance.GetNotDelayedPlayerSampleTime(Constants.LeftRight.Left),
                MusicController.Instance.GetNotDelayedPlayerSampleTime(Constants.LeftRight.Right));
            // The markers left light up and go; the cross to the middle comes down the mixer's line.
            Assert.Equal(new[] { Lines.Middle }, Markers().Select(m => m.MarkerValues.line));
        }
    }

    [Fact]
    public void TheCrossFadesToTheMiddleThenTheFinalCrossToTheNewSideAndItsRecordMovesTheDancers()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            GameController gc = GameController.Instance;
            Transform knob = (Transform)Field(CrossFaderHandler.Instance, "_knob");
            game.Run(Drop(0, 0));
            game.Run("wait 1", "MixerObjectHandler.OnSelect", "wait 1");
            Assert.Equal(Constants.CrossFaderState.Left, gc.CrossFaderState);
            Assert.Equal(-1f, knob.localPosition.x, 3);

            game.Run("wait 1");
            game.Run(Drop(1, 1, 0));
            GameObject mode = MixingModeController.Instance.transform.Find("MixingMode").gameObject;
            TapMarkersUntil(game, Beatmatched);
            RecordCommonScriptableObject record = MusicController.Instance.RightVinylPlayerRecordData.Record;
            Assert.All(Object.FindObjectsOfType<Dancer>().Where(d => d.DancerColor == record.RecordAndDancerColor),
                d => Assert.Equal(Constants.DancerState.Waiting, d.DancerState));

            TapMarkersUntil(game, () => gc.CrossFaderState == Constants.CrossFaderState.Middle);
            game.Run("wait 0.5");
            Assert.Equal(0f, knob.localPosition.x, 3);
            Assert.All(Object.FindObjectsOfType<Dancer>().Where(d => d.DancerColor == record.RecordAndDancerColor),
                d => Assert.NotEqual(Constants.DancerState.Waiting, d.DancerState));
            Assert.True(MixingModeController.Instance.MixingModeOn);
            Assert.NotEmpty(Markers());
            // The secondary stage's markers follow the main (left) deck, as its final cross does.
            Assert.All(Markers(), m => Assert.Equal(Constants.LeftRight.Left, (Constants.LeftRight?)Field(m, "_sideToFollow")));

            // The secondary stage's markers and then the final cross.
            TapMarkersUntil(game, () => gc.CrossFaderState == Constants.CrossFaderState.Right);
            game.Run("wait 2.5");
            Assert.Equal(1f, knob.localPosition.x, 3);
            Assert.False(MixingModeController.Instance.MixingModeOn);
            Assert.Empty(Markers());
            Assert.False(mode.activeInHierarchy);
        }
    }

    [Fact]
    public void ATapInTheZoneIsAHitBelowTheGateAMissAboveItNothingAndAnUntappedMarkerIsMissed()
    {
        using (var game = new GameRun())
        {
            OpenGig(game);
            StartMixing(game);

            // Above the buffer gate (y -1.55) a tap does nothing.
            MixingHitMarker marker = WaitForMarker(game, 0.2f, 0.8f);
            game.Run(Tap(marker.MarkerValues.line));
            Assert.True(marker.onLine);
            Assert.Contains("comboText: \n", game.Screen() + "\n");

            // Past the gate but not yet in the zone: a miss, and the marker goes.
            marker = WaitForMarker(game, -1.68f, -1.57f);
            game.Run(Tap(marker.MarkerValues.line));
            Assert.False(marker.onLine);
            Assert.Contains("comboText: Missed!", game.Screen());

            // In the zone: a hit, counted down from the four the difficulty needs.
            marker = WaitForMarker(game, -2 - Zone, -2 + Zone);
            game.Run(Tap(marker.MarkerValues.line));
            Assert.Contains("amountText: 3", game.Screen());

            // A marker left alone is counted missed as it leaves the zone; the hits so far stay.
            marker = WaitForMarker(game, -1.68f, -1.57f);
            game.Run("wait 1.5");
            Assert.False(marker.onLine);
            Assert.Contains("comboText: Missed!", game.Screen());
            marker = WaitForMarker(game, -2 - Zone, -2 + Zone);
            game.Run(Tap(marker.MarkerValues.line));
            Assert.Contains("amountText: 2", game.Screen() + Y(marker));
        }
    }

    [Fact]
    public void OnHardTheSecondaryMarkersStartFourBeatsAheadOfTheMainDeck()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12");
            GigSetupHandler.Instance.SelectGig(Gig("Open Mic"), Constants.DifficultyLevel.Hard);
            game.Run("SceneLoader.LoadScene 1", "wait 3");
            StartMixing(game);
            GameController gc = GameController.Instance;
            // A Double's two markers each tell the line they are on.
            game.Run("wait 4");
            Assert.All(Markers(), m => Assert.Equal("Line0" + ((int)m.MarkerValues.line + 1), m.transform.parent.name));
            TapMarkersUntil(game, () => gc.CrossFaderState == Constants.CrossFaderState.Middle, 60);

            // Placed one unit above their target; at 1.5 units a beat on Hard, four beats are 6 above the hitting line.
            Assert.NotEmpty(Markers());
            Assert.All(Markers(), m => Assert.True(Y(m) > -2 + 3.5f * 1.5f + 1, "y " + Y(m)));
        }
    }
}
