// Stand-in for Unity's 2D physics types (UnityEngine), with no simulation: the host reports a
// contact by SendMessage("OnCollisionEnter2D", collision) or ("OnTriggerEnter2D", collider).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }
    public sealed class CircleCollider2D : Collider2D { }
    public sealed class CapsuleCollider2D : Collider2D { }

    public sealed class Rigidbody2D : Component
    {
        public bool simulated = true;
        public bool isKinematic;
    }

    public struct ContactPoint2D
    {
        public float normalImpulse;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts = new ContactPoint2D[0];
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    // Named by UniRx's triggers; no job uses them.
    public class Joint2D : Behaviour { }
    public class Collider : Component { }
    public class Collision { }
}
