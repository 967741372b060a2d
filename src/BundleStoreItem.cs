/*
 * Fills one store bundle tile from its data asset with the sprite, a localized price from
 * IAPHandler, and the discount text and colours, then sends clicks on to Store. SetupBundleItem
 * must run before BundleItemClicked, because the click passes along the stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class BundleStoreItem : MonoBehaviour
{
    [SerializeField] private Image _myImage;
    [SerializeField] private Text _priceText;
    [SerializeField] private Text _discountText;
    [SerializeField] private Button _myButton;
    
    private StoreItemBundleScriptableObject _storeItemData;
    public StoreItemBundleScriptableObject StoreItemData => _storeItemData;
    private bool _inStore;

    public void SetupBundleItem(StoreItemBundleScriptableObject itemData, bool inStore)
    {
        _storeItemData = itemData;
        _inStore = inStore;

        _myImage.sprite = _storeItemData.Sprite;
        string productId = _storeItemData.ProductID;
        _priceText.text = IAPHandler.Instance.GetLocalizedPriceForProductId(productId);
        _priceText.color = _storeItemData.PriceTextColor;
        _discountText.text = _storeItemData.Discount;
        _discountText.color = _storeItemData.DiscountTextColor;

        // Disabling only the Button component keeps the tile visible but makes it unclickable when
        // it is shown outside the store.
        _myButton.enabled = _inStore;
    }

    public void BundleItemClicked()
    {
        Store.Instance.StoreItemClicked(_storeItemData, 0);
    }
}
