/*
 * Fires an animator trigger on each TempoTrack event from the main player's Koreographer, and
 * moves the subscription whenever the main player changes.
 */
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.Events;

public class BeatPulserScript : MonoBehaviour {

    
    public Koreographer KoreographerToListen;
    public string PulseTrigger = "Pulse";
    Animator _pulseAnimator;
    
    
    
    void OnEnable()
    {
        EventManager.StartListening(EventManager.Events.MainPlayerChanged, SetupPulser);
        // Re-enabled after a setup: the main player's beats are taken up again.
        if (_pulseAnimator != null) SetupPulser();
    }
    
    void SetupPulser () {
        if (KoreographerToListen != null)
        {
            // The old Koreographer is released first, so a change of main player never leaves two
            // sources pulsing.
            KoreographerToListen.UnregisterForAllEvents(this);
        }

        if (_pulseAnimator == null)
        {
            _pulseAnimator = GetComponent<Animator>();
        }
        KoreographerToListen = Singleton<GameController>.Instance.GetMainPlayerKoreographer();
        KoreographerToListen.RegisterForEvents("TempoTrack",Pulse);
    }
    
    void Pulse(KoreographyEvent koreographyEvent)
    {
        _pulseAnimator.SetTrigger(PulseTrigger);
    }
    
    void OnDisable()
    {
        // While disabled, listening stops on both the Koreographer and the event manager.
        if (KoreographerToListen != null)
        {
            KoreographerToListen.UnregisterForAllEvents(this);
        }   
        
        EventManager.StopListening(EventManager.Events.MainPlayerChanged, SetupPulser);
    }
}
