/*
 * Runs the goat selection screen: it builds one GoatButton per entry in the parallel goat arrays,
 * lets the player toggle up to four goats by tapping, and writes the picks to PlayerPrefs before
 * moving on to level select. Start must run its setup steps in order, because the lock flags and
 * levels feed the GoatButton constructors and LoadGoats needs the finished buttons to restore the
 * previous selection. Each frame, ProcessMouseControl moves buttons between pressed and unpressed
 * while the pointer is down and acts only on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoatSelectionController : MonoBehaviour {

	public int numberOfGoats = 10;
	public int numberOfSelections = 4;
	private GoatButton[] goatButtons;
	private MenuButton okButton;
    private List<MenuButton> menuButtons;
    
    // unity attributes
	public GUITexture ok;
	public Texture lockTexture;
    public Texture questionMarkTexture;
    public Texture empty;
	public GameObject[] goats;
    public TextMesh[] goatLabels;
    public GameObject[] selectedBorders;
    public TextMesh[] selectedText;
    public GameObject goatSelectNotification;
    public GameObject selectNotification;
    
    private GoatSelectionNotification goatSelectionNotification;
    private SelectGoatNotification selectGoatNotification;
    private bool[] goatLocked;
    private int[] goatLevels;
    public Color color;
    private MusicManager musicManager;
    private SoundEffectManager sfxManager;
    
    //these must be in order of appearance in goatSelect
    private string[] goatNames = new string[] {"Jeff", "Pepper", "Renzo", "Gunther", "Coach David", "Striker", "Nina", "Tommy", "Matt", "JP"};
    private GoatType[] goatTypes = new GoatType[] {GoatType.Standard, GoatType.Standard, GoatType.Shooter, GoatType.Standard, GoatType.Standard, GoatType.Lightning, GoatType.Firestarter, GoatType.Standard, GoatType.Standard, GoatType.Shooter};
    
    //initial setup
    private void Awake () {
        setupMusicManager();
        sfxManager = SoundEffectManager.GetInstance();  
    }
    
    private void setupMusicManager() {
        musicManager = MusicManager.GetInstance();
        if (musicManager != null) {
            musicManager.PlayMusic(MusicType.Menu);
        }
    }
    
	// Use this for initialization
	private void Start () {
        setupInitialLockValues();
        setupLockValues ();

        setupLevels();
        setupGoats ();
        
        setupMenuButtons();
        
        loadExplanation();

		LoadGoats ();
	}

    /*
     * Setup Goat Lock Values
     * 
     * Jeff should always be unlocked due to him being the one with a tutorial.
     * All other goat values are saved from past game completion
     */
    private void setupInitialLockValues () {
        // The key is the goat name plus "Lock", the same form setupLockValues reads. It is written
        // on every Start.
        PlayerPrefs.SetInt ((goatNames[0] + "Lock"), 1);
    }
 
    /*
     * Load goat lock values
     */
    private void setupLockValues () {
        goatLocked = new bool[numberOfGoats];
        for (int g = 0; g < goats.Length; g++) {
            // A missing key reads as 0, so a goat with no saved value starts locked; any non-zero
            // value unlocks it.
            if (PlayerPrefs.GetInt ((goatNames [g] + "Lock"), 0) == 0) {
                goatLocked [g] = true;
            } else {
                goatLocked [g] = false;
            }
        }
    }

    private void setupLevels () {
        goatLevels = new int[numberOfGoats];
        for (int n = 0; n < numberOfGoats; n++) {
            // The level is looked up by goat name and later used for both the tile label and the
            // texture paths.
            goatLevels[n] = GoatUtility.GetGoatLevel(goatNames[n]);
        }
    }
    
    /*
     * Initialize and setup goat buttons
     */
	private void setupGoats () {
        goatButtons = new GoatButton[numberOfGoats];
        for (int g = 0; g < numberOfGoats; g++) {
            
            // The lock flag and the level must already be filled in, because the constructor loads
            // the textures and paints the tile at once.
            goatButtons[g] = new GoatButton (goats[g], goatLabels[g], selectedBorders[g], selectedText[g], lockTexture, questionMarkTexture, goatLocked[g], goatNames[g], goatLevels[g], goatTypes[g]);
            
            goatButtons[g].setColor(color);
        }
    }

    private void setupMenuButtons () {
        okButton = new MenuButton(ok, "ok");
        menuButtons = new List<MenuButton>();
        
        menuButtons.Add(okButton);
    }

    private void loadExplanation () {
        int viewedGoatExplanation = PlayerPrefs.GetInt(PlayerPrefKeys.seenGoatExplanation, 0);
        // The explanation shows only while the stored flag is 0, and storing 1 makes later visits
        // skip it.
        if ( viewedGoatExplanation == 0) {
            GameObject goatSelectNotificationObject = Instantiate(goatSelectNotification) as GameObject;
            goatSelectionNotification = goatSelectNotificationObject.GetComponent<GoatSelectionNotification>();
            goatSelectionNotification.showNotification();
            PlayerPrefs.SetInt (PlayerPrefKeys.seenGoatExplanation, 1);
        }
    }
    
	// Update is called once per frame
	void Update () {
        ProcessMouseControl();
	}
    
    /*
     * Processes mouse input to change app state
     * 
     * Event Mouse Button Down:
     *     Detects if mouse has intersected a goat or menu button,
     *     sets texture to pressed
     * 
     * Event Mouse Button (Held):
     *     Unsets button textures if they were pressed but
     *     the finger is no longer over them
     *     
     * Event Mouse Button Up:
     *     Selects or deselects the touched goat, or saves
     *     the selection and continues when ok is touched
     *    
     * Returns:
     *    true: if mouseDown, holdDown or mouseUp
     *    false: otherwise
     */
    private bool ProcessMouseControl() {
        if (Input.GetMouseButtonDown(0)){
            // on mobile i don't believe the location of the camera
            // in unity matters
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // Only unlocked goats under the pointer turn pressed; selecting waits for the release.
            foreach (GoatButton gb in goatButtons) {
                if (gb.HitTest(mousePos) && !gb.IsLocked) {
                    gb.TextureToDisplay = gb.PressedTexture;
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
        }
        else if (Input.GetMouseButton(0)){
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            
            // While the pointer is held, an unlocked goat it has left returns to the unpressed
            // texture, even a selected one, whose border stays. A goat under the pointer shows
            // pressed only if it is not already selected.
            foreach (GoatButton gb in goatButtons) {
                if (!gb.HitTest(mousePos) && !gb.IsLocked) {
                    gb.TextureToDisplay = gb.UnpressedTexture;
                } else if (gb.HitTest(mousePos) && !gb.IsLocked && !gb.IsUsed) {
                    gb.TextureToDisplay = gb.PressedTexture;
                }
            }
            
            foreach (MenuButton mb in menuButtons){
                if (mb.HitTest(mousePos)){
                    // The click plays only on the change from released to pressed, so holding over
                    // a button does not repeat it every frame.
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
        }
        else if (Input.GetMouseButtonUp(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            foreach (GoatButton gb in goatButtons) {
                // A release toggles the goat. An unselected goat goes through SelectGoat, which
                // refuses once four are picked, and a selected goat is dropped. The texture
                // returns to unpressed in both cases.
                if (gb.HitTest (mousePos) && !gb.IsLocked) {
                    if (!gb.IsUsed) {
                        if (sfxManager != null) {
                            sfxManager.PlayGoatSelected();
                        }
                        SelectGoat(gb);
                        gb.TextureToDisplay = gb.UnpressedTexture;
                    } else {
                        DeselectGoat(gb);
                        gb.TextureToDisplay = gb.UnpressedTexture;
                    }
                }
            }
            
            // The ok check uses only the release position, so a press that starts elsewhere and
            // ends on ok still saves and leaves the screen.
            if (okButton.HitTest (mousePos)) {
                okButton.TextureToDisplay = okButton.UnpressedTexture;
                SaveGoats ();
                LoadLevel ();
            }
            
            return true;
        }
        
        return false;
    }

    private void SelectGoat (GoatButton goat) {
        if (IsSelectionAvailable ()) {
            goat.selectGoat();
        } 
    }
    
    private bool IsSelectionAvailable () {
        int count = 0;
        foreach (GoatButton g in goatButtons) {
            if (g.IsUsed) {
                count++;
            }
        }
        // Counts used goats across all buttons: with three picked the count is 3 and a fourth is
        // allowed; with four it is refused.
        if (count < 4) {
            return true;
        } else {
            return false;
        }
    }
    
    private void DeselectGoat (GoatButton goat) {
        goat.deselectGoat();
    }

    private void LoadLevel () {
        // Leaving needs at least one pick. Otherwise the notification prefab is spawned and the
        // player stays on this screen.
        if (NumberOfSelectedGoats() > 0) {
            Application.LoadLevel ("levelSelect");
        } else {
            //show notification that no goats were selected
            GameObject selectGoatNotificationObject = Instantiate(selectNotification) as GameObject;
            selectGoatNotification = selectGoatNotificationObject.GetComponent<SelectGoatNotification>();
            selectGoatNotification.showNotification();
        }
    }

    private int NumberOfSelectedGoats () {
        int count = 0;
        foreach (GoatButton g in goatButtons) {
            if (g.IsUsed) {
                count ++;
            }
        }
        return count;
    }

    private void SaveGoats () {
		int count = 0;

		// Picks fill the slots from 0 in button order, not in the order the goats were tapped.
		foreach (GoatButton g in goatButtons) {
			if (g.IsUsed) {
				string goatName = g.Name;
				PlayerPrefs.SetString (PlayerPrefKeys.selectedGoatIndexs[count], goatName);
                count ++;
			}
		}

        // The cascade fills the rest of the first four slots with "none". With two picks, count is
        // 2, so slot 2 and then slot 3 get "none" and count stops at 4. Each test sees the count
        // raised by the test before it, so every gap is covered.
        if (count == 0) {
            PlayerPrefs.SetString (PlayerPrefKeys.selectedGoatIndexs[count], "none");
            count ++;
        }
        if (count == 1) {
            PlayerPrefs.SetString (PlayerPrefKeys.selectedGoatIndexs[count], "none");
            count ++;
        }
        if (count == 2) {
            PlayerPrefs.SetString (PlayerPrefKeys.selectedGoatIndexs[count], "none");
            count ++;
        }
        if (count == 3) {
            PlayerPrefs.SetString (PlayerPrefKeys.selectedGoatIndexs[count], "none");
            count ++;
        }
	}

	private void LoadGoats () {
		string[] loadedGoats = new string[PlayerPrefKeys.selectedGoatIndexs.Length];
		
		// Each slot is read with "none" as the default, and "none" matches no goat name, so empty
		// or missing slots select nothing. Restoring goes through SelectGoat, so the four-goat
		// limit still applies.
		for (int s = 0; s < loadedGoats.Length; s++) {
			loadedGoats[s] = PlayerPrefs.GetString (PlayerPrefKeys.selectedGoatIndexs[s], "none");
			for (int g = 0; g < goatNames.Length; g++) {
				if (goatNames[g].Equals (loadedGoats[s])) {
					SelectGoat(goatButtons[g]);
					break;
				}
			}
		}
	}
}
