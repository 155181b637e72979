/*
 * Carries the goat name and new level that LevelUpNotification puts into its message.
 */
using UnityEngine;

public class LevelUpNotificationParameters : NotificationParameters {
    public string goatName;
    public int goatLevel;

    public LevelUpNotificationParameters(string name, int level) {
        goatName = name;
        goatLevel = level;
    }
}
