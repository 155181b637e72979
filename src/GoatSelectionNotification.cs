/*
 * A notification panel whose text, label, background and OK button stay hidden until
 * showNotification reveals them. Update polls the left mouse button every frame and moves the OK
 * button between its pressed and unpressed textures. Releasing the button while over the OK button
 * closes the panel.
 */
using UnityEngine;

public class GoatSelectionNotification : Notification {

	public GUITexture background;
	public GUITexture okButton;
	public GUIText text;
	public GUIText label;
	public Color color;
	public LevelUpNotificationParameters parameters;

	/// <summary>
	/// Records whether the press sound has already played for the current hold. Dragging off the
	/// button clears it, so dragging back on plays the sound again.
	/// </summary>
	private bool isOkPressed;

	protected override void Awake()
	{
		base.Awake();
		setupObjects();
	}

	/// <summary>
	/// Called from Awake, so the panel is tinted and hidden before anything can show it.
	/// </summary>
	private void setupObjects()
	{
		text.material.color = color;
		text.enabled = false;
		label.material.color = color;
		label.enabled = false;
		background.enabled = false;
		okButton.enabled = false;
		isOkPressed = false;
	}
	
	// Update is called once per frame
	void Update () {
		ProcessMouseControl();
	}
	
	
	/// <summary>
	/// Down is checked before held. On the frame of the press only the first branch runs, and the
	/// held branch takes over from the next frame. Update ignores the return value.
	/// </summary>
	private bool ProcessMouseControl()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				
			// The enabled check stops clicks on the hidden button from doing anything until
			// showNotification runs.
			if(okButton.HitTest(mousePos) && okButton.enabled == true)
			{
				
				if(sfxManager != null)
				{
					sfxManager.PlayButtonPress();
				}
				isOkPressed = true;
				okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okPressed");
				
			}
			return true;
		}
		else if(Input.GetMouseButton(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			if(okButton.HitTest(mousePos) && okButton.enabled == true)
			{
				if(!isOkPressed)
				{
					if(sfxManager != null)
					{
						sfxManager.PlayButtonPress();
					}
					isOkPressed = true;
				}	
				okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okPressed");
				
			}
			else
			{
				isOkPressed = false;
				okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okUnpressed");
			}
			return true;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			
		
			// A release over the button closes the panel. A release anywhere else only restores
			// the unpressed texture.
			if(okButton.HitTest(mousePos)  && okButton.enabled == true)
			{	
				CloseNotification();
			}
			else
			{
				okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okUnpressed");
			}
			
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// The base class runs first, and then the four hidden elements are turned on.
	/// </summary>
	public override void showNotification ()
	{
		base.showNotification ();
		text.enabled = true;
		label.enabled = true;
		background.enabled = true;
		okButton.enabled = true;
	}
}
