using UnityEngine;

public class TestMaterialLerper : MonoBehaviour
{
    private MeshRenderer _myRenderer;
    public Material matA;
    public Material matB;

    // Use this for initialization
    void Start()
    {
        _myRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Same 4 s ping-pong as TestColorLerper.
        float time = Mathf.PingPong(Time.time, 2) / 2;
        // Blends colours and floats from matA to matB into this renderer's own material instance.
        _myRenderer.material.Lerp(matA, matB, time);
    }
}
