using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles where dancers are supposed to go so they are spread around evenly.
/// If individual dancer positions, it just gives the next free spot.
/// If group dancer positions, it distributes them around the position markers.
/// </summary>
public class DancefloorHandler : Singleton<DancefloorHandler>
{
    /// <summary>
    /// Stores the different modes of dancer positions.
    /// </summary>
    private enum DancerPositionTypes
    {
        Group,
        Individual
    }
    
    /// <summary>
    /// Pivot points around which the dancers in the groups are to dance.
    /// </summary>
    private List<Transform> _dancingPivots;
    
    /// <summary>
    /// Any number of spots which a single dancer may go to dance.
    /// They will span the dance floor.
    /// </summary>
    [SerializeField] private List<DancingSpotClass> _individualDancingSpots;

    /// <summary>
    /// The position type in which the dancers will dance.
    /// </summary>
    [SerializeField] private DancerPositionTypes _dancerPositionType;

    /// <summary>
    /// Each group of dancers has a pivot point on the club floor. All of the dancers from that group
    /// will be distributed in an even circle around the pivot point as their center.
    /// </summary>
    [SerializeField] private List<List<DancingSpotClass>> _danceSpots = new List<List<DancingSpotClass>>();

    [SerializeField] private GameObject _groupPositionsParent = null;

    [SerializeField] private GameObject _individualPositionsParent = null;

    [SerializeField] private float _dancerRadius = 1.0f;

    /// <summary>
    /// Fills dance spots with locations where a dancer can go.
    /// </summary>
    /// <param name="allDancers">A list of all dancers in all groups.</param>
    public void SetupDanceSpots(List<List<Dancer>> allDancers)
    {
        switch (_dancerPositionType)
        {
            case DancerPositionTypes.Group:
                var dancerPositions = _groupPositionsParent.GetComponentsInChildren<Transform>().ToList();
                // GetComponentsInChildren includes the parent's own Transform first, so dropping
                // index 0 leaves only the child markers as pivots.
                dancerPositions.RemoveAt(0);
                _dancingPivots = dancerPositions;
                // Pivot i serves group i, so allDancers needs at least as many groups as there are
                // pivot markers, or allDancers[i] throws.
                for (var i = 0; i < dancerPositions.Count; i++)
                {
                    var pivotPoint = dancerPositions[i];
                    var groupDanceSpots = new List<DancingSpotClass>();
                    for (var dancerId = 0; dancerId < allDancers[i].Count; dancerId++)
                    {
                        var fullCircle = 2 * Mathf.PI;
                        // Spots are spaced evenly on a full circle; with 4 dancers the angles are
                        // 0, 90, 180 and 270 degrees. An empty group adds an empty spot list.
                        var angle = dancerId * fullCircle / allDancers[i].Count;
                        var xSin = Mathf.Sin(angle) * _dancerRadius;
                        var zCos = Mathf.Cos(angle) * _dancerRadius;
                        // Sin goes to x and Cos to z, so angle 0 puts the first spot at radius
                        // distance along +z from the pivot, at the pivot's height.
                        var dancePosition = new Vector3(pivotPoint.position.x + xSin, pivotPoint.position.y,
                            pivotPoint.position.z + zCos);
                        groupDanceSpots.Add(new DancingSpotClass {DancingSpot = dancePosition, Taken = false});
                    }
                    // Spot lists are appended, so calling this twice adds a second set after the
                    // first and indexes by color no longer match new lists.
                    _danceSpots.Add(groupDanceSpots);
                }
                break;
            case DancerPositionTypes.Individual:
                var spotPositions = _individualPositionsParent.GetComponentsInChildren<Transform>().ToList();
                // Drops the parent's own Transform, which GetComponentsInChildren returns first.
                spotPositions.RemoveAt(0);
                foreach (var spot in spotPositions)
                {
                    _individualDancingSpots.Add(new DancingSpotClass { DancingSpot = spot.position, Taken = false });
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Gives a dancing position based on the dance floor setup.
    /// </summary>
    /// <param name="dancerColor">Color of the dancer requesting the dancing position.</param>
    /// <returns>World position, or Vector3.zero if no individual spot is free.</returns>
    public Vector3 GetDancePosition(Constants.RecordAndDancerColors dancerColor)
    {
        // Fallback when no free spot is found: it has position Vector3.zero, and marking it taken
        // below changes no real spot.
        var danceSpot = new DancingSpotClass();
        switch (_dancerPositionType)
        {
            case DancerPositionTypes.Group:
                // Groups are indexed by the color's integer value, so the order of the group
                // pivots must match the color enum.
                for (var i = 0; i < _danceSpots[(int)dancerColor].Count; i++)
                {
                    danceSpot = _danceSpots[(int) dancerColor][i];
                    // If every spot in the group is taken, the loop ends on the last spot and
                    // hands it out again.
                    if (!danceSpot.Taken) break;
                }
                break;
            case DancerPositionTypes.Individual:
                foreach (var spot in _individualDancingSpots)
                {
                    if (spot.Taken) continue;
                    danceSpot = spot;
                    break;
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Spots are only ever marked taken here; nothing shown frees them.
        danceSpot.Taken = true;
        return danceSpot.DancingSpot;
    }

    /// <summary>
    /// Depending on the circumstances, either give the group's pivot point (if group mode), or the game camera's position (if individual mode).
    /// </summary>
    /// <param name="dancerColor">Color of the dancer requesting the position.</param>
    /// <returns>World position or Vector3.zero if error.</returns>
    public Vector3 GetFacingPosition(Constants.RecordAndDancerColors dancerColor)
    {
        // With no pivots set up, or in individual mode, dancers face the main camera if one
        // exists.
        if (_dancingPivots == null || _dancerPositionType == DancerPositionTypes.Individual)
        {
            if (Camera.main != null) return Camera.main.transform.position;
        }
        // Reached also when there is no main camera; without a pivot for this color the result is
        // Vector3.zero.
        return _dancingPivots != null && _dancingPivots.Count > (int) dancerColor
            ? _dancingPivots[(int) dancerColor].position
            : Vector3.zero;
    }

    /// <summary>
    /// A dancing spot has a position and also knows if it has been taken by a dancer.
    /// </summary>
    [Serializable]
    private class DancingSpotClass
    {
        public Vector3 DancingSpot { get; set; }
        
        public bool Taken { get; set; }
    }
}
