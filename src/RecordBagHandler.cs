/*
 * Spawns one record object per slot of each bag under that bag's spawn point, stacks the records
 * along local z, and opens or closes bags on request. SpawnSpecificRecords fills two parallel
 * per-bag lists, one of transforms and one of controllers, indexed by bag and then slot; the open,
 * close and collect steps read the transform list. Only one bag is open at a time, held in
 * _openBagIndex. Opening moves each record to its fly-in spot and slides its vinyl out; closing
 * reverses this and restacks the bag.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordBagHandler : Singleton<RecordBagHandler>
{
    #region Fields
    /// <summary>
    /// Instantiated once per slot, empty slots included, and it must carry a RecordController
    /// because the spawn loop sets one up on every copy.
    /// </summary>
    [SerializeField] private GameObject _redordPrefab;
    /// <summary>
    /// Indexed by bag number, so it needs at least as many entries as there are bags to spawn.
    /// </summary>
    [SerializeField] private Transform[] _spawnpoints;

    /// <summary>
    /// Created on first spawn and only appended to afterwards, so a second spawn call adds records
    /// after the existing ones.
    /// </summary>
    private List<List<Transform>> _recordsInBags;
    private List<List<RecordController>> _recordControllers;

    private const float MaxZ = 0.006f;
    private const float MinZ = -0.005f;

    /// <summary>
    /// Opening a bag moves record j to spot j, so there must be at least as many spots as records
    /// in a bag.
    /// </summary>
    [SerializeField] private List<Transform> _flyInSpots = null;

    [SerializeField] private float _recordCooldownSeconds;
    #endregion

    #region Properties
    public float RecordCooldownSeconds => _recordCooldownSeconds;
    #endregion

    #region Methods

    public void SpawnRecords()
    {
        SpawnSpecificRecords(RecordBagSetup.Instance.GetRecordBags());
    }

    public void SpawnSpecificRecords(List<RecordCommonScriptableObject[]> recordBags)
    {
        // An empty list, which is what the tutorial gets, spawns nothing and leaves both lists
        // untouched.
        if (recordBags.Count <= 0)
            return;

        if (_recordControllers == null)
            _recordControllers = new List<List<RecordController>>();

        if (_recordsInBags == null)
            _recordsInBags = new List<List<Transform>>();

        for (int i = 0, bagCount = recordBags.Count; i < bagCount; i++)
        {
            for (int j = 0, recordCountInBag = recordBags[i].Length; j < recordCountInBag; j++)
            {
                GameObject recordGameObject = Instantiate(_redordPrefab, _spawnpoints[i]);

                recordGameObject.transform.localScale = Vector3.one;
                recordGameObject.transform.localPosition = Vector3.zero;
                recordGameObject.transform.localEulerAngles = Vector3.zero;

                RecordController recordController = recordGameObject.GetComponent<RecordController>();

                // An empty slot gets a null RecordData, which disables its colliders and
                // renderers, but it still takes a place in the stack.
                recordController.RecordData = recordBags[i][j] == null ? null : UpgradeHandler.Instance.GetUpgradeableRecord(recordBags[i][j]);
                recordController.InBag = true;

                // i grows by one per outer pass, so at most one new bag list is ever needed here.
                if (_recordControllers.Count <= i)
                {
                    _recordControllers.Add(new List<RecordController>());
                }

                _recordControllers[i].Add(recordController);

                if (_recordsInBags.Count <= i)
                {
                    _recordsInBags.Add(new List<Transform>());
                }

                // Save a reference to the transform and record controller
                _recordsInBags[i].Add(recordGameObject.transform);
            }

            // The bag is restacked only after all its records exist, so the z step uses the final
            // count.
            OrganizeRecords(i);
        }
    }

    /// <summary>
    /// Spreads the bag's records evenly from MinZ to MaxZ along local z. With 4 records the step is
    /// (0.005 + 0.006) / 3 ≈ 0.00367.
    /// </summary>
    private void OrganizeRecords(int bagIndex)
    {
        if (_recordsInBags[bagIndex].Count < 2)
        {
            if (_recordsInBags[bagIndex].Count < 1)
                return;

            _recordsInBags[bagIndex][_recordsInBags[bagIndex].Count - 1].localPosition = Vector3.zero;
            return;
        }

        float zStep = (Mathf.Abs(MinZ) + Mathf.Abs(MaxZ)) / (_recordsInBags[bagIndex].Count - 1);

        for (int recordCount = _recordsInBags[bagIndex].Count, j = 0; j < recordCount; j++)
        {
            _recordsInBags[bagIndex][j].localPosition = new Vector3(0, 0, MinZ + j * zStep);
        }
    }

    /// <summary>
    /// Toggling the open bag closes it; any other index opens that bag, which first closes the one
    /// already open.
    /// </summary>
    public void ToggleRecordBag(int bagIndex)
    {
        // Are we opening the same bag?
        if (_openBagIndex == bagIndex)
        {
            CloseRecordBag(bagIndex);
        }
        else
        {
            OpenRecordBag(bagIndex);
        }
    }

    #region Bag Control

    private int _openBagIndex = -1;
    private ObjectFlasherScript[] _bagFlashers = new ObjectFlasherScript[0];
    private bool _bagsDisabled;

    #region OpenBag-CloseBag

    [SerializeField] private float bagOpenAngle = -95f;
    [SerializeField] private RecordBag[] recordBags;

    private void OpenRecordBag(int bagIndex)
    {
        // Opening is refused while bags are disabled, while the game is paused, after the gig has
        // ended, before anything is spawned, or when the index has no spawned bag.
        if (_bagsDisabled)
            return;

        if (GameController.Instance.GamePaused)
            return;

        if (GameController.Instance.GigEnded)
            return;

        if (_recordsInBags == null)
            return;

        if (bagIndex >= _recordsInBags.Count)
            return;

        AnalyticsHandler.Instance.RecordBagOpen();

        //close the other bag if it is open
        if (_openBagIndex >= 0)
        {
            // The old bag's records go back to their stack before the new index is stored.
            CloseRecordBag(_openBagIndex);
        }

        _openBagIndex = bagIndex;

        recordBags[bagIndex].OpenBag(bagOpenAngle);

        for (int recordCount = _recordsInBags[bagIndex].Count, j = 0; j < recordCount; j++)
        {
            // Positions are set in world space. InBag must be cleared before SlideVinylOpen, which
            // does nothing for a record still in the bag.
            _recordsInBags[bagIndex][j].position = _flyInSpots[j].position;

            RecordController recordController = _recordsInBags[bagIndex][j].GetComponent<RecordController>();
            recordController.InBag = false;
            recordController.ShowInfo();
            recordController.SlideVinylOpen();
        }

        EventManager.TriggerEvent(EventManager.Events.BagOpened);
    }

    private void CloseRecordBag(int bagIndex)
    {
        if (_bagsDisabled)
            return;

        if (GameController.Instance.GamePaused)
            return;

        // While paused the whole close is skipped and _openBagIndex stays set.
        _openBagIndex = -1;

        CollectBackToBag(bagIndex);

        recordBags[bagIndex].CloseBag();
    }

    private void CollectBackToBag(int bagIndex)
    {
        for (int recordCount = _recordsInBags[bagIndex].Count, j = 0; j < recordCount; j++)
        {
            RecordController recordController = _recordsInBags[bagIndex][j].GetComponent<RecordController>();

            recordController.SlideVinylClosed();
            recordController.HideInfo();
            recordController.InBag = true;
        }

        OrganizeRecords(bagIndex);
    }

    public void CloseBags()
    {
        if (_recordsInBags == null)
            return;

        for (int i = 0; i < _recordsInBags.Count; i++)
        {
            CloseRecordBag(i);
        }
    }

    public void DisableClickOnBags()
    {
        // The bags are closed before the flag is set, because CloseRecordBag returns early once it
        // is true.
        CloseBags();
        _bagsDisabled = true;
    }

    public void EnableClickOnBags()
    {
        _bagsDisabled = false;
    }
    #endregion OpenBag-CloseBag

    public void FlashRecordBags(float waitSeconds, float durationSeconds)
    {
        if (_bagFlashers.Length <= 0)
            _bagFlashers = GetComponentsInChildren<ObjectFlasherScript>();

        if (_bagFlashers.Length <= 0)
            return;

        foreach (ObjectFlasherScript bag in _bagFlashers)
        {
            bag.FlashObject(waitSeconds, durationSeconds);
        }
    }
    #endregion Bag Control

    #endregion Methods
}
