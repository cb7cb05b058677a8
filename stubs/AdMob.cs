// Stand-in for the AdMob ad views.
using System;

namespace AdMob;

public static class AdRewardVideoView
{
	public static bool IsAdResourcesInited = true;
}

public static class AdInterstitialView
{
	public static bool IsAdResourcesInited = true;

	public static void Show() => Console.WriteLine("[ad] interstitial");
}
