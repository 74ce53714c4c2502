/*
 * Keeps the list last shown and prints it one ranking per line on this GameObject's Text, or NO
 * RANKINGS when empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AMPWF
{
    public class RankingsList : MonoBehaviour
    {
        public List<Ranking> rankings = new List<Ranking>();

        public void Show(List<Ranking> rankings)
        {
            this.rankings = rankings;
            GetComponent<Text>().text = rankings.Count == 0 ? "NO RANKINGS" : string.Join("\n", rankings.Select(r => r.ToString()));
        }
    }
}
