namespace AMPWF
{
    /// <summary>
    /// Coins won with a place in an ended ranking.
    /// </summary>
    public class Reward
    {
        public string category;
        public int place;
        public int amount;
    }
}
