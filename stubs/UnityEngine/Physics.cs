// A plain stand-in for the engine's physics, axis-aligned boxes only, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// How AddForce changes velocity: Force and Acceleration over the next step, Impulse and
	/// VelocityChange at once. Every body has mass 1, so the pairs act alike.
	/// </summary>
	public enum ForceMode {
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	/// <summary>
	/// Axes a body may not move along. Rotation is not simulated, so the rotation flags change nothing.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	/// <summary>
	/// Kept for the scripts; nothing is drawn, so it changes nothing.
	/// </summary>
	public enum RigidbodyInterpolation {
		None,
		Interpolate
	}

	/// <summary>
	/// A body of mass 1 moved by Physics.Step: gravity, velocity, pushes from other boxes.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public bool freezeRotation;
		public RigidbodyInterpolation interpolation;
		// Acceleration asked for by Force and Acceleration modes, used up by the next step.
		[NonSerialized] internal Vector3 pendingAcceleration;

		public void AddForce(Vector3 force) {
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) {
				return;
			}
			if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) {
				velocity += force;
			} else {
				pendingAcceleration += force;
			}
		}

		/// <summary>
		/// Rotation is not simulated, so a torque has nothing to act on.
		/// </summary>
		public void AddTorque(float x, float y, float z) {
		}

		/// <summary>
		/// A force away from the blast (raised by upwardsModifier), full at its centre and zero at the radius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			float distance = (transform.position - explosionPosition).magnitude;
			if (distance >= explosionRadius) {
				return;
			}
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			Vector3 direction = away.magnitude > 0 ? away.normalized : Vector3.up;
			AddForce(direction * (explosionForce * (1 - distance / explosionRadius)));
		}
	}

	/// <summary>
	/// An axis-aligned box: centre transform.position, size transform.localScale.
	/// Without a Rigidbody on its object it never moves.
	/// </summary>
	public class Collider : Component {
	}

	/// <summary>
	/// Holds its object's Rigidbody in place until the joint is destroyed or a hit's impulse passes breakForce.
	/// </summary>
	public class HingeJoint : Component {
		public float breakForce = float.PositiveInfinity;
		// Set when a hit breaks the joint; it lets go at once, though Destroy removes it at the frame's end.
		[NonSerialized] internal bool broken;
	}

	/// <summary>
	/// What OnCollisionEnter and OnCollisionExit receive: the other object and the impulse of the hit.
	/// </summary>
	public class Collision {
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Vector3 impactForceSum;
	}

	/// <summary>
	/// The nearest box a ray met; all empty when it met none.
	/// </summary>
	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;

		public Transform transform {
			get { return collider != null ? collider.transform : null; }
		}

		public Rigidbody rigidbody {
			get { return collider != null ? collider.GetComponent<Rigidbody>() : null; }
		}
	}

	/// <summary>
	/// Queries on the boxes and the step run by the frame loop every fixed 0.02 s.
	/// </summary>
	public static class Physics {
		const float Gravity = -9.81f;
		const float Friction = 0.5f;
		// A body touching something and slower than this stops.
		const float SleepSpeed = 0.1f;
		// Boxes closer than NewContactGap start touching; a contact lasts while closer than KeepContactGap.
		const float NewContactGap = 0.001f;
		const float KeepContactGap = 0.02f;
		// Largest move of a body in one sub-step, so fast bodies don't pass through boxes.
		const float MaxMove = 0.2f;

		// Pairs of colliders touching after the last step; world state, not component state.
		static List<Collider[]> contacts = new List<Collider[]>();

		/// <summary>
		/// One collider during a step: position, half size and velocity as arrays indexed by axis.
		/// </summary>
		class Box {
			public Collider collider;
			public Rigidbody body;
			public HingeJoint joint;
			public bool dynamic;
			public bool moves;
			// Held up, within this sub-step, by something fixed or by another grounded box.
			public bool grounded;
			// The impulse that broke the joint this step, for OnJointBreak; 0 if none did.
			public float breakImpulse;
			public float[] p;
			public float[] h;
			public float[] v;

			public Box(Collider c) {
				collider = c;
				Vector3 pos = c.transform.position;
				Vector3 size = c.transform.localScale;
				p = new float[] { pos.x, pos.y, pos.z };
				h = new float[] { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
				body = c.GetComponent<Rigidbody>();
				dynamic = body != null && !body.isKinematic;
				if (dynamic) {
					joint = Holding(c);
					moves = joint == null;
					v = new float[] { body.velocity.x, body.velocity.y, body.velocity.z };
				} else {
					v = new float[3];
				}
			}

			public float Inverse(int axis) {
				return moves && !Frozen(body, axis) ? 1 : 0;
			}
		}

		static HingeJoint Holding(Component c) {
			HingeJoint joint = c.GetComponent<HingeJoint>();
			return joint != null && !joint.broken ? joint : null;
		}

		static bool Frozen(Rigidbody body, int axis) {
			return ((int)body.constraints & (2 << axis)) != 0;
		}

		static Vector3 ToVector(float[] a) {
			return new Vector3(a[0], a[1], a[2]);
		}

		/// <summary>
		/// Overlap of two boxes along their least-overlapping axis; negative is the gap between them.
		/// </summary>
		static float Overlap(Box a, Box b, out int axis) {
			float least = float.MaxValue;
			axis = 0;
			for (int k = 0; k < 3; k++) {
				float o = a.h[k] + b.h[k] - Math.Abs(b.p[k] - a.p[k]);
				if (o < least) {
					least = o;
					axis = k;
				}
			}
			return least;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) {
			return Raycast(ray.origin, ray.direction, out hit);
		}

		/// <summary>
		/// The nearest box in front of origin (slab test); a box holding origin is not hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { dir.x, dir.y, dir.z };
			float best = float.MaxValue;
			foreach (Collider c in Engine.Live<Collider>()) {
				Box box = new Box(c);
				float enter = float.MinValue;
				float exit = float.MaxValue;
				for (int k = 0; k < 3 && enter <= exit; k++) {
					float min = box.p[k] - box.h[k];
					float max = box.p[k] + box.h[k];
					if (d[k] == 0) {
						if (o[k] < min || o[k] > max) {
							exit = float.MinValue;
						}
						continue;
					}
					float t1 = (min - o[k]) / d[k];
					float t2 = (max - o[k]) / d[k];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && enter >= 0 && enter < best) {
					best = enter;
					hit.collider = c;
					hit.point = origin + dir * enter;
				}
			}
			return hit.collider != null;
		}

		/// <summary>
		/// Every box with a point within radius of position.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			float[] centre = { position.x, position.y, position.z };
			foreach (Collider c in Engine.Live<Collider>()) {
				Box box = new Box(c);
				float sum = 0;
				for (int k = 0; k < 3; k++) {
					float outside = Math.Max(0, Math.Abs(centre[k] - box.p[k]) - box.h[k]);
					sum += outside * outside;
				}
				if (sum <= radius * radius) {
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// One fixed step: forces and gravity, moves in sub-steps with boxes pushed apart, friction,
		/// sleep, broken joints, then OnCollisionEnter for new contacts and OnCollisionExit for ended ones.
		/// </summary>
		internal static void Step(float dt) {
			List<Box> boxes = new List<Box>();
			Dictionary<Collider, int> index = new Dictionary<Collider, int>(ReferenceEqualityComparer.Instance);
			HashSet<Rigidbody> boxed = new HashSet<Rigidbody>(ReferenceEqualityComparer.Instance);
			foreach (Collider c in Engine.Live<Collider>()) {
				index[c] = boxes.Count;
				Box box = new Box(c);
				boxes.Add(box);
				if (box.body != null) {
					boxed.Add(box.body);
				}
			}

			// Velocities: held bodies stay still, free ones take their forces and gravity.
			foreach (Rigidbody body in Engine.Live<Rigidbody>()) {
				Vector3 accel = body.pendingAcceleration;
				body.pendingAcceleration = Vector3.zero;
				if (body.isKinematic) {
					continue;
				}
				if (Holding(body) != null) {
					body.velocity = Vector3.zero;
					continue;
				}
				if (body.useGravity) {
					accel.y += Gravity;
				}
				body.velocity = Constrain(body, body.velocity + accel * dt);
				if (!boxed.Contains(body)) {
					body.transform.position += body.velocity * dt;
				}
			}

			float fastest = 0;
			foreach (Box box in boxes) {
				if (box.moves) {
					box.v = new float[] { box.body.velocity.x, box.body.velocity.y, box.body.velocity.z };
					fastest = Math.Max(fastest, box.body.velocity.magnitude);
				}
			}

			// Move and push apart; impulses per pair (key i * n + j, i < j) as the push on box j.
			int n = boxes.Count;
			Dictionary<long, Vector3> impulses = new Dictionary<long, Vector3>();
			int subSteps = Math.Min(10, Math.Max(1, (int)Math.Ceiling(fastest * dt / MaxMove)));
			float h = dt / subSteps;
			for (int s = 0; s < subSteps; s++) {
				foreach (Box box in boxes) {
					if (box.moves) {
						for (int k = 0; k < 3; k++) {
							if (!Frozen(box.body, k)) {
								box.p[k] += box.v[k] * h;
							}
						}
					}
				}
				Resolve(boxes, impulses);
			}

			// Contacts now: pushed this step, or touching (a little further for one already there).
			HashSet<long> before = new HashSet<long>();
			foreach (Collider[] pair in contacts) {
				int i, j;
				if (index.TryGetValue(pair[0], out i) && index.TryGetValue(pair[1], out j)) {
					before.Add(Math.Min(i, j) * (long)n + Math.Max(i, j));
				}
			}
			List<long> entered = new List<long>();
			HashSet<long> now = new HashSet<long>();
			bool[] touching = new bool[n];
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					if (!boxes[i].dynamic && !boxes[j].dynamic) {
						continue;
					}
					long key = i * (long)n + j;
					int axis;
					float gap = -Overlap(boxes[i], boxes[j], out axis);
					bool was = before.Contains(key);
					if (impulses.ContainsKey(key) || gap < (was ? KeepContactGap : NewContactGap)) {
						now.Add(key);
						touching[i] = touching[j] = true;
						if (!was) {
							entered.Add(key);
						}
					}
				}
			}

			// Write back; bodies touching something and nearly still come to rest.
			for (int i = 0; i < n; i++) {
				Box box = boxes[i];
				if (!box.moves) {
					continue;
				}
				Vector3 v = Constrain(box.body, ToVector(box.v));
				if (touching[i] && v.magnitude < SleepSpeed) {
					v = Vector3.zero;
				}
				box.body.velocity = v;
				Vector3 was = box.collider.transform.position;
				if (was.x != box.p[0] || was.y != box.p[1] || was.z != box.p[2]) {
					box.collider.transform.position = ToVector(box.p);
				}
			}
			foreach (Box box in boxes) {
				if (box.breakImpulse > 0) {
					Engine.Send(box.collider.gameObject, "OnJointBreak", box.breakImpulse);
				}
			}

			contacts = new List<Collider[]>();
			foreach (long key in now) {
				contacts.Add(new Collider[] { boxes[(int)(key / n)].collider, boxes[(int)(key % n)].collider });
			}
			foreach (long key in entered) {
				Vector3 impulse;
				impulses.TryGetValue(key, out impulse);
				Tell(boxes[(int)(key / n)], boxes[(int)(key % n)], "OnCollisionEnter", impulse);
			}
			foreach (long key in before) {
				if (!now.Contains(key)) {
					Tell(boxes[(int)(key / n)], boxes[(int)(key % n)], "OnCollisionExit", Vector3.zero);
				}
			}
		}

		static Vector3 Constrain(Rigidbody body, Vector3 v) {
			return new Vector3(Frozen(body, 0) ? 0 : v.x, Frozen(body, 1) ? 0 : v.y, Frozen(body, 2) ? 0 : v.z);
		}

		/// <summary>
		/// Sends a message to both objects of a pair; impulse is the push on b (a gets its opposite).
		/// </summary>
		static void Tell(Box a, Box b, string message, Vector3 impulse) {
			Collision toA = new Collision();
			toA.gameObject = b.collider.gameObject;
			toA.rigidbody = b.body;
			toA.impactForceSum = -impulse;
			Collision toB = new Collision();
			toB.gameObject = a.collider.gameObject;
			toB.rigidbody = a.body;
			toB.impactForceSum = impulse;
			Engine.Send(a.collider.gameObject, message, toA);
			Engine.Send(b.collider.gameObject, message, toB);
		}

		/// <summary>
		/// Pushes overlapping boxes apart, a few passes; lower pairs first, deeper first among equals,
		/// so stacks build up from what holds them and a body sliding over a joint between two boxes
		/// is lifted by the deeper one rather than stopped by the edge of the other.
		/// </summary>
		static void Resolve(List<Box> boxes, Dictionary<long, Vector3> impulses) {
			int n = boxes.Count;
			List<long> pairs = new List<long>();
			for (int i = 0; i < n; i++) {
				boxes[i].grounded = false;
				for (int j = i + 1; j < n; j++) {
					int axis;
					if ((boxes[i].moves || boxes[j].moves) && Overlap(boxes[i], boxes[j], out axis) > -MaxMove - KeepContactGap) {
						pairs.Add(i * (long)n + j);
					}
				}
			}
			for (int pass = 0; pass < 10 && pairs.Count > 0; pass++) {
				float[] bottom = new float[pairs.Count];
				float[] depth = new float[pairs.Count];
				for (int q = 0; q < pairs.Count; q++) {
					Box a = boxes[(int)(pairs[q] / n)];
					Box b = boxes[(int)(pairs[q] % n)];
					int axis;
					bottom[q] = Math.Max(a.p[1] - a.h[1], b.p[1] - b.h[1]);
					depth[q] = Overlap(a, b, out axis);
				}
				int[] order = new int[pairs.Count];
				for (int q = 0; q < order.Length; q++) {
					order[q] = q;
				}
				Array.Sort(order, (x, y) => bottom[x] != bottom[y] ? bottom[x].CompareTo(bottom[y]) : depth[y].CompareTo(depth[x]));
				bool pushed = false;
				foreach (int q in order) {
					pushed |= Push(boxes[(int)(pairs[q] / n)], boxes[(int)(pairs[q] % n)], pairs[q], impulses);
				}
				if (!pushed) {
					break;
				}
			}
		}

		/// <summary>
		/// Separates two boxes along the axis of least overlap, mass-weighted; removes their closing
		/// velocity there, applies friction on the other axes and breaks a joint the impulse passes.
		/// </summary>
		static bool Push(Box a, Box b, long key, Dictionary<long, Vector3> impulses) {
			int axis;
			float depth = Overlap(a, b, out axis);
			float ia = a.Inverse(axis);
			float ib = b.Inverse(axis);
			float sign = b.p[axis] >= a.p[axis] ? 1 : -1;
			// Something resting on what is held up is pushed alone, as if that were fixed.
			if (axis == 1 && sign > 0 && a.grounded) {
				ia = 0;
			} else if (axis == 1 && sign < 0 && b.grounded) {
				ib = 0;
			}
			if (depth <= 1e-6f || ia + ib == 0) {
				return false;
			}
			if (axis == 1) {
				if (sign > 0 && ia == 0) {
					b.grounded = true;
				} else if (sign < 0 && ib == 0) {
					a.grounded = true;
				}
			}
			a.p[axis] -= sign * depth * ia / (ia + ib);
			b.p[axis] += sign * depth * ib / (ia + ib);
			float closing = (b.v[axis] - a.v[axis]) * sign;
			if (closing >= 0) {
				return true;
			}
			float j = -closing / (ia + ib);
			a.v[axis] -= sign * j * ia;
			b.v[axis] += sign * j * ib;

			float[] slide = new float[3];
			float length = 0;
			for (int k = 0; k < 3; k++) {
				if (k != axis) {
					slide[k] = b.v[k] - a.v[k];
					length += slide[k] * slide[k];
				}
			}
			length = (float)Math.Sqrt(length);
			if (length > 0) {
				float change = Math.Min(length, Friction * j * (ia + ib)) / length / (ia + ib);
				for (int k = 0; k < 3; k++) {
					a.v[k] += slide[k] * change * ia;
					b.v[k] -= slide[k] * change * ib;
				}
			}

			Vector3 sum;
			impulses.TryGetValue(key, out sum);
			float[] push = new float[3];
			push[axis] = sign * j;
			impulses[key] = sum + ToVector(push);
			Break(a, j);
			Break(b, j);
			return true;
		}

		static void Break(Box box, float impulse) {
			if (box.joint != null && impulse > box.joint.breakForce) {
				box.joint.broken = true;
				Object.Destroy(box.joint);
				box.joint = null;
				box.breakImpulse = impulse;
			}
		}
	}
}
