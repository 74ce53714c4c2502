namespace AMPWF
{
    /// <summary>
    /// A battle on the multiplayer server: the player against an opponent's reported run in a
    /// category. The opponent is null while the battle waits for one.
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
