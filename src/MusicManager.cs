/*
 * Keeps one persistent music player across scenes and switches between menu and level tracks with
 * a short delay and frame-based fades. The first instance to wake becomes the static instance and
 * survives scene loads; any later copy destroys its own game object. PlayMusic schedules
 * WaitToFadeOut, which after 0.1 seconds starts FadeOutMusic, which in turn swaps the clip and
 * starts FadeInMusic.
 */
using UnityEngine;
using System.Collections;

public enum MusicType { Menu, Level };

public class MusicManager : MonoBehaviour {

	static MusicManager instance = null;

	public AudioClip menuMusic;
	public AudioClip levelMusic;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
			audio.mute = IsMuted();
		} else {
			Destroy(gameObject);
		}
	}

	public static MusicManager FindInstance()
	{
		return GameObject.FindGameObjectWithTag (GameObjectTags.MusicManager).GetComponent<MusicManager> ();
	}

	public static MusicManager GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// The mute state is kept in PlayerPrefs, so it survives scene loads and restarts.
	/// </summary>
	public bool IsMuted()
	{
		return PlayerPrefs.GetInt(PlayerPrefKeys.musicMute, 0) == 1;
	}

	/// <summary>
	/// Unmuting also asks for the given type's music, in case none is playing.
	/// </summary>
	public void ToggleMute(MusicType musicType)
	{
		bool muted = !IsMuted();
		PlayerPrefs.SetInt(PlayerPrefKeys.musicMute, muted ? 1 : 0);
		audio.mute = muted;
		if (!muted) {
			PlayMusic(musicType);
		}
	}

	void Start () {
		PlayMusic (MusicType.Menu);
	}

	public void PlayMusic(MusicType musicType)
	{
		if (musicType.Equals (MusicType.Menu)) {
			// A switch is requested only when a different clip is loaded or nothing is playing.
			// Restarting WaitToFadeOut drops an earlier pending request, so the last call within
			// 0.1 seconds wins.
			if (!audio.clip.Equals (menuMusic) || !audio.isPlaying) {
				StopCoroutine("WaitToFadeOut");
				StartCoroutine("WaitToFadeOut", menuMusic);
			}
		} else if (musicType.Equals (MusicType.Level)) {
			if (!audio.clip.Equals (levelMusic) || !audio.isPlaying) {
				StopCoroutine("WaitToFadeOut");
				StartCoroutine("WaitToFadeOut", levelMusic);
			}
		}
	}
	
	void Update () {
	
	}

	IEnumerator FadeOutMusic(AudioClip newMusic)
	{
		if (audio.isPlaying) {
			while (true) {
				// Volume falls by 0.03 per frame, not per second, so a fade from 1.0 takes about
				// 34 frames whatever the frame rate.
				audio.volume -= 0.03f;
				if (audio.volume <= 0.0f) {
					break;
				}
				yield return 0;
			}
			audio.Stop();
			if (newMusic != null) {
				audio.clip = newMusic;
				StopCoroutine("FadeInMusic");
				StartCoroutine("FadeInMusic");
			}
		} else {
			if (newMusic != null) {
				audio.clip = newMusic;
				StopCoroutine("FadeInMusic");
				StartCoroutine("FadeInMusic");
			}
		}
	}

	IEnumerator WaitToFadeOut(AudioClip newMusic)
	{
		yield return new WaitForSeconds (0.1f);
		StopCoroutine("FadeInMusic");
		StopCoroutine("FadeOutMusic");
		StartCoroutine("FadeOutMusic", newMusic);
	}

	IEnumerator FadeInMusic() {
		audio.volume = 0.0f;
		audio.Play ();
		while (true) {
			audio.volume += 0.03f;
			if (audio.volume >= 1.0f) {
				break;
			}
			yield return 0;
		}
	}
}
