/// <summary>
/// Tutorial camera modes; only Selected makes the camera's Update move it.
/// </summary>
public enum TutorialCameraState { Machine, Tree1, Selected, Jump, End, Unlocked, Options, Idle };
