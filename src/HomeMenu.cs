/*
 * Home screen with a paged scroll view that holds the record collection and the record bags. Each
 * refresh rebuilds the collection pages from owned records that are not in a bag, sorted by the
 * active mode, and repopulates every bag from RecordBagSetup. Clicking a record makes it active
 * and shows indicators on the bags. A later click on a bag slot inserts the active record there.
 * Inserting, removing or re-sorting drops the active record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;

public class HomeMenu : SimpleMenu<HomeMenu>
{
	[SerializeField] private ScrollRect _mainScrollRect;
	[SerializeField] private ScrollSnap _mainScrollSnap;
	[SerializeField] private RectTransform _backgroundTransform;
	private float _bgRightSideMax;

	[SerializeField] private List<UIBagHandler> _recordBags;

	[SerializeField] private GameObject _collectionPagePrefab;
	[SerializeField] private ScrollRect _collectionScrollRect;
	[SerializeField] private Text _collectedAmountText;
	private List<GameObject> _collectionPages = new List<GameObject>();

	[SerializeField] private BagActiveRecordHandler _activeRecordHandler;
	[SerializeField] private Constants.UpgradeableRecord _activeRecord;

	[SerializeField] private Text _sortingButtonText;
	private Sorting _activeSorting;
	
	[SerializeField] private GameObject DebugDialog;
	
	private void Start()
	{
		// Half the amount by which the background is wider than the screen, in canvas units. A
		// 3000-wide background, a 1080-pixel screen and scale 0.5 give (3000 - 2160) / 2 = 420.
		_bgRightSideMax = (_backgroundTransform.rect.width - Screen.width / GetComponent<RectTransform>().localScale.x) / 2;
	}

	private void OnEnable()
	{
		// Each time the menu is shown, the collection and bags are rebuilt and any selection is
		// dropped.
		RefreshCollectionAndBags();
		HideActivatedRecord();
	}

	private void PopulateRecordBags()
	{
		for (int i = 0; i < _recordBags.Count; i++)
		{
			// Bag handler i gets bag i from RecordBagSetup, so the two lists must line up and the
			// setup needs at least as many bags as there are handlers.
			_recordBags[i].PopulateBag(RecordBagSetup.Instance.GetRecordBags()[i], i);
		}
	}

	private void PopulateCollection(List<RecordCommonScriptableObject> collection)
	{
		Queue<RecordCommonScriptableObject> recordQueue = new Queue<RecordCommonScriptableObject>(collection);

		// The count covers every owned record, compared with every record in the bank.
		_collectedAmountText.text = "Collected " + GameDataHandler.Instance.OwnedRecords().Count + "/" + RecordBank.Instance.GetRecords().Length;

		if (_collectionPages.Count > 0)
		{
			foreach (var pageGameObject in _collectionPages)
			{
				Destroy(pageGameObject);
			}

			_collectionPages.Clear();
		}

		// Each page takes what records it can from the queue and returns the rest, and the loop
		// runs until the queue is empty. An empty collection builds no pages.
		while (recordQueue.Count > 0)
		{
			var page = Instantiate(_collectionPagePrefab, _collectionScrollRect.content.transform).GetComponent<CollectionPageScript>();
			recordQueue = page.PopulatePage(recordQueue);
			_collectionPages.Add(page.gameObject);
		}
	}

	public void RefreshCollectionAndBags()
	{
		RefreshCollection();
		PopulateRecordBags();
	}

	public void RecordBagButtonClicked()
	{
		_mainScrollSnap.ChangePage((int) Pages.RecordBag);
	}

	public void MoveBackground(Vector2 srollValue)
	{
		// Scroll x of 1 puts the background at 0, and smaller values shift it toward
		// _bgRightSideMax. With 420, x 0.5 gives 210 and x 0 gives 420.
		_backgroundTransform.anchoredPosition = new Vector2((1 - srollValue.x) * _bgRightSideMax, _backgroundTransform.anchoredPosition.y);
	}

	public override void OnBackPressed()
	{
		// Back from any page other than Home goes to Home; only on Home does it fall through to
		// the base handling.
		if (_mainScrollSnap.CurrentPage() != (int) Pages.Home)
		{
			_mainScrollSnap.ChangePage((int) Pages.Home);
		}
		else
		{
			base.OnBackPressed();
		}
	}

	public void RecordClicked(Constants.UpgradeableRecord clickedRecord, bool inBag, int bagNumber, int spot, Vector3 position)
	{
		if (!inBag)
		{
			ActivateRecord(clickedRecord, position, inBag);
		}
		else
		{
			// With a record already active, a bag slot acts as a drop target: the active record
			// goes into this bag and spot, and the clicked slot's own record is not used.
			// Otherwise a filled slot selects its record, and an empty slot just clears the
			// selection.
			if (_activeRecord != null)
			{
				RecordBagSetup.Instance.InsertRecord(_activeRecord.Record, bagNumber, spot);
				RefreshCollectionAndBags();
				HideActivatedRecord();
			}
			else if (clickedRecord != null)
			{
				ActivateRecord(clickedRecord, position, inBag);
			}
			else
			{
				HideActivatedRecord();
			}
		}
	}

	public void ActivatedRecordClicked()
	{
		HideActivatedRecord();
	}

	private void ActivateRecord(Constants.UpgradeableRecord record, Vector3 position, bool inBag)
	{
		_activeRecord = record;


		_activeRecordHandler.SetupActiveRecord(_activeRecord, inBag, position);
		// One above this menu's sort order, so the active record draws over this menu's canvas.
		_activeRecordHandler.UpdateCanvasSortOrder(GetComponent<Canvas>().sortingOrder + 1);


		foreach (var uiBagHandler in _recordBags)
		{
			uiBagHandler.ShowClickableIndicators();
		}
	}

	private void HideActivatedRecord()
	{
		_activeRecord = null;

		_activeRecordHandler.Hide();

		foreach (var uiBagHandler in _recordBags)
		{
			uiBagHandler.HideClickableIndicators();
		}
	}

	public void RemoveFromBag(RecordCommonScriptableObject recordCommonToRemove)
	{
		RecordBagSetup.Instance.RemoveSpecificRecord(recordCommonToRemove);

		// Once removed, the record is no longer in a bag, so the refresh lists it in the
		// collection again.
		HideActivatedRecord();
		RefreshCollectionAndBags();
	}

	public void SortingButtonClicked()
	{
		ToggleSorting();
		HideActivatedRecord();
	}

	private void ToggleSorting()
	{
		// Sorting cycles Rarity, then Color, then Artist, then back to Rarity. Rarity is the enum
		// default, so it is the first mode used.
		switch (_activeSorting)
		{
			case Sorting.Rarity:
				SortCollection(Sorting.Color);
				break;
			case Sorting.Color:
				SortCollection(Sorting.Artist);
				break;
			case Sorting.Artist:
				SortCollection(Sorting.Rarity);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	private enum Sorting
	{
		Rarity,
		Color,
		Artist
	}

	private void SortCollection(Sorting sorting)
	{
		_activeSorting = sorting;

		// Each bagged record removes one matching entry. With two copies owned and one bagged, one
		// copy stays in the collection.
		List<RecordCommonScriptableObject> ownedNotInBagRecordsCollection = GameDataHandler.Instance.OwnedRecords();
		List<RecordCommonScriptableObject> recordsInBags = RecordBagSetup.Instance.GetRecordsInBags();
		foreach (var recordCommonInBag in recordsInBags)
		{
			ownedNotInBagRecordsCollection.Remove(recordCommonInBag);
		}

		switch (sorting)
		{
			case Sorting.Rarity:
				ownedNotInBagRecordsCollection = SortByRarity(ownedNotInBagRecordsCollection);
				break;
			case Sorting.Color:
				ownedNotInBagRecordsCollection = SortByColor(ownedNotInBagRecordsCollection);
				break;
			case Sorting.Artist:
				ownedNotInBagRecordsCollection = SortByArtist(ownedNotInBagRecordsCollection);
				break;
			default:
				throw new ArgumentOutOfRangeException(nameof(sorting), sorting, null);
		}

		_sortingButtonText.text = "By " + _activeSorting;
		PopulateCollection(ownedNotInBagRecordsCollection);

	}

	private List<RecordCommonScriptableObject> SortByColor(List<RecordCommonScriptableObject> collection)
	{
		collection = collection.OrderBy(x => x.RecordAndDancerColor).ToList();

		return collection;
	}

	private List<RecordCommonScriptableObject> SortByRarity(List<RecordCommonScriptableObject> collection)
	{
		// OrderBy is stable, so sorting by color and then by rarity groups records by rarity and
		// keeps color order inside each group.
		collection = collection.OrderBy(x => x.RecordAndDancerColor).ToList();
		collection = collection.OrderBy(x => x.RecordRarity).ToList();

		return collection;
	}

	private List<RecordCommonScriptableObject> SortByArtist(List<RecordCommonScriptableObject> collection)
	{
		collection = collection.OrderBy(x => x.Artist).ToList();

		return collection;
	}
    
	private void RefreshCollection()
	{
		SortCollection(_activeSorting);
	}

	private enum Pages
	{
		/// <summary>
		/// These values are used as scroll-snap page indices: RecordBag is 0 and Home is 1.
		/// </summary>
		RecordBag,
		Home
	}

	public void OpenInfo(Constants.UpgradeableRecord record)
	{
		InfoMenu.Show(record);
	}
	
	public void OpenDebugPromptDialog()
	{
		DebugDialog.SetActive(true);
	}
	
	public void OpenDebug()
	{
		DebugDialog.SetActive(false);
		DebugMenu.Show();
	}
}
