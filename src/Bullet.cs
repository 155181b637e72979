/*
 * Plays a random hit sound when the projectile strikes anything other than the ground, another
 * projectile or a goat, and destroys the projectile when the struck object's tag is in a fixed
 * list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Bullet : MonoBehaviour 
{	
	List<string> destroySelfTags;
	
	public AudioClip[] clips;
	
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
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnCollisionEnter(Collision other) 
	{
		string tag = other.gameObject.tag;
		// Sound and self-destruction are decided separately, so hitting "Ground" plays no sound
		// but still destroys the bullet because that tag is in the list.
		if(tag != "Ground" && tag != "Projectile" && tag != "Goat")
		{
			SoundEffectManager sfxManager = SoundEffectManager.GetInstance();
			if(sfxManager != null && clips.Length > 0)
			{
				int index = UnityEngine.Random.Range(0, clips.Length);
				sfxManager.PlayAudioClip(clips[index]);
			}
		}
		
		if(destroySelfTags.Contains(tag))
		{
			Destroy(gameObject);
		}
	}
}
