/*
 * Emits zigs particles once and repositions them each frame along the line from start to end.
 */
using UnityEngine;
 
public class LightningBolt : MonoBehaviour {
  public Vector3 start;
  public Vector3 end;
	public float speed = 1;
	public float scale =1;
  public int zigs;
 
  private Perlin noise;
  private float oneOverZigs;
  private Particle[] particles;
 
  void Start () {
    oneOverZigs = 1.0f / zigs;
    particleEmitter.emit = false;
    particleEmitter.Emit (zigs);
    particles = particleEmitter.particles;
  }
 
  void Update () {
    if (noise == null) noise = new Perlin();            
    float timex = Time.time * speed * 0.1365143f;
    for (int i=0; i < particles.Length; i++) {
      // Particle i sits at fraction i/zigs along the line, so the last particle stops one step
      // short of end.
      Vector3 position = Vector3.Lerp (start, end, oneOverZigs * i);
      Vector3 offset = new Vector3 (noise.Noise (timex + position.x, timex + position.y, timex + position.z),0,0);
      // Perlin noise shifts each particle in x, scaled by i/zigs, so the wobble is zero at start
      // and grows toward end.
      position += (offset * scale * (i * oneOverZigs));
      particles[i].position = position;
      particles[i].color = Color.blue;
      particles[i].energy = 1.0f;
    }
    // The modified array must be written back for the emitter to show the new positions.
    particleEmitter.particles = particles;
  }
}
