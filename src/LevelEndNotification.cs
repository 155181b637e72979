/*
 * Builds the end-of-level popup. Awake hides every label and button, setupNotification picks the
 * result picture and fills in the score texts, and showNotification plays one result sound and
 * reveals the popup. Update then polls the left mouse button every frame to run the back, retry
 * and next buttons, and releasing over one of them loads another scene. setupNotification must run
 * before showNotification, because showNotification reads parameters to choose the sound and the
 * extra label.
 */
using UnityEngine;

public class LevelEndNotification : Notification {
    public GUITexture reset;
    public GUITexture back;
    public GUITexture notificationBackground;
    public GUITexture resultTexture;
    public GUITexture next;
    public GUIText highScoreLabel;
    public GUIText highScore;
    public GUIText scoreLabel;
    public GUIText score;
    public GUIText extraLabel;
    public Texture awesome;
    public Texture niceTry;
    public Texture perfect;
    public Color color;
    public LevelEndNotificationParameters parameters;
    public AudioClip loseClip;
    public AudioClip perfectClip;
    /// <summary>
    /// Each flag is true while the held mouse is over its button. Sliding off clears it, so sliding
    /// back on plays the press sound once more and not on every frame.
    /// </summary>
    private bool isBackPressed;
    private bool isResetPressed;
    private bool isNextPressed;

