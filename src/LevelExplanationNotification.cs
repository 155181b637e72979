/*
 * Builds an explanation popup with a text, a label, a background and one OK button. Awake hides
 * them all, and showNotification plays the base clip and reveals them. Update polls the left mouse
 * button and closes the popup when the button is released over OK. No code here sets the text, so
 * it shows whatever the instantiated object already holds.
 */
using UnityEngine;

public class LevelExplanationNotification : Notification {
    public GUITexture background;
    public GUITexture okButton;
    public GUIText text;
    public GUIText label;
    public Color color;
    /// <summary>
    /// True while the held mouse is over OK, so the press sound plays once each time the cursor
    /// enters the button.
    /// </summary>
    private bool isOkPressed;

    protected override void Awake() {
        base.Awake();
        setupObjects();
    }

    private void setupObjects() {
        text.material.color = color;
        text.enabled = false;
        label.material.color = color;
        label.enabled = false;
        background.enabled = false;
        okButton.enabled = false;
        isOkPressed = false;
    }

    void Update () {
        ProcessMouseControl();
    }

    /// <summary>
    /// Down, held and up are checked in that order and each returns early. Held handling therefore
    /// starts on the frame after the press.
    /// </summary>
    private bool ProcessMouseControl() {
        // Button Pressed Handling
        if (Input.GetMouseButtonDown(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            if (okButton.HitTest(mousePos) && okButton.enabled) {
                if (sfxManager != null) {
                    sfxManager.PlayButtonPress();
                }

                isOkPressed = true;
                okButton.guiTexture.texture = (Texture) Resources.Load("Menu/okPressed");
            }
            return true;
        }

        // Button Held Handling
        if (Input.GetMouseButton(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Dragging off OK while held clears the flag and shows the unpressed texture, so a
            // later release there does not close the popup.
            if (okButton.HitTest(mousePos) && okButton.enabled) {
                if (!isOkPressed) {
                    if (sfxManager != null) {
                        sfxManager.PlayButtonPress();
                    }
                    isOkPressed = true;
                }
                okButton.guiTexture.texture = (Texture) Resources.Load("Menu/okPressed");
            } else {
                isOkPressed = false;
                okButton.guiTexture.texture = (Texture) Resources.Load("Menu/okUnpressed");
            }
            return true;
        }

        //Button Released Handling
        if (Input.GetMouseButtonUp(0)) {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            // Closing goes through the base class, which stops audio, raises NotificationClosed
            // and destroys this object. A release elsewhere only restores the unpressed texture.
            if (okButton.HitTest(mousePos) && okButton.enabled) {
                this.CloseNotification();
            } else {
                okButton.guiTexture.texture = (Texture) Resources.Load("Menu/okUnpressed");
            }
            return true;
        }
        return false;
    }

    public override void showNotification() {
        base.showNotification();
        text.enabled = true;
        label.enabled = true;
        background.enabled = true;
        okButton.enabled = true;
    }
}
