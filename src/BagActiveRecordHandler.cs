/*
 * Shows a detail popup for one record at a given screen position. SetupActiveRecord stores the
 * record and the in-bag flag, fills in artist, rarity, level and artwork, and shows the remove
 * button only when the record is in the bag. The info and remove buttons pass the stored record on
 * to HomeMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class BagActiveRecordHandler : Singleton<BagActiveRecordHandler>
{
	private Constants.UpgradeableRecord _record;
    
	[SerializeField] private GameObject _parent;
	[SerializeField] private GameObject _removeButton;
	[SerializeField] private Text _artistNameText;
	[SerializeField] private Text _rarityText;
	[SerializeField] private Text _levelText;
	[SerializeField] private Image _recordImage;

    private Canvas _myCanvas;

    private bool _inBag;
    
    //*****************************************************
    public Constants.UpgradeableRecord Record {
        get { return _record; }
    }
    
	//*****************************************************
	public void SetupActiveRecord(Constants.UpgradeableRecord record, bool inBag, Vector3 position)
    {
        transform.GetComponent<RectTransform>().position = position;
        _parent.SetActive(true);

        _record = record;

        _inBag = inBag;

        _removeButton.SetActive(_inBag);

        _artistNameText.text = record.Record.Artist;
        _rarityText.text = record.Record.RecordRarity.ToString().ToUpper();
        _recordImage.sprite = record.Record.RecordSprite;
        // Upgrade level 3 shows as "LvL 3".
        _levelText.text = "LvL " + record.UpgradeData.Level;
    }

    public void Hide()
    {
        _parent.SetActive(false);
    }

	//*****************************************************
	public void InfoUpgradeButtonClicked()
	{
		HomeMenu.Instance.OpenInfo(_record);
	}

	//*****************************************************
	public void RemoveButtonClicked()
	{
		HomeMenu.Instance.RemoveFromBag(_record.Record);
	}

    public void UpdateCanvasSortOrder(int sortOrder)
    {
        if(_myCanvas == null)
        {
            // The canvas is fetched from _parent on first use and cached, so _parent must carry a
            // Canvas.
            _myCanvas = _parent.GetComponent<Canvas>();
        }

        _myCanvas.sortingOrder = sortOrder;
    }

    public void Refresh()
    {
        // Redraws from the stored record, flag and current position, so it only makes sense after
        // SetupActiveRecord has run.
        SetupActiveRecord(_record, _inBag, transform.GetComponent<RectTransform>().position);
    }
}
