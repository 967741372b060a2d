// The store: StoreMenu's prefab carries Store, the tab bar, the cash and gems counters that shake red, the buy
// dialog (closed) and the restock button; Store's item prefabs; the store's "!" on the map.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    public static partial class Scenes
    {
        private static void BuildStore(MenuManager menus)
        {
            StoreMenu menu = MenuPrefab<StoreMenu>(menus, false);
            Store store = menu.gameObject.AddComponent<Store>();

            // Records, gems to cash and bundles: one tab each.
            NaviBarHandler naviBar = Child<NaviBarHandler>(menu, "_naviBarHandler");
            foreach (string tab in new[] { "RecordsTab", "GemsCashTab", "BundlesTab" })
                Child<Image>(naviBar, tab).gameObject.AddComponent<NaviButton>();
            menu.Set("_naviBarHandler", naviBar);

            BuyDialogScript dialog = Child<BuyDialogScript>(menu, "_buyDialog");
            Child<Button>(dialog, "BuyButton").onClick.AddListener(dialog.BuyClicked);
            Child<Button>(dialog, "CloseButton").onClick.AddListener(dialog.CloseClicked);
            dialog.gameObject.SetActive(false);

            Child<Button>(menu, "RestockButton").onClick.AddListener(store.OnClickRestockButton);
            store.Set("_storeItemPrefab", StoreItemPrefab())
                .Set("_bundleItemPrefab", BundleItemPrefab())
                .Set("_buyDialog", dialog)
                .Set("_redShakeCash", Counter(menu, "Cash"))
                .Set("_redShakeGems", Counter(menu, "Gems"));
            GameData.Apply(store);

            Child<NotificationScriptStore>(menus.StartMenu.transform, "StoreNotification");
        }

        // A tile of the store; the upgrade bar, the freebie and the waiting-for-ad parts start hidden.
        private static GameObject StoreItemPrefab()
        {
            StoreItem item = new GameObject("StoreItem").AddComponent<StoreItem>();
            Button button = Child<Button>(item, "_button");
            button.onClick.AddListener(item.ItemClick);
            Text outOfStock = Child<Text>(item, "_outOfStockText");
            outOfStock.text = "OUT OF STOCK";
            item.Set("_button", button)
                .Set("_upgradeBar", Hidden(Child<UpgradeBarHandler>(item, "_upgradeBar")))
                .Set("_freebieParent", Hidden(item, "_freebieParent"))
                .Set("waitingParent", Hidden(item, "waitingParent"))
                .Set("_outOfStockText", outOfStock);
            return EngineHost.MakePrefab(item.gameObject);
        }

        private static GameObject BundleItemPrefab()
        {
            BundleStoreItem item = new GameObject("BundleStoreItem").AddComponent<BundleStoreItem>();
            Button button = Child<Button>(item, "_myButton");
            button.onClick.AddListener(item.BundleItemClicked);
            item.Set("_myButton", button);
            return EngineHost.MakePrefab(item.gameObject);
        }

        // The player's cash or gems: a text kept up to date, with an icon beside it; both shake when short.
        private static RedShakeScript Counter(Component menu, string kind)
        {
            Text text = Child<Text>(menu, kind + "Text");
            Type field = typeof(UpdateTextElement).GetNestedType("TextFieldType", BindingFlags.NonPublic);
            text.gameObject.AddComponent<UpdateTextElement>().Set("_textFieldType", Enum.Parse(field, kind));
            RedShakeScript shake = text.gameObject.AddComponent<RedShakeScript>();
            shake.TextToUse = text;
            shake.ImageToUseTransform = (RectTransform)Child<Image>(menu, kind + "Icon").transform;
            return shake;
        }

        private static T Hidden<T>(T c) where T : Component
        {
            c.gameObject.SetActive(false);
            return c;
        }

        private static GameObject Hidden(Component parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.SetActive(false);
            return go;
        }
    }
}
