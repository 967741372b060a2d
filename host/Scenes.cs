// The scenes that are not in the repository: a builder per build index makes each scene's root objects with the
// game's components and sets what the jobs need; the engine stand-in fills every other serialized slot.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterBuilder(0, BuildHub);
            for (int i = 1; i <= 3; i++) SceneManager.RegisterBuilder(i, BuildGig);
            SceneManager.RegisterBuilder(4, BuildCalibration);
            SceneManager.RegisterBuilder(5, BuildTutorial);
        }

        // A root object carrying one component; managers that outlive a scene load are persistent.
        internal static T Root<T>(bool persistent = false) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            T c = go.AddComponent<T>();
            if (persistent) c.Set("IsPersistant", true);
            GameData.Apply(c);
            return c;
        }

        internal static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            T c = go.AddComponent<T>();
            GameData.Apply(c);
            return c;
        }

        // The managers every scene relies on, made once in the hub and kept across loads.
        private static void Persistent()
        {
            Root<EventManager>(true);
            Root<GameDataHandler>(true);
            Root<SceneLoader>(true);
            Root<LoadingUiHandler>(true);
            Root<RecordBank>(true);
            Root<RecordValues>(true);
            Root<StartingItems>(true);
            Root<UpgradeHandler>(true);
            Root<RecordBagSetup>(true);
            EngineHost.KeepEmpty(Root<GigSetupHandler>(true), "_gigSetupToLoad");
            Root<TutorialChecker>(true);
            Root<RemoteSettingsHandler>(true);
            Root<GraphicSettingsHandler>(true);
            Root<DatabaseHandler>(true);
            Root<FirebaseController>(true);
            Root<AdsManager>(true);
            Root<AnalyticsHandler>(true);
            Root<IAPHandler>(true);
        }

        private static void BuildHub()
        {
            Persistent();
            Root<TextDataUpdater>();
            Root<DialogHandler>();
            Root<AdDroneHandler>().Set("_waitSecondsMin", 20).Set("_waitSecondsMax", 40).Set("_flightSeconds", 15);

            MenuManager menus = Root<MenuManager>();
            var map = new GameObject("MapMenu").AddComponent<MapMenu>();
            var clubs = new List<UiClubHandler>();
            for (int i = 1; i <= 3; i++)
            {
                var club = Child<UiClubHandler>(map, "Club" + i);
                Transform locked = new GameObject("_lockedParent").transform;
                locked.SetParent(club.transform, false);
                clubs.Add(club.Set("_lockedParent", locked.gameObject).Set("_fameNeededText", Child<UnityEngine.UI.Text>(locked, "_fameNeededText")));
            }
            map.Set("_clubHandlers", clubs).Set("_adOfferChancePercentage", 100);
            AdCarScript car = AdOffer(map, "AdCar", Constants.AdPlacementTypes.Cash);
            AdCarScript drone = AdOffer(map, "AdDrone", Constants.AdPlacementTypes.Gems);
            map._adCar = car.gameObject;
            map._adDrone = drone.gameObject;
            map._adDroneAnimator = drone.GetComponent<Animator>();
            GameData.Apply(map);
            menus.StartMenu = EngineHost.MakePrefab(map.gameObject);
            MenuPrefab<NameChangeMenu>(menus, true);
            MenuPrefab<AdDialogMenu>(menus, true);
            BuildClubs(menus);
            BuildStore(menus);
            BuildHome(menus);
            BuildSettings(menus);
        }

        // The car or the drone on the map: a button showing its reward, with its animator.
        private static AdCarScript AdOffer(Component map, string name, Constants.AdPlacementTypes placement)
        {
            var offer = Child<AdCarScript>(map, name).Set("adPlacementType", placement);
            offer.gameObject.AddComponent<Animator>();
            return offer;
        }

        // A menu's prefab for the menu manager; a popup leaves the menus under it shown.
        internal static T MenuPrefab<T>(MenuManager menus, bool popup) where T : Menu
        {
            T menu = new GameObject(typeof(T).Name).AddComponent<T>();
            menu.DisableMenusUnderneath = !popup;
            GameData.Apply(menu);
            menus.MenuPrefabs.Add(EngineHost.MakePrefab(menu.gameObject));
            return menu;
        }
    }
}
