/*
 * Wraps a GUITexture as a two-state button whose pressed and unpressed textures are loaded from
 * Resources under "Menu/". Assigning TextureToDisplay pushes it to the GUITexture straight away.
 * Press and Release only set the flag, and HitTest passes a screen point to GUITexture.HitTest.
 */
using UnityEngine;

public class MenuButton {
	
	public bool isPressed = false;
	private GUITexture m_DisplayedTexture;
	private Texture m_TextureToDisplay;
	private Texture m_UnpressedTexture;
	private Texture m_PressedTexture;
	
	public MenuButton (GUITexture displayedTexture, string name)
	{
		m_DisplayedTexture = displayedTexture;
		LoadTextures (name);
		TextureToDisplay = m_UnpressedTexture;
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
	
	public void updateDisplay() {
		m_DisplayedTexture.texture = m_TextureToDisplay;
	}
	
	public bool HitTest(Vector2 t) {
		return m_DisplayedTexture.HitTest(t);
	}
	
	private void LoadTextures(string name) {
		// The name "rightButton" loads "Menu/rightButtonUnpressed" and "Menu/rightButtonPressed".
		string basePath = "Menu/" + name;
		// When no asset exists at a path, Resources.Load returns null and the texture stays null.
		m_UnpressedTexture = (Texture) Resources.Load(basePath + "Unpressed");
		m_PressedTexture = (Texture) Resources.Load(basePath + "Pressed");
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
