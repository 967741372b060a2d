/*
 * Enables the RectMask2D that RequireComponent guarantees on this object, once at Start, so
 * children get clipped.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectMask2D))]
public class MaskEnablerScript : MonoBehaviour
{
    private void Start()
    {
        RectMask2D rectMask2D = GetComponent<RectMask2D>();
        if (rectMask2D != null)
        {
            rectMask2D.enabled = true;
        }
    }
}
