using UnityEngine;

public class DanceFloor_ChangeSpeed : MonoBehaviour
{
    public float animSpeedValue;
    public static float animSpeed;
    // Use this for initialization
    void Start()
    {
        // Writes the shared static, so with several instances the last one to start sets the speed
        // for everyone.
        DanceFloor_ChangeSpeed.animSpeed = animSpeedValue;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
