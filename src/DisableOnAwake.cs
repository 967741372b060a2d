using UnityEngine;

/// <summary>
/// Hides its object at load; it stays inactive until code turns it on.
/// </summary>
public class DisableOnAwake : MonoBehaviour {
	// Use this for initialization
	void Awake() {
		gameObject.SetActive(false);
	}
}
