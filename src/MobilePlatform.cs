using UnityEngine;
using System.Collections.Generic;

public class MobilePlatform : MachinePart {
	
	private bool isMoving;
	private List<MachinePart> machineParts;

	// Use this for initialization
	protected override void Start ()
	{
		// Replaces the base Start, so isAttachedToMovingPart on the platform itself is never
		// reset.
		isMoving = true;
		startingHitPoints = HitPoints;
		machineParts = new List<MachinePart>();
	}
	
	public override void OnCollisionEnter (Collision collision)
	{
		base.OnCollisionEnter (collision);
		// Touching bodies are interpolated while in contact so they move smoothly with the
		// platform.
		Rigidbody otherRigidBody = collision.rigidbody;
		
		if (otherRigidBody != null) {
			otherRigidBody.interpolation = RigidbodyInterpolation.Interpolate;
		}
		
		MachinePart otherPart = collision.gameObject.GetComponent<MachinePart> ();
	
		// I was noticing that when the platform moves, it causes items on the platform
		// to experience a collision even when we haven't touched the object. Using this
		// bool allows us to ignore those collisions.
		if (otherPart != null) {
			otherPart.isAttachedToMovingPart = true;
			// A part touching twice is added twice; Remove on exit takes out only one entry.
			machineParts.Add(otherPart);
		}
		
	}
	
	void OnCollisionExit(Collision collision) {
		Rigidbody otherRigidBody = collision.rigidbody;
		
		if (otherRigidBody != null) {
			otherRigidBody.interpolation = RigidbodyInterpolation.None;
		}
		
		MachinePart otherPart = collision.gameObject.GetComponent<MachinePart> ();
		// I was noticing that when the platform moves, it causes items on the platform
		// to experience a collision even when we haven't touched the object. Using this
		// bool allows us to ignore those collisions.
		if (otherPart != null) {
			otherPart.isAttachedToMovingPart = false;
			machineParts.Remove(otherPart);
		}
	}
	
	/// <summary>
	/// Losing the joint drops the platform under gravity and stops riders from counting as settled.
	/// </summary>
	void OnJointBreak() {
		isMoving = false;
		rigidbody.useGravity = true;
		releaseParts();
	}
	
	override protected void Destroy() {
		releaseParts();
		base.Destroy();
	}
	
	/// <summary>
	/// Called by Motor before it removes the hinge joint.
	/// </summary>
	public void MotorBroke() {
		isMoving	 = false;
		rigidbody.useGravity = true;
		releaseParts();
	}
	
	public override bool IsSettled() {
		// A platform still driven by its motor always counts as settled.
		if (isMoving) {
			return true;
		}
		return base.IsSettled ();
	}
	
	/// <summary>
	/// Clears the riding flag on every tracked part so their own settle checks apply again.
	/// </summary>
	private void releaseParts() {
		foreach (MachinePart machinePart in machineParts) {
			machinePart.isAttachedToMovingPart = false;
		}
		machineParts.Clear();
	}
}
