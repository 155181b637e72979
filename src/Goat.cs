/*
 * Abstract base for all goats. It handles tap or click selection behind a level check, a flipping
 * descent from the tree to readyPosition, and idle, run and death sprite animations through a
 * FrameController. It also moves the goat toward the camera on exit and then destroys it. State
 * moves one way: selected starts the descent, downFromTree marks the goat as active under physics,
 * and die sets readyToLeave so the exit runs. Subclasses override Attack, CanAttack and the
 * approach and exit steps, and call base.Awake and base.Update to get the cached components and
 * shared steps.
 */
using UnityEngine;

public abstract class Goat : MonoBehaviour {
	// variables
	public Vector3 startingPosition = new Vector3(6f, 10f, 0f);
	public Vector3 readyPosition = new Vector3(10f, 1f, 0f);
	protected float secondsToReachReadyPosition = 1.0f;
	protected float secondsToLeaveScene = 1.0f;
	public string goatName;

	// derived variables
	// state
	protected bool selected, downFromTree;
	private bool disabled, dieing;

	// positioning
	protected Vector2 rateToApproachReadyPosition;
	protected float ninjaFlipRate;
	protected bool readyToLeave;
	protected float rateToLeaveScene;
	protected GameObject mainCamera;
	private CameraController cameraController;
	protected FrameController frameController;
	protected SoundEffectManager sfxManager;
	protected Transform cachedTransform;
	protected Rigidbody cachedRigidbody;
	private bool isShuttingDown;

	// animations
	// idle
	private float timeSinceBlink;
	private float timeBetweenBlinks;
	private float timeToKeepEyesClosed = 0.25f;
	private float timeEyesHaveBeenClosed;
	private bool eyesAreClosed;
	// run
	private float distinceSinceFrameChange;
	private float distanceUntilFrameChange = 1.0f;
	private float previousPosition;
	private int runningFrameIncrement;
	private int runningStartFrame = 2;
	// die
	private float timeSinceChange;
	private float timeBetweenChange = 0.25f;
	private int frameIncrement;
	private int deathStartFrame = 5;
	
	// events
	public event GoatSelectedHandler GoatSelected;
	public event GoatDiedHandler GoatDied;

	// constructors
	protected virtual void Awake() {
		frameController = GetComponent<FrameController>();
		disabled = false;

		cachedTransform = transform;
		cachedRigidbody = rigidbody;

		// The serialized starting position is replaced by wherever the goat is placed, so the
		// descent rates below are measured from its scene position.
		startingPosition = transform.position;
		isShuttingDown = false;
		
		// constants
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		cameraController = mainCamera.GetComponent<CameraController>();
		// The body stays kinematic until the goat reaches the ready position, so physics cannot
		// move it while it sits in the tree or flips down.
		cachedRigidbody.isKinematic = true;

		// calculate rate to reach ready position based on seconds
		float xDistance = readyPosition.x - startingPosition.x;
		float yDistance = startingPosition.y - readyPosition.y;
		// With a goat at (6, 10) and the default ready position (10, 1), the rates are (4, 9) per
		// second over the 1-second default.
		rateToApproachReadyPosition = new Vector2(xDistance / secondsToReachReadyPosition, yDistance / secondsToReachReadyPosition);
		// The goat makes one full turn during the descent.
		ninjaFlipRate = -360.0f / secondsToReachReadyPosition;
		rateToLeaveScene = 5.0f / secondsToLeaveScene;

		dieing = false;

		// sfx
		sfxManager = SoundEffectManager.GetInstance();
	}

	// functions
	protected virtual void Update() {
		if(!downFromTree) {
			IdleAnimation();
		}

		// Touch input takes priority. A mouse release is checked only when there is not exactly
		// one touch.
		if(!disabled) {
			if(!ProcessTouchControl()) {
				ProcessMouseControl();
			}
		}

		// Both run every frame. Each checks its own flags, so calling both is harmless when
		// neither applies.
		ApproachReadyPositionIfNeeded();
		LeaveSceneIfNeeded();

		// Runs after IdleAnimation in the same frame, so after death its frame overrides the idle
		// one.
		if(dieing) {
			DeathAnimation();
		}
	}

	protected virtual void ApproachReadyPositionIfNeeded() {
		if(selected && !downFromTree && !readyToLeave) {
			// first rotate
			transform.Rotate(new Vector3(0, 0, ninjaFlipRate * Time.deltaTime));

			// then translate
			Vector3 t = new Vector3(rateToApproachReadyPosition.x, -rateToApproachReadyPosition.y, 0) * Time.deltaTime;
			transform.Translate(t, Space.World);

			// reset when done
			if(transform.position.x >= readyPosition.x || transform.position.y <= readyPosition.y) {
				transform.rotation = Quaternion.identity;
				transform.position = readyPosition;

				rigidbody.isKinematic = false;
				// Frozen z position and rotations keep the now dynamic body moving only in the x-y
				// plane.
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				downFromTree = true;
			}
		}
	}

