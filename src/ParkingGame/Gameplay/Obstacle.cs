using UnityEngine;

namespace ParkingGame.Gameplay
{
    /// <summary>
    /// Marks an object that counts as a crash when a vehicle hits it.
    /// </summary>
    public class Obstacle : MonoBehaviour
    {
    }
}
