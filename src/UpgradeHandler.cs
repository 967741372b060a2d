/*
 * Turns saved upgrade progress into upgradeable records and applies upgrades. A record's state is
 * its definition plus the first matching saved UpgradeData, or a fresh one if there is none.
 * UpgradeRecord spends copies to raise the level and saves the result.
 * GetAmountOfUpgradeableRecords counts the saved entries that meet the same level and copy rules.
 */
using System;
using System.Linq;
using UnityEngine;


public class UpgradeHandler : Singleton<UpgradeHandler>
{
    [SerializeField] private UpgradeValuesScriptableObject[] _upgradeSetups;
    /// <summary>
    /// Copies needed to go up from each level, indexed by current level, so it needs an entry for
    /// every level a record can hold below its maximum.
    /// </summary>
    [SerializeField] private int[] _requiredCopiesToUp;

    public int[] RequiredCopiesToUp => _requiredCopiesToUp;

    [Header("Max Level for Record Types")]
    [SerializeField] private int _commonMaxLevel;
    [SerializeField] private int _rareMaxLevel;
    [SerializeField] private int _epicMaxLevel;
    [SerializeField] private int _legendaryMaxLevel;
    
    public Constants.UpgradeableRecord GetUpgradeableRecord(RecordCommonScriptableObject recordCommon)
    {
        if (recordCommon == null)
        {
            return null;
        }
        
        // _upgradeSetups is indexed by the record type cast to int, so its order must follow that
        // enum.
        var upgradeableRecord = new Constants.UpgradeableRecord
        {
            Record = recordCommon,
            
            UpgradeData = new UpgradeData(),
            
            UpgradeMultipliers = _upgradeSetups[(int) recordCommon.RecordType]
        };
        
        // The first saved entry with the same RecordID replaces the fresh UpgradeData; with no
        // match, the record keeps the default data.
        foreach (var data in Singleton<GameDataHandler>.Instance.UpgradeDatas.Where(
            data => recordCommon.RecordID == data.RecordID))
        {
            upgradeableRecord.UpgradeData = data;
            break;
        }

        return upgradeableRecord;
    }

    public bool UpgradeRecord(Constants.UpgradeableRecord recordToUpgrade)
    {
        var ownedCopies = recordToUpgrade.UpgradeData.OwnedCopies;
        
        var requiredCopiesToUp = _requiredCopiesToUp[recordToUpgrade.UpgradeData.Level];
        
        //Return false if we do not have enough copies or record has maxed out
        if (ownedCopies < requiredCopiesToUp || 
            recordToUpgrade.UpgradeData.Level >= GetMaxLevel(recordToUpgrade.Record))
        {
            return false;
        }
        
        // Example: level 0 with 5 copies and a requirement of 2 at index 0 passes if the max level
        // allows it; the level becomes 1, 3 copies remain, and the entry is saved.
        var upgradeData = recordToUpgrade.UpgradeData;
        
        upgradeData.Level++;
        
        upgradeData.OwnedCopies -= requiredCopiesToUp;
        
        Singleton<GameDataHandler>.Instance.SaveUpgrade(upgradeData);
        
        return true;
    }

    public int GetMaxLevel(RecordCommonScriptableObject record)
    {
        var lvl = 0;

        switch (record.RecordRarity)
        {
            case Constants.RecordRarity.Common:
                lvl = _commonMaxLevel;
                break;
            case Constants.RecordRarity.Rare:
                lvl = _rareMaxLevel;
                break;
            case Constants.RecordRarity.Epic:
                lvl = _epicMaxLevel;
                break;
            case Constants.RecordRarity.Legendary:
                lvl = _legendaryMaxLevel;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // Returns the configured value minus one, the highest level a record may reach: a
        // configured 3 gives 2, so levels 0, 1 and 2.
        return lvl - 1;
    }

    public int GetAmountOfUpgradeableRecords()
    {
        var amount = 0;

        var upgradeDatas = Singleton<GameDataHandler>.Instance.UpgradeDatas;
        
        foreach (var data in upgradeDatas)
        {
            // The && short-circuits, so the copies array is read only for entries below their
            // maximum level.
            if (data.Level < GetMaxLevel(Singleton<RecordBank>.Instance.GetRecordByID(data.RecordID)) && data.OwnedCopies >= _requiredCopiesToUp[data.Level]){ amount++;}
        }

        return amount;
    }
}
