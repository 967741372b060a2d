/*
 * Controls one vinyl player on the left or right side. It swaps in the record's vinyl material,
 * colours an effect particle system from the record's colours, and sets the play and stop animator
 * triggers. A Lean Touch selection or a direct OnTouchDown call raises that side's hit event
 * through EventManager and, in mixing mode, plays a short squash tween. It also tracks mouse
 * hover, passes flashes to an optional ObjectFlasherScript and turns its collider on or off to
 * allow or block clicks. Start caches the animator, flasher and transform, so it must run before
 * the methods that use them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Touch;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class VinylPlayerHandler : LeanSelectableBehaviour
{
    private Animator _vinylPlayerAnimator;
    public MeshRenderer VinylMeshRenderer;

    [SerializeField]
    private Constants.LeftRight _playerSide;

    /// <summary>
    /// Set by Unity's OnMouseEnter and OnMouseExit callbacks, which fire only while this object has
    /// an enabled collider.
    /// </summary>
    public bool MouseOverMe { get; private set; }

    private ObjectFlasherScript _myObjectFlasher;

    [SerializeField]
    private ParticleSystem _affectParticleSystem;
    private Transform _myTransform;

    // Use this for initialization
    private void Start()
    {
        _vinylPlayerAnimator = GetComponent<Animator>();
        _myObjectFlasher = GetComponent<ObjectFlasherScript>();
        _myTransform = transform;
    }

    private void OnMouseEnter()
    {
        MouseOverMe = true;
    }

    private void OnMouseExit()
    {
        MouseOverMe = false;
    }

    public void StartPlayAnimation(Constants.UpgradeableRecord recordData)
    {
        // The material is swapped before the play trigger so the record spins with its own look.
        VinylMeshRenderer.material = recordData.Record.VinylMaterial;
        SetupAffectParticleColor(recordData.Record);
        _vinylPlayerAnimator.SetTrigger("PlayVinyl");
    }

    public void StopPlayAnimation()
    {
        _vinylPlayerAnimator.SetTrigger("StopVinyl");
    }

    protected override void OnSelect(LeanFinger finger)
    {
        OnTouchDown();
    }

    public void OnTouchDown()
    {
        // The configured side decides which hit event is raised; an unset or unknown side throws
        // before any animation.
        switch (_playerSide)
        {
            case Constants.LeftRight.Right:
                EventManager.TriggerEvent(EventManager.Events.RightPlayerHit);
                break;
            case Constants.LeftRight.Left:
                EventManager.TriggerEvent(EventManager.Events.LeftPlayerHit);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (GameController.Instance.MixingMode)
        {
            PlayClickAnimation();
        }
    }

    public void PlayClickAnimation()
    {
        // Scales to 0.9 over 0.085 s and back through two yoyo loops; if the tween is killed,
        // scale is forced to one so an interrupted click never leaves the player shrunk.
        _myTransform.DOScale(.9f, 0.085f).SetLoops(2, LoopType.Yoyo).OnKill(() => {_myTransform.localScale = Vector3.one; });
    }
    
    public void FlashPlayer(float waitSeconds, float durationSeconds)
    {
        // The flasher component is optional; without it, flashing does nothing.
        if (_myObjectFlasher == null)
        {
            return;
        }
        
        _myObjectFlasher.FlashObject(waitSeconds, durationSeconds);
    }

    public void RunAffectIndications()
    {
        _affectParticleSystem.Play();
    }

    private void SetupAffectParticleColor(RecordCommonScriptableObject record)
    {
        ParticleSystem.MainModule mainModule = _affectParticleSystem.main;
     
        // Fixed mode gives hard colour bands with no blending, and the single alpha key keeps
        // every band fully opaque.
        var gradient = new Gradient { mode = GradientMode.Fixed };
        var gradientAlphaKey = new GradientAlphaKey(1, 0);

        var gradientColorKeys = new List<GradientColorKey>();

        // The gotos enter a fall-through chain of labelled blocks: a higher rarity starts earlier
        // and also runs every block below it. Legendary therefore yields four keys (fourth, third,
        // second and main colours), Epic three, Rare two and Common one, each passed through
        // Darken(30).
        switch (record.RecordRarity)
        {
            case Constants.RecordRarity.Common:
                goto Common;
            case Constants.RecordRarity.Rare:
                goto Rare;
            case Constants.RecordRarity.Epic:
                goto Epic;
            case Constants.RecordRarity.Legendary:
            {
                // A Legendary record also passes through the Epic and Rare casts, so all of those
                // casts must succeed for it.
                var legendaryRecord = (RecordLegendaryScriptableObject) record;

                gradientColorKeys.Add(new GradientColorKey(legendaryRecord.FourthRecordAndDancerColor.Color().Darken(30), 0f));
            }
            Epic:
            {
                var epicRecord = (RecordEpicScriptableObject) record;
                    
                gradientColorKeys.Add(new GradientColorKey(epicRecord.ThirdRecordAndDancerColor.Color().Darken(30), 0f));
            }
            Rare:
            {
                var rareRecord = (RecordRareScriptableObject) record;
                    
                gradientColorKeys.Add(new GradientColorKey(rareRecord.SecondRecordAndDancerColor.Color().Darken(30), 0f));
            }
            Common:
            {
                gradientColorKeys.Add(new GradientColorKey(record.RecordAndDancerColor.Color().Darken(30), 0f));
                break;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        GradientColorKey[] colorKeyArray = gradientColorKeys.ToArray();
        int keysCount = gradientColorKeys.Count;
        // Keys are spread evenly at times 1/n, 2/n … 1; for example, three keys get times about
        // 0.333, 0.667 and 1.
        float timeDifferentiation = 1f / keysCount;

        for (int i = 0; i < keysCount; i++)
        {
            colorKeyArray[i].time = timeDifferentiation * (i + 1);
        }
        
        gradient.SetKeys(colorKeyArray, new [] { gradientAlphaKey });
        ParticleSystem.MinMaxGradient startColor = mainModule.startColor;
        // RandomColor mode gives each particle a start colour picked at random from the gradient.
        startColor.mode = ParticleSystemGradientMode.RandomColor;
        startColor.gradient = gradient;
        // MinMaxGradient is a struct copy, so it has to be assigned back for the new colours to
        // apply.
        mainModule.startColor = startColor;
    }

    public void DisableClick()
    {
        // Without an enabled collider, the OnMouse callbacks stop and MouseOverMe no longer
        // updates.
        GetComponent<Collider>().enabled = false;
    }

    public void EnableClick()
    {
        GetComponent<Collider>().enabled = true;
    }
}
