// Stand-in for the Unity engine (UnityEngine): plain 2D physics, enough for the scripts' messages.
// Gravity and velocity move bodies; axis-aligned colliders send trigger and collision messages; a moving
// body is pushed out of what does not move, and rolls while it rests on top of it.
namespace UnityEngine
{
    public enum RigidbodySleepMode2D
    {
        NeverSleep,
        StartAwake,
        StartAsleep,
    }

    public class Rigidbody2D : Component
    {
        [field: SerializeField]
        public float mass { get; set; } = 1f;
        [field: SerializeField]
        public float gravityScale { get; set; } = 1f;
        [field: SerializeField]
        public bool isKinematic { get; set; }
        [field: SerializeField]
        public bool fixedAngle { get; set; }
        [field: SerializeField]
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        [field: SerializeField]
        public float angularDrag { get; set; } = 0.05f;

        [SerializeField]
        internal Vector2 m_velocity;
        [SerializeField]
        internal float m_angularVelocity;
        internal bool m_sleeping;

        public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; WakeUp(); } }
        // Degrees per second.
        public float angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; WakeUp(); } }

        internal bool IsMoving { get { return !isKinematic && !m_sleeping; } }

        public void AddForce(Vector2 force)
        {
            m_velocity += force / mass * Time.fixedDeltaTime;
            WakeUp();
        }

        public void AddTorque(float torque)
        {
            m_angularVelocity += torque / Inertia() * Time.fixedDeltaTime * Mathf.Rad2Deg;
            WakeUp();
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            Vector2 r = position - (Vector2)transform.position;
            AddForce(force);
            AddTorque(r.x * force.y - r.y * force.x);
        }

        public void Sleep()
        {
            m_sleeping = true;
            m_velocity = Vector2.zero;
            m_angularVelocity = 0f;
        }

        public void WakeUp() { m_sleeping = false; }

        // A box's moment of inertia, from the collider's size.
        private float Inertia()
        {
            Collider2D col = GetComponent<Collider2D>();
            Vector3 size = col != null ? col.bounds.size : Vector3.one;
            return Mathf.Max(mass * (size.x * size.x + size.y * size.y) / 12f, 1e-4f);
        }
    }

    public class Collider2D : Behaviour
    {
        [field: SerializeField]
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_size;
        [SerializeField]
        private bool m_hasSize;
        [SerializeField]
        private Vector2 m_offset;
        [SerializeField]
        private bool m_hasOffset;

        // By default the sprite's size and centre.
        public Vector2 size
        {
            get { return m_hasSize ? m_size : (Vector2)SpriteBounds().size; }
            set { m_size = value; m_hasSize = true; }
        }

        public Vector2 offset
        {
            get { return m_hasOffset ? m_offset : (Vector2)SpriteBounds().center; }
            set { m_offset = value; m_hasOffset = true; }
        }

        private Bounds SpriteBounds()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            return sr != null && sr.sprite != null ? sr.sprite.bounds : new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
        }

        /// <summary>
        /// Rotation is left out here: the box stays axis-aligned and its offset is scaled but never
        /// rotated, whereas Unity's bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                return new Bounds(transform.position + Vector3.Scale(offset, scale), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f));
            }
        }
    }

    /// <summary>
    /// Only the connected body and the two anchors are kept; Unity's HingeJoint2D also has a motor
    /// and angle limits, which this stub lacks.
    /// </summary>
    public class HingeJoint2D : Behaviour
    {
        [field: SerializeField]
        public Rigidbody2D connectedBody { get; set; }
        [field: SerializeField]
        public Vector2 anchor { get; set; }
        [field: SerializeField]
        public Vector2 connectedAnchor { get; set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>
    /// Each collision here carries a single contact point at the centre of the overlap. Unity's
    /// Collision2D can hold several contacts and has further members, such as relativeVelocity and
    /// rigidbody.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    internal static class Physics2DWorld
    {
        public const float GRAVITY = -9.81f;
        public const float TOUCH = 0.001f;
        public const float NEAR = 0.1f;
        public const float STEP = 0.25f;
        public const float ROLLING_RESISTANCE = 0.97f;

        private sealed class Shape
        {
            public Collider2D Collider;
            public Rigidbody2D Body;
            public Bounds Bounds;
        }

        private sealed class Pair
        {
            public Shape A;
            public Shape B;
            public bool IsTrigger;
        }

        private static Dictionary<KeyValuePair<Collider2D, Collider2D>, Pair> s_contacts = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Pair>();

        internal static void Clear() { s_contacts.Clear(); }

        internal static void Step(float dt)
        {
            List<Component> live = Player.LiveObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.m_components).ToList();
            foreach (Rigidbody2D body in live.OfType<Rigidbody2D>())
            {
                Integrate(body, dt);
            }

            // Every collider takes part only as its axis-aligned bounds, so a turned body collides
            // as an unturned box, unlike Unity's shape-based solver.
            List<Shape> shapes = live.OfType<Collider2D>().Where(c => c.enabled)
                .Select(c => new Shape { Collider = c, Body = c.attachedRigidbody, Bounds = c.bounds })
                .OrderBy(s => s.Bounds.min.x).ToList();
            List<Pair> near = new List<Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count && shapes[j].Bounds.min.x <= a.Bounds.max.x + NEAR; j++)
                {
                    Shape b = shapes[j];
                    if ((a.Body == null && b.Body == null) || a.Body == b.Body) continue;
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if (!trigger && !IsDynamic(a.Body) && !IsDynamic(b.Body)) continue;
                    if (Overlap(a.Bounds, b.Bounds, 0) >= -NEAR && Overlap(a.Bounds, b.Bounds, 1) >= -NEAR) near.Add(new Pair { A = a, B = b, IsTrigger = trigger });
                }
            }

            // Pushed out first, so that what rests on something stays in touch with it.
            foreach (Pair p in near.Where(p => !p.IsTrigger))
            {
                Resolve(p.A, p.B);
            }
            Dictionary<KeyValuePair<Collider2D, Collider2D>, Pair> contacts = new Dictionary<KeyValuePair<Collider2D, Collider2D>, Pair>();
            foreach (Pair p in near)
            {
                if (p.A.Collider.m_destroyed || p.B.Collider.m_destroyed) continue;
                Bounds a = p.A.Collider.bounds, b = p.B.Collider.bounds;
                if (Overlap(a, b, 0) < -TOUCH || Overlap(a, b, 1) < -TOUCH) continue;
                contacts[Key(p.A.Collider, p.B.Collider)] = p;
                if (!p.IsTrigger && p.A.Body != null && p.A.Body.IsMoving) Wake(p.B.Body);
                if (!p.IsTrigger && p.B.Body != null && p.B.Body.IsMoving) Wake(p.A.Body);
            }

            Dictionary<KeyValuePair<Collider2D, Collider2D>, Pair> before = s_contacts;
            s_contacts = contacts;
            foreach (KeyValuePair<KeyValuePair<Collider2D, Collider2D>, Pair> c in contacts)
            {
                Send(c.Value, before.ContainsKey(c.Key) ? "Stay2D" : "Enter2D");
            }
            foreach (KeyValuePair<KeyValuePair<Collider2D, Collider2D>, Pair> c in before)
            {
                if (!contacts.ContainsKey(c.Key)) Send(c.Value, "Exit2D");
            }
        }

        private static bool IsDynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

        private static void Wake(Rigidbody2D body)
        {
            if (body != null && !body.isKinematic) body.WakeUp();
        }

        private static KeyValuePair<Collider2D, Collider2D> Key(Collider2D a, Collider2D b)
        {
            return a.m_id < b.m_id ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
        }

        private static void Integrate(Rigidbody2D body, float dt)
        {
            if (body.m_sleeping) return;
            Vector2 v = body.velocity;
            float w = body.angularVelocity;
            if (!body.isKinematic)
            {
                v.y += GRAVITY * body.gravityScale * dt;
                w /= 1f + body.angularDrag * dt;
            }
            Transform t = body.transform;
            t.position += (Vector3)(v * dt);
            if (!body.fixedAngle && w != 0f) t.rotation = t.rotation * Quaternion.Euler(0f, 0f, w * dt);
            HingeJoint2D hinge = body.GetComponent<HingeJoint2D>();
            if (hinge != null && hinge.enabled)
            {
                // The hinge pins its anchor to the connected point; the body may only turn.
                Vector2 pin = hinge.connectedBody != null ? (Vector2)hinge.connectedBody.transform.TransformPoint(hinge.connectedAnchor) : hinge.connectedAnchor;
                t.position += (Vector3)(pin - (Vector2)t.TransformPoint(hinge.anchor));
                v = Vector2.zero;
            }
            SetVelocity(body, v, w);
        }

        private static void SetVelocity(Rigidbody2D body, Vector2 v, float w)
        {
            body.m_velocity = v;
            body.m_angularVelocity = w;
        }

        // Overlap along an axis (0: x, 1: y); negative is a gap.
        private static float Overlap(Bounds a, Bounds b, int axis)
        {
            return axis == 0 ? Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x)
                : Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
        }

        // A moving body is pushed out of a collider without a moving body, along the axis of least overlap,
        // and loses its velocity into the surface; resting on top, it rolls with its spin. Two moving bodies
        // side by side are pushed apart, the lighter one the further, and keep their speed; one on top of
        // the other is pushed up.
        private static void Resolve(Shape a, Shape b)
        {
            bool aMoves = a.Body != null && a.Body.IsMoving, bMoves = b.Body != null && b.Body.IsMoving;
            if ((!aMoves && !bMoves) || a.Collider.m_destroyed || b.Collider.m_destroyed) return;
            Bounds ba = a.Collider.bounds, bb = b.Collider.bounds;
            float ox = Overlap(ba, bb, 0), oy = Overlap(ba, bb, 1);
            if (ox <= 0f || oy <= 0f) return;
            if (!AlongX(ba, bb, ox, oy) && aMoves && bMoves)
            {
                aMoves = ba.center.y >= bb.center.y;
                bMoves = !aMoves;
            }
            float share = aMoves && bMoves ? b.Body.mass / (a.Body.mass + b.Body.mass) : 1f;
            if (aMoves) Push(a.Body, ba, bb, ox, oy, share);
            if (bMoves) Push(b.Body, bb, ba, ox, oy, aMoves ? 1f - share : 1f);
        }

        // Apart along the axis of least overlap; a body rolls up over a bump lower than a quarter of its height.
        private static bool AlongX(Bounds a, Bounds b, float ox, float oy)
        {
            float bump = a.center.y > b.center.y ? a.size.y : b.size.y;
            return ox < oy && oy > STEP * bump;
        }

        /// <summary>
        /// No physics material is used, so there is no friction or bounce. Speed into the surface
        /// is dropped and a body on top rolls from its spin, whereas Unity's solver applies the
        /// material's friction and bounciness.
        /// </summary>
        private static void Push(Rigidbody2D body, Bounds a, Bounds b, float ox, float oy, float share)
        {
            Vector2 v = body.m_velocity;
            float w = body.m_angularVelocity;
            if (AlongX(a, b, ox, oy))
            {
                float dir = a.center.x < b.center.x ? -1f : 1f;
                body.transform.position += new Vector3(dir * ox * share, 0f, 0f);
                if (v.x * dir < 0f && share == 1f) v.x = 0f;
            }
            else
            {
                float dir = a.center.y < b.center.y ? -1f : 1f;
                body.transform.position += new Vector3(0f, dir * oy * share, 0f);
                if (v.y * dir < 0f) v.y = 0f;
                if (dir > 0f)
                {
                    w *= ROLLING_RESISTANCE;
                    v.x = -w * Mathf.Deg2Rad * a.extents.y;
                }
            }
            SetVelocity(body, v, w);
        }

        private static void Send(Pair p, string phase)
        {
            SendTo(p.A, p.B, p.IsTrigger, phase);
            SendTo(p.B, p.A, p.IsTrigger, phase);
        }

        private static void SendTo(Shape receiver, Shape other, bool trigger, string phase)
        {
            GameObject go = receiver.Collider.m_gameObject;
            if (receiver.Collider.m_destroyed || other.Collider.m_destroyed || go.m_destroyed || !go.activeInHierarchy) return;
            object arg = other.Collider;
            if (!trigger)
            {
                Bounds a = receiver.Collider.bounds, b = other.Collider.bounds;
                float ox = Overlap(a, b, 0), oy = Overlap(a, b, 1);
                Vector2 point = new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2f,
                    (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) / 2f);
                Vector2 normal = AlongX(a, b, ox, oy) ? new Vector2(a.center.x < b.center.x ? -1f : 1f, 0f) : new Vector2(0f, a.center.y < b.center.y ? -1f : 1f);
                ContactPoint2D contact = new ContactPoint2D { point = point, normal = normal, collider = other.Collider, otherCollider = receiver.Collider };
                arg = new Collision2D
                {
                    gameObject = other.Collider.gameObject,
                    collider = other.Collider,
                    otherCollider = receiver.Collider,
                    contacts = new[] { contact },
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.m_destroyed && mb.m_awoken) Messages.Send(mb, message, arg);
            }
        }
    }
}
