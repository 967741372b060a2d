/*
 * Times the appearance of a drone that is shown only while the city is active and an ad is ready.
 * Update counts _secondsToDrone down and, at zero, alternately flies the drone in for
 * _flightSeconds or flies it out and draws a new random wait. CityStarted and CityLeft pause and
 * resume that countdown, and DroneHiddenFromAd restarts the wait from outside. _droneCircling
 * records which half of the cycle comes next.
 */
using UnityEngine;

public class AdDroneHandler : Singleton<AdDroneHandler>
{
    private bool _droneCircling;
    private float _secondsToDrone;
    private bool _inTheCity;

    [SerializeField] private int _waitSecondsMin;
    [SerializeField] private int _waitSecondsMax;
    [SerializeField] private int _flightSeconds;

    private void Start()
    {
        // The int overload excludes the maximum, so a min of 30 and a max of 60 gives a whole
        // number from 30 to 59.
        _secondsToDrone = Random.Range(_waitSecondsMin, _waitSecondsMax);
    }

    private void Update()
    {
        if (!_inTheCity) return;

        _secondsToDrone -= Time.deltaTime;
        // If a check below returns early, the timer stays at or below zero and is tested again
        // every frame until the drone can fly.
        if (_secondsToDrone <= 0f)
        {
            if (!AdsManager.Instance.IsAdReady()) return;
            
            // A visible ad car takes precedence: the cycle restarts from the minimum wait with the
            // drone counted as not circling.
            if (MapMenu.Instance._adCar.activeInHierarchy)
            {
                Wait();
                return;
            }
            
            if (!MapMenu.Instance._adDrone.activeInHierarchy) return;
            
            if (!_droneCircling)
            {
                MapMenu.Instance.DroneFlyIn();
                // While circling, the timer counts the flight, so the next expiry takes the
                // fly-out branch.
                _secondsToDrone = _flightSeconds;
                _droneCircling = true;
            }
            else
            {
                MapMenu.Instance.DroneFlyOut();
                _secondsToDrone = Random.Range(_waitSecondsMin, _waitSecondsMax);
                _droneCircling = false;
            }
        }
    }

    private void Wait()
    {
        // Uses the fixed minimum rather than a random wait, so the next attempt comes as soon as
        // allowed.
        _secondsToDrone = _waitSecondsMin;
        _droneCircling = false;
    }
    
    public void CityStarted()
    {
        // Re-entering the city while the drone was mid-flight either shows it again or cancels the
        // flight if no ad is ready or the ad car is showing.
        if (_droneCircling)
        {
            if (!AdsManager.Instance.IsAdReady())
                Wait();
            else if (MapMenu.Instance._adCar.activeInHierarchy)
                Wait();
            else
                MapMenu.Instance.DroneFlyIn();
        }
        
        _inTheCity = true;
    }

    public void CityLeft()
    {
        _inTheCity = false;
    }

    public void DroneHiddenFromAd()
    {
        // Called when the drone is dismissed, so a new random wait starts in place of the fly-out
        // timing.
        _secondsToDrone = UnityEngine.Random.Range(_waitSecondsMin, _waitSecondsMax);
        _droneCircling = false;
    }
}
