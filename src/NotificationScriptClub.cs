/*
 * Shows a badge counting this club's gigs that the player's stars unlock but that are not yet
 * tapped open. The badge is hidden when the player lacks the club's fame requirement or nothing is
 * untapped.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationScriptClub : NotificationScript
{
	[SerializeField] private int clubId;
	protected override void CheckNotification()
	{
		if(Singleton<GameDataHandler>.Instance.PlayerData.Fame < Singleton<GigSetupHandler>.Instance.GetFameRequirementsForClubById(clubId))
        {
			HideNotificationIcon();
			return;
        }
		List<GigSetupSciptableObject> clubGigs = Singleton<GigSetupHandler>.Instance.GetGigsByClubId(clubId);
		int ownedStars = Singleton<GameDataHandler>.Instance.GetOwnedStarsForClubId(clubId);
		List<GigSetupSciptableObject> availableGigs = new List<GigSetupSciptableObject>();
		foreach(var gigSo in clubGigs)
        {
			// Example: gigs needing 0, 2 and 5 stars with 2 owned leave two available; if one of
			// those is already tapped open, the badge reads 1.
			if (gigSo.StarsToUnlock <= ownedStars)
			{
				availableGigs.Add(gigSo);
			}
		}
		int untappedGigs = 0;
		foreach(var gigSo in availableGigs)
        {
			if (Singleton<GameDataHandler>.Instance.QueryTappedOpen(gigSo.LevelId)) continue;
			untappedGigs++;
		}
		if(untappedGigs > 0)
        {
			ShowNotificationIcon(untappedGigs.ToString());
        }
		else
        {
			HideNotificationIcon();
        }

	}
}
