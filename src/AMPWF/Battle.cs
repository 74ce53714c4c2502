namespace AMPWF
{
    /// <summary>
    /// The player against an opponent's run (null while waiting for one) in a category.
    /// </summary>
    public class Battle
    {
        public int id;
        public string category;
        public Ranking opponent;
        public float? playerScore;
        public string playerScoreText;

        public override string ToString()
        {
            string state = playerScore == null ? "YOUR TURN" : opponent == null ? "WAITING FOR OPPONENT" : playerScore > opponent.score ? "WON" : playerScore < opponent.score ? "LOST" : "DRAW";
            return category + " vs " + (opponent == null ? "?" : opponent.name + " " + opponent.scoreText) + ", you " + (playerScoreText ?? "-") + ": " + state;
        }
    }
}
