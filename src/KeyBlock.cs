/*
 * A machine part that blinks between frames 0 and 1 about every 0.1 s. When its Destroy override
 * runs, it starts the flicker-out on every linked ForceField, spawns a damage indicator and
 * removes itself.
 */
using UnityEngine;

public class KeyBlock : MachinePart {

	private FrameController cachedFrameController;
	private float timeSinceIdleFrameChange;
	public GameObject[] forceFields;
	
	protected override void Awake () {
		base.Awake();
		cachedFrameController = GetComponent<FrameController>();
	}
	
	void Update () {
		IdleAnimation();
	}
	
	protected override void Destroy () {
		foreach (GameObject forceFieldObject in forceFields) {
			ForceField forceField = forceFieldObject.GetComponent<ForceField>();
			if (forceField != null) {
				forceField.PlayEffect();
			}
			
		}
		SpawnDamageIndicator();
		Destroy(gameObject);
	}
	
		private void IdleAnimation () {
		timeSinceIdleFrameChange += Time.deltaTime;
		if (timeSinceIdleFrameChange > 0.1) {
			timeSinceIdleFrameChange = 0;
			// Any frame other than 1, including the starting frame, switches to 1.
			if (cachedFrameController.Frame != 1) {
				cachedFrameController.Frame = 1;
			} else {
				cachedFrameController.Frame = 0;
			}
		}
	}
}
