/*
 * A machine part that takes no damage and has infinite hit points. It counts as settled when it is
 * attached to a moving part, has no rigidbody, or moves slower than 0.05.
 */
using UnityEngine;

public class IndestructableMovingPart : MachinePart {

	protected override void Start () {
		HitPoints = float.PositiveInfinity;
		startingHitPoints = HitPoints;
		isAttachedToMovingPart = false;
	}
	
	public override void ApplyDamage (float damage) {
		//take no damage
	}
	
	public override bool IsSettled() {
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