    /// <summary>
    /// base.Awake fetches sfxManager, which the button handlers check for null before playing
    /// sounds.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        setupLabels();
        setupButtons();
    }

    private void setupLabels() {
        highScoreLabel.material.color = color;
        highScoreLabel.enabled = false;
        highScore.material.color = color;
        highScore.enabled = false;
        scoreLabel.material.color = color;
        scoreLabel.enabled = false;
        score.material.color = color;
        score.enabled = false;
        extraLabel.material.color = color;
        extraLabel.enabled = false;
    }

    /// <summary>
    /// next and reset stay disabled here. setupNotification turns one of them on, and
    /// showNotification turns on back.
    /// </summary>
    private void setupButtons() {
        back.enabled = false;
        reset.enabled = false;
        notificationBackground.enabled = false;
        resultTexture.enabled = false;
        next.enabled = false;
        isBackPressed = false;
        isResetPressed = false;
    }

    void Update () {
        ProcessMouseControl();
    }

    /// <summary>
    /// The three phases are checked in order and each returns early. On the frame the button goes
    /// down, GetMouseButton is also true, but the down branch returns first, so held handling
    /// starts on the next frame.
    /// </summary>
    private bool ProcessMouseControl() {
        // Button Pressed Handling
        if (Input.GetMouseButtonDown(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Only the first button in this else-if chain that is under the cursor and enabled
            // reacts. Hidden buttons are hit-tested but ignored.
            if (back.HitTest(mousePos) && back.enabled) {
                if (sfxManager != null) {
                    sfxManager.PlayButtonPress();
                }

                isBackPressed = true;
                back.guiTexture.texture = (Texture) Resources.Load("Menu/backPressed");
            } else if (reset.HitTest(mousePos) && reset.enabled) {
                if (sfxManager != null) {
                    sfxManager.PlayButtonPress();
                }

                isResetPressed = true;
                reset.guiTexture.texture = (Texture) Resources.Load("Menu/retryPressed");
            } else if(next.HitTest(mousePos) && next.enabled) {
                if (sfxManager != null) {
                    sfxManager.PlayButtonPress();
                }

                isNextPressed = true;
                next.guiTexture.texture = (Texture) Resources.Load("Menu/nextPressed");
            }
            return true;
        }

        // Button Held Handling
        if (Input.GetMouseButton(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Unlike the down branch, each button is checked on its own here. Any button not under
            // the cursor goes back to its unpressed texture, so dragging off a button undoes the
            // pressed look.
            if (back.HitTest(mousePos) && back.enabled) {
                if (!isBackPressed) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    isBackPressed = true;
                }
                back.guiTexture.texture = (Texture) Resources.Load("Menu/backPressed");
            } else {
                isBackPressed = false;
                back.guiTexture.texture = (Texture) Resources.Load("Menu/backUnpressed");
            }

            if (reset.HitTest(mousePos) && reset.enabled) {
                if (!isResetPressed) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    isResetPressed = true;
                }
                reset.guiTexture.texture = (Texture) Resources.Load("Menu/retryPressed");
            } else {
                isResetPressed = false;
                reset.guiTexture.texture = (Texture) Resources.Load("Menu/retryUnpressed");
            }

            if (next.HitTest(mousePos) && next.enabled) {
                if (!isNextPressed) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    isNextPressed = true;
                }
                next.guiTexture.texture = (Texture) Resources.Load("Menu/nextPressed");
            } else {
                isNextPressed = false;
                next.guiTexture.texture = (Texture) Resources.Load("Menu/nextUnpressed");
            }
            return true;
        }

        //Button Released Handling
        if (Input.GetMouseButtonUp(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Back goes to "levelSelect" and retry reloads the scene at levelNumber. Both close
            // the popup first, which raises NotificationClosed and destroys this object.
            if (back.HitTest(mousePos) && back.enabled) {
                this.CloseNotification();
                Application.LoadLevel("levelSelect");
            } else if (reset.HitTest(mousePos) && reset.enabled) {
                this.CloseNotification();
                Application.LoadLevel(LevelUtility.levelNames[parameters.levelNumber]);
            } else if (next.HitTest(mousePos) && next.enabled) {
                // With 10 level names and levelNumber 8, 8 < 9 holds: 9 is stored under
                // loadLevelKey and level 9 is loaded. With levelNumber 9, "EndScene" loads
                // instead. This branch does not call CloseNotification, so NotificationClosed is
                // not raised.
                if (parameters.levelNumber < (LevelUtility.levelNames.Length - 1)) {
                    PlayerPrefs.SetInt(PlayerPrefKeys.loadLevelKey, parameters.levelNumber + 1);
                    Application.LoadLevel(LevelUtility.levelNames[parameters.levelNumber + 1]);
                } else {
                    Application.LoadLevel("EndScene");
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The perfect check comes first, so points equal to maximumPoints shows perfect and enables
    /// next even when win is false. A loss enables only reset, and a win enables only next.
    /// </summary>
    public void setupNotification(LevelEndNotificationParameters p) {
        parameters = p;
        if (p.maximumPoints == p.points) {
            resultTexture.guiTexture.texture = perfect;
            next.enabled = true;
        } else if (parameters.win) {
            resultTexture.guiTexture.texture = awesome;
            next.enabled = true;
        } else {
            resultTexture.guiTexture.texture = niceTry;
            reset.enabled = true;
        }
        // Appending "" turns each int into its decimal text.
        highScore.text = parameters.highScore + "";
        score.text = parameters.points + "";
    }

    /// <summary>
    /// This override does not call base, so it plays at most one clip, chosen in the same order as
    /// setupNotification. Example: a perfect score with perfectClip null and win true falls through
    /// to the inherited clip. A perfect score with win false and loseClip set plays loseClip.
    /// </summary>
    public override void showNotification() {
        if ((parameters.maximumPoints == parameters.points) && (perfectClip != null)) {
            this.audio.PlayOneShot(perfectClip);
        } else if (parameters.win && (clip != null)) {
            this.audio.PlayOneShot(clip);
        } else if (!parameters.win && loseClip != null) {
            this.audio.PlayOneShot(loseClip);
        }

        // extraLabel stays hidden unless goats are left.
        if (parameters.areGoatsLeft) { 
            extraLabel.enabled = true;
        }
        highScoreLabel.enabled = true;
        highScore.enabled = true;  
        scoreLabel.enabled = true;
        score.enabled = true;
        back.enabled = true;
        notificationBackground.enabled = true;
        resultTexture.enabled = true;
    }
}
