/*
 * On start, sets the sibling LayoutElement's preferred width to the screen's pixel width.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementScreenSizerScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		LayoutElement layoutElement = GetComponent<LayoutElement>();
		layoutElement.preferredWidth = Screen.width;
	}
}
