/*
 * Spawns dancer prefabs on shuffled child spawn points according to the gig setup, sorts them into
 * per-color lists, and picks which dancers a played record affects. SpawnDancers has to run first.
 * It resolves the animator hashes, fills the four color lists that GetDancers, ReportState and
 * GetAmountOfClubbers read, and allocates the per-color dancing counter. AffectDancers collects
 * targets for each of the record's colors through GetDancersToAffect. A coroutine then applies the
 * record to those targets one at a time and sets GameController's DancersAffected flag when it
 * finishes. ReportState keeps the count of dancing dancers per color and pushes it to the bars and
 * the score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DancerController : Singleton<DancerController> {
	[SerializeField] private GameObject _dancerSpawnPointParent;
	[SerializeField] private List<Transform> _dancerSpawnPoints;

	[SerializeField] private GameObject _prefabDancer;

	[SerializeField] private List<Dancer> _blueDancers;
	[SerializeField] private List<Dancer> _yellowDancers;
	[SerializeField] private List<Dancer> _cyanDancers;
	[SerializeField] private List<Dancer> _pinkDancers;

	/// <summary>
	/// Count of dancers reported as dancing, one slot per color, indexed by the color's int value.
	/// It is allocated only at the end of SpawnDancers, so ReportState before that indexes a null
	/// array.
	/// </summary>
	[SerializeField] private int[] _dancingDancersList;

	/// <summary>
	/// Each spawned dancer takes one of these at random. ColorTextures is indexed by the color's
	/// int value, so every model needs a texture slot for every color it can be given.
	/// </summary>
	public List<DancerModel> DancerModels;

	private int _dancerAnimStateHashIdle;
	private int _dancerAnimStateHashDancing;
	private int _dancerAnimStateHashAngry;
	private int _dancerAnimStateHashWalking;

	public int DancerAnimStateHashIdle => _dancerAnimStateHashIdle;
	public int DancerAnimStateHashDancing => _dancerAnimStateHashDancing;
	public int DancerAnimStateHashAngry => _dancerAnimStateHashAngry;
	public int DancerAnimStateHashWalking => _dancerAnimStateHashWalking;

	[Serializable]
	public class DancerModel {
		public GameObject DancerObject;
		public List<Texture> ColorTextures;
	}

	/// <summary>
	/// Until this runs the public hash properties read 0, so SpawnDancers calls it before anything
	/// else.
	/// </summary>
	private void ResolveDancerAnimatorStateHashes() {
		_dancerAnimStateHashIdle = Animator.StringToHash("Idle");
		_dancerAnimStateHashDancing = Animator.StringToHash("Dancing");
		_dancerAnimStateHashAngry = Animator.StringToHash("Angry");
		_dancerAnimStateHashWalking = Animator.StringToHash("Walking");
	}

	private void GetSpawnpoints() {
		// GetComponentsInChildren returns the parent's own Transform first, so removing index 0
		// leaves only its descendants as spawn points.
		_dancerSpawnPoints = _dancerSpawnPointParent.GetComponentsInChildren<Transform>().ToList();
		_dancerSpawnPoints.RemoveAt(0);
	}

	public void SpawnDancers() {
		ResolveDancerAnimatorStateHashes();

		GetSpawnpoints();

		var gigSetup = GigInitials.Instance.GigSetup;

		var spawnPoints = _dancerSpawnPoints;

		// Each point is dequeued once, so no two dancers share a spot, and the number of points
		// caps the number of dancers.
		spawnPoints.Shuffle();
		var spawnPointsQueue = new Queue<Transform>(spawnPoints);

		var allDancers = new List<Dancer>();

		// Fixed-color dancers from the setup are placed before the random ones. Once the queue is
		// empty, each remaining entry stops at once without a warning.
		foreach (var dancersWithColors in gigSetup.DancersWithColors) {
			for (var i = 0; i < dancersWithColors.Amount; i++) {
				if (spawnPointsQueue.Count <= 0)
					break;
				var dancerColor = dancersWithColors.Colors;
				var enumName = dancerColor.ToString();

				var spawnPoint = spawnPointsQueue.Dequeue();

				var newDancer = Instantiate(_prefabDancer, spawnPoint);
				newDancer.name = enumName + "Dancer" + i;
				// The dancer is parented to its spawn point, so this places it one unit above that
				// point.
				newDancer.transform.localPosition = Vector3.up;

				var newDancerScript = newDancer.GetComponent<Dancer>();

				var dancerModel = DancerModels[UnityEngine.Random.Range(0, DancerModels.Count)];
				newDancerScript.SetupDancer(dancerColor, gigSetup.ClubSetup.DanceOMeterMaxValue, spawnPoint.position,
				                            dancerModel.DancerObject, dancerModel.ColorTextures[(int) dancerColor]);
				allDancers.Add(newDancerScript);
			}
		}

		// Random.Range with ints excludes the maximum, so this gives 0 to count-1. The cast names
		// a real color only if the enum's values run 0 to count-1.
		var totalColors = Enum.GetNames(typeof(Constants.RecordAndDancerColors)).Length;

		for (var i = 0; i < gigSetup.RandomDancers; i++) {
			if (spawnPointsQueue.Count <= 0) {
				Debug.LogWarning("Not enough spawnPoints!!!");
				break;
			}

			var dancerColor = (Constants.RecordAndDancerColors) UnityEngine.Random.Range(0, totalColors);
			var enumName = dancerColor.ToString();

			var spawnPoint = spawnPointsQueue.Dequeue();

			var newDancer = Instantiate(_prefabDancer, spawnPoint);
			newDancer.name = enumName + "DancerRandom" + i;
			newDancer.transform.localPosition = Vector3.up;

			var newDancerScript = newDancer.GetComponent<Dancer>();

			var dancerModel = DancerModels[UnityEngine.Random.Range(0, DancerModels.Count)];
			newDancerScript.SetupDancer(dancerColor, gigSetup.ClubSetup.DanceOMeterMaxValue, spawnPoint.position,
			                            dancerModel.DancerObject, dancerModel.ColorTextures[(int) dancerColor]);
			allDancers.Add(newDancerScript);
		}

		// Every dancer goes into the list for its color; a color outside these four throws.
		foreach (var dancer in allDancers) {
			switch (dancer.DancerColor) {
				case Constants.RecordAndDancerColors.Blue:
					_blueDancers.Add(dancer);
					break;
				case Constants.RecordAndDancerColors.Yellow:
					_yellowDancers.Add(dancer);
					break;
				case Constants.RecordAndDancerColors.Pink:
					_pinkDancers.Add(dancer);
					break;
				case Constants.RecordAndDancerColors.Cyan:
					_cyanDancers.Add(dancer);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		// DancingBarHandler pairs list i with counter slot i, which holds the color whose int
		// value is i. Bar values line up only if this order follows the enum. ReportState builds
		// the same order.
		var lists = new List<List<Dancer>> {_blueDancers, _yellowDancers, _pinkDancers, _cyanDancers};

		DancefloorHandler.Instance.SetupDanceSpots(lists);
		_dancingDancersList = new int[totalColors];
	}

	/// <summary>
	/// Delay between one dancer being affected and the next in IterateAndAffectInSequence.
	/// </summary>
	[SerializeField]
	private float secondsToNextAffect = 0.2f;

	/// <summary>
	/// The rarity decides how many color slots are read: Legendary four, Epic three, Rare two,
	/// Common one. Each cast requires Record to be the matching subtype. Each color gets its own
	/// reach budget, so if two slots name the same color, that list is sampled twice and a dancer
	/// can be listed twice.
	/// </summary>
	public void AffectDancers(Constants.UpgradeableRecord recordData) {
		if (recordData == null)
			return;

		var dancersToAffect = new List<Dancer>();

		switch (recordData.Record.RecordRarity) {
			case Constants.RecordRarity.Legendary:
				var legendaryRecord = (RecordLegendaryScriptableObject) recordData.Record;
				dancersToAffect.AddRange(GetDancersToAffect(recordData, GetDancers(legendaryRecord.RecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData,
				                                            GetDancers(legendaryRecord.SecondRecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData,
				                                            GetDancers(legendaryRecord.ThirdRecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData,
				                                            GetDancers(legendaryRecord.FourthRecordAndDancerColor)));
				break;
			case Constants.RecordRarity.Epic:
				var epicRecord = (RecordEpicScriptableObject) recordData.Record;
				dancersToAffect.AddRange(GetDancersToAffect(recordData, GetDancers(epicRecord.RecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData,
				                                            GetDancers(epicRecord.SecondRecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData, GetDancers(epicRecord.ThirdRecordAndDancerColor)));
				break;
			case Constants.RecordRarity.Rare:
				var rareRecord = (RecordRareScriptableObject) recordData.Record;
				dancersToAffect.AddRange(GetDancersToAffect(recordData, GetDancers(rareRecord.RecordAndDancerColor)));
				dancersToAffect.AddRange(GetDancersToAffect(recordData,
				                                            GetDancers(rareRecord.SecondRecordAndDancerColor)));
				break;
			case Constants.RecordRarity.Common:
				dancersToAffect.AddRange(GetDancersToAffect(recordData, GetDancers(recordData.Record.RecordAndDancerColor)));
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}

		// The dancers are affected over later frames, so callers wait on
		// GameController.DancersAffected rather than on this call.
		StartCoroutine(IterateAndAffectInSequence(dancersToAffect, recordData));
	}

	/// <summary>
	/// StartCoroutine runs this up to the first yield straight away. With an empty list, the flag
	/// is set before AffectDancers returns.
	/// </summary>
	private IEnumerator IterateAndAffectInSequence(List<Dancer> dancersToAffect, Constants.UpgradeableRecord recordData) {
		foreach (var dancer in dancersToAffect) {
			dancer.AffectDancer(recordData);

			yield return new WaitForSeconds(secondsToNextAffect);
		}

		GameController.Instance.DancersAffected = true;
		yield return null;
	}

	/// <summary>
	/// Returns the live color list itself. GetDancersToAffect only reads and shuffles its own
	/// copies.
	/// </summary>
	private List<Dancer> GetDancers(Constants.RecordAndDancerColors color) {
		List<Dancer> dancersToReturn;

		switch (color) {
			case Constants.RecordAndDancerColors.Blue:
				dancersToReturn = _blueDancers;
				break;
			case Constants.RecordAndDancerColors.Yellow:
				dancersToReturn = _yellowDancers;
				break;
			case Constants.RecordAndDancerColors.Pink:
				dancersToReturn = _pinkDancers;
				break;
			case Constants.RecordAndDancerColors.Cyan:
				dancersToReturn = _cyanDancers;
				break;
			default: throw new ArgumentOutOfRangeException();
		}

		return dancersToReturn;
	}

	/// <summary>
	/// Aims for half of the reach from dancing dancers and half from idle ones, then fills any
	/// shortfall of one group from the other. Example: reach 6 with 1 dancing and 5 idle gives 1
	/// dancing plus 3 idle, then the dancing half's 2 left over come from idle, 6 in all.
	/// </summary>
	private List<Dancer> GetDancersToAffect(Constants.UpgradeableRecord recordData, List<Dancer> dancersToAffect) {
		if (recordData == null)
			return new List<Dancer>();

		if (dancersToAffect.Count <= 0)
			return new List<Dancer>();

		var dancersToReturn = new List<Dancer>();

		var dancingDancers = new List<Dancer>();
		var idleDancers = new List<Dancer>();

		foreach (var dancer in dancersToAffect) {
			// Any state other than Dancing, such as angry or walking, is treated as idle.
			if (dancer.DancerState == Constants.DancerState.Dancing) {
				dancingDancers.Add(dancer);
			}
			else {
				idleDancers.Add(dancer);
			}
		}

		dancingDancers.Shuffle();
		idleDancers.Shuffle();
		var dancingQueue = new Queue<Dancer>(dancingDancers);
		var idleQueue = new Queue<Dancer>(idleDancers);

		// Each half gets reach plus multiplier times level, divided by two, as a float. The loops
		// run while the budget is above 0, so an odd total rounds up per half: reach 5 gives 2.5,
		// and each half takes 3 (2.5, 1.5, 0.5), 6 in all if enough dancers exist.
		var amountOfDancersToAffect = (RecordValues.Instance.GetRecordStats(recordData.Record).Reach +
		                               (recordData.UpgradeMultipliers.ReachMultiplier * recordData.UpgradeData.Level)) /
		                              2f;

		var dancersLeftToAffectDancingDancers = amountOfDancersToAffect;
		var dancersLeftToAffectIdleDancers = amountOfDancersToAffect;

		var amountOfDancingDancers = dancingDancers.Count;
		var amountOfIdleDancers = idleDancers.Count;

		for (var i = 0; i < amountOfDancingDancers; i++) {
			if (dancersLeftToAffectDancingDancers <= 0)
				break;
			if (dancingQueue.Count <= 0)
				break;
			var dancer = dancingQueue.Dequeue();
			// Permanent dancers are dequeued and skipped without using budget, so the later top-up
			// from dancing dancers cannot pick them either.
			if (dancer.PermanentDancer)
				continue;
			dancersToReturn.Add(dancer);
			dancersLeftToAffectDancingDancers--;
		}

		for (var i = 0; i < amountOfIdleDancers; i++) {
			if (dancersLeftToAffectIdleDancers <= 0)
				break;
			if (idleQueue.Count <= 0)
				break;

			dancersToReturn.Add(idleQueue.Dequeue());
			dancersLeftToAffectIdleDancers--;
		}

		// Any idle budget still left is filled from the dancing dancers not yet taken.
		for (var i = 0; i < amountOfDancingDancers; i++) {
			if (dancersLeftToAffectIdleDancers <= 0)
				break;
			if (dancingQueue.Count <= 0)
				break;
			var dancer = dancingQueue.Dequeue();
			if (dancer.PermanentDancer)
				continue;
			dancersToReturn.Add(dancer);
			dancersLeftToAffectIdleDancers--;
		}

		// Any dancing budget still left is filled from the idle dancers not yet taken.
		for (var i = 0; i < amountOfIdleDancers; i++) {
			if (dancersLeftToAffectDancingDancers <= 0)
				break;
			if (idleQueue.Count <= 0)
				break;

			dancersToReturn.Add(idleQueue.Dequeue());
			dancersLeftToAffectDancingDancers--;
		}

		return dancersToReturn;
	}

	/// <summary>
	/// Dancing adds one to the color's count and Angry takes one away. Any other state returns
	/// without touching the bars or the score. Each transition must be reported once, since a
	/// repeated Dancing report counts twice.
	/// </summary>
	public void ReportState(Dancer dancer) {
		if (dancer.DancerState == Constants.DancerState.Dancing) {
			_dancingDancersList[(int) dancer.DancerColor]++;
		} else if (dancer.DancerState == Constants.DancerState.Angry) {
			_dancingDancersList[(int) dancer.DancerColor]--;
		}
		else {
			return;
		}

		var lists = new List<List<Dancer>> {_blueDancers, _yellowDancers, _pinkDancers, _cyanDancers};

		DancingBarHandler.Instance.UpdateBars(_dancingDancersList, lists);

		// The score receives the total dancing count across all colors.
		ScoreSystem.Instance.AmountOfDancers = _dancingDancersList.Sum();
	}

	/// <summary>
	/// Counts every spawned dancer in the four lists, whatever its state.
	/// </summary>
	public int GetAmountOfClubbers() {
		return _blueDancers.Count + _yellowDancers.Count + _cyanDancers.Count + _pinkDancers.Count;
	}
}
