using UnityEngine;

public class TestColorLerper : MonoBehaviour
{
    private MeshRenderer _myRenderer;
    public Color _colorA;
    public Color _colorB;

    // Use this for initialization
    void Start()
    {
        _myRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Goes 0→1 over 2 s and back, a 4 s cycle.
        float time = Mathf.PingPong(Time.time, 2) / 2;
        // .material gives this renderer its own material copy, so other users of the shared
        // material are unaffected.
        _myRenderer.material.color = Color.Lerp(_colorA, _colorB, time);
    }
}
