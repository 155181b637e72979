/*
 * Drives one tutorial goat from its perch to its launch and death. While in the tree it blinks. A
 * tap or click, allowed only when the level controller says so, selects it; it then spins and
 * slides to readyPosition, becomes a physics body and raises DownFromTree. From there FixedUpdate
 * pushes it right under a speed cap, Attack launches it once, and a stall kills it. Dying raises
 * GoatDied and sets flags so the goat alternates death frames while drifting toward negative z
 * until it is destroyed past z -8.5.
 */
using UnityEngine;



[RequireComponent(typeof(FrameController))]

public class TutorialJumpGoat : MonoBehaviour {
	
	// Events:
	public event TutorialGoatDiedHandler GoatDied;
	/// <summary>
	/// Select invokes GoatSelected without a null check, so a subscriber must be attached before
	/// the goat can be selected.
	/// </summary>
	public event TutorialGoatSelectedHandler GoatSelected;
	public event TutorialGoatDownFromTreeHandler DownFromTree;
	
	// Public Members
	public string goatName;
	/// <summary>
	/// Awake overwrites startingPosition with the scene position, so only readyPosition is used as
	/// set here.
	/// </summary>
	public Vector3 startingPosition = new Vector3(6,10,0);
	public Vector3 readyPosition = new Vector3 (10, 1, 0);
	
	public float JumpForce = 20;
	public float MaxRunSpeed = 10;
	
	
	
	// Protected members
	protected bool selected;
	protected bool downFromTree;
	protected float secondsToReachReadyPosition = 1.0f;
	protected Vector2 rateToApproachReadyPosition;
	protected float ninjaFlipRate;
	
	protected bool readyToLeave;
	protected float secondsToLeaveScene = 1.0f;
	protected float rateToLeaveScene;
	
	protected GameObject mainCamera;
	protected FrameController frameController;
	
	protected Transform cachedTransform;
	protected Rigidbody cachedRigidbody;
	
	protected SoundEffectManager sfxManager;
	
	
	// Private members
	private bool disabled;
	private bool dieing;
	
	private CameraController cameraController;
	
	private bool hasJumped;
	
	/// <summary>
	/// Only the direction counts because it is normalized before use: about (0.79, 0.61), so
	/// JumpForce 20 gives a velocity change near (15.8, 12.3).
	/// </summary>
	private Vector2 attackV = new Vector2(290, 225);
	
	/// <summary>
	/// Squared cap lets LimitRunSpeed compare against sqrMagnitude without a square root.
	/// </summary>
	private float maxRunSpeedSqrd;
	
	// BLINK
	private float timeSinceBlink;
	private float timeBetweenBlinks;
	private float timeToKeepEyesClosed = 0.25f;
	private float timeEyesHaveBeenClosed;
	private bool eyesAreClosed;
	
	// RUNNING
	private float distinceSinceFrameChange = 0;
	private float distanceUntilFrameChange = 1;
	private float previousPosition;
	private int runningFrameIncrement = 0;
	private int runningStartFrame = 2;
	
	// DYING
	private float timeSinceChange = 0;
	private int frameIncrement = 0;
	private float timeBetweenChange = 0.25f;
	private int deathStartFrame = 5;

	// Setting the basic attributes of the goats.
	protected virtual void Awake () {
		
		frameController = GetComponent<FrameController>();
		
		disabled = false;
		
		cachedTransform = transform;
		cachedRigidbody = rigidbody;
		
		startingPosition = transform.position;
		
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");		
		cameraController = mainCamera.GetComponent<CameraController>();
		
		// Kinematic until it lands at readyPosition, so physics does not disturb the scripted
		// approach.
		cachedRigidbody.isKinematic = true;
		
		// Per-second rates that cover the gap in secondsToReachReadyPosition; a goat at (6, 10)
		// gets (4, 9), moving right 4 and down 9 each second.
		float xDistance = readyPosition.x - startingPosition.x;
		float yDistance = startingPosition.y - readyPosition.y;
		rateToApproachReadyPosition= new Vector2 (xDistance/secondsToReachReadyPosition,
				yDistance/secondsToReachReadyPosition);
		
		// One full turn about z in the negative direction over the approach time; the exit rate is
		// 5 units per second toward negative z.
		ninjaFlipRate = -360 / secondsToReachReadyPosition;
		rateToLeaveScene = 5 / secondsToLeaveScene;
		dieing = false;
		sfxManager = SoundEffectManager.GetInstance ();
		maxRunSpeedSqrd = MaxRunSpeed * MaxRunSpeed;
	}

