/*
 * Moves the tutorial camera between fixed poses and goat-relative goals, and raises an event at
 * each step so the level controller can show the matching notification. Public calls such as
 * StartGoToJump, StartGoToEnd and FollowTarget set the state, timer and goal, then raise their
 * event. AtJump is raised from Update once the Selected move finishes. Update only works in the
 * Selected state; tm, timeToGetThere, velocity and goatPosition are shared between the setup calls
 * and that per-frame move.
 */
using UnityEngine;

public class TutorialCameraController : MonoBehaviour 
{
	Camera c;
	public GameObject levelPlayerTree;
	public Transform target;
	public Transform playerPlane;

	public Transform machineTransform;
	public GameObject pointingLeft;
	public GameObject pointingRight;

	Transform tutorialTransform;

	/// <summary>
	/// SmoothDamp's running velocity, carried between frames; it is never reset, so a new move
	/// starts with the speed left by the last one.
	/// </summary>
	Vector3 velocity = Vector3.zero;
	float tm = 0f;
	float timeToGetThere;
	bool startMoving;
	bool arrivedIn;
	
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 followOffset;
	
	Vector3 machinePosition = new Vector3(1.3f, 12.05f, -24.2f);
	Vector3 treePosition = new Vector3(5.95f, 9.61f, -19.05f);
	
	Vector3 idlePosition = new Vector3 (10.78f, 4.81f, -34.32f);
	
	Vector3 selectedTreePosition;
	Vector3 goatPosition;
	Vector3 okPosition;
	Vector3 resetPosition;
	
	
	/// <summary>
	/// These rotations have only y and w components, so each turns the camera about the vertical
	/// axis only.
	/// </summary>
	Quaternion machineRotation = new Quaternion (0, -0.2171462f, 0, 0.9761797f);
	Quaternion treeRotation = new Quaternion (0, 0.9110716f, 0, 0.4122722f);
	Quaternion idleRotation = new Quaternion (0, 0.1738417f, 0, 0.9847704f);

	Quaternion selectedTreeRotation;
	
	
	Vector3 distance;
	Quaternion rotation;
	
	const string zAxis = "z";
	
	Vector3 zoomOut = new Vector3(1f, 0, -10f);
	Vector3 zoomIn = new Vector3(1f, 0, -5f);

	public GameObject tuttree;

	public event TutorialAtMachineHandler AtMachine;
	public event TutorialAtTreeHandler AtTree;
	public event TutorialAtSelectedHandler AtSelected;
	public event TutorialAtJumpHandler AtJump;
	public event TutorialAtEndHandler AtEnd;
	public event TutorialAtUnlockedHandler AtUnlocked;
	public event TutorialAtOptionsHandler AtOptions;

	private TutorialCameraState cameraState;
	
	void Awake()
	{
		this.tutorialTransform = this.GetComponent<Transform> ();
		
		distance = new Vector3 (10, 10, -20);
		cameraState = TutorialCameraState.Machine;
		timeToGetThere = 1.0f;
	}

	void Start () {
		// Pointers and the tutorial tree begin hidden; Tree1 and StartGoToTree reactivate the
		// tree.
		pointingLeft.SetActive (false);
		pointingRight.SetActive (false);
		this.tutorialTransform.position = this.machinePosition;
		this.tutorialTransform.rotation = this.machineRotation;
		Vector3 originalDistance = tuttree.transform.position - this.tutorialTransform.position;
		buildRotation (originalDistance);
		tuttree.SetActive (false);
	}
	
	void Update () {
		switch (this.cameraState) {
			case TutorialCameraState.Machine: {
				break;
			}
			case TutorialCameraState.Tree1: {
				break;
			}
			case TutorialCameraState.Selected: {
				moveCameraSelected();
				break;
			}
			case TutorialCameraState.Jump: {
				break;
			}
			case TutorialCameraState.End: {
				break;
			}
			case TutorialCameraState.Unlocked: {
				break;
			}
			case TutorialCameraState.Options: {
				break;
			}
			case TutorialCameraState.Idle: {
				moveCamera();
				break;
			}
		}
	}

	public void Tree1 ()
	{
		this.cameraState = TutorialCameraState.Tree1;
		tuttree.SetActive (true);
	}
	
	/// <summary>
	/// tm is not reset here, so the move lasts 2 seconds minus whatever tm already holds; after
	/// StartLevel, for example, tm is 1 and one second remains.
	/// </summary>
	public void SelectedTree() 
	{
		this.cameraState = TutorialCameraState.Selected;
		timeToGetThere = 2.0f;
		startMoving = true;
	}
	
	public void JumpTree() 
	{
		this.cameraState = TutorialCameraState.Jump;
	}

	public void EndTutorial() 
	{
		this.cameraState = TutorialCameraState.End;
	}

	public void UnlockTutorial() 
	{
		this.cameraState = TutorialCameraState.Unlocked;
	}
	
	public void OptionsTutorial() 
	{
		this.cameraState = TutorialCameraState.Options;
	}


	public void StartLevel ()
	{
		this.cameraState = TutorialCameraState.Machine;
		arrivedIn = false;
		// Setting tm to timeToGetThere makes any timed move read as already finished.
		tm = timeToGetThere;
		startMoving = false;
		this.tutorialTransform.position = this.machinePosition;
		this.tutorialTransform.rotation = this.machineRotation;
	}
	
