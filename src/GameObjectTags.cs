using UnityEngine;

/// <summary>
/// Tag names used in the scenes; each value must match the tag set on the objects.
/// </summary>
public static class GameObjectTags {

	public const string MusicManager = "MusicManager";
	public const string Projectile = "Projectile";
	public const string Squirrel = "Squirrel";
	public const string MachinePart = "MachinePart";
}
