/*
 * A flying goat. Once selected, it flips down to its ready position. It then flies right with
 * gravity off at a capped speed and drops one bomb on its first attack. It dies two seconds after
 * the bomb, or as soon as it touches anything not tagged "Ground". It reuses the base Goat state
 * flags set by the base Update and die, and overrides only the approach and exit steps.
 */
using UnityEngine;
using System.Collections;

public class BomberGoat : Goat {
	// variables
	public GameObject Bomb;
	public float MaxFlySpeed = 10f;
	public float bombForceScale = 1.0f;
	private Vector2 bombForce;
	private bool hasShot;
	/// <summary>
	/// Squared once in Awake so LimitFlySpeed can compare against sqrMagnitude. Later edits to
	/// MaxFlySpeed change the clamp length but not this threshold.
	/// </summary>
	private float maxFlySpeedSqrd;

	// constructors
	protected override void Awake() {
		base.Awake();
		hasShot = false;
		maxFlySpeedSqrd = MaxFlySpeed * MaxFlySpeed;
	}

	// functions
	private void LimitFlySpeed() {
		if(rigidbody.velocity.sqrMagnitude > maxFlySpeedSqrd) {
			rigidbody.velocity = rigidbody.velocity.normalized * MaxFlySpeed;
		}
	}

	protected override void ApproachReadyPositionIfNeeded() {
		if(selected && !downFromTree && !readyToLeave) {
			// first rotate
			transform.Rotate(new Vector3(0, 0, ninjaFlipRate * Time.deltaTime));

			// then translate
			Vector3 t = new Vector3(rateToApproachReadyPosition.x, -rateToApproachReadyPosition.y, 0) * Time.deltaTime;
			transform.Translate(t, Space.World);

			// reset when done
			if(transform.position.x >= readyPosition.x || transform.position.y <= readyPosition.y) {
				transform.rotation = Quaternion.identity;
				transform.position = readyPosition;

				rigidbody.isKinematic = false;
				// Unlike the base version, gravity is switched off here so the goat keeps its
				// height while FixedUpdate pushes it right.
				rigidbody.useGravity = false;
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				downFromTree = true;
			}
		}
	}

	protected override void LeaveSceneIfNeeded() {
		if(selected && readyToLeave) {
			Vector3 t = new Vector3(0, 0, -rateToLeaveScene) * Time.deltaTime;
			transform.Translate(t, Space.World);

			// The goat exits at z -4.5, nearer than the base goat's -8.5.
			if(transform.position.z <= -4.5) {
				Destroy(gameObject);
			}
		}
	}

	private void FixedUpdate() {
		if(downFromTree) {
			// Adds 25 * deltaTime of rightward velocity each physics step until LimitFlySpeed
			// clamps it. At a 0.02 s step that is 0.5 per step.
			rigidbody.AddForce(Vector3.right * 25.0f * Time.deltaTime, ForceMode.VelocityChange);
			LimitFlySpeed();
		}
	}

	public override void Attack(Vector2 v) {
		base.Attack(v);
		// The latest tap vector is stored on every call, even calls that do not fire, and shoot
		// reads it.
		bombForce = v;

		// hasShot is set before shooting, so each goat drops at most one bomb.
		if(selected && downFromTree && !hasShot) {
			hasShot = true;
			shoot();
			StartCoroutine( delayAndDie(2.0f));
		}
	}

	public override bool CanAttack() {
		return true;
	}

	private void shoot() {
		// The bomb spawns 3 units below the goat. Its force is the stored screen vector scaled by
		// bombForceScale, with z left at zero.
		GameObject bomb = Instantiate(Bomb, transform.position + new Vector3(0, -3, 0), Quaternion.identity) as GameObject;
		bomb.rigidbody.AddForce(bombForce * bombForceScale);
	}

	public IEnumerator delayAndDie(float f) {
		yield return new WaitForSeconds(f);
		die(transform.position);
	}

	void OnCollisionEnter(Collision other) {
		if(other.gameObject.tag != "Ground") {
			die (transform.position);
		}
	}
}
