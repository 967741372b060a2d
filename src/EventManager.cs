/*
 * Keeps a singleton map from each Events value to a UnityEvent, so code can subscribe to,
 * unsubscribe from and fire named events without references to each other. A UnityEvent is created
 * the first time anyone listens to its key. The static methods go through Instance, so the
 * singleton must exist and its Awake, which builds the dictionary, must have run before any call.
 */
using UnityEngine.Events;

public class EventManager : Singleton<EventManager>
{
    public override void Awake()
    {
        base.Awake();
        Init();
    }

    private System.Collections.Generic.Dictionary<Events, UnityEvent> _eventDictionary;

    public enum Events
    {
        MainPlayerChanged,
        SongStateChangedToMainPlayer,
        SongStateChangedBySlavePlayer,
        CrossfaderGodHandTriggered,
        MainPartStarted,
        OtherPartStarted,
        LeftPlayerHit,
        MixerHit,
        RightPlayerHit,
        LoadingUiFadedIn,
        LoadingUiFadedOut,
        SceneLoaded,
        MixingModeVisible,
        MarkerInTheMiddle,
        MarkerHit,
        MixingSuccessfulPrimary,
        MixingSuccessfulSecondary,
        MixingModeComplete,
        BagOpened,
        RecordPlacedToDeck,
        DancerPermanent,
        GigEnded,
        CalibrationExit
    }

    private void Init()
    {
        if (_eventDictionary == null)
        {
            _eventDictionary = new System.Collections.Generic.Dictionary<Events, UnityEvent>();
        }
    }

    public static void StartListening(Events eventToListen, UnityAction listener)
    {
        UnityEvent thisEvent;
        // The first listener for a key creates and stores its UnityEvent; later listeners join
        // that same event.
        if (Instance._eventDictionary.TryGetValue(eventToListen, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            Instance._eventDictionary.Add(eventToListen, thisEvent);
        }
    }

    public static void StopListening(Events eventToListen, UnityAction listener)
    {
        UnityEvent thisEvent;
        // Stopping a key that was never listened to is a no-op.
        if (Instance._eventDictionary.TryGetValue(eventToListen, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(Events eventToTrigger)
    {
        UnityEvent thisEvent;
        // Firing a key nobody has listened to does nothing; otherwise every current listener is
        // invoked.
        if (Instance._eventDictionary.TryGetValue(eventToTrigger, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
