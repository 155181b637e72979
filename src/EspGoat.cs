/*
 * A running goat. Once down from its tree, it accelerates right until it passes a stopping point
 * set by the machine's bounds. On attack it casts a ray from the tapped screen point, launches
 * certain tagged objects upward, and then dies. The base Update drives selection and the descent,
 * while this class adds the run animation and run physics.
 */
using UnityEngine;

public class EspGoat : Goat {
	// variables
	public float MaxRunSpeed = 10f;
	public float StopDistanceFromMachine = 10f;
	public float forceAmount;
	public float multiplier;
	
	// derived variables
	private float maxRunSpeedSqrd;
	private bool atShootingPosition;
	private bool dying;
	private float shootingPosition;
	private float velocityOffset = 5f;
	
	// constructors
	protected override void Awake() {
		base.Awake();
		maxRunSpeedSqrd = MaxRunSpeed * MaxRunSpeed;
	}
	
	void Start() {
		Machine machine = GameObject.Find("Machine").GetComponent<Machine>();
		// The stopping x is the machine's left edge minus StopDistanceFromMachine minus a 5-unit
		// offset. With xMin 40 and the defaults, that is 40 - 10 - 5 = 25.
		shootingPosition = machine.GetBounds().xMin - StopDistanceFromMachine - velocityOffset;
	}
	
	// functions
	private void LimitRunSpeed() {
		if(rigidbody.velocity.sqrMagnitude > maxRunSpeedSqrd) {
			rigidbody.velocity = rigidbody.velocity.normalized * MaxRunSpeed;
		}
	}
	
	protected override void Update() {
		base.Update();
		
		if(downFromTree) {
			RunAnimation();
		}

	}
	
	void FixedUpdate() {
		if(downFromTree && !atShootingPosition) {
			rigidbody.AddForce(Vector3.right * 25f * Time.deltaTime, ForceMode.VelocityChange);
			LimitRunSpeed();	
		}

		// Checked every step, even before the goat lands. Once true, the run force stops for good.
		if(transform.position.x > shootingPosition) {
			atShootingPosition = true;
		}

	}

	protected override void Select() {
		base.Select();
	}

	public override void Attack(Vector2 t) {
		base.Attack(t);

		Ray ray = Camera.main.ScreenPointToRay(t);
		RaycastHit hit;
		Physics.Raycast(ray, out hit);

		// Only objects tagged Squirrel, MachinePart or CagedGoat are pushed, by an upward velocity
		// change of forceAmount * multiplier.
		if(hit.transform != null) {
			GameObject go = hit.transform.gameObject;
			if(go != null) {
				if(go.tag == "Squirrel" || go.tag == "MachinePart" || go.tag == "CagedGoat") {
					go.rigidbody.AddForce(Vector3.up * forceAmount * multiplier, ForceMode.VelocityChange);
				}
			}
		}

		// The goat dies after any attack, whether or not the ray hit something.
		dying = true;
		die(cachedTransform.position);
	}

	public override bool CanAttack() {
		return true;
	}

	void OnCollisionEnter(Collision other) {
		if(other.gameObject.tag == "MachinePart") {
			die(transform.position);
		}
	}
}
