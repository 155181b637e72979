/*
 * Runs the tutorial as a chain of notifications driven by camera events. Start wires the goat's
 * selection and death events, subscribes to every camera event, and resets the camera. Each camera
 * event instantiates and shows a notification prefab, and each close handler advances the camera,
 * which raises the next event. Time.timeScale pauses play during the selected and jump
 * notifications. After the goat dies, Update polls until the scene settles, then starts the ending
 * sequence that finally loads another scene.
 */
using UnityEngine;

public class TutorialLevelController : MonoBehaviour
{
	Camera c;
	TutorialCameraController cameraController;
	MusicManager musicManager;
	/// <summary>
	/// Passed to the goat's Attack when the jump notification closes.
	/// </summary>
	Vector2 jumpTarget = new Vector2 (540, 296);
	
	TutorialJumpGoat goat;
	
	bool atTree;
	bool canAttack;

	public GameObject AtMachineNotification;
	public GameObject AtTreeNotification;
	public GameObject AtSelectedNotification;
	public GameObject AtJumpNotification;
	public GameObject AtEndNotification;
	public GameObject AtUnlockedNotification;
	public GameObject AtOptionsNotification;
	MachineNotification machineNotification;
	TreeNotification treeNotification;
	SelectedNotification selectedNotification;
	JumpNotification jumpNotification;
	EndNotification endNotification;
	UnlockedNotification unlockedNotification;
	OptionsNotification optionsNotification;
	
	bool isSettled;
	bool checkSettled;
	float timeCheckingSettled;
	
	
	void Awake()
	{
		setupMusicManager();
	}

	void setupMusicManager()
	{
		this.musicManager = MusicManager.GetInstance ();
		if (musicManager != null) {
			this.musicManager.PlayMusic (MusicType.Level);
		}
	}

	void Start ()
	{
		
		// SetupCamera must run before StartLevel, which uses cameraController.
		SetupGoats();
		SetupCamera();
		StartLevel();
	}

	void Update ()
	{
		if (checkSettled) {
			CheckIfSettled ();
		}
	}

	void SetupCamera()
	{
		c = Camera.mainCamera;
		
		cameraController = c.GetComponent<TutorialCameraController> ();
		cameraController.AtMachine += this.AtMachineHandler;
		cameraController.AtTree += this.AtTreeHandler;
		cameraController.AtSelected += this.AtSelectedHandler;
		cameraController.AtJump += this.AtJumpHandler;
		cameraController.AtEnd += this.AtEndHandler;
		cameraController.AtUnlocked += this.AtUnlockedHandler;
		cameraController.AtOptions += this.AtOptionsHandler;
	}

	void AtMachineHandler()
	{
		// Each step instantiates a new prefab copy, which destroys itself on close.
		GameObject o = Instantiate (AtMachineNotification, Vector3.zero, Quaternion.identity) as GameObject;
		machineNotification = o.GetComponent<MachineNotification> ();
		machineNotification.NotificationClosed += this.AtMachineNotificationHandler;
		machineNotification.showNotification ();
	}

	void AtMachineNotificationHandler()
	{
		cameraController.StartGoToTree ();
	}

	void AtTreeHandler()
	{
		GameObject o = Instantiate (AtTreeNotification, Vector3.zero, Quaternion.identity) as GameObject;
		treeNotification = o.GetComponent<TreeNotification> ();
		// The tree notification gets no close handler; GoatSelected closes it instead.
		treeNotification.showNotification ();
		atTree = true;
	}

	void AtTreeNotificationHandler()
	{
	}

	void AtSelectedHandler()
	{
		GameObject o = Instantiate (AtSelectedNotification, Vector3.zero, Quaternion.identity) as GameObject;
		selectedNotification = o.GetComponent<SelectedNotification> ();
		selectedNotification.NotificationClosed += this.AtSelectedNotificationHandler;
		selectedNotification.showNotification ();
		// Time stops while this notification is up, and its close handler restores timeScale to 1;
		// notification input still works because Update runs at timeScale 0.
		Time.timeScale = 0;
	}

	void AtSelectedNotificationHandler()
	{
		Time.timeScale = 1;
		cameraController.StartGoToJump ();
	}

	void AtJumpHandler()
	{
		GameObject o = Instantiate (AtJumpNotification, Vector3.zero, Quaternion.identity) as GameObject;
		jumpNotification = o.GetComponent<JumpNotification> ();
		jumpNotification.NotificationClosed += this.AtJumpNotificationHandler;
		jumpNotification.showNotification ();
		Time.timeScale = 0;
	}

	void AtJumpNotificationHandler()
	{
		canAttack = true;
		Time.timeScale = 1;
		goat.Attack (jumpTarget);
	}

