/*
 * When destroyed, tells each listed MobilePlatform that its motor broke and removes its hinge
 * joint, destroys each connector, then runs the base destruction.
 */
using UnityEngine;

public class Motor : MachinePart {
	
	public GameObject[] movingPlatforms;
	public GameObject[] connectors;
	
	override protected void Destroy() {
		foreach (GameObject platform in movingPlatforms) {
			
			// Empty slots in the platform array are skipped.
			if (platform != null) {
				MobilePlatform mp = platform.GetComponent<MobilePlatform>();
				if (mp != null) {
					mp.MotorBroke();
				}
				Destroy(platform.hingeJoint);
			}
		}
		
		foreach (GameObject connector in connectors) {
			Destroy(connector);
		}
		
		base.Destroy();
	}
}
