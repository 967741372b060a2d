/*
 * Serializable pair of a sample time and the line for one hit marker.
 */
using System;

[Serializable]
public class HitMarkerValues
{
	public int SampleTime;
	public MixingModeController.Lines line;
}
