namespace AMPWF
{
    /// <summary>
    /// Who won a round.
    /// </summary>
    public class Result
    {
        public enum Winner
        {
            Player,
            Opponent,
            Draw
        }

        public Winner roundWinner;
    }
}
