/*
 * Disables this object's LayoutGroup at the end of the first frame, and on each ToggleLayoutGroup
 * call enables it for the rest of the frame before disabling it again, so the group lays out the
 * children only at those moments.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LayoutGroupToggler : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(TurnOfLayoutGroup());
    }

    IEnumerator TurnOfLayoutGroup()
    {
        yield return new WaitForEndOfFrame();
        GetComponent<LayoutGroup>().enabled = false;
    }

    public void ToggleLayoutGroup()
    {
        StartCoroutine(EnumToggleLayoutGroup());
    }

    IEnumerator EnumToggleLayoutGroup()
    {
        LayoutGroup myLayout = GetComponent<LayoutGroup>();
        myLayout.enabled = true;
        yield return new WaitForEndOfFrame();
        myLayout.enabled = false;
    }
}
