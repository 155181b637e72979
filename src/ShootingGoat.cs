/*
 * Drives a goat that, once down from the tree, is pushed right until a set distance before the
 * machine, aims a gun child at taps and fires a limited number of physics projectiles. Awake finds
 * the "GunOffset" child and builds a hidden ammo bar with one GUI icon per shot, and Start
 * computes the stopping x from the machine's bounds. Attack always turns the gun toward the tap
 * but fires only while the goat is selected and down from the tree, through a coroutine that
 * spends one shot, launches a projectile and removes one icon. FixedUpdate moves the goat and
 * kills it once all shots are used at the stop point, and hitting a machine part clears the bar
 * and kills it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShootingGoat : Goat 
{
	public GameObject projectile;
	public int numberOfShots = 5;
	public float projectileForce = 20;
	public float MaxRunSpeed = 10;
	public float StopDistanceFromMachine = 10;
	public Texture projectileTexture;
	
	private bool isShooting;
	private int numberOfShotsTaken;
	
	private float maxRunSpeedSqrd;
	
	private Transform gunTransform;
	
	private bool atShootingPosition;
	private bool dying;
	private float shootingPosition;
	private float timeLeftAtShootingPosition = 3;
	private float velocityOffset = 5;
	
	private List<GameObject> projectiles;
	
	protected override void Awake()
	{
		base.Awake();
		isShooting = false;
		numberOfShotsTaken = 0;
		
		// Squared so LimitRunSpeed compares against sqrMagnitude without a square root.
		maxRunSpeedSqrd = MaxRunSpeed * MaxRunSpeed;
		
		gunTransform = transform.FindChild("GunOffset");
		
		CreateAmmoBar();
	}
	
	void Start()
	{
		Machine machine = GameObject.Find("Machine").GetComponent<Machine>();
		// With a machine xMin of 50 and the defaults 10 and 5, the goat stops being pushed once
		// its x passes 35.
		shootingPosition = machine.GetBounds().xMin - StopDistanceFromMachine - velocityOffset;
	}
	
	void LimitRunSpeed()
	{
		if(rigidbody.velocity.sqrMagnitude > maxRunSpeedSqrd)
		{
			rigidbody.velocity = rigidbody.velocity.normalized * MaxRunSpeed;
		}
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update();
		
		if(downFromTree)
		{
			RunAnimation();
		}
	}
	
	void FixedUpdate()
	{
		// The dying flag makes die run only once rather than on every physics step after the last
		// shot.
		if(atShootingPosition && !dying && numberOfShotsTaken >= numberOfShots)
		{
			dying = true;
			die(cachedTransform.position);
		}
		
		if(downFromTree && !atShootingPosition)
		{
			rigidbody.AddForce(Vector3.right * 25 * Time.deltaTime, ForceMode.VelocityChange);

			LimitRunSpeed();
		}
		
		// atShootingPosition is never cleared, so the goat stops being pushed even if it is
		// knocked back left.
		if(transform.position.x > shootingPosition)
		{
			atShootingPosition = true;
		}
	}
	
	protected override void Select()
	{
		base.Select();
		ShowAmmoBar();
	}
	
	
	// take in a screen space point
	public override void Attack(Vector2 t)
	{
		base.Attack(t);
		
		// Aim is worked out in screen space, as the direction from the goat's screen position to
		// the tap.
		Vector2 screenpos = Camera.main.WorldToScreenPoint(transform.position);
		
		Vector2 dir = t-screenpos;
		Vector2 dirNorm = dir.normalized;
		// Atan2(x, y) gives the angle from screen up, clockwise positive; a tap straight to the
		// right gives 90, and rotating by -90 about z turns the gun's up axis to the right.
		float horAngle = Mathf.Atan2(dirNorm.x, dirNorm.y) * Mathf.Rad2Deg;
		
		// Resetting to identity first makes each aim absolute instead of adding to the previous
		// rotation.
		gunTransform.rotation = Quaternion.identity;
		gunTransform.Rotate(0,0,-horAngle);
		
		if(selected && downFromTree)
		{
			isShooting = true;
			// shoot checks the remaining shots again, so taps after the last shot still turn the
			// gun but fire nothing.
			StartCoroutine(shoot(t));
		}
	}
	
	public override bool CanAttack()
	{
		// True while shots remain, and false after numberOfShots shots have been fired.
		return numberOfShotsTaken < numberOfShots;
	}
	
	IEnumerator shoot(Vector2 t)
	{
		if(numberOfShotsTaken < numberOfShots)
		{
			if(sfxManager != null)
			{
				sfxManager.PlayGoatShoot();
			}
			
			numberOfShotsTaken++;
			
			// The projectile spawns offset by (1,1) from the goat. The normalized screen-space
			// direction is applied as a world velocity change, e.g. 20 units per second with the
			// default force.
			GameObject bullet = Instantiate(projectile, transform.position + new Vector3(1,1), Quaternion.identity) as GameObject;
			Vector2 screenpos = Camera.main.WorldToScreenPoint(transform.position);
			
			Vector2 dir = t-screenpos;
			Vector2 dirNorm = dir.normalized;
			
			bullet.rigidbody.AddForce(dirNorm * projectileForce, ForceMode.VelocityChange);
			
			// add some front side rotation to make it tumble better.
			bullet.rigidbody.AddTorque(0,0,25);
			
			RemoveProjectile();
			
			PlayEffect(t);
		}
		// Everything happens in the first step, so the coroutine finishes in the same frame
		// without waiting.
		yield break;
	}
	
	void OnCollisionEnter(Collision other) 
	{
		if(other.gameObject.tag == "MachinePart")
		{
			// The icons are separate objects, so the bar is emptied before dying to keep them from
			// staying on screen.
			while(RemoveProjectile()){}
			die(transform.position);
		}
	}
	
	void PlayEffect(Vector2 t)
	{
		ClickedEffect effect = gameObject.GetComponent("ClickedEffect") as ClickedEffect;
		if(effect != null)
		{
			effect.PlayEffect(t,transform.position);
		}
	}
	
	void CreateAmmoBar()
	{
		projectiles = new List<GameObject>();
		float offset = 0.05f;
		for(int i=0; i<numberOfShots; i++)
		{
			GameObject bullet = new GameObject("Bullet " + i);
			// Screen-fraction positions: with the default five shots, the icons sit at x = 0.05,
			// 0.10, 0.15, 0.20 and 0.25.
			bullet.transform.position = new Vector3(0.05f + i*offset, 0.95f, 0);
			bullet.transform.localScale = new Vector3(0.025f, 0.05f, 1);
			GUITexture gt = bullet.AddComponent<GUITexture>();
			gt.texture = projectileTexture;
			bullet.active = false;
			projectiles.Add(bullet);
		}
	}
	
	void ShowAmmoBar()
	{
		foreach(GameObject t in projectiles)
		{
			t.active = true;
		}
	}
	
	// remove projectile that is visible
	// return true if projectile is removed false otherwise
	bool RemoveProjectile()
	{
		// Removes the rightmost icon; once the bar is empty it returns false, which ends the loop
		// in OnCollisionEnter.
		if(projectiles.Count > 0)
		{
			GameObject last = projectiles[projectiles.Count-1];
			projectiles.Remove(last);
			Destroy(last);
			return true;
		}
		return false;
	}
}
