/*
 * Base class for breakable machine parts. A collision plays a sound and passes the impact force
 * magnitude to ApplyDamage. Hits above 1 lower HitPoints and tint the part grey. At zero or below
 * the part is marked dead, raises AddPoints with PointAward, and runs Destroy, which plays a
 * sound, spawns a point indicator, plays any DestroyedEffect and removes the object. Start records
 * startingHitPoints, so the tint thresholds follow the inspector value.
 */
using UnityEngine;

public class MachinePart : MonoBehaviour {
	
	public event AddPointsHandler AddPoints;
	
	protected float startingHitPoints;
	public float HitPoints = 50;
	public float PointAward;
	public GameObject damageIndicator;
	
	protected bool dead = false;
	public bool isAttachedToMovingPart = false;
	protected SoundEffectManager sfxManager;
	
	protected virtual void Awake ()
	{
		sfxManager = SoundEffectManager.GetInstance ();
	}
	
	// Use this for initialization
	protected virtual void Start ()
	{
		startingHitPoints = HitPoints;
		isAttachedToMovingPart = false;
	}
	
	public virtual void ApplyDamage (float damage)
	{
			
		if (damage > 1f) {
			HitPoints -= damage;
				
			if (HitPoints <= 0f) {
				if (!dead) {
					dead = true;
					GivePoints ();
					Destroy ();
				}
			} else if (HitPoints >= startingHitPoints / 4 && HitPoints < startingHitPoints / 2) {
				renderer.material.color = new Color (0.75f, 0.75f, 0.75f);
			} else if (HitPoints > 0f && HitPoints < startingHitPoints / 4) {
				renderer.material.color = new Color (0.5f, 0.5f, 0.5f);
			}
		}
	}
	
	protected virtual void GivePoints() {
		if (AddPoints != null) {
			AddPoints (PointAward);
		}
	}
	
	protected void SpawnDamageIndicator ()
	{
		// The text is set on the prefab before it is cloned, so the new copy carries it; "0.##"
		// turns 12.5 into "12.5" and 10 into "10".
		damageIndicator.GetComponent<PointIndicator> ().damageAmount = PointAward.ToString ("0.##");
		Instantiate (damageIndicator, transform.position, Quaternion.identity);
	}
	
	virtual public void OnCollisionEnter (Collision other)
	{
		
		// Play a sound if we have a sound effect manager
		if (sfxManager != null) {
			sfxManager.PlayMachinePartCollide ();
		}
		
		ApplyDamage (other.impactForceSum.magnitude);
	}
	
	virtual protected void Destroy ()
	{	
		// Play a sound if we have a sound effect manager
		if (sfxManager != null) {
			sfxManager.PlayMachinePartDestroyed ();
		}
		
		SpawnDamageIndicator ();
		DestroyedEffect de = gameObject.GetComponent<DestroyedEffect> ();
		
		if (de != null) {
			de.PlayEffect();
		}
		
		Destroy (gameObject);
	}
	
	virtual public bool IsSettled ()
	{
		
		// A part riding a moving platform counts as settled whatever its velocity; without a
		// rigidbody it also counts as settled.
		if (isAttachedToMovingPart) {
			return true;
		}
		
		if (rigidbody == null) {
			return true;
		}
		
		if (rigidbody != null) {
			
			if (rigidbody.velocity.magnitude < 0.05f) {
				return true;
			}
		}
		
		return false;
	}
}
