using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();

        // Do not do this in real situations, this is for demonstration purposes only.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // VelocityChange ignores mass, so each held frame adds exactly acceleration to the spin.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0f, 0f) * acceleration, ForceMode.VelocityChange);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0f, 0f) * acceleration, ForceMode.VelocityChange);

        // Pass the object's speed to the shader for faking motion vectors (shader-side for demo purpose only, to change in a real project)
        float speed = -m_Rigidbody.angularVelocity.x / 100; // cancel max speed for the demo

        // The speed is angular velocity x divided by 100, sign flipped, then clamped to ±0.25. For
        // example, -10 rad/s gives 0.1, and -50 gives 0.5, clamped to 0.25. The Unity bool check
        // skips an unassigned or destroyed renderer.
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(speed, -.25f, .25f));
    }
}
