using System;
using ParkingGame.Gameplay;
using UnityEngine;

/// <summary>
/// A vehicle moved by its Rigidbody. Hitting an Obstacle raises VehicleCollision.
/// </summary>
public class Vehicle : MonoBehaviour
{
    protected Rigidbody body;

    public event Action<Collision> VehicleCollision;

    /// <summary>
    /// Speed in metres per second, whatever the direction.
    /// </summary>
    public float Velocity
    {
        get { return body.velocity.magnitude; }
    }

    /// <summary>
    /// Speed along the vehicle's heading: negative while reversing.
    /// </summary>
    public float DrivingDirection
    {
        get { return Vector3.Dot(body.velocity, transform.forward); }
    }

    protected virtual void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Obstacle>() != null)
        {
            OnVehicleCollision(collision);
        }
    }

    void OnVehicleCollision(Collision collision)
    {
        if (VehicleCollision != null)
        {
            VehicleCollision(collision);
        }
    }
}
