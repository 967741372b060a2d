/*
 * Fills one store tile from a store item asset. SetupStoreItem sets the texts, sprites, price icon
 * and button state from the item type and currency type. When the tile sits outside the store
 * (InStore false), it also decides whether the button stays usable. Only Record items track a
 * stock count: SetupStock, AddToStock and RemoveFromStock change the price text, the out-of-stock
 * label and the "xN" count together. ItemClick passes in-store clicks to Store and opens record
 * info otherwise. SetupStoreItem must run first, because every other method reads _storeItemData.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     This script is responsible for what item is shown in which section of the store/UI
/// </summary>
public class StoreItem : MonoBehaviour
{
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _infoText;
    [SerializeField] private Text _priceText;
    [SerializeField] private Image _priceImage;
    [SerializeField] private Text _outOfStockText;
    [SerializeField] private Image _itemImage;
    [SerializeField] private Button _button;
    [SerializeField] private Text _stockAmountText;
    
    [SerializeField] private Sprite _cashSprite;
    [SerializeField] private Sprite _gemSprite;
    
    /// <summary>
    /// Record and Freebie tiles use this colour and font size for the info text, which shows the
    /// rarity.
    /// </summary>
    [SerializeField] private Color32 _infoColorRecord;
    [SerializeField] private int _fontSizeRecord = 20;
    
    /// <summary>
    /// CashFromGems, GemsFromIAP and BundleIAP tiles all use this style for the info text, which
    /// shows an amount.
    /// </summary>
    [SerializeField] private Color32 _infoColorGemsToCash;
    [SerializeField] private int _fontSizeGemsToCash = 20;
    
    /// <summary>
    /// _freebieParent is shown only for in-store Freebie tiles. waitingParent is visible only while
    /// WaitForAdReady waits for an ad.
    /// </summary>
    [SerializeField] private GameObject _freebieParent;
    [SerializeField] private GameObject waitingParent;

    /// <summary>
    /// Only Record setup turns the upgrade bar on, so UpdateData does nothing for other tile types.
    /// </summary>
    [SerializeField] private UpgradeBarHandler _upgradeBar;

    private StoreItemScriptableObject _storeItemData;
    /// <summary>
    /// Only the three stock methods change this, and each of them acts only on Record items.
    /// </summary>
    private int _stock;

    /// <summary>
    /// When false, the tile is not part of the store: SetupStoreItem sets the button from the item
    /// type, and ItemClick opens info instead of buying.
    /// </summary>
    public bool InStore = true;

    public StoreItemScriptableObject StoreItemData { get { return _storeItemData; } }
    public int Stock { get { return _stock; } }
    
    /// <summary>
    /// The asset is stored even when it is null. In that case the method returns before touching
    /// InStore or any UI, so the tile keeps what it showed before.
    /// </summary>
    public void SetupStoreItem(StoreItemScriptableObject storeItemData, bool inStore = true)
    {
        _storeItemData = storeItemData;
        
        if (_storeItemData == null)
        {
            return;
        }

        InStore = inStore;
        
        // Sets the tile content for the item type. An enum value not handled here throws
        // ArgumentOutOfRangeException.
        switch (_storeItemData.StoreItemType)
        {
            case Constants.StoreItemTypes.Record:
                _nameText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.Artist;
                _infoText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordRarity.ToString();
                _infoText.fontSize = _fontSizeRecord;
                _infoText.color = _infoColorRecord;
                _itemImage.sprite = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordSprite;
                // A Record tile starts out of stock, with the button off and the price hidden,
                // until SetupStock or AddToStock gives it a positive count.
                _outOfStockText.gameObject.SetActive(true);
                _stockAmountText.text = string.Empty;
                _button.enabled = false;
                _priceText.gameObject.SetActive(false);

                _upgradeBar.gameObject.SetActive(true);
                _upgradeBar.SetupUpgradeBar(((StoreItemRecordScriptableObject)_storeItemData).RecordData);
                break;
            case Constants.StoreItemTypes.CashFromGems:
                // The gig count and ItemName are joined with no separator, so any space has to be
                // part of ItemName.
                _nameText.text = ((StoreItemGemsToCashScriptableObject)_storeItemData).GigsWorthOfCash +
                                 ((StoreItemGemsToCashScriptableObject)_storeItemData).ItemName;
                _itemImage.sprite = ((StoreItemGemsToCashScriptableObject)_storeItemData).Sprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _priceText.text = _storeItemData.Price.ToString();
                _button.enabled = true;

                // Cash is the highest unlocked gig reward times GigsWorthOfCash; for example, a
                // reward of 500 and 3 gigs shows 1500. The value is fixed when setup runs and only
                // changes if SetupStoreItem runs again.
                var cashAmount = GameDataHandler.Instance.GetHighestUnlockedGigReward() * ((StoreItemGemsToCashScriptableObject)_storeItemData).GigsWorthOfCash;
                _infoText.text = cashAmount.ToString();
                _infoText.fontSize = _fontSizeGemsToCash;
                _infoText.color = _infoColorGemsToCash;
                break;
            // A bundle is an IAP entry too, and its tile shows the same name, gems and price.
            case Constants.StoreItemTypes.BundleIAP:
            case Constants.StoreItemTypes.GemsFromIAP:
                _nameText.text = ((StoreItemIAPScriptableObject)_storeItemData).ItemName;
                _itemImage.sprite = ((StoreItemIAPScriptableObject)_storeItemData).Sprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _button.enabled = true;
                _infoText.fontSize = _fontSizeGemsToCash;
                _infoText.color = _infoColorGemsToCash;
                _infoText.text = ((StoreItemIAPScriptableObject)_storeItemData).AmountOfGems.ToString();

                string productId = ((StoreItemIAPScriptableObject)_storeItemData).ProductID;
                // IAP tiles ignore the Price field and show the localized price string that
                // IAPHandler returns for the product id.
                _priceText.text = IAPHandler.Instance.GetLocalizedPriceForProductId(productId);
                break;
            case Constants.StoreItemTypes.Freebie:
                _nameText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.Artist;
                _infoText.text = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordRarity.ToString();
                _infoText.fontSize = _fontSizeRecord;
                _infoText.color = _infoColorRecord;
                _itemImage.sprite = ((StoreItemRecordScriptableObject)_storeItemData).RecordData.RecordSprite;
                _outOfStockText.gameObject.SetActive(false);
                _stockAmountText.text = string.Empty;
                _button.enabled = true;
                _priceText.gameObject.SetActive(false);
            
                // A Freebie shown outside the store skips the freebie overlay and the ad wait.
                if (!InStore) break;
            
                _freebieParent.SetActive(true);
                // The coroutine runs on this component, so Unity stops it if the tile's GameObject
                // is deactivated.
                StartCoroutine(WaitForAdReady());
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Picks the currency icon next to the price. IAP and VideoAd hide the icon instead, and
        // any other value throws.
        switch (_storeItemData.CurrencyType)
        {
            case Constants.CurrencyTypes.Cash:
                _priceImage.sprite = _cashSprite;
                break;
            case Constants.CurrencyTypes.Gems:
                _priceImage.sprite = _gemSprite;
                break;
            case Constants.CurrencyTypes.IAP:
            case Constants.CurrencyTypes.VideoAd:
                _priceImage.enabled = false;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Outside the store, purchase tiles are disabled, while Record and Freebie tiles are
        // enabled so ItemClick can open their info. This also overrides the out-of-stock disabled
        // state set above.
        if (!InStore)
        {
            switch (_storeItemData.StoreItemType)
            {
                case Constants.StoreItemTypes.CashFromGems:
                case Constants.StoreItemTypes.GemsFromIAP:
                case Constants.StoreItemTypes.BundleIAP:
                    _button.enabled = false;
                    break;
                case Constants.StoreItemTypes.Record:
                case Constants.StoreItemTypes.Freebie:
                    _button.enabled = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Adds one unit, so the tile always ends up purchasable: price shown, out-of-stock label
    /// hidden and a count such as "x3".
    /// </summary>
    public void AddToStock()
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
        {
            return;
        }
        
        _stock++;
        _button.enabled = true;
        _priceText.text = _storeItemData.Price.ToString();
        _priceText.gameObject.SetActive(true);
        _outOfStockText.gameObject.SetActive(false);
        _stockAmountText.text = "x" + _stock;
    }
    
    /// <summary>
    /// Takes away one unit. If the count is still positive, the tile stays purchasable; otherwise
    /// it returns to the out-of-stock look. For example, going from 1 to 0 disables the button,
    /// hides the price and clears the count.
    /// </summary>
    public void RemoveFromStock()
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
        {
            return;
        }
        
        _stock--;
        if (_stock > 0)
        {
            _button.enabled = true;
            _priceText.text = _storeItemData.Price.ToString();
            _priceText.gameObject.SetActive(true);
            _outOfStockText.gameObject.SetActive(false);
            _stockAmountText.text = "x" + _stock;
        }
        else
        {
            _button.enabled = false;
            _priceText.gameObject.SetActive(false);
            _outOfStockText.gameObject.SetActive(true);
            _stockAmountText.text = string.Empty;
        }
    }
    
    /// <summary>
    /// Sets an absolute count and applies the same display rule as RemoveFromStock, so a count of 0
    /// or less shows the tile as out of stock.
    /// </summary>
    public void SetupStock(int stock)
    {
        if (_storeItemData.StoreItemType != Constants.StoreItemTypes.Record)
        {
            return;
        }
        
        _stock = stock;
        if (_stock > 0)
        {
            _button.enabled = true;
            _priceText.text = _storeItemData.Price.ToString();
            _priceText.gameObject.SetActive(true);
            _outOfStockText.gameObject.SetActive(false);
            _stockAmountText.text = "x" + _stock;
        }
        else
        {
            _button.enabled = false;
            _priceText.gameObject.SetActive(false);
            _outOfStockText.gameObject.SetActive(true);
            _stockAmountText.text = string.Empty;
        }
    }

    public void ItemClick()
    {
        if (InStore)
        {
            // Store gets the current stock together with the data, so it can decide whether a
            // purchase is possible.
            Store.Instance.StoreItemClicked(_storeItemData, _stock);
            return;
        }
            
        switch (_storeItemData.StoreItemType)
        {
            case Constants.StoreItemTypes.Record:
            case Constants.StoreItemTypes.Freebie:
                // Shows InfoMenu with the upgradeable version of the tile's record, which
                // UpgradeHandler looks up from the record data.
                InfoMenu.Show(UpgradeHandler.Instance
                    .GetUpgradeableRecord(((StoreItemRecordScriptableObject)_storeItemData).RecordData));
                break;
            case Constants.StoreItemTypes.CashFromGems:
            case Constants.StoreItemTypes.GemsFromIAP:
            case Constants.StoreItemTypes.BundleIAP:
                // Purchase tiles react to nothing outside the store; SetupStoreItem has already
                // disabled their button.
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// The bar is refreshed only while it is active and enabled, which in practice means Record
    /// tiles.
    /// </summary>
    public void UpdateData()
    {
        if (_upgradeBar.isActiveAndEnabled)
        {
            _upgradeBar.UpdateBar();
        }
    }

    /// <summary>
    /// If an ad is already ready, the coroutine ends at once and the waiting overlay never appears.
    /// Otherwise the overlay stays up until AdsManager reports a ready ad; WaitUntil checks this
    /// once per frame.
    /// </summary>
    private IEnumerator WaitForAdReady()
    {
        if (AdsManager.Instance.IsAdReady())
        {
            yield break;
        }
        
        waitingParent.SetActive(true);
        yield return new WaitUntil(AdsManager.Instance.IsAdReady);
        waitingParent.SetActive(false);

        yield return null;
    }
}
