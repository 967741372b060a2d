/*
 * Shows one color's share of dancing dancers as a column of child bar objects and bounces on beat
 * events. On enable, the children are collected and all but the first are hidden. UpdateBars
 * lights one bar per tenth of the share, plus the first bar.
 */
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class DancingBar : MonoBehaviour {
	private Animator _anim;
	private LayoutGroupToggler _myLayoutGroupToggler;
	private readonly List<GameObject> _bars = new List<GameObject>();

	private void OnEnable() {
		GetBars();
	}

	private void Start() {
		_anim = GetComponentInChildren<Animator>();
		_myLayoutGroupToggler = GetComponent<LayoutGroupToggler>();
	}

	private void GetBars() {
		_bars.Clear();
		foreach (Transform trans in transform) {
			_bars.Add(trans.gameObject);
		}

		for (var i = _bars.Count - 1; i > 0; i--) {
			_bars[i].SetActive(false);
		}
	}

	public void Bounce(KoreographyEvent koreographyEvent) {
		if (_anim.isActiveAndEnabled)
			_anim.SetTrigger("Bounce");
	}

	public void UpdateBars(float percentage) {
		// The >= 0 test lights a bar even at zero. A share of 0.35 gives 3.5, which lights bars at
		// 3.5, 2.5, 1.5 and 0.5, four in all. A share of 0 still lights the first bar.
		var value = percentage * 10f;

		foreach (var bar in _bars) {
			var state = false;
			if (value >= 0) {
				state = true;
				value--;
			}

			bar.SetActive(state);
		}

		_myLayoutGroupToggler.ToggleLayoutGroup();
	}

	public void SetupMyColor(Constants.RecordAndDancerColors colors) {
		var color = colors.Color();

		foreach (var bar in _bars) {
			bar.GetComponent<UnityEngine.UI.Image>().color = color;
		}
	}
}
