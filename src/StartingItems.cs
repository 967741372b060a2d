/*
 * Exposes the inspector-configured starting upgradeable records through a singleton.
 */
using UnityEngine;

public class StartingItems : Singleton<StartingItems>
{
    [SerializeField] private Constants.UpgradeableRecord[] startingRecords;
	public Constants.UpgradeableRecord[] StartingRecords => startingRecords;
}
