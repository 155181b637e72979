/*
 * Text panel with no input handling: it stays hidden until showNotification and closes only when
 * other code calls CloseNotification.
 */
using UnityEngine;

public class TreeNotification : TutorialNotification {
	
	public GUITexture background;
	public GUIText text;
	public Color color;

	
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
	}
	
	public override void showNotification ()
	{
		base.showNotification ();
		this.text.enabled = true;
		this.background.enabled = true;
	}
}
