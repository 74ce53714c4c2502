namespace ValvitixGhost
{
    /// <summary>
    /// A recorded run: its frames and its time (elapsed plus penalty).
    /// </summary>
    public class GhostRecordsTable
    {
        public GhostFrame[] Data;
        public float Time;
    }
}
