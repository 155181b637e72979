/*
 * Shows the goat placed in one party slot. selectGoat ties the slot to a GoatButton: it copies
 * that button's level, textures and label, marks both as used, and swaps the button's material
 * texture to its selected look. deselectGoat undoes the link and hides the slot. The slot is drawn
 * only while it is used. getSaveValue gives the linked button's name for saving.
 */
using UnityEngine;

public class SelectedGoatButton 
{
	protected GUITexture 	m_DisplayedTexture;
	protected GUIText		m_DisplayedText;
	protected bool 			m_IsUsed;
	protected Texture 		m_TextureToDisplay;
	protected string		m_TextToDisplay;

	protected Texture			m_UnpressedTexture;
	protected Texture			m_PressedTexture;
	protected Texture			m_SelectedTexture;

	// Use these to point to default instance of goat (use name to identify)
	protected int			m_Level;
	protected string 		m_Name;
	protected GoatType		m_Type;
	private GoatButton		m_GoatReference;
	private Shader			m_Shader;


	/// <summary>
	/// m_UnpressedTexture is still null here, so the TextureToDisplay setter keeps the old value
	/// and only redraws. Because m_IsUsed is false, the redraw hides the slot.
	/// </summary>
	public SelectedGoatButton(GUITexture displayedTexture, GUIText displayedText, string name, int level, GoatType type)
	{
		m_DisplayedTexture 	= displayedTexture;
		m_DisplayedText 	= displayedText;
		m_Name				= name;
		m_Level				= level;
		m_Type 				= type;
		m_TextToDisplay 	= "";
		m_IsUsed			= false;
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

	public Texture TextureToDisplay
	{
		get
		{
			return m_TextureToDisplay;
		}
		set
		{
			// A null texture is ignored, but the redraw still happens.
			if(value != null)
			{
				m_TextureToDisplay = value;
			}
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
			if(value != null)
			{
				m_TextToDisplay = value;
			}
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

	public Texture SelectedTexture
	{
		get
		{
			return m_SelectedTexture;
		}
		set
		{
			m_SelectedTexture = value;
		}
	}

	public int Level
	{
		get
		{
			return m_Level;
		}
		set
		{
			m_Level = value;
		}
	}
	
	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}
	
	public GoatType Type
	{
		get
		{
			return m_Type;
		}
		set
		{
			m_Type = value;
		}
	}

	public GoatButton GoatReference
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

	// Assignes this menugoat to new goat
	//sets variables equal to given goatbutton
	public void selectGoat(GoatButton goat)
	{
		m_IsUsed = true;
		m_GoatReference = goat;
		m_GoatReference.IsUsed = true;
		// Marks the chosen GoatButton on its own renderer material, in the "_MainTex" slot. This
		// is separate from the texture this slot displays.
		m_GoatReference.DisplayedTexture.renderer.material.SetTexture("_MainTex", m_GoatReference.SelectedTexture);
		
		m_Level = m_GoatReference.Level;
		m_PressedTexture = m_GoatReference.PressedTexture;
		m_UnpressedTexture = m_GoatReference.UnpressedTexture;
		TextureToDisplay = m_UnpressedTexture;
		TextToDisplay = m_GoatReference.TextToDisplay;
	}
	
	//sets variables to default
	public void deselectGoat()
	{
		// Requires a linked goat. m_IsUsed is cleared before TextToDisplay is assigned, so the
		// redraw that assignment triggers hides the slot. Level -1 marks the slot as empty.
		m_IsUsed = false;
		m_GoatReference.IsUsed = false;
		m_GoatReference.DisplayedTexture.renderer.material.SetTexture("_MainTex", m_GoatReference.UnpressedTexture);
		m_GoatReference = null;
		m_Level = -1;
		TextToDisplay = "";
	}

	/// <summary>
	/// Saves the linked GoatButton's name rather than m_Name, or "none" when the slot is empty.
	/// </summary>
	public string getSaveValue(){
		if(m_GoatReference != null)
			return m_GoatReference.Name;
		else 
			return "none";
	}

	public void setColor(Color color)
	{
		m_DisplayedText.material.color = color;
			
	}
	
	//sets variables on the texture and text to represnt what is in the menu.
	public void updateDisplay()
	{
		// A slot that is not in use has its texture and text disabled rather than blanked.
		if(m_IsUsed)
		{
			m_DisplayedTexture.enabled = true;
			m_DisplayedTexture.texture = m_TextureToDisplay;			
			m_DisplayedText.enabled = true;
			m_DisplayedText.text = m_TextToDisplay;			
		}
		else
		{
			m_DisplayedTexture.enabled = false;			
			m_DisplayedText.enabled = false;			
		}
	}
	
	//returns if a value is or isn't in texture
	public bool HitTest(Vector2 t)
	{
		return m_DisplayedTexture.HitTest(t);
	}
}
