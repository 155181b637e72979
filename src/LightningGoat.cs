/*
 * Drives a goat that runs right after coming down from the tree until it passes a point short of
 * the machine, then lets the player strike with lightning a limited number of times before it
 * dies. Start fixes the stopping x from the machine's bounds and builds a hidden ammo bar, which
 * is shown on selection and loses one icon per shot. Each Attack maps the tapped screen point into
 * the world, casts a ray straight down above it, draws a short-lived bolt to the hit point and
 * damages a hit MachinePart. FixedUpdate moves the goat and triggers death once all shots are
 * spent at the stop point, and touching a machine part kills it too.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightningGoat : Goat 
{
	public float MaxRunSpeed = 10;
	public float StopDistanceFromMachine = 10;
	public GameObject lightningEffect;
	public int numberOfShots = 1;
	public float damage = 20;
	
	/// <summary>
	/// Squared so LimitRunSpeed can compare against sqrMagnitude without taking a square root.
	/// </summary>
	private float maxRunSpeedSqrd;
	
	private bool atShootingPosition;
	private bool dying;
	private float shootingPosition;
	private float velocityOffset = 5;
	
	private int numberOfShotsTaken;
	
	private List<GameObject> bolts;
	public Texture boltTexture;
	
	protected override void Awake()
	{
		base.Awake();
		maxRunSpeedSqrd = MaxRunSpeed * MaxRunSpeed;
	}
	
	// Use this for initialization
	void Start () 
	{
		Machine machine = GameObject.Find("Machine").GetComponent<Machine>();
		// With a machine xMin of 50 and the defaults 10 and 5, the goat counts as in position once
		// its x passes 35.
		shootingPosition = machine.GetBounds().xMin - StopDistanceFromMachine - velocityOffset;
		CreateAmmoBar();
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
		// The dying flag makes die run once; without it, die would be called on every physics step
		// after the last shot.
		if(atShootingPosition && !dying && numberOfShotsTaken >= numberOfShots)
		{
			dying = true;
			die(cachedTransform.position);
		}
		
		if(downFromTree && !atShootingPosition)
		{
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so speed grows by 25 units per
			// second until LimitRunSpeed caps it.
			rigidbody.AddForce(Vector3.right * 25 * Time.deltaTime, ForceMode.VelocityChange);

			LimitRunSpeed();
		}
		
		// Once atShootingPosition is set it is never cleared, so the goat stops being pushed even
		// if it is knocked back left.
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
		
		if(numberOfShotsTaken < numberOfShots)
		{
			numberOfShotsTaken++;
			RemoveBolt();
			
			// The depth is the camera's distance from z = 0, which puts the world point on that
			// plane.
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(t.x, t.y, Mathf.Abs(Camera.main.transform.position.z)));
			RaycastHit hit;
			// The ray starts at height 30 above the tapped x and points down, so it hits the first
			// collider in that column whatever the tapped y; when nothing is hit, hit.transform
			// stays null.
			Physics.Raycast(new Vector3(worldPoint.x, 30, 0),Vector3.down, out hit);
			if (hit.transform != null && hit.transform.gameObject != null) 
			{
				PlayEffect(worldPoint, hit.point);
				
				GameObject go = hit.transform.gameObject;
				MachinePart part = go.GetComponent("MachinePart") as MachinePart;
				if(part != null)
				{
					// Squirrels take half damage, e.g. 10 of the default 20.
					if(part.gameObject.tag == "Squirrel")
					{
                        part.ApplyDamage(damage/2);
					}
					else
					{
                        part.ApplyDamage(damage);
					}
				}
			}
		}
	}
	
	void PlayEffect(Vector3 worldPoint, Vector3 endPoint)
	{
		// The bolt starts at height 35, above the ray's origin, and its object is destroyed after
		// 0.2 seconds.
		GameObject ob = Instantiate(lightningEffect, new Vector3(worldPoint.x, 35, 0), Quaternion.identity) as GameObject;
		LightningBolt bolt = ob.GetComponent("LightningBolt") as LightningBolt;
		bolt.start = ob.transform.position;
		bolt.end = endPoint;
		Destroy(ob, 0.2f);
	}
	
	public override bool CanAttack()
	{
		return true;
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "MachinePart")
		{
			die(transform.position);
		}
	}
	
	void CreateAmmoBar()
	{
		bolts = new List<GameObject>();
		float offset = 0.05f;
		for(int i=0; i<numberOfShots; i++)
		{
			GameObject bolt = new GameObject("Bolt " + i);
			// GUITexture positions are screen fractions: icon i sits at x = 0.05 + 0.05i near the
			// top, so three shots sit at 0.05, 0.10 and 0.15.
			bolt.transform.position = new Vector3(0.05f + i*offset, 0.95f, 0);
			bolt.transform.localScale = new Vector3(0.025f, 0.05f, 1);
			GUITexture gt = bolt.AddComponent<GUITexture>();
			gt.texture = boltTexture;
			bolt.active = false;
			bolts.Add(bolt);
		}
	}
	
	void ShowAmmoBar()
	{
		foreach(GameObject t in bolts)
		{
			t.active = true;
		}
	}
	
	// remove bolt that is visible
	// return true if bolt is removed false otherwise
	bool RemoveBolt()
	{
		// Taking the last icon makes the bar shrink from the right; once it is empty the method
		// returns false and does nothing.
		if(bolts.Count > 0)
		{
			GameObject last = bolts[bolts.Count-1];
			bolts.Remove(last);
			Destroy(last);
			return true;
		}
		return false;
	}
}
