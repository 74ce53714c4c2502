namespace AMPWF
{
    /// <summary>
    /// A parameter of this type is given by its member name in a host click line, e.g. "Country".
    /// </summary>
    public enum ChallengeRankingFilter
    {
        Global,
        Country,
        Friends,
    }
}
