namespace AMPWF
{
    /// <summary>
    /// Given by name in a host line, the name is case-sensitive (Enum.Parse without ignoreCase).
    /// </summary>
    public enum ChallengeRankingType
    {
        HighscoreRegular,
        HighscoreAdditive,
    }
}
