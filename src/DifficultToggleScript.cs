/*
 * Passes this toggle's difficulty level to the ClubGigSelectionButtonScript found on its parents
 * whenever the toggle switches on; switching off does nothing.
 */
using UnityEngine;

public class DifficultToggleScript : MonoBehaviour
{
    [SerializeField] private Constants.DifficultyLevel myDifficultyLevel;

    private ClubGigSelectionButtonScript _myClubGigSelectionButtonScript;
    
    // Start is called before the first frame update
    void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        _myClubGigSelectionButtonScript = GetComponentInParent<ClubGigSelectionButtonScript>();
    }

    public void ToggleValueChanged(bool toggleIsOn)
    {
        if(!toggleIsOn) return;
        
        // Looks the parent script up lazily, for value changes that arrive before Start has run.
        if (_myClubGigSelectionButtonScript == null) {
            Initialize();
        }
        
        _myClubGigSelectionButtonScript.SetSelectedDifficulty(myDifficultyLevel);
    }
}
