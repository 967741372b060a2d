/*
 * Keeps one UI Text showing a single player value from GameDataHandler, chosen by _textFieldType.
 * Instances register with TextDataUpdater while enabled and are filled in on every enable. This
 * lets TextDataUpdater refresh them later through UpdateElement.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextElement : MonoBehaviour
{
    private enum TextFieldType
    {
        DjName,
        Fame,
        Gems,
        Cash,
        Smileys
    }

    [SerializeField] private TextFieldType _textFieldType;
    
    private Text _myText;

    private void OnEnable()
    {
        UpdateElement();
        
        Singleton<TextDataUpdater>.Instance.AddToList(this);
    }

    private void OnDisable()
    {
        Singleton<TextDataUpdater>.Instance.RemoveFromList(this);
    }

    public void UpdateElement()
    {
        // If the data handler is not available yet, the update is retried every two seconds
        // through DataWaiter until it is.
        if (Singleton<GameDataHandler>.Instance == null)
        {
            StartCoroutine(DataWaiter());
            return;
        }

        // The Text component is looked up once and cached.
        if (_myText == null)
        {
            _myText = GetComponent<Text>();
        }
        
        switch (_textFieldType)
        {
            case TextFieldType.DjName:
                _myText.text = Singleton<GameDataHandler>.Instance.PlayerData.Name;
                break;
            case TextFieldType.Fame:
                _myText.text = "FAME "+ Singleton<GameDataHandler>.Instance.PlayerData.Fame;
                break;
            case TextFieldType.Gems:
                _myText.text =Singleton<GameDataHandler>.Instance.PlayerData.Gems.ToString();
                break;
            case TextFieldType.Cash:
                _myText.text =Singleton<GameDataHandler>.Instance.PlayerData.Cash.ToString();
                break;
            case TextFieldType.Smileys:
                // Smileys show the stars owned for whichever club TextDataUpdater last recorded as
                // opened.
                _myText.text = Singleton<GameDataHandler>.Instance.GetOwnedStarsForClubId(Singleton<TextDataUpdater>.Instance.LastOpenedClubId).ToString();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private IEnumerator DataWaiter()
    {
        yield return new WaitForSeconds(2f);
        
        UpdateElement();
    }
}
