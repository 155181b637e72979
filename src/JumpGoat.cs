/*
 * A goat that runs right after its descent and, on its first attack, leaps toward the tapped
 * screen point. It dies once its rightward speed drops below 2, either past x -30 or at any point
 * after the jump. After the leap, CanAttack returns false, and both the run animation and the run
 * force stop.
 */
using UnityEngine;

public class JumpGoat : Goat {
	// variables
	public float JumpForce = 20f;
	public float MaxRunSpeed = 10f;

	// derived variables
	private bool hasJumped;
	private float maxRunSpeedSqrd;

	// constructors
	protected override void Awake() {
		base.Awake();

		maxRunSpeedSqrd = MaxRunSpeed * MaxRunSpeed;
	}

	// functions
	private void LimitRunSpeed() {
		if(rigidbody.velocity.sqrMagnitude > maxRunSpeedSqrd) {
			rigidbody.velocity = rigidbody.velocity.normalized * MaxRunSpeed;
		}
	}

	protected override void Update() {
		base.Update();

		if(downFromTree && !hasJumped) {
			RunAnimation();
		}

	}

	private void FixedUpdate() {
		if(downFromTree) {
			if(!hasJumped) {
				rigidbody.AddForce(Vector3.right * 25f * Time.deltaTime, ForceMode.VelocityChange);
				LimitRunSpeed();	
			}

			// Before the jump, the slow-speed check only applies beyond x -30, giving the goat
			// room to speed up. After the jump, it applies anywhere.
			if(transform.position.x > -30.0f || hasJumped) {
				if(rigidbody.velocity.x < 2.0f) {
					die(transform.position);
				}
			}
		}
	}

	public override void Attack(Vector2 t) {
		base.Attack (t);

		if(selected && !hasJumped) {
			if(downFromTree) {
				if(sfxManager != null) { sfxManager.PlayGoatJump(); }
				hasJumped = true;

				Vector2 goatScreenPos = Camera.main.WorldToScreenPoint(transform.position);
				// The direction is worked out in screen space as the tapped point minus the goat's
				// screen position. It is normalised so that JumpForce alone sets the size of the
				// velocity change.
				Vector2 targetVector = t - goatScreenPos;
				rigidbody.AddForce(targetVector.normalized * JumpForce, ForceMode.VelocityChange);

				// Frame 4 is shown from the jump on. RunAnimation is no longer called, so nothing
				// replaces it until the death animation.
				frameController.Frame = 4;

				PlayEffect(t);
			}
		}
	}

	private void PlayEffect(Vector2 t) {
		ClickedEffect clickedEffect = gameObject.GetComponent<ClickedEffect>();
		if(clickedEffect != null) {
			clickedEffect.PlayEffect(t, transform.position);
		}
	}

	public override bool CanAttack() {
		return !hasJumped;
	}

	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag != "Ground" && sfxManager != null) {
			sfxManager.PlayGoatCollide();
		}
	}
}
