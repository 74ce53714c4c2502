namespace ValvitixGhost
{
    /// <summary>
    /// Where the car was at a time of the run.
    /// </summary>
    public class GhostFrame
    {
        public float FrameTime;
        public float x;
        public float y;
        public float z;
    }
}
