/*
 * Drives the info screen: a set of GUITexture buttons that open external pages in the browser or
 * return to the main menu, with press feedback and a click sound. Start sets up the sound manager,
 * the button list and the text colours. Update then runs ProcessMouseControl every frame, which
 * tracks the pressed state while the pointer is down and acts on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoScreenController : MonoBehaviour {

    public GUITexture websiteTexture;
    public GUITexture twitterTexture;
    public GUITexture facebookTexture;
    public GUITexture briveniaTexture;
    public GUITexture backTexture;
    public GUITexture resetTexture;
    public GUIText websiteText;
    public GUIText socialMediaText;
    public GUIText briveniaText;
    public Color color;
    
    private MenuButton websiteButton;
    private MenuButton twitterButton;
    private MenuButton facebookButton;
    private MenuButton briveniaButton;
    private MenuButton backButton;
    private MenuButton resetButton;
    private List<MenuButton> menuButtons;
    
    public GameObject soundEffects;
    private SoundEffectManager sfxManager;
    
    private void Start () {
        setupSoundEffectManager();
        setupMenuButtons();
        setupText();
    }
    
    private void setupSoundEffectManager () {
        sfxManager = SoundEffectManager.GetInstance();
        // If no sound manager exists yet, the soundEffects prefab is spawned and the lookup is
        // repeated, so later presses can play the click.
        if (sfxManager == null) {
            Instantiate(soundEffects);
            sfxManager = SoundEffectManager.GetInstance ();
        }
    }
    
    private void setupMenuButtons () {
        websiteButton = new MenuButton(websiteTexture, "info");
        facebookButton = new MenuButton(facebookTexture, "info");
        briveniaButton = new MenuButton(briveniaTexture, "brivenia");
        backButton = new MenuButton(backTexture, "back");
        
        // Only buttons in this list get pressed and released feedback while the pointer is down.
        menuButtons = new List<MenuButton>();
        
        menuButtons.Add(websiteButton);
        menuButtons.Add(facebookButton);
        menuButtons.Add(briveniaButton);
        menuButtons.Add(backButton);
    }
    
    private void setupText () {
        websiteText.material.color = color;
        socialMediaText.material.color = color;
        briveniaText.material.color = color;
    }
    
	// Update is called once per frame
	void Update () {
        ProcessMouseControl();
    }
    
    private bool ProcessMouseControl() {
        // Returns true whenever the pointer went down, is held or was released this frame; Update
        // ignores the value.
        if (Input.GetMouseButtonDown(0)){
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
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
            foreach (MenuButton mb in menuButtons){
                if (mb.HitTest(mousePos)){
                    // The click plays only when a button turns pressed, not on every frame the
                    // pointer stays on it.
                    if (!mb.isPressed) {
                        mb.Press();
                        if (sfxManager != null) {
                            sfxManager.PlayButtonPress();
                        }
                    }
                    mb.TextureToDisplay = mb.PressedTexture;
                } else {
                    // Moving off a button while still pressing releases it and restores its
                    // texture.
                    mb.Release();
                    mb.TextureToDisplay = mb.UnpressedTexture;
                }
            }
            return true;
        } else if (Input.GetMouseButtonUp(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // The release checks the buttons in this order and acts only on the first hit. A
            // release over none of them changes nothing.
            if (websiteButton.HitTest(mousePos)) {
                websiteButton.TextureToDisplay = websiteButton.UnpressedTexture;
                Application.OpenURL ("http://www.goats-game.example");
            } else if (facebookButton.HitTest(mousePos)) {
                facebookButton.TextureToDisplay = facebookButton.UnpressedTexture;
                Application.OpenURL ("http://social.example/pages/goats-game");
            } else if (briveniaButton.HitTest (mousePos)) {
                briveniaButton.TextureToDisplay = briveniaButton.UnpressedTexture;
                Application.OpenURL ("http://www.designer.example");
            } else if (backButton.HitTest (mousePos)) {
                backButton.TextureToDisplay = backButton.UnpressedTexture;
                Application.LoadLevel ("mainMenu");
            }
            return true;
        }
        
        return false;
    }
}
