/*
 * Makes a light flicker by setting its intensity each frame to 3 times the average of the last 40
 * random values. Since each value is in 0 to 1, intensity stays between 0 and 3.
 */
using System;
using UnityEngine;

public class Flickering_Light : MonoBehaviour
{
    public Light flickerLight;

    public float flickerSpeed = 60;
    float[] smoothing = new float[40];
    // Use this for initialization
  void Start () {
      for (int i = 0; i < smoothing.Length; i++)
        {
            smoothing[i] = 0;
        }
  }
  
  // Update is called once per frame
  void Update ()
  {
      float total = 0;

        // Shifts the window left by one, dropping the oldest value, while summing the kept 39.
        for (int i = 1; i < smoothing.Length; i++)
        {
            smoothing[i - 1] = smoothing[i];
            total += smoothing[i - 1];
        }
      
      smoothing[smoothing.Length-1] = UnityEngine.Random.value;

      total += smoothing[smoothing.Length - 1];
      
        // The buffer starts at zero, so intensity ramps up over the first 40 frames.
        flickerLight.intensity = 3 * (total / smoothing.Length);
    
  }
}
