using UnityEngine;

public class NotificationScriptHome : NotificationScript
{
	protected override void CheckNotification()
	{
		int claimableRecords = Singleton<UpgradeHandler>.Instance.GetAmountOfUpgradeableRecords();
		// Shows how many records can be upgraded; zero hides the badge.
		if (claimableRecords > 0)
		{
			ShowNotificationIcon(claimableRecords.ToString());
		}
		else
		{
			HideNotificationIcon();
		}

	}
}