	void moveCameraSelected()
	{
		if (startMoving) {
			// Once the timer reaches timeToGetThere the state becomes Jump, so Update stops
			// calling here and AtJump is raised only once per move.
			if (tm >= timeToGetThere) {
				this.cameraState = TutorialCameraState.Jump;
				if (AtJump != null) {
					AtJump();
				}
			} else {
				tm += Time.deltaTime;
				this.tutorialTransform.position = Vector3.SmoothDamp(this.tutorialTransform.position, this.goatPosition, ref velocity, timeToGetThere);
				// Slerp clamps tm to 0..1, so with timeToGetThere at 2 the rotation reaches
				// goatRotation after one second while SmoothDamp keeps easing the position.
				this.tutorialTransform.rotation = Quaternion.Slerp(this.tutorialTransform.rotation, goatRotation, tm);  
			}
			
		}
	}

	void moveCamera() {
	}

	public void StartGoToIdle()
	{
		timeToGetThere = 0.5f;
		tm = timeToGetThere;
		arrivedIn = true;
		moveCamera ();
	}
	
	public void StartGoToTree()
	{
		this.cameraState = TutorialCameraState.Idle;
		this.startPosition = new Vector3 (this.idlePosition.x, this.idlePosition.y, this.idlePosition.z);
		this.endPosition = new Vector3 (this.idlePosition.x, this.tuttree.transform.position.y - 3, this.idlePosition.z);
		timeToGetThere = 1.0f;
		tm = 0;
		arrivedIn = false;
		tuttree.SetActive (true);
	}
	
	public void StartGoToMachine()
	{
		timeToGetThere = 2f;
		tm = 0;
		arrivedIn = false;
		this.cameraState = TutorialCameraState.Machine;
		if (AtMachine != null) {
			AtMachine();
		}
	}
	
	public void StartGoToJump()
	{
		this.cameraState = TutorialCameraState.Idle;

		// Crossing with the world x axis gives a direction perpendicular to both, and the two
		// goals sit 0.1 units either way along it. For goatToTree (0, 0, 1) the cross is (0, 1,
		// 0), so the goals are 0.1 below and 0.1 above the goat. If goatToTree lies along x, both
		// goals equal the goat position.
		Vector3 goatToTree = tuttree.transform.position - this.goatPosition;
		Vector3 startGoal1 = Vector3.Cross(-goatToTree, Vector3.right).normalized * 0.1f;
		Vector3 startGoal2 = Vector3.Cross(goatToTree, Vector3.right).normalized * 0.1f;
		float d1 = Vector3.Distance(this.tutorialTransform.position, this.goatPosition + startGoal1);
		float d2 = Vector3.Distance(this.tutorialTransform.position, this.goatPosition + startGoal2);
		// The candidate nearer the current camera position becomes the goal.
		if (d1 > d2) {
			this.endPosition = this.goatPosition + startGoal2;
		} else {
			this.endPosition = this.goatPosition + startGoal1;
		}
		Vector3 originalDistance = tuttree.transform.position - this.endPosition;
		// goatRotation looks from the chosen goal toward the tree, with playerPlane.forward as up.
		this.goatRotation = buildRotation (originalDistance);

		this.startPosition = this.transform.position;
		pointingLeft.SetActive (false);
		pointingRight.SetActive (false);
		timeToGetThere = 1.0f;
		tm = 0;
		arrivedIn = false;
		startMoving = true;

		if (AtSelected != null) {
			AtSelected();
		}
	}

	
	public void StartGoToEnd()
	{
		this.cameraState = TutorialCameraState.Idle;
		// Both poses derive from the goat position recorded by FollowTarget and the target's
		// current height; with both at (0, 5, 0), start is (10, -2, -20) and end (1, -2, -5).
		this.startPosition = new Vector3 (this.goatPosition.x + 10, this.target.position.y - 7, this.goatPosition.z - 20);
		this.endPosition = new Vector3 (this.goatPosition.x + 1, this.target.position.y - 7, this.goatPosition.z - 5);
		pointingLeft.SetActive (true);
		pointingRight.SetActive (false);
		this.timeToGetThere = 2.0f;
		this.tm = 0;
		this.arrivedIn = false;
		if (AtEnd != null) {
			AtEnd();
		}
	}
	
	public void StartGoToUnlocked()
	{
		this.cameraState = TutorialCameraState.Idle;
		this.startPosition = new Vector3 (this.goatPosition.x + 10, this.target.position.y - 7, this.goatPosition.z - 20);
		this.endPosition = new Vector3 (this.goatPosition.x + 1, this.target.position.y - 7, this.goatPosition.z - 5);
		pointingLeft.SetActive (true);
		pointingRight.SetActive (false);
		this.timeToGetThere = 2.0f;
		this.tm = 0;
		this.arrivedIn = false;
		if (AtUnlocked != null) {
			AtUnlocked();
		}
	}
	
	public void StartGoToOptions()
	{
		this.cameraState = TutorialCameraState.Idle;
		// Same pattern shifted: goat at (0, 5, 0) gives start (40, -2, 0) and end (29, -2, 15),
		// with the right pointer shown instead.
		this.startPosition = new Vector3 (this.goatPosition.x + 40, this.target.position.y - 7, this.goatPosition.z);
		this.endPosition = new Vector3 (this.goatPosition.x + 29, this.target.position.y - 7, this.goatPosition.z + 15);
		pointingLeft.SetActive (false);
		pointingRight.SetActive (true);
		this.timeToGetThere = 2.0f;
		this.tm = 0;
		this.arrivedIn = false;
		
		if (AtOptions != null) {
			AtOptions();
		}
	}

	Quaternion goatRotation;

	Quaternion buildRotation(Vector3 d)
	{
		Quaternion q = this.tutorialTransform.rotation;
		q.SetLookRotation (d, this.playerPlane.forward);
		return q;
	}
	
	public void FollowTarget(Transform followTarget)
	{
		target = followTarget;
		// AtTree is raised before goatPosition is updated, so its handlers still see the previous
		// goat position.
		this.followOffset = this.transform.position;
		if (AtTree != null) {
			AtTree();
		}
		this.goatPosition = target.position;
	}
}
