/*
 * Shows a "!" badge whenever the saved daily-records date is not today's local date.
 */
using UnityEngine;

public class NotificationScriptStore : NotificationScript
{
	protected override void CheckNotification()
	{
		if (Singleton<GameDataHandler>.Instance.GetDailyRecordsDateTime().Date != System.DateTime.Today)
		{
			ShowNotificationIcon("!");
        }
		else
		{
			HideNotificationIcon();
		}


	}
}
