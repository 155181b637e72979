using UnityEngine;

public class EndController : MonoBehaviour
{
	public GUITexture quit;
	public GUITexture screen;
	
	// Private fields
	private MenuButton quitButton;

	// Audio
	private SoundEffectManager sfxManager;
	
	// Use this for initialization
	void Awake ()
	{
		// The quit button uses the rightButton textures.
		quitButton = new MenuButton (quit, "rightButton");
		sfxManager = SoundEffectManager.GetInstance ();
	}

	// Update is called once per frame
	void Update ()
	{
		ProcessMouseControl ();
	}

	/// <summary>
	/// Returns true on any frame with left button activity, whether or not the button was hit.
	/// </summary>
	private bool ProcessMouseControl ()
	{
		// The first click frame plays the sound and marks the press, so the held branch does not
		// play it again.
		if (Input.GetMouseButtonDown(0)) {
			// To make like easier, get the position of the mouse cursor as a 2d vector
			Vector2 position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			
			// If we're inside the button, we need to hit test
			if (quitButton.HitTest(position)) {
				
				// Play a sound if we have a sound manager
				if (sfxManager != null) {
					sfxManager.PlayButtonPress();
				}
				
				// Mark the button as pressed so that future passes don't include this frame
				quitButton.Press();
				quitButton.TextureToDisplay = quitButton.PressedTexture;
			}
			return true;
		} else if (Input.GetMouseButton(0)) {
			// To make like easier, get the position of the mouse cursor as a 2d vector
			Vector2 position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			
			// If we're inside the button, we need to hit test
			if (quitButton.HitTest(position)) {
				// If we weren't previously pressed, play the sound!
				if (!quitButton.isPressed) {
					
					// Play a sound if we have a sound manager
					if (sfxManager != null) {
						sfxManager.PlayButtonPress();
					}
					
					quitButton.Press();	
				}
				quitButton.TextureToDisplay = quitButton.PressedTexture;
				
			} else {
				quitButton.Release ();
				quitButton.TextureToDisplay = quitButton.UnpressedTexture;	
			}
			
			return true;
		} else if (Input.GetMouseButtonUp(0)) {
			Vector2 position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			
			//If we're inside the button, we need to hit test
			if (quitButton.HitTest(position)) {
				quitButton.TextureToDisplay = quitButton.UnpressedTexture;
				Application.LoadLevel ("mainMenu");
			}
			return true;
		}
		return false;
	}
}
