using UnityEngine;
using UnityEngine.UI;

public class VersionCheckerScript : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // Shows the build version from the player settings.
        GetComponent<Text>().text = Application.version;
    }
}