	protected bool ProcessTouchControl() {
		if(Input.touchCount == 1) {
			Touch touch = Input.GetTouch(0);
			Vector2 v = touch.position;
			if(touch.phase == TouchPhase.Ended) {
				if(GoatUtility.RaycastIntersectsCollider(v, collider)) {
					if(canSelect()) {
						Select();
					}
				}
			}
			// Any single touch counts as handled, even one that has not ended, which keeps
			// ProcessMouseControl from running that frame.
			return true;
		}
		else {
			return false;
		}
	}

	protected bool ProcessMouseControl() {
		if(Input.GetMouseButtonUp(0)) {
			Vector2 v = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			if(GoatUtility.RaycastIntersectsCollider(v, collider) && canSelect()) {
				Select();
			}
			return true;
		}
		else {
			return false;
		}
	}

	public virtual void Attack(Vector2 t) { }

	protected bool canSelect() {
		// Looks up the object named "Level" on each call. Selection is refused when that object
		// has no LevelController.
		LevelController level = GameObject.Find("Level").GetComponent(typeof(LevelController)) as LevelController;
		if(level != null) {
			return level.canSelectGoat();
		}
		else {
			return false;
		}
	}

	protected virtual void Select() {
		// play voice effect
		if(sfxManager != null) {sfxManager.PlayGoatSelected();}

		selected = true;
		// Listeners are told which goat was picked.
		GoatSelected(this);
	}

	protected virtual void LeaveSceneIfNeeded() {
		if(selected && readyToLeave) {
			Vector3 t = new Vector3(0, 0, -rateToLeaveScene) * Time.deltaTime;
			transform.Translate(t, Space.World);

			if(transform.position.z <= -8.5) {
				Destroy(gameObject);
			}
		}
	}

	protected void die(Vector3 v) {
		// Clearing downFromTree stops subclass physics and the run animation. Setting readyToLeave
		// starts LeaveSceneIfNeeded.
		if(GoatDied != null) { GoatDied(); }
		readyToLeave = true;
		downFromTree = false;

		dieing = true;
	}

	void OnApplicationQuit() {
		isShuttingDown = true;
	}

	void OnDestroy() {
		if(!isShuttingDown) {

		}
	}

	private void IdleAnimation() {
		if(!eyesAreClosed) {
			timeSinceBlink += Time.deltaTime;

			// timeBetweenBlinks starts at zero, so the first blink happens almost at once. After
			// that the gaps are random from 1 to 8 seconds, and the eyes stay shut on frame 1 for
			// 0.25 s.
			if(timeSinceBlink > timeBetweenBlinks) {
				eyesAreClosed = true;
				timeSinceBlink = 0;
				frameController.Frame = 1;
				// play idle sfx
				if(sfxManager != null) { sfxManager.PlayGoatIdle(); }
			}
		}
		else {
			timeEyesHaveBeenClosed += Time.deltaTime;

			if(timeEyesHaveBeenClosed > timeToKeepEyesClosed) {
				eyesAreClosed = false;
				timeEyesHaveBeenClosed = 0;
				frameController.Frame = 0;

				timeBetweenBlinks = UnityEngine.Random.Range(1.0f, 8.0f);
			}
		}
	}

	protected void RunAnimation() {
		// determine how much we have traveled since the last frame
		distinceSinceFrameChange += Mathf.Abs(cachedTransform.position.x - previousPosition);
		previousPosition = cachedTransform.position.x;

		// for every distance traveled a number of frames, switch to the next frame
		if(distinceSinceFrameChange > distanceUntilFrameChange) {
			runningFrameIncrement++;
			distinceSinceFrameChange = 0;
		}

		// toggle run on overflow
		if(runningFrameIncrement > 1) {
			runningFrameIncrement = 0;
		}

		// animate only when the goat is moving
		if(cachedRigidbody.velocity.x > 1.0f) {
			frameController.Frame = runningStartFrame + runningFrameIncrement;
		}
		else {
			frameController.Frame = 0;
		}
	}

	private void DeathAnimation() {
		timeSinceChange += Time.deltaTime;

		if(timeSinceChange > timeBetweenChange) {
			timeSinceChange = 0;
			frameIncrement++;
		}
		
		// Alternates frames 5 and 6 every 0.25 seconds.
		if(frameIncrement > 1) {
			frameIncrement = 0;
		}

		frameController.Frame = deathStartFrame + frameIncrement;
	}

	public abstract bool CanAttack();

	public void disable() {
		// Disabled goats ignore input but still animate and move.
		disabled = true;
	}

}
