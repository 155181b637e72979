/*
 * Holds the display state of a level-select button drawn on a 3D object: a material texture plus a
 * score and a label text mesh. Assigning TextureToDisplay or TextToDisplay redraws through
 * updateDisplay, and a locked button shows its locked texture with both texts hidden. Press and
 * Release only set isPressed, so the caller picks the texture to show. LoadLevel saves the level
 * number to PlayerPrefs and then loads the scene that LevelUtility.levelNames lists at that index.
 */
using UnityEngine;

public class LevelButton  {
	
	private GameObject m_DisplayedTexture;
	private TextMesh m_ScoreText;
	private TextMesh m_LabelText;
	private bool m_IsLocked;
	private Texture m_TextureToDisplay;
	private string m_TextToDisplay;
	private Texture m_UnpressedTexture;
	private Texture m_PressedTexture;
	private Texture m_LockedTexture;
	private int m_LevelNumber;
	
	public bool isPressed = false;
	
	public LevelButton(GameObject displayedTexture, TextMesh scoreText, TextMesh labelText, Texture unpressedTexture, Texture pressedTexture, Texture lockedTexture, bool isLocked, int levelNumber, int score, int maxScore) {
		m_DisplayedTexture = displayedTexture;
		m_ScoreText = scoreText;
		m_LabelText = labelText;
		m_UnpressedTexture = unpressedTexture;
		m_PressedTexture = pressedTexture;
		m_LockedTexture = lockedTexture;
		m_IsLocked = isLocked;
		m_LevelNumber = levelNumber;
		// Score text is built once here: score 3 and maxScore 5 give "3/5".
		m_TextToDisplay = score.ToString () + "/" + maxScore.ToString ();
		// This goes through the setter, so updateDisplay runs now; every field it reads is
		// assigned above, so none of the objects passed in may be null.
		TextureToDisplay = m_UnpressedTexture;
	}
	
	public GameObject DisplayedTexture {
		get {
			return m_DisplayedTexture;
		}
		
		set {
			m_DisplayedTexture = value;
		}
	}
	
	public TextMesh ScoreText {
		get {
			return m_ScoreText;
		}
		
		set {
			m_ScoreText = value;
		}
	}
	
	public TextMesh LabelText {
		get {
			return m_LabelText;
		}
		
		set {
			m_LabelText = value;
		}
	}
	
	/// <summary>
	/// Setting IsLocked does not redraw; the new state shows at the next TextureToDisplay or
	/// TextToDisplay assignment.
	/// </summary>
	public bool IsLocked {
		get {
			return m_IsLocked;
		}
		
		set {
			m_IsLocked = value;
		}
	}
	
	public Texture TextureToDisplay {
		get {
			return m_TextureToDisplay;
		}
		
		set {
			m_TextureToDisplay = value;
			updateDisplay ();
		}
	}
	
	public string TextToDisplay {
		get {
			return m_TextToDisplay;
		}
		
		set {
			m_TextToDisplay = value;
			updateDisplay ();
		}
	}
	
	public Texture UnpressedTexture {
		get {
			return m_UnpressedTexture;
		}
		
		set {
			m_UnpressedTexture = value;
		}
	}
	
	public Texture PressedTexture {
		get {
			return m_PressedTexture;
		}
		
		set {
			m_PressedTexture = value;
		}
	}
	
	public Texture LockedTexture {
		get {
			return m_LockedTexture;
		}
		
		set {
			m_LockedTexture = value;
		}
	}
	
	public int LevelNumber {
		get {
			return m_LevelNumber;
		}
		
		set {
			m_LevelNumber = value;
		}
	}
	
	public void setColor(Color color) {
		// Only the score text is tinted; the label keeps its color.
		m_ScoreText.renderer.material.color = color;
	}
	
	public void updateDisplay() {
		
		// When locked, the stored texture and text are kept but not shown, so unlocking and
		// reassigning one of them brings them back.
		if (m_IsLocked) 
		{
			m_DisplayedTexture.renderer.material.SetTexture("_MainTex", m_LockedTexture);
			m_ScoreText.renderer.enabled = false;
			m_LabelText.renderer.enabled = false;
		} else 
		{
			// "_MainTex" is the main texture slot of the object's material.
			m_DisplayedTexture.renderer.material.SetTexture("_MainTex", m_TextureToDisplay);
			m_ScoreText.renderer.enabled = true;
			m_ScoreText.text = m_TextToDisplay;
			
			m_LabelText.renderer.enabled = true;
		} 
	}
	
	public bool HitTest(Vector2 t) {
		// Passes the screen point and the displayed object's collider to
		// GoatUtility.RaycastIntersectsCollider and returns its answer.
		if (GoatUtility.RaycastIntersectsCollider(t, m_DisplayedTexture.renderer.collider)) 
		{
			return true;
		}
		
		return false;
	}
	
	public void LoadLevel() {
		TextureToDisplay = m_UnpressedTexture;
		// The level number is saved before the scene change; it must also be a valid index into
		// LevelUtility.levelNames.
		PlayerPrefs.SetInt(PlayerPrefKeys.loadLevelKey, m_LevelNumber);
		Application.LoadLevel(LevelUtility.levelNames [m_LevelNumber]);
	}
	
	public void Press ()
	{
		isPressed = true;
	}
	
	public void Release () 
	{
		isPressed = false;
	}
}
