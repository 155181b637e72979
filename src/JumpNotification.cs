/*
 * Shows a text panel with a tinted target graphic, hidden until showNotification runs. Unlike the
 * OK-button notifications, a left-button press over the visible target closes it at once, with a
 * click sound if a sound manager exists. There is no pressed texture or release step.
 */
using UnityEngine;

public class JumpNotification : TutorialNotification {
	
	public GUITexture background;
	public GUITexture target;
	public GUIText text;
	public Color color;
	public Color targetColor;
	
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
		this.target.enabled = false;
		this.isOkPressed = false;
		this.target.color = targetColor;
	}
	
	void Update ()
	{
		ProcessMouseControl ();
	}
	
	bool ProcessMouseControl()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector2 mousePos = new Vector2 (Input.mousePosition.x,  Input.mousePosition.y);
			// The enabled test ignores presses made before showNotification.
			if (this.target.HitTest (mousePos) && this.target.enabled) {
				if (this.sfxManager != null) {
					this.sfxManager.PlayButtonPress();
				}
				this.isOkPressed = true;
				CloseNotification();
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
		this.target.enabled = true;
	}
}
