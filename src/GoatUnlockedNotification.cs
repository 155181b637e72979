/*
 * A notification that reports an unlocked goat. It has a picture and a message built by
 * setupNotification, and everything stays hidden until showNotification enables it. Update polls
 * the left mouse button each frame. Pressing or holding over the OK button shows its pressed
 * texture and plays the press sound once per entry onto the button. Releasing over the button
 * calls CloseNotification.
 */
using UnityEngine;

public class GoatUnlockedNotification : Notification {
	
	public GUITexture background;
	public GUITexture picture;
	public GUITexture okButton;
	public GUIText text;
	public GUIText label;
	public Color color;
	public GoatUnlockedNotificationParameters parameters;

	/// <summary>
	/// This is true while the pointer has stayed on the button during a hold. Clearing it when the
	/// pointer leaves makes the next entry play the press sound again.
	/// </summary>
	private bool isOkPressed;
	
	protected override void Awake()
	{
		base.Awake();
		setupObjects();
	}
	
	/// <summary>
	/// Runs from Awake, so every element is hidden until showNotification.
	/// </summary>
	private void setupObjects()
	{
		text.material.color = color;
		text.enabled = false;
		label.material.color = color;
		label.enabled = false;
		background.enabled = false;
		picture.enabled = false;
		okButton.enabled = false;
		isOkPressed = false;
	}
	
	// Update is called once per frame
	void Update () {
		ProcessMouseControl();
	}
	
	
	private bool ProcessMouseControl()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			
			// Clicks do nothing while the button is disabled, which means before showNotification.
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
			
				
				// A release off the button does not change the texture here. The held branch
				// already set the unpressed texture when the pointer left.
				if(okButton.HitTest(mousePos)  && okButton.enabled == true)
				{	
					CloseNotification();
				}
				
			
			
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Builds the message from the parameters and also keeps them in the parameters field. For
	/// goatName "Jeff" with inParty true, the text starts "Jeff has joined\n your party!\n" and
	/// continues with the sentence saying the goat was added automatically. If the goat is not in
	/// the party, the text instead says the party is full and ends with the goat's name. Setting
	/// the text does not show it.
	/// </summary>
	public void setupNotification(GoatUnlockedNotificationParameters p)
	{
		parameters = p;
		string t = p.goatName + " has joined\n your party!\n";
		if(parameters.inParty)
		{
			//the party wasn't full, so they joined. simple enough
			t += "Your goat has been\nautomatically added\nto your party in the\ngoat selection screen.";
		}
		else
		{
			//Alert Player that they can add them manually
			t += "Your party is full\n right now, but you can\n go to the selection\n screen to add\n"+p.goatName;
		}
		text.text = t;
	}
	
	public override void showNotification ()
	{
		base.showNotification ();
		text.enabled = true;
		label.enabled = true;
		background.enabled = true;
		picture.enabled = true;
		okButton.enabled = true;
	}
}
