// Stand-in for the ad banner: the game asks for a banner, and no ad is shown.
public static class GoogleAdScript{
	public static bool isRequestBanner;
}
