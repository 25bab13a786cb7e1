// Stand-in for the AdMob interstitial ad, an ad service: showing it is counted and logged; no ad is
// loaded or displayed.
namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public int ShowCount;

		public void Show ()
		{
			ShowCount++;
			UnityEngine.Debug.Log("Interstitial ad shown");
		}
	}
}
