/*
 * Shows a live beat counter in a UI Text for one player side. It registers with that side's
 * Koreographer for "TempoTrack" events and, on each event, writes that side's GameController clip
 * beat count.
 */
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugBeatCountScript : MonoBehaviour
{
    /// <summary>
    /// Picks both the Koreographer and the beat-count source; any value other than Left or Right
    /// throws in Setup and in UpdateBeatCount.
    /// </summary>
    [SerializeField] private Constants.LeftRight _playerSide;

    private Text _myText;

    private void Start()
    {
        _myText = GetComponent<Text>();
        Setup();
    }

    private void Setup()
    {
        Koreographer koreographer;
        switch (_playerSide)
        {
            case Constants.LeftRight.Right:
                koreographer = Singleton<MusicController>.Instance.RightKoreographer;
                break;
            case Constants.LeftRight.Left:
                koreographer = Singleton<MusicController>.Instance.LeftKoreographer;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // The callback runs for each event on the track whose id is "TempoTrack".
        koreographer.RegisterForEvents("TempoTrack",
            new KoreographyEventCallback(UpdateBeatCount));
    }

    private void UpdateBeatCount(KoreographyEvent koreographyEvent)
    {
        string myText;
        // The text gets the prefix "RB: " or "LB: ", giving for example "RB: 12".
        switch (_playerSide)
        {
            case Constants.LeftRight.Right:
                myText = "RB: " + GameController.RightClipBeatCount();
                break;
            case Constants.LeftRight.Left:
                myText = "LB: " + GameController.LeftClipBeatCount();
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        _myText.text = myText;
    }

    private void OnDestroy()
    {
        // Unregisters from both Koreographers, so this works whichever side was chosen.
        Singleton<MusicController>.Instance.RightKoreographer.UnregisterForAllEvents(this);
        Singleton<MusicController>.Instance.LeftKoreographer.UnregisterForAllEvents(this);
    }
}
