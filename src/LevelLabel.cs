/*
 * Draws the level HUD and handles its options, back and reset buttons. LevelController finds the
 * one instance through GetInstance to test clicks and update the score. Start colours the labels
 * and shows the level number, the saved high score and the maximum points. Back and reset stay
 * hidden until the options button pauses the game. Releasing over back or reset unpauses the game
 * and loads a scene.
 */
using UnityEngine;

public class LevelLabel : MonoBehaviour {
	public GUITexture reset;
	public GUITexture back;
	public GUITexture options;
	public GUITexture optionsBackground;
	public GUIText levelLabel;
	public GUIText highScoreLabel;
	public GUIText highScore;
	public GUIText scoreLabel;
	public GUIText score;
	public Texture optionsPressed;
	public Texture optionsUnpressed;
	public Color color;
	
	private int levelNumber;
	
	private bool optionsShown;
	private bool isPaused;
	
	private  int maxPoints;
	
	private MenuButton optionButton;
	private MenuButton backButton;
	private MenuButton resetButton;
	private SoundEffectManager sfxManager;
	
	private static LevelLabel instance;
	
	/// <summary>
	/// Caches the first LevelLabel found in the scene. If there is none, it logs an error and
	/// returns null.
	/// </summary>
	public static LevelLabel GetInstance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(LevelLabel)) as LevelLabel;
			if (instance == null) {
				Debug.LogError("There needs to be one enabled Level script on a GameObject in your scene.");
			}
		}
		return instance;
	}
	
	void Start () {
		levelNumber = PlayerPrefs.GetInt(PlayerPrefKeys.loadLevelKey, -1);
		setupColors();
		setupLabel();
		setupButton();
		sfxManager = SoundEffectManager.GetInstance();
	}
	
	private void setupColors() {
		levelLabel.material.color = color;
		highScoreLabel.material.color = color;
		highScore.material.color = color;
		scoreLabel.material.color = color;
		score.material.color = color;
	}
	
	private void setupLabel() {
		// The stored level number starts at zero, so level 0 is labelled "Level 1".
		int display = levelNumber + 1;
		levelLabel.text = ("Level " + display);
		highScore.text = PlayerPrefs.GetInt("highScore" + levelNumber, 0).ToString();
		// The maximum comes from LevelUtility.levelScoresMax, indexed by the same level number.
		maxPoints = LevelUtility.levelScoresMax[levelNumber];
		score.text = 0 + "/" + maxPoints;
		back.enabled = false;
		reset.enabled = false;
		optionsBackground.enabled = false;
	}
	
	private void setupButton() {
		optionButton = new MenuButton(options, "options");
		resetButton = new MenuButton(reset, "retry");
		backButton = new MenuButton(back, "back");
	}
	
	void Update() {
		ProcessMouseControl();
	}
	
	private bool ProcessMouseControl() {
		if (Input.GetMouseButtonDown(0)) {
			Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// This is an else-if chain, so a press lands on at most one button, and options is
			// checked first.
			if (options.HitTest(p) && options.enabled) {
				if (sfxManager != null) {
					sfxManager.PlayButtonPress();
				}
				optionButton.Press();
				optionButton.TextureToDisplay = optionButton.PressedTexture;
			} else if (back.HitTest(p) && back.enabled) {
				if (sfxManager != null) {
					sfxManager.PlayButtonPress();
				}
				backButton.Press();
				backButton.TextureToDisplay = backButton.PressedTexture;
			} else if (reset.HitTest(p) && reset.enabled) {
				if (sfxManager != null) {
					sfxManager.PlayButtonPress();
				}
				resetButton.Press();
				resetButton.TextureToDisplay = resetButton.PressedTexture;
			}
		} else if (Input.GetMouseButton(0)) {
			Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if (options.HitTest(p) && options.enabled) {
				if (!optionButton.isPressed) {
					optionButton.Press();
					if (sfxManager != null) {
						sfxManager.PlayButtonPress();
					}
				}
				optionButton.TextureToDisplay = optionButton.PressedTexture;
			} else {
				optionButton.Release();
				optionButton.TextureToDisplay = optionButton.UnpressedTexture;
			}
			
			if (back.HitTest(p) && back.enabled) {
				if (!backButton.isPressed) {
					backButton.Press();
					if (sfxManager != null) {
						sfxManager.PlayButtonPress();
					}
				}
				backButton.TextureToDisplay = backButton.PressedTexture;
			} else {
				backButton.Release();
				backButton.TextureToDisplay = backButton.UnpressedTexture;
			}
			
			if (reset.HitTest(p) && reset.enabled) {
				if (!resetButton.isPressed) {
					resetButton.Press();
					if (sfxManager != null) {
						sfxManager.PlayButtonPress();
					}
				}
				resetButton.TextureToDisplay = resetButton.PressedTexture;
			} else {
				resetButton.Release();
				resetButton.TextureToDisplay = resetButton.UnpressedTexture;
			}
			
		}
		
		// Only the button under the pointer at release acts, so sliding off a button cancels it.
		if (Input.GetMouseButtonUp(0)) {
			Vector2 p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if (back.HitTest(p) && back.enabled) {
				// Back and reset are only enabled together with the pause from the options toggle,
				// so this Pause sets Time.timeScale back to 1 before the scene loads.
				Pause();
				Application.LoadLevel("levelSelect");
			} else if (reset.HitTest(p) && reset.enabled) {
				Pause();
				Application.LoadLevel(LevelUtility.levelNames[levelNumber]);
			} else if (options.HitTest(p) && options.enabled) {
				optionButton.TextureToDisplay = optionButton.UnpressedTexture;
				// Each options release flips the pause and shows or hides the overlay at the same
				// time, which keeps optionsShown and isPaused in step.
				if (!optionsShown) {
					Pause();
					back.enabled = true;
					reset.enabled = true;
					optionsBackground.enabled = true;
					optionsShown = true;
				} else {
					Pause();
					back.enabled = false;
					reset.enabled = false;
					optionsBackground.enabled = false;
					optionsShown = false;
				}
			} else {
				optionButton.TextureToDisplay = optionButton.UnpressedTexture;
				backButton.TextureToDisplay = backButton.UnpressedTexture;
				resetButton.TextureToDisplay = resetButton.UnpressedTexture;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Hides every button, including options, without changing the pause state.
	/// </summary>
	public void disable() {
		back.enabled = false;
		reset.enabled = false;
		optionsBackground.enabled = false;
		options.enabled = false;
	}
	
	public void updateScore(float newScore) {
		score.text = newScore.ToString() + "/" + maxPoints;
	}
	
	/// <summary>
	/// Switches the time scale between 0 and 1. Each call flips the state, so two calls restore it.
	/// </summary>
	private void Pause() {
		if (isPaused) {
			Time.timeScale = 1;
			isPaused = false;
		} else {
			Time.timeScale = 0;
			isPaused = true;
		}
	}
	
	/// <summary>
	/// Returning isPaused makes every point count as a button hit while paused, which stops
	/// LevelController from attacking.
	/// </summary>
	public bool hitButton(Vector2 point) {
		if (back.HitTest(point) && back.enabled) {
			return true;
		}
		if (reset.HitTest(point) && reset.enabled) {
			return true;
		}
		if (options.HitTest(point) && options.enabled) {
			return true;
		}
		return isPaused;
	}
}
