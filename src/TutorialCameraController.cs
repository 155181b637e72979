/*
 * Moves the tutorial camera through a sequence of framing states and announces arrival at each one
 * through the events declared here. Each public StartGoTo method resets the matching arrival flag
 * and passedTime and records where the camera is now. For some states it also records where the
 * camera should end up, then it switches currentState. LateUpdate dispatches on that state once
 * per frame and then clamps the view to the level bounds, so every state's output is corrected
 * afterwards. StartLevel has to run before movement because it caches the level and machine bounds
 * that the framing and clamping math reads.
 */
using UnityEngine;

/// <summary>
/// One parameterless delegate per tutorial stop, each backing the event of the matching name below.
/// </summary>
public delegate void TutorialAtMachineHandler();
public delegate void TutorialAtTreeHandler();
public delegate void TutorialAtSelectedHandler();
public delegate void TutorialAtJumpHandler();
public delegate void TutorialAtEndHandler();
public delegate void TutorialAtUnlockedHandler();
public delegate void TutorialAtOptionsHandler();

public class TutorialCameraController : MonoBehaviour {
	
	/***************************************************************
	 * EVENTS
	 **************************************************************/
	public event TutorialAtMachineHandler AtMachine;
	/// <summary>
	/// Each event is raised at most once per StartGoTo call, guarded by its at flag, and the null
	/// check means a subscriber is optional.
	/// </summary>
	public event TutorialAtTreeHandler AtTree;
	public event TutorialAtSelectedHandler AtSelected;
	public event TutorialAtJumpHandler AtJump;
	public event TutorialAtEndHandler AtEnd;
	public event TutorialAtUnlockedHandler AtUnlocked;
	public event TutorialAtOptionsHandler AtOptions;
	
	
	
	
	/***************************************************************
	 * SETTINGS
	 **************************************************************/
	private float minDistance= 12.0f;
	
	/// <summary>
	/// Durations of the timed moves: the lerp factor passedTime divided by one of these reaches 1
	/// when the move is due to finish.
	/// </summary>
	private float secondsToReachMachine = 1.0f;
	private float secondsToReachTree = 1.0f;
	private float secondsToReachSelected = 1.0f;
	private float secondsToReachJump = 1.0f;
	
	/// <summary>
	/// World x that the followed goat must pass during the Jump state before AtJump fires.
	/// </summary>
	private float jumpPositionX = -12.0f;
	
	private float secondsToReachEnd = 1.0f;
	
	
	private float secondsToReachUnlocked = 1.0f;
	// In TutCam space
	private Vector3 unlockedPosition = new Vector3(38, 4.5f, -12);
	
	private float secondsToReachOptions = 1.0f;
	
	
	/***************************************************************
	 * PRIVATE MEMBERS
	 **************************************************************/
	private TutorialCameraState currentState;
	
	/// <summary>
	/// Found by name in Awake, and the framing math reads both, so objects named GoatTree and
	/// Machine must exist in the scene.
	/// </summary>
	private GameObject goatTree;
	private GameObject machine;
	
	
	
	private LevelAttributes level;
	private Rect levelBounds;
	private Rect machineBounds;
	
	
	
	/// <summary>
	/// Start, goal and elapsed time of the current timed move, reset by each StartGoTo method that
	/// uses them.
	/// </summary>
	private Vector3 goalPositionWorld;
	private float passedTime;
	private Vector3 startPositionWorld;
	
	private Vector3 deltaPosition;
	
	
	/// <summary>
	/// Once a flag is set, the matching GoTo method stops moving the camera and its event is not
	/// raised again until the next StartGoTo call.
	/// </summary>
	private bool atMachine;
	private bool atTree;
	private bool atSelected;
	private bool atJump;
	private bool atEnd;
	
	private bool atUnlocked;
	
	private bool atOptions;
	
	
	/// <summary>
	/// The transform tracked in the Selected and Jump states; only FollowTarget sets it, so it must
	/// be assigned before either state runs.
	/// </summary>
	private Transform target;
	
	
	void Awake() {
		goatTree = GameObject.Find("GoatTree");
		machine = GameObject.Find("Machine");
	}
	
	
	/***************************************************************
	 * PUBLIC METHODS
	 **************************************************************/
	public void StartLevel() {
		// Bounds are Rect values copied once here, so later changes to the level or machine bounds
		// are not seen by the clamping or the machine framing.
		level = LevelAttributes.GetInstance ();
		levelBounds = level.Bounds;
		machineBounds = machine.GetComponent<Machine>().GetBounds();
		
		StartGoToMachine();
	}
	
	
	public void StartGoToMachine() {
		atMachine = false;
		passedTime = 0.0f;
		goalPositionWorld = GetMachineGoalPosition();
		startPositionWorld = this.transform.position;
		
		currentState = TutorialCameraState.Machine;
	}
	
