// Shared helpers of the game: logging, lookups, colours, ads, purchases, coupons and links.
using System;
using System.Globalization;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SwirlyUtils {

	const string APP_ID = "com.zenlalin.swirly";
	const string APP_VERSION = "1.9.1.0";
	const string STORE_URL = "market://details?id=" + APP_ID;
	const string HOME_PAGE_URL = "https://www.gamestudio.example/";
	const string PRIVACY_POLICY_URL = "https://www.gamestudio.example/privacy.html";
	const string FEEDBACK_MAIL = "support@gamestudio.example";
	// Shared with the coupon server, which encrypts its answer with it (see Crypt.Encrypt).
	const string COUPON_KEY = "local-coupon-key";

	// Gems given for a watched "gems" video, before the doubler.
	const int GEMS_FOR_AD = 50;

	// What the rewarded video now showing is for: "continues", "continueForAd" or "gems".
	static string rewardedAdFor = "";

	public static bool wasPlayedAtLeastOnce = false;

	public static void MyLogger(object message)
	{
		Debug.Log(message);
	}

	#region LOOKUPS
	/// <summary>
	/// Index of the first object with that name, or -1 (also for a null array).
	/// </summary>
	public static int findInArrayByName(GameObject[] objects, string name)
	{
		if (objects == null)
			return -1;

		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null && objects[i].name == name)
				return i;
		}
		return -1;
	}

	public static int findCurrentProgress(StageProgress[] progressArray, string stageName)
	{
		if (progressArray == null)
			return -1;

		for (int i = 0; i < progressArray.Length; i++)
		{
			if (progressArray[i] != null && (string)progressArray[i].name == stageName)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// The descendant of parent with that name, or null.
	/// </summary>
	public static GameObject Find(GameObject parent, string name, bool includeInactive = true)
	{
		if (parent == null)
			return null;

		foreach (Transform child in parent.GetComponentsInChildren<Transform>(includeInactive))
		{
			if (child != parent.transform && child.name == name)
				return child.gameObject;
		}
		return null;
	}
	#endregion

	#region CONVERSIONS
	/// <summary>
	/// Reads the "RGBA(r, g, b, a)" form that Color.ToString and ColorToString write.
	/// </summary>
	public static Color StringToColor(string colorText)
	{
		string[] parts = colorText.Replace("RGBA", "").Replace("(", "").Replace(")", "").Split(',');
		return new Color(float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
		                 float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
		                 float.Parse(parts[2].Trim(), CultureInfo.InvariantCulture),
		                 float.Parse(parts[3].Trim(), CultureInfo.InvariantCulture));
	}

	public static string ColorToString(Color color)
	{
		return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", color.r, color.g, color.b, color.a);
	}

	/// <summary>
	/// Parses the digits of a non-negative whole number without culture lookups; null or empty
	/// gives 0.
	/// </summary>
	public static int IntParseFast(string value)
	{
		int result = 0;
		if (string.IsNullOrEmpty(value))
			return result;

		for (int i = 0; i < value.Length; i++)
		{
			char letter = value[i];
			if (letter >= '0' && letter <= '9')
				result = 10 * result + (letter - '0');
		}
		return result;
	}

	/// <summary>
	/// Reads a price with either decimal separator: "1,99" and "1.99" both give 1.99.
	/// </summary>
	public static decimal stringToDecimal(string value)
	{
		return decimal.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
	}
	#endregion

	#region DEVICE
	public static string getUserPlatform()
	{
		if (Application.platform == RuntimePlatform.Android)
			return "android";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return "ios";
		return "windows";
	}

	/// <summary>
	/// An id made once per install and kept in the prefs.
	/// </summary>
	public static string GetUniqueStringVal()
	{
		string unique = ObscuredPrefs.GetString("uniqueStringVal", "");
		if (unique == "")
		{
			unique = Guid.NewGuid().ToString("N");
			ObscuredPrefs.SetString("uniqueStringVal", unique);
		}
		return unique;
	}

	public static void NetworkCheck()
	{
		Settings.isNetworkAvailable = Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// The menus leave room at the bottom for a banner while ads are shown.
	/// </summary>
	public static bool makeSomePlaceForBannerAds()
	{
		return !Settings.AreAdsRemoved;
	}

	public static void PixelPerfectGUIOnOff(bool turnOn)
	{
		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType(typeof(GameControllerScript));
		if (gameController == null || gameController.GUIContainer == null)
			return;

		Canvas canvas = gameController.GUIContainer.GetComponent<Canvas>();
		if (canvas != null)
			canvas.pixelPerfect = turnOn;
	}
	#endregion

	#region ANALYTICS
	// No analytics service is linked in: hits and screens are only logged.
	public static void RecordAnalyticsHit(string category, string action, string label, int value = 0)
	{
		MyLogger(string.Format("ANALYTICS HIT: {0} / {1} / {2} / {3}", category, action, label, value));
	}

	public static void RecordAnalyticsScreen(string screenName)
	{
		MyLogger("ANALYTICS SCREEN: " + screenName);
	}
	#endregion

	#region ADS
	public static void HideDeviceRemoveAdsBtn()
	{
		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType(typeof(GameControllerScript));
		if (gameController != null)
			gameController.HideRemoveAdsButton();
	}

	public static void displayAdIfNotRemoved(string placement)
	{
		if (Settings.AreAdsRemoved)
			return;

		MyLogger("interstitial: " + placement);
		Settings.ShownInterstitials++;
		GenericSingletonClass<UnityAdListener>.Instance.ShowVideoAd();
	}

	public static void showRewardedAdd(AdZoneType zone)
	{
		showRewardedAdd(zone.ToString());
	}

	/// <summary>
	/// Shows a rewarded video; AdWatchedCompletely gives the reward for rewardFor.
	/// </summary>
	public static void showRewardedAdd(string rewardFor)
	{
		rewardedAdFor = rewardFor;
		GenericSingletonClass<UnityAdListener>.Instance.ShowRewardedVideoAd();
	}

	public static void EarnOnAds(string rewardFor)
	{
		showRewardedAdd(rewardFor);
	}

	/// <summary>
	/// Gives the reward of the video just watched, closes the dialog left open for it, lets a held
	/// continue countdown run again and brings back a ball hidden during play.
	/// </summary>
	public static void AdWatchedCompletely(string network)
	{
		MyLogger("ad watched: " + network + " for " + rewardedAdFor);
		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType(typeof(GameControllerScript));
		string rewardFor = rewardedAdFor;
		rewardedAdFor = "";
		if (gameController == null)
			return;

		switch (rewardFor)
		{
		case "continues":
			gameController.continueAddDel(1);
			Settings.saveUserResults();
			break;
		case "continueForAd":
			gameController.restartNowHere(true);
			break;
		case "gems":
			int gems = GEMS_FOR_AD;
			if (Settings.GemsDoublerEnabled)
				gems *= 2;
			Settings.gemsValue += gems;
			gameController.updateGemsText();
			Settings.saveUserResults();
			break;
		}
		RecordAnalyticsHit("MONETIZATION", "Ads", "Rewarded video watched for " + rewardFor);

		gameController.CloseModalYesNo();
		gameController.isContinuePaused = false;
		gameController.checkBallAfterAd();
	}
	#endregion

	#region PURCHASES
	public static void removeAds()
	{
		if (Purchaser.Instance != null)
			Purchaser.Instance.BuyProductID(IAPGameConstants.noAdskeys[0]);
	}

	/// <summary>
	/// Grants a bought product: a gem pack adds the gems its id names (times the special-offer
	/// multiplier while an offer is on); the non-consumables switch on their feature.
	/// </summary>
	public static void ProductPurchased(string productId, string source)
	{
		MyLogger("product purchased: " + productId + " (" + source + ")");

		if (productId.StartsWith("swirly.gemspack."))
		{
			int gems = int.Parse(productId.Split('.')[2]);
			if (Settings.isSpecialOfferAvailable)
				gems *= Settings.offerMultipier;
			Settings.gemsValue += gems;
		}
		else if (productId == "swirly.removeads")
		{
			Settings.AreAdsRemoved = true;
		}
		else if (productId == "swirly.gemsx2noads")
		{
			Settings.GemsDoublerEnabled = true;
		}
		else if (productId == "swirly.unlockallstages" || productId == "swirly.unlockallstagesnoads")
		{
			Settings.AreAllStagesUnlocked = true;
		}

		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType(typeof(GameControllerScript));
		if (gameController != null)
			gameController.updateGemsText();
		Settings.saveSettings();
	}

	/// <summary>
	/// Grants the non-consumables the store holds a receipt for; asks again later while the store
	/// is not initialized yet.
	/// </summary>
	public static void FindPurchases()
	{
		if (Purchaser.checkStoreInitialize())
		{
			foreach (string productId in IAPGameConstants.noAdskeys)
			{
				if (Purchaser.isProductPurchased(productId))
					ProductPurchased(productId, "FindPurchases");
			}
			return;
		}

		GameControllerScript gameController = (GameControllerScript)GameObject.FindObjectOfType(typeof(GameControllerScript));
		if (gameController != null)
			gameController.StartCoroutine(gameController.ReadInAppProducts(2f, false, FindPurchases));
	}

	public static string GetPriceForRealProduct(string productId)
	{
		return Purchaser.getLocalizedPrice(productId);
	}

	/// <summary>
	/// Decrypts the coupon server's answer; "" when it can't be decrypted.
	/// </summary>
	public static string PopulateCrypted(string cryptedText)
	{
		if (string.IsNullOrEmpty(cryptedText))
			return "";
		try
		{
			return Crypt.Decrypt(cryptedText, COUPON_KEY);
		}
		catch (Exception e)
		{
			MyLogger("coupon decrypt error: " + e.Message);
			return "";
		}
	}
	#endregion

	#region LINKS
	public static void rateInAppStore()
	{
		Settings.userHasRatedTheApp = true;
		Application.OpenURL(STORE_URL);
	}

	public static void updateInAppStore()
	{
		Settings.userHasUpdatedTheApp = true;
		Application.OpenURL(STORE_URL);
	}

	public static void shareSocial()
	{
		shareSocial(Translator.Get("CODE.RESULTS.SHARE.TITLE"), "", "", "", null);
	}

	/// <summary>
	/// Shares by e-mail: subject and text, then the link (the home page when url is empty).
	/// Images are not attached.
	/// </summary>
	public static void shareSocial(string subject, string text, string url, string imagePath, UnityEngine.Object image)
	{
		if (url == "")
			url = HOME_PAGE_URL;
		string body = text == "" ? url : text + "\n" + url;
		Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}

	public static void emailFeedback()
	{
		string subject = string.Format("Feedback {0} ({1})", APP_VERSION, getUserPlatform());
		Application.OpenURL("mailto:" + FEEDBACK_MAIL + "?subject=" + Uri.EscapeDataString(subject));
	}

	public static void visitHomePage()
	{
		Application.OpenURL(HOME_PAGE_URL);
	}

	public static void visitPrivacyPolicy()
	{
		Application.OpenURL(PRIVACY_POLICY_URL);
	}

	public static void visitURL(string url)
	{
		Application.OpenURL(url);
	}
	#endregion
}
