/*
 * Fills a menu panel with one upgradeable record's details and handles its upgrade button. Show
 * opens the menu and passes the record to SetupInfo, which writes the header, the upgrade bar and
 * button state, rarity and description, reach and impact, the coloured list of affected colours
 * and a footer line. When the button is pressed and the upgrade succeeds, the record is fetched
 * again from UpgradeHandler, the panel is redrawn, and the home menu, bag handler and store are
 * refreshed if they exist.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class InfoMenu : Menu<InfoMenu>
{
	/// <summary>
	/// The record now shown; SetupInfo replaces it and OnUpgradeButtonPressed upgrades it.
	/// </summary>
	Constants.UpgradeableRecord _record;
	
	[Header("Info Elements")]
	[SerializeField] Image _recordSprite;
	[SerializeField] Text _artistSongText;
	[SerializeField] Text _levelText;
	[SerializeField] UpgradeBarHandler _upgradeBarHandler;
	
	// Row 0
	[SerializeField] Text _rarityText;
	[SerializeField] Text _descriptionText;

	// Row 1
	[SerializeField] Text _reachAmountText;
	[SerializeField] Text _reachUpAmountText;
	[SerializeField] Image _impactImage;
	[SerializeField] Text _impactAmountText;
	[SerializeField] Text _impactUpAmountText;
	
	// Row 2
	[SerializeField] Image _affectedColorImage;
	[SerializeField] Text _colorText;
	
	// Lower Section
	[SerializeField] Text _otherInfoText;
	
	// Upgrade Button
	[SerializeField] Button _upgradeButton;

	[Header("Sprites")]
	[SerializeField] Sprite _buttonSprite;
	
	
	[Header("Colors")]
	[SerializeField] Color _inactiveButtonColor;
	[SerializeField] Color _inactiveTextColor;

	void SetupInfo(Constants.UpgradeableRecord record)
	{
		_record = record;
		
		// Set first row record sprite and text
		_recordSprite.sprite = _record.Record.RecordSprite;
		_artistSongText.text = _record.Record.Artist + "\n" + _record.Record.SongName;
		_levelText.text = "LvL\n" + _record.UpgradeData.Level;

		// Below the maximum level the upgrade bar and button are prepared; at the maximum both are
		// hidden and the increase texts cleared.
		if (_record.UpgradeData.Level < Singleton<UpgradeHandler>.Instance.GetMaxLevel(record.Record))
		{
			int ownedCopies = _record.UpgradeData.OwnedCopies;
			// The copy requirement is looked up by the current level, so at level 2 the entry at
			// index 2 applies.
			int requiredCopies =
				Singleton<UpgradeHandler>.Instance.RequiredCopiesToUp[_record.UpgradeData.Level];
            
			_upgradeBarHandler.SetupUpgradeBar(_record);

			// Only with enough copies is the button made usable and given its sprite, and the
			// reach and impact increases shown; a multiplier of 0.5 reads +0.5 and one of 2 reads
			// +2.
			if (ownedCopies >= requiredCopies)
			{
				
				_upgradeButton.interactable = true;
				var uniformColorImage = _upgradeButton.image;
				uniformColorImage.sprite = _buttonSprite;
				uniformColorImage.type = Image.Type.Sliced;
				uniformColorImage.color = Color.white;
				_upgradeButton.GetComponentInChildren<Text>().color = new Color32(207, 252, 188, 255);

				_reachUpAmountText.text = _record.UpgradeMultipliers.ReachMultiplier.ToString("+0.#");
				_impactUpAmountText.text = _record.UpgradeMultipliers.ImpactMultiplier.ToString("+0.#");

			}
			else
			{
				_upgradeButton.interactable = false;
				var uniformColorImage = _upgradeButton.image;
				uniformColorImage.sprite = null;
				uniformColorImage.type = Image.Type.Sliced;
				uniformColorImage.color = _inactiveButtonColor;
				_upgradeButton.GetComponentInChildren<Text>().color = _inactiveTextColor;
				
				_reachUpAmountText.text = string.Empty;
				_impactUpAmountText.text = string.Empty;

			}
            
			_upgradeButton.gameObject.SetActive(true);

		}
		else
		{
			_upgradeBarHandler.gameObject.SetActive(false);
			_upgradeButton.gameObject.SetActive(false);
			_reachUpAmountText.text = string.Empty;
			_impactUpAmountText.text = string.Empty;
		}
        
		
		// SET THE OTHER ROWS!
		// ROW 0
		_rarityText.text =  _record.Record.RecordRarity + " " + _record.Record.RecordType + " record";
		
		_rarityText.text = _rarityText.text.ToUpper();
		_descriptionText.text = SupportClass.RecordTypeDescription(_record.Record.RecordType);
		
		// ROW 1
		_reachAmountText.text = (Singleton<RecordValues>.Instance.GetRecordStats(_record.Record).Reach + _record.UpgradeMultipliers.ReachMultiplier * _record.UpgradeData.Level).ToString(CultureInfo.InvariantCulture);

		_impactImage.sprite = _record.Record.ImpactSprite;
		// Reach above and impact here are the base stat plus multiplier times level, printed in
		// the invariant culture: base 10, multiplier 1.5 and level 2 give 13.
		_impactAmountText.text = (Singleton<RecordValues>.Instance.GetRecordStats(_record.Record).Impact + _record.UpgradeMultipliers.ImpactMultiplier * _record.UpgradeData.Level).ToString(CultureInfo.InvariantCulture);

		// ROW 2
		_affectedColorImage.sprite = _record.Record.AffectedSprite;
		
		string infoString = string.Empty;

		// Each case casts the record to its rarity's type and prepends one colour tag, then jumps
		// to the next lower case, so a Legendary record yields its four colours in order, first to
		// fourth, split by slashes, and a Common one only its first; any other rarity throws.
		switch (_record.Record.RecordRarity)
		{
			case Constants.RecordRarity.Legendary:
				RecordLegendaryScriptableObject legendaryRecord = (RecordLegendaryScriptableObject)_record.Record;
				infoString = "/<color=" + SupportClass.ToHex(SupportClass.Color(legendaryRecord.FourthRecordAndDancerColor)) + ">" + legendaryRecord.FourthRecordAndDancerColor + "</color>";
				goto case Constants.RecordRarity.Epic;
			case Constants.RecordRarity.Epic:
				RecordEpicScriptableObject epicRecord = (RecordEpicScriptableObject)_record.Record;
				infoString = "/<color=" + SupportClass.ToHex(SupportClass.Color(epicRecord.ThirdRecordAndDancerColor)) + ">" + epicRecord.ThirdRecordAndDancerColor + "</color>" + infoString;
				goto case Constants.RecordRarity.Rare;
			case Constants.RecordRarity.Rare:
				RecordRareScriptableObject rareRecord = (RecordRareScriptableObject)_record.Record;
				infoString = "/<color=" + SupportClass.ToHex(SupportClass.Color(rareRecord.SecondRecordAndDancerColor)) + ">" + rareRecord.SecondRecordAndDancerColor + "</color>" + infoString;
				goto case Constants.RecordRarity.Common;
			case Constants.RecordRarity.Common:
				infoString = "<color=" + SupportClass.ToHex(SupportClass.Color(_record.Record.RecordAndDancerColor)) + ">" + _record.Record.RecordAndDancerColor + "</color>" + infoString;
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		

		// Upper-casing after the tags are built applies to the colour names and the tag text
		// alike.
		infoString = infoString.ToUpper();
		_colorText.text = infoString;
		
		// LOWER SECTION
		_otherInfoText.text = _record.Record.Artist + " - " + _record.Record.SongName;
	}

	public void OnUpgradeButtonPressed()
	{
		// A failed upgrade leaves the panel and every other view as they were.
		bool upgradeSuccessful = Singleton<UpgradeHandler>.Instance.UpgradeRecord(_record);

		if (!upgradeSuccessful) return;
		
		// The record is fetched again so the panel is drawn from its state after the upgrade.
		SetupInfo(Singleton<UpgradeHandler>.Instance.GetUpgradeableRecord(_record.Record));

		// Each of these views is refreshed only if it currently exists.
		if (Menu<HomeMenu>.Instance != null)
		{
			Menu<HomeMenu>.Instance.RefreshCollectionAndBags();
		}

		if (Singleton<BagActiveRecordHandler>.Instance != null)
		{
			Singleton<BagActiveRecordHandler>.Instance.Refresh();
		}

		if (Singleton<Store>.Instance != null)
		{
			Singleton<Store>.Instance.UpdateDataForRecord(_record.Record.RecordID);
		}
	}
	
	public static void Show(Constants.UpgradeableRecord record)
	{
		Open();
		Instance.SetupInfo(record);
	}
	
	public static void Hide()
	{
		Close();
	}
}
