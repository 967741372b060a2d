/*
 * Builds and grants a one-time promo package when the menu starts: DrawPackageContent picks the
 * cash, gems and common records, SetupRewards shows them, and GiveRewards hands them to
 * GameDataHandler a frame later. Drawing must run first, because both later steps read the drawn
 * fields. Closing is gated by SimpleBoolScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using UnityEngine;

public class PromoPackageMenu : SimpleMenu<PromoPackageMenu> 
{
    [System.Serializable]
    public class PromoPackageValues
    {
        public int CashGigRewardMultiplier;
        public int Gems;
        public int RecordsToDraw;
    }

    [SerializeField]
    private PromoPackageValues _promoPackageValues;

    private int _drawnCash;
    private int _drawnGems;
    private List<RecordCommonScriptableObject> _drawnRecords = new List<RecordCommonScriptableObject>();

    [SerializeField]
    private Text _cashAmountText;

    [SerializeField]
    private Text _gemsAmountText;

    [SerializeField]
    private List<Image> _recordImages;

    [SerializeField]
    private SimpleBoolScript _simpleBoolScript;


    private void Start()
    {
        DrawPackageContent();
        SetupRewards();
        GiveRewards();
    }

    private void DrawPackageContent()
    {
        // Cash scales with progress: a highest unlocked gig reward of 200 and a multiplier of 3
        // gives 600.
        _drawnCash = Singleton<GameDataHandler>.Instance.GetHighestUnlockedGigReward() * _promoPackageValues.CashGigRewardMultiplier;
        _drawnGems = _promoPackageValues.Gems;

        var recordChoices = Singleton<RecordBank>.Instance.GetRecordsByRarity(Constants.RecordRarity.Common);
        var recordChoiceCount = recordChoices.Count;

        // Records are drawn with replacement, so the same record can appear more than once; a
        // RecordsToDraw of zero draws none.
        for (var i = 0; i < _promoPackageValues.RecordsToDraw; i++)
        {
            var randomIndex = Random.Range(0, recordChoiceCount);
            _drawnRecords.Add(recordChoices[randomIndex]);
        }

    }

    private void SetupRewards()
    {
        _cashAmountText.text = _drawnCash.ToString();
        _gemsAmountText.text = _drawnGems.ToString();

        for (var i = 0; i < _recordImages.Count; i++)
        {
            // Image slots beyond the drawn records are hidden; records beyond the slots are not
            // shown but are still granted.
            if(_drawnRecords.Count <= i)
            {
                _recordImages[i].gameObject.SetActive(false);
                continue;
            }

            _recordImages[i].sprite = _drawnRecords[i].RecordSprite;
        }

	}

    private void GiveRewards()
    {
        StartCoroutine(CoroutineGiveRewards());
    }

    private IEnumerator CoroutineGiveRewards()
    {
        // Grants wait until the end of the frame, after SetupRewards has filled the UI.
        yield return new WaitForEndOfFrame();
        Singleton<GameDataHandler>.Instance.AcquireCash(_drawnCash);
        Singleton<GameDataHandler>.Instance.AcquireGems(_drawnGems);

        foreach (var record in _drawnRecords)
        {
            Singleton<GameDataHandler>.Instance.RewardRecord(record);
        }

        // The package is marked opened only after every reward has been granted.
        Singleton<GameDataHandler>.Instance.SetPromoPackageOpened();
        Singleton<AnalyticsHandler>.Instance.PromoPackageOpened();
        yield return null;
    }

    public void OnClickCloseButton()
    {
        OnBackPressed();
    }

    public override void OnBackPressed()
    {
        // Both the close button and back input do nothing while Enabled is false.
        if (_simpleBoolScript.Enabled)
        {
            base.OnBackPressed();
        }
    }

}
