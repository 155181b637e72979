/*
 * Runs a level from start to end. Awake and Start set up music, managers and the caged goat,
 * subscribe to events from every goat, squirrel and machine part, and total the points available.
 * While a goat is selected, clicks outside the HUD make it attack. After it dies, the controller
 * waits for the scene to settle and then ends the turn. The level ends when no goats remain or
 * IsLevelOver holds, and it then saves the score, experience, trophies and unlocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelController : MonoBehaviour {
	public float bonusAmount = 50f;
	public Vector3[] startingPositions;
	public bool goatToUnlock;
	public string goatToUnlockName;
	private int levelNumber;
	private int numberOfGoatsRemaining;
	private int numberOfSquirrelsRemaining;
	private float maxPointsAvailable;
	private int highScore;
	private int currentPoints;
	private bool won;
	private bool goatsLeft;
	/// <summary>
	/// Experience per goat, keyed by name plus "Exp". This is the same key used in PlayerPrefs, so
	/// SavePoints writes the entries straight back.
	/// </summary>
	private Dictionary<string, float> goatExpTable;
	private float turnPoints;
	private Goat goat;
	private string goatName;
	private Camera c;
	private GoatManager goatManager;
	private CameraController cameraController;
	private bool isGoatUnlocked;
	private bool firstGoat;
	private bool displayedNotification;
	public GameObject levelEndNotification;
	public GameObject pointNotification;
	public GameObject levelUpNotification;
	public GameObject goatUnlockedNotification;
	public GameObject levelExplanationNotification;
	private NotificationManager notificationManager;
	private int notificationIndex;
	private List<NotificationParameters> notificationList;
	private int pointNotificationIndex;
	private List<PointNotificationParameters> pointNotificationList;
	private MusicManager musicManager;
	private bool isSettled;
	private bool checkSettled;
	private float timeCheckingSettled;
	private float maxWaitingTime = 3f;
	
	void Awake () {
		setupMusicManager();
		goatManager = new GoatManager(startingPositions);
		notificationManager = new NotificationManager(levelEndNotification, pointNotification, levelUpNotification, goatUnlockedNotification, levelExplanationNotification);
		levelNumber = PlayerPrefs.GetInt(PlayerPrefKeys.loadLevelKey, -1);
		firstGoat = true;
		displayedNotification = false;
	}
	
	private void setupMusicManager() {
		musicManager = MusicManager.GetInstance();
		if (musicManager != null) {
			musicManager.PlayMusic(MusicType.Level);
		}
	}
	
	void Start () {
		// A nonzero "Lock" pref means the goat was unlocked before, so its cage is removed.
		// Otherwise, if a cage exists, breaking it only sets isGoatUnlocked.
		if (goatToUnlock && PlayerPrefs.GetInt(goatToUnlockName + "Lock", 0) != 0) {
			goatToUnlock = false;
			GameObject caged = GameObject.Find("Caged" + goatToUnlockName);
			Destroy(caged);
		} else {
			GameObject caged = GameObject.Find("Caged" + goatToUnlockName);
			if (caged != null) {
				LockedGoat lockedGoat = caged.GetComponent<LockedGoat>();
				lockedGoat.CageBroken += GoatUnlocked;
			}
		}
		SetupGoats();
		SetupSquirrels();
		SetupMachineParts();
		Debug.Log(maxPointsAvailable);
		// This is the same key that EndLevel writes and LevelLabel displays.
		highScore = PlayerPrefs.GetInt("highScore" + levelNumber, 0);
		c = Camera.mainCamera;
		cameraController = c.GetComponent<CameraController>();
		StartLevel();
	}
	
	void Update() {
		// Touch input comes first, and the mouse is read only in frames without exactly one touch.
		// Neither is read before the first goat is selected.
		if (goat != null && !ProcessTouchControl()) {
			ProcessMouseControl();
		}
		if (checkSettled) {
			CheckIfSettled();
		}
	}
	
	private void StartLevel() {
		cameraController.StartLevel();
		StartCoroutine(DelayGoToTree(1.2f));
		
		if (numberOfGoatsRemaining < 1) {
			StartCoroutine(EndLevel());
		}
	}
	
	private IEnumerator DelayGoToTree(float f) {
		yield return new WaitForSeconds(f);
		cameraController.GoToTree();
	}
	
	/// <summary>
	/// Any frame with exactly one touch counts as handled, so Update skips the mouse that frame.
	/// Only a touch that is just beginning attacks.
	/// </summary>
	private bool ProcessTouchControl() {
		if (Input.touchCount == 1) {
			Touch t = Input.GetTouch(0);
		
			if (t.phase == TouchPhase.Began) {
				Vector2 p = t.position;
				LevelLabel levelLabel = LevelLabel.GetInstance();
				// hitButton is also true while the game is paused, so taps never launch the goat
				// over the options overlay.
				if (!levelLabel.hitButton(p) && goat.CanAttack()) {
					goat.Attack(p);
				}
			}
			return true;
		}
		return false;
	}
	
	private bool ProcessMouseControl() {
		if (Input.GetMouseButtonDown(0)) {
			Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			LevelLabel levelLabel = LevelLabel.GetInstance();
			if (!levelLabel.hitButton(p) && goat.CanAttack()) {
				goat.Attack(p);
			}
			return true;
		}
		return false;
	}
	
	private void SetupGoats() {
		goatExpTable = new Dictionary<string, float>();
		GameObject[] goats = GameObject.FindGameObjectsWithTag("Goat");
		numberOfGoatsRemaining = goats.Length;
		foreach (GameObject g in goats) {
			Goat goat = g.GetComponent<Goat>();
			goat.GoatDied += GoatDied;
			goat.GoatSelected += GoatSelected;
			if (!goatExpTable.ContainsKey(goat.goatName + "Exp")) {
				goatExpTable.Add(goat.goatName + "Exp", PlayerPrefs.GetFloat(goat.goatName + "Exp", 0));
			}
		}
	}
	
	private void SetupSquirrels() {
		GameObject[] squirrels = GameObject.FindGameObjectsWithTag("Squirrel");
		numberOfSquirrelsRemaining = squirrels.Length;
		foreach (GameObject s in squirrels) {
			Squirrel squirrel = s.GetComponent<Squirrel>();
			// The level maximum is the sum of the PointAward of every squirrel and machine part.
			// It is only reported when the level ends.
			maxPointsAvailable += squirrel.PointAward;
			squirrel.AddPoints += IncrementPoints;
			squirrel.SquirrelDied += SquirrelDied;
		}
	}
	
	private void SetupMachineParts() {
		GameObject[] machineParts = GameObject.FindGameObjectsWithTag("MachinePart");
		foreach (GameObject m in machineParts) {
			MachinePart machinePart = m.GetComponent<MachinePart>();
			maxPointsAvailable += machinePart.PointAward;
			machinePart.AddPoints += IncrementPoints;
		}
	}
	
	private void GoatDied() {
		numberOfGoatsRemaining--;
		cameraController.GoToMachine();
		timeCheckingSettled = 0f;
		checkSettled = true;
	}
	
	/// <summary>
	/// Runs every frame while checkSettled is set. Time only counts while no projectile exists.
	/// Once more than 2 s have added up, every squirrel, machine part, indestructible part and
	/// caged goat must report settled. The first unsettled one returns with checkSettled still set.
	/// The timer is not reset, so the full scan then repeats every frame.
	/// </summary>
	private void CheckIfSettled() {
		GameObject[] proj = GameObject.FindGameObjectsWithTag("Projectile");
		if (proj.Length > 0) {
			// Don't bother checking if there are still projectiles onscreen
			return;
		}
		timeCheckingSettled += Time.deltaTime;
		if (timeCheckingSettled > 2) {
			isSettled = true;
			GameObject[] squirrels = GameObject.FindGameObjectsWithTag("Squirrel");
			foreach (GameObject s in squirrels) {
				Squirrel squirrel = s.GetComponent<Squirrel>();
				if (squirrel != null && !squirrel.IsSettled()) {
					isSettled = false;
					return;
				}
			}
			GameObject[] machineParts = GameObject.FindGameObjectsWithTag("MachinePart");
			foreach (GameObject m in machineParts) {
				MachinePart machinePart = m.GetComponent<MachinePart>();
				if (machinePart != null && !machinePart.IsSettled()) {
					isSettled = false;
					return;
				}
			}
			GameObject[] indestructables = GameObject.FindGameObjectsWithTag("IndestructableMoving");
			foreach (GameObject i in indestructables) {
				IndestructableMovingPart indestructable = i.GetComponent<IndestructableMovingPart>();
				if (indestructable != null && !indestructable.IsSettled()) {
					isSettled = false;
					return;
				}
			}
			GameObject[] cagedGoats = GameObject.FindGameObjectsWithTag("CagedGoat");
			foreach (GameObject c in cagedGoats) {
				LockedGoat cagedGoat = c.GetComponent<LockedGoat>();
				if (cagedGoat != null && !cagedGoat.IsSettled()) {
					isSettled = false;
					return;
				}
			}
			
			// Clearing checkSettled and marking the notification as shown stops GoatSelected from
			// showing this turn's points a second time.
			if (isSettled) {
				checkSettled = false;
				notificationManager.turnPointNotification(new PointNotificationParameters(goatName, turnPoints));
				displayedNotification = true;
				EndTurn();
				StartCoroutine(DelayGoToTree(0f));
			}
		}
	}
	
	private void SquirrelDied() {
		numberOfSquirrelsRemaining--;
	}
	
	/// <summary>
	/// The only yield is at the end, so the whole body runs at once when StartCoroutine is called.
	/// </summary>
	private IEnumerator EndLevel() {
		//disable goat script, essentially removing controls
		GameObject[] goats = GameObject.FindGameObjectsWithTag("Goat");
		foreach (GameObject goat in goats) {
			Goat script = goat.GetComponent<Goat>();
			script.disable();
		}

		//display point notifications
		ShowPointNotifications(goats);
		
		if (currentPoints > highScore) {
			PlayerPrefs.SetInt("highScore" + levelNumber, currentPoints);
		}
		
		GameObject[] cagedGoats = GameObject.FindGameObjectsWithTag("CagedGoat");
		// Winning needs every squirrel dead and every cage broken. Leftover machine parts do not
		// matter.
		won = (numberOfSquirrelsRemaining <= 0 && cagedGoats.Length == 0);
		//if the goat won, add a trophy, unlock goat if applicable and unlock the next level
		if (won) {
			AddTrophies();
			UnlockGoat();
			IncrementLevel();
		}
		
		

		SavePoints();
		ShowNotifications();
		
		yield return null;
	}
	
	/// <summary>
	/// The goat trophy is given only if at least one goat survived. goatsLeft is also passed to the
	/// level-end notification.
	/// </summary>
	private void AddTrophies() {
		if (numberOfGoatsRemaining > 0) {
			goatsLeft = true;
			PlayerPrefs.SetInt(PlayerPrefKeys.goatTrophy + levelNumber, 1);
		}
	}
	
	/// <summary>
	/// This only ever raises the unlocked level. Finishing level 3 sets it to 4 if it was 2, but
	/// leaves it at 7 if it was 7.
	/// </summary>
	private void IncrementLevel() {
		int unlockLevel = levelNumber + 1;
		int max = PlayerPrefs.GetInt(PlayerPrefKeys.zone1LevelUnlocked, 0);
		if (max < unlockLevel) {
			PlayerPrefs.SetInt(PlayerPrefKeys.zone1LevelUnlocked, unlockLevel);
		}
	}
	
	/// <summary>
	/// This only records the broken cage. UnlockGoat saves the unlock, and only if the level is
	/// won.
	/// </summary>
	private void GoatUnlocked() {
		isGoatUnlocked = true;
	}
	
	/// <summary>
	/// Writes the "Lock" pref that Start checks, so on later plays the cage is removed. For one
	/// particular goat name, the experience is replaced by the level-two threshold. This happens
	/// before SavePoints, so the new value is saved.
	/// </summary>
	private void UnlockGoat() {
		if (isGoatUnlocked) {
			//change the prefs mapping
			PlayerPrefs.SetInt(goatToUnlockName + "Lock", 1);
			bool levelUp = goatManager.AddGoat(goatToUnlockName);
			notificationManager.AddNotification(new GoatUnlockedNotificationParameters(goatToUnlockName, levelUp));			
			
			//change the level cap of the goat		
			if (goatToUnlockName == "Coach David") {
				string expKey = "Coach DavidExp";
				float newExp = GoatUtility.standardLevelTwoThreshold;
				goatExpTable.Remove(expKey);
				goatExpTable.Add(expKey, newExp);
			}
		}
	}
	
	/// <summary>
	/// The score is truncated to an int on each award, but turn points and experience keep the
	/// fraction. An award of 12.7 adds 12 to the score and 12.7 to the others.
	/// </summary>
	private void IncrementPoints(float amount) {
		currentPoints += (int)amount;
		turnPoints += amount;
		IncrementExperience(amount);
		
		LevelLabel levelLabel = LevelLabel.GetInstance();
		levelLabel.updateScore(currentPoints);
	}
	
	/// <summary>
	/// Credits the selected goat; before any selection goatName is null and nothing is recorded.
	/// TryGetValue reads a missing key as 0, and Remove followed by Add overwrites the entry.
	/// </summary>
	private void IncrementExperience(float amount) {
		if (goatName != null) {		
			string key = goatName + "Exp";
			float current;
			goatExpTable.TryGetValue(key, out current);
			float newAmount = current + amount;
			goatExpTable.Remove(key);
			goatExpTable.Add(key, newAmount);
		}
	}
	
	private void SavePoints() {
		foreach (KeyValuePair<string, float> entry in goatExpTable) {
			PlayerPrefs.SetFloat(entry.Key, entry.Value);
		}
	}
	
	/// <summary>
	/// If the previous turn's points were never shown because its settle check had not finished,
	/// they are shown now and that check is stopped. The first selection skips this step.
	/// </summary>
	private void GoatSelected(Goat selectedGoat) {
		if (!firstGoat && !displayedNotification) {
			checkSettled = false;
			notificationManager.turnPointNotification(new PointNotificationParameters(goatName, turnPoints));
		} else {
			firstGoat = false;
		}
		cameraController.FollowTarget(selectedGoat.transform);
		displayedNotification = false;
		turnPoints = 0;
		goat = selectedGoat;
		goatName = goat.goatName;
	}
	
	/// <summary>
	/// goat is only assigned in GoatSelected, so this is true only until the first selection.
	/// </summary>
	public bool canSelectGoat() {
		return goat == null;
	}
	
	/// <summary>
	/// Disables the HUD buttons, then queues the goat level-up notifications ahead of the level-end
	/// summary and starts showing them.
	/// </summary>
	private void ShowNotifications() {
		//Hide Level Controls
		LevelLabel levelLabel = LevelLabel.GetInstance();
		levelLabel.disable();
		
		//add goat notifications here while all the stuff is still there
		notificationManager.AddNotificationRange(goatManager.addLevelUpNotifications());
		
		notificationManager.AddNotification(new LevelEndNotificationParameters(
			levelNumber, 
			Mathf.Max(highScore, currentPoints), 
			(int)maxPointsAvailable,
			currentPoints,
			won,
			goatsLeft));
		
		StartCoroutine(notificationManager.DisplayNotifications());
	}
	
	/// <summary>
	/// Each object still tagged Goat gets one notification of bonusAmount. The bonus is not added
	/// to currentPoints.
	/// </summary>
	private void ShowPointNotifications(GameObject[] goats) {
		foreach (GameObject g in goats) {
			Goat goat = g.GetComponent<Goat>();
			notificationManager.AddPointNotification(new PointNotificationParameters(goat.goatName, bonusAmount));
		}
		
		StartCoroutine(notificationManager.DisplayPointNotifications());
	}
	
	private void EndTurn() {
		bool levelOver = IsLevelOver();
		// The explanation is shown only once ever. It appears when all squirrels are gone, machine
		// parts or caged goats remain, and goats are still left.
		if (!IsCleared() && numberOfSquirrelsRemaining <= 0 && numberOfGoatsRemaining > 0 && PlayerPrefs.GetInt(PlayerPrefKeys.seenExplanation, -1) < 0) {
			notificationManager.levelExplanationNotification();
			PlayerPrefs.SetInt(PlayerPrefKeys.seenExplanation, 1);
		}
		
		if (numberOfGoatsRemaining <= 0 || levelOver) {
			StartCoroutine(EndLevel());
		}
	}
	
	private bool IsCleared() {
		GameObject[] machineParts = GameObject.FindGameObjectsWithTag("MachinePart");
		GameObject[] cagedGoats = GameObject.FindGameObjectsWithTag("CagedGoat");
		if (machineParts.Length == 0 && cagedGoats.Length == 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// True when everything is cleared. Otherwise the level goes on while any caged goat, squirrel
	/// or goat remains. With squirrels and cages gone but machine parts left, it ends only when the
	/// goats run out.
	/// </summary>
	private bool IsLevelOver() {
		GameObject[] machineParts = GameObject.FindGameObjectsWithTag("MachinePart");
		GameObject[] cagedGoats = GameObject.FindGameObjectsWithTag("CagedGoat");
		if (machineParts.Length == 0 && cagedGoats.Length == 0 && numberOfSquirrelsRemaining <= 0) {
			return true;
		}
		if (cagedGoats.Length > 0) {
			return false;
		}
		if (numberOfSquirrelsRemaining > 0) {
			return false;
		}
		if (numberOfGoatsRemaining > 0) {
			return false;
		}
		
		return true;
	}
	
	
}
