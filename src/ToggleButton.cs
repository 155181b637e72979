/*
 * Button that keeps two flags, isOn and isPressed; DisplayTexture maps them to one of four
 * textures loaded from "Menu/" plus the name. Switch, Press and Release only change flags, so a
 * caller redraws by assigning TextureToDisplay = DisplayTexture(). Assigning TextureToDisplay
 * pushes the texture to the GUITexture at once.
 */
using UnityEngine;

public class ToggleButton  {
	
	public bool isPressed = false;
	public bool isOn = false;
	private GUITexture m_DisplayedTexture;
	private Texture m_TextureToDisplay;
	private Texture m_UnpressedOnTexture;
	private Texture m_PressedOnTexture;
	private Texture m_UnpressedOffTexture;
	private Texture m_PressedOffTexture;
	
	public ToggleButton (GUITexture displayedTexture, string name, bool on)
	{
		isOn = on;
		m_DisplayedTexture = displayedTexture;
		LoadTextures (name);
		// isOn is set before this call and isPressed starts false, so the first image is the
		// unpressed On or Off texture.
		TextureToDisplay = DisplayTexture ();
	}

	public GUITexture DisplayedTexture {
		get {
			return m_DisplayedTexture;
		}
		
		set {
			m_DisplayedTexture = value;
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

	public Texture UnpressedOnTexture {
		get {
			return m_UnpressedOnTexture;
		}
		
		set {
			m_UnpressedOnTexture = value;
		}
	}

	public Texture PressedOnTexture {
		get {
			return m_PressedOnTexture;
		}
		
		set {
			m_PressedOnTexture = value;
		}
	}
	
	public Texture UnpressedOffTexture {
		get {
			return m_UnpressedOffTexture;
		}
		
		set {
			m_UnpressedOffTexture = value;
		}
	}

	public Texture PressedOffTexture {
		get {
			return m_PressedOffTexture;
		}
		
		set {
			m_PressedOffTexture = value;
		}
	}
	
	public void updateDisplay() {
		m_DisplayedTexture.texture = m_TextureToDisplay;
	}
	
	public bool HitTest(Vector2 t) {
		return m_DisplayedTexture.HitTest(t);
	}
	
	private void LoadTextures(string name) {
		string basePath = "Menu/" + name;
		// The name "music" loads "Menu/musicOnUnpressed", "Menu/musicOnPressed",
		// "Menu/musicOffUnpressed" and "Menu/musicOffPressed".
		m_UnpressedOnTexture = (Texture) Resources.Load(basePath + "OnUnpressed");
		m_PressedOnTexture = (Texture) Resources.Load(basePath + "OnPressed");
		m_UnpressedOffTexture = (Texture) Resources.Load(basePath + "OffUnpressed");
		m_PressedOffTexture = (Texture) Resources.Load(basePath + "OffPressed");
	}
	
	public void Press ()
	{
		isPressed = true;
	}
	
	public void Release () 
	{
		isPressed = false;
	}
	
	public void Switch () 
	{
		// Flips isOn only; the image stays the same until TextureToDisplay is assigned again.
		if (isOn) 
		{
			isOn = false;
		} else 
		{
			isOn = true;
		}
	}
	
	public Texture DisplayTexture () 
	{
		// isOn picks the On or Off pair and isPressed picks within it: on and pressed gives
		// PressedOn, off and not pressed gives UnpressedOff.
		if (isOn) 
		{
			if (isPressed) 
			{
				return m_PressedOnTexture;
			} else 
			{
				return m_UnpressedOnTexture;
			}
		} else 
		{
			if (isPressed)
			{
				return m_PressedOffTexture;
			} else 
			{
				return m_UnpressedOffTexture;
			}
		}
		
		
	}
}
