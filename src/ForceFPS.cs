/*
 * On start, sets the target frame rate to the serialized value, and leaves fullscreen on screens
 * taller than 1980 pixels and at most 1080 wide.
 */
using UnityEngine;

public class ForceFPS : MonoBehaviour
{
	[SerializeField]
	private int _fpsToUse = 60;

	// Use this for initialization
	void Start ()
	{
		SetFps();
		ScreenSetup();
	}

	private void SetFps()
	{
		Application.targetFrameRate = _fpsToUse;
	}

	private void ScreenSetup()
	{
		if (Screen.height > 1980 && Screen.width <= 1080)
			Screen.fullScreen = false;
	}
}
