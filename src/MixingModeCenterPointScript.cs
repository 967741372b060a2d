/*
 * Raises MarkerInTheMiddle whenever any collider enters this trigger.
 */
using UnityEngine;

public class MixingModeCenterPointScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        EventManager.TriggerEvent(EventManager.Events.MarkerInTheMiddle);
    }
}
