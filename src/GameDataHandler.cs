/*
 * Keeps the player's saved game state in memory and stores each part under its own ES3 key. Awake
 * loads every part that has been saved, Start adds the starting records, and pausing or destroying
 * the object writes everything back, unless ResetSaveData set the flag, in which case the save
 * files are deleted instead. Public methods change one part (currency, gigs, owned records and
 * upgrades, daily deals, unlock timers, tutorial stages, gem rewards, settings) and most of them
 * save that part right away, often also refreshing on-screen text through TextDataUpdater.
 * Properties and getters hand out the live lists, so edits made through them are written at the
 * next save of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every field below is read in LoadSavedData and written in SaveAllData. Most initializers are the
/// values a fresh install keeps for a key that has never been saved. The promo date, delay and
/// graphic setting instead get their fallback from the Load call itself.
/// </summary>
public class GameDataHandler : Singleton<GameDataHandler>
{
    //the key strings required when saving the save files.
    private const string PlayerDataKeyString = "PlayerData";
    private const string GigDatasKeyString = "GigDatas";
    private const string RecordBagsKeyString = "RecordBags";
    private const string UpgradeDataKeyString = "UpgradeData";
    private const string DailyRecordDealsKeyString = "DailyRecordDeals";
    private const string UnlockTimersKeyString = "UnlockTimers";
    private const string TutorialKeyString = "Tutorial02";
    private const string PromoPackageString = "PromoPackage";
    private const string SavedDelay = "SavedDelay";
    private const string EarnedGemRewardsString = "EarnedGemRewards";
    private const string FlyersTappedOpenString = "FlyersTappedOpen";
    private const string NameChangesLeftString = "NameChangesLeft";
    private const string GraphicSettingKeyString = "GraphicSetting";

    [SerializeField]
    private PlayerData _playerData = new PlayerData();
    [SerializeField]
    private List<GigData> _gigDatas = new List<GigData>();
    [SerializeField]
    private List<BagData> _recordBags = new List<BagData>();
    [SerializeField]
    private List<UpgradeData> _upgradeDatas = new List<UpgradeData>();
    [SerializeField]
    private DailyRecordDealsData _dailyRecordDeals = new DailyRecordDealsData();
    [SerializeField]
    private List<UnlockTimerData> _unlockTimerDatas = new List<UnlockTimerData>();
    [SerializeField]
    private List<Constants.TutorialStages> _tutorialStagesDone = new List<Constants.TutorialStages>();
    [SerializeField]
    private DateTime _promoPackageOpened = DateTime.Now;
    [SerializeField]
    private List<Constants.GemRewardTypes> _earnedGemRewards = new List<Constants.GemRewardTypes>();
    [SerializeField]
    private List<int> flyersTappedOpen = new List<int>();
    [SerializeField]
    private int nameChangesLeft = 2;
    [SerializeField]
    private byte graphicSetting;

    /// <summary>
    /// Only ResetSaveData sets this, and only OnDestroy reads it, to decide between deleting the
    /// save files and saving. It is never persisted.
    /// </summary>
    private bool _markedForReset = false;

    #region Property

    public PlayerData PlayerData => _playerData;
    public List<GigData> GigDatas => _gigDatas;
    public List<UpgradeData> UpgradeDatas => _upgradeDatas;
    public int NameChangesLeft => nameChangesLeft;
    public byte GraphicSetting => graphicSetting;
    /// <summary>
    /// Loaded with a 0.1 fallback. It changes only through SaveDelay, which also saves it.
    /// </summary>
    public double SavedDelayInSeconds { get; private set; }

    #endregion

    #region Setup/Teardown

    /// <summary>
    /// Loading here means saved state is already in place when this object's Start adds the
    /// starting records on top of it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        LoadSavedData();
    }

    /// <summary>
    /// Runs after LoadSavedData, so starting records only fill gaps in the loaded data and never
    /// reset upgrade levels that were already saved.
    /// </summary>
    private void Start()
    {
        //add the starting items.
        CheckStartingItemsSaved();
    }

    /// <summary>
    /// Unity passes true when the app goes to the background. Saving then keeps progress if the
    /// process ends while paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveAllData();
        }
    }

    /// <summary>
    /// When the reset flag is set, the files are deleted and nothing is saved, so the in-memory
    /// state is not written back over the wipe.
    /// </summary>
    void OnDestroy()
    {
        if (_markedForReset)
        {
            DeleteSaveFiles();
        }
        else
        {
            SaveAllData();
        }
    }

    #endregion

    #region Save Files

    /// <summary>
    /// Keys guarded by KeyExists are read only if present, so a missing key leaves the field
    /// initializer in place. Keys whose Load call carries a default (promo date, delay, flyers,
    /// graphic setting) are read every time and fall back to that default.
    /// </summary>
    private void LoadSavedData()
    {
        if (ES3.KeyExists(PlayerDataKeyString))
        {
            _playerData = ES3.Load<PlayerData>(PlayerDataKeyString);
        }
        if (ES3.KeyExists(GigDatasKeyString))
        {
            _gigDatas = ES3.Load<List<GigData>>(GigDatasKeyString, new List<GigData>());
        }
        if (ES3.KeyExists(RecordBagsKeyString))
        {
            _recordBags = ES3.Load<List<BagData>>(RecordBagsKeyString);
        }
        if (ES3.KeyExists(UpgradeDataKeyString))
        {
            _upgradeDatas = ES3.Load<List<UpgradeData>>(UpgradeDataKeyString);
        }
        if (ES3.KeyExists(DailyRecordDealsKeyString))
        {
            _dailyRecordDeals = ES3.Load<DailyRecordDealsData>(DailyRecordDealsKeyString);
        }
        if (ES3.KeyExists(UnlockTimersKeyString))
        {
            _unlockTimerDatas = ES3.Load<List<UnlockTimerData>>(UnlockTimersKeyString);
        }
        if (ES3.KeyExists(TutorialKeyString))
        {
            _tutorialStagesDone = ES3.Load<List<Constants.TutorialStages>>(TutorialKeyString);
        }

        // With no saved promo date, the fallback is the current time.
        _promoPackageOpened = ES3.Load<DateTime>(PromoPackageString, DateTime.Now);
        SavedDelayInSeconds = ES3.Load<double>(SavedDelay, 0.1);

        if (ES3.KeyExists(EarnedGemRewardsString))
        {
            _earnedGemRewards = ES3.Load<List<Constants.GemRewardTypes>>(EarnedGemRewardsString);
        }

        flyersTappedOpen = ES3.Load<List<int>>(FlyersTappedOpenString, new List<int>());
        if (ES3.KeyExists(NameChangesLeftString))
        {
            nameChangesLeft = ES3.Load<int>(NameChangesLeftString);
        }

        // Default graphic setting is Low when nothing has been saved.
        graphicSetting = ES3.Load<byte>(GraphicSettingKeyString, (byte)GraphicSettingsHandler.GraphicsSettingsStates.Low);
    }

    /// <summary>
    /// Writes every key in turn, each helper saving one field under its key. A new saved field
    /// needs a key constant, a branch in LoadSavedData, a save helper and a call here.
    /// </summary>
    private void SaveAllData()
    {
        SavePlayerData();
        SaveGigsData();
        SaveBagContentData();
        SaveRecordsData();
        SaveDailyDealsData();
        SaveUnlockTimersData();
        SaveTutorialData();
        SavePromoPackageArrivalData();
        SaveSavedDelay();
        SaveEarnedGemRewards();
        SaveFlyersTappedOpen();
        SaveNameChanges();
        SaveSettingsData();
    }

    private void SavePlayerData()
    {
        ES3.Save(PlayerDataKeyString, _playerData);
    }

    private void SaveGigsData()
    {
        ES3.Save(GigDatasKeyString, _gigDatas);
    }

    private void SaveBagContentData()
    {
        ES3.Save(RecordBagsKeyString, _recordBags);
    }

    /// <summary>
    /// Writes the upgrade list, which also holds the owned copy count for each record.
    /// </summary>
    private void SaveRecordsData()
    {
        ES3.Save(UpgradeDataKeyString, _upgradeDatas);
    }

    private void SaveDailyDealsData()
    {
        ES3.Save(DailyRecordDealsKeyString, _dailyRecordDeals);
    }

    private void SaveUnlockTimersData()
    {
        ES3.Save(UnlockTimersKeyString, _unlockTimerDatas);
    }

    private void SaveTutorialData()
    {
        ES3.Save(TutorialKeyString, _tutorialStagesDone);
    }

    private void SavePromoPackageArrivalData()
    {
        ES3.Save(PromoPackageString, _promoPackageOpened);
    }

    private void SaveSavedDelay()
    {
        ES3.Save(SavedDelay, SavedDelayInSeconds);
    }

    private void SaveEarnedGemRewards()
    {
        ES3.Save(EarnedGemRewardsString, _earnedGemRewards);
    }

    private void SaveFlyersTappedOpen()
    {
        ES3.Save(FlyersTappedOpenString, flyersTappedOpen);
    }

    private void SaveNameChanges()
    {
        ES3.Save(NameChangesLeftString, nameChangesLeft);
    }

    private void SaveSettingsData()
    {
        ES3.Save(GraphicSettingKeyString, graphicSetting);
    }

    /// <summary>
    /// Only sets the flag and quits; the deletion itself happens in OnDestroy. Application.Quit
    /// does nothing in the Unity editor, so there the flag only acts when the object is destroyed
    /// some other way.
    /// </summary>
    public void ResetSaveData()
    {
        _markedForReset = true;
        Application.Quit();
    }

    /// <summary>
    /// Deletes every file ES3 lists in the persistent data folder, not only the keys named above,
    /// and logs each name as a warning first.
    /// </summary>
    private void DeleteSaveFiles()
    {
        string[] filePath = ES3.GetFiles(Application.persistentDataPath);

        foreach (string file in filePath)
        {
            Debug.LogWarning(file);
            ES3.DeleteFile(file);
        }
    }

    #endregion

    #region Player/Gig Saving

    /// <summary>
    /// The name is saved, sent to the database handler and shown in the UI whether or not a change
    /// is counted. Only with useNameChanges does the counter drop, held at zero, so 0 stays 0
    /// instead of becoming -1.
    /// </summary>
    public void SavePlayerName(string playerName, bool useNameChanges = false)
    {
        _playerData.Name = playerName;
        SavePlayerData();
        Singleton<DatabaseHandler>.Instance.UpdateUser();
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();

        if (!useNameChanges) return;
        nameChangesLeft--;
        if (nameChangesLeft < 0) nameChangesLeft = 0;
        SaveNameChanges();
    }

    /// <summary>
    /// The flag is saved at once, and nothing in this class clears it.
    /// </summary>
    public void SetToTestPlayer()
    {
        _playerData.TestUser = true;
        SavePlayerData();
    }

    /// <summary>
    /// Fame and cash are added before any gig check, so a null gigData only awards currency and
    /// returns null. Player data is not saved here; the currency change is written by a later
    /// SavePlayerData call or by the pause/destroy save.
    /// </summary>
    public GigData SaveGig(int fame, int cash, GigData gigData = null)
    {
        // add the fame and cash gained
        _playerData.Fame += fame;
        _playerData.Cash += cash;

        if(gigData == null)
        {
            return null;
        }
        if (_gigDatas != null)
        {
            // check every gig data to see if there is one with matching data
            for (int i = 0; i < _gigDatas.Count; i++)
            {
                GigData existingGigData = _gigDatas[i];
                // A stored gig matches only when both ClubId and GigId match. The first match is
                // merged and the stored entry returned; with no match, gigData itself is appended.
                if (existingGigData.ClubId != gigData.ClubId || existingGigData.GigId != gigData.GigId)
                {
                    continue;
                }
                return SaveExistingGig(i, gigData);
            }
        }

        SaveNewGig(gigData);
        return gigData;
    }

    /// <summary>
    /// Stores the caller's object as is, so later changes made through the returned reference alter
    /// the saved entry.
    /// </summary>
    private void SaveNewGig(GigData gigData)
    {
        _gigDatas.Add(gigData);
        SaveGigsData();
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
    }

    /// <summary>
    /// Merges into the stored entry instead of replacing it. With the same ApiVersion the higher
    /// score is kept, so a stored 900 against a new 750 stays 900. With a different ApiVersion the
    /// new score is taken even if lower, and the current version is stamped. Stars only ever rise.
    /// </summary>
    private GigData SaveExistingGig(int index, GigData newGigData)
    {
        // if it's from a different version of the API, set the score to the new score
        if (_gigDatas[index].ApiVersion == Singleton<DatabaseHandler>.Instance.ApiVersion)
        {
            if (_gigDatas[index].Score < newGigData.Score)
            {
                _gigDatas[index].Score = newGigData.Score;
            }
        }
        else
        {
            _gigDatas[index].Score = newGigData.Score;
            _gigDatas[index].ApiVersion = Singleton<DatabaseHandler>.Instance.ApiVersion;
        }

        // if it's more stars, save the new star level
        if (_gigDatas[index].Stars < newGigData.Stars)
        {
            _gigDatas[index].Stars = newGigData.Stars;
        }

        SaveGigsData();
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        return _gigDatas[index];
    }

    /// <summary>
    /// Matches on LevelId, not on the ClubId and GigId pair that SaveGig uses. Any stored gig
    /// counts as completed, whatever its stars or score.
    /// </summary>
    public bool GigCompleted(GigSetupSciptableObject gigSetup)
    {
        return _gigDatas.Exists(x => x.LevelId == gigSetup.LevelId);
    }

    #endregion

    #region Buying

    /// <summary>
    /// Pairs every bank record with every owned ID and keeps the pairs whose IDs match. The result
    /// follows the bank's order, and an owned ID missing from the bank is dropped. Additions in
    /// this class check Contains first, so each ID appears once unless the loaded list already
    /// repeats it.
    /// </summary>
    public List<RecordCommonScriptableObject> OwnedRecords()
    {
        List<RecordCommonScriptableObject> list = new List<RecordCommonScriptableObject>();
        RecordCommonScriptableObject[] recordArray = Singleton<RecordBank>.Instance.GetRecords();
        list.AddRange(recordArray.SelectMany(record => _playerData.RecordIDs, (record, ownedId) => new {record, ownedId}).Where(pair => pair.ownedId == pair.record.RecordID).Select(pair => pair.record));
        return list;
    }

    /// <summary>
    /// Payment and delivery are two steps. Cash and Gems are deducted only when the balance covers
    /// the price, so a Gems item priced 50 with 40 Gems returns false and changes nothing. IAP and
    /// VideoAd count as paid here, and the real purchase or ad is started in the second switch. An
    /// unknown currency returns false with nothing spent.
    /// </summary>
    public bool BuyItem(StoreItemScriptableObject itemToBuy)
    {
        bool itemBought = false;
        switch (itemToBuy.CurrencyType)
        {
            case Constants.CurrencyTypes.Cash:
                if (itemToBuy.Price <= _playerData.Cash)
                {
                    _playerData.Cash -= itemToBuy.Price;
                    itemBought = true;
                }
                break;
            case Constants.CurrencyTypes.Gems:
                if (itemToBuy.Price <= _playerData.Gems)
                {
                    _playerData.Gems -= itemToBuy.Price;
                    itemBought = true;
                }
                break;
            case Constants.CurrencyTypes.IAP:
                itemBought = true;
                break;
            case Constants.CurrencyTypes.VideoAd:
                itemBought = true;
                break;
            default:
                return false;
        }

        if (itemBought)
        {
            switch (itemToBuy.StoreItemType)
            {
                case Constants.StoreItemTypes.Record:
                {
                    // The cast requires every Record item to be a StoreItemRecordScriptableObject;
                    // any other subclass throws InvalidCastException.
                    RecordBought(((StoreItemRecordScriptableObject)itemToBuy).RecordData);
                    break;
                }
                case Constants.StoreItemTypes.CashFromGems:
                {
                    GetCashFromGems((StoreItemGemsToCashScriptableObject)itemToBuy);
                    break;
                }
                case Constants.StoreItemTypes.GemsFromIAP:
                {
                    // Uses 'as', so the IAP handler gets null if the item is another type. Gems
                    // and bundle contents are added in IapPurchasedSuccessfully, not here.
                    Singleton<IAPHandler>.Instance.BuyProduct(itemToBuy as StoreItemIAPScriptableObject);
                    break;
                }
                case Constants.StoreItemTypes.Freebie:
                {
                    // Shows an ad tagged with the record's ID and adds no record. FreebieEarned is
                    // the method in this class that grants one.
                    Singleton<AdsManager>.Instance.ShowVideoAd(Constants.AdPlacementTypes.Record,
                        ((StoreItemRecordScriptableObject)itemToBuy).RecordData.RecordID);
                    break;
                }

                case Constants.StoreItemTypes.BundleIAP:
                {
                    Singleton<IAPHandler>.Instance.BuyProduct(itemToBuy as StoreItemIAPScriptableObject);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The UI refresh and player save run for every successful purchase, including IAP and
            // ad items where no balance changed.
            Singleton<TextDataUpdater>.Instance.UpdateTextElements();
            SavePlayerData();
        }

        return itemBought;
    }

    /// <summary>
    /// The first copy adds the ID to the owned list and offers the record to the bag setup. Every
    /// call, first or not, adds one owned copy in the upgrade list, creating an entry at 1 when
    /// none exists. With 2 copies owned, a third call leaves RecordIDs alone and sets OwnedCopies
    /// to 3.
    /// </summary>
    private void AcquireRecord(int recordID)
    {
        if (!_playerData.RecordIDs.Contains(recordID))
        {
            _playerData.RecordIDs.Add(recordID);
            Singleton<RecordBagSetup>.Instance.AddToBagIfSpace(Singleton<RecordBank>.Instance.GetRecordByID(recordID));
        }

        UpgradeData upgradeData = _upgradeDatas.Find(x => x.RecordID == recordID);

        if (upgradeData == null)
        {
            UpgradeData newUpgradeData = new UpgradeData()
            {
                RecordID = recordID,
                OwnedCopies = 1
            };
            _upgradeDatas.Add(newUpgradeData);
        }
        else
        {
            upgradeData.OwnedCopies++;
        }

        SavePlayerData();
        SaveRecordsData();
    }

    public void RewardRecord(RecordCommonScriptableObject recordCommon)
    {
        AcquireRecord(recordCommon.RecordID);
        Singleton<AnalyticsHandler>.Instance.RecordRewarded(recordCommon);
    }

    /// <summary>
    /// List.Remove drops only the first matching entry. Deals are drawn with replacement and can
    /// repeat an ID, so the same record may still be on offer after buying it.
    /// </summary>
    private void RecordBought(RecordCommonScriptableObject recordCommonData)
    {
        AcquireRecord(recordCommonData.RecordID);

        _dailyRecordDeals.DailyRecordDeals.Remove(recordCommonData.RecordID);
        SaveDailyDealsData();
        Singleton<AnalyticsHandler>.Instance.RecordBought(recordCommonData);
    }

    /// <summary>
    /// Adds amount copies at once, so amount 3 on a record with 2 copies gives 5. Unlike
    /// AcquireRecord, it does not offer the record to the bag.
    /// </summary>
    private void RecordsBought(RecordCommonScriptableObject recordCommonData, int amount)
    {
        if (!_playerData.RecordIDs.Contains(recordCommonData.RecordID))
        {
            _playerData.RecordIDs.Add(recordCommonData.RecordID);
        }

        UpgradeData upgradeData = _upgradeDatas.Find(x => x.RecordID == recordCommonData.RecordID);

        if (upgradeData == null)
        {
            UpgradeData newUpgradeData = new UpgradeData()
            {
                RecordID = recordCommonData.RecordID,
                OwnedCopies = amount
            };
            _upgradeDatas.Add(newUpgradeData);
        }
        else
        {
            upgradeData.OwnedCopies += amount;
        }

        SavePlayerData();
        SaveRecordsData();
    }

    /// <summary>
    /// Grants only IDs still in today's freebie list, and each call uses up one matching entry.
    /// Repeated calls for one ID grant at most as many copies as the list holds entries of that ID.
    /// </summary>
    public void FreebieEarned(int freebieID)
    {
        if (_dailyRecordDeals.FreebieRecords.Count <= 0) return;
        if (!_dailyRecordDeals.FreebieRecords.Contains(freebieID)) return;
        AcquireRecord(freebieID);
        Singleton<Store>.Instance.FreebieEarned(freebieID);
        RecordCommonScriptableObject freebieRecord = Singleton<RecordBank>.Instance.GetRecordByID(freebieID);
        _dailyRecordDeals.FreebieRecords.Remove(freebieID);
        SaveDailyDealsData();
        Singleton<AnalyticsHandler>.Instance.RecordRewarded(freebieRecord);
    }

    /// <summary>
    /// Cash scales with progress: GigsWorthOfCash times the top reward of the highest unlocked gig,
    /// so 5 gigs' worth at 200 per gig gives 1000. The analytics label joins the count and the item
    /// name into one string.
    /// </summary>
    private void GetCashFromGems(StoreItemGemsToCashScriptableObject item)
    {
        int cashAcquired = item.GigsWorthOfCash * GetHighestUnlockedGigReward();
        AcquireCash(cashAcquired);
        Singleton<AnalyticsHandler>.Instance.GemsToCashBought(cashAcquired, item.GigsWorthOfCash + item.ItemName);
    }

    /// <summary>
    /// Grants store contents after a completed purchase: gem packs add their gems, and bundles add
    /// their gems plus each record count. The other item types add nothing, but they still send the
    /// analytics event with the highest played gig ID.
    /// </summary>
    public void IapPurchasedSuccessfully(StoreItemScriptableObject storeItem)
    {
        //it's a valid Gem offer, so add the Gems to the users balance
        switch (storeItem.StoreItemType)
        {
            case Constants.StoreItemTypes.GemsFromIAP:
                AcquireGems(((StoreItemIAPScriptableObject)storeItem).AmountOfGems);
                break;
            case Constants.StoreItemTypes.BundleIAP:
                // The direct cast throws if a BundleIAP item is not a
                // StoreItemBundleScriptableObject.
                StoreItemBundleScriptableObject bundle = (StoreItemBundleScriptableObject)storeItem;

                AcquireGems(bundle.AmountOfGems);

                // add the records
                if (bundle != null)
                {
                    foreach (StoreItemRecordAndAmount recordAmountPair in bundle.RecordsAndAmounts)
                    {
                        RecordsBought(recordAmountPair.Record, recordAmountPair.Amount);
                    }
                }

                break;

            case Constants.StoreItemTypes.Record:
                break; //not valid
            case Constants.StoreItemTypes.CashFromGems:
                break; //not valid
            case Constants.StoreItemTypes.Freebie:
                break; //not valid
            default:
                throw new ArgumentOutOfRangeException();
        }

        Singleton<AnalyticsHandler>.Instance.IapPurchased(GetHighestPlayedGigId());
    }

    /// <summary>
    /// Walks FameToUnlockClubs in order while fame covers each threshold, so the unlocked club is
    /// the number of thresholds met: thresholds 0, 500 and 2000 with 800 fame give club 2. It then
    /// scans that club's gigs in Gigs order and keeps the last one whose StarsToUnlock the club's
    /// stars reach. The scan stops at the first gig not reached, so it relies on a club's gigs
    /// being listed in rising StarsToUnlock order. The reward is the last entry of that gig's
    /// CashFromStars.
    /// </summary>
    public int GetHighestUnlockedGigReward()
    {
        GigSetupSciptableObject highestGigSetup = ScriptableObject.CreateInstance<GigSetupSciptableObject>();
        GigSetupSciptableObject[] gigSetups = Singleton<GigSetupHandler>.Instance.Gigs;
        int unlockedClub = 0;

        //find the current unlocked club
        int clubs = Singleton<GigSetupHandler>.Instance.FameToUnlockClubs.Count;
        for (int i = 0; i < clubs; i++)
        {
            int fameRequirement = Singleton<GigSetupHandler>.Instance.FameToUnlockClubs[i];
            if (fameRequirement <= _playerData.Fame)
            {
                unlockedClub = i + 1;
            }
            else
            {
                break;
            }
        }

        int starsInClub = GetOwnedStarsForClubId(unlockedClub);

        foreach (GigSetupSciptableObject gigSetup in gigSetups)
        {
            if (gigSetup.ClubSetup.ClubId != unlockedClub)
            {
                continue;
            }

            if (gigSetup.StarsToUnlock <= starsInClub)
            {
                highestGigSetup = gigSetup;
            }
            else
            {
                break;
            }
        }

        return highestGigSetup.CashFromStars[Mathf.Clamp(highestGigSetup.CashFromStars.Length - 1, 0, highestGigSetup.CashFromStars.Length)];
    }

    #endregion

    #region Daily Record Deals

    /// <summary>
    /// Returns 0 when no gigs are saved, because Max throws on an empty sequence.
    /// </summary>
    public int GetHighestPlayedGigId()
    {
        if (_gigDatas.Count == 0) return 0;
        return _gigDatas.Max(x => x.GigId);
    }

    /// <summary>
    /// Rebuilds only when the saved date is not today or restock is true; otherwise it returns the
    /// stored set untouched, even if the arguments differ. Records are drawn with replacement from
    /// a pool where each ID appears as many times as its drop-rate percentage. A record at 30 is
    /// therefore three times as likely per draw as one at 10, and duplicates are possible.
    /// </summary>
    public DailyRecordDealsData GetDailyRecordDeals(int amountOfRecordsToDraw, List<RecordCommonScriptableObject> recordsToDrawFrom, int amountOfFreebiesToDraw, bool restock = false)
    {
        // check if a new set is needed based on the date, or if a restock was requested
        if (_dailyRecordDeals.SavedDate.Date != DateTime.Today || restock)
        {
            // Storing the full current time works because the check above compares only its date
            // part.
            _dailyRecordDeals.SavedDate = DateTime.Now;
            _dailyRecordDeals.DailyRecordDeals = new List<int>();

            List<int> tempRecords = new List<int>();

            foreach (RecordCommonScriptableObject record in recordsToDrawFrom)
            {
                int percentage = Singleton<RecordValues>.Instance.GetRecordDropRatePercentage(record);
                tempRecords.AddRange(Enumerable.Repeat(record.RecordID, percentage));
            }

            int poolSize = tempRecords.Count;
            // The pool must hold at least one entry when any records are drawn. An empty pool
            // makes Random.Range(0, 0) return 0, and the indexer throws.
            for (int i = 0; i < amountOfRecordsToDraw; i++)
            {
                _dailyRecordDeals.DailyRecordDeals.Add(tempRecords[UnityEngine.Random.Range(0, poolSize)]);
            }

            _dailyRecordDeals.FreebieRecords = new List<int>();
            // Freebies come only from Common records, drawn evenly with replacement and ignoring
            // drop rates. At least one Common record is needed whenever freebies are drawn.
            List<RecordCommonScriptableObject> commonRecords = recordsToDrawFrom.Where(record => record.RecordRarity == Constants.RecordRarity.Common).ToList();
            for (int i = 0; i < amountOfFreebiesToDraw; i++)
            {
                _dailyRecordDeals.FreebieRecords.Add(commonRecords[UnityEngine.Random.Range(0, commonRecords.Count)].RecordID);
            }

            // Saved once, after both lists are rebuilt, so the set stays fixed for the rest of the
            // day across restarts.
            SaveDailyDealsData();
        }

        return _dailyRecordDeals;
    }

    public DateTime GetDailyRecordsDateTime()
    {
        return _dailyRecordDeals.SavedDate;
    }

    /// <summary>
    /// Only deducts the cost and reports success; the deals are not rebuilt here.
    /// GetDailyRecordDeals with restock true is the method that rebuilds them. IAP and VideoAd
    /// return false here, while BuyItem treats them as paid.
    /// </summary>
    public bool BuyRestock(Constants.CurrencyTypes currencyType, int cost)
    {
        bool success = false;

        switch (currencyType)
        {
            case Constants.CurrencyTypes.Cash:
                if (_playerData.Cash >= cost)
                {
                    success = true;
                    _playerData.Cash -= cost;
                }
                break;
            case Constants.CurrencyTypes.Gems:
                if (_playerData.Gems >= cost)
                {
                    success = true;
                    _playerData.Gems -= cost;
                }
                break;
            case Constants.CurrencyTypes.IAP:
                break;
            case Constants.CurrencyTypes.VideoAd:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(currencyType), currencyType, null);
        }

        if (success)
        {
            SavePlayerData();
            Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        }

        return success;
    }

    /// <summary>
    /// Returns the live list, so removing entries from it changes what FreebieEarned accepts.
    /// </summary>
    public List<int> GetFreebieIDs()
    {
        return _dailyRecordDeals.FreebieRecords;
    }

    #endregion

    #region Stage Management

    /// <summary>
    /// Returns null when no gig with this LevelId is saved.
    /// </summary>
    public GigData GetSavedGigData(GigSetupSciptableObject gigSetup)
    {
        return _gigDatas.Find(x => x.LevelId == gigSetup.LevelId);
    }

    #endregion

    #region Starting Items

    /// <summary>
    /// Fills gaps only. Each starting ID not yet owned is added, and an upgrade entry at the
    /// configured level with one copy is created when none exists; existing entries are left
    /// untouched. Nothing is saved here, so the additions are written by the next save of player or
    /// upgrade data.
    /// </summary>
    private void CheckStartingItemsSaved()
    {
        Constants.UpgradeableRecord[] startingRecords = Singleton<StartingItems>.Instance.StartingRecords;

        foreach (Constants.UpgradeableRecord item in startingRecords)
        {
            // check each starting record to see if it's already added
            if (!_playerData.RecordIDs.Contains(item.Record.RecordID))
            {
                _playerData.RecordIDs.Add(item.Record.RecordID);
            }

            // see if the record is already added
            if (!_upgradeDatas.Exists(x => x.RecordID == item.Record.RecordID))
            {
                UpgradeData newUpgradeData = new UpgradeData()
                {
                    RecordID = item.Record.RecordID,
                    Level = item.UpgradeData.Level,
                    OwnedCopies = 1
                };
                _upgradeDatas.Add(newUpgradeData);
            }
        }
    }

    /// <summary>
    /// If there is a bag for this stage, use it, if not, set up the bag with the starting items
    /// </summary>
    public List<RecordCommonScriptableObject[]> LoadRecordBags()
    {
        // With no saved bags, builds two bags of BagSize slots each, filling overall slot i from
        // startingRecords[i] and the rest with null. With BagSize 4 and 5 starting records, bag
        // one is full and bag two holds one record and three nulls. These defaults are returned
        // but not stored.
        List<RecordCommonScriptableObject[]> recordsInBag = new List<RecordCommonScriptableObject[]>();
        if (_recordBags.Count < 1)
        {
            List<RecordCommonScriptableObject> firstBag = new List<RecordCommonScriptableObject>();
            List<RecordCommonScriptableObject> secondBag = new List<RecordCommonScriptableObject>();
            Constants.UpgradeableRecord[] startingRecords = Singleton<StartingItems>.Instance.StartingRecords;

            // use the starting items to pre-populate the bags
            for (int i = 0; i < Singleton<RecordBagSetup>.Instance.BagSize; i++)
            {
                firstBag.Add(i >= startingRecords.Length ? null : startingRecords[i].Record);
            }

            for (int i = Singleton<RecordBagSetup>.Instance.BagSize; i < Singleton<RecordBagSetup>.Instance.BagSize * 2; i++)
            {
                secondBag.Add(i >= startingRecords.Length ? null : startingRecords[i].Record);
            }

            List<RecordCommonScriptableObject[]> newBags = new List<RecordCommonScriptableObject[]>();
            newBags.Add(firstBag.ToArray());
            newBags.Add(secondBag.ToArray());
            return newBags;
        }
        // Saved bags map each stored ID to the matching bank record. A negative ID means an empty
        // slot, and an ID missing from the bank also leaves the slot null. Each rebuilt bag is a
        // fixed 4-slot array whatever BagSize is, so a saved bag must have at most 4 entries.
        recordsInBag = new List<RecordCommonScriptableObject[]>();
        RecordCommonScriptableObject[] records = Singleton<RecordBank>.Instance.GetRecords();

        for (int i = 0; i < _recordBags.Count; i++)
        {
            recordsInBag.Add(new RecordCommonScriptableObject[4]);
            for (int j = 0; j < _recordBags[i].Records.Length; j++)
            {
                if (_recordBags[i].Records[j] < 0)
                {
                    recordsInBag[i][j] = null;
                }
                else
                {
                    foreach (RecordCommonScriptableObject record in records)
                    {
                        if (record.RecordID == _recordBags[i].Records[j])
                        {
                            recordsInBag[i][j] = record;
                        }
                    }
                }
            }
        }
        return recordsInBag;
    }

    /// <summary>
    /// Converts bags to IDs, using -1 for empty slots, which LoadRecordBags reads back as null.
    /// When the bag count changes, the saved list is rebuilt with fresh BagData; otherwise entries
    /// are overwritten in place. Each incoming bag must fit the Records array of its BagData.
    /// </summary>
    public void SaveRecordBags(List<RecordCommonScriptableObject[]> originalBags)
    {
        if (originalBags.Count != _recordBags.Count)
        {
            _recordBags.Clear();
            foreach (RecordCommonScriptableObject[] bag in originalBags)
            {
                _recordBags.Add(new BagData());
            }
        }

        for (int i = 0; i < originalBags.Count; i++)
        {
            for (int j = 0; j < originalBags[i].Length; j++)
            {
                if (originalBags[i][j] == null)
                {
                    _recordBags[i].Records[j] = -1;
                }
                else
                {
                    _recordBags[i].Records[j] = originalBags[i][j].RecordID;
                }
            }
        }
        SaveBagContentData();
    }

    /// <summary>
    /// Saves the upgrades for the records
    /// </summary>
    public void SaveUpgrade(UpgradeData upgradeData)
    {
        // Replaces instead of merging: the existing entry is removed and the given object
        // appended. Its OwnedCopies must therefore already be correct, and the list order changes
        // with every upgrade.
        UpgradeData existingUpgrade = _upgradeDatas.Find(x => x.RecordID == upgradeData.RecordID);
        if (existingUpgrade == null)
        {
            _upgradeDatas.Add(upgradeData);
        }
        else
        {
            _upgradeDatas.Remove(existingUpgrade);
            _upgradeDatas.Add(upgradeData);
        }

        SaveRecordsData();
    }

    #endregion

    #region Unlock Timers

    /// <summary>
    /// With a timer, the level counts as unlocked once the elapsed hours reach HoursToUnlock, so a
    /// timer started 10 hours ago with 8 needed gives true. It uses local DateTime.Now, so changing
    /// the device clock moves the unlock.
    /// </summary>
    public bool QueryUnlocked(GigSetupSciptableObject gigSetupData)
    {
        // check if there's an unlock timer saved
        UnlockTimerData unlockTimerData = _unlockTimerDatas.Find(x => x.LevelId == gigSetupData.LevelId);

        if (unlockTimerData == null)
        {
            // there's not, so the level is unlocked only if it needs no hours
            return gigSetupData.HoursToUnlock <= 0;
        }
        return (DateTime.Now - unlockTimerData.UnlockStarted).TotalHours >= gigSetupData.HoursToUnlock;
    }

    public bool QueryTimerStarted(GigSetupSciptableObject gigSetupData)
    {
        return _unlockTimerDatas.Exists(x => x.LevelId == gigSetupData.LevelId);
    }

    /// <summary>
    /// Returns the time elapsed since the timer started, not the time remaining. Without a timer it
    /// returns a span of about zero.
    /// </summary>
    public TimeSpan GetTimerTimeSpan(GigSetupSciptableObject gigSetupData)
    {
        UnlockTimerData unlockTimerData = _unlockTimerDatas.Find(x => x.LevelId == gigSetupData.LevelId);

        if (unlockTimerData == null)
        {
            return DateTime.Now - DateTime.Now;
        }
        return DateTime.Now - unlockTimerData.UnlockStarted;
    }

    /// <summary>
    /// One timer per LevelId: the first call sets the start time, and later calls never restart it.
    /// </summary>
    public void StartUnlockTimer(GigSetupSciptableObject gigSetupData)
    {
        if (_unlockTimerDatas.Exists(x => x.LevelId == gigSetupData.LevelId))
        {
            return;
        }

        _unlockTimerDatas.Add(new UnlockTimerData() { LevelId = gigSetupData.LevelId, UnlockStarted = DateTime.Now });
        SaveUnlockTimersData();
    }

    public bool QueryTappedOpen(int levelId)
    {
        return flyersTappedOpen.Contains(levelId);
    }

    /// <summary>
    /// Adds each level ID once and saves only when it was new.
    /// </summary>
    public void SetEventTappedOpen(int levelId)
    {
        if (flyersTappedOpen.Contains(levelId)) return;
        flyersTappedOpen.Add(levelId);
        SaveFlyersTappedOpen();
    }

    #endregion

    #region Tutorial

    public void SetTutorialStageCompleted(Constants.TutorialStages stageCompleted)
    {
        // if it's already there, don't add it again
        if (_tutorialStagesDone.Contains(stageCompleted))
        {
            return;
        }

        _tutorialStagesDone.Add(stageCompleted);
        SaveTutorialData();
    }

    public bool IsTutorialStageCompleted(Constants.TutorialStages stage)
    {
        return _tutorialStagesDone.Contains(stage);
    }

    /// <summary>
    /// Clears and saves at once, so after a restart the tutorial stages also read as not done.
    /// </summary>
    public void ClearTutorialStages()
    {
        _tutorialStagesDone.Clear();
        SaveTutorialData();
    }

    #endregion

    #region Stars

    /// <summary>
    /// Sums the stored best stars across every saved gig.
    /// </summary>
    public int GetAllOwnedStars()
    {
        return _gigDatas.Sum(gigData => gigData.Stars);
    }

    /// <summary>
    /// GetHighestUnlockedGigReward passes its unlocked club count here, which is 0 when no fame
    /// threshold is met.
    /// </summary>
    public int GetOwnedStarsForClubId(int clubId)
    {
        int stars = 0;
        foreach (GigData gigData in _gigDatas)
        {
            if (gigData.ClubId == clubId)
            {
                stars += gigData.Stars;
            }
        }
        return stars;
    }

    #endregion

    #region Promo Package

    public DateTime GetPromoPackageOpened()
    {
        return _promoPackageOpened;
    }

    public void SetPromoPackageOpened()
    {
        _promoPackageOpened = DateTime.Now;
        SavePromoPackageArrivalData();
    }

    public void SaveDelay(double delayInSeconds)
    {
        SavedDelayInSeconds = delayInSeconds;
        SaveSavedDelay();
    }

    #endregion

    #region Gem Rewards

    /// <summary>
    /// Each reward type pays out once; a repeat call returns before any gems are added. An amount
    /// of 0 or less still marks the type earned but adds nothing.
    /// </summary>
    public void EarnGemReward(Constants.GemRewardTypes rewardType, int amountOfGems)
    {
        if (_earnedGemRewards.Contains(rewardType))
        {
            return;
        }

        _earnedGemRewards.Add(rewardType);
        AcquireGems(amountOfGems);
        SaveEarnedGemRewards();
    }

    public bool QueryGemRewardEarned(Constants.GemRewardTypes rewardType)
    {
        return _earnedGemRewards.Contains(rewardType);
    }

    #endregion

    #region Tools

    /// <summary>
    /// Non-positive amounts are ignored, so this cannot spend money; deductions happen in BuyItem
    /// and BuyRestock.
    /// </summary>
    public void AcquireCash(int amount)
    {
        if (amount <= 0) return;
        _playerData.Cash += amount;
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        SavePlayerData();
    }

    /// <summary>
    /// Same guard as AcquireCash: amounts of 0 or less change nothing and trigger no save.
    /// </summary>
    public void AcquireGems(int amount)
    {
        if (amount <= 0) return;
        _playerData.Gems += amount;
        Singleton<TextDataUpdater>.Instance.UpdateTextElements();
        SavePlayerData();
    }

    #endregion

    #region Setting

    /// <summary>
    /// Skips the write when the setting is unchanged. The value is stored as a byte and casts back
    /// to GraphicsSettingsStates.
    /// </summary>
    public void SetGraphicSettings(GraphicSettingsHandler.GraphicsSettingsStates setting)
    {
        if (graphicSetting == (byte)setting) return;
        graphicSetting = (byte)setting;
        SaveSettingsData();
    }

    #endregion
}
