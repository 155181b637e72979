using UnityEngine;

/// <summary>
/// Placed once in each level scene: the level's bounds in world units, to which the camera is
/// clamped.
/// </summary>
public class LevelAttributes : MonoBehaviour {

	public Rect Bounds;

	private static LevelAttributes instance;

	/// <summary>
	/// Finds the instance lazily and caches it; stays null, logging an error, when none is in the
	/// scene.
	/// </summary>
	public static LevelAttributes GetInstance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(LevelAttributes)) as LevelAttributes;
			if (instance == null) {
				Debug.LogError("There needs to be one enabled LevelAttributes script on a GameObject in your scene.");
			}
		}
		return instance;
	}
}
