/*
 * Drives one beat marker made of an image and a line: Show turns both on, resets the tint to white
 * and starts a loop that, every 0.4 seconds while the image stays enabled, steps to the next
 * sprite and wraps round. Hide turns both off, which ends that loop at its next tick. Fail tints a
 * marker red only while it is still visible.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InfoBeatScript : MonoBehaviour
{
	[SerializeField] Image _indicatorImage;
	[SerializeField] Image _indicatorLine;
	
	Sprite[] _sprites;
	Coroutine _animating;

	const float TimeBetweenSprites = 0.4f;
	
	public void Show(Sprite[] indicatorSprite = null)
	{
		_sprites = indicatorSprite;
		
		if (_sprites != null)
		{
			_indicatorImage.sprite = _sprites[0];
		}
		
		_indicatorImage.enabled = true;
		_indicatorLine.enabled = true;
		_indicatorImage.color = Color.white;
		// A new Animate loop replaces the one still running, so a beat never cycles with two.
		if (_animating != null) StopCoroutine(_animating);
		_animating = StartCoroutine(Animate());
	}

	public void Hide()
	{
		if (!_indicatorImage.enabled && !_indicatorLine.enabled) return;
		_indicatorImage.enabled = false;
		_indicatorLine.enabled = false;
	}

	public void Fail()
	{
		if (!_indicatorImage.enabled && !_indicatorLine.enabled) return;
		_indicatorImage.color = Color.red;
	}

	IEnumerator Animate()
	{
		int index = 0;
		
		while (_indicatorImage.enabled)
		{
			yield return new WaitForSeconds(TimeBetweenSprites);
            
			index++;
			if (_sprites != null && index >= _sprites.Length)
			{
				index = 0;
			}
            
			if (_sprites != null)
			{
				_indicatorImage.sprite = _sprites[index];
			}
		}
	}
}
