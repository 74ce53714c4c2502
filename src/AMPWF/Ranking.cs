/*
 * One ranked run: player, score, and run data passed to the game when it is a battle opponent;
 * printed "position. name scoreText".
 */
namespace AMPWF
{
    public class Ranking
    {
        public int position;
        public string name;
        public string country;
        public string category;
        public float score;
        public string scoreText;
        public string primaryData;
        public byte[] additionalData;

        public override string ToString()
        {
            return position + ". " + name + " " + scoreText;
        }
    }
}
