/*
 * Stand-in for the ad service. There is no ad network here: no interstitial is ever cached, and no
 * reward video is shown, so the video events are never raised.
 */
using UnityEngine;
using ObriTro;

public class AdsScripts : CSingleton
{
	public static event BELRENEXAction videoFailed;
	public static event BELRENEXAction videoSkipped;
	public static event BELRENEXAction videoSuccess;

	public void RequestCBInterstitial()
	{
		Debug.Log("Ads: no ad network, no interstitial cached");
	}

	public void ShowInterstitials()
	{
		Debug.Log("Ads: no interstitial cached, none shown");
	}
}
