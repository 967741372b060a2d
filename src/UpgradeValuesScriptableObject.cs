/*
 * Asset that holds two float multipliers, one for reach and one for impact, set in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeSetup")]
public class UpgradeValuesScriptableObject : ScriptableObject
{
    public float ReachMultiplier;
    public float ImpactMultiplier;
}
