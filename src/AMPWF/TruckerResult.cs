/*
 * Carries a finished race's outcome as display strings, plus its mode and ghost tier;
 * ResultWindowView turns it into text.
 */
namespace AMPWF
{
    /// <summary>
    /// What the result window shows after a match or a single-player challenge.
    /// </summary>
    public class TruckerResult : Result
    {
        public enum ResultType
        {
            SinglePlayer,
            Multiplayer
        }

        public enum SinglePlayerOpponent
        {
            Bronze,
            Silver,
            Gold
        }

        public ResultType type;
        public SinglePlayerOpponent opponent;
        public string category;
        public string missionName;
        public string opponentName;
        public string playerResult;
        public string opponentResult;
        public string reward;
        public string awesomeness;
        public string bonus;

        /// <summary>
        /// Sets six fields; category, missionName, awesomeness and bonus stay null, and
        /// roundWinner, from Result, is not set here. ResultWindowView concatenates a null
        /// missionName as empty text.
        /// </summary>
        public TruckerResult(ResultType type, SinglePlayerOpponent opponent, string playerResult, string opponentResult, string reward, string opponentName)
        {
            this.type = type;
            this.opponent = opponent;
            this.playerResult = playerResult;
            this.opponentResult = opponentResult;
            this.reward = reward;
            this.opponentName = opponentName;
        }
    }
}
