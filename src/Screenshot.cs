/*
 * Saves screenshot.png to disk whenever the right mouse button is pressed.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {
	
	void Update () {
		if (Input.GetMouseButtonDown (1)) {
			Application.CaptureScreenshot ("screenshot.png");
			Debug.Log ("SCREENSHOT");
		}
	}
}
