using System.Collections.Generic;
using System;
using UnityEngine;

public class WoodenPart : MachinePart {
	
	public GameObject fireEffect;
	
	/// <summary>
	/// A part burns for 1.5 seconds, so burningRate is 1/1.5 per second.
	/// </summary>
	private float burningTime = 1.5f;
	private bool burning;
	private bool spread;
	private float timeSpentBurning;
	private float burningRate;
	private List<GameObject> spreadableObjects;
	private List<Vector3> fireOrigins;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		burning = false;
		spread = false;
		burningRate = 1.0f / burningTime;
		spreadableObjects = new List<GameObject>();
		fireOrigins = new List <Vector3>();
	}
	
	public override void OnCollisionEnter (Collision other)
	{
		base.OnCollisionEnter (other);
		
		// Only objects tagged MachinePart that also carry a WoodenPart are remembered as fire
		// neighbours.
		if (other.gameObject.tag == "MachinePart") {
			WoodenPart wp = other.gameObject.GetComponent<WoodenPart>();
			
			// The Contains check keeps each neighbour listed once.
			if (wp != null && !spreadableObjects.Contains(other.gameObject)) {
				spreadableObjects.Add(other.gameObject);
			}
		}
	}

	public void OnCollisionExit (Collision other)
	{
		// Contacts that end before the fire spreads are not ignited.
		if (other.gameObject.tag == "MachinePart") {
			spreadableObjects.Remove (other.gameObject);
		}
	}
	
	void Update() {
		if (burning) {
			timeSpentBurning += Time.deltaTime;
			
			// The colour darkens from white to 0.35 grey over the burn; Lerp clamps once the
			// factor passes 1.
			float lerpFactor = burningRate * timeSpentBurning;
			float color = Mathf.Lerp(1.0f, 0.35f, lerpFactor);
			Color c = new Color(color, color, color);
			
			renderer.material.color = c;
			
			// Once the spread time has been hit, start the object fire
			if (!spread && timeSpentBurning >= burningTime * 0.75f) {
				Spread();
			}
			
			// So long as we're burning and the burn time is up,
			if (timeSpentBurning >= burningTime) 
			{
				Destroy();
			}
		}
	}
	
	public void Ignite() {
		// A part already burning is never ignited again, so fire cannot loop between neighbours.
		if (!burning) {
			burning = true;
			spread = false;
			GameObject fire = Instantiate(fireEffect, transform.position, Quaternion.identity) as GameObject;
			Fire firePlayer = fire.GetComponent<Fire>();
			
			if (firePlayer != null) {
				firePlayer.PlayEffect(transform, burningTime);
			}
		}
	}
	
	private void Spread() {
		if (burning && !spread) {
			spread = true;
			
			// The list is emptied as it goes, so a later call finds nothing to spread.
			while (spreadableObjects.Count > 0) {
				GameObject machinePart = spreadableObjects[0];
				spreadableObjects.RemoveAt(0);
				
				// Skips neighbours destroyed since they were recorded.
				if (machinePart != null) {
					WoodenPart otherPart = machinePart.GetComponent<WoodenPart>();
					otherPart.Ignite();
				}
			}
		}
	}
	
	protected override void Destroy ()
	{
		// Play a sound if we have a sound effect manager
		if (sfxManager != null) {
			sfxManager.PlayMachinePartDestroyed ();
		}
			
		SpawnDamageIndicator ();
		// Burning bypasses the hit point check in ApplyDamage, so a burnt part is paid here; a part
		// broken by a hit was already paid there.
		if (!dead) {
			dead = true;
			GivePoints ();
		}
		DestroyedEffect de = gameObject.GetComponent<DestroyedEffect> ();
		if (de != null) {
			de.PlayEffect();
		}
		Destroy (gameObject);
	}
	
	public override bool IsSettled ()
	{
		// A burning part blocks settling until it has burned away.
		if (burning) {
			return false;
		}
		
		if (isAttachedToMovingPart) {
			return true;
		}
		
		if (rigidbody == null) {
			return true;
		}
		
		if (rigidbody != null) {
			
			if (rigidbody.velocity.magnitude < 0.05f) {
				return true;
			}
		}
		
		return false;
	}
	
	private void ProcessMouse ()
	{
		if (Input.GetMouseButtonUp (0)) {
			// To make like easier, get the position of the mouse cursor as a 2d vector
			Vector2 position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			
			if (RaycastIntersectsCollider (position, collider)) {
				Debug.Log ("We didn't start the fire");
				Ignite ();
			}
		}
	}
	
	private bool RaycastIntersectsCollider (Vector2 position, Collider collider)
	{
		Ray ray = Camera.main.ScreenPointToRay (position);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit)) {
			
			// Make sure we're detecting a hit on this object
			if (hit.collider == collider) {
				return true;
			}
		} 
		
		return false;
		
	}
}
