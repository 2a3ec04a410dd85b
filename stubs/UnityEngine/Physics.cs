// Stand-in for the Unity engine's physics: rigid bodies moved each fixed step, box colliders tested as world axis-aligned boxes, trigger and collision messages, ray and sphere queries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	// Friction of a collider's surface. Colliders keep the very instance they are given.
	public class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; } = 0.6f;

		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		// Radians a second about the world axes.
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float angularDrag { get; set; } = 0.05f;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		public Rigidbody() { Physics.Register(this); }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		internal void Integrate(float dt)
		{
			Vector3 v = velocity;
			if (useGravity) v += Physics.gravity * dt;
			Vector3 w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
			if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
			velocity = v;
			angularVelocity = w;
			transform.position += v * dt;
			float Angle = w.magnitude * dt;
			if (Angle > 0f) {
				// Turn about the world axis w by Angle: q(axis, angle) * rotation.
				Vector3 Axis = w / w.magnitude * (float)Math.Sin(Angle * 0.5f);
				float Cw = (float)Math.Cos(Angle * 0.5f);
				Quaternion r = transform.rotation;
				Quaternion q = new Quaternion(
					Cw * r.x + Axis.x * r.w + Axis.y * r.z - Axis.z * r.y,
					Cw * r.y + Axis.y * r.w + Axis.z * r.x - Axis.x * r.z,
					Cw * r.z + Axis.z * r.w + Axis.x * r.y - Axis.y * r.x,
					Cw * r.w - Axis.x * r.x - Axis.y * r.y - Axis.z * r.z);
				float Len = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
				transform.rotation = new Quaternion(q.x / Len, q.y / Len, q.z / Len, q.w / Len);
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		public Collider() { Physics.Register(this); }

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody Body = t.gameObject.GetComponent<Rigidbody>();
					if (Body != null) return Body;
				}
				return null;
			}
		}

		internal bool Live { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		// The world axis-aligned box; false for a collider without one.
		internal virtual bool GetBox(out Vector3 Min, out Vector3 Max) { Min = Max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Rotation is ignored: the box is the scaled size, axis-aligned, around the transformed centre.
		internal override bool GetBox(out Vector3 Min, out Vector3 Max)
		{
			Vector3 Scale = transform.lossyScale;
			Vector3 Half = new Vector3(Math.Abs(size.x * Scale.x), Math.Abs(size.y * Scale.y), Math.Abs(size.z * Scale.z)) * 0.5f;
			Vector3 Centre = transform.TransformPoint(center);
			Min = Centre - Half;
			Max = Centre + Half;
			return true;
		}
	}

	public struct ContactPoint
	{
		// Points from the other collider towards this one.
		public Vector3 normal { get; internal set; }
	}

	// What a collision message carries: the other side of the contact.
	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public float distance { get; set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		// Solid boxes this close count as touching, so a body resting on a box stays in contact.
		internal const float ContactOffset = 0.05f;
		// Unity's surface friction when neither collider has a material.
		const float DefaultFriction = 0.6f;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// Every collider and body ever made; destroyed ones are dropped each step.
		static readonly List<Collider> Colliders = new List<Collider>();
		static readonly List<Rigidbody> Bodies = new List<Rigidbody>();

		internal static void Register(Component c)
		{
			if (c is Collider Col && !Colliders.Contains(Col)) Colliders.Add(Col);
			if (c is Rigidbody Body && !Bodies.Contains(Body)) Bodies.Add(Body);
		}

		sealed class Pair { public Collider A, B; public bool Trigger; public int Seen; }

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) p, (Collider, Collider) q)
			{
				return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
					|| ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
			}
			public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2); }
		}

		static readonly Dictionary<(Collider, Collider), Pair> Pairs = new Dictionary<(Collider, Collider), Pair>(new PairComparer());
		static int Step;

		// For EngineHost.Reset: default gravity and settings, no contacts.
		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			Pairs.Clear();
			Colliders.RemoveAll(c => c == null);
			Bodies.RemoveAll(b => b == null);
		}

		// One fixed step: move each active body, then find the boxes it meets. Messages are sent after all bodies have moved.
		// A pair whose collider is destroyed, disabled or made inactive is dropped without an exit message (as Unity does).
		internal static void Simulate(float dt)
		{
			Step++;
			Colliders.RemoveAll(c => c == null);
			Bodies.RemoveAll(b => b == null);
			var Owner = new Dictionary<Collider, Rigidbody>();
			var Live = new List<Collider>();
			foreach (Collider c in Colliders) {
				if (!c.Live) continue;
				Live.Add(c);
				Owner[c] = c.attachedRigidbody;
			}
			var Messages = new List<Action>();
			foreach (Rigidbody Body in Bodies.ToArray()) {
				if (Body == null || !Body.gameObject.activeInHierarchy) continue;
				Vector3 Before = Body.transform.position;
				if (!Body.isKinematic) Body.Integrate(dt);
				Collide(Body, Before, dt, Live, Owner, Messages);
			}
			foreach (Pair p in new List<Pair>(Pairs.Values)) {
				if (p.Seen == Step) continue;
				Pairs.Remove((p.A, p.B));
				if (!p.A.Live || !p.B.Live) continue;
				string Name = p.Trigger ? "OnTriggerExit" : "OnCollisionExit";
				Messages.Add(() => {
					Send(p.A, Name, p.Trigger ? (object)p.B : MakeCollision(p.B, Vector3.zero, Vector3.zero));
					Send(p.B, Name, p.Trigger ? (object)p.A : MakeCollision(p.A, Vector3.zero, Vector3.zero));
				});
			}
			foreach (Action m in Messages) m();
		}

		static void Collide(Rigidbody Body, Vector3 Before, float dt, List<Collider> Live, Dictionary<Collider, Rigidbody> Owner, List<Action> Messages)
		{
			float Mu = -1f;
			Vector3 FrictionNormal = Vector3.zero, FrictionVelocity = Vector3.zero;
			foreach (Collider c in Live) {
				if (Owner[c] != Body) continue;
				foreach (Collider o in Live) {
					Rigidbody Other = Owner[o];
					if (Other == Body) continue;
					Pairs.TryGetValue((c, o), out Pair p);
					if (p != null && p.Seen == Step) continue;
					bool Trigger = c.isTrigger || o.isTrigger;
					if (!Trigger && Body.isKinematic) continue;
					if (!c.GetBox(out Vector3 Min, out Vector3 Max) || !o.GetBox(out Vector3 OMin, out Vector3 OMax)) continue;
					Vector3 Moved = Body.transform.position - Before;
					if (Trigger) {
						// The box swept over the step, so a fast body cannot pass a thin trigger unseen.
						if (!Overlaps(Vector3.Min(Min, Min - Moved), Vector3.Max(Max, Max - Moved), OMin, OMax, 0f)) continue;
						if (p == null) {
							p = Pairs[(c, o)] = new Pair { A = c, B = o, Trigger = true };
							Messages.Add(() => { Send(c, "OnTriggerEnter", o); Send(o, "OnTriggerEnter", c); });
						}
						p.Seen = Step;
						continue;
					}
					// Penetration depth on each axis (negative: the gap between the boxes).
					Vector3 Pen = Vector3.Min(Max - OMin, OMax - Min);
					if (Math.Min(Pen.x, Math.Min(Pen.y, Pen.z)) < -ContactOffset) continue;
					// The contact face: the least penetrated axis among those the body was not yet past before this step.
					Vector3 Side = (Min + Max) - (OMin + OMax);
					int Axis = -1;
					for (int Pass = 0; Pass < 2 && Axis < 0; Pass++)
						for (int i = 0; i < 3; i++) {
							float Sign = Get(Side, i) >= 0f ? 1f : -1f;
							bool WasApart = Get(Pen, i) + Sign * Get(Moved, i) <= ContactOffset;
							if ((Pass == 1 || WasApart) && (Axis < 0 || Get(Pen, i) < Get(Pen, Axis))) Axis = i;
						}
					Vector3 Normal = Unit(Axis, Get(Side, Axis) >= 0f ? 1f : -1f);
					Vector3 OtherVelocity = Other != null ? Other.velocity : Vector3.zero;
					Vector3 Relative = Body.velocity - OtherVelocity;
					if (p == null) {
						p = Pairs[(c, o)] = new Pair { A = c, B = o };
						Messages.Add(() => {
							Send(c, "OnCollisionEnter", MakeCollision(o, Relative, Normal));
							Send(o, "OnCollisionEnter", MakeCollision(c, -Relative, -Normal));
						});
					}
					p.Seen = Step;
					// Push the body out, and take away its speed into the surface.
					if (Get(Pen, Axis) > 0f) Body.transform.position += Normal * Get(Pen, Axis);
					float Into = Vector3.Dot(Relative, Normal);
					if (Into < 0f) Body.velocity -= Normal * Into;
					float f = Friction(c, o);
					if (f > Mu) { Mu = f; FrictionNormal = Normal; FrictionVelocity = OtherVelocity; }
				}
			}
			if (Mu <= 0f) return;
			// Friction once a step from the strongest touching surface: slows the sliding speed by friction * |gravity| * dt.
			Vector3 Rel = Body.velocity - FrictionVelocity;
			Vector3 Tangent = Rel - FrictionNormal * Vector3.Dot(Rel, FrictionNormal);
			float Speed = Tangent.magnitude;
			if (Speed > 0f) Body.velocity -= Tangent / Speed * Math.Min(Speed, Mu * gravity.magnitude * dt);
		}

		// The lowest friction of the materials present; Unity's default when neither collider has one.
		static float Friction(Collider a, Collider b)
		{
			if (a.material == null && b.material == null) return DefaultFriction;
			if (a.material == null) return b.material.dynamicFriction;
			if (b.material == null) return a.material.dynamicFriction;
			return Math.Min(a.material.dynamicFriction, b.material.dynamicFriction);
		}

		static Collision MakeCollision(Collider Other, Vector3 Relative, Vector3 Normal)
		{
			var Contact = new ContactPoint { normal = Normal };
			return new Collision { collider = Other, relativeVelocity = Relative, contacts = new[] { Contact } };
		}

		// To the collider's object, and to its body's object when that is another (a part of a plane).
		static void Send(Collider c, string Name, object Arg)
		{
			if (c == null) return;
			GameObject Obj = c.gameObject;
			if (Obj.activeInHierarchy) Obj.SendMessage(Name, Arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody Body = c.attachedRigidbody;
			if (Body != null && Body.gameObject != Obj && Body.gameObject.activeInHierarchy)
				Body.gameObject.SendMessage(Name, Arg, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlaps(Vector3 Min, Vector3 Max, Vector3 OMin, Vector3 OMax, float Margin)
		{
			return Min.x <= OMax.x + Margin && OMin.x <= Max.x + Margin && Min.y <= OMax.y + Margin && OMin.y <= Max.y + Margin
				&& Min.z <= OMax.z + Margin && OMin.z <= Max.z + Margin;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static Vector3 Unit(int i, float Sign) { return new Vector3(i == 0 ? Sign : 0f, i == 1 ? Sign : 0f, i == 2 ? Sign : 0f); }

		static bool Hits(Collider c, int LayerMask, QueryTriggerInteraction Query)
		{
			if (!c.Live || (LayerMask & (1 << c.gameObject.layer)) == 0) return false;
			return !c.isTrigger || Query == QueryTriggerInteraction.Collide;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(origin, direction, out RaycastHit Hit, maxDistance, layerMask, queryTriggerInteraction);
		}

		// The nearest box the ray enters within maxDistance. A ray that starts inside a box does not hit it (as in Unity).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			float Length = direction.magnitude;
			if (Length <= 0f) return false;
			Vector3 Dir = direction / Length;
			bool Found = false;
			foreach (Collider c in Colliders.ToArray()) {
				if (c == null || !Hits(c, layerMask, queryTriggerInteraction) || !c.GetBox(out Vector3 Min, out Vector3 Max)) continue;
				float Near = 0f, Far = float.PositiveInfinity;
				int Axis = -1;
				bool Miss = false;
				for (int i = 0; i < 3 && !Miss; i++) {
					float o = Get(origin, i), d = Get(Dir, i), Lo = Get(Min, i), Hi = Get(Max, i);
					if (Math.Abs(d) < 1e-9f) { Miss = o < Lo || o > Hi; continue; }
					float t1 = (Lo - o) / d, t2 = (Hi - o) / d;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > Near) { Near = t1; Axis = i; }
					Far = Math.Min(Far, t2);
					Miss = Near > Far;
				}
				if (Miss || Axis < 0 || Near > maxDistance || Found && Near >= hitInfo.distance) continue;
				Found = true;
				hitInfo = new RaycastHit { distance = Near };
			}
			return Found;
		}

		// Whether any box lies within radius of position.
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			foreach (Collider c in Colliders.ToArray()) {
				if (c == null || !Hits(c, layerMask, queryTriggerInteraction) || !c.GetBox(out Vector3 Min, out Vector3 Max)) continue;
				Vector3 Closest = Vector3.Max(Min, Vector3.Min(Max, position));
				if ((Closest - position).sqrMagnitude <= radius * radius) return true;
			}
			return false;
		}
	}
}
