/// <summary>
/// Fixed sets of camera modes and goat kinds used elsewhere.
/// </summary>
public enum CameraState { AtMachine, AtTree, Manual, Following };

public enum GoatType { Unknown, Standard, Shooter, Lightning, Firestarter };
