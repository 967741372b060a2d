/*
 * Finds the DancingBar children, gives the i-th one the color whose int value is i, and feeds each
 * the fraction of its color's dancers that are dancing. It also moves the bars' beat bounce from
 * one Koreographer to the next. When that moves or the handler is destroyed, the old
 * Koreographer's registrations are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SonicBloom.Koreo;
using UnityEngine;

public class DancingBarHandler : Singleton<DancingBarHandler> {
	[SerializeField]
	private List<DancingBar> _dancingBars;

	private Koreographer _koreographerToListen;

	// Use this for initialization
	private void Start() {
		GetDancingBars();
	}

	private void GetDancingBars() {
		_dancingBars = GetComponentsInChildren<DancingBar>().ToList();

		var totalColors = Enum.GetNames(typeof(Constants.RecordAndDancerColors)).Length;

		for (var i = 0; i < _dancingBars.Count; i++) {
			_dancingBars[i].SetupMyColor((Constants.RecordAndDancerColors) Mathf.Clamp(i, 0, totalColors));
		}
	}

	public void UpdateBars(int[] dancingDancers, List<List<Dancer>> allDancers) {
		for (var i = 0; i < _dancingBars.Count; i++) {
			// Both arrays need at least as many entries as there are bars. A color with no dancers
			// gives 0/0 in float, which is NaN, so every one of its bars is off.
			var percentage = dancingDancers[i] / (float) allDancers[i].Count;

			_dancingBars[i].UpdateBars(percentage);
		}
	}

	/// <summary>
	/// Makes the bars bounce to the beats of the given koreographer's song.
	/// </summary>
	public void UpdateBeatListening(Koreographer nextKoreographer) {
		// Unregistering from the previous Koreographer first keeps the bars from bouncing to two
		// songs at once.
		if (_koreographerToListen != null) {
			_koreographerToListen.UnregisterForAllEvents(this);

			foreach (var dancingBar in _dancingBars) {
				_koreographerToListen.UnregisterForAllEvents(dancingBar);
			}
		}

		_koreographerToListen = nextKoreographer;

		foreach (var dancingBar in _dancingBars) {
			_koreographerToListen.RegisterForEvents("TempoTrack", dancingBar.Bounce);
		}
	}

	/// <summary>
	/// Drops the registrations so the Koreographer no longer calls into destroyed bars.
	/// </summary>
	private void OnDestroy() {
		if (_koreographerToListen == null)
			return;

		_koreographerToListen.UnregisterForAllEvents(this);

		foreach (var dancingBar in _dancingBars) {
			_koreographerToListen.UnregisterForAllEvents(dancingBar);
		}
	}
}
