/*
 * Loops the frames 0 to 3. It moves to the next frame after an interval chosen once between 0.08
 * and 0.12 s, so separate blocks drift out of step.
 */
using UnityEngine;

public class LockBlock : MonoBehaviour {

	private FrameController cachedFrameController;
	private int currentIndex;
	private float timeUntilIdleFrameChanged = 0.1f;
	private float timeSinceIdleFrameChange;
	
	void Awake () {
		cachedFrameController = GetComponent<FrameController>();
		timeUntilIdleFrameChanged = Random.Range(0.08f, 0.12f);
	}
	
	void Update () {
		IdleAnimation();
	}
	
	private void IdleAnimation () {
		timeSinceIdleFrameChange += Time.deltaTime;
		if (timeSinceIdleFrameChange > timeUntilIdleFrameChanged) {
			timeSinceIdleFrameChange = 0;
			currentIndex++;
			if (currentIndex > 3) {
				currentIndex = 0;
			}
			cachedFrameController.Frame = currentIndex;
		}
	}
}
