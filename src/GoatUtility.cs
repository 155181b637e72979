/*
 * Shared helpers for goats. They include static experience thresholds per goat type, a fixed map
 * from goat names to types, and screen-point raycast and touch helpers. A level lookup reads
 * stored experience from PlayerPrefs and compares it with the type's thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GoatUtility {
	// consts
	public static float standardLevelTwoThreshold = 3000;
	public static float standardLevelThreeThreshold = 6000;
	public static float shootingLevelTwoThreshold = 3000;
	public static float shootingLevelThreeThreshold = 6000;
	public static float lightningLevelTwoThreshold = 2000;
	public static float lightningLevelThreeThreshold = 4000;
	public static float firestarterLevelTwoThreshold = 2000;
	public static float firestarterLevelThreeThreshold = 4000;

	// variables
	private static Dictionary<string, GoatType> typeMapping;

	// constructors
	static GoatUtility() {
		// Keys are exact names, so lookups are case- and space-sensitive. A repeated key would
		// make Add throw while the class initialises.
		Dictionary<string, GoatType> dict = new Dictionary<string, GoatType>();
		dict.Add("Jeff", GoatType.Standard);
		dict.Add("Pepper", GoatType.Standard);
		dict.Add("Gunther", GoatType.Standard);
		dict.Add("Renzo", GoatType.Shooter);
		dict.Add("Coach David", GoatType.Standard);
		dict.Add("Striker", GoatType.Lightning);
		dict.Add("Nina", GoatType.Firestarter);
		typeMapping = dict;
	}

	// functions
	public static bool RaycastIntersectsCollider(Vector2 position, Collider collider) {
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		// Only the nearest hit counts, so a collider behind another object does not match.
		if(Physics.Raycast(ray, out hit)) {
			if(hit.collider == collider) {
				return true;
			}
		}
		return false;
	}

	public static bool TryGetSingleTouchEnded(out Touch touch) {
		// Only the first touch is examined, so this also succeeds while further touches are down.
		if(Input.touchCount > 0) {
			if(Input.GetTouch(0).phase == TouchPhase.Ended) {
				touch = Input.GetTouch(0);
				return true;
			}
		}

		// no valid touch found, set an invalid one
		touch = new Touch();
		return false;
	}

	public static int GetGoatLevel(string name) {
		string expKey = name + "Exp";
		// Experience is stored under the name plus "Exp" and defaults to 0 when never saved.
		float xp = PlayerPrefs.GetFloat(expKey, 0);
		GoatType type;
		if(!typeMapping.TryGetValue(name, out type)) {
			type = GoatType.Unknown;
		}

		// Names missing from the map give -1 before any threshold is read.
		if(type == GoatType.Unknown) {
			return -1;
		}

		// Level three is checked first. For example, Striker, a Lightning goat, with 2500 xp is
		// below 4000 but at least 2000, so it is level 2.
		if(xp >= getLevelThreeThreshold(type)) {
			return 3;
		}
		else if(xp >= getLevelTwoThreshold(type)) {
			return 2;
		}

		return 1;
	}

	public static float getLevelThreeThreshold(GoatType type) {
		switch(type) {
			case GoatType.Standard : return standardLevelThreeThreshold;
			case GoatType.Firestarter : return firestarterLevelThreeThreshold;
			case GoatType.Lightning : return lightningLevelThreeThreshold;
			case GoatType.Shooter : return shootingLevelThreeThreshold;
			// Unknown types fall through to 0.
			default : return 0;
		}
	}

	public static float getLevelTwoThreshold(GoatType type) {
		switch(type) {
			case GoatType.Standard : return standardLevelTwoThreshold;
			case GoatType.Firestarter : return firestarterLevelTwoThreshold;
			case GoatType.Lightning : return lightningLevelTwoThreshold;
			case GoatType.Shooter : return shootingLevelTwoThreshold;
			default : return 0;
		}
	}
}
