/*
 * Presents a hidden text panel with an OK button. showNotification reveals it, and releasing the
 * left mouse button over OK dismisses it. Awake tints the text and hides all three parts, and
 * Update then polls the mouse every frame. While the button is held, its texture shows pressed
 * over OK and unpressed off it. Closing runs the base CloseNotification, which raises
 * NotificationClosed and destroys the object.
 */
using UnityEngine;

public class EndNotification : TutorialNotification {

	public GUITexture background;
	public GUITexture okButton;
	public GUIText text;
	public Color color;

	/// <summary>
	/// Set while a press sits over the button, so holding it plays the click only once rather than
	/// every frame.
	/// </summary>
	bool isOkPressed;

	protected override void Awake()
	{
		base.Awake ();
		setupObjects ();
	}

	void setupObjects()
	{
		this.text.material.color = color;
		this.text.enabled = false;
		this.background.enabled = false;
		this.okButton.enabled = false;
		this.isOkPressed = false;
	}
	
	void Update ()
	{
		ProcessMouseControl ();
	}

	bool ProcessMouseControl()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector2 mousePos = new Vector2 (Input.mousePosition.x,  Input.mousePosition.y);
			if (this.okButton.HitTest (mousePos) && this.okButton.enabled) {
				if (this.sfxManager != null) {
					this.sfxManager.PlayButtonPress();
				}
				this.isOkPressed = true;
				this.okButton.guiTexture.texture = (Texture) Resources.Load ("Menu/okPressed");
			}
			return true;
		} else if (Input.GetMouseButton (0)) {
			Vector2 mousePos = new Vector2 (Input.mousePosition.x,  Input.mousePosition.y);
			if (this.okButton.HitTest (mousePos) && this.okButton.enabled) {
				if (!isOkPressed) {
					if (this.sfxManager != null) {
						this.sfxManager.PlayButtonPress();
					}
					this.isOkPressed = true;
				}
				this.okButton.guiTexture.texture = (Texture) Resources.Load ("Menu/okPressed");
			} else {
				this.isOkPressed = false;
				this.okButton.guiTexture.texture = (Texture) Resources.Load ("Menu/okUnpressed");
			}
			return true;
		} else if (Input.GetMouseButtonUp (0)) {
			// Only the release position is tested, so a press begun off the button still closes
			// the panel when released on it.
			Vector2 mousePos = new Vector2 (Input.mousePosition.x,  Input.mousePosition.y);
			if (this.okButton.HitTest (mousePos) && this.okButton.enabled) {
				this.okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okUnpressed");
				CloseNotification();
			} else {
				this.okButton.guiTexture.texture = (Texture)Resources.Load("Menu/okUnpressed");
			}
			return true;
		} else {
			return false;
		}
	}

	public override void showNotification ()
	{
		base.showNotification ();
		this.text.enabled = true;
		this.background.enabled = true;
		this.okButton.enabled = true;
	}
}