	// Handles all the update logic for the goats.
	protected virtual void Update () {
		
		if (!downFromTree) {
			IdleAnimation();
		}
		
		// Mouse input is read only in frames without exactly one touch.
		if (!disabled && !ProcessTouchControl()) {
			ProcessMouseControl();
		}
		
		ApproachReadyPositionIfNeeded();
		LeaveSceneIfNeeded();
		
		if (dieing) {
			DeathAnimation();
		}
		if (downFromTree && !hasJumped) {
			RunAnimation();
		}
	}
	
	// Handles the goat flipping into the launcher
	protected virtual void ApproachReadyPositionIfNeeded () {
		// Runs only between selection and landing; die sets readyToLeave, so a dead goat never
		// restarts the flip.
		if (selected && !downFromTree && !readyToLeave) {
		
			transform.Rotate (new Vector3 (0,0, ninjaFlipRate*Time.deltaTime));
			
			Vector3 goatDelta = new Vector3 (rateToApproachReadyPosition.x,
				-rateToApproachReadyPosition.y, 0) * Time.deltaTime;
			
			transform.Translate (goatDelta, Space.World);
			
			
			// The goat snaps into place when either axis arrives first, so it cannot overshoot on
			// the other axis.
			if (transform.position.x >= readyPosition.x ||
					transform.position.y <= readyPosition.y ) {
				transform.rotation = Quaternion.identity;
				transform.position = readyPosition;
				// Physics takes over here, with z movement and rotation frozen so the goat stays
				// in its plane and upright.
				rigidbody.isKinematic = false;
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | 
					RigidbodyConstraints.FreezeRotation;
				downFromTree = true;
				
				if (DownFromTree != null) {
					DownFromTree();
				}
			}
		}
	}
	
	
	// Processing functions
	// These two functions let us process both touch and mouse input
	protected bool ProcessTouchControl () {
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			Vector2 touchPosition = touch.position;
			
			if (touch.phase == TouchPhase.Ended && 
					GoatUtility.RaycastIntersectsCollider(touchPosition, this.collider) && 
					canSelect()) {
				Select();
			}
			// Returns true for any single-touch frame, even when nothing was selected, so the
			// mouse branch is skipped.
			return true;
		}
		return false;
	}
	
	protected bool ProcessMouseControl () {
		if (Input.GetMouseButtonUp(0)) {
			Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			if (GoatUtility.RaycastIntersectsCollider(mousePosition, this.collider) && 
					canSelect()) {
				Select ();
			}
			return true;
		}
		return false;
	}
	
	
	
	// If selected, this function applies the "jump force".
	public virtual void Attack (Vector2 t) {		
		// The launch happens at most once, after selection and landing; t is used only to position
		// the click effect.
		if (selected && !hasJumped && downFromTree) {
			// SFX
			if (sfxManager != null) {
				sfxManager.PlayGoatJump();
			}
			
			hasJumped = true;
			rigidbody.AddForce(attackV.normalized * JumpForce, ForceMode.VelocityChange);
			// Frame 4 stays on while airborne because RunAnimation stops once hasJumped is set.
			frameController.Frame = 4;
			
			ClickedEffect effect= gameObject.GetComponent<ClickedEffect>();
			if (effect != null) {
				effect.PlayEffect (t, transform.position);
			}
		}
	}
	
	protected bool canSelect() {
		// Looks up the level controller on every call, so a TutorialLevelController must be in the
		// scene.
		return ((TutorialLevelController) FindObjectOfType(typeof(TutorialLevelController))).canSelectGoat();
	}
	
	// Generic function for selecting a goat. Called from jump processing method
	protected virtual void Select() {
		// SFX
		if (sfxManager != null) {
			sfxManager.PlayGoatSelected();
		}
		
		selected = true;
		GoatSelected(this);
	}
	
	
	
	
	// Removes the clone goats after a short period of time
	protected virtual void LeaveSceneIfNeeded() {
		if (selected && readyToLeave) {
			Vector3 goatDelta = new Vector3 (0, 0, -rateToLeaveScene) * Time.deltaTime;
			
			transform.Translate (goatDelta, Space.World);
			
			// Starting from z 0 at 5 units per second, the goat passes -8.5 after about 1.7
			// seconds.
			if (transform.position.z <= -8.5) {
				Destroy (this.gameObject);
			}
		}
	}
	
	// generic die method; can get more complex for specific goats
	protected void die(Vector3 v) {		
		if (GoatDied != null) {
			GoatDied();
		}
		
		// Clearing downFromTree stops FixedUpdate from calling die again and stops the run
		// animation. readyToLeave and dieing start the exit and the death frames. Update also
		// resumes the blink logic, but the death frame set afterwards overrides it.
		readyToLeave = true;
		downFromTree = false;
		dieing = true;
	}
	
	// For disabling the goat at the end of the level
	public void disable() {
		disabled = true;
	}

	void LimitRunSpeed() {
		if (rigidbody.velocity.sqrMagnitude > maxRunSpeedSqrd) {
			rigidbody.velocity = rigidbody.velocity.normalized * MaxRunSpeed;
		}
	}
	
	
	void FixedUpdate() {
		// Pull the goats forward a little bit, but tippi toes
		//	once they reach the machine
		if (downFromTree) {
			if (!hasJumped) {
				// Inside FixedUpdate, Time.deltaTime returns the fixed step, so at 0.02 s each
				// step adds 0.5 to the x velocity before the MaxRunSpeed cap.
				rigidbody.AddForce(Vector3.right * 25 * Time.deltaTime, ForceMode.VelocityChange);
				LimitRunSpeed();
			}
			
			
			// Once past x -30, or at any time after the jump, an x velocity under 2 counts as a
			// stall and kills the goat.
			if (transform.position.x > -30 || hasJumped) {
				if (rigidbody.velocity.x < 2) {
					die (transform.position);
				}
			}
		}
	}
	
	// Plays a collision sound for anything but the ground
	void OnCollisionEnter(Collision collision) {
		if (!collision.gameObject.tag.Equals("Ground") && sfxManager != null) {
			sfxManager.PlayGoatCollide();
		}
	}
	
	void IdleAnimation() {
		// timeBetweenBlinks starts at 0, so the first blink comes on the first frame; the eyes
		// stay shut on frame 1 for 0.25 s, and each reopening picks a new gap between 1 and 8
		// seconds.
		if(!eyesAreClosed) {	
			timeSinceBlink += Time.deltaTime;
			if (timeSinceBlink > timeBetweenBlinks) {
				eyesAreClosed = true;
				timeSinceBlink = 0;
				frameController.Frame = 1;
				
				if (sfxManager != null) {
					sfxManager.PlayGoatIdle();
				}
			}	
		} else {
			timeEyesHaveBeenClosed += Time.deltaTime;
		
			if (timeEyesHaveBeenClosed > timeToKeepEyesClosed) {
				eyesAreClosed = false;
				timeEyesHaveBeenClosed = 0;
				frameController.Frame = 0;
				
				timeBetweenBlinks = Random.Range(1f,8f);
			}
		}
	}
	
	protected void RunAnimation () {
		distinceSinceFrameChange 
			+= Mathf.Abs (cachedTransform.position.x - previousPosition);
		
		previousPosition = cachedTransform.position.x;	
		
		// Each unit moved along x advances the step, alternating frames 2 and 3, while an x
		// velocity of 1 or less shows standing frame 0.
		if (distinceSinceFrameChange > distanceUntilFrameChange) {
			runningFrameIncrement++;
			distinceSinceFrameChange = 0;
		}
		
		if (runningFrameIncrement > 1)
			runningFrameIncrement = 0;
		
		if (cachedRigidbody.velocity.x > 1) {
			frameController.Frame = runningStartFrame + runningFrameIncrement;
		} else {
			frameController.Frame = 0;
		}
	}
	
	void DeathAnimation() {
		timeSinceChange += Time.deltaTime;
		// Alternates frames 5 and 6 every 0.25 seconds.
		if (timeSinceChange > timeBetweenChange) {
			timeSinceChange = 0;
			frameIncrement++;
		}
		
		if (frameIncrement > 1)
			frameIncrement = 0;
		
		frameController.Frame = deathStartFrame + frameIncrement;
	}
}
