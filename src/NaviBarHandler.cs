/*
 * Colours the child navigation buttons so only the one for the current page is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class NaviBarHandler : MonoBehaviour
{
	private NaviButton[] _naviButtons;
	/// <summary>
	/// Starts at -1 so the first call with any valid page always repaints.
	/// </summary>
	private int tempPage = -1;
    void Start()
    {
		_naviButtons = GetComponentsInChildren<NaviButton>();
    }

    void Update()
    {
        
    }
	public void HighlightPageButton(int forPage)
	{
		if(forPage == tempPage)
		{
			return;
		}
		tempPage = forPage;
		_naviButtons[forPage].Highlight();
		for (int i = 0; i < _naviButtons.Length; i++)
		{
			if (i == forPage) continue;
			_naviButtons[i].Diminish();
		}
	}
}
