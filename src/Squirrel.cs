using UnityEngine;

[RequireComponent(typeof(FrameController))]
public class Squirrel : MachinePart {
	
	/// <summary>
	/// Raised on death; the squirrel keeps the base Destroy effects but awards no points.
	/// </summary>
	public event SquirrelDiedHandler SquirrelDied;
	
	private FrameController frameController;
	
	// This animation is supposed to represent the behavior of a squirrel either
	// looking forward, or looking at the wires on the ground. We just use the direct
	// display of various frames to acheive the effect.
	public AudioClip[] idleClips;
	
	private float timeSinceChange = 0f;
	private float timeBetweenChange = 0.25f;
	private int idleStartFrame = 0;
	private int frameIncrement = 0;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		// Make sure we've got a frame controller
		frameController = GetComponent<FrameController> ();
	}
	
	void Update ()
	{
		IdleAnimation();
	}
	
	/// <summary>
	/// Same as the base check; kept as an explicit override.
	/// </summary>
	public override bool IsSettled ()
	{	
		return base.IsSettled ();
	}
	
	public override void OnCollisionEnter (Collision other)
	{
		// Skips the base collision sound, so only impact force matters.
		ApplyDamage (other.impactForceSum.magnitude);
	}
	
	protected override void Destroy ()
	{	
		// Play a sound if we have a sound effect manager
		if (sfxManager != null) {
			sfxManager.PlayRobotSquirrelDestroy ();
		}
	
		if (SquirrelDied != null) {
			SquirrelDied.Invoke ();
		}
		
		DestroyedEffect de = gameObject.GetComponent<DestroyedEffect> ();
		
		if (de != null) {
			de.PlayEffect();
		}
		
		SpawnDamageIndicator();
		
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Cycles frames idleStartFrame through idleStartFrame+2, picking a new random wait of 0.5 to 2
	/// seconds between frames.
	/// </summary>
	private void IdleAnimation ()
	{
		timeSinceChange += Time.deltaTime;
		
		if (timeSinceChange > timeBetweenChange) {
			timeSinceChange = 0f;
			// At random, we set up a new waiting period.
			timeBetweenChange = Random.Range (0.5f, 2f);
			frameIncrement++;
		}
		
		// An idle clip plays each time the cycle wraps back to the first frame.
		if (frameIncrement > 2) {
			frameIncrement = 0;
			PlayAudioClip ();
		}
		
		// update the frame
		frameController.Frame = idleStartFrame + frameIncrement;
	}
	
	private void PlayAudioClip ()
	{
		// With no clips assigned, the animation runs silently.
		if (idleClips.Length > 0) {
			int clipIndex = Random.Range (0, idleClips.Length);
			audio.clip = idleClips [clipIndex];
			audio.Play ();
		}
	}
}
