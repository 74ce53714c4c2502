using Garage;

namespace ParkingGame.Statistics
{
    /// <summary>
    /// Totals of one vehicle (distances in metres), and the airborne, drift and finish values of
    /// its last won run on Normal difficulty.
    /// </summary>
    [System.Serializable]
    public class VehicleStats
    {
        public VehicleType VehicleType;
        public float Distance;
        public float DistanceReverse;
        public float DistanceClean;
        public float AirbornDistance;
        public float AirbornTime;
        public float DriftValidSpeed;
        public int DriftMaxScore;
        public int DriftValidScore;
        public bool FinishInReversedDirection;
        public bool FinishWithDrift;
    }
}
