/*
 * Shows up to max smiley images and fills the first amount of them. For example, amount 3 and max
 * 5 with six images shows five, three full and two empty, and the sixth stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmileysHandler : MonoBehaviour
{
    [SerializeField] private Sprite _emptySmiley;
    [SerializeField] private Sprite _fullSmiley;
    [SerializeField] private Image[] _smileys;

    public void SetupSmileys(int amount, int max = 5)
    {
        foreach (Image image in _smileys)
        {
            image.gameObject.SetActive(false);
        }

        var shownCount = Mathf.Clamp(max, 0, _smileys.Length);

        for (int i = 0; i < shownCount; i++)
        {
            _smileys[i].gameObject.SetActive(true);
        }

        // Clamping to shownCount keeps the full sprites off hidden images.
        var fullCount = Mathf.Clamp(amount, 0, shownCount);

        for (int i = 0; i < fullCount; i++)
        {
            _smileys[i].sprite = _fullSmiley;
        }

        for (int i = fullCount; i < shownCount; i++)
        {
            _smileys[i].sprite = _emptySmiley;
        }
    }
}