	public void StartGoToTree() {
		atTree = false;
		passedTime = 0.0f;
		// Centres on the tree's x and y and backs off to minDistance, with no field-of-view math.
		goalPositionWorld = new Vector3(goatTree.transform.position.x, 
			goatTree.transform.position.y, -minDistance);
		startPositionWorld = this.transform.position;
		
		currentState = TutorialCameraState.Tree1;
	}
	
	/// <summary>
	/// Leaves the goal alone because the Selected state recomputes it every frame from the followed
	/// target.
	/// </summary>
	public void StartGoToSelected() {
		atSelected = false;
		passedTime = 0.0f;
		
		currentState = TutorialCameraState.Selected;
	}
	
	public void StartGoToJump() {
		atJump = false;
		passedTime = 0.0f;
		
		currentState = TutorialCameraState.Jump;
	}
	
	public void StartGoToEnd() {
		atEnd = false;
		passedTime = 0.0f;
		
		goalPositionWorld = GetMachineGoalPosition ();
		startPositionWorld = this.transform.position;
		
		currentState = TutorialCameraState.End;
	}
	
	/// <summary>
	/// The goal is the fixed unlockedPosition, so only the start is recorded.
	/// </summary>
	public void StartGoToUnlocked() {
		atUnlocked = false;
		passedTime = 0.0f;
		
		startPositionWorld = this.transform.position;
		
		currentState = TutorialCameraState.Unlocked;
	}
	
	public void StartGoToOptions() {
		atOptions = false;
		passedTime = 0.0f;
		
		goalPositionWorld = new Vector3(goatTree.transform.position.x, 
			goatTree.transform.position.y, -minDistance);
		startPositionWorld = this.transform.position;
		
		currentState = TutorialCameraState.Options;
	}
	
	/// <summary>
	/// GoToIdle does nothing, so the camera holds still apart from the level-bounds clamp.
	/// </summary>
	public void StartGoToIdle() {				currentState = TutorialCameraState.Idle;
	}
	
	
	
	/***************************************************************
	 * PRIVATE METHODS
	 **************************************************************/
	// Keeps the camera view inside the level bounds
	private void ClampToLevelBounds(Vector3 position) {
		// The viewport depth of this point on the z = 0 plane is reused to find the world points
		// at the view's top-right and bottom-left corners on that plane.
		Vector3 anchorPoint = new Vector3(position.x, position.y, 0);
		
		Vector3 delta = Vector3.zero;
		
		// check the top bounds
		transform.position = position;
		
		// The viewport conversions read the camera's current transform, which is why the candidate
		// position is applied before them and again after each correction.
		Vector3 topRightCorner = camera.WorldToViewportPoint (anchorPoint);	
		Vector3 topBounds = camera.ViewportToWorldPoint (new Vector3 (1, 1, topRightCorner.z));
		
		// A corner past the max bound gives a negative delta and pulls the camera back, while a
		// corner inside gives 0; for example xMax 50 and a visible right edge at 53 give delta.x
		// -3.
		delta.x = Mathf.Min (levelBounds.xMax - topBounds.x, 0);
		delta.y = Mathf.Min (levelBounds.yMax - topBounds.y, 0);
		
		position += delta;
		transform.position = position;
		
		// Check the bottom bounds
		Vector3 bottomBounds =  camera.ViewportToWorldPoint (
				new Vector3(0f, 0f, topRightCorner.z));
				
		// This check runs after the top-right one, so when the view is wider or taller than the
		// level the min bounds decide the final position.
		delta.x = Mathf.Max (levelBounds.xMin - bottomBounds.x, 0);
		delta.y = Mathf.Max (levelBounds.yMin - bottomBounds.y, 0);
		
		position += delta;
		transform.position = position;
	}
	
	/// <summary>
	/// Switches straight to Selected without resetting passedTime or flags, which the smooth follow
	/// does not use.
	/// </summary>
	public void FollowTarget(Transform newTarget) {
		this.target = newTarget;
		
		currentState = TutorialCameraState.Selected;
	}
	
