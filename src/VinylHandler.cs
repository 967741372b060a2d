/*
 * Forwards mouse press, drag and release on this object's circle collider to the RecordController
 * on its parent, which is looked up once in Start.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class VinylHandler : MonoBehaviour
{
    private RecordController _recordController;

    private void Start()
    {
        _recordController = transform.parent.GetComponent<RecordController>();
    }

    private void OnMouseDown()
    {
        _recordController.StartVinylDrag();
    }

    private void OnMouseDrag()
    {
        _recordController.DraggingVinyl();
    }

    private void OnMouseUp()
    {
        _recordController.StopVinylDrag();
    }
}
