/// <summary>
/// Delegate signatures for game and tutorial events; handlers receive points, a goat, or nothing,
/// and return nothing.
/// </summary>
public delegate void AddPointsHandler(float points);
public delegate void CageBrokenHandler();
public delegate void GoatDiedHandler();
public delegate void GoatSelectedHandler(Goat goat);
public delegate void GoatUnlockedHandler();
public delegate void NotificationClosedHandler();
public delegate void SquirrelDiedHandler();
public delegate void TurnEndHandler();

public delegate void TutorialGoatDiedHandler();
public delegate void TutorialGoatDownFromTreeHandler();
public delegate void TutorialGoatSelectedHandler(TutorialJumpGoat goat);