	private Vector3 GetFollowingGoalPosition() {
		// Horizontal field of view is derived as 2·atan(tan(v/2)·aspect); at 60° vertical and
		// aspect 16/9 that gives about 91°.
		float vertFov = camera.fieldOfView * Mathf.Deg2Rad;
		float horizFov = 2.0f * Mathf.Atan (Mathf.Tan(vertFov/2) * camera.aspect);
		
		Vector3 goatPosition = target.position; 
		
		Machine machineScript = machine.GetComponent<Machine>();
		Rect machineBoundingRect = machineScript.GetBounds();
		Vector3 bottomRight = new Vector3(machineBoundingRect.xMax, machineBoundingRect.yMin, 0);
		
		// Left and right buffers
		float leftBuffer= 5;
		float rightBuffer= 5;
		float baseBuffer = 0;
		
		// Top and bottom buffers
		float topBuffer = 10;
		float bottomBuffer;
		// The bottom buffer reaches up by the machine's full height plus offsetY only while the
		// goat's top buffer is still below the machine's top edge; otherwise it is just offsetY.
		if (goatPosition.y + topBuffer 
				< bottomRight.y + machineScript.height + machineScript.offsetY) {
			bottomBuffer = machineScript.height+machineScript.offsetY;
		} else {
			bottomBuffer = machineScript.offsetY;
		}
		
		// Working out horizontal distance we need
		float horizNeededDistance = (bottomRight.x + leftBuffer) - (goatPosition.x + baseBuffer);
		float tanHalfHorizFov = Mathf.Tan(horizFov/2);
		float horizCameraDistance = horizNeededDistance / (2*tanHalfHorizFov);
		
		// Working how out how far above the goat we need
		float verticalNeededDistance = (bottomRight.y + bottomBuffer) - (goatPosition.y + topBuffer);
		float tanHalfVertFov = Mathf.Tan(vertFov/2);
		// A span s fits at distance d when s = 2·d·tan(fov/2); a 10-unit span at 60° vertical
		// needs 10 / 1.155 ≈ 8.7, which the Max below raises to minDistance 12.
		float verticalCameraDistance = verticalNeededDistance / (2*tanHalfVertFov);
		
		// The camera needs to stay close enough to see both the machine and the goat
		float cameraDistance= Mathf.Max (Mathf.Abs(horizCameraDistance), 
				Mathf.Abs(verticalCameraDistance), minDistance);
		
		// Getting the offset for where the camera will actually be looking
		float horizOffset = - 2.0f;
		float vertOffset = 0.0f;
		
		// Centres on the midpoint of the span, nudged 2 units left, with the camera at negative z
		// by the chosen distance.
		Vector3 cameraGoalPositionWorld = 
			new Vector3 (goatPosition.x + horizNeededDistance/2 + horizOffset, 
				goatPosition.y + verticalNeededDistance/2 + vertOffset, 
				-1 * Mathf.Abs(cameraDistance));
		
		return cameraGoalPositionWorld;
	}
	
	/// <summary>
	/// Frames the machine bounds padded by 2 on the left, right and bottom, centred on the padded
	/// box, using the same distance rule as GetFollowingGoalPosition.
	/// </summary>
	private Vector3 GetMachineGoalPosition() {
		float rightBuffer = 2;
		float leftBuffer = -2f;
		float topBuffer = 0;
		float bottomBuffer = -2;
		
		Vector3 bottomLeft = new Vector3(machineBounds.xMin + leftBuffer, 
			machineBounds.yMin + bottomBuffer, 0);
		Vector3 topRight = new Vector3(machineBounds.xMax + rightBuffer, 
			machineBounds.yMax + topBuffer, 0);
		
		
		float vertFov = camera.fieldOfView * Mathf.Deg2Rad;
		float horizFov = 2.0f * Mathf.Atan (Mathf.Tan(vertFov/2) * camera.aspect);
		
		float horizNeededDistance = topRight.x - bottomLeft.x;
		float tanHalfHorizFov = Mathf.Tan(horizFov/2);
		float horizCameraDistance = horizNeededDistance / (2*tanHalfHorizFov);
		
		float verticalNeededDistance = topRight.y - bottomLeft.y;
		float tanHalfVertFov = Mathf.Tan(vertFov/2);
		float verticalCameraDistance = verticalNeededDistance / (2*tanHalfVertFov);
		
		
		float cameraDistance= Mathf.Max (Mathf.Abs(horizCameraDistance), 
				Mathf.Abs(verticalCameraDistance), minDistance);
		
		Vector3 cameraGoalPositionWorld = 
			new Vector3 (bottomLeft.x+horizNeededDistance/2, 
				bottomLeft.y+verticalNeededDistance/2, -1*Mathf.Abs(cameraDistance));
		
		return cameraGoalPositionWorld;
	}
	
	
	// Occurs after the camera has calculated its own updates
	// for the given frame, this allows for last minute position changes 
	// (such as clamping) and also ensures the frame is completed before the screen
	// is updated
	private void LateUpdate() {		
		// The untimed states, Selected and Jump, keep working every frame until a StartGoTo or
		// FollowTarget call changes the state.
		switch (currentState) {
		case TutorialCameraState.Machine:
			GoToMachine();
			break;
		case TutorialCameraState.Tree1:
			GoToTree();
			break;
		case TutorialCameraState.Selected:
			GoToSelected();
			break;
		case TutorialCameraState.Jump:
			GoToJump();
			break;
		case TutorialCameraState.End:
			GoToEnd();
			break;
		case TutorialCameraState.Unlocked:
			GoToUnlocked();
			break;
		case TutorialCameraState.Options:
			GoToOptions();
			break;
		case TutorialCameraState.Idle:
			GoToIdle();
			break;
		}
		
		ClampToLevelBounds(transform.position);
	}
	
