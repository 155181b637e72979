/*
 * Wraps one goat tile on the selection screen: a textured quad, its label, a selection border and
 * a selection caption, all driven by the owning controller. The constructor loads the goat's state
 * textures from Resources by name and level, gives the quad a cutout shader and paints the
 * unpressed state. Setting TextureToDisplay or TextToDisplay repaints through updateDisplay, while
 * selectGoat and deselectGoat switch the border and caption renderers directly and record the
 * choice in m_IsUsed. A locked tile shows only the lock texture.
 */
using UnityEngine;

public class GoatButton
{
    // attributes
    protected GameObject m_DisplayedTexture;
    protected GameObject m_SelectedBorder;
    protected TextMesh m_SelectedText;
    protected TextMesh m_DisplayedText;
    
    /// <summary>
    /// True while the goat is in the current selection; the controller counts and saves goats by
    /// this flag. Setting it through IsUsed does not repaint.
    /// </summary>
    protected bool m_IsUsed;
    protected bool m_IsLocked;
	
    protected Texture  m_TextureToDisplay;
    protected string   m_TextToDisplay;
    
    protected Texture m_UnpressedTexture;
    protected Texture m_PressedTexture;
    protected Texture m_SelectedTexture;
    protected Texture m_UnknownTexture;
    protected Texture m_LockedTexture;
    
    protected int m_Level;
    protected string m_Name;
    
    protected GoatType m_Type;
    
    private Shader m_Shader;
    
    #region Constructor
    public GoatButton(GameObject displayedTexture, TextMesh displayedText, GameObject selectedBorder, TextMesh selectedText, Texture lockedTexture, Texture unknownTexture, bool isLocked, string name, int level, GoatType type)
    {
        this.m_DisplayedTexture = displayedTexture;
        this.m_DisplayedText = displayedText;
        this.m_SelectedBorder = selectedBorder;
        this.m_SelectedText = selectedText;
        
        this.m_UnknownTexture = unknownTexture;
        this.m_LockedTexture = lockedTexture;
        this.m_IsLocked = isLocked;
        
        this.m_Name = name;
        this.m_Level = level;
        this.m_Type = type;
        
        // The label is the name and, on a second line, the level and the GoatType member name,
        // such as "Level 3 Shooter". It is stored in the field only, so nothing is drawn until the
        // TextureToDisplay assignment below.
        this.m_TextToDisplay = name + "\nLevel " + level + " " + type;
        
        //setup alpha shader
        m_Shader = Shader.Find("Transparent/Cutout/Diffuse");
        m_DisplayedTexture.renderer.material.shader = m_Shader;
        
        m_IsUsed = false;
        
        // Textures must be loaded before the TextureToDisplay assignment, because its setter calls
        // updateDisplay, which also reads m_IsUsed and m_IsLocked set above.
        setUpTextures(name, level);
        TextureToDisplay = m_UnpressedTexture;
    }
    #endregion
    
    #region Accessors
    public GameObject DisplayedTexture
    {
        get { return m_DisplayedTexture; }
        set { this.m_DisplayedTexture = value; }
    }

    public GameObject SelectedBorder
    {
        get { return m_SelectedBorder; }
        set { this.m_SelectedBorder = value; }
    }

    public TextMesh SelectedText
    {
        get { return m_SelectedText; }
        set { this.m_SelectedText = value; }
    }

    public TextMesh DisplayedText
    {
        get { return m_DisplayedText; }
        set { this.m_DisplayedText = value; }
    }

    public bool IsUsed
    {
        get { return m_IsUsed; }
        set { this.m_IsUsed = value; }
    }

    public bool IsLocked
    {
        get { return m_IsLocked; }
        set { this.m_IsLocked = value; }
    }

    public Texture TextureToDisplay
    {
        get { return m_TextureToDisplay; }
        // Every assignment repaints the whole tile, so callers can swap the pressed and unpressed
        // textures without calling updateDisplay themselves.
        set {
            this.m_TextureToDisplay = value;
            updateDisplay();
        }
    }
    