	void AtEndHandler()
	{
		GameObject o = Instantiate (AtEndNotification, Vector3.zero, Quaternion.identity) as GameObject;
		endNotification = o.GetComponent<EndNotification> ();
		endNotification.NotificationClosed += this.AtEndNotificationHandler;
		endNotification.showNotification ();
	}

	void AtEndNotificationHandler()
	{
		cameraController.StartGoToUnlocked ();
	}

	void AtUnlockedHandler()
	{
		GameObject o = Instantiate (AtUnlockedNotification, Vector3.zero, Quaternion.identity) as GameObject;
		unlockedNotification = o.GetComponent<UnlockedNotification> ();
		unlockedNotification.NotificationClosed += this.AtUnlockedNotificationHandler;
		unlockedNotification.showNotification ();
	}

	void AtUnlockedNotificationHandler()
	{
		// The stored flag picks the return scene: 1 returns to level select, and anything else,
		// including a missing key, returns to the main menu. The seen flag is written before the
		// load.
		bool fromLevelSelect = PlayerPrefs.GetInt (PlayerPrefKeys.isFromLevel, 0) == 1;
		PlayerPrefs.SetInt (PlayerPrefKeys.seenHowToPlay, 1);
		if (fromLevelSelect) {
			Application.LoadLevel ("levelSelect");		
		} else {
			Application.LoadLevel ("mainMenu");
		}
	}

	void AtOptionsHandler()
	{
		GameObject o = Instantiate (AtOptionsNotification, Vector3.zero, Quaternion.identity) as GameObject;
		optionsNotification = o.GetComponent<OptionsNotification> ();
		optionsNotification.NotificationClosed += this.AtOptionsNotificationHandler;
		optionsNotification.showNotification ();
	}

	void AtOptionsNotificationHandler()
	{
	}

	void StartLevel()
	{
		atTree = false;
		canAttack = false;
		cameraController.StartLevel ();
	}
	
	void SetupGoats()
	{
		// Requires an object named TutorialGoat with a TutorialJumpGoat component; otherwise this
		// throws.
		GameObject goatObject = GameObject.Find("TutorialGoat");
		TutorialJumpGoat tutorialGoat = goatObject.GetComponent<TutorialJumpGoat>();
		tutorialGoat.GoatSelected += this.GoatSelected;
		tutorialGoat.GoatDied += this.GoatDied;
	}

	void CheckIfSettled() {
		// Any projectile still in the scene postpones the check to a later frame.
		GameObject[] o = GameObject.FindGameObjectsWithTag (GameObjectTags.Projectile);
		if (o.Length > 0) {
			return;
		} else {
			// Time accumulates across frames and is not reset when a projectile appears, so the
			// two seconds need not be continuous.
			timeCheckingSettled += Time.deltaTime;
			if (timeCheckingSettled > 2) {
				isSettled = true;
				GameObject[] squirrels = GameObject.FindGameObjectsWithTag (GameObjectTags.Squirrel);
				for (int i = 0; i < squirrels.Length; i++) {
					GameObject s = squirrels [i];
					Squirrel castedSquirrel = s.GetComponent<Squirrel> ();
					// Tagged objects without the matching component are ignored. Any unsettled one
					// ends this frame's check early, and the next frame retries at once because
					// the timer already exceeds 2.
					if (castedSquirrel != null && !castedSquirrel.IsSettled ()) {
						isSettled = false;
						return;
					}
				}
				
				GameObject[] machineParts = GameObject.FindGameObjectsWithTag (GameObjectTags.MachinePart);
				for (int i = 0; i < machineParts.Length; i++) {
					GameObject mp = machineParts [i];
			        MachinePart castedMachinePart = mp.GetComponent<MachinePart> ();
					if (castedMachinePart != null && !castedMachinePart.IsSettled ()) {
						isSettled = false;
						return;
					}
				}
				
				
				if (isSettled) {
					// Clearing checkSettled first keeps EndTurn from running again on later
					// frames.
					checkSettled = false;
					EndTurn ();
				}
			}
		}
	}
	
	void GoatSelected (TutorialJumpGoat selectedGoat)
	{
		// Order matters: FollowTarget records the goat position and raises AtTree. Then
		// StartGoToJump uses that position and raises AtSelected, which pauses time.
		goat = selectedGoat;
		atTree = false;
		cameraController.FollowTarget (selectedGoat.transform);
		cameraController.StartGoToJump ();
		treeNotification.CloseNotification ();
	}
	
	void GoatDied ()
	{
		// Turning on checkSettled hands control to Update, which ends the turn once everything
		// settles.
		goat = null;
		cameraController.StartGoToIdle ();
		checkSettled = true;
	}

	/// <summary>
	/// Returns atTree, set by AtTreeHandler and cleared by StartLevel and GoatSelected.
	/// </summary>
	public bool canSelectGoat() {
		return atTree;
	}
	
	void EndTurn ()
	{
		cameraController.StartGoToEnd();
	}
}
