using System;
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The dancer is assigned a Group when it spawns.
/// Attracted Dancers get a nav mesh (target: dancing space) and dance.
/// Dancers have a resistance value which gets hits from the next Record until it is reached. Then, an attracted dancer goes to the dance floor.
/// Every record hit also fills the dance-o-meter.
/// When the dance-o-meter is full, the dancer will not return to the wall. 
/// While a record of another group is audible, the dance-o-meter of a dancing dancer decreases.
/// When it is empty, the dancer gets angry and goes back to the wall.
/// An attracted dancer takes a spot on the floor, so it is no longer available for others.
/// </summary>
public class Dancer : MonoBehaviour
{
    #region Reactions and Color

    /// <summary>
    /// Momentary state of the dancer.
    /// </summary>
    private Constants.DancerState _dancerState;

    public Constants.DancerState DancerState
    {
        get { return _dancerState; }
        private set
        {
            _dancerState = value;
            // Every state change, including ones that keep the same value, is reported to the
            // DancerController.
            Singleton<DancerController>.Instance.ReportState(this);
        }
    }

    /// <summary>
    /// The tempo group of the dancer.
    /// </summary>
    public Constants.RecordAndDancerColors DancerColor { get; private set; }

    #endregion

    /// <summary>
    /// Value 30 to 70. When the summed temptation hits reach it, dancer goes to the dance floor.
    /// </summary>
    [SerializeField] private int _resistanceValue;

    /// <summary>
    /// Each record insinuates the dancer. Once the user painted enough temptation hits, the resistance is overcome.
    /// </summary>
    [SerializeField] private int _temptationHits;

    #region Movement

    [SerializeField] private Vector3 _myWallPosition;
    [SerializeField] private Vector3 _myDancePosition;
    private Vector3 _facingPoint;

    [SerializeField] private RotateTowardsCameraScript _meterRotateScript;

    #endregion

    /// <summary>
    /// Once set, the dancer keeps the permanent look and stays on the dance floor.
    /// </summary>
    [Header("Permanent Mode Parameters")]
    private bool _permanentDancer;

    [SerializeField] private Color _permanentModeColor;

    private SkinnedMeshRenderer _avatarMeshRenderer;
    private static readonly int SEmissionColor = Shader.PropertyToID("_EmissionColor");

    public bool PermanentDancer
    {
        get { return _permanentDancer; }
    }

    [SerializeField]
    private DancerRewardTextScript dancerRewardTextScript;

    #region Dance-O-Meter and User Interface

    [Header("Dance 'O' Meter")] [SerializeField]
    private Slider _uiDanceOMeter;

    [SerializeField] private Image _uiDanceOMeterBackgroundImage;
    [SerializeField] private Image _uiDanceOMeterFillImage;

    /// <summary>
    /// How much tempo this dancer is expecting, to become committed.
    /// </summary>
    [SerializeField]
    private float _danceOMeter;

    [SerializeField] private float _domTargetValue;
    [SerializeField] private float _domDecreaseSpeed = 2;
    private float _domIncreaseRate;

    #endregion

    #region Animations

    [Header("Animating")] [SerializeField] private Animator _myAnimator;

    private static readonly int SSpeed = Animator.StringToHash("Speed");
    [SerializeField] private int _framesToWaitForUpdate = 3;

    [SerializeField] private float _dancerRagingSeconds = 3f;

    #endregion

    #region Moving Around / NavMesh

    [Header("Moving")] private NavMeshAgent _myNavMeshAgent;

    #endregion

    #region Direction Arrow

    [Header("Direction Arrow")] [SerializeField]
    private MeterArrowScript _directionArrowScript;

    #endregion

    #region Affection Indications

    [Header("Affection Indications")] [SerializeField]
    private ParticleSystem _affectionParticleSystem;

    private ObjectFlasherScript _flasherScript;

    #endregion

    #region Counters

    private float _tempDoMValue = -1;
    private float _previousTime;
    private float _myDeltaTime;
    private float _walkingSpeed;

