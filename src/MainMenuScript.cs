/*
 * Runs the main menu: Start makes sure a sound-effect manager exists, then wraps the three GUI
 * textures in MenuButton objects kept in a list. Each frame Update reads the left mouse button. A
 * new click or a held press over a button shows its pressed texture and plays a sound. Releasing
 * over a button loads that button's scene. Update relies on the list and manager that Start sets
 * up, and each button's pressed state carries over between frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuScript : MonoBehaviour {
	
	public GUITexture	go;
	public GUITexture	howToPlay;
	public GUITexture	info;

	private 	MenuButton	goButton;
	private		MenuButton	howToPlayButton;
	private		MenuButton	infoButton;
	
	private	List<MenuButton>	menuButtons;
	
	// Backgound Music
    public GameObject 		backgroundMusic;
  
  	// Sound Effects  
    public GameObject soundEffects;
   
    private SoundEffectManager sfxManager;
	
	// Use this for initialization
	void Start () {
        setupSoundEffectManager();
		setupMenuButtons();
	}
	
	private void setupSoundEffectManager()
	{
		sfxManager = SoundEffectManager.GetInstance();
		if(sfxManager == null)
		{
			// With no manager found, the soundEffects object is instantiated and the lookup
			// repeated. sfxManager can still be null, so every play call checks it first.
			Instantiate(soundEffects);
			sfxManager = SoundEffectManager.GetInstance();
		}
	}
	
	private void setupMenuButtons()
	{
		goButton = new MenuButton(go, "go");
		howToPlayButton = new MenuButton(howToPlay, "howToPlay");
		infoButton = new MenuButton(info, "info");
		
		menuButtons = new List<MenuButton>();
		
		menuButtons.Add(goButton);
		menuButtons.Add(howToPlayButton);
		menuButtons.Add(infoButton);
	}
	
	// Update is called once per frame
	void Update () {
		ProcessMouseControl();
	}
	
	private bool ProcessMouseControl() {
		if(Input.GetMouseButtonDown(0)) {
			Vector2 hitPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			foreach(MenuButton button in menuButtons)
			{
				if(button.HitTest(hitPosition))
				{
					if(sfxManager != null)
					{
						sfxManager.PlayButtonPress();
					}
					
					button.Press();
					button.TextureToDisplay = button.PressedTexture;
				}
			}
 
			return true;
		} else if(Input.GetMouseButton(0)) {
			Vector2 hitPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			//prevent button from being spammed
			foreach(MenuButton button in menuButtons)
			{
				if(button.HitTest(hitPosition))
				{
					// Gating on isPressed stops the sound from repeating every frame while the
					// mouse is held. It plays again only after the button was released by dragging
					// off it.
					if(!button.isPressed)
					{
						button.Press();
						if(sfxManager != null)
						{
							sfxManager.PlayButtonPress();
						}
						
					}
					
					button.TextureToDisplay = button.PressedTexture;
				}
				else
				{
					button.Release();
					button.TextureToDisplay = button.UnpressedTexture;
				}
			}
 
			return true;
		} else if(Input.GetMouseButtonUp(0)) {
			Vector2 hitPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			// On release, only the first hit button in this order acts. Releasing elsewhere loads
			// nothing.
			if(goButton.HitTest(hitPosition))
			{
				goButton.TextureToDisplay = goButton.UnpressedTexture;
				
				Application.LoadLevel("levelSelect");
			}
			else if(howToPlayButton.HitTest(hitPosition))
			{
				howToPlayButton.TextureToDisplay = howToPlayButton.UnpressedTexture;
				PlayerPrefs.SetInt(PlayerPrefKeys.isFromLevel, 0);
				Application.LoadLevel("HowToPlay");
			}
			else if(infoButton.HitTest(hitPosition))
			{
				infoButton.TextureToDisplay = infoButton.UnpressedTexture;
				Application.LoadLevel("infoScreen");
			}

  			return true;
		}
		
		return false;
	}
}
