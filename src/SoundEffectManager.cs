/*
 * Keeps one persistent sound-effect player and plays short clips through its AudioSource with
 * PlayOneShot, so effects overlap rather than cut each other off. The first instance to wake is
 * stored as the static instance and survives scene loads; later copies destroy their game object.
 * GetInstance therefore returns the survivor, or null if none has woken. Public Play methods
 * either play their clip directly or go through PlaySfx, which maps an SfxType to a clip.
 */
using UnityEngine;

public enum SfxType { Lightning, Shroom, ProjectileHit, DirtHit, GoatDie, SquirrelDie, CageBreak, MoneyEarned, Button };

public class SoundEffectManager : MonoBehaviour {

	static SoundEffectManager instance = null;

	/// <summary>
	/// ProjectileHit picks index 0 to 3 from this array, so it needs at least four clips.
	/// </summary>
	public AudioClip[] degradationNoises;
	public AudioClip lightningAttack;
	public AudioClip shroomAttack;
	public AudioClip projectileHit;
	public AudioClip dirtHit;
	public AudioClip goatDie;
	public AudioClip squirrelDie;
	public AudioClip cageBreak;
	public AudioClip moneyEarned;
	public AudioClip buttonPress;
	public AudioClip goatSelected;
	public AudioClip goatIdle;
	public AudioClip goatJump;
	public AudioClip goatCollide;
	public AudioClip goatShoot;
	public AudioClip machinePartDestroyed;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(gameObject);
		}
	}
	
	void Start () {
	
	}

	public static SoundEffectManager GetInstance()
	{
		return instance;
	}

	public void PlayMoneyEarned()
	{
		this.PlaySfx(SfxType.MoneyEarned);
	}

	public void PlayLightningAttack()
	{
		this.PlaySfx(SfxType.Lightning);
	}

	public void PlayShroomAttack()
	{
		this.PlaySfx(SfxType.Shroom);
	}

	public void PlayButtonPress()
	{
		this.PlaySfx(SfxType.Button);
	}

	public void PlayCageBreak()
	{
		this.audio.PlayOneShot(cageBreak);
	}

	public void PlayGoatSelected()
	{
		this.audio.PlayOneShot(goatSelected);
	}

	public void PlayGoatIdle()
	{
		this.audio.PlayOneShot(goatIdle);
	}

	public void PlayGoatJump()
	{
		this.audio.PlayOneShot(goatJump);
	}

	public void PlayGoatCollide()
	{
		this.audio.PlayOneShot(goatCollide);
	}

	public void PlayGoatShoot()
	{
		this.audio.PlayOneShot(goatShoot);
	}

	public void PlayMachinePartCollide()
	{
		// Machine part hits share the projectile-hit sound, including its random extra noise.
		this.PlaySfx(SfxType.ProjectileHit);
	}

	public void PlayMachinePartDestroyed()
	{
		this.audio.PlayOneShot(machinePartDestroyed);
	}

	public void PlayRobotSquirrelDestroy()
	{
		this.PlaySfx(SfxType.SquirrelDie);
	}

	/// <summary>
	/// Plays a clip that the caller holds, such as a projectile's hit sounds.
	/// </summary>
	public void PlayAudioClip(AudioClip clip)
	{
		this.audio.PlayOneShot(clip);
	}

	/// <summary>
	/// The volume scales this one playback without changing the source's own volume setting.
	/// </summary>
	public void PlayAudioClip(AudioClip clip, float volume)
	{
		this.audio.PlayOneShot(clip, volume);
	}

	void PlaySfx(SfxType sound)
	{
		if (sound.Equals (SfxType.Lightning)) {
			this.audio.PlayOneShot(this.lightningAttack);
		} else if (sound.Equals (SfxType.ProjectileHit)) {
			// Random.Range with int bounds excludes the upper bound, giving 0, 1, 2 or 3; for
			// example, 2 plays degradationNoises[2].
			int randomHit = Random.Range(0, 4);
			if (randomHit == 0) {
				this.audio.PlayOneShot(this.degradationNoises[0]);
			} else if (randomHit == 1) {
				this.audio.PlayOneShot(this.degradationNoises[1]);
			} else if (randomHit == 2) {
				this.audio.PlayOneShot(this.degradationNoises[2]);
			} else if (randomHit == 3) {
				this.audio.PlayOneShot(this.degradationNoises[3]);
			}
			// The base hit sound plays on top of whichever extra noise was chosen.
			this.audio.PlayOneShot(this.projectileHit);
		} else if (sound.Equals (SfxType.DirtHit)) {
			this.audio.PlayOneShot(this.dirtHit);
		} else if (sound.Equals (SfxType.GoatDie)) {
			this.audio.PlayOneShot(this.goatDie);
		} else if (sound.Equals (SfxType.SquirrelDie)) {
			this.audio.PlayOneShot(this.squirrelDie);
		} else if (sound.Equals (SfxType.CageBreak)) {
			this.audio.PlayOneShot(this.cageBreak);
		} else if (sound.Equals (SfxType.MoneyEarned)) {
			this.audio.PlayOneShot(this.moneyEarned);
		} else if (sound.Equals (SfxType.Button)) {
			this.audio.PlayOneShot(this.buttonPress);
		}

	}
	
	void Update () {
	
	}
}
