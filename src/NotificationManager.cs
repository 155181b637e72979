/*
 * Shows popups one at a time from two queues, general and point, each with its own cursor. Callers
 * add parameters, then start a queue with DisplayNotifications or DisplayPointNotifications. Each
 * create method advances its cursor and subscribes to the popup's NotificationClosed, so closing a
 * popup shows the entry at the cursor until the list runs out. goatUnlocked, turnPointNotification
 * and levelExplanationNotification show single popups outside both queues and touch neither
 * cursor.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager {

    /// <summary>
    /// Index of the next general entry to show. Only the create methods advance it.
    /// </summary>
    private int notificationIndex;
    private List<NotificationParameters> notificationList;
    private int pointNotificationIndex;
    private List<PointNotificationParameters> pointNotificationList;

    public GameObject levelEndNotification;
    public GameObject pointNotification;
    public GameObject levelUpNotification;
    public GameObject goatUnlockedNotification;
    public GameObject explanationNotification;

    public NotificationManager(GameObject levelEnd, GameObject point, GameObject levelUp, GameObject goatUnlocked, GameObject levelExplanation) {
        levelEndNotification = levelEnd;
        pointNotification = point;
        levelUpNotification = levelUp;
        goatUnlockedNotification = goatUnlocked;
        explanationNotification = levelExplanation;
        notificationIndex = 0;
        notificationList = new List<NotificationParameters>();
        pointNotificationIndex = 0;
        pointNotificationList = new List<PointNotificationParameters>();
    }

    /// <summary>
    /// Entries added while a queue is running are still shown when the current popup closes, as
    /// long as the cursor has not passed the end.
    /// </summary>
    public void AddNotification(NotificationParameters item) {
        notificationList.Add(item);
    }

    public void AddNotificationRange(IEnumerable<NotificationParameters> range) {
        notificationList.AddRange(range);
    }

    public void AddPointNotification(PointNotificationParameters item) {
        pointNotificationList.Add(item);
    }

    public void AddPointNotificationRange(IEnumerable<PointNotificationParameters> range) {
        pointNotificationList.AddRange(range);
    }

    /// <summary>
    /// With 3 entries: showing the first sets the index to 1. Each close shows entry 1, then entry
    /// 2, and after that 3 &lt; 3 fails and nothing more appears.
    /// </summary>
    private void NotificationClosed() {
        if (notificationIndex < notificationList.Count) {
            CreateNotification(notificationList[notificationIndex]);
        }
    }

    private void PointNotificationClosed() {
        if (pointNotificationIndex < pointNotificationList.Count) {
            CreateNotification(pointNotificationList[pointNotificationIndex]);
        }
    }

    /// <summary>
    /// Requires an entry at notificationIndex, since there is no Count check. The method does not
    /// reset the index, so it continues from wherever the queue stopped.
    /// </summary>
    public IEnumerator DisplayNotifications() {
        CreateNotification(notificationList[notificationIndex]);
        yield return null;
    }

    /// <summary>
    /// Resets the point cursor to 0, so the point queue restarts from its first entry. An empty
    /// list shows nothing.
    /// </summary>
    public IEnumerator DisplayPointNotifications() {
        if (pointNotificationList.Count > 0) {
            pointNotificationIndex = 0;
            CreateNotification(pointNotificationList[pointNotificationIndex]);
        }
        yield return null;
    }

    /// <summary>
    /// Chooses the popup by the runtime type of p. Any other type is ignored, so no popup opens and
    /// no cursor moves.
    /// </summary>
    public void CreateNotification(NotificationParameters p) {
        if (p is GoatUnlockedNotificationParameters) {
            createGoatUnlockedNotification(p as GoatUnlockedNotificationParameters);
        } else if (p is LevelEndNotificationParameters) {
            createLevelEndNotification(p as LevelEndNotificationParameters);
        } else if (p is LevelUpNotificationParameters) {
            createLevelUpNotification(p as LevelUpNotificationParameters);
        } else if (p is PointNotificationParameters) {
            createPointNotification(p as PointNotificationParameters);
        }
    }

    private void createLevelEndNotification(LevelEndNotificationParameters p) {
        // The cursor moves before the popup exists, so when this popup closes, NotificationClosed
        // reads the entry after this one.
        notificationIndex++;
        GameObject obj = UnityEngine.Object.Instantiate(levelEndNotification, Vector3.zero, Quaternion.identity) as GameObject;
        LevelEndNotification notification = obj.GetComponent<LevelEndNotification>();
        notification.setupNotification(p);
        // The handler is attached before showNotification, so it is in place whenever the popup
        // closes.
        notification.NotificationClosed += NotificationClosed;
        notification.showNotification();
    }

    private void createLevelUpNotification(LevelUpNotificationParameters p) {
        notificationIndex++;
        GameObject obj = UnityEngine.Object.Instantiate(levelUpNotification, Vector3.zero, Quaternion.identity) as GameObject;
        LevelUpNotification notification = obj.GetComponent<LevelUpNotification>();
        notification.setupNotification(p);
        notification.NotificationClosed += NotificationClosed;
        notification.showNotification();
    }

    private void createGoatUnlockedNotification(GoatUnlockedNotificationParameters p) {
        notificationIndex++;
        GameObject obj = UnityEngine.Object.Instantiate(goatUnlockedNotification, Vector3.zero, Quaternion.identity) as GameObject;
        GoatUnlockedNotification notification = obj.GetComponent<GoatUnlockedNotification>();
        notification.setupNotification(p);
        notification.NotificationClosed += NotificationClosed;
        notification.showNotification();
    }

    private void createPointNotification(PointNotificationParameters p) {
        pointNotificationIndex++;
        // Point popups are placed at z 3; level-end, level-up and goat-unlocked popups are placed
        // at the origin.
        GameObject obj = UnityEngine.Object.Instantiate(pointNotification, new Vector3(0,0,3), Quaternion.identity) as GameObject;
        PointNotification notification = obj.GetComponent<PointNotification>();
        notification.setupNotification(p);
        // Point popups report to PointNotificationClosed, so the point queue advances separately
        // from the general one.
        notification.NotificationClosed += PointNotificationClosed;
        notification.showNotification();
    }

    /// <summary>
    /// This one-off popup has no closed handler attached, so closing it does not advance either
    /// queue.
    /// </summary>
    public void goatUnlocked(GoatUnlockedNotificationParameters p) {
        GameObject obj = UnityEngine.Object.Instantiate(goatUnlockedNotification, Vector3.zero, Quaternion.identity) as GameObject;
        GoatUnlockedNotification notification = obj.GetComponent<GoatUnlockedNotification>();
        notification.setupNotification(p);
        notification.showNotification();
    }

    public void turnPointNotification(PointNotificationParameters p) {
        GameObject obj = UnityEngine.Object.Instantiate(pointNotification, new Vector3(0,0,3), Quaternion.identity) as GameObject;
        PointNotification notification = obj.GetComponent<PointNotification>();
        notification.setupNotification(p);
        notification.showNotification();
    }

    /// <summary>
    /// No setup call is made, so the popup shows the content already on the explanation object.
    /// </summary>
    public void levelExplanationNotification() {
        GameObject obj = UnityEngine.Object.Instantiate(explanationNotification,new Vector3(0,0,3), Quaternion.identity) as GameObject;
        LevelExplanationNotification notification = obj.GetComponent<LevelExplanationNotification>();
        notification.showNotification();
    }
}
