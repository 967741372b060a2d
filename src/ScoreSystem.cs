/*
 * Accumulates a gig's score from a points-per-second rate driven by the dancer count, and adds
 * one-off rewards for successes. It pushes the rounded score, smileys and a multiplier label to
 * the gig UI. Update runs CalculateScore every frame, but nothing accrues until StartScoring sets
 * the flag and at least one dancer is reported through AmountOfDancers. The rate is recomputed
 * only when the count changes, and every score write is dropped once GameController reports the
 * gig ended.
 */
using System;
using UnityEngine;

public class ScoreSystem : Singleton<ScoreSystem>
{
    public enum SuccessRewardSource
    {
        GoldenDancer,
        TapToBeat
    }

    private int _amountOfDancers;
    /// <summary>
    /// Setting the count refreshes the multiplier label at once with the last computed
    /// _uiMultiplier; the new rate is picked up on the next CalculateScore.
    /// </summary>
    public int AmountOfDancers
    {
        private get
        {
            return _amountOfDancers;
        }
        set
        {
            _amountOfDancers = value;

            ReportMultiplier();
        }
    }
    
    /// <summary>
    /// Starts at -1 so that the first CalculateScore with any dancers computes _pps.
    /// </summary>
    private int _lastAmountOfDancers = -1;

    private float _score;
    private float Score
    {
        get { return _score; }
        set
        {
            if (Singleton<GameController>.Instance.GigEnded)
                return;

            _score = value;
        }
    }
    private double _uiMultiplier;
    private float _pps;
    private float _ppsOneDancer;

    [SerializeField] private int _roundedScore;
    public int RoundedScore => _roundedScore;
    private bool _calculate;

    [Header("Expression Variables")]
    [SerializeField] private float _multiplier = 10f;
    [SerializeField] private float _exponentialMultiplier = 0.075f;

    [Header("Difficulty Multipliers")]
    [SerializeField] private float easyMultiplier;
    [SerializeField] private float normalMultiplier;
    [SerializeField] private float hardMultiplier;

    private void Update()
    {
        CalculateScore();
    }

    private void CalculateScore()
    {
        if (!_calculate)
            return;

        if (AmountOfDancers < 1)
            return;

        // The cached one-dancer rate is the base of the UI multiplier; it is fetched again every
        // frame while it stays below 1.
        if (_ppsOneDancer < 1f)
        {
            _ppsOneDancer = GetPointsPerSecondForXDancers(1);
        }

        if (_lastAmountOfDancers != AmountOfDancers)
        {
            _pps = GetPointsPerSecondForXDancers(AmountOfDancers);

            _lastAmountOfDancers = AmountOfDancers;
        }

        Score += Time.deltaTime * _pps;

        // Rounds the ratio to the one-dancer rate up to the next half. With the default 0.075 the
        // ratio is exp(0.075 × (dancers − 1)); for 5 dancers exp(0.3) ≈ 1.35, times 2 is 2.70, the
        // ceiling is 3, and halving gives x1.5.
        _uiMultiplier = Math.Ceiling(_pps / _ppsOneDancer * 2) / 2;

        ReportScore();
        ReportMultiplier();
    }

    private void ReportScore()
    {
        // Leaves the display alone while the shown value is above the current score.
        if (_roundedScore > Score)
            return;
        
        // Example: score is 1002 then it will display 1000 

        _roundedScore = SupportClass.FloorToTen(Mathf.RoundToInt(Score));

        Singleton<GigUiHandler>.Instance.SetScoreText(_roundedScore.ToString("0000000"));

        Singleton<GigSmileysHandler>.Instance.UpdateSmileys(_roundedScore);
    }

    private void ReportMultiplier()
    {
        Singleton<GigUiHandler>.Instance.SetScoreMultiplier("x" + _uiMultiplier);
    }

    public void StartScoring()
    {
        _calculate = true;
    }

    public void StopScoring()
    {
        _calculate = false;
    }

    // The points you should get for a success at the current setting
    public int SuccessReward(SuccessRewardSource rewardSource)
    {
        int score = GetSuccessRewardScore();

        Score += score;

        ReportScore();
        ReportMultiplier();

        // Points are added the same way for both sources; only TapToBeat shows a message, and an
        // unknown source throws after the score was already added.
        switch (rewardSource)
        {
            case SuccessRewardSource.GoldenDancer:

                break;
            case SuccessRewardSource.TapToBeat:
                Singleton<GigUiHandler>.Instance.ShowMiddleStayInText("", "Beatmatched!");
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(rewardSource), rewardSource, null);
        }

        return score;
    }

    public void MixingSecondaryHitSuccessReward()
    {
        // A secondary hit earns a tenth of a normal success by integer division, so 250 becomes
        // 25.
        int score = GetSuccessRewardScore() / 10;        
        Score += score;

        ReportScore();
        ReportMultiplier();

        Singleton<GigUiHandler>.Instance.ShowTappingRewardText(score);
    }

    private float GetPointsPerSecondForXDancers(int amountOfDancers)
    {
        // The rate grows exponentially with the level id and the dancer count and linearly with
        // the club id; with the defaults 10 and 0.075, club 1, level 0 and one dancer give 10 ×
        // e^0.075 ≈ 10.8.
        return _multiplier * Singleton<GigInitials>.Instance.GigSetup.ClubSetup.ClubId
            * Mathf.Exp(_exponentialMultiplier * Singleton<GigInitials>.Instance.GigSetup.LevelId ) 
            * Mathf.Exp(_exponentialMultiplier * amountOfDancers);
    }

    private int GetSuccessRewardScore()
    {
        float multiplier;

        // Tutorial shares the easy multiplier; any other unlisted difficulty throws.
        switch (Singleton<GigInitials>.Instance.DifficultyLevel)
        {
            case Constants.DifficultyLevel.Easy:
            case Constants.DifficultyLevel.Tutorial:
                multiplier = easyMultiplier;
                break;
            case Constants.DifficultyLevel.Normal:
                multiplier = normalMultiplier;
                break;
            case Constants.DifficultyLevel.Hard:
                multiplier = hardMultiplier;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Based on DancerController's clubber count rather than AmountOfDancers.
        return SupportClass.CeilingToTen((int)(GetPointsPerSecondForXDancers(Singleton<DancerController>.Instance.GetAmountOfClubbers()) * multiplier));
    }
}
