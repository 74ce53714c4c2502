using UnityEngine;

namespace ValvitixGhost
{
    /// <summary>
    /// The opponent's car replaying a recorded run.
    /// </summary>
    public class GhostCar : MonoBehaviour
    {
        public GhostRecordsTable ghost;

        public float GetGhostTotalTime()
        {
            return ghost.Time;
        }

        /// <summary>
        /// Puts the car where the run was at that time (the last frame not after it).
        /// </summary>
        public void MoveTo(float time)
        {
            GhostFrame frame = null;
            foreach (GhostFrame f in ghost.Data)
            {
                if (f.FrameTime <= time || frame == null)
                {
                    frame = f;
                }
            }

            if (frame != null)
            {
                transform.position = new Vector3(frame.x, frame.y, frame.z);
            }
        }
    }
}
