using UnityEngine;

[RequireComponent (typeof(ObjectLabel))]
public class PointIndicator : MonoBehaviour {
		
	public Vector3 StartingPosition;
	public string damageAmount;
	public Color fontColor;
	public Color outlineColor;
	
	// This is in seconds
	public int timeAround = 3;
	
	// When the rise started
	private float startTime;
	// Where the label will rise to
	private Vector3 EndingPosition;
		
	SoundEffectManager sfxManager;
	
	
	
	
	void Start() {
		// Determine the starting time for lerping
		this.startTime = Time.time;
		
		// Setting the position for lerping
		StartingPosition = this.transform.position;
		// The label rises one world unit over timeAround seconds; with timeAround 3 it climbs
		// about a third of a unit per second.
		EndingPosition = StartingPosition + new Vector3 (0, 1, 0);
	
		ObjectLabel[] labels = this.GetComponentsInChildren<ObjectLabel>();
		foreach (ObjectLabel label in labels) {
			label.stringToDisplay = damageAmount;
			// The child named "Text" is drawn in front at height 1; every other label is the
			// outline behind it at height 0.
			if (label.name == "Text") {
				label.setColor (fontColor);
				label.setHeight (1);
			} else {
				label.setColor (outlineColor);
				label.setHeight (0);
			}
		}		
	}
	
    
	
	void Update () {
		// Rise from position to position
		// To make it a bit smoother, we'll use the Lerp function (Lerp(a, b, t) linearly interpolates between a and b by t)		
		transform.position = Vector3.Lerp (StartingPosition, EndingPosition, (Time.time-startTime)/timeAround);
			
		// When it's finished, destroy the GameObject
		if(transform.position == EndingPosition) {
			Destroy(this.gameObject);
		}
	}
}
