/*
 * Fills in and shows the store's purchase dialog for one item, then passes the purchase to the
 * Store singleton. SetupDialogItem picks the image and name by which of three item subtypes the
 * item is. It takes the price from the localized IAP price for IAP items, or from the item's Price
 * otherwise, and shows stock and the upgrade bar for records only. UpdateData refreshes just the
 * record's upgrade bar, and BuyClicked closes the dialog only when the store reports success.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store's confirm dialog for one item: what it is, its price and stock.
/// </summary>
public class BuyDialogScript : MonoBehaviour
{
    [SerializeField] private Image _itemImage;
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _priceText;
    [SerializeField] private Text _stockText;
    [SerializeField] private UpgradeBarHandler _upgradeBar;

    private StoreItemScriptableObject _storeItemData;

    public void SetupDialogItem(StoreItemScriptableObject storeItemData, int stock)
    {
        _storeItemData = storeItemData;
        gameObject.SetActive(true);

        // At most one of the three as-casts succeeds. If none does, the image and name keep
        // whatever the previous item set.
        var recordItem = storeItemData as StoreItemRecordScriptableObject;
        var iapItem = storeItemData as StoreItemIAPScriptableObject;
        var gemsToCashItem = storeItemData as StoreItemGemsToCashScriptableObject;

        if (recordItem != null)
        {
            _itemImage.sprite = recordItem.RecordData.RecordSprite;
            _nameText.text = recordItem.RecordData.Artist + " - " + recordItem.RecordData.SongName;
        }
        else if (iapItem != null)
        {
            _itemImage.sprite = iapItem.Sprite;
            _nameText.text = iapItem.ItemName;
        }
        else if (gemsToCashItem != null)
        {
            _itemImage.sprite = gemsToCashItem.Sprite;
            // The count and the name are joined with no separator, so any space has to be in
            // ItemName.
            _nameText.text = gemsToCashItem.GigsWorthOfCash + gemsToCashItem.ItemName;
        }

        _priceText.text = iapItem != null
            ? Singleton<IAPHandler>.Instance.GetLocalizedPriceForProductId(iapItem.ProductID)
            : storeItemData.Price.ToString();
        // The stock text tests StoreItemType, not the cast, and shows a stock of 3 as "x3".
        _stockText.text = storeItemData.StoreItemType == Constants.StoreItemTypes.Record ? "x" + stock : string.Empty;

        _upgradeBar.gameObject.SetActive(recordItem != null);
        UpdateData();
    }

    /// <summary>
    /// Shows the record's owned copies again, e.g. after an upgrade or a freebie.
    /// </summary>
    public void UpdateData()
    {
        var recordItem = _storeItemData as StoreItemRecordScriptableObject;

        if (recordItem != null)
        {
            _upgradeBar.SetupUpgradeBar(recordItem.RecordData);
        }
    }

    public void BuyClicked()
    {
        // When BuyItem returns false, the dialog stays open on the same item.
        if (Singleton<Store>.Instance.BuyItem(_storeItemData))
        {
            CloseClicked();
        }
    }

    public void CloseClicked()
    {
        gameObject.SetActive(false);
    }
}
