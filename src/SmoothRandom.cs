/*
 * Returns slowly varying values from a single shared FractalNoise, created on first use. Each
 * value is sampled along a time-based coordinate.
 */
using UnityEngine;
 
public class SmoothRandom {
	static FractalNoise s_Noise;
 
	public static Vector3 GetVector3 (float speed) {
		float xDist = Time.time * 0.01f * speed;
		// All three components share one time coordinate but use different second arguments, so
		// each axis follows its own curve.
		return new Vector3 (Get().HybridMultifractal (xDist, 15.73f, 0.58f), Get().HybridMultifractal (xDist, 63.94f, 0.58f), Get().HybridMultifractal (xDist, 0.2f, 0.58f));
	}
 
	public static float Get (float speed)
	{
		float xDist = Time.time * 0.01f * speed;
		// This overload scales time by a further 0.01, so it changes more slowly than GetVector3.
		return Get ().HybridMultifractal (xDist * 0.01f, 15.7f, 0.65f);
	}
	
	static FractalNoise Get () {
		if (s_Noise == null) {
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		}
		return s_Noise;
	}
}
