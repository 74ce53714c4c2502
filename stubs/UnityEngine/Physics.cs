// Stand-in for Unity's physics: nothing is simulated; the host sets a body's velocity, which
// wheels touch the ground, and sends OnCollisionEnter. Objects have no rotation: all face +z.
namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public partial class WheelCollider : Component
    {
        public bool isGrounded { get; set; }
    }

    public partial class Transform
    {
        public Vector3 forward { get { return Vector3.forward; } }
        public Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
    }
}
