/*
 * Carries a goat name and a point value that NotificationManager queues separately from other
 * popups.
 */
using UnityEngine;

public class PointNotificationParameters : NotificationParameters {
    public string goatName;
    public float points;

    public PointNotificationParameters(string name, float pts) {
        goatName = name;
        points = pts;
    }
}
