/*
 * Implements a caged goat machine part. Collision impact goes straight to ApplyDamage without the
 * base collision sound. When hit points reach zero, Destroy plays a sound, raises CageBroken and
 * sets freed; it awards no points and keeps the object. While freed, each Update moves the goat
 * toward negative z, flips between frames 1 and 2, and IsSettled reports false. Once z reaches
 * -8.5 the GameObject is removed.
 */
using UnityEngine;

[RequireComponent(typeof(FrameController))]
public class LockedGoat : MachinePart {
	
	public event CageBrokenHandler CageBroken;

	protected float secondsToLeaveScene = 1.0f;
	protected float rateToLeaveScene;
	
	private FrameController frameController;
	
	public AudioClip[] idleClips;
	
	private bool freed = false;
	private float timeSinceChange = 0f;
	private float timeBetweenChange = 0.25f;
	private int frameIncrement = 0;
	private int deathStartFrame = 1;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// Make sure we have a frame controller on our object
		frameController = GetComponent<FrameController> ();
		
		// With secondsToLeaveScene at 1.0 this is 5 / 1.0 = 5 world units per second along z.
		rateToLeaveScene = 5 / secondsToLeaveScene;
	}
	
	void Update ()
	{
		LeaveSceneIfNeeded();
		
		if (freed) {
			DeathAnimation ();
		} 
	}
	
	// MACHINE PART METHODS
	
	public override bool IsSettled() {
		
		if (freed) {
			return false;
		}
		return base.IsSettled ();
	}
	
	public override void OnCollisionEnter (Collision other)
	{
		ApplyDamage (other.impactForceSum.magnitude);
	}
	
	public override void ApplyDamage (float damage)
	{
		
		// Hits of 1 or less are ignored, and the dead flag keeps Destroy from running twice.
		if (damage > 1.0f) {
			HitPoints -= damage;
			
			if (HitPoints <= 0f && !dead) {
				dead = true;
				Destroy ();
			}
		}
	}
	
	protected override void Destroy ()
	{	
		if (sfxManager != null) {
			sfxManager.PlayRobotSquirrelDestroy ();
		}
		
		if (CageBroken != null) {
			CageBroken.Invoke ();
		}
		
		freed = true;
	}
	
	// PRIVATE METHODS
	private void LeaveSceneIfNeeded() {
		
		// Push the goat towards the screen
		if (freed) {
			Vector3 step = new Vector3 (0, 0, -rateToLeaveScene) * Time.deltaTime;
			// Each frame the goat is moved by rate times frame time, e.g. 5 * 0.02 = 0.1 units
			// closer to the screen.
			transform.Translate (step, Space.World);
			transform.rotation = Quaternion.identity; // no rotation
			rigidbody.freezeRotation = true; // don't let physics rotate it
			
			// if beyond a certain distance, destroy the game object
			if (transform.position.z <= -8.5f) {
				// Passing the GameObject calls Unity's Destroy overload, not the override above.
				Destroy (gameObject);
			}
		}
	}
	
	private void DeathAnimation ()
	{
		timeSinceChange += Time.deltaTime;
		
		if (timeSinceChange > timeBetweenChange) {
			timeSinceChange = 0f;
			frameIncrement++;
		}
		
		// frameIncrement only takes 0 and 1, so the shown frame moves between 1 and 2 after every
		// 0.25 s.
		if (frameIncrement > 1) {
			frameIncrement = 0;
		}
		
		// update the frame
		frameController.Frame = deathStartFrame + frameIncrement;
	}
}
