/*
 * Builds the store screen from four groups: records, gems-to-cash offers, IAP products and
 * bundles. Each group is instantiated from a prefab and tracked in a pair of lists, so a later
 * setup can destroy and rebuild it. Record stock comes from the daily deals that GameDataHandler
 * returns; records are then reordered by stock and any freebies are placed on top, and Restock
 * repeats that sequence after charging the restock price. Purchases go through GameDataHandler,
 * with a red shake on the cash or gems display when they fail, and a coroutine keeps a countdown
 * header to 23:59 current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class Store : Singleton<Store>
{
    [SerializeField] private GameObject _storeItemPrefab;
    [SerializeField] private GameObject _bundleItemPrefab;

    [SerializeField] private BuyDialogScript _buyDialog;

    public BuyDialogScript BuyDialog => _buyDialog;
        

    [Header("Records Items")]
    [SerializeField] private ScrollRectEx _recordsScrollRect;                

    [SerializeField] private List<StoreItemRecordScriptableObject> _itemsForSale;
    /// <summary>
    /// Record rows and their StoreItem scripts are kept in the same order; freebie rows live only
    /// in _freebieStoreItems.
    /// </summary>
    private List<GameObject> _itemsDisplayed = new List<GameObject>();
    private List<StoreItem> _storeRecords = new List<StoreItem>();

    [Header("Gems To Cash Items")]

    [SerializeField] private ScrollRectEx _gemsToCashScrollRect;
    [SerializeField] private List<StoreItemGemsToCashScriptableObject> _gemsToCashItemsForSale;
    [SerializeField] private RectTransform _gemsCashContent;
    private List<GameObject> _gemsToCashItemsDisplayed = new List<GameObject>();
    private List<StoreItem> _gemsToCashStoreItems = new List<StoreItem>();
    
    [Header("IAP Items")]
    private List<GameObject> _IAPItemsDisplayed = new List<GameObject>();
    private List<StoreItem> _IAPStoreItems = new List<StoreItem>();

    [Header("Bundle Items")]
    [SerializeField] private RectTransform _bundleContent;
    [SerializeField] private RectTransform _firstBundleContent;    

    private List<GameObject> _bundleItemsDisplayed = new List<GameObject>();
    private List<BundleStoreItem> _bundleStoreItems = new List<BundleStoreItem>();    

    [Header("Red Shakes")]
    [SerializeField] private RedShakeScript _redShakeCash;
    [SerializeField] private RedShakeScript _redShakeGems;

    [Header("Draw Related")]
    [SerializeField] private float _percentageToDrawFromAllRecords = 0f;
    private List<StoreItem> _freebieStoreItems = new List<StoreItem>();

    [Header("Freebie Related")]
    [SerializeField] private int _amountOfFreebies = 0;

    [Header("Restock Related")]
    [SerializeField] private Text _headerText;
    [SerializeField] private Constants.CurrencyTypes _restockCurrency = Constants.CurrencyTypes.Gems;
    [SerializeField] private int _restockPrice = 20;
    /// <summary>
    /// The time of the last header update, which HeaderTimerLoop compares by minute.
    /// </summary>
    private DateTime _tempDealsTime;

    public void SetupStore()
    {        
        // Each group clears its previous rows before rebuilding.
        SetupRecords();
        SetupGemsToCash();
        SetupIAPs();
        SetupBundles();       

        StartCoroutine(HeaderTimerLoop());
    }

    private void SetupRecords()
    {       
        ClearRecords();

        foreach (StoreItemRecordScriptableObject itemForSale in _itemsForSale)
        {
            var itemObject = Instantiate(_storeItemPrefab, _recordsScrollRect.content);

            _itemsDisplayed.Add(itemObject);

            var itemScript = itemObject.GetComponent<StoreItem>();

            itemScript.SetupStoreItem(itemForSale);
            
            _storeRecords.Add(itemScript);
        }

        // Order matters: the deals set the stock that OrganizeRecords sorts by, and freebies are
        // inserted last so they sit above the sorted records.
        GetDailyRecordDeals();
        OrganizeRecords();
        SetupFreebieRecord();
    }

    private void ClearRecords()
    {
        if (_itemsDisplayed.Count > 0)
        {
            foreach (GameObject item in _itemsDisplayed)
            {
                Destroy(item);
            }

            // The lists are replaced rather than cleared; Destroy takes effect only at the end of
            // the frame, so the old objects linger until then.
            _itemsDisplayed = new List<GameObject>();
        }

        if (_storeRecords.Count > 0)
        {
            _storeRecords = new List<StoreItem>();
        }

        ClearFreebies();
    }

    private void OrganizeRecords()
    {
        // OrderBy is stable and ascending, and each in-stock record is moved to the top in turn,
        // so the highest stock ends first. Stocks A0, B1 and C3 give C, then B, then A among the
        // out-of-stock rows in their existing order.
        var sorted = _storeRecords.OrderBy(x => x.Stock).ToList();

        foreach (StoreItem record in sorted)
        {
            if (record.Stock > 0)
            {
                record.transform.SetSiblingIndex(0);
            }
        }
    }

    private void GetDailyRecordDeals(bool restock = false)
    {
        // RoundToInt rounds halves to the even number, so 10 records at 0.25 draw 2.
        var amountOfTodaysDeals = Mathf.RoundToInt(_storeRecords.Count * _percentageToDrawFromAllRecords);

        var allRecordsData = new List<RecordCommonScriptableObject>();

        foreach (StoreItem record in _storeRecords)
        {
            // Adding record data scriptable object to all records list
            allRecordsData.Add(((StoreItemRecordScriptableObject)record.StoreItemData).RecordData);
        }

        // Get the todays deals from the last game data to see if it's today's deals
        DailyRecordDealsData todaysDeals = Singleton<GameDataHandler>.Instance.GetDailyRecordDeals(amountOfTodaysDeals, allRecordsData, _amountOfFreebies, restock);
        
        // Get the deals from today deals id
        foreach (var recordDealId in todaysDeals.DailyRecordDeals)
        {
            // Each returned id adds one to its record's stock, so a repeated id stacks. An id with
            // no matching row makes Find return null, and the AddToStock call then throws.
            _storeRecords.Find(x => ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID == recordDealId).AddToStock();
        }
    }

    private void ClearRecordStock()
    {
        foreach (StoreItem record in _storeRecords)
        {
            // Used before a restock; freebies are removed too, so SetupFreebieRecord can recreate
            // them.
            record.SetupStock(0);
        }

        ClearFreebies();
    }
    
    private void SetupFreebieRecord()
    {
        // GameDataHandler supplies the freebie ids; a null or empty list means no freebie rows.
        var freebieIDs = Singleton<GameDataHandler>.Instance.GetFreebieIDs();

        if (freebieIDs == null)
            return;

        if ( freebieIDs.Count <= 0)
            return;

        var freebieRecords = new List<RecordCommonScriptableObject>();
        
        foreach ( var freebieID in freebieIDs)
        {
            // Looks ids up in the configured _itemsForSale list, not the instantiated rows; an
            // unknown id makes Find return null, and the RecordData access then throws.
            freebieRecords.Add(_itemsForSale.Find(x => x.RecordData.RecordID == freebieID).RecordData);
        }

        if ( freebieRecords.Count <= 0 )
            return;

        foreach ( RecordCommonScriptableObject record in freebieRecords )
        {
            // Each freebie gets its own runtime data object, priced by video ad and typed Freebie,
            // so the record-stock branch in BuyItem never applies to it.
            var freebieItemData = ScriptableObject.CreateInstance<StoreItemRecordScriptableObject>();

            freebieItemData.RecordData = record;
            freebieItemData.CurrencyType = Constants.CurrencyTypes.VideoAd;
            freebieItemData.StoreItemType = Constants.StoreItemTypes.Freebie;

            var itemObject = Instantiate(_storeItemPrefab, _recordsScrollRect.content);
            // Index 0 places freebies above every record row, with the last freebie ending
            // topmost.
            itemObject.transform.SetSiblingIndex(0);
            var itemScript = itemObject.GetComponent<StoreItem>();
            _freebieStoreItems.Add(itemScript);

            itemScript.SetupStoreItem(freebieItemData);
        }
    }

    public void FreebieEarned(int freebieID)
    {
        // Refreshes the regular row for the same record, and the buy dialog if it is shown, before
        // removing the freebie row. If no freebie row has this id, the Destroy call throws on the
        // null result.
        UpdateDataForRecord(freebieID);

        var freebie = _freebieStoreItems.Find(
            x => ((StoreItemRecordScriptableObject) x.StoreItemData).RecordData.RecordID == freebieID);

        _freebieStoreItems.Remove(
            freebie);
        
        Destroy(
            freebie.gameObject);
    }
    
    private void ClearFreebies()
    {
        if (_freebieStoreItems.Count <= 0)
            return;

        foreach (StoreItem freebieStoreItem in _freebieStoreItems)
        {
            Destroy(freebieStoreItem.gameObject);
        }

        _freebieStoreItems = new List<StoreItem>();
    }

    private void SetupGemsToCash()
    {        
        ClearGemsToCash();

        foreach (StoreItemGemsToCashScriptableObject itemForSale in _gemsToCashItemsForSale)
        {
            // Null entries in the inspector list are skipped.
            if (itemForSale == null)
                continue;

            var itemObject = Instantiate(_storeItemPrefab, _gemsCashContent);

            _gemsToCashItemsDisplayed.Add(itemObject);

            var itemScript = itemObject.GetComponent<StoreItem>();

            itemScript.SetupStoreItem(itemForSale);
            
            _gemsToCashStoreItems.Add(itemScript);
        }
    }

    private void ClearGemsToCash()
    {
        if (_gemsToCashItemsDisplayed.Count > 0)
        {
            foreach (GameObject item in _gemsToCashItemsDisplayed)
            {
                Destroy(item);
            }

            _gemsToCashItemsDisplayed = new List<GameObject>();
        }

        if (_gemsToCashStoreItems.Count > 0)
        {
            _gemsToCashStoreItems = new List<StoreItem>();
        }
    }
    
    private void SetupIAPs()
    {        
        ClearIAPs();
        
        List<StoreItemIAPScriptableObject> products = Singleton<IAPHandler>.Instance.IapProducts;

        foreach (StoreItemIAPScriptableObject iapItem in products)
        {
            if (iapItem == null)
                continue;

            // IAP rows share the gems-to-cash content and are added after those rows.
            var itemObject = Instantiate(_storeItemPrefab, _gemsCashContent);

            _IAPItemsDisplayed.Add(itemObject);

            var itemScript = itemObject.GetComponent<StoreItem>();

            itemScript.SetupStoreItem(iapItem);

            _IAPStoreItems.Add(itemScript);
        }
    }

    private void ClearIAPs()
    {
        if (_IAPItemsDisplayed.Count > 0)
        {
            foreach (GameObject item in _IAPItemsDisplayed)
            {
                Destroy(item);
            }

            _IAPItemsDisplayed = new List<GameObject>();
        }

        if (_IAPStoreItems.Count > 0)
        {
            _IAPStoreItems = new List<StoreItem>();
        }
    }

    private void SetupBundles()
    {        
        ClearBundles();

        // Copying IapBundles into a queue lets the first bundle be taken off on its own; Dequeue
        // throws InvalidOperationException when there are none.
        Queue<StoreItemIAPScriptableObject> bundles = new Queue<StoreItemIAPScriptableObject>(Singleton<IAPHandler>.Instance.IapBundles);
        
        var firstBundle = bundles.Dequeue();
        
        // A null first entry leaves the featured slot empty rather than promoting the next bundle.
        if (firstBundle != null)
        {
            var itemObject = Instantiate(_bundleItemPrefab, _firstBundleContent);

            _bundleItemsDisplayed.Add(itemObject);

            var itemScript = itemObject.GetComponent<BundleStoreItem>();
            
            // The as cast yields null for an entry that is not a bundle scriptable object.
            itemScript.SetupBundleItem(firstBundle as StoreItemBundleScriptableObject, true);

            _bundleStoreItems.Add(itemScript);
        }

        // Setup the other bundles

        foreach (StoreItemIAPScriptableObject iapBundleItem in bundles)
        {
            if (iapBundleItem == null)
                continue;

            var itemObject = Instantiate(_bundleItemPrefab, _bundleContent);

            _bundleItemsDisplayed.Add(itemObject);

            var itemScript = itemObject.GetComponent<BundleStoreItem>();
            
            itemScript.SetupBundleItem(iapBundleItem as StoreItemBundleScriptableObject, true);

            _bundleStoreItems.Add(itemScript);
        }
    }

    private void ClearBundles()
    {
        if (_bundleItemsDisplayed.Count > 0)
        {
            foreach (GameObject item in _bundleItemsDisplayed)
            {
                Destroy(item);
            }

            _bundleItemsDisplayed = new List<GameObject>();
        }

        if (_bundleStoreItems.Count > 0)
        {
            _bundleStoreItems = new List<BundleStoreItem>();
        }
    }

    public void StoreItemClicked(StoreItemScriptableObject storeItemData, int stockCount = 0)
    {
        // stockCount defaults to 0 for callers without stock.
        _buyDialog.SetupDialogItem(storeItemData, stockCount);
    }

    public bool BuyItem(StoreItemScriptableObject storeItemData)
    {
        // GameDataHandler decides whether the purchase goes through; here only the feedback and
        // the record stock are handled.
        bool bought = Singleton<GameDataHandler>.Instance.BuyItem(storeItemData);

        if (!bought)
        {
            // Red shake, not enough currency
            switch (storeItemData.CurrencyType)
            {
                case Constants.CurrencyTypes.Cash:
                    if (_redShakeCash != null)
                    {
                        _redShakeCash.RedShake();
                    }
                    break;
                case Constants.CurrencyTypes.Gems:
                    if (_redShakeGems != null)
                    {
                        _redShakeGems.RedShake();
                    }
                    break;
                // IAP and video ad failures show no shake; an unknown currency throws.
                case Constants.CurrencyTypes.IAP:

                    break;
                case Constants.CurrencyTypes.VideoAd:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        else
        {
            // Remove from stock if this is a record item
            if (storeItemData.StoreItemType == Constants.StoreItemTypes.Record)
            {
                // Regular record rows are matched by id here and lose one stock, then refresh.
                var record = _storeRecords.Find(x => ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID ==
                                                 ((StoreItemRecordScriptableObject)storeItemData).RecordData.RecordID);
                record.RemoveFromStock();
                record.UpdateData();
            }                      
        }

        return bought;
    }

    public void UpdateDataForRecord(int recordId)
    {
        var recordScript = _storeRecords.Find(x => ((StoreItemRecordScriptableObject)x.StoreItemData).RecordData.RecordID == recordId);

        recordScript.UpdateData();

        // The buy dialog is refreshed only while it is shown.
        if (_buyDialog.isActiveAndEnabled)
        {
            _buyDialog.UpdateData();
        }
    }

    private IEnumerator HeaderTimerLoop()
    {
        UpdateHeader();

        while (true)
        {
            // Checks every 25 seconds and redraws only when the clock minute has changed since the
            // last update, so the header lags a minute change by under 25 seconds.
            yield return new WaitForSeconds(25);

            if (DateTime.Now.Minute != _tempDealsTime.Minute)
            {
                UpdateHeader();
            }
        }
    }

    private void UpdateHeader()
    {
        _tempDealsTime = DateTime.Now;

        // The target is 23:59:00 today. At 20:30:00 the span is 3 h 29 min, and after 23:59 it is
        // negative.
        DateTime TargetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 0);

        TimeSpan timeUntilNewStock = TargetTime - DateTime.Now;

        _headerText.text = "New stock in: " + SupportClass.GetTimeHoursMinutesAsString(timeUntilNewStock);
    }

    public void OnClickRestockButton()
    {
        Restock();
    }

    private void Restock()
    {
        // Charges _restockPrice in _restockCurrency, 20 gems by default, through GameDataHandler.
        var bought = Singleton<GameDataHandler>.Instance.BuyRestock(_restockCurrency, _restockPrice);

        if (bought)
        {
            // The same sequence as SetupRecords without recreating rows: stock is zeroed, deals
            // are drawn with restock set, rows are reordered and freebies are rebuilt.
            ClearRecordStock();
            GetDailyRecordDeals(true);
            OrganizeRecords();
            SetupFreebieRecord();
        }
        else
        {
            // The same failure feedback as in BuyItem, chosen by the restock currency.
            switch (_restockCurrency)
            {
                case Constants.CurrencyTypes.Cash:
                    if (_redShakeCash != null)
                    {
                        _redShakeCash.RedShake();
                    }
                    break;
                case Constants.CurrencyTypes.Gems:
                    if (_redShakeGems != null)
                    {
                        _redShakeGems.RedShake();
                    }
                    break;
                case Constants.CurrencyTypes.IAP:

                    break;
                case Constants.CurrencyTypes.VideoAd:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
