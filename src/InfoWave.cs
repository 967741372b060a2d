/*
 * Groups the beat markers beneath one wave row, collected once in Start, and shows or hides them
 * together. ShowInfoFrom shows a run of them with the given sprites and returns that run; with
 * _turnOfLayout set, the row's layout group is disabled at the end of the first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoWave : MonoBehaviour
{
	[SerializeField] bool _turnOfLayout;
	InfoBeatScript[] _infoBeats;

	void Start()
	{
		GetInfoBeats();
		
		if (_turnOfLayout)
		{
			StartCoroutine(TurnOfLayoutGroup());
		}
	}

	void GetInfoBeats()
	{
		_infoBeats = GetComponentsInChildren<InfoBeatScript>();
	}

	public List<InfoBeatScript> ShowInfoFrom(int from, int times, Sprite[] sprite)
	{
		List<InfoBeatScript> shownBeats = new List<InfoBeatScript>();
		
		// from 8 and times 4 shows markers 8 to 11.
		for (int i = from; i < (from + times); i++)
		{
			InfoBeatScript beat = _infoBeats[i];
			beat.Show(sprite);
			shownBeats.Add(beat);
		}

		return shownBeats;
	}

	void ShowIndicators()
	{
		foreach (InfoBeatScript beat in _infoBeats)
		{
			beat.Show();
		}
	}

	public void HideIndicators()
	{
		foreach (InfoBeatScript beat in _infoBeats)
		{
			beat.Hide();
		}
	}

	IEnumerator TurnOfLayoutGroup()
	{
		yield return new WaitForEndOfFrame();
		GetComponent<LayoutGroup>().enabled = false;
	}
}
