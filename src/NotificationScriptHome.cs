/*
 * Badge shows how many records can be upgraded and is hidden when that count is zero or less.
 */
using UnityEngine;

public class NotificationScriptHome : NotificationScript
{
	protected override void CheckNotification()
	{
		int upgradeableRecords = Singleton<UpgradeHandler>.Instance.GetAmountOfUpgradeableRecords();
		if (upgradeableRecords > 0)
		{
			ShowNotificationIcon(upgradeableRecords.ToString());
		}
		else
		{
			HideNotificationIcon();
		}

	}
}
