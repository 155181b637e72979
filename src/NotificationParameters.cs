/*
 * Empty base type for popup data. NotificationManager picks which popup to build from the subclass
 * at run time.
 */
using UnityEngine;

public class NotificationParameters {
    public NotificationParameters() {}

}