    #endregion

    [SerializeField] private float secondsToIncreaseDoM = 16f;

    #region General Methods

    // Use this for initialization
    private void Start()
    {
        StartCoroutine(UpdateAfterXFrames());
    }

    // Update is called once per frame
    private void Update()
    {
        if (DancerState == Constants.DancerState.WalkingToFloor ||
            DancerState == Constants.DancerState.WalkingToWall)
        {
            CheckNavMeshDestinationReached();
            UpdateWalkingAnimSpeed();
            _meterRotateScript.LookAtCamera();
        }
    }

    /// <summary>
    /// Just like an Update(), but once per several frames, in a coroutine.
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdateAfterXFrames()
    {
        // Random.Range with ints excludes the upper bound, so the default of 3 gives 1 to 4
        // frames; this spreads dancers' meter updates across frames.
        _framesToWaitForUpdate = UnityEngine.Random.Range(_framesToWaitForUpdate - 2, _framesToWaitForUpdate + 2);
        while (true)
        {
            if (_permanentDancer)
            {
                // Permanent dancers no longer lose meter, so the loop stops for good.
                yield break;
            }

            _previousTime = Time.time;
            for (var i = 0; i < _framesToWaitForUpdate; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // Real time over the waited frames, used as the decrease step so the drain rate is per
            // second whatever the frame count.
            _myDeltaTime = Time.time - _previousTime;
            if (DancerState != Constants.DancerState.Dancing) continue;
            UpdateDanceOMeter();
        }
    }

    private void UpdateDanceOMeter()
    {
        if (_permanentDancer)
        {
            return;
        }

        if (!Singleton<GameController>.Instance.CompareToAudibleRecordColor(DancerColor))
        {
            DecreaseDanceOMeter();
        }
    }

    private void DecreaseDanceOMeter()
    {
        var danceDecreaseRate = 0f;
        switch (Singleton<GigInitials>.Instance.DifficultyLevel)
        {
            case Constants.DifficultyLevel.Tutorial:
            case Constants.DifficultyLevel.Easy:
                danceDecreaseRate = Singleton<GigInitials>.Instance.GigSetup.ClubSetup.easyDecreaseRatePerSecond;
                break;
            case Constants.DifficultyLevel.Normal:
                danceDecreaseRate = Singleton<GigInitials>.Instance.GigSetup.ClubSetup.normalDecreaseRatePerSecond;
                break;
            case Constants.DifficultyLevel.Hard:
                danceDecreaseRate = Singleton<GigInitials>.Instance.GigSetup.ClubSetup.hardDecreaseRatePerSecond;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The arrow only shows when the current difficulty actually drains the meter.
        if (danceDecreaseRate > 0)
        {
            _directionArrowScript.ShowDecreasingArrow();
        }
        else
        {
            _directionArrowScript.HideArrow();
        }

        // MoveTowards clamps at 0, so the meter never goes negative.
        _danceOMeter = Mathf.MoveTowards(_danceOMeter, 0, _myDeltaTime * danceDecreaseRate);
        UpdateDanceOMeterVisuals();
        if (_danceOMeter <= 0)
        {
            SendDancerToWall();
        }
    }

    private void UpdateDanceOMeterVisuals()
    {
        // The slider is only written when the value moved by more than 0.1, which skips tiny
        // per-frame changes.
        if (Math.Abs(_tempDoMValue - _danceOMeter) > 0.1f)
        {
            _tempDoMValue = _danceOMeter;
            _uiDanceOMeter.value = _danceOMeter;
        }
    }

    private void IncreaseDanceOMeter(float impact)
    {
        StartCoroutine(CoRoIncreaseDanceOMeter(impact));
    }

    private IEnumerator CoRoIncreaseDanceOMeter(float impact)
    {
        // The impact is spread over secondsToIncreaseDoM; with impact 8 and 16 seconds the meter
        // gains 0.5 per second, totalling 8.
        var countdown = secondsToIncreaseDoM;

        _directionArrowScript.ShowIncreasingArrow();

        // Several hits run side by side as separate coroutines, and their gains add up.
        while (countdown > 0)
        {
            var deltaTime = Time.deltaTime;
            _danceOMeter += impact / secondsToIncreaseDoM * deltaTime;
            UpdateDanceOMeterVisuals();
            // Reaching the target makes the dancer permanent and ends this coroutine early; other
            // running increase coroutines go on adding.
            if (_danceOMeter >= _domTargetValue)
            {
                _directionArrowScript.HideArrow();
                MakeDancerPermanent();
                yield break;
            }

            countdown -= deltaTime;

            yield return null;
        }

        _directionArrowScript.HideArrow();
        yield return null;
    }

    #endregion

    #region Setup Methods

    /// <summary>
    /// Called when instantiating a new dancer.
    /// </summary>
    /// <param name="dancerColor">Color/Group of this dancer.</param>
    /// <param name="danceOMeterTargetValue">How much dance power is required to satisfy this dancer.</param>
    /// <param name="wallPosition">World position of the wall spawn area.</param>
    public void SetupDancer(Constants.RecordAndDancerColors dancerColor, int danceOMeterTargetValue,
        Vector3 wallPosition, [CanBeNull] GameObject dancerModel, Texture dancerTexture)
    {
        DancerColor = dancerColor;
        _myWallPosition = wallPosition;
        var uiColor = SupportClass.Color(dancerColor);
        if (dancerModel != null)
        {
            var inst = Instantiate(dancerModel, transform, false);
            var localTransform = inst.transform;
            // The model sits one unit below the dancer root, with no rotation relative to it.
            localTransform.localPosition = Vector3.down;
            localTransform.localRotation = Quaternion.identity;
            _avatarMeshRenderer = inst.GetComponentInChildren<SkinnedMeshRenderer>();
            _avatarMeshRenderer.material.mainTexture = dancerTexture;
            _myAnimator = inst.GetComponent<Animator>();
            // A random normalized start time keeps dancers from animating in sync.
            _myAnimator.Play(Singleton<DancerController>.Instance.DancerAnimStateHashIdle, -1,
                RandomAnimationFrame());
            _flasherScript = inst.GetComponentInChildren<ObjectFlasherScript>();
        }

        _myNavMeshAgent = GetComponent<NavMeshAgent>();

        _uiDanceOMeterFillImage.color = uiColor;
        // The int overload excludes 70, so resistance is 30 to 69.
        _resistanceValue = UnityEngine.Random.Range(30, 70);

        var particleSystemMainModule = _affectionParticleSystem.main;
        particleSystemMainModule.startColor = (Color) SupportClass.Lighten(uiColor, 30);
        _meterRotateScript = GetComponentInChildren<RotateTowardsCameraScript>();
        _meterRotateScript.LookAtCamera();
        _domTargetValue = danceOMeterTargetValue;
        // The slider's max matches the target, so a full bar means the dancer is permanent.
        _uiDanceOMeter.maxValue = _domTargetValue;
    }

    #endregion

    #region Reactions To Tempo

    /// <summary>
    /// Called when a record has burned once for this member.
    /// Resistance against dancer's temptation is decreased and finally he goes to the floor.
    /// </summary>
    /// <param name="recordData">Temptation hit value the dancer takes.</param>
    public void AffectDancer(Constants.UpgradeableRecord recordData)
    {
        // Upgrades add linearly: base impact plus multiplier times level, for example 5 + 2 × 3 =
        // 11.
        var impact = Singleton<RecordValues>.Instance.GetRecordStats(recordData.Record).Impact +
                     recordData.UpgradeMultipliers.ImpactMultiplier * recordData.UpgradeData.Level;

        switch (DancerState)
        {
            // An angry dancer hit by a record goes straight back to dancing, which also stops the
            // wall-return timer in WaitForAngryAnimation.
            case Constants.DancerState.Angry:
                DancerState = Constants.DancerState.Dancing;
                _myAnimator.CrossFadeInFixedTime(
                    Singleton<DancerController>.Instance.DancerAnimStateHashDancing,
                    0.5f, -1, RandomAnimationFrame());
                break;
            case Constants.DancerState.WalkingToWall:
            case Constants.DancerState.Waiting:
                // Only dancers at the wall or walking back collect temptation hits toward their
                // resistance.
                _temptationHits += recordData.Record.TemptationHit;
                if (_temptationHits >= _resistanceValue)
                {
                    SendDancerToFloor();
                }

                break;
            case Constants.DancerState.Dancing:
                break;
            case Constants.DancerState.WalkingToFloor:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The meter is increased in every state, including for dancers still at the wall.
        IncreaseDanceOMeter(impact);
        RunAffectionIndications();
    }

    #endregion

    /// <summary>
    /// Ask the DanceFloorHandler for a dancing position location, then let the dancer walk and dance there.
    /// </summary>
    private void SendDancerToFloor()
    {
        _temptationHits = 0;

        // The spot is requested only once and kept for later trips; Vector3.zero stands for not
        // yet assigned, which is also what a full individual floor returns.
        if (_myDancePosition.Equals(Vector3.zero))
        {
            RequestDancingPosition();
        }

        DancerState = Constants.DancerState.WalkingToFloor;
        // The agent is turned off on arrival, so it has to be turned on again before
        // SetDestination.
        _myNavMeshAgent.enabled = true;
        _myNavMeshAgent.SetDestination(_myDancePosition);
        _myAnimator.CrossFadeInFixedTime(Singleton<DancerController>.Instance.DancerAnimStateHashWalking, 0.5f);
    }

    /// <summary>
    /// Gets the dancing position and the facing point from the DancefloorHandler.
    /// </summary>
    private void RequestDancingPosition()
    {
        _myDancePosition = Singleton<DancefloorHandler>.Instance.GetDancePosition(DancerColor);
        _facingPoint = Singleton<DancefloorHandler>.Instance.GetFacingPosition(DancerColor);
    }

    /// <summary>
    /// Let the dancer rage, then send it back to the spawnpoint and hope for another chance when resistance rebuilt.
    /// </summary>
    private void SendDancerToWall()
    {
        DancerState = Constants.DancerState.Angry;
        _directionArrowScript.HideArrow();
        _myAnimator.CrossFadeInFixedTime(Singleton<DancerController>.Instance.DancerAnimStateHashAngry,
            0.5f, -1, RandomAnimationFrame());
        
        StartCoroutine(WaitForAngryAnimation());
    }

    private IEnumerator WaitForAngryAnimation()
    {
        // The float overload of Random.Range gives a rage time of the configured seconds plus or
        // minus one.
        var length = UnityEngine.Random.Range(_dancerRagingSeconds - 1, _dancerRagingSeconds + 1);

        var timer = 0f;
        while (timer < length)
        {
            // Stops if a record brought the dancer back to dancing during the rage.
            if(DancerState != Constants.DancerState.Angry) yield break;
            timer += Time.deltaTime;
            yield return null;
        }

        AngryAnimationEnded();
    }

    public void AngryAnimationEnded()
    {
        // Both this coroutine and the animation event can call here; the state check makes sure
        // only the first call sends the dancer to the wall.
        if (DancerState != Constants.DancerState.Angry)
        {
            return;
        }
        
        _myNavMeshAgent.enabled = true;
        _myNavMeshAgent.SetDestination(_myWallPosition);
        DancerState = Constants.DancerState.WalkingToWall;
        _myAnimator.CrossFadeInFixedTime(Singleton<DancerController>.Instance.DancerAnimStateHashWalking, 0.5f);
    }

    /// <summary>
    /// Let the dancer face the proper direction at destination, via Update().
    /// </summary>
    private void CheckNavMeshDestinationReached()
    {
        if (_myNavMeshAgent.pathPending)
        {
            return;
        }

        // Waits until the agent is within stopping distance of its destination.
        if (!(_myNavMeshAgent.remainingDistance <= _myNavMeshAgent.stoppingDistance))
        {
            return;
        }

        // With a path still active, the dancer also has to have nearly stopped, a squared speed
        // under 0.1.
        if (_myNavMeshAgent.hasPath && !(Math.Abs(_myNavMeshAgent.velocity.sqrMagnitude) < 0.1f))
        {
            return;
        }

        if (DancerState == Constants.DancerState.WalkingToFloor)
        {
            DancerState = Constants.DancerState.Dancing;
            _myAnimator.CrossFadeInFixedTime(Singleton<DancerController>.Instance.DancerAnimStateHashDancing,
                1, -1, RandomAnimationFrame());
            StartCoroutine(RotateSmoothlyTowardsFacingPoint());
            // The agent is turned off so it no longer moves or turns the dancer while it dances.
            _myNavMeshAgent.enabled = false;
        }
        else if (DancerState == Constants.DancerState.WalkingToWall)
        {
            DancerState = Constants.DancerState.Waiting;
            _myAnimator.CrossFadeInFixedTime(Singleton<DancerController>.Instance.DancerAnimStateHashIdle, 0.5f, -1,
                RandomAnimationFrame());
            // Resets to the parent-relative rotation the dancer had at the wall.
            transform.localRotation = Quaternion.identity;
            _myNavMeshAgent.enabled = false;
        }
    }

    private static float RandomAnimationFrame()
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    /// <summary>
    /// Just some fancy flashes and stuff.
    /// </summary>
    private void RunAffectionIndications()
    {
        if (_flasherScript != null)
        {
            _flasherScript.FlashObjectOnce(SupportClass.Color(DancerColor), .5f);
        }

        if (_affectionParticleSystem != null)
        {
            _affectionParticleSystem.Play();
        }
    }

    private void UpdateWalkingAnimSpeed()
    {
        _walkingSpeed = _myNavMeshAgent.velocity.magnitude;
        _myAnimator.SetFloat(SSpeed, _walkingSpeed);
    }

    /// <summary>
    /// Smoothly rotate towards facing point while dancing.
    /// </summary>
    /// <returns></returns>
    private IEnumerator RotateSmoothlyTowardsFacingPoint()
    {
        var thisTransform = transform;
        var lookPos = _facingPoint - thisTransform.position;
        lookPos.y = 0;
        var targetRotation = Quaternion.LookRotation(lookPos);
        const float rotationSpeed = 2f;

        // Slerp only closes part of the gap each frame; the loop ends once Unity's rotation
        // equality, which is approximate, treats the two as equal.
        while (thisTransform.rotation != targetRotation)
        {
            thisTransform.rotation =
                Quaternion.Slerp(thisTransform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
            _meterRotateScript.LookAtCamera();
            yield return null;
        }
    }

    /// <summary>
    /// Once the dance-o-meter is full, the dancer will not revert back to the wall.
    /// </summary>
    private void MakeDancerPermanent()
    {
        if (_permanentDancer) return;
        _permanentDancer = true;
        if (_avatarMeshRenderer != null)
        {
            _avatarMeshRenderer.material.EnableKeyword("ENABLE_EMISSION");
            _avatarMeshRenderer.material.SetColor(SEmissionColor, _permanentModeColor);
        }
        if (_flasherScript != null)
        {
            _flasherScript.SetBaseColorAfterAnim(_permanentModeColor);
        }

        _uiDanceOMeter.gameObject.SetActive(false);
        // The golden-dancer reward is given once: a dancer already permanent returns above.
        dancerRewardTextScript.Animate(Singleton<ScoreSystem>.Instance.SuccessReward(
            ScoreSystem.SuccessRewardSource.GoldenDancer));
        EventManager.TriggerEvent(EventManager.Events.DancerPermanent);
    }
}
