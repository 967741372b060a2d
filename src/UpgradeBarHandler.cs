/*
 * Shows a record's upgrade progress as an image fill and an owned/required copies label, both read
 * from UpgradeHandler's saved level and copies for that record; at or above the record's max level
 * it shows a full bar and MAX instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A record's owned copies against the copies its next level needs.
/// </summary>
public class UpgradeBarHandler : MonoBehaviour
{
    [SerializeField] private Image _fillImage;
    [SerializeField] private Text _copiesText;

    private RecordCommonScriptableObject _record;

    /// <summary>
    /// The record is kept so that UpdateBar can be called again later without it, and UpdateBar
    /// needs one of the setups to have run first.
    /// </summary>
    public void SetupUpgradeBar(RecordCommonScriptableObject record)
    {
        _record = record;
        UpdateBar();
    }

    public void SetupUpgradeBar(Constants.UpgradeableRecord record)
    {
        SetupUpgradeBar(record.Record);
    }

    /// <summary>
    /// Reads the record's saved upgrade data again.
    /// </summary>
    public void UpdateBar()
    {
        var upgradeHandler = Singleton<UpgradeHandler>.Instance;
        var upgradeData = upgradeHandler.GetUpgradeableRecord(_record).UpgradeData;

        if (upgradeData.Level >= upgradeHandler.GetMaxLevel(_record))
        {
            _fillImage.fillAmount = 1f;
            _copiesText.text = "MAX";
            return;
        }

        // The table is indexed by the current level, so it needs an entry for each level below the
        // record's max.
        var requiredCopies = upgradeHandler.RequiredCopiesToUp[upgradeData.Level];
        // Clamp01 caps the fill, so 7 owned of 5 required shows a full bar while the label reads
        // 7/5.
        _fillImage.fillAmount = Mathf.Clamp01((float) upgradeData.OwnedCopies / requiredCopies);
        _copiesText.text = upgradeData.OwnedCopies + "/" + requiredCopies;
    }
}
