/*
 * Publishes the last-woken instance in a static field, so other scripts can show the interstitial
 * ad without holding a reference.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class UiManager : MonoBehaviour {

	#region VARIABLES

	public static UiManager Instance;
	public InterstitialAd Interstitial = new InterstitialAd();

	#endregion

	#region UNITY FUNCTIONS

	void Awake () {
		// A later UiManager's Awake replaces an earlier one here.
		Instance = this;
	}

	#endregion

	#region CUSTOM FUNCTIONS

	public void FncShowAdmobInterstitialAd () {
		Interstitial.Show();
	}

	#endregion
}
