/*
 * Drives one record object in a bag. It shows the label, vinyl and level UI of the assigned
 * upgradeable record, slides the vinyl out when the bag opens and lets the player drag it. Setting
 * RecordData builds the visuals, or hides the record entirely when the value is null. A successful
 * drop closes all bags and starts a cooldown coroutine that counts down on screen, then slides the
 * vinyl back out. InBag and _onCooldown each block both sliding out and dragging; RecordBagHandler
 * sets InBag when bags open and close.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class RecordController : MonoBehaviour
{
    #region Fields
    private Constants.UpgradeableRecord _recordData;

    private MeshRenderer _recordLabelMeshRenderer;

    private Transform _vinylTransform;
    private MeshRenderer _vinylMeshRenderer;
    private Collider2D _vinylCollider2D;

    /// <summary>
    /// The vinyl's screen position at drag start; its z keeps the dragged vinyl at the same depth
    /// from the camera.
    /// </summary>
    private Vector3 _distance;
    /// <summary>
    /// Pointer offset from the vinyl's screen point, so the vinyl keeps its grab offset instead of
    /// jumping to the cursor.
    /// </summary>
    private float _posX;
    private float _posY;

    private bool _onCooldown;

    [Header("Record Info UI")]
    [SerializeField] private GameObject _infoParent;
    [SerializeField] private GameObject _canvasGameObject;
    [SerializeField] private GameObject _timerParent;
    [SerializeField] private Text _timerText;
    [SerializeField] private NicerOutline _timerImageOutline;
    [SerializeField] private NicerOutline _timerTextOutline;
    [SerializeField] private Text _levelNumberText;
    [SerializeField] private NicerOutline _levelNumberOutline;
    [SerializeField] private BestFitOutline _levelNumberShadow;
    [SerializeField] private NicerOutline _levelTextOutline;
    [SerializeField] private BestFitOutline _levelTextShadow;
    [SerializeField] private SpriteRenderer _recordIconSpriteRenderer;

    /// <summary>
    /// Local x of the slid-out vinyl; the open pose reuses _vinylClosedPosition as its z.
    /// </summary>
    [SerializeField] private float _vinylOpenPosition = -0.0085f;
    [SerializeField] private float _vinylClosedPosition = -0.00281f;

    public bool InBag = false;
    #endregion

    #region Properties
    public Constants.UpgradeableRecord RecordData
    {
        get { return _recordData; }

        set
        {
            _recordData = value;

            // SetupComponents must run first, because SetupRecord writes to the renderers it
            // caches.
            if (_recordData != null)
            {
                SetupComponents();
                SetupRecord();
            }
            else
            {
                SetupNull();
            }
        }
    }
    #endregion

    #region Setup
    private void SetupNull()
    {
        // Collider2D and mesh renderer removal
        Collider2D[] collider2Ds = GetComponentsInChildren<Collider2D>();
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();

        // Parts are disabled rather than destroyed, so the empty slot keeps its place in the bag.
        foreach (Collider2D collider2D in collider2Ds)
        {
            collider2D.enabled = false;
        }

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = false;
        }

        // Hides info UI
        HideInfo();
    }

    private void SetupComponents()
    {
        _recordLabelMeshRenderer = GetComponent<MeshRenderer>();

        // The vinyl must be the first child and must carry its own MeshRenderer and Collider2D.
        _vinylTransform = transform.GetChild(0);
        _vinylMeshRenderer = _vinylTransform.GetComponent<MeshRenderer>();
        _vinylCollider2D = _vinylTransform.GetComponent<Collider2D>();
    }

    private void SetupRecord()
    {
        _recordLabelMeshRenderer.material = _recordData.Record.RecordLabelMaterial;
        _vinylMeshRenderer.material = _recordData.Record.VinylMaterial;

        Color32 usedColor = SupportClass.Color(_recordData.Record.RecordAndDancerColor);
        // Outlines use the record colour passed through Darken with 30, and the shadows darken
        // that result again by 20.
        Color32 darkenedColor = SupportClass.Darken(usedColor, 30);

        _levelNumberOutline.effectColor = darkenedColor;
        _levelTextOutline.effectColor = darkenedColor;

        Color32 doubleDarkenedColor = SupportClass.Darken(darkenedColor, 20);

        _levelNumberShadow.effectColor = doubleDarkenedColor;
        _levelTextShadow.effectColor = doubleDarkenedColor;

        _levelNumberText.text = _recordData.UpgradeData.Level.ToString();

        // Only common records tint the type icon; other rarities keep whatever colour the renderer
        // already has.
        if (_recordData.Record.RecordRarity == Constants.RecordRarity.Common)
            _recordIconSpriteRenderer.color = usedColor;

        _recordIconSpriteRenderer.sprite = _recordData.Record.RecordTypeSprite;

        HideInfo();
    }
    #endregion

    public void HideInfo()
    {
        _infoParent.SetActive(false);
    }

    public void ShowInfo()
    {
        if (_recordData == null)
            return;

        _infoParent.SetActive(true);
    }

    public void SlideVinylOpen()
    {
        if (_recordData == null)
            return;

        // On cooldown or still in the bag, the vinyl stays where it is.
        if (_onCooldown || InBag)
            return;

        _vinylTransform.localPosition = new Vector3(_vinylOpenPosition, 0, _vinylClosedPosition);
        _vinylCollider2D.enabled = true;
    }

    public void SlideVinylClosed()
    {
        if (_recordData == null)
            return;

        _vinylTransform.localPosition = new Vector3(0, 0, _vinylClosedPosition);
        // The collider is enabled only while the vinyl is slid out.
        _vinylCollider2D.enabled = false;
    }

    //record on cooldown
    public void TurnOnCooldown()
    {
        // The flag is set before sliding closed, and it blocks SlideVinylOpen and every drag
        // handler until the countdown ends.
        _onCooldown = true;
        SlideVinylClosed();
        StartCooldownTimer(RecordBagHandler.Instance.RecordCooldownSeconds);
    }

    private void StartCooldownTimer(float cooldownSeconds)
    {
        TimeSpan timespan = TimeSpan.FromSeconds(cooldownSeconds);
        Color32 darkenedColor = SupportClass.Darken(SupportClass.Color(_recordData.Record.RecordAndDancerColor), 30);

        _timerImageOutline.effectColor = darkenedColor;
        _timerTextOutline.effectColor = darkenedColor;

        _timerText.text = SupportClass.GetTimeMinutesSecondsAsString(timespan);
        _timerParent.SetActive(true);

        StartCoroutine(EnumStartCooldownTimer(cooldownSeconds));
    }

    private IEnumerator EnumStartCooldownTimer(float cooldownSeconds)
    {
        float cooldownLeft = cooldownSeconds;
        // Holds the whole seconds last shown. For a 10 s cooldown, the text changes to 9 once
        // cooldownLeft reaches 9.0, then to 8 at 8.0, and so on.
        int tempCooldown = (int)cooldownSeconds;

        while (cooldownLeft > 0)
        {
            cooldownLeft -= Time.deltaTime;

            if (tempCooldown - cooldownLeft >= 1)
            {
                tempCooldown = Mathf.RoundToInt(cooldownLeft);
                TimeSpan timespan = TimeSpan.FromSeconds(tempCooldown);
                _timerText.text = SupportClass.GetTimeMinutesSecondsAsString(timespan);
            }

            yield return null;
        }

        _timerParent.SetActive(false);
        _onCooldown = false;
        // If the bags were closed during the countdown, InBag is true and this slide does nothing.
        SlideVinylOpen();
    }

    public void StartVinylDrag()
    {
        if (_onCooldown || InBag || GameController.Instance.GigEnded || GameController.Instance.GamePaused)
            return;

        // Without a main camera, _distance keeps its value from the previous drag.
        if (Camera.main != null)
            _distance = Camera.main.WorldToScreenPoint(_vinylTransform.position);

        _posX = Input.mousePosition.x - _distance.x;
        _posY = Input.mousePosition.y - _distance.y;

        AnalyticsHandler.Instance.RecordDragStart();
    }

    public void DraggingVinyl()
    {
        if (_onCooldown || InBag || GameController.Instance.GigEnded || GameController.Instance.GamePaused)
            return;

        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x - _posX, Input.mousePosition.y - _posY, _distance.z);

        if (Camera.main != null)
        {
            Vector3 curPos = Camera.main.ScreenToWorldPoint(curScreenPoint);
            _vinylTransform.position = curPos;
        }
    }

    public void StopVinylDrag()
    {
        if (_onCooldown || InBag || GameController.Instance.GigEnded || GameController.Instance.GamePaused)
            return;

        // A miss snaps the vinyl back to its slid-out pose. A hit closes every bag, which returns
        // this record to its stack, and then starts the cooldown.
        bool dragSuccessful = GameController.Instance.CheckVinylDraggedOnPlayer(_recordData);
        if (!dragSuccessful)
        {
            _vinylTransform.localPosition = new Vector3(_vinylOpenPosition, 0, _vinylClosedPosition);
        }
        else
        {
            RecordBagHandler.Instance.CloseBags();

            TurnOnCooldown();
        }
    }
}
