/*
 * Holds the settings for one club as an editable asset: an identifier, the meter's maximum, and
 * separate decay rates per second for easy, normal and hard difficulty.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ClubSetup")]
public class ClubSetupScriptableObject : ScriptableObject
{
    public int ClubId;

    public int DanceOMeterMaxValue;

    [Header("DoM Decrease Rates")]
    public float easyDecreaseRatePerSecond;
    public float normalDecreaseRatePerSecond;
    public float hardDecreaseRatePerSecond;
}
