/*
 * Hidden unlock: pressing the listed buttons in order, each within _seconds of the previous one,
 * invokes MethodsToRunOnSuccess and resets the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DebugEnabler : MonoBehaviour
{
    [SerializeField] private List<Button> _buttonsSequence;

    [SerializeField] private float _seconds = 2;

    private int _index;

    [Space] public UnityEvent MethodsToRunOnSuccess;

    public void OnButtonClick(Button button)
    {
        if (button == _buttonsSequence[_index])
        {
            _index++;
            if (_index >= _buttonsSequence.Count)
            {
                MethodsToRunOnSuccess.Invoke();
                _index = 0;
            }
            else
            {
                StartCoroutine(ButtonWait());
            }
        }
        else
        {
            // A wrong button sends the sequence back to its first button.
            _index = 0;
        }
    }

    private IEnumerator ButtonWait()
    {
        var timer = 0f;
        var tempIndex = _index;
        while (_seconds > timer)
        {
            // A later press that moves _index ends this timer early.
            if (tempIndex != _index) yield break;
            timer += Time.deltaTime;
            yield return null;
        }

        // The window has expired. With _seconds at 2, pressing the next button 2.5 seconds late
        // has to start over.
        _index = 0;
    }
}
