/*
 * Holds one public bool on a GameObject for other code or the Inspector to set and read.
 */
using UnityEngine;

public class SimpleBoolScript : MonoBehaviour
{
    public bool Enabled;
}
