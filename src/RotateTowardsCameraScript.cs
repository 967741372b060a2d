/*
 * Turns the object to face the main camera around its vertical axis only, each time LookAtCamera
 * is called.
 */
using UnityEngine;

public class RotateTowardsCameraScript : MonoBehaviour
{
    #region Fields
    private Transform _camToFaceTransform;
    private Transform _thisTransform;

    private Vector3 _tempCamPosition;
    private Vector3 _tempDancerPosition;
    #endregion

    private void Start()
    {
        _camToFaceTransform = Camera.main.transform;
        _thisTransform = transform;
    }

    public void LookAtCamera()
    {
        // The camera and transform are also fetched here, in case this runs before Start.
        if (_camToFaceTransform == null)
            _camToFaceTransform = Camera.main.transform;

        if (_thisTransform == null)
            _thisTransform = transform;

        _tempCamPosition = _camToFaceTransform.position;
        
        var dancerPosition = _thisTransform.position;
        
        _tempDancerPosition = dancerPosition;
        // Giving the object the camera's height keeps the look direction level, so the object
        // never tilts up or down.
        dancerPosition.y = _tempCamPosition.y;
        
        _thisTransform.rotation = Quaternion.LookRotation(_tempCamPosition - dancerPosition);
    }
}
