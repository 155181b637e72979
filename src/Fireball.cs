/*
 * Plays a random impact sound and destroys itself on a fixed list of tags, and also drags a smoke
 * trail particle object and ignites wooden machine parts it hits. The trail is created in Start
 * and moved along each frame by Update. When the fireball is destroyed, the trail is told to stop
 * emitting and to autodestruct, so the remaining particles fade out instead of vanishing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fireball : MonoBehaviour {
	
	List<string> destroySelfTags;
	
	public AudioClip[] clips;
	
	public GameObject smokeTrail;
	
	GameObject trail;
	
	// Use this for initialization
	void Start () 
	{
		destroySelfTags = new List<string>();
		destroySelfTags.Add("MachinePart");
		destroySelfTags.Add("boundary");
		destroySelfTags.Add("death_zone");
		destroySelfTags.Add("Ground");
		destroySelfTags.Add("Barrier");
		destroySelfTags.Add("Squirrel");
		destroySelfTags.Add("CagedGoat");
		
		// The trail is held at a fixed depth of 0.01 rather than the fireball's own z, and Update
		// reuses the same depth.
		trail = Instantiate(smokeTrail, new Vector3(transform.position.x, transform.position.y, 0.01f), Quaternion.identity) as GameObject;
		trail.particleEmitter.emit = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(trail != null)
		{
			// update smoketrail
			trail.transform.position = new Vector3(transform.position.x, transform.position.y, 0.01f);
		}
	}
	
	void OnCollisionEnter(Collision other) 
	{
		string tag = other.gameObject.tag;
		if(tag != "Ground" && tag != "Projectile"  && tag != "Goat")
		{
			SoundEffectManager sfxManager = SoundEffectManager.GetInstance();
			if(sfxManager != null && clips.Length > 0)
			{
				int index = UnityEngine.Random.Range(0, clips.Length);
				sfxManager.PlayAudioClip(clips[index]);
			}
		}
		
		// Ignition runs before the destroy check, so a hit on a machine part both sets the wood
		// alight and removes the fireball.
		if(tag == "MachinePart")
		{
			// set wood on fire
			WoodenPart wood = other.gameObject.GetComponent("WoodenPart") as WoodenPart;
			if(wood != null)
			{
				wood.Ignite();
			}
		}
		
		if(destroySelfTags.Contains(tag))
		{
			// The trail outlives the fireball, so autodestruct lets it remove itself once its last
			// particles are gone.
			trail.particleEmitter.emit = false;
			ParticleAnimator animator = trail.GetComponent("ParticleAnimator") as ParticleAnimator;
			animator.autodestruct = true;
			Destroy(gameObject);
		}
	}
}
