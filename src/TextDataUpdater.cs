/*
 * A registry of UpdateTextElement objects that UpdateTextElements refreshes in one pass. It also
 * stores the id of the last club that was opened.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextDataUpdater : Singleton<TextDataUpdater>
{
    [SerializeField] private List<UpdateTextElement> _textElementsToUpdate;
    private int _lastOpenedClubId;

    public int LastOpenedClubId { get { return _lastOpenedClubId; } }

    public void SetLastOpenedClubId(int clubId)
    {
        _lastOpenedClubId = clubId;
    }
    
    public void AddToList(UpdateTextElement textToAdd)
    {
        // List.Add allows duplicates, so an element added twice is refreshed twice. Remove takes
        // out only the first match.
        _textElementsToUpdate.Add(textToAdd);
    }
    
    public void RemoveFromList(UpdateTextElement textToRemove)
    {
        _textElementsToUpdate.Remove(textToRemove);
    }

    public void UpdateTextElements()
    {
        // If an UpdateElement call adds or removes elements during this loop, the enumerator
        // throws InvalidOperationException.
        foreach (UpdateTextElement text in _textElementsToUpdate)
        {
            text.UpdateElement();
        }
    }
}
