/*
 * Makes a force field flicker out and then removes it. PlayEffect sets the destroy flag and plays
 * a power-down clip, and from then on Update runs Flicker every frame. Flicker switches every part
 * between its starting colour and a fully transparent copy at a fixed interval. After enough
 * switches it destroys the parts, plays the destroy clip, fires any DestroyedEffect on the
 * emitters, and destroys the emitters and then the field's own object.
 */
using UnityEngine;

public class ForceField : MonoBehaviour {

	public GameObject[] parts;
	public GameObject[] emitters;
	public AudioClip powerdownSound;
	public AudioClip destroySound;
	
	private float timeSinceFlicker;
	private float timeBetweenFlicks;
	private float totalFlickerTime = 0.5f;
	private int totalNumberOfFlickers = 10;
	private int numberOfFlickers;
	private bool flicker;
	private bool destroy;
	
	private Color beginColor;
	private SoundEffectManager sfxManager;
	
	void Awake () {
		destroy = false;
		flicker = false;
		// A flicker time of 0.5 s over 10 flickers gives one switch every 0.05 s.
		timeBetweenFlicks = totalFlickerTime / totalNumberOfFlickers;
		timeSinceFlicker = 0;
		numberOfFlickers = 0;

		if (parts.Length > 0) {
			beginColor = parts[0].renderer.material.color;
		} else {
			beginColor = Color.white;
		}
		sfxManager = SoundEffectManager.GetInstance();
	}
	
	// Update is called once per frame
	void Update () {
		if (destroy) {
			Flicker();
		}
	}
	
	private void Flicker() {
		timeSinceFlicker += Time.deltaTime;
		// The counter goes back to zero instead of keeping the overshoot, so each switch takes at
		// least one full interval plus part of a frame.
		if (timeSinceFlicker > timeBetweenFlicks) {
			timeSinceFlicker = 0;
			numberOfFlickers ++;
			bool randDraw = Random.Range(0f, 1f) > 0.5;
			if (randDraw) {
				foreach(GameObject go in parts){
					go.renderer.material.color = beginColor;
				}
			} else {
				foreach(GameObject go in parts) {
					go.renderer.material.color = new Color(beginColor.r, beginColor.g, beginColor.b, 0);
				}
			}
		}
		
		// The test is strictly greater than, so the field disappears on the eleventh switch.
		if (numberOfFlickers > totalNumberOfFlickers) {
			//destroy
			foreach (GameObject part in parts) {
				Destroy(part);
			}
			if (destroySound != null && sfxManager != null) {
				sfxManager.PlayAudioClip(destroySound, 1f);
			}
			foreach (GameObject emitter in emitters) {
				DestroyedEffect de = emitter.GetComponent<DestroyedEffect>();
				if (de != null) {
					de.PlayEffect();
				}
				Destroy (emitter);
			}
			
			Destroy(gameObject);
		}
	}
	
	public void PlayEffect() {
		destroy = true;
		if (powerdownSound != null && sfxManager != null) {
			sfxManager.PlayAudioClip(powerdownSound, 1f);
		}
	}
}
