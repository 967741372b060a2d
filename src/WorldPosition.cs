using UnityEngine;

/// <summary>
/// Also runs in edit mode, so WorldPos follows the transform while editing.
/// </summary>
[ExecuteInEditMode]
public class WorldPosition : MonoBehaviour {

    public Vector3 WorldPos = Vector3.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        UpdateWorldPositionValues();
    }


    void UpdateWorldPositionValues()
    {
        WorldPos = transform.position;
    }
}
