/*
 * Fills the result window's title and details from a TruckerResult and shows the upgrade offer
 * only after a loss.
 */
namespace AMPWF.ResultWindow
{
    public class ResultWindowView : WindowView
    {
        public void Show(TruckerResult result)
        {
            // Any winner other than Player or Opponent shows DRAW.
            SetText("ResultTitle", result.roundWinner == Result.Winner.Player ? "YOU WIN" : result.roundWinner == Result.Winner.Opponent ? "YOU LOSE" : "DRAW");
            SetText("ResultDetails", result.missionName + ": you " + result.playerResult + ", " + result.opponentName + " " + result.opponentResult + ", reward " + result.reward);
            ShowChild("UpgradeProposition", result.roundWinner == Result.Winner.Opponent);
        }
    }
}
