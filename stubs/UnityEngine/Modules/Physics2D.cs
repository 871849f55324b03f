// Stand-in for UnityEngine's 2D physics: bodies and colliders hold values, nothing is simulated; queries find nothing.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        bool sleeping;

        public Vector2 linearVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float linearDamping { get; set; }
        public float mass { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public RigidbodyType2D bodyType { get; set; }

        // The body and its transform share one pose, as after each physics step.
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }

        /// <summary>
        /// MovePosition sets the pose at once here, while Unity moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
        public void MoveRotation(float angle) => rotation = angle;

        public void AddForceY(float force, ForceMode2D mode = ForceMode2D.Force) => AddForce(new Vector2(0f, force), mode);

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) =>
            AddForce(Quaternion.Euler(0f, 0f, rotation) * relativeForce, mode);

        /// <summary>
        /// With mass 2 and force (0, 10) in Force mode, velocity rises by 10 / 2 × 0.02 = (0, 0.1)
        /// right away here, while Unity applies it at the next step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            // A force acts over one physics step; an impulse changes the velocity at once.
            linearVelocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
            sleeping = false;
        }

        public bool IsSleeping() => sleeping;
        public void Sleep() => sleeping = true;
        public void WakeUp() => sleeping = false;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public LayerMask excludeLayers { get; set; }

        protected Vector3 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
            }
        }

        public virtual Bounds bounds => new Bounds(Center, Vector3.zero);

        public virtual Vector2 ClosestPoint(Vector2 position)
        {
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(Center, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            }
        }

        public override Bounds bounds => new Bounds(Center, new Vector3(WorldRadius * 2f, WorldRadius * 2f, 0f));

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 c = Center, d = position - c;
            return d.magnitude <= WorldRadius ? position : c + d.normalized * WorldRadius;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    // Collisions are made by the host's part, as the physics engine would, and passed to OnCollisionEnter2D.
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// IgnoreCollision does nothing here, unlike Unity, which stops the two colliders from
        /// touching.
        /// </summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { }

        /// <summary>
        /// RaycastAll always gives an empty array here, and OverlapBox and OverlapCircle always
        /// give null, while Unity tests the scene's colliders.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) => new RaycastHit2D[0];

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) => null;

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => null;
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; set; }
        public Transform transform => gameObject?.transform;
    }
}
