/*
 * Switches its Image between two inspector-set colours; both calls do nothing if the GameObject
 * has no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class NaviButton : MonoBehaviour
{
	[SerializeField] private Color32 _highlightColor;
	[SerializeField] private Color32 _dimColor;
	private Image _myImage;
	private void Awake()
	{
		_myImage = GetComponent<Image>();
	}
	public void Highlight()
    {
		if (_myImage != null)
		{
			_myImage.color = _highlightColor;
		}
	}
	public void Diminish()
	{
		if(_myImage != null)
        {
			_myImage.color = _dimColor;
		}
	}
}
