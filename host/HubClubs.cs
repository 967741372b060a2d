// The hub's clubs part: the clubs' taps and badges on the map, the club menu with its gig flyer, and the promo package.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildClubs(MenuManager menus)
        {
            // The map's clubs in the order of the fame list: a tap opens the club, a badge counts its gigs not yet opened.
            var map = menus.StartMenu.GetComponent<MapMenu>();
            var clubs = (List<UiClubHandler>)map.Get("_clubHandlers");
            UnityAction[] taps = { map.OnSmallClubClicked, map.OnClubClicked, map.OnWhereHausClicked };
            for (int i = 0; i < clubs.Count; i++)
            {
                clubs[i].gameObject.AddComponent<Button>().onClick.AddListener(taps[i]);
                Child<NotificationScriptClub>(clubs[i], "Notification").Set("clubId", i + 1);
            }
            Button package = Child<Button>(map, "_packageButton");
            package.onClick.AddListener(map.OnClickPromoPackage);
            map.Set("_packageButton", package);

            // A gig's flyer: tapping it opens the details (dancers, leaderboard, difficulty toggles, play).
            var flyer = new GameObject("GigFlyer").AddComponent<ClubGigSelectionButtonScript>();
            flyer.gameObject.AddComponent<Button>().onClick.AddListener(flyer.FlyerClicked);
            var locked = new GameObject("_lockedParent").transform;
            locked.SetParent(flyer.transform, false);
            flyer.Set("_lockedParent", locked.gameObject).Set("_lockedText", Child<Text>(locked, "_lockedText"));
            var details = new GameObject("_detailsParent").transform;
            details.SetParent(flyer.transform, false);
            foreach (var level in new[] { Constants.DifficultyLevel.Easy, Constants.DifficultyLevel.Normal, Constants.DifficultyLevel.Hard })
                Child<DifficultToggleScript>(details, level + "Toggle").Set("myDifficultyLevel", level);
            Child<Button>(details, "PlayButton").onClick.AddListener(flyer.PlayClicked);
            var rows = new ScoreRowScript[4];
            var leaderBoard = Child<GigButtonLeaderBoardScript>(details, "_leaderBoard");
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = Child<ScoreRowScript>(leaderBoard, "Row" + i);
                var smileys = new Image[5];
                for (int s = 0; s < smileys.Length; s++) smileys[s] = Child<Image>(rows[i], "Smiley" + s);
                rows[i].Set("smileys", smileys);
            }
            leaderBoard.Set("scoreRowScripts", rows);
            flyer.Set("_detailsParent", details.gameObject).Set("_leaderBoard", leaderBoard)
                .Set("_dancerInfo", Child<DancerInfoScript>(details, "_dancerInfo"));
            ClubMenu clubMenu = MenuPrefab<ClubMenu>(menus, false);
            clubMenu.Set("_gigButtonPrefab", EngineHost.MakePrefab(flyer.gameObject));
            Child<Button>(clubMenu, "BackButton").onClick.AddListener(clubMenu.OnBackPressed);

            // The promo package: its opening animation is not played, so it can be closed at once.
            PromoPackageMenu promo = MenuPrefab<PromoPackageMenu>(menus, false);
            var shown = Child<SimpleBoolScript>(promo, "_simpleBoolScript");
            shown.Enabled = true;
            promo.Set("_simpleBoolScript", shown)
                .Set("_recordImages", new List<Image> { Child<Image>(promo, "Record0"), Child<Image>(promo, "Record1") });
            Child<Button>(promo, "CloseButton").onClick.AddListener(promo.OnClickCloseButton);
        }
    }
}
