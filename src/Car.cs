using UnityEngine;

/// <summary>
/// A vehicle on wheels: its WheelColliders (in its children) make its Axles.
/// </summary>
public class Car : Vehicle
{
    public Axles Axles { get; private set; }

    /// <summary>
    /// Speed across the car's heading (sliding sideways).
    /// </summary>
    public float SideVelocity
    {
        get { return Vector3.Dot(body.velocity, transform.right); }
    }

    protected override void Awake()
    {
        base.Awake();
        Axles = new Axles(GetComponentsInChildren<WheelCollider>(true));
    }
}
