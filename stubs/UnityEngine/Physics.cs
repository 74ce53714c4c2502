// Stand-in for Unity's physics: bodies move at the velocity the host sets (Simulate, each frame
// before FixedUpdate); the host also sets which wheels touch the ground and sends OnCollisionEnter.
// Objects have no rotation: all face +z.
namespace UnityEngine
{
    public static partial class Physics
    {
        public static void Simulate(float step)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.transform.position = body.transform.position + body.velocity * step;
            }
        }
    }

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
