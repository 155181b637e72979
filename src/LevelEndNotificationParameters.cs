/*
 * Carries a finished level's results to LevelEndNotification: the level index, the high score,
 * points earned and possible, the win flag and whether goats remain.
 */
using UnityEngine;

public class LevelEndNotificationParameters : NotificationParameters {
    public int levelNumber;
    public int highScore;
    public int maximumPoints;
    public int points;
    public bool win;
    public bool areGoatsLeft;

    public LevelEndNotificationParameters(int lvlNumber, int highPts, int maxPts, int pts, bool won, bool goatsLeft) {
        levelNumber = lvlNumber;
        highScore = highPts;
        maximumPoints = maxPts;
        points = pts;
        win = won;
        areGoatsLeft = goatsLeft;
    }
}
