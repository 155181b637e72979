/*
 * Binds one on-screen GUITexture and GUIText to a goat entry that can be locked, pressed,
 * unpressed or unknown. Only the TextureToDisplay and TextToDisplay setters push changes to the
 * screen, through updateDisplay. selectGoat copies another MenuGoat's textures and label into this
 * entry and marks both as used. deselectGoat resets the entry to its unknown texture and empty
 * text.
 */
using UnityEngine;

public class MenuGoat {
	private GUITexture m_DisplayedTexture;
	private GUIText m_DisplayedText;
	private bool m_IsUsed;
	private bool m_IsLocked;
	private Texture m_TextureToDisplay;
	private string m_TextToDisplay;

	private Texture m_UnpressedTexture;
	private Texture m_PressedTexture;
	private Texture m_UnknownTexture;
	private Texture m_LockedTexture;

	private MenuGoat m_GoatReference;

	/// <summary>
	/// The constructor ends by setting TextureToDisplay, which calls updateDisplay. Both GUI
	/// objects must therefore be non-null. A goat that starts locked shows the locked texture with
	/// its text hidden.
	/// </summary>
	public MenuGoat(GUITexture displayedTexture, GUIText displayedText, Texture unpressedTexture, Texture pressedTexture, Texture unknownTexture, Texture lockedTexture, bool isLocked, string textToDisplay)
	{
		m_DisplayedTexture 	= displayedTexture;
		m_DisplayedText 	= displayedText;
		m_UnpressedTexture 	= unpressedTexture;
		m_PressedTexture 	= pressedTexture;
		m_UnknownTexture 	= unknownTexture;
		m_LockedTexture 	= lockedTexture;
		m_IsLocked			= isLocked;
		m_TextToDisplay 	= textToDisplay;
		m_IsUsed 			= false;
		TextureToDisplay 	= m_UnpressedTexture;
	}

	public GUITexture DisplayedTexture
	{
		get
		{
			return m_DisplayedTexture;
		}
		set
		{
			m_DisplayedTexture = value;
		}
	}
	
	public GUIText DisplayedText
	{
		get
		{
			return m_DisplayedText;
		}
		set
		{
			m_DisplayedText = value;
		}
	}

	public bool IsUsed
	{
		get
		{
			return m_IsUsed;
		}
		set
		{
			m_IsUsed = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return m_IsLocked;
		}
		set
		{
			m_IsLocked = value;
		}
	}
	
	/// <summary>
	/// Setting this redraws. Setters such as IsLocked do not, so a lock change only shows at the
	/// next redraw.
	/// </summary>
	public Texture TextureToDisplay
	{
		get
		{
			return m_TextureToDisplay;
		}
		set
		{
			m_TextureToDisplay = value;
			updateDisplay();
		}
	}

	public string TextToDisplay
	{
		get
		{
			return m_TextToDisplay;
		}
		set
		{
			m_TextToDisplay = value;
			updateDisplay();
		}
	}
	
	public Texture UnpressedTexture
	{
		get
		{
			return m_UnpressedTexture;
		}
		set
		{
			m_UnpressedTexture = value;
		}
	}
	
	public Texture PressedTexture
	{
		get
		{
			return m_PressedTexture;
		}
		set
		{
			m_PressedTexture = value;
		}
	}

	public Texture UnknownTexture
	{
		get
		{
			return m_UnknownTexture;
		}
		set
		{
			m_UnknownTexture = value;
		}
	}

	public Texture LockedTexture
	{
		get
		{
			return m_LockedTexture;
		}
		set
		{
			m_LockedTexture = value;
		}
	}

	public MenuGoat GoatReference
	{
		get
		{
			return m_GoatReference;
		}
		set
		{
			m_GoatReference = value;
		}
	}

	public void setColor(Color color)
	{
		m_DisplayedText.material.color = color;
	}
	
	/// <summary>
	/// Locked overrides everything else. The locked texture is shown and the text is hidden
	/// whatever TextureToDisplay holds.
	/// </summary>
	public void updateDisplay()
	{
		if(m_IsLocked)
		{
			m_DisplayedTexture.texture = m_LockedTexture;
			m_DisplayedText.enabled = false;
		}
		else
		{
			m_DisplayedTexture.texture = m_TextureToDisplay;
			m_DisplayedText.enabled = true;
			m_DisplayedText.text = m_TextToDisplay;
		}
	}
	
	public bool HitTest(Vector2 t)
	{
		return m_DisplayedTexture.HitTest(t);
	}

	/// <summary>
	/// The textures are copied before TextureToDisplay is set, so the redraw uses the chosen goat's
	/// unpressed texture. The TextToDisplay assignment then redraws again with its label.
	/// </summary>
	public void selectGoat(MenuGoat goat)
	{
		m_IsUsed = true;
		m_GoatReference = goat;
		m_GoatReference.IsUsed = true;
		m_PressedTexture = m_GoatReference.PressedTexture;
		m_UnpressedTexture = m_GoatReference.UnpressedTexture;
		TextureToDisplay = m_UnpressedTexture;
		TextToDisplay = m_GoatReference.TextToDisplay;
	}

	/// <summary>
	/// Requires a selected goat, because GoatReference is used before it is cleared. Both the
	/// pressed and unpressed textures fall back to the unknown texture.
	/// </summary>
	public void deselectGoat()
	{
		m_IsUsed = false;
		m_GoatReference.IsUsed = false;
		m_GoatReference = null;
		m_PressedTexture = m_UnknownTexture;
		m_UnpressedTexture = m_UnknownTexture;
		TextureToDisplay = m_UnpressedTexture;
		TextToDisplay = "";
	}
}
