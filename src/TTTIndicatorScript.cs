/*
 * Shows or hides an indicator's Image and its child Text together. The references are fetched in
 * OnEnable, and the Image's enabled state is the flag for both.
 */
using UnityEngine;
using UnityEngine.UI;

public class TTTIndicatorScript : MonoBehaviour {

	private Image _myImage;
	private Text _myText;
	
	private void OnEnable()
	{
		_myImage = GetComponent<Image>();
		_myText = GetComponentInChildren<Text>();
	}

	public void EnableMe()
	{
		if (_myImage.enabled) return;

		_myImage.enabled = true;
		_myText.enabled = true;
	}
	
	public void DisableMe()
	{
		if (!_myImage.enabled) return;
		
		_myImage.enabled = false;
		_myText.enabled = false;
	}
}
