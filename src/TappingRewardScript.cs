/*
 * Shows tapping feedback in three text fields and restarts one animation on every call. ShowReward
 * adds to a running total and a combo count across calls, while ShowMissed and ResetReward zero
 * them. ShowRewardAndCheer and ShowHitsLeft display the values they are given and leave the totals
 * untouched.
 */
using TMPro;
using UnityEngine;

public class TappingRewardScript : MonoBehaviour
{
    [SerializeField] private Animator myAnimator;
    [SerializeField] private TMP_Text comboText;
    [SerializeField] private TMP_Text amountText;
    [SerializeField] private TMP_Text extraText;
    private int _animationHash;

    private const string AnimationString = "TappingRewardAnimation";

    private int _rewardValue;
    private int _comboCounter;
    // Use this for initialization
    void Start()
    {
        // The hash is set only here, so the Show methods rely on Start having run.
        _animationHash = Animator.StringToHash(AnimationString);
    }

    public void ShowRewardAndCheer(int amount, string cheer = "", string extra = "")
    {
        comboText.text = cheer;
        // The "+#" format prefixes a plus sign; an amount of 0 prints just "+", because # prints
        // no digit for zero.
        amountText.text = amount.ToString("+#");
        extraText.text = extra;
        myAnimator.Play(_animationHash, -1, 0f);
    }
    
    public void ShowReward(int amount)
    {
        if (extraText.text != string.Empty)
        {
            extraText.text = string.Empty;
        }
        
        _rewardValue += amount;
        _comboCounter += 1;
        
        // For example, ShowReward calls of 10, 5 and 5 show "Combo! x3" and "+20".
        comboText.text = "Combo! x" + _comboCounter;
        amountText.text = _rewardValue.ToString("+#");
        myAnimator.Play(_animationHash, -1, 0f);
    }

    public void ShowMissed()
    {
        // Resets the totals so the next ShowReward starts a new combo at x1.
        ResetReward();
        
        extraText.text = string.Empty;
        amountText.text = string.Empty;
        
        comboText.text = "Missed!";
        myAnimator.Play(_animationHash, -1, 0f);
    }

    public void ResetReward()
    {
        _comboCounter = 0;
        _rewardValue = 0;
    }
    
    /// <summary>
    /// Shows the plain count with "More!" and clears the combo line without changing the totals.
    /// </summary>
    public void ShowHitsLeft(int amount)
    {
        if (comboText.text != string.Empty)
        {
            comboText.text = string.Empty;
        }
        
        amountText.text = amount.ToString();
        extraText.text = "More!";
        myAnimator.Play(_animationHash, -1, 0f);
    }
}
