// Stand-in for the more-games page provider: no page is shown; IsShowed is true only while AdManager opens it.
public static class AMMoreGamesProvider
{
	public static bool IsShowed { get; internal set; }
}
