/*
 * Emits a fixed batch of particles once and lines them up evenly from start toward end.
 */
using UnityEngine;

public class TargetEffect : MonoBehaviour {
	public int numberOfParticles = 20;
	public Vector3 start;
	public Vector3 end;

	// derived variables
	private float oneOver;
	private Particle[] particles;

	// functions
	void Start () {
		oneOver = 1.0f / numberOfParticles;
		// Automatic emission is turned off so only this batch appears.
		particleEmitter.emit = false;
		particleEmitter.Emit(numberOfParticles);
		particles = particleEmitter.particles;

		for (int i = 0; i < particles.Length; i++)
		{
			// Positions step by 1/numberOfParticles from start and stop one step short of end.
			// With 20 particles, the last one sits at 0.95 of the way.
			Vector3 pos = Vector3.Lerp(start, end, oneOver * i);
			particles[i].position = pos;
			particles[i].color = Color.white;
			particles[i].energy = 1.0f;
		}

		// The edited array is assigned back to the emitter to apply the new positions.
		particleEmitter.particles = particles;
	}
}
