using UnityEngine;
using UnityEngine.UI;

public class SmileysHandler : MonoBehaviour
{
    [SerializeField] private Sprite _emptySmiley;
    [SerializeField] private Sprite _fullSmiley;
    [SerializeField] private Image[] _smileys;

    /// <summary>
    /// Shows max slots, clamped to the available images, and fills the first amount of them; e.g.
    /// amount 7 with max 5 shows five full smileys.
    /// </summary>
    public void SetupSmileys(int amount, int max = 5)
    {
        foreach (Image image in _smileys)
        {
            // Every slot is hidden first so slots beyond max stay hidden from an earlier call.
            image.gameObject.SetActive(false);
        }

        var max1 = Mathf.Clamp(max, 0, _smileys.Length);

        for (int d = 0; d < max1; d++)
        {
            _smileys[d].gameObject.SetActive(true);
        }

        var max2 = Mathf.Clamp(amount, 0, max1);

        for (int f = 0; f < max2; f++)
        {
            _smileys[f].sprite = _fullSmiley;
        }

        for (int g = max2; g < max1; g++)
        {
            _smileys[g].sprite = _emptySmiley;
        }
    }
}
