using System.Linq;
using UnityEngine;

/// <summary>
/// The wheels of a car.
/// </summary>
public class Axles
{
    private readonly WheelCollider[] wheels;

    public Axles(WheelCollider[] wheels)
    {
        this.wheels = wheels;
    }

    public int NumberOfWheelsOnGround()
    {
        return wheels.Count(w => w.isGrounded);
    }
}
