/*
 * Base for all popups. Awake fetches the shared sound effect manager, showNotification plays the
 * optional clip, and CloseNotification stops any playing audio, raises NotificationClosed and then
 * destroys the popup's GameObject.
 */
using UnityEngine;

public abstract class Notification : MonoBehaviour {
    public event NotificationClosedHandler NotificationClosed;
    protected SoundEffectManager sfxManager;
    public AudioClip clip;

    protected virtual void Awake() {
        sfxManager = SoundEffectManager.GetInstance();
    }

    public virtual void showNotification() {
        if (clip != null) {
            this.audio.PlayOneShot(clip);
        }
    }

    public virtual void CloseNotification() {
        if (audio.isPlaying) {
            audio.Stop();
        }

        // The event is raised before Destroy, so a listener can create the next popup while this
        // one still exists.
        if (NotificationClosed != null) {
            NotificationClosed();
        }
        Destroy(this.gameObject);
    }
}
