/*
 * Applies a record's colours to a set of beat blocks, and can switch off its layout group after
 * the first frame so the computed layout stays fixed.
 */
using System.Collections;
using UnityEngine;

public class SingleWaveform : MonoBehaviour
{
    [SerializeField] private SingleBeatScript[] _beatBlocks;
    [SerializeField] private bool _turnOfLayout;

    private void Start()
    {
        if ( _turnOfLayout )
        {
            StartCoroutine(TurnOfLayoutGroup());
        }
    }

    public void SetColor(RecordCommonScriptableObject record)
    {    
        // An empty serialized array is filled once from child components, and later calls reuse
        // it.
        if ( _beatBlocks.Length <= 0 )
        {
            _beatBlocks = GetComponentsInChildren<SingleBeatScript>();
        }

        foreach ( SingleBeatScript script in _beatBlocks )
        {
            script.SetupColors(record);
        }
    }

    private IEnumerator TurnOfLayoutGroup()
    {
        yield return new WaitForEndOfFrame();

        GetComponent<UnityEngine.UI.LayoutGroup>().enabled = false;
    }
    
}
