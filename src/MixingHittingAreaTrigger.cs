using UnityEngine;

/// <summary>
/// Sits on a mixing line's hitting zone (a trigger collider) and tells each marker on a line when
/// it enters and leaves the zone.
/// </summary>
public class MixingHittingAreaTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        var marker = other.GetComponent<MixingHitMarker>();

        if (marker != null && marker.onLine)
        {
            marker.SetInHittingArea();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var marker = other.GetComponent<MixingHitMarker>();

        if (marker != null && marker.onLine)
        {
            marker.SetOutHittingArea();
        }
    }
}
