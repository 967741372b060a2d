using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A record, or an empty bag slot, in the home menu's collection or bags.
/// </summary>
public class CollectionItemScript : MonoBehaviour
{
    [SerializeField] private Image _recordImage;
    [SerializeField] private Text _levelText;
    [SerializeField] private GameObject _clickableIndication;

    private Constants.UpgradeableRecord _record;

    public bool InBag;

    /// <summary>
    /// Null shows an empty slot.
    /// </summary>
    public Constants.UpgradeableRecord Record
    {
        set
        {
            _record = value;

            _recordImage.enabled = _record != null;
            _recordImage.sprite = _record != null ? _record.Record.RecordSprite : null;
            _levelText.text = _record != null ? "LvL " + _record.UpgradeData.Level : string.Empty;
        }
    }

    public void ItemClicked()
    {
        var bagIndex = InBag ? GetComponentInParent<UIBagHandler>().BagIndex : 0;
        // The slot is this item's place among the items next to it.
        var slot = Array.IndexOf(transform.parent.GetComponentsInChildren<CollectionItemScript>(), this);

        HomeMenu.Instance.RecordClicked(_record, InBag, bagIndex, slot, transform.position);
    }

    public void ShowClickableIndication()
    {
        _clickableIndication.SetActive(true);
    }

    public void HideClickableIndication()
    {
        _clickableIndication.SetActive(false);
    }
}
