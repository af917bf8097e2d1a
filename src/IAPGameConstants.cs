/*
 * Holds store product IDs and static shortcuts that forward restore and buy requests to Purchaser;
 * the first array lists the gem packs, the second the ad-removal and unlock products.
 */
using UnityEngine;

public class IAPGameConstants : MonoBehaviour {

	public static void IAP_RestorePurchases()
	{
		Purchaser.RestorePurchases();
	}

	public static void BuyIAPCoins(string key)
	{

		Debug.Log("key: " + key);
		Purchaser.Instance.BuyProductID(key);
	}


	public static string[] consumableIAPKeys = { 			
		"swirly.gemspack.5000",
		"swirly.gemspack.12500",
		"swirly.gemspack.37500",
		"swirly.gemspack.70000",
		"swirly.gemspack.250000",
		"swirly.gemspack.5000000" 
	}; //gems

	public static string[] noAdskeys = { "swirly.removeads", "swirly.gemsx2noads", "swirly.unlockallstages" };

	public static string basekey = "GOOGLE_PLAY_LICENSE_KEY_PLACEHOLDER";
}
