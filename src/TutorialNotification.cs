/*
 * Base for tutorial pop-ups: Awake caches the sound-effect manager, and showNotification plays the
 * optional clip. CloseNotification stops audio, raises NotificationClosed, then destroys its game
 * object.
 */
using UnityEngine;

public delegate void TutorialNotificationClosedHandler();

public abstract class TutorialNotification : MonoBehaviour {

	protected SoundEffectManager sfxManager;
	public AudioClip clip;

	public event TutorialNotificationClosedHandler NotificationClosed;

	protected virtual void Awake()
	{
		this.sfxManager = SoundEffectManager.GetInstance ();
	}

	public virtual void showNotification()
	{
		if (clip != null) {
			audio.PlayOneShot(clip);
		}
	}

	public virtual void CloseNotification()
	{
		if (audio.isPlaying) {
			audio.Stop();
		}
		
		if (NotificationClosed != null) {
			NotificationClosed();
		}
		
		Destroy(gameObject);
	}
}
