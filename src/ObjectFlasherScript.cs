/*
 * Animates the emission colour of this object's material through coroutines in three modes: a
 * single fade up and down, a timed pulse, and a pulse that runs until StopFlashing. One shared
 * _animating flag turns new flash requests into no-ops while another runs, and
 * SetBaseColorAfterAnim waits on it. Each mode turns the ENABLE_EMISSION keyword on if needed,
 * restores its prior state at the end and leaves the colour at baseEmissionColor. Unscaled time
 * keeps flashes running when Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectFlasherScript : MonoBehaviour
{
    #region Variables
    private Renderer _myMeshRenderer;
    private Material _materialToFlash;
    /// <summary>
    /// Shader property ID looked up once and shared by all instances, so SetColor avoids a string
    /// lookup each frame.
    /// </summary>
    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
    /// <summary>
    /// True while a flash coroutine runs. It is set before the coroutine's first yield, so a second
    /// request in the same frame is already refused.
    /// </summary>
    private bool _animating;
    [SerializeField] private Color _flashColor = Color.red;
    [SerializeField] private float _flashSpeedMultiplier = 1;
    /// <summary>
    /// Resting emission colour that every flash fades from and returns to.
    /// </summary>
    public Color baseEmissionColor = Color.black;
    #endregion

    #region Unity Methods
    void Start()
    {
        Init();
    }
    private void Init()
    {
        _myMeshRenderer = GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so flashing does not
        // recolour other objects sharing the asset.
        _materialToFlash = _myMeshRenderer.material;
    }
    #endregion

    #region Custom Methods
    public void FlashObjectOnce(Color flashingColor = default, float seconds = 1)
    {
        if (_animating) return; //If already animating dont bother continuing methods
        StartCoroutine(CoroutineFlashOnce(flashingColor, seconds));
    }

    IEnumerator CoroutineFlashOnce(Color flashingColor = default, float seconds = 1)
    {
        if (_materialToFlash == null) yield break;
        // Color's default is transparent black, so passing exactly that colour counts as no colour
        // and falls back to _flashColor.
        Color colorFlash = flashingColor != default ? flashingColor : _flashColor; //Assign a flashing color according to fed parameter or based on private _flashColor
        _animating = true;
        bool wasKeywordEnabled = _materialToFlash.IsKeywordEnabled("ENABLE_EMISSION");
        if (!wasKeywordEnabled) _materialToFlash.EnableKeyword("ENABLE_EMISSION");
        if (_myMeshRenderer != null)
        {
            // With seconds = 1 the colour climbs for about one second and falls for about another,
            // and Lerp clamps the overshoot above 1 and below 0. With seconds = 0 both loops are
            // skipped.
            float timer = 0;
            //Fading -> In
            while (timer < seconds)
            {
                timer += Time.unscaledDeltaTime;
                _materialToFlash.SetColor(EmissionColor, Color.Lerp(baseEmissionColor, colorFlash, timer / seconds));
                yield return null;
            }
            //Fading -> Out
            while (timer > 0)
            {
                timer -= Time.unscaledDeltaTime;
                _materialToFlash.SetColor(EmissionColor, Color.Lerp(baseEmissionColor, colorFlash, timer / seconds));
                yield return null;
            }
            SetToDefaulColor(); //Sets to default
        }
        if (!wasKeywordEnabled) _materialToFlash.DisableKeyword("ENABLE_EMISSION");
        _animating = false;
    }

	public void FlashObject(float waitSeconds = 0, float seconds = 3)
    {
		if (_animating) return; //If already animating dont bother continuing methods
		StartCoroutine(FlashIEnumerator(waitSeconds, seconds));
    }
    IEnumerator FlashIEnumerator(float waitSeconds, float seconds)
    {
        if (_materialToFlash == null) yield break;
        _animating = true;
		bool wasKeywordEnabled = _materialToFlash.IsKeywordEnabled("ENABLE_EMISSION");
        if(!wasKeywordEnabled) _materialToFlash.EnableKeyword("ENABLE_EMISSION");
		// The flag and keyword are set before this wait, so the delay also blocks other flashes.
		if (waitSeconds > 0)
        {
			yield return new WaitForSecondsRealtime(waitSeconds);
		}
		if (_myMeshRenderer != null)
		{
			float timer = 0;
			while (timer < seconds)
			{
                timer += Time.unscaledDeltaTime;
				// PingPong makes t rise from 0 to 1 and back every 2 / _flashSpeedMultiplier
				// seconds. With the defaults (multiplier 1, 3 seconds) it ends at full flash
				// colour, then snaps to base.
				_materialToFlash.SetColor(EmissionColor, Color.Lerp(baseEmissionColor, _flashColor, Mathf.PingPong(timer * _flashSpeedMultiplier, 1f)));
				yield return null;
			}
			SetToDefaulColor();
		}
        if (!wasKeywordEnabled) _materialToFlash.DisableKeyword("ENABLE_EMISSION");
		_animating = false;
        yield return null;
	}

    public void FlashUntilStopped(Color flashingColor = default)
    {
        if (_animating) return; //If already animating dont bother continuing methods
        StartCoroutine(FlashUntilStoppedEnumerator(flashingColor));
    }
    IEnumerator FlashUntilStoppedEnumerator(Color flashingColor = default)
    {
        if (_materialToFlash == null) yield break;
        _animating = true;
        Color colorFlash = flashingColor != default ? flashingColor : _flashColor; //Assign a flashing color according to fed parameter or based on private _flashColor
        bool wasKeywordEnabled = _materialToFlash.IsKeywordEnabled("ENABLE_EMISSION");
        if (!wasKeywordEnabled) _materialToFlash.EnableKeyword("ENABLE_EMISSION");

        if (_myMeshRenderer != null)
        {
            float timer = 0;
            // Only this loop reads the flag, so StopFlashing ends this mode; the timed modes run
            // to their end regardless.
            while (_animating)
            {
                timer += Time.unscaledDeltaTime;
                _materialToFlash.SetColor(EmissionColor, Color.Lerp(baseEmissionColor, colorFlash, Mathf.PingPong(timer * _flashSpeedMultiplier, 1f)));
                yield return null;
            }
            SetToDefaulColor();
        }
        if (!wasKeywordEnabled) _materialToFlash.DisableKeyword("ENABLE_EMISSION");
        yield return null;
    }
    private void SetToDefaulColor()
    {
        _materialToFlash.SetColor(EmissionColor, baseEmissionColor);
    }

    public void SetBaseColorAfterAnim(Color color)
    {
        if (_animating)
        {
            StartCoroutine(WaitAndSetBaseColorAfterAnim(color));
        }
        else
        {
            // This immediate path and the delayed one both leave the keyword enabled, unlike the
            // flash coroutines.
            bool wasKeywordEnabled = _materialToFlash.IsKeywordEnabled("ENABLE_EMISSION");
            if (!wasKeywordEnabled) _materialToFlash.EnableKeyword("ENABLE_EMISSION");
            baseEmissionColor = color;
            _materialToFlash.SetColor(EmissionColor, baseEmissionColor);
        }
    }
    IEnumerator WaitAndSetBaseColorAfterAnim(Color color)
    {
        while (_animating)
        {
            yield return null;
        }
        bool wasKeywordEnabled = _materialToFlash.IsKeywordEnabled("ENABLE_EMISSION");
        if (!wasKeywordEnabled) _materialToFlash.EnableKeyword("ENABLE_EMISSION");
        baseEmissionColor = color;
        _materialToFlash.SetColor(EmissionColor, baseEmissionColor);
        yield return null;
    }

    public void StopFlashing()
    {
        _animating = false;
    }
    #endregion
}