	private void GoToMachine() {		
		if (!atMachine) {
			passedTime += Time.deltaTime;
			// Vector3.Lerp clamps its factor to [0, 1], so once passedTime exceeds the duration
			// the camera sits exactly on the goal, and the arrival event fires on that first frame
			// past it.
			transform.position= Vector3.Lerp (startPositionWorld, goalPositionWorld, 
				passedTime/secondsToReachMachine);
			
			if (passedTime > secondsToReachMachine) {
				atMachine = true;
				
				if (AtMachine != null) {
					AtMachine();
				}
			}
		}
	}
	
	private void GoToTree() {		
		if (!atTree) {
			passedTime += Time.deltaTime;
			transform.position = Vector3.Lerp (startPositionWorld, goalPositionWorld, 
				passedTime/secondsToReachTree);
			
			if (passedTime > secondsToReachTree) {
				atTree = true;
				
				if (AtTree != null) {
					AtTree();
				}
			}
		}
	}
	
	private void GoToSelected() {
		goalPositionWorld = GetFollowingGoalPosition();
		
		// Lerping by deltaTime·5 closes a fixed share of the remaining gap each frame, about 8% at
		// 60 fps, giving an ease-out that approaches the goal without a fixed end time.
		transform.position = Vector3.Lerp(transform.position, goalPositionWorld, Time.deltaTime * 5f);
	}
	
	private void GoToJump() {
		goalPositionWorld  = GetFollowingGoalPosition ();
		
		transform.position = Vector3.Lerp(transform.position, goalPositionWorld, Time.deltaTime * 5f);
		if (!atJump) {
			// Fires on the first frame the target is right of jumpPositionX (-12).
			if (target.position.x > jumpPositionX && AtJump != null) {
				atJump = true;
				AtJump();
			}
		}
			
	}
	
	/// <summary>
	/// Timed move back to the machine framing computed in StartGoToEnd, using secondsToReachMachine
	/// for both the lerp and the arrival test.
	/// </summary>
	private void GoToEnd() {
		if (!atEnd) {
			passedTime += Time.deltaTime;
			transform.position = Vector3.Lerp (startPositionWorld, goalPositionWorld, 
				passedTime/secondsToReachMachine);
			
			if (passedTime > secondsToReachMachine) {
				atEnd= true;
				
				if (AtEnd != null) {
					AtEnd();
				}
			}
		}
	}
	
	/// <summary>
	/// Timed move to the fixed unlockedPosition rather than to goalPositionWorld.
	/// </summary>
	private void GoToUnlocked() {
		if (!atUnlocked) {
			passedTime += Time.deltaTime;
			transform.position = Vector3.Lerp(startPositionWorld, unlockedPosition, 
				passedTime/secondsToReachUnlocked);
			
			if (passedTime > secondsToReachTree) {
				atUnlocked = true;
				
				if (AtUnlocked != null) {
					AtUnlocked();
				}
			}
		}
	}
	
	/// <summary>
	/// Timed move back to the tree framing set in StartGoToOptions.
	/// </summary>
	private void GoToOptions() {
		if (!atOptions) {
			passedTime += Time.deltaTime;
			transform.position = Vector3.Lerp (startPositionWorld, goalPositionWorld, 
				passedTime/secondsToReachOptions);
			
			if (passedTime > secondsToReachTree) {
				atOptions = true;
				
				if (AtOptions != null) {
					AtOptions();
				}
			}
		}
	}
	
	private void GoToIdle() {
		
	}
	
	private void Following() {
		goalPositionWorld = GetFollowingGoalPosition();
		
		transform.position = Vector3.Lerp(transform.position, goalPositionWorld, Time.deltaTime * 5f);
		
		StartGoToSelected();
	}
	
}
