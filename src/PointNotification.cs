using UnityEngine;
using System.Collections;

/// <summary>
/// Points pop-up with a background and a text, hidden until showNotification. It has no button:
/// it closes itself a few seconds after it is shown.
/// </summary>
public class PointNotification : Notification {
	public GUITexture background;
	public GUIText text;
	public Color color;
	private float secondsShown = 2f;

	protected override void Awake() {
		base.Awake();
		setupObjects();
	}

	private void setupObjects() {
		text.material.color = color;
		text.enabled = false;
		background.enabled = false;
	}

	/// <summary>
	/// Example: goat "Jeff" with 50 points gives "Jeff\n+50 points".
	/// </summary>
	public void setupNotification(PointNotificationParameters p) {
		text.text = p.goatName + "\n+" + p.points.ToString("0.##") + " points";
	}

	public override void showNotification() {
		base.showNotification();
		text.enabled = true;
		background.enabled = true;
		StartCoroutine(CloseAfterDelay());
	}

	/// <summary>
	/// Closing raises NotificationClosed, so a queue of these opens the next one by itself.
	/// </summary>
	private IEnumerator CloseAfterDelay() {
		yield return new WaitForSeconds(secondsShown);
		CloseNotification();
	}
}
