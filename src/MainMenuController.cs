/*
 * Runs the main menu. Start reuses the music and sound-effect managers, or creates them from
 * prefabs, starts the menu music, and wraps the menu textures in button objects. Each frame, mouse
 * input is polled unless a how-to-play load has begun. Pressing or holding shows pressed textures
 * and plays the press sound. Releasing over a button loads its scene or toggles the music.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuController : MonoBehaviour {

	public GUITexture go;
	public GUITexture howToPlay;
	public GUITexture info;
	public GUITexture mute;

	private MenuButton goButton;
	private MenuButton howToPlayButton;
	private MenuButton infoButton;
	private List<MenuButton> menuButtons;
	private ToggleButton musicButton;
	/// <summary>
	/// Set only by LoadHowToPlay. Once it is true, Update stops handling input, so a second click
	/// cannot start another load.
	/// </summary>
	private bool loading;

	public GameObject music;
	public GameObject soundEffects;
	public GameObject loadingNotification;

	private MusicManager 		musicManager;
	private SoundEffectManager  sfxManager;


	// Use this for initialization
	void Start () {
		setupMusicManager();
		setupSoundEffectManager();
		setupMenuButtons();
		loading = false;
	}

	/// <summary>
	/// The prefab is instantiated only when GetInstance finds nothing, and then the instance is
	/// looked up again. Returning to the menu therefore reuses a manager that already exists.
	/// </summary>
	private void setupMusicManager()
	{
		musicManager = MusicManager.GetInstance();
		
		if(musicManager == null)
		{
			Object.Instantiate(music);
			musicManager = MusicManager.GetInstance();
		}
		musicManager.PlayMusic(MusicType.Menu);
	}

	private void setupSoundEffectManager()
	{
		// The sound manager may stay null, so every use of it is null-checked.
		sfxManager = SoundEffectManager.GetInstance();
		
		if(sfxManager == null)
		{
			Object.Instantiate(soundEffects);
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

		// The toggle starts as the opposite of the muted state. This reads musicManager, so Start
		// must set up music before it sets up the buttons.
		musicButton = new ToggleButton(mute, "music", !musicManager.IsMuted());
	}
	
	// Update is called once per frame
	void Update () {
		if(!loading)
		{
			ProcessMouseControl();
		}
	}

	// Returns true if the mouse button was pressed, held or released
	private bool ProcessMouseControl()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// Every menu button under the pointer is pressed. Buttons that do not overlap act on
			// their own.
			foreach(MenuButton menuButton in menuButtons)
			{
				if(menuButton.HitTest(mousePos))
				{
					if(sfxManager != null)
					{
						sfxManager.PlayButtonPress();
					}
					menuButton.Press();
					menuButton.TextureToDisplay = menuButton.PressedTexture;
				}
			}

			if(musicButton.HitTest(mousePos))
			{
				if(sfxManager != null)
				{
					sfxManager.PlayButtonPress();
				}
				musicButton.Press();
				musicButton.TextureToDisplay = musicButton.DisplayTexture();
			}
			return true;
		}
		else if(Input.GetMouseButton(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			foreach(MenuButton menuButton in menuButtons)
			{
				if(menuButton.HitTest(mousePos))
				{ 
					// Press and the sound happen only when the pointer first enters a button
					// during a hold, not on every frame the hold lasts.
					if(!menuButton.isPressed)
					{
						menuButton.Press ();
						if(sfxManager != null)
						{
							sfxManager.PlayButtonPress();
						}
					}
					
					menuButton.TextureToDisplay = menuButton.PressedTexture;
				}
				else
				{
					// Buttons not under the pointer are released on every held frame, so sliding
					// off a button cancels its pressed look.
					menuButton.Release();
					menuButton.TextureToDisplay = menuButton.UnpressedTexture;
				}
			}
			
			if(musicButton.HitTest(mousePos))
			{
				if(!musicButton.isPressed)
				{
					musicButton.Press ();
					if(sfxManager != null)
					{
						sfxManager.PlayButtonPress();
					}
				}
				
				musicButton.TextureToDisplay = musicButton.DisplayTexture();
			}
			else
			{
				musicButton.Release();
				musicButton.TextureToDisplay = musicButton.DisplayTexture();
			}
			return true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			// Only the first button hit, checked in the order go, howToPlay, info, music, acts on
			// release.
			if(goButton.HitTest(mousePos))
			{
				goButton.TextureToDisplay = goButton.UnpressedTexture;
				// A missing seenHowToPlay key reads as -1. A player with no saved value is sent to
				// the how-to-play scene first, and otherwise straight to levelSelect.
				if(PlayerPrefs.GetInt(PlayerPrefKeys.seenHowToPlay, -1) < 0)
				{
					//bring to howToPlay because it's their first time
					LoadHowToPlay();
				}
				else
				{
					Application.LoadLevel("levelSelect");
				}
			}
			else if(howToPlayButton.HitTest(mousePos))
			{
				LoadHowToPlay();
			}
			else if(infoButton.HitTest(mousePos))
			{	
				infoButton.TextureToDisplay = infoButton.UnpressedTexture;
				Application.LoadLevel("infoScreen");
			}
			else if(musicButton.HitTest(mousePos))
			{
				// Switch flips the toggle state before Release, so DisplayTexture shows the new
				// state. The music manager's mute is flipped to match.
				musicButton.Switch ();
				musicButton.Release();
				musicButton.TextureToDisplay = musicButton.DisplayTexture();
				musicManager.ToggleMute(MusicType.Menu);
			}
			return true;
		}
		
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Blocks further input, shows a loading notification, and stores "Jeff" in the first
	/// selected-goat slot and 1 under isFromLevel. After that it loads the HowToPlay scene.
	/// </summary>
	private void LoadHowToPlay()
	{
		loading = true;
		GameObject g = Instantiate(loadingNotification, Vector3.zero, Quaternion.identity) as GameObject;
		LoadingNotification n = g.GetComponent<LoadingNotification>();
		n.showNotification();

		//load HowToPlay
		PlayerPrefs.SetString(PlayerPrefKeys.selectedGoatIndexs[0], "Jeff");
		PlayerPrefs.SetInt(PlayerPrefKeys.isFromLevel, 1);
		Application.LoadLevel("HowToPlay");
	}
}
