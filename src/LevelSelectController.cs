/*
 * Runs the level select screen: it builds a LevelButton per level object, shows saved scores and
 * trophy icons, and scrolls the camera to the last level played before accepting input. Start
 * reads progress from PlayerPrefs and fills the per-level arrays in order, because the button
 * constructors need the child text meshes and the clamped scores. Once the camera arrives,
 * ProcessMouseControl handles presses and tells a tap from a drag, so swiping across the row does
 * not start a level.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectController : MonoBehaviour {

    ///////////////
    // LEVEL ARRAYS
    ///////////////
    private LevelButton[] levelButtons;

    public GUITexture menu;
    public GUITexture goats;
    public Texture lockTexture;
    
    public Texture levelTexture;
    public Texture levelTexturePressed;
    public GameObject[] levels;
    public Color color;

    private int[] levelScores;
    private TextMesh[] levelScoreTexts;
    private TextMesh[] levelLabelTexts;
    private Renderer[] levelGoldSquirrel;
    private Renderer[] levelGoldGoat;
    
    /// <summary>
    /// Index of the last unlocked level; every level with a larger index is locked.
    /// </summary>
    private int highestUnlockedLevel;
    private int lastLevelPlayed;
    
    /// <summary>
    /// The camera target's x is spacing times the last level played, and y and z keep the camera's
    /// own values. With spacing 12 and level 3, x is 36.
    /// </summary>
    private Vector3 endPosition;
    /// <summary>
    /// False while the camera is scrolling; input is ignored until it turns true.
    /// </summary>
    private bool ready;
    private float startTime;
    
    public float spacing = 12f;
    /// <summary>
    /// Pixel distance, on either axis, beyond which a press and its release count as a drag.
    /// </summary>
    public float dragThreshold = 50f;
    
    private MenuButton menuButton;
    private MenuButton goatsButton;
    private List<MenuButton> menuButtons;
    
    private SoundEffectManager sfxManager;
    private MusicManager musicManager;

    private Vector2 startDrag;
    private Vector2 endDrag;
    private void Awake () {
        setupMusicManager();
        setupButtons();
        
        sfxManager = SoundEffectManager.GetInstance ();
    }
    
    private void setupMusicManager() {
        musicManager = MusicManager.GetInstance();
        if (musicManager != null) {
            musicManager.PlayMusic(MusicType.Menu);
        }
    }
    
    private void setupButtons () {
        menuButton = new MenuButton(menu, "titleScreen");
        goatsButton = new MenuButton(goats, "goatSelect");
        
        menuButtons = new List<MenuButton>();
        
        menuButtons.Add(menuButton);
        menuButtons.Add(goatsButton);
    }
    
    private void Start () {
        highestUnlockedLevel = PlayerPrefs.GetInt (PlayerPrefKeys.zone1LevelUnlocked, 0);
        lastLevelPlayed = PlayerPrefs.GetInt (PlayerPrefKeys.loadLevelKey, 0);
        ready = false;
        startTime = Time.time;
        Camera cam = Camera.mainCamera;
        endPosition = new Vector3(spacing*lastLevelPlayed, cam.transform.position.y, cam.transform.position.z);
        
        // Order matters. loadObjects fills the text and icon arrays and setupScores fills the
        // clamped scores, and setIcons reads both. The trophy steps use the renderers from
        // loadObjects.
        loadObjects();
        setupScores();
        setIcons();
        setupSquirrels();
        setupGoldGoats();
    }
    
    private void loadObjects () {
        levelScoreTexts = new TextMesh[levels.Length];
        levelLabelTexts = new TextMesh[levels.Length];
        levelGoldSquirrel = new Renderer[levels.Length];
        levelGoldGoat = new Renderer[levels.Length];
        for (int l = 0; l < levels.Length; l++) {
            Transform lev = levels[l].transform;
            
            // Each level object needs children named Score, Label, GoldSquirrel and GoldGoat,
            // looked up by name under the level's transform.
            Transform score = lev.Find ("Score");
            Transform levelLabel = lev.Find ("Label");
            Transform goldSquirrel = lev.Find ("GoldSquirrel");
            Transform goldGoat = lev.Find ("GoldGoat");
            
            levelScoreTexts[l] = score.GetComponent<TextMesh>();
            levelLabelTexts[l] = levelLabel.GetComponent<TextMesh>();
            levelGoldSquirrel[l] = goldSquirrel.GetComponent<Renderer>();
            levelGoldGoat[l] = goldGoat.GetComponent<Renderer>();
        }  
    }
    
    private void setIcons () {
        levelButtons = new LevelButton[levels.Length];
        for (int l = 0; l < levelButtons.Length; l++) {
            // With highestUnlockedLevel 2, levels 0 to 2 are open and level 3 onward is locked.
            // With no saved value, only level 0 is open.
            bool isLocked = l > highestUnlockedLevel;
            levelButtons[l] = new LevelButton(levels[l], levelScoreTexts[l], levelLabelTexts[l], levelTexture, levelTexturePressed, lockTexture, isLocked, l, levelScores[l], LevelUtility.levelScoresMax[l]);
            
            levelButtons[l].setColor (color);
        }
    }
    
    private void setupScores () {
        levelScores = new int[levels.Length];
        for (int i = 0; i < levelScores.Length; i++) {
            levelScores[i] = PlayerPrefs.GetInt ("highScore" + i, 0);
            
            // A saved score above the level's maximum is clamped and the clamped value is written
            // back, so the exact equality test in setupSquirrels can match.
            if (levelScores[i] > LevelUtility.levelScoresMax[i]) {
                levelScores[i] = LevelUtility.levelScoresMax[i];
                PlayerPrefs.SetInt ("highScore" + i, levelScores[i]);
            }
        }
    }
    
    private void setupSquirrels () {
        for (int x = 0; x < levelScores.Length; x++) {
            // The gold squirrel shows only when the score equals the level maximum.
            if (levelScores[x] == LevelUtility.levelScoresMax[x]) {
                levelGoldSquirrel[x].enabled = true;
            } else {
                levelGoldSquirrel[x].enabled = false;
            }
        }
    }

    private void setupGoldGoats () {
        for (int i = 0; i < levels.Length; i++) {
            // The trophy key is the goatTrophy prefix plus the level index; any non-zero value
            // shows the gold goat.
            int trophy = PlayerPrefs.GetInt(PlayerPrefKeys.goatTrophy + i, 0);
            if (trophy == 0) {
                levelGoldGoat[i].enabled = false;
            } else {
                levelGoldGoat[i].enabled = true;
            }
        }
    }
    
    private void Update () {
        if (ready) {
            ProcessMouseControl();
        } else {
            Camera cam = Camera.mainCamera;
            // Measured from this screen's start, so the scroll takes a second whenever it opens.
            cam.transform.position = Vector3.Lerp (cam.transform.position, endPosition, Time.time - startTime);
            // The Lerp starts from the current position each frame, which eases the motion. Once
            // the elapsed time reaches one second it returns endPosition exactly, so this test
            // then holds. If the camera already starts at or right of the target, input is enabled
            // on the first frame.
            if (cam.transform.position.x >= endPosition.x) {
                    ready = true;
            }
        }
    }
    
    private bool ProcessMouseControl() {
        if (Input.GetMouseButtonDown(0)){
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The press position is kept so the release can measure the drag.
            startDrag = mousePos;
            foreach (LevelButton lb in levelButtons) {
                if (lb.HitTest(mousePos) && !lb.IsLocked) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    lb.Press();
                    lb.TextureToDisplay = lb.PressedTexture;
                }
            }

            foreach (MenuButton mb in menuButtons) {
                if (mb.HitTest(mousePos)) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    mb.Press();
                    mb.TextureToDisplay = mb.PressedTexture;
                }
            }
            return true;
        } else if (Input.GetMouseButton(0)){
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            foreach (LevelButton lb in levelButtons) {
                // While the pointer is held, each unlocked level button stays pressed only while
                // under the pointer, and the click plays only on the change to pressed.
                if (!lb.HitTest(mousePos) && !lb.IsLocked) {
                    lb.Release();
                    lb.TextureToDisplay = lb.UnpressedTexture;
                } else if (lb.HitTest(mousePos) && !lb.IsLocked) {
                    if (!lb.isPressed) {
                        lb.Press();
                        if (sfxManager != null) {
                            sfxManager.PlayButtonPress();
                        }
                    }
                    lb.TextureToDisplay = lb.PressedTexture;
                }
            }
            foreach (MenuButton mb in menuButtons){
                if (mb.HitTest(mousePos)){
                    if (!mb.isPressed) {
                        mb.Press();
                        if (sfxManager != null) {
                            sfxManager.PlayButtonPress();
                        }
                    }
                    mb.TextureToDisplay = mb.PressedTexture;
                } else {
                    mb.Release();
                    mb.TextureToDisplay = mb.UnpressedTexture;
                }
            }
            return true;
        } else if (Input.GetMouseButtonUp(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            endDrag = mousePos;
            
            Vector2 delta = endDrag - startDrag;
            
            // Example: a press at (100, 200) and a release at (170, 205) give dx 70, beyond the
            // default 50. That counts as a drag, so every button is reset and nothing loads.
            if (Mathf.Abs (delta.x) > dragThreshold || Mathf.Abs (delta.y) > dragThreshold) {
                //drag detected, don't load any levels
                foreach (LevelButton lb in levelButtons) {
                    lb.Release ();
                    lb.TextureToDisplay = lb.UnpressedTexture;
                }
                // After a drag, the menu buttons are released and shown unpressed as well.
                foreach (MenuButton mb in menuButtons) {
                    mb.Release ();
                    mb.TextureToDisplay = mb.UnpressedTexture;
                }
            } else {
                //tap detected
                foreach (LevelButton lb in levelButtons) {
                    // A tap loads each unlocked level under the pointer through
                    // LevelButton.LoadLevel; the menu buttons are checked afterwards.
                    if (lb.HitTest (mousePos) && !lb.IsLocked) {
                        lb.LoadLevel();
                    }
                }
                
                if (menuButton.HitTest(mousePos)) {
                menuButton.TextureToDisplay = menuButton.UnpressedTexture;
                    Application.LoadLevel ("mainMenu");
                } else if (goatsButton.HitTest (mousePos)) {
                    goatsButton.TextureToDisplay = goatsButton.UnpressedTexture;
                    Application.LoadLevel ("goatSelect");
                }
            }
            return true;
        }
        
        return false;
    }
    
    private bool ProcessTouchControl () {
        return false;
    }
}
