/*
 * Shows score progress toward the gig's smiley thresholds as partially filled images.
 * StarRequirements indexes 1 to 5 mark the scores for smileys 1 to 5. Each fill is rounded down to
 * the nearest step from GetPercentageSteps. Difficulty decides how many smileys are visible: three
 * on Tutorial and Easy, four on Normal, five on Hard. Start hides the unused ones and builds the
 * step list. UpdateSmileys is then called with each new score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GigSmileysHandler : Singleton<GigSmileysHandler>
{
    /// <summary>
    /// Loaded lazily from the current gig setup on the first UpdateSmileys call, and loaded again
    /// if it is empty.
    /// </summary>
    private int[] _starRequirements;
    [SerializeField] private Image[] _smileyImages;
    [SerializeField] private List<float> _percentageStepValues = new List<float>();
    
    [SerializeField] private int _progressStepsPerSmiley = 3;

    private void Start()
    {
        ResetProgress();

        // The step list is built here, so until Start runs it holds only its serialized values.
        _percentageStepValues = GetPercentageSteps(_progressStepsPerSmiley);
    }

    public void UpdateSmileys(int score)
    {
        if (_starRequirements == null)
        {
            _starRequirements = GigInitials.Instance.GigSetup.StarRequirements;
        }

        if (_starRequirements.Length <= 0)
        {
            _starRequirements = GigInitials.Instance.GigSetup.StarRequirements;
        }

        // The tiers are nested: every smiley below the score's tier is set full, and only the tier
        // containing the score is partially filled.
        if (score < _starRequirements[1])
        {
            // Show progress to the first smiley
            float progressValue = (float)score / _starRequirements[1];

            // The fill snaps to the largest step that does not exceed it. With 3 steps, [0, .333,
            // .667, 1], a progress of 0.5 first meets a larger step at .667 and becomes .333.
            for (int i = 0; i < _percentageStepValues.Count; i++)
            {
                if (progressValue < _percentageStepValues[i])
                {
                    progressValue = _percentageStepValues[i - 1];
                    break;
                }
            }

            _smileyImages[0].fillAmount = progressValue;
        }
        else
        {
            _smileyImages[0].fillAmount = 1;

            if (score < _starRequirements[2])
            {
                // Second progress
                float progressValue = ((float)score - _starRequirements[1]) / (_starRequirements[2] - _starRequirements[1]);

                for (int i = 0; i < _percentageStepValues.Count; i++)
                {
                    if (progressValue < _percentageStepValues[i])
                    {
                        progressValue = _percentageStepValues[i - 1];
                        break;
                    }
                }

                _smileyImages[1].fillAmount = progressValue;
            }
            else
            {
                _smileyImages[1].fillAmount = 1;

                if (score < _starRequirements[3])
                {
                    // Third progress
                    float progressValue = ((float)score - _starRequirements[2]) / (_starRequirements[3] - _starRequirements[2]);

                    for (int i = 0; i < _percentageStepValues.Count; i++)
                    {
                        if (progressValue < _percentageStepValues[i])
                        {
                            progressValue = _percentageStepValues[i - 1];
                            break;
                        }
                    }

                    _smileyImages[2].fillAmount = progressValue;
                }
                else
                {
                    _smileyImages[2].fillAmount = 1;
                }
            }
        }

        // If selected difficulty is Normal or Hard. Calculate score between lesvbel 3(index) -> 4(index)
        if (GigInitials.Instance.DifficultyLevel == Constants.DifficultyLevel.Normal ||
            GigInitials.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
        {
            // The fourth smiley is handled outside the nested chain and only on Normal or Hard,
            // using the band between indexes 3 and 4.
            if (score >= _starRequirements[3] && score < _starRequirements[4])
            {
                float progressValue = (
                                              (float)score - _starRequirements[3]) /
                                          (_starRequirements[4] - _starRequirements[3]);
                for (int i = 0; i < _percentageStepValues.Count; i++)
                {
                    if (progressValue < _percentageStepValues[i])
                    {
                        progressValue = _percentageStepValues[i - 1];
                        break;
                    }
                }

                _smileyImages[3].fillAmount = progressValue;
            }
            else if (score >= _starRequirements[4])
            {
                _smileyImages[3].fillAmount = 1;
            }

        }

        // If selected difficulty is Hard. Calculate score between level 4(Index) -> 5(index)
        if (GigInitials.Instance.DifficultyLevel == Constants.DifficultyLevel.Hard)
        {
            // With no upper bound here, a score past index 5 gives progress above 1. No step is
            // larger, so it stays unrounded, and Unity's Image clamps fillAmount to 1.
            if (score >= _starRequirements[4])
            {
                // 5th smiley
                float progressValue =((float)score - _starRequirements[4]) / (_starRequirements[5] - _starRequirements[4]);

                for (int i = 0; i < _percentageStepValues.Count; i++)
                {
                    if (progressValue < _percentageStepValues[i])
                    {
                        progressValue = _percentageStepValues[i - 1];
                        break;
                    }
                }

                _smileyImages[4].fillAmount = progressValue;
            }
        }
    }

    private void ResetProgress()
    {
        foreach (var image in _smileyImages)
        {
            image.fillAmount = 0;
        }

        // The parents of images 3 and 4 are hidden to match the difficulty. Any other difficulty
        // value throws.
        switch (GigInitials.Instance.DifficultyLevel)
        {
            case Constants.DifficultyLevel.Tutorial:
            case Constants.DifficultyLevel.Easy:
                _smileyImages[3].transform.parent.gameObject.SetActive(false);
                _smileyImages[4].transform.parent.gameObject.SetActive(false);
                break;
            case Constants.DifficultyLevel.Normal:
                _smileyImages[4].transform.parent.gameObject.SetActive(false);
                break;
            case Constants.DifficultyLevel.Hard:
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // The layout must be rebuilt after the smileys are hidden so that the visible ones are
        // arranged again.
        StartCoroutine(FlickLayout());
    }

    /// <summary>
    /// Enables the size fitter and layout group until the end of the frame so they recompute once,
    /// then disables them so the arrangement stays fixed afterwards.
    /// </summary>
    private IEnumerator FlickLayout()
    {
        var sizeFitter = GetComponent<ContentSizeFitter>();
        var layoutGroup = GetComponent<LayoutGroup>();

        sizeFitter.enabled = true;
        layoutGroup.enabled = true;
        yield return new WaitForEndOfFrame();

        sizeFitter.enabled = false;
        layoutGroup.enabled = false;
        yield return null;
    }

    private List<float> GetPercentageSteps(int amountOfSteps)
    {
        List<float> steps = new List<float>();

        // For example, 3 steps give a step of 1/3 and four values, 0, .333, .667 and 1, because
        // the loop includes both ends.
        float stepValue = 1.0f / amountOfSteps;

        for (int i = 0; i < amountOfSteps + 1; i++)
        {
            steps.Add(stepValue * i);
        }

        return steps;
    }
}