    public string TextToDisplay
    {
        get { return m_TextToDisplay; }
        set {
            this.m_TextToDisplay = value;
            updateDisplay();
        }
    }

    public Texture UnpressedTexture
    {
        get { return m_UnpressedTexture; }
        set { this.m_UnpressedTexture = value; }
    }

    public Texture PressedTexture
    {
        get { return m_PressedTexture; }
        set { this.m_PressedTexture = value; }
    }

    public Texture SelectedTexture
    {
        get { return m_SelectedTexture; }
        set { this.m_SelectedTexture = value; }
    }

    public Texture UnknownTexture
    {
        get { return m_UnknownTexture; }
        set { this.m_UnknownTexture = value; }
    }

    public Texture LockedTexture
    {
        get { return m_LockedTexture; }
        set { this.m_LockedTexture = value; }
    }

    public int Level
    {
        get { return m_Level; }
        set { this.m_Level = value; }
    }

    public string Name
    {
        get { return m_Name; }
        set { this.m_Name = value; }
    }

    public GoatType Type
    {
        get { return m_Type; }
        set { this.m_Type = value; }
    }
    #endregion

    public void setColor (Color color)
    {
        m_DisplayedText.renderer.material.color = color;
        m_SelectedText.renderer.material.color = color;
    }

    /// <summary>
    /// The lock flag overrides everything else. Otherwise the chosen texture and label show, and
    /// the border and caption follow m_IsUsed, so a selected goat stays outlined when its texture
    /// changes.
    /// </summary>
    public void updateDisplay () {
        if (m_IsLocked) {
            m_DisplayedTexture.renderer.material.SetTexture("_MainTex", m_LockedTexture);
            m_DisplayedText.renderer.enabled = false;
            m_SelectedBorder.renderer.enabled = false;
            m_SelectedText.renderer.enabled = false;
        } else {
            m_DisplayedTexture.renderer.material.SetTexture("_MainTex", m_TextureToDisplay);
            m_DisplayedText.renderer.enabled = true;
            m_DisplayedText.text = m_TextToDisplay;
            
            if (m_IsUsed) {
                m_SelectedBorder.renderer.enabled = true;
                m_SelectedText.renderer.enabled = true;
            } else {
                m_SelectedBorder.renderer.enabled = false;
                m_SelectedText.renderer.enabled = false;
            }
        }
    }

    /*
     * Tests if vector point intersects goat button
     * 
     * Returns:
     *    True if point intersects
     *    False otherwise
     */
    public bool HitTest(Vector2 t) {
        // Only the quad's collider is tested, not the lock state, so callers combine this with
        // IsLocked.
        if (GoatUtility.RaycastIntersectsCollider(t, m_DisplayedTexture.renderer.collider)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Paths join the name, the level and the state with no separator, so a goat named N at level 2
    /// loads "N2Unpressed", "N2Pressed" and "N2Selected". A resource that is not found leaves its
    /// field null.
    /// </summary>
    private void setUpTextures (string name, int level)
    {
        string goatLevel = name + level;

        m_UnpressedTexture = Resources.Load (goatLevel+"Unpressed") as Texture;
        m_PressedTexture = Resources.Load (goatLevel+"Pressed") as Texture;
        m_SelectedTexture = Resources.Load (goatLevel+"Selected") as Texture;
    }

    /// <summary>
    /// Shows the border and caption without repainting the texture or label, and marks the goat
    /// used. The controller's SelectGoat applies the four-goat limit before calling this.
    /// </summary>
    public void selectGoat() {
        m_SelectedBorder.renderer.enabled = true;
        m_SelectedText.renderer.enabled = true;
        m_IsUsed = true;
    }

    /// <summary>
    /// Hides the border and caption and clears m_IsUsed, so the goat no longer counts toward the
    /// limit or gets saved.
    /// </summary>
    public void deselectGoat () {
        m_SelectedBorder.renderer.enabled = false;
        m_SelectedText.renderer.enabled = false;
        m_IsUsed = false;
    }
}
