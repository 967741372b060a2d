/*
 * A clickable record bag. Releasing the mouse over its collider asks RecordBagHandler to toggle
 * the bag with this _bagIndex. OpenBag and CloseBag set its local rotation, and closing returns to
 * the rotation captured in Start.
 */
using UnityEngine;

public class RecordBag : MonoBehaviour
{
    [SerializeField] private int _bagIndex;
    [SerializeField] private Quaternion startingRotation;

    private Transform _myTransform;
    // Start is called before the first frame update
    void Start()
    {
        _myTransform = transform;
        // Replaces any serialized startingRotation with the bag's rotation in the scene.
        startingRotation = _myTransform.localRotation;
    }

    void OnMouseOver()
    {
        // OnMouseOver runs each frame the pointer is over the collider. GetMouseButtonUp is true
        // only on the frame of the release.
        if (Input.GetMouseButtonUp(0))
        {
            Singleton<RecordBagHandler>.Instance.ToggleRecordBag(_bagIndex);
        }
    }

    public void OpenBag(float xAngle)
    {
        _myTransform.localRotation = Quaternion.Euler(xAngle, 0, 0);
    }

    public void CloseBag()
    {
        _myTransform.localRotation = startingRotation;
    }
}
