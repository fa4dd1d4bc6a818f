// Stand-in for the engine's 2D physics (UnityEngine): axis-aligned colliders, bodies, contacts, triggers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// A collider's world shape: a box (half extents h) or a circle (radius r).
	internal struct Shape
	{
		public Vector2 c, h;
		public float r;
		public bool circle;
	}

	public abstract class Collider2D : Behaviour
	{
		internal static List<Collider2D> all = new List<Collider2D>();
		static int lastId;
		public bool isTrigger;
		public Vector2 center;
		[NonSerialized] internal int id = ++lastId;

		public Collider2D() { all.Add(this); }

		internal abstract Shape Shape();

		[NonSerialized] long stamp = -1;
		[NonSerialized] Shape cached;

		// The world shape for queries, worked out once per frame and physics step.
		internal Shape QueryShape()
		{
			if (stamp != Physics2D.Stamp) {
				stamp = Physics2D.Stamp;
				cached = Shape();
			}
			return cached;
		}

		internal Vector2 WorldCenter(out Vector2 _scale)
		{
			Vector3 s = transform.lossyScale;
			_scale = new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
			Vector3 p = transform.position;
			return new Vector2(p.x + center.x * s.x, p.y + center.y * s.y);
		}

		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }

		// The nearest body on this object or a parent.
		internal Rigidbody2D Body(Dictionary<GameObject, Rigidbody2D> _bodies)
		{
			for (Transform t = transform; t != null; t = t.parent) {
				Rigidbody2D b;
				if (_bodies.TryGetValue(t.gameObject, out b)) return b;
			}
			return null;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape Shape()
		{
			Vector2 s;
			Vector2 c = WorldCenter(out s);
			return new Shape { c = c, h = new Vector2(Mathf.Abs(size.x) * s.x, Mathf.Abs(size.y) * s.y) * 0.5f };
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape Shape()
		{
			Vector2 s;
			Vector2 c = WorldCenter(out s);
			float r = radius * Mathf.Max(s.x, s.y);
			return new Shape { c = c, h = new Vector2(r, r), r = r, circle = true };
		}
	}

	public class Rigidbody2D : Component
	{
		internal static List<Rigidbody2D> all = new List<Rigidbody2D>();
		[NonSerialized] public Vector2 velocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		[NonSerialized] internal Vector2 force;

		public Rigidbody2D() { all.Add(this); }

		public void AddForce(Vector2 _force) { force += _force; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Collider2D collider;
		public float distance;

		public static implicit operator bool(RaycastHit2D _hit) { return _hit.collider != null; }
	}

	public struct LayerMask
	{
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		public static int NameToLayer(string _name)
		{
			int layer;
			// An unknown name gets a new layer, the next above the highest in use and at least 8,
			// so the first such name returns 8; Unity instead returns -1 for a layer name that is
			// not defined.
			if (!layers.TryGetValue(_name, out layer)) layers[_name] = layer = Math.Max(8, layers.Values.Max() + 1);
			return layer;
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		const float TOUCH = 0.01f, SLOP = 1e-5f, SUBSTEP = 0.1f, FRICTION = 0.4f;

		class Contact
		{
			public Collider2D a, b;
			public Collision2D coll;
		}

		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		internal static void Reset()
		{
			Collider2D.all.Clear();
			Rigidbody2D.all.Clear();
			contacts.Clear();
		}

		static List<Collider2D> LiveColliders(int _mask)
		{
			var list = new List<Collider2D>();
			foreach (Collider2D c in Collider2D.all) {
				if ((_mask & (1 << c.gameObject.layer)) != 0 && c.Live) list.Add(c);
			}
			return list;
		}

		static long stamp;

		// Changes with every frame and every physics step.
		internal static long Stamp { get { return stamp + Time.frameCount * 64L; } }

		internal static void Simulate(float _dt)
		{
			stamp = (stamp + 1) % 64;
			Rigidbody2D.all.RemoveAll(b => !b);
			Collider2D.all.RemoveAll(c => !c);
			var bodies = new Dictionary<GameObject, Rigidbody2D>();
			foreach (Rigidbody2D b in Rigidbody2D.all) {
				if (b.gameObject.activeInHierarchy) bodies[b.gameObject] = b;
			}
			// Kinematic bodies only follow their velocity.
			foreach (Rigidbody2D b in bodies.Values) {
				if (b.isKinematic && b.velocity != Vector2.zero) b.transform.position += (Vector3)(b.velocity * _dt);
			}
			Collider2D[] cols = LiveColliders(~0).ToArray();
			var owner = new Rigidbody2D[cols.Length];
			var shapes = new Shape[cols.Length];
			var solids = new List<int>();
			for (int i = 0; i < cols.Length; i++) {
				owner[i] = cols[i].Body(bodies);
				shapes[i] = cols[i].Shape();
				// Only colliders with no body or a kinematic one act as solids, so two dynamic
				// bodies pass through each other here, while in Unity they collide.
				if (!cols[i].isTrigger && (owner[i] == null || owner[i].isKinematic)) solids.Add(i);
			}
			var now = new Dictionary<long, Contact>();
			foreach (Rigidbody2D b in bodies.Values) {
				if (b.isKinematic) continue;
				var own = new List<int>();
				for (int i = 0; i < cols.Length; i++) {
					if (owner[i] == b && !cols[i].isTrigger) own.Add(i);
				}
				Move(b, _dt, own, shapes, solids);
				foreach (int i in own) {
					foreach (int j in solids) Touch(cols[i], shapes[i], cols[j], shapes[j], now);
				}
			}
			for (int i = 0; i < cols.Length; i++) {
				if (!cols[i].isTrigger) continue;
				for (int j = 0; j < cols.Length; j++) {
					if (owner[i] == owner[j]) continue;
					long key = Key(Math.Min(cols[i].id, cols[j].id), Math.Max(cols[i].id, cols[j].id));
					if (!now.ContainsKey(key) && Overlaps(shapes[i], shapes[j])) now[key] = new Contact { a = cols[i], b = cols[j] };
				}
			}
			Dispatch(now);
		}

		static long Key(int _a, int _b) { return ((long)_a << 32) | (uint)_b; }

		// Gravity and forces, then the move in small steps, each followed by pushing out of solids.
		static void Move(Rigidbody2D _b, float _dt, List<int> _own, Shape[] _shapes, List<int> _solids)
		{
			_b.velocity += (gravity * _b.gravityScale + _b.force / _b.mass) * _dt;
			_b.force = Vector2.zero;
			Vector2 move = _b.velocity * _dt;
			int steps = Math.Max(1, Mathf.CeilToInt(move.magnitude / SUBSTEP));
			Vector2 total = Vector2.zero;
			bool grounded = false;
			for (int s = 0; s < steps; s++) {
				Shift(_own, _shapes, move / steps);
				total += move / steps;
				for (int it = 0; it < 8; it++) {
					float best = 0f, ox = 0f, oy = 0f;
					Shape a = default(Shape), o = default(Shape);
					foreach (int i in _own) {
						foreach (int j in _solids) {
							float x, y;
							// Pushing out works on bounding boxes, so a circle collider on a body
							// meets solids as its square, unlike Unity, which collides the true
							// circle.
							Overlap(_shapes[i], _shapes[j], out x, out y);
							if (x > SLOP && y > SLOP && x * y > best) {
								best = x * y; ox = x; oy = y; a = _shapes[i]; o = _shapes[j];
							}
						}
					}
					if (best == 0f) break;
					Vector2 push = ox < oy
						? new Vector2(a.c.x >= o.c.x ? ox : -ox, 0f)
						: new Vector2(0f, a.c.y >= o.c.y ? oy : -oy);
					Shift(_own, _shapes, push);
					total += push;
					if (push.x != 0f && push.x * _b.velocity.x < 0f) _b.velocity.x = 0f;
					if (push.y != 0f && push.y * _b.velocity.y < 0f) _b.velocity.y = 0f;
					grounded |= push.y > 0f;
				}
			}
			// Friction of a body resting on a floor (the default material's 0.4 against its weight).
			if (grounded) _b.velocity.x = Mathf.Sign(_b.velocity.x) * Math.Max(0f, Math.Abs(_b.velocity.x) - FRICTION * -gravity.y * _b.gravityScale * _dt);
			Vector3 p = _b.transform.position;
			// Only the position changes: bodies never turn here, while Unity rotates a dynamic
			// body unless its rotation is frozen.
			_b.transform.position = new Vector3(p.x + total.x, p.y + total.y, p.z);
		}

		static void Shift(List<int> _own, Shape[] _shapes, Vector2 _d)
		{
			foreach (int i in _own) _shapes[i].c += _d;
		}

		// Overlap of the two bounding boxes on each axis (negative: the gap).
		static void Overlap(Shape _a, Shape _b, out float _x, out float _y)
		{
			_x = Math.Min(_a.c.x + _a.h.x, _b.c.x + _b.h.x) - Math.Max(_a.c.x - _a.h.x, _b.c.x - _b.h.x);
			_y = Math.Min(_a.c.y + _a.h.y, _b.c.y + _b.h.y) - Math.Max(_a.c.y - _a.h.y, _b.c.y - _b.h.y);
		}

		// A body collider touching a solid (within TOUCH, not only at a corner) makes a contact.
		static void Touch(Collider2D _a, Shape _sa, Collider2D _b, Shape _sb, Dictionary<long, Contact> _now)
		{
			float x, y;
			Overlap(_sa, _sb, out x, out y);
			if (x < -TOUCH || y < -TOUCH || Math.Max(x, y) <= TOUCH) return;
			float left = Math.Max(_sa.c.x - _sa.h.x, _sb.c.x - _sb.h.x), bottom = Math.Max(_sa.c.y - _sa.h.y, _sb.c.y - _sb.h.y);
			ContactPoint2D cp = new ContactPoint2D();
			if (x < y) {
				cp.normal = new Vector2(_sa.c.x >= _sb.c.x ? 1f : -1f, 0f);
				cp.point = new Vector2(_sa.c.x >= _sb.c.x ? left : left + x, bottom + y / 2f);
			} else {
				cp.normal = new Vector2(0f, _sa.c.y >= _sb.c.y ? 1f : -1f);
				cp.point = new Vector2(left + x / 2f, _sa.c.y >= _sb.c.y ? bottom : bottom + y);
			}
			// One contact point is reported, where Unity can give two for a box resting flat on a
			// face.
			Collision2D coll = new Collision2D { collider = _b, gameObject = _b.gameObject, contacts = new[] { cp } };
			_now[Key(_a.id, _b.id)] = new Contact { a = _a, b = _b, coll = coll };
		}

		static void Dispatch(Dictionary<long, Contact> _now)
		{
			Dictionary<long, Contact> before = contacts;
			contacts = _now;
			foreach (KeyValuePair<long, Contact> kv in _now) {
				Contact c = kv.Value;
				bool old = before.ContainsKey(kv.Key);
				// Only the body's collider gets the collision messages; in Unity the solid's
				// object receives them too.
				if (c.coll != null) Send(c.a, old ? "OnCollisionStay2D" : "OnCollisionEnter2D", c.coll);
				else if (!old) Trigger(c, "OnTriggerEnter2D");
			}
			foreach (KeyValuePair<long, Contact> kv in before) {
				Contact c = kv.Value;
				if (_now.ContainsKey(kv.Key) || !c.a.Live || !c.b.Live) continue;
				if (c.coll != null) Send(c.a, "OnCollisionExit2D", c.coll);
				else Trigger(c, "OnTriggerExit2D");
			}
		}

		static void Trigger(Contact _c, string _message)
		{
			Send(_c.a, _message, _c.b);
			Send(_c.b, _message, _c.a);
		}

		// To the collider's object, and to its body's object when that is another one.
		static void Send(Collider2D _c, string _message, object _arg)
		{
			if (!_c.Live) return;
			GameObject go = _c.gameObject;
			go.SendMessage(_message, _arg);
			if (go.GetComponent<Rigidbody2D>()) return;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				if (t.GetComponent<Rigidbody2D>()) {
					t.gameObject.SendMessage(_message, _arg);
					return;
				}
			}
		}

		static bool Overlaps(Shape _a, Shape _b)
		{
			if (_a.circle && _b.circle) return (_a.c - _b.c).magnitude <= _a.r + _b.r;
			if (_b.circle) return Overlaps(_b, _a);
			if (_a.circle) {
				Vector2 p = new Vector2(Mathf.Clamp(_a.c.x, _b.c.x - _b.h.x, _b.c.x + _b.h.x), Mathf.Clamp(_a.c.y, _b.c.y - _b.h.y, _b.c.y + _b.h.y));
				return (p - _a.c).magnitude <= _a.r;
			}
			float x, y;
			Overlap(_a, _b, out x, out y);
			return x >= 0f && y >= 0f;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 _point, float _radius, int _layerMask = ~0)
		{
			return InCircle(_point, _radius, _layerMask).ToArray();
		}

		public static Collider2D OverlapCircle(Vector2 _point, float _radius, int _layerMask = ~0)
		{
			return InCircle(_point, _radius, _layerMask).FirstOrDefault();
		}

		static IEnumerable<Collider2D> InCircle(Vector2 _point, float _radius, int _mask)
		{
			Shape q = new Shape { c = _point, h = new Vector2(_radius, _radius), r = _radius, circle = true };
			foreach (Collider2D c in Collider2D.all) {
				if ((_mask & (1 << c.gameObject.layer)) != 0 && c.Live && Overlaps(q, c.QueryShape())) yield return c;
			}
		}

		public static RaycastHit2D[] LinecastAll(Vector2 _start, Vector2 _end, int _layerMask = ~0)
		{
			Vector2 d = _end - _start;
			return Cast(_start, d.magnitude > 0f ? d.normalized : Vector2.right, d.magnitude, _layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 _origin, Vector2 _direction, float _distance = float.PositiveInfinity, int _layerMask = ~0)
		{
			return Cast(_origin, _direction.normalized, _distance, _layerMask).FirstOrDefault();
		}

		// Hits of a segment from _o along the unit vector _d, nearest first (a start inside a shape hits at 0).
		static RaycastHit2D[] Cast(Vector2 _o, Vector2 _d, float _length, int _mask)
		{
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in LiveColliders(_mask)) {
				Shape s = c.QueryShape();
				float t0 = 0f, t1 = _length;
				if (s.circle) {
					Vector2 m = _o - s.c;
					float b = Vector2.Dot(m, _d), k = m.sqrMagnitude - s.r * s.r;
					if (k > 0f) {
						float disc = b * b - k;
						if (disc < 0f) continue;
						t0 = -b - Mathf.Sqrt(disc);
						if (t0 < 0f || t0 > _length) continue;
					}
				} else if (!Slab(_o.x, _d.x, s.c.x - s.h.x, s.c.x + s.h.x, ref t0, ref t1) || !Slab(_o.y, _d.y, s.c.y - s.h.y, s.c.y + s.h.y, ref t0, ref t1)) {
					continue;
				}
				hits.Add(new RaycastHit2D { point = _o + _d * t0, collider = c, distance = t0 });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Slab(float _o, float _d, float _lo, float _hi, ref float _t0, ref float _t1)
		{
			if (Math.Abs(_d) < 1e-9f) return _o >= _lo && _o <= _hi;
			float a = (_lo - _o) / _d, b = (_hi - _o) / _d;
			_t0 = Math.Max(_t0, Math.Min(a, b));
			_t1 = Math.Min(_t1, Math.Max(a, b));
			return _t0 <= _t1;
		}
	}
}
