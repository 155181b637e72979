/*
 * Builds a loading popup with a text and a background. Awake hides both and showNotification
 * reveals them. It has no button and no Update, so it closes only when other code calls
 * CloseNotification.
 */
using UnityEngine;

public class LoadingNotification : Notification {
    public GUITexture background;
    public GUIText text;
    public Color color;

    void Awake() {
        setupObjects();
    }

    private void setupObjects() {
        text.material.color = color;
        text.enabled = false;
        background.enabled = false;
    }

    public override void showNotification() {
        base.showNotification();
        text.enabled = true;
        background.enabled = true;
    }
}
