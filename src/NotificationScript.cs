/*
 * Base for badge icons that re-evaluate every time their object is enabled. Subclasses decide in
 * CheckNotification whether to show the images, optionally with a text, or to hide them.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public abstract class NotificationScript : MonoBehaviour
{
	[SerializeField] private Image[] myImages;
	[SerializeField] private TMP_Text myText;

	private void OnEnable()
	{
		CheckNotification();
	}
	protected abstract void CheckNotification();
	protected void ShowNotificationIcon()
	{
		foreach(var image in myImages)
        {
			image.enabled = true;
        }
		myText.text = string.Empty;
	}
	protected void ShowNotificationIcon(string stringToShow)
	{
		ShowNotificationIcon();
		myText.text = stringToShow;
	}
	public void HideNotificationIcon()
	{
		foreach (var image in myImages)
		{
			image.enabled = false;
		}
		myText.text = string.Empty;
	}
}
