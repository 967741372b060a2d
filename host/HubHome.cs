// The hub's home: the collection in pages, two record bags, the picked record's popup, the hidden debug sequence,
// the record info menu and the map's badge counting the records ready to upgrade.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildHome(MenuManager menus)
        {
            // A record in the collection or a bag slot; its mark shows only while a record is picked.
            var item = new GameObject("CollectionItem").AddComponent<CollectionItemScript>();
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.ItemClicked);
            item.Set("_clickableIndication", Hidden(item, "_clickableIndication"));
            EngineHost.MakePrefab(item.gameObject);

            var page = new GameObject("CollectionPage").AddComponent<CollectionPageScript>();
            page.Set("_itemPrefab", item.gameObject).Set("_recordsPerPage", 4);
            EngineHost.MakePrefab(page.gameObject);

            HomeMenu home = MenuPrefab<HomeMenu>(menus, false);
            home.gameObject.AddComponent<Canvas>();
            var bags = new List<UIBagHandler>();
            for (int i = 1; i <= 2; i++) bags.Add(Child<UIBagHandler>(home, "Bag" + i).Set("_itemPrefab", item.gameObject));
            Button sorting = Child<Button>(home, "SortingButton");
            sorting.onClick.AddListener(home.SortingButtonClicked);
            home.Set("_recordBags", bags).Set("_collectionPagePrefab", page.gameObject)
                .Set("_mainScrollSnap", Child<ScrollSnap>(home, "Pages").Set("_currentPage", 1))
                .Set("_sortingButtonText", Child<Text>(sorting, "_sortingButtonText"))
                .Set("_activeRecordHandler", ActiveRecordPopup(home))
                .Set("DebugDialog", Hidden(home, "DebugDialog"));

            // The hidden button sequence that opens the debug prompt.
            var enabler = Child<DebugEnabler>(home, "DebugEnabler");
            var left = Child<Button>(enabler, "SecretLeft");
            var right = Child<Button>(enabler, "SecretRight");
            foreach (var button in new[] { left, right })
            {
                button.onClick.AddListener(() => enabler.OnButtonClick(button));
            }
            enabler.Set("_buttonsSequence", new List<Button> { left, left, right, left });
            enabler.MethodsToRunOnSuccess = new UnityEngine.Events.UnityEvent();
            enabler.MethodsToRunOnSuccess.AddListener(home.OpenDebugPromptDialog);

            InfoMenu info = MenuPrefab<InfoMenu>(menus, false);
            Button upgrade = Child<Button>(info, "_upgradeButton");
            upgrade.gameObject.AddComponent<Image>();
            upgrade.onClick.AddListener(info.OnUpgradeButtonPressed);
            Child<Text>(upgrade, "Label").text = "UPGRADE";
            info.Set("_upgradeButton", upgrade);

            NotificationScriptHome badge = Child<NotificationScriptHome>(menus.StartMenu.GetComponent<MapMenu>(), "HomeNotification");
            badge.Set("myImages", new[] { badge.gameObject.AddComponent<Image>() });
        }

        // The picked record's popup: hidden with everything in it until a record is picked; remove shows for bag records.
        private static BagActiveRecordHandler ActiveRecordPopup(HomeMenu home)
        {
            var popup = Child<BagActiveRecordHandler>(home, "ActiveRecord");
            Canvas parent = Child<Canvas>(popup, "_parent");
            Button remove = Child<Button>(parent, "_removeButton");
            remove.onClick.AddListener(popup.RemoveButtonClicked);
            Child<Button>(parent, "InfoUpgradeButton").onClick.AddListener(popup.InfoUpgradeButtonClicked);
            return popup.Set("_parent", parent.gameObject).Set("_removeButton", remove.gameObject)
                .Set("_artistNameText", Child<Text>(parent, "_artistNameText")).Set("_rarityText", Child<Text>(parent, "_rarityText"))
                .Set("_levelText", Child<Text>(parent, "_levelText")).Set("_recordImage", Child<Image>(parent, "_recordImage"));
        }
    }
}
