/*
 * Runs the spinning-wheel ball game and its surrounding menus from one MonoBehaviour. Awake and
 * Start set up encryption keys, settings, server checks and the seasonal or saved wheel theme.
 * LateUpdate then spins the wheel, drops the ball on tap and routes the back key through the open
 * panels. Scoring comes back through increaseScore, which recomputes level, speed and wheel
 * effects in setLevelDifficulties and spawns the next ball. GameOver closes a round, hands out gem
 * gifts and opens either the continue countdown or the menus. Most modal dialogs report back
 * through ModalResult, which switches on the dialog id and chains follow-up dialogs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Boomlagoon.JSON;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;
using System;

public class GameControllerScript : MonoBehaviour {

	/// <summary>
	/// Earliest Time.time at which a tap may drop the ball again; the back key also pushes it
	/// forward by exitSpeedRate.
	/// </summary>
	private float nextFire;
	/// <summary>
	/// Minimum seconds between two accepted drop taps.
	/// </summary>
	private float fireRate = 0.5f;
	private float exitSpeedRate = 0.5f;

	/// <summary>
	/// Seconds the rotation speed is spread over; rotationAngle / ROTATE_TIME is the wheel's spin
	/// in degrees per second.
	/// </summary>
	private const float ROTATE_TIME = 1f;

	/// <summary>
	/// Time.time after which the idle wheel gets its next attention punch while no round is
	/// running.
	/// </summary>
	private float nextWheelIdleAnimate;
	private const float IDLE_WHEEL_ANIMATEDELAY = 6f;

	/// <summary>
	/// Speed set by RestartGame; setRotationValue treats this value as a reset, so the speed-up
	/// banner is not shown for it.
	/// </summary>
	private const float INITIAL_ROTATION_ANGLE = 150f;
		
	private const float ROTATION_ANGLE_150 = 150f;
	
	private const float ROTATION_ANGLE_200 = 200f;
	
	private const float ROTATION_ANGLE_250 = 250f;

	ObscuredInt scoreValue = 0;

	/// <summary>
	/// Current level, derived from the score in setLevelDifficulties as 1 + score / 5.
	/// </summary>
	int levelValue = 1;
	
	/// <summary>
	/// Starts true so that LateUpdate only idles the wheel until a round is started by
	/// restartNowHere.
	/// </summary>
	internal bool isGameOver=true;

	/// <summary>
	/// Accumulates frame time; LateUpdate keeps it at or below ROTATE_TIME by subtracting whole
	/// seconds.
	/// </summary>
	private float timer;

	/// <summary>
	/// Current wheel speed in degrees per second, set only through setRotationValue, which also
	/// writes it to speedValueText.
	/// </summary>
	private float rotationAngle;

	public AudioSource backgroundMusic;
	public int backgroundMusicVolume;

	public GameObject circle;

	public GameObject prefabBall;
	public GameObject prefabBallSpawn;
	public GameObject prefabBallDropped;
	
	public GameObject prefabLevelUp;

	public GameObject prefabLevelUpPlanets;
	public GameObject prefabLevelUpBoyslife;
	public GameObject prefabLevelUpBackschool;

	public GameObject prefabLevelUpHearts;
	public GameObject prefabLevelUpHalloween;
	public GameObject prefabLevelUpChristmas;


	public GameObject prefabBackgroundAnimHalloween;
	public GameObject prefabBackgroundAnimChristmas;
	
	public GameObject prefabGameOver;

	public GameObject prefabBallScored;
	public GameObject prefabBallScoredHearts;
	public GameObject prefabBallScoredBirthday;
	public GameObject prefabBallScoredSummertime;
	public GameObject prefabBallScoredBackschool;

	public GameObject prefabUnlockItem;

	public GameObject prefabFireworks;

	public GameObject GUIContainer;
	public ModalController modalDialog;
	public GameObject mySpinner;
	public GameObject continueDialog;
	public GameObject continueTextObject;
	public GameObject continueTextButton;

	private GameObject ball;
	
	public GameObject playButton;

	public GameObject removeAdsInWonButton;

	public GameObject removeAdsSlider;
	public GameObject AdDealsWallSlider;

	public GameObject InterstitialHolder;

	
	public Text scoreText;
	public Text lastScoreText;
	public Text highScoreText;
	public Text highLevelText;
	public Text percentageInStoryText;
	public Text gamesPlayedText;
	public Text speedValueText;

	public GameObject achievementInfoImage;
	public Text achievementInfoText;

	public Slider percentageInStory;

	public GameObject levelUpText;
	
	public GameObject freePlaySelector;

	public GameObject infoCreditsSetting;
	public GameObject LeaderBoardsGUI;

	public GameObject HUDStats;
	public GameObject HUDStoryMode;
	public GameObject HUDStars;
	public GameObject HUDHomeScreenButtons;
	public GameObject HUDHomeScreenButtons_WP8;
	public GameObject HUDHomeScreenButtons_Underground;

	public GameObject HUDWonGame;

	public GameObject StoreController;
	public GameObject LevelSelector;
	public GameObject StageMenuSelector;
	
	public Text levelText;

	public Text gemsText;
	public Image gemsImage;

	public Text continueText;
	public Image continueImage;
	
	/// <summary>
	/// Level for which wheel effects were last applied; setLevelDifficulties only switches effects
	/// when the level differs, and GameOver resets it to 0 so the next round applies level 1
	/// effects again.
	/// </summary>
	int lastLevelValue = 0;



	/// <summary>
	/// Crypto keys handed to the anti-cheat library in Awake before any obscured value or
	/// preference is read.
	/// </summary>
	public string OTPREKY;
	public int OTINTKY;
	public string OTSTRKY;
	public byte OTBOOKY;

	public string SGV;
	public string SBC;
	public string SHS;
	public string SHL;
	public string SGP;
	public string ABC;


	
	/// <summary>
	/// True while the continue countdown is running; set by countContinue and cleared when it ends
	/// or when the round is abandoned.
	/// </summary>
	public bool isContinuePossible=false;

	/// <summary>
	/// Freezes the continue countdown while an ad, store or purchase dialog is in front of it.
	/// </summary>
	internal bool isContinuePaused = false;

	public BackgroundAnimator gameBackground;

	#region Prefabs
	/// <summary>
	/// Collider object instantiated from wheelColliders for the loaded theme; its child count is
	/// taken as the number of colours on the wheel.
	/// </summary>
	GameObject currentWheelCollider;
	/// <summary>
	/// Collider prefabs looked up by name, in the form "&lt;colours&gt; colors &lt;wheel name&gt;",
	/// by loadWheelTheme.
	/// </summary>
	public GameObject[] wheelColliders;
	GameObject ballSprite;
	GameObject ballSpawnAnim;
	GameObject effectClone;

	/// <summary>
	/// Score particle objects, created lazily by scoreGlow one per theme family and reused for
	/// every later score.
	/// </summary>
	GameObject prefabBallsParticle;
	GameObject prefabHeartsParticle;
	GameObject prefabBirthdayParticle;
	GameObject prefabSummertimeParticle;
	GameObject prefabBackschoolParticle;

	/// <summary>
	/// Seasonal background animations, created the first time the Halloween or Christmas background
	/// is set and only toggled afterwards.
	/// </summary>
	GameObject prefabHalloweenBatAnim;
	GameObject prefabChristmasSnowAnim;

	public GameObject ChristmasSantaAnim;

	#endregion
	private Transform myCircle; //circle.transform

	/// <summary>
	/// While true, LateUpdate still handles the back key but skips spinning and input.
	/// </summary>
	public bool isGamePaused = false;

	/// <summary>
	/// Last screen size seen by CheckForResizedScreen; only the width is compared.
	/// </summary>
	private int lastWidth;
	private int lastHeight;


	#region MODAL RESULTS RETURNS	
	/// <summary>
	/// Handles the answer of every modal dialog by its id; btn is the pressed button and param is
	/// the extra string given when the dialog was opened.
	/// </summary>
	public void ModalResult(string id, string btn, string param="")
	{
		// Closed at the end unless a case opens a follow-up dialog, in which case it is set false
		// so the new dialog is not closed straight away.
		bool closeModalYesNo = true;

		switch (id)
		{
		case "QUIT_APP":
		{
			if (btn == "YES")
			{
				SwirlyUtils.RecordAnalyticsHit("PLAYMODE", "QUIT GAME WITH BACK BUTTON", "", 0);
				Application.Quit();
			}
			break;
		}
		case "ENTER_COUPON":
		{
			if (btn == "YES")
			{
				StartCoroutine(UseCoupon( param));
			}
			break;
		}
		case "GOTO_LEVELSELECTOR":
		{
			if (btn == "YES")
			{
				// Abandoning a round: hides the countdown, clears continue state, ends the round
				// without continue or game-over effects (which leads to the home menu) and hides
				// both in-game HUDs.
				showContinue(false);
				isContinuePaused = false;
				isContinuePossible = false;
				StopCoroutine(countContinue(0f)); 
				GameOver(false, false);
				HUDStats.SetActive(false);
				HUDStoryMode.SetActive(false);


			}
			break;
		}
		case "SHOW_AD":
		{
			if (btn == "YES")
			{
				// Pauses the continue countdown while the rewarded ad plays; the modal stays open
				// for the ad flow.
				isContinuePaused = true;
				SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Ads", "User wants to see AD", 0);
				closeModalYesNo = false;
				SwirlyUtils.showRewardedAdd(AdZoneType.continues);

			}
			else
			{
				SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Ads", "User DOESNT WANT to see AD", 0);
				// When the ad is refused from the continue button, offer the store if gems are
				// below the 100-gem continue price, otherwise offer to buy a continue.
				if(param == "askforstore")
				{
					if(Settings.gemsValue < 100)
					{
						closeModalYesNo = false;
						isContinuePaused = true;
						modalDialog.ShowModalYesNo("VISIT_STORE",ModalButtonsType.YESNO,string.Format(Translator.Get("CODE.GAME.MODAL.NOGEMSINFO"), 1,100),ModalResult);
					}
					else if(Settings.gemsValue >= 100 )
					{
						closeModalYesNo = false;
						isContinuePaused = true;
						modalDialog.ShowModalYesNo("BUY_CONTINUE",ModalButtonsType.YESNO,string.Format(string.Format(Translator.Get("CODE.GAME.MODAL.BUYCONTINUES"),1,100)),ModalResult);
					}
				}
			}
			break;
		}
		case "UPDATEAVAILABLE":
		{
			if (btn == "YES")
			{
				SwirlyUtils.updateInAppStore();
				SwirlyUtils.RecordAnalyticsHit("UPDATE", "1.9.1.0.android", "WANT UPDATE", 0);
			}
			else{
				SwirlyUtils.RecordAnalyticsHit("UPDATE", "1.9.1.0.android", "DONT WANT UPDATE", 0);
				// "exitapp" marks the dialog opened from the back key, so refusing the update
				// leads to the quit question instead of the menu.
				if(param == "exitapp"){
					closeModalYesNo = false;
					modalDialog.ShowModalYesNo("QUIT_APP",ModalButtonsType.YESNO,Translator.Get("CODE.MODAL.GAME.EXIT"),ModalResult, "");
				}
				else{
					// The param carries the showAds flag as "1" or "0" from
					// waitAndExitToHomeScreenWithMenu.
					if(param == "1")
					{
						showLevelMenu(true);	
					}
					else{
						showLevelMenu(false);					
					}

				}
			}
			break;
		}
		case "BUY_CONTINUE":
		{
			if (btn == "YES")
			{
				isContinuePaused = true;
				// The param is passed on as the price text; "fornothing" makes the continue free.
				buyContinue(param);

			}
			else{
				// Refusing to buy from the credit flow falls back to offering an ad, unless ads
				// have been removed.
				if(param == "askforcredit"){
					if(!Settings.AreAdsRemoved)
					{
						closeModalYesNo = false;
						isContinuePaused = false;
						askForAD("askforstore");
					}
					else{
						isContinuePaused = false;
						closeModalYesNo = true;
					}
				}
				else{
					isContinuePaused = false;
					closeModalYesNo = true;
				}
			}
			break;
		}
		case "VISIT_STORE":
		{
			if (btn == "YES")
			{
				isContinuePaused = true;
				StoreController.GetComponent<StoreController>().showStore();
				
			}
			else{
				SwirlyUtils.RecordAnalyticsHit("MONETIZATION", "Ads", "User DOESNT WANT to see STORE", 0);
				isContinuePaused = false;
			}
			break;
		}
		case "RATE_SHARE":
		{
			if (btn == "YES")
			{
				SwirlyUtils.rateInAppStore();
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Rate app", "Rate from bottom menu", 0);
			}
			else{
				SwirlyUtils.shareSocial();
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Share", "Share from bottom menu", 0);
			}
			break;
		}
		case "RATE_PROMPT":
		{
			if (btn == "YES")
			{
				SwirlyUtils.rateInAppStore();
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Rate app", "Rate from " + Settings.gameRunCounter + " games prompt", 0);
			}
			else{
				showMessageInfo(":-(", 0.5f );
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Rate / Email", "User DONT WANT to rate or share!", Settings.gameRunCounter);
				
				closeModalYesNo = false;
				// Declining to rate is followed by an offer to send email feedback; the modal is
				// reused for it, so it must not be closed below.
				modalDialog.ShowModalYesNo("EMAIL_FEEDBACK",ModalButtonsType.YESNO,Translator.Get("CODE.MODAL.EMAILFEEDBACK"),ModalResult, "");
			}

			break;
		}
		case "EMAIL_FEEDBACK":
		{
			if (btn == "YES")
			{
				SwirlyUtils.emailFeedback();
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Email feedback", "Email feedback from " + Settings.gameRunCounter + " games prompt", 0);
			}
			else{
				showMessageInfo(":-(", 0.5f );
				SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Rate / Email", "User DONT WANT to rate or share!", Settings.gameRunCounter);
			}
			break;
		}
		case "REMOVEADS":
		{
			if (btn == "YES")
			{
				closeModalYesNo = true;
				SwirlyUtils.removeAds();
				
			}
			else{
				// Declining to remove ads turns into an offer to watch a video for a reward.
				closeModalYesNo = false;
				modalDialog.ShowModalYesNo("EARNFROMADS",ModalButtonsType.YESNO, Translator.Get("CODE.GAME.MODAL.VIDEOREWARD"),ModalResult);

			}
			break;
		}
		case "EARNGEMS":
		{
			if (btn == "YES")
			{
				// The earn dialog is closed before the ad starts, and closeModalYesNo is cleared
				// so it is not closed a second time.
				modalDialog.CloseModalYesNo();
				SwirlyUtils.EarnOnAds("gems");
				closeModalYesNo = false;
			}
			break;
		}
		case "EARNFROMADS":
		{
			if (btn == "YES")
			{
				modalDialog.CloseModalYesNo();
				SwirlyUtils.showRewardedAdd(AdZoneType.continues);
				closeModalYesNo = false;
			}
			else{
				// Same store-or-buy choice as in the SHOW_AD case, split at the 100-gem continue
				// price.
				if(Settings.gemsValue < 100)
				{
					closeModalYesNo = false;
					isContinuePaused = true;
					modalDialog.ShowModalYesNo("VISIT_STORE",ModalButtonsType.YESNO,string.Format(Translator.Get("CODE.GAME.MODAL.NOGEMSINFO"), 1,100),ModalResult);
				}
				else if(Settings.gemsValue >= 100 )
				{
					closeModalYesNo = false;
					isContinuePaused = true;
					modalDialog.ShowModalYesNo("BUY_CONTINUE",ModalButtonsType.YESNO,string.Format(string.Format(Translator.Get("CODE.GAME.MODAL.BUYCONTINUES"),1,100)),ModalResult);
				}
			}

            break;
		}
		}
		
		// Single close point for every case that left closeModalYesNo true.
		if (closeModalYesNo == true)
		{
			modalDialog.CloseModalYesNo();
		}
	}
	#endregion

	public void CloseModalYesNo()
	{
		// Only closes when a dialog is showing.
		if (modalDialog.isModalVisible)
		{
			modalDialog.CloseModalYesNo();
		}
	}

    #region  GAME MECHANICS (GAME SCREEN)

	/// <summary>
	/// Settings are saved both on quit and when the app is sent to the background.
	/// </summary>
	void OnApplicationQuit()
	{
		Settings.saveSettings();
	}

	void OnApplicationPause()
	{
		Settings.saveSettings();
	}

	void Awake()
	{

		// Keys must be set before Settings.readSettings, which reads obscured values that depend
		// on them.
		ObscuredPrefs.SetNewCryptoKey(OTPREKY);
		ObscuredInt.SetNewCryptoKey(OTINTKY);
		ObscuredString.SetNewCryptoKey(OTSTRKY);
		ObscuredBool.SetNewCryptoKey(OTBOOKY);
		Settings.readSettings();
		useGUILayout = false;
		SwirlyUtils.MyLogger(" AWAKE TO INIT HEYZAP");
		HideRemoveAdsButton();

		// Runs the purchase-restoring callback on the next frame, as waitFor is 0.
		StartCoroutine(ReadInAppProducts(0f, false, new ProductListUpdatedMethod(SwirlyUtils.FindPurchases)));

		StartCoroutine(IsNewVersionAvailableCheck());

		
		// The wheel transform is cached because LateUpdate rotates it every frame.
		myCircle = circle.transform;

		isGamePaused = false;
		// The alternative home button set is hidden and the default set shown.
		HUDHomeScreenButtons.SetActive(true);
		HUDHomeScreenButtons_WP8.SetActive(false);

	}

	public IEnumerator ShowHeyZapBanners(float waitFor)
	{
		yield return new WaitForSeconds(waitFor);

	}


	#region COUPON
	/// <summary>
	/// Hides the store first; the coupon dialog opens only once the store reports it has closed.
	/// </summary>
	public void EnterCoupon()
	{
		SwirlyUtils.MyLogger(Settings.lastDateCouponUsed.Date);
		SwirlyUtils.MyLogger(System.DateTime.Now.Date);
		this.StoreController.GetComponent<StoreController>().hideStore(true);
		StartCoroutine(EnterCouponAfterStoreClosed());
	}

	IEnumerator EnterCouponAfterStoreClosed()
	{
		// Polls each frame until the store's hide animation finishes.
		while (this.StoreController.GetComponent<StoreController>().isStoreVisible)
		{
			yield return null;
		}

		// One coupon per calendar day: the dialog opens only if the last use was on another date.
		if (Settings.lastDateCouponUsed.Date != System.DateTime.Now.Date)
		{
			modalDialog.ShowModalYesNo("ENTER_COUPON",ModalButtonsType.USECANCEL,Translator.Get("CODE.COUPON.MESSAGEDLG"),ModalResult);
		}
		else{
			playAudio("game","badluck");
			showNewLevelInfo(Translator.Get("GUI.COUPON.ONEPERDAY.INFO"));
		}
	}


	/// <summary>
	/// Checks a coupon code against the server and grants gems or a product. An empty code fails at
	/// once; otherwise the request is repeated until a reply arrives without a network error.
	/// </summary>
	public IEnumerator UseCoupon(string textCoupon)
	{
		bool couponChecked = false;
		bool status = false;
		string couponJSON="";
		string gemsValue="";

		bool specialCoupon = false;
		
		if(textCoupon != ""){
			ShowLoadingSpinner(true);
			// A network error leaves couponChecked false, so the loop issues the same request
			// again on the next pass.
			while(!couponChecked){
				string url = string.Format("https://www.gamestudio.example/activate/iapverify_coupons.php?id={0}&ver={1}&code={2}",
			       "com.zenlalin.swirly","1.9.1.0", Uri.EscapeDataString(textCoupon));
				SwirlyUtils.MyLogger("version url: " + url);
		
				WWW www = new WWW(url);
				yield return www;
		
				if (!string.IsNullOrEmpty(www.error))
				{
					SwirlyUtils.MyLogger("checkversion error: " + www.error);
				}
				else
				{
					SwirlyUtils.MyLogger( "checkversion: " + www.text);
					// A plain "error" reply ends the loop with an empty coupon, which later fails
					// the status check.
					if(www.text == "error"){
						SwirlyUtils.MyLogger("checkversion error: " + www.error);
						couponChecked = true;
					}			
					else{
						couponJSON= www.text;
						couponChecked = true;
					}
				}
			}
			CloseLoadingSpinner();
	
			if(!couponChecked)
				yield return new WaitForSeconds(60f);
			
			status = false;
			SwirlyUtils.MyLogger( " json encrypted: " + couponJSON);

			// The reply is decrypted before parsing; only text that then starts with '{' is read
			// as JSON.
			couponJSON = SwirlyUtils.PopulateCrypted(couponJSON);

			SwirlyUtils.MyLogger( " json decrypted: " + couponJSON);
			if(!string.IsNullOrEmpty(couponJSON) && couponJSON[0] == '{'){
				JSONObject jsonObj = JSONObject.Parse(couponJSON);
				status = jsonObj.GetBoolean("status");

				gemsValue = jsonObj.GetString("gems");

				int tempInt;
				// A gems field that is not an integer marks a special coupon whose payload is a
				// '|'-separated product code.
				if(!int.TryParse(gemsValue, out tempInt))
				{
					specialCoupon = true;
				}
			}


			int tempGems = 0;
			SwirlyUtils.MyLogger(gemsValue);
			// For a normal coupon, an unparsable gems value forces failure even if the server said
			// status true.
			if( !(int.TryParse(gemsValue, out tempGems)) && !specialCoupon)
			{
				status = false;
			}

			SwirlyUtils.MyLogger(tempGems);


			

			if(status){
				if(specialCoupon)
				{
					// A special coupon is accepted when its first two parts are "SWIRLY" and
					// "IAP"; with "UNLOCKALLLEVELS" as the third part it is handed to the purchase
					// handler as that product.
					string[] splitResult = gemsValue.Split('|');
					
					
					if(splitResult[0].ToString() == "SWIRLY" && splitResult[1].ToString() == "IAP" )
					{
						string productName = splitResult[2].ToString();
						if(productName == "UNLOCKALLLEVELS")
						{
							SwirlyUtils.ProductPurchased("swirly.unlockallstagesnoads", textCoupon);
						}
					}else
					{
						playAudio("game","badluck");
						showNewLevelInfo(Translator.Get("CODE.COUPON.EXPIRED"));
					}
				}else
				{
					// A normal coupon adds its gems and records today's date, which blocks another
					// coupon until tomorrow; special coupons do not record the date.
					Settings.gemsValue += (int)tempGems;
					updateGemsText();
					playAudio("game","buy_sound");
					Settings.lastDateCouponUsed = System.DateTime.Now;
					showNewLevelInfo(string.Format(Translator.Get("CODE.COUPON.CONGRATULATIONS"),(int)tempGems));
				}
			}
			else{
				playAudio("game","badluck");
				showNewLevelInfo(Translator.Get("CODE.COUPON.EXPIRED"));
			}

		}
		else{
			playAudio("game","badluck");
			showNewLevelInfo(Translator.Get("CODE.COUPON.EXPIRED"));
		}
	}
	#endregion
	

	/// <summary>
	/// Asks the server for the newest version, special offers and ad settings, once per run. The
	/// loop only ends when wasVersionChecked is set; a network error waits 60 seconds and tries
	/// again.
	/// </summary>
	IEnumerator IsNewVersionAvailableCheck()
	{
		while (!Settings.wasVersionChecked)
		{
			SwirlyUtils.MyLogger( "check version ..." );
		string url = string.Format("https://www.gamestudio.example/versioncheck/mobile.php?appid={0}&appver={1}&unique={2}",
			"com.zenlalin.swirly","1.9.1.0", SwirlyUtils.GetUniqueStringVal());
			SwirlyUtils.MyLogger("version url: " + url);
		
		WWW www = new WWW(url);
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			SwirlyUtils.MyLogger( "checkversion error: " + www.error);
		}
		else
		{
			SwirlyUtils.MyLogger( "checkversion: " + www.text);
			// An "error" reply or a non-JSON reply still marks the check as done, so no retry
			// follows.
			if(www.text == "error"){
					SwirlyUtils.MyLogger( "checkversion error: " + www.error);
					Settings.wasVersionChecked = true;
			}			
			else if(www.text[0] == '{')
			{
				JSONObject jsonObj = JSONObject.Parse(www.text);
				Settings.newestVersionAvailable = jsonObj.GetString("newest_version");
				Settings.isUpdateAvailable = jsonObj.GetBoolean("update_available");

				// A special offer is applied only when the object exists and its isOn flag is
				// true; the multiplier is truncated to int.
				Settings.specialOfferOptions = jsonObj.GetObject("special_offer");

				if(Settings.specialOfferOptions != null)
				{
					if(Settings.specialOfferOptions.GetBoolean("isOn"))
					{
						
						Settings.isSpecialOfferAvailable = true;
						Settings.offerDetails = Settings.specialOfferOptions.GetObject("details");
						Settings.offerMultipier = (int)Settings.offerDetails.GetNumber("multiplier");
						Settings.offerURL = Settings.offerDetails.GetString("url");
					}
				}
				
				// Ad network options are read only while ads are not removed; each interstitial
				// network is on when its number is non-zero and off when zero or absent.
				if(!Settings.AreAdsRemoved)
				{
					Settings.interstitialOptions = jsonObj.GetObject("interstitials");
					Settings.videoRewardsOptions = jsonObj.GetObject("videorewards");
					Settings.appWallsOptions = jsonObj.GetObject("appwalls");

					if(Settings.interstitialOptions.ContainsKey("addeals"))
					{
						if((int)Settings.interstitialOptions.GetNumber("addeals") ==0)
						{
							Settings.useAdDealsNetworkInterstitials = false;
							
						}else{
							Settings.useAdDealsNetworkInterstitials = true;
						}
					}else
					{
						Settings.useAdDealsNetworkInterstitials = false;
					}



					if(Settings.interstitialOptions.ContainsKey("heyzap"))
					{
						if((int)Settings.interstitialOptions.GetNumber("heyzap") ==0)
						{
							Settings.useHeyZapNetworkInterstitials = false;
						}else{
							Settings.useHeyZapNetworkInterstitials = true;
						}
					}else
					{
						Settings.useHeyZapNetworkInterstitials = false;
					}

					if(Settings.interstitialOptions.ContainsKey("admob"))
					{
						if((int)Settings.interstitialOptions.GetNumber("admob") ==0)
						{
							Settings.useAdMobNetworkInterstitials = false;
						}else{
							Settings.useAdMobNetworkInterstitials = true;
						}
					}else
					{
						Settings.useAdMobNetworkInterstitials = false;
					}
				}

				SwirlyUtils.MyLogger("inter: " + Settings.interstitialOptions);
				SwirlyUtils.MyLogger("useaddeals: " + Settings.useAdDealsNetworkInterstitials);

				SwirlyUtils.MyLogger("video: " + Settings.videoRewardsOptions);
				SwirlyUtils.MyLogger("apwal: " + Settings.appWallsOptions);

				Settings.wasVersionChecked = true;
				SwirlyUtils.MyLogger( "newestVersionAvailable:     " + Settings.newestVersionAvailable);
				SwirlyUtils.MyLogger( "IsUpdateAvailable: " + Settings.isUpdateAvailable);

			}else{
				SwirlyUtils.MyLogger("error no json");
				Settings.wasVersionChecked = true;
			}
			
		}
		// Only reached on a network error, since every reply sets wasVersionChecked; the 60-second
		// wait spaces out retries.
		if (!Settings.wasVersionChecked)
				yield return new WaitForSeconds(60f);
		}
	}

	/// <summary>
	/// Waits the given seconds and calls the callback; forceReload is not read here.
	/// </summary>
	public IEnumerator ReadInAppProducts(float waitFor, bool forceReload, ProductListUpdatedMethod callbackMethod)
	{
		yield return new WaitForSeconds(waitFor);
		if (callbackMethod != null)
			callbackMethod();
	}


    /// <summary>
    /// Picks the wheel theme, fills the HUD texts, starts music and schedules the rate reminder and
    /// resize watch.
    /// </summary>
    void Start()
	{
		SwirlyUtils.MyLogger("DECIMA: " + SwirlyUtils.stringToDecimal("1,99"));

		bool themeSet = false;

		// Summer theme in July or August, applied once: the flag is set as soon as it is loaded.
		if (Settings.summerThemeWasAlreadySet == false ){
			if (DateTime.Now.Month > 6)
			{
				if(DateTime.Now.Month < 9)
				{
					if(Settings.freePlayWheelTheme != "Summertime"){
						Settings.summerThemeWasAlreadySet = true;
						loadWheelTheme(3, "Summertime");
						setBgForWheelTheme("Summertime");
						themeSet = true;
					}
				}	
			}	
		}


		bool backSchSet = false;
		
		// Back-to-school theme on September 1 to 10, applied once.
		if (Settings.backToSchoolThemeWasAlreadySet == false ){
			if (DateTime.Now.Month == 9){
				if(DateTime.Now.Day <= 10)
				{
					if(Settings.freePlayWheelTheme != "Backschool"){
						Settings.backToSchoolThemeWasAlreadySet = true;
						loadWheelTheme(3, "Backschool");
						setBgForWheelTheme("Backschool");
						backSchSet = true;
					}
				}	
			}	
		}
		

		bool halloweenSet = false;

		// Halloween theme from October 20 to November 1, applied once and with its own sound.
		if (Settings.halloweenThemeWasAlreadySet == false ){
			if ( DateTime.Now.Month == 10 && DateTime.Now.Day >= 20 ||
				DateTime.Now.Month == 11 && DateTime.Now.Day < 2   ){
				if(Settings.freePlayWheelTheme != "Halloween"){
					Settings.halloweenThemeWasAlreadySet = true;
					loadWheelTheme(3, "Halloween");
					setBgForWheelTheme("Halloween");
					StartHalloweenSound();
					halloweenSet = true;
				}
			}	
		}

		bool christmasSet = false;
		
		// Christmas theme from December 18 to 27, loaded with a 4-colour wheel and its own sound,
		// applied once.
		if (Settings.christmasThemeWasAlreadySet == false ){
			if ( DateTime.Now.Month == 12){
				if( DateTime.Now.Day >= 18)
				{
					if(DateTime.Now.Month == 12)
					{
						if(DateTime.Now.Day < 28)
						{
							if(Settings.freePlayWheelTheme != "Christmas"){
								Settings.christmasThemeWasAlreadySet = true;
								loadWheelTheme(4, "Christmas");
								setBgForWheelTheme("Christmas");
								StartChristmasSound();
								christmasSet = true;
							}
						}
					}
				}
			}	
		}
		// Without a seasonal switch, the saved wheel and colour count for the current mode are
		// loaded.
		if (themeSet == false && backSchSet == false && halloweenSet == false && christmasSet == false){
			loadWheelTheme(Settings.getColorsForWheelInCurrentMode(), Settings.getWheelNameInCurrentMode() );
			setBgForWheelTheme(Settings.freePlayWheelTheme);
		}
		
		showContinue(false);
		
		updateGemsText();
		scoreText.enabled = false;
		updateHighScoreText();
		updateGamesPlayedText();
		updateLevelText();
		updateContinueText();
		
		lastScoreText.enabled = false;

		// Speed 0 keeps the wheel still on the home screen; setRotationValue shows no banner for
		// 0.
		setRotationValue(0f);
		
		// Normal music only starts when no seasonal theme is active or has been applied, since
		// those themes bring their own sound.
		if( Settings.playBackgroundMusic ) {
			
			if(  !Settings.halloweenThemeWasAlreadySet  && Settings.freePlayWheelTheme != "Halloween" 
			   && !Settings.christmasThemeWasAlreadySet && Settings.freePlayWheelTheme != "Christmas" )
			{
				backgroundMusic.Play();
				backgroundMusic.DOFade(1f,1f);
			}
		} else {
			StopHalloweenSound();
			StopChristmasSound();
		}

		
		 // The rate prompt appears on the 5th run and on every run divisible by 10 (10, 20, ...),
		 // until the user has rated.
		 if(Settings.userHasRatedTheApp == false && Settings.gameRunCounter != 0 ){
		 	if(Settings.gameRunCounter == 5 || Settings.gameRunCounter % 10 == 0  ){
		 		StartCoroutine(showRateReminder());
		 	}
		 }


		
		StartCoroutine(CheckForResizedScreen());
		
		SwirlyUtils.NetworkCheck();
	}

	IEnumerator showRateReminder()
	{
		yield return new WaitForSeconds(1);
		modalDialog.ShowModalYesNo("RATE_PROMPT",ModalButtonsType.YESNO,string.Format(Translator.Get("CODE.MODAL.RATINGREMINDER"), Settings.gameRunCounter),ModalResult);
	}


	/// <summary>
	/// Polls every half second and rescales the background when the screen width changes; a
	/// height-only change is not noticed.
	/// </summary>
	IEnumerator CheckForResizedScreen()
	{
		lastWidth = Screen.width;
		
		while(true)
		{
			if(lastWidth != Screen.width)
			{
				
				gameBackground.RescaleBGForResolution();
				lastWidth = Screen.width;
			}
			
			yield return new WaitForSeconds(0.5f);		
		}        
	}



	/// <summary>
	/// True when any raycaster of the current event system hits something under the mouse or touch
	/// position.
	/// </summary>
	private bool IsPointerOverUIObject()
	{
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);        
		pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		List<RaycastResult> raycastResults = new List<RaycastResult>();
		EventSystem.current.RaycastAll(pointerEventData, raycastResults);
		
		if(raycastResults.Count > 0)
			return true;
		else
			return false;

	}



	/// <summary>
	/// Same test limited to the GraphicRaycaster of one canvas at a given screen position; the
	/// canvas must carry that component.
	/// </summary>
	private bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
	{

	
		PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);        
		eventDataCurrentPosition.position = screenPosition;
		GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();         
		List<RaycastResult> results = new List<RaycastResult>();        
		uiRaycaster.Raycast(eventDataCurrentPosition, results);
		
		return results.Count > 0;
	}
	
    /// <summary>
    /// Per-frame game loop: back key first, then pause and idle checks, then the story win check,
    /// wheel spin and ball drop.
    /// </summary>
    void LateUpdate()
	{
	
		timer += Time.deltaTime; // Use deltaTime, not fixedDeltaTime.
		
		// The back key closes the top-most open layer in a fixed priority: modal, store, settings,
		// continue dialog, leaderboards, free-play menu, level menu, won screen, stage menu,
		// running round, and finally the quit question.
		if( Input.GetKeyDown(KeyCode.Escape) ) { // android back btn
			
			// Blocks a ball drop for exitSpeedRate seconds so the same press cannot also count as
			// a tap.
			nextFire = Time.time + exitSpeedRate;
			if (modalDialog.isModalVisible)
			{
				modalDialog.closeOrClickNO();
			}

			else if (StoreController.GetComponent<StoreController>().isStoreVisible)
			{
				StoreController.GetComponent<StoreController>().hideStore(true);
			}
			else if (infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().isInfoCreditsVisible)
			{
				infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().hideInfoCreditsPanel(true);
			}
			else if (continueDialog.GetComponent<ContinueController>().isContinueVisible)
			{
				continueDialog.GetComponent<ContinueController>().hideContinue(true);
			}
			else if (LeaderBoardsGUI.GetComponent<LeaderBoardsController>().isLeaderBoardsVisible)
			{

				// Inside the leaderboards, the back key first closes the filters or login panel
				// before the board itself.
				if(LeaderBoardsGUI.GetComponent<LeaderBoardsController>().FiltersPanel.activeSelf)
				{
					LeaderBoardsGUI.GetComponent<LeaderBoardsController>().OnFiltersButton();
				}else if(LeaderBoardsGUI.GetComponent<LeaderBoardsController>().LoginRegisterPanel.activeSelf)
				{
					LeaderBoardsGUI.GetComponent<LeaderBoardsController>().OnLoginBtnClick();
				}else{
					LeaderBoardsGUI.GetComponent<LeaderBoardsController>().hideLeaderBoards(true);
				}
			}
			else if (freePlaySelector.GetComponent<FreePlayController>().isFreeplayMenuVisible)
			{
				freePlaySelector.GetComponent<FreePlayController>().hideFreePlayMenu();
			}
			else if (LevelSelector.activeSelf == true)
			{
				hideLevelMenu(true);
			}
			else if (HUDWonGame.activeSelf == true)
			{
				HUDWonGame.GetComponent<WonStarsScreen>().closeWonMessageAndShowMenu(true, true);
			}
			else if (StageMenuSelector.activeSelf == true)
			{
				hideStageMenu();
				showLevelMenu(true);
			}
			else if(isGameOver == false || isContinuePossible)
			{
				if(Settings.currentGameMode == GameMode.STORYMODE && scoreValue >= 15)
				{
					GameOver(false,false,true);
					onPlayButtonClick();
				}else{
					modalDialog.ShowModalYesNo("GOTO_LEVELSELECTOR",ModalButtonsType.YESNO,Translator.Get("CODE.MODAL.PLAYMODE.ABANDON"),ModalResult);
				}
			}
			else
			{
				// At the home screen an available update is offered before the quit question.
				if( Settings.wasVersionChecked && Settings.isUpdateAvailable && !Settings.userHasUpdatedTheApp){
					modalDialog.ShowModalYesNo("UPDATEAVAILABLE",ModalButtonsType.YESNO,Translator.Get("CODE.VERSIONCHECK.NEWAVAILABLE"),ModalResult, "exitapp");
				}else{
					modalDialog.ShowModalYesNo("QUIT_APP",ModalButtonsType.YESNO,Translator.Get("CODE.MODAL.GAME.EXIT"),ModalResult);
				}
			}
		}
		
		
		if (isGamePaused == true){
			return;
		}
		// With no round running the wheel does not spin; it only gets a punch every
		// IDLE_WHEEL_ANIMATEDELAY seconds, so 6 s apart.
		if (isGameOver == true){
			if(Time.time > nextWheelIdleAnimate){
				nextWheelIdleAnimate = Time.time + IDLE_WHEEL_ANIMATEDELAY;
				highlightWheel(1f);
			}
			
			return;
		}



		// Reaching 50 points in story mode ends the round as a win; isGameOver becomes true, so
		// this fires only once, and the won screen follows after a second.
		if(Settings.currentGameMode == GameMode.STORYMODE && scoreValue >= 50)
		{
			GameOver(false,false, true);
				StartCoroutine(PlayFireworksForPefrect(3));
		}
		
		// Keeps timer at or below one second; e.g. 1.25 becomes 0.25.
		while( timer > ROTATE_TIME ) {
			timer -= 1f;
		}
		
		if( timer < ROTATE_TIME ) {
			// Rotation per frame is deltaTime * rotationAngle degrees, so at 200 the wheel turns
			// 200 degrees per second.
			myCircle.Rotate( Vector3.forward * Time.deltaTime * rotationAngle / ROTATE_TIME );
		}

        if ((Input.GetButton("Fire1") || Input.GetKeyDown ("space"))) {
			if( Time.time > nextFire ) {
				
				// A tap is ignored when it lands on a UI element and an element is selected, so
				// buttons do not drop the ball.
				if(IsPointerOverUIObject() && EventSystem.current.currentSelectedGameObject != null)
				{
					return;
				}
				
				
				nextFire = Time.time + fireRate;
				if( ball != null ) {
					// Gravity 0 means the ball is still waiting at the top; the first accepted tap
					// plays the drop effect and lets it fall with gravity 2.
					if( ball.GetComponent<Rigidbody2D>().gravityScale == 0f ) {

						// The drop particle is found by the tag spawnBall gives it; if it is
						// missing, the tap is dropped without releasing the ball.
						GameObject ballDroppped = GameObject.FindWithTag("BallDroppedParticle");
						if(ballDroppped == null)
							return;
						ballDroppped.GetComponent<ParticleSystem>().Play();
						playAudio("ball","ball_dropped");

						ball.GetComponent<Rigidbody2D>().gravityScale = 2f;
						if(ballSprite != null) {
							RotateBall rot = ballSprite.GetComponent<RotateBall>();
							if(rot != null) {
								rot.turnedOn = true;
							}
						}
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Waits one second after a story win, then opens the won screen through onPlayButtonClick.
	/// </summary>
	IEnumerator PlayFireworksForPefrect(int howMany = 3)
	{
		yield return new WaitForSeconds(1);

		onPlayButtonClick();
	}



    /// <summary>
    /// Story mode shows the won screen with the score, free play restarts unless called from an
    /// expired countdown, and any other mode returns to the menu.
    /// </summary>
    public void onPlayButtonClick(bool fromContinue = false)
	{

		isContinuePossible=false;
		if(Settings.currentGameMode == GameMode.STORYMODE)
		{
			if(HUDWonGame.activeSelf == false)
			{
				HUDWonGame.GetComponent<WonStarsScreen>().showWonMessageWithStars(scoreValue);
			}
		}else if(Settings.currentGameMode == GameMode.FREEPLAY){
			if(fromContinue == false)
				RestartGame(false);
		}else{
			StartCoroutine(waitAndExitToHomeScreenWithMenu(0f, false));
		}
	}

	/// <summary>
	/// Switches to free play, loads its saved options, swaps the HUD and starts a round; the first
	/// two games also get the tutorial.
	/// </summary>
	public void restartInFreeplayMode()
	{
	
		if(Settings.currentGameMode != GameMode.FREEPLAY)
		{
			//only record if the game mode has changed
			SwirlyUtils.RecordAnalyticsScreen("START PLAYING FREEPLAY");
		}
		
		Settings.currentGameMode = GameMode.FREEPLAY;
		freePlaySelector.GetComponent<FreePlayController>().loadFreePlayModeLikeSettings();
		
		
		HUDStoryMode.SetActive(false);
		showFreePlayHUD (0.5f);
		
		RestartGame(false);
		
		// gamesPlayedValue was already increased by RestartGame, so this covers the first and
		// second games.
		if(Settings.gamesPlayedValue <= 2)
			StartCoroutine(showTutorial());
		
		SwirlyUtils.RecordAnalyticsHit("PLAYMODE", "Start Playing FREEPLAY", "Stage: " + Settings.currentWheelName + " Colors: " +Settings.currentColorsNumber, 0);
	}


	/// <summary>
	/// Starts a story round with the progress bar at 0 and the story HUD shown instead of the
	/// stats.
	/// </summary>
	public void RestartGameInStoryMode()
	{
		Settings.currentGameMode = GameMode.STORYMODE;
		
		
		updatePercentageForStoryMode(0);
		
		HUDStats.SetActive(false);
		showStoryModeHUD (0.5f);
		
		RestartGame(false);
		
		if(Settings.gamesPlayedValue <= 2)
			StartCoroutine(showTutorial());
		
		SwirlyUtils.RecordAnalyticsHit("PLAYMODE", "Start Playing STORY", "Stage: "+ Settings.currentWheelName + " Colors: "+Settings.currentColorsNumber, 0);
		
	}
	

	/// <summary>
	/// Real time at round start; GameOver adds the elapsed span to Settings.timePlayed.
	/// </summary>
	float timeRestarted;

	/// <summary>
	/// Starts a fresh round, or with isFromContinue, opens the continue dialog while a continue is
	/// still possible and returns without resetting anything.
	/// </summary>
	public void RestartGame(bool isFromContinue = false)
	{
		SwirlyUtils.wasPlayedAtLeastOnce = true;
		timeRestarted = Time.realtimeSinceStartup;
		if(!isFromContinue)
		{
			Settings.gamesPlayedValue = Settings.gamesPlayedValue + 1;
			if( Settings.playBackgroundMusic ) {
				
				// Seasonal wheels have their own sound, so the normal music fades out and stops
				// for them.
				if(Settings.getWheelNameInCurrentMode() == "Halloween" || Settings.getWheelNameInCurrentMode() == "Christmas")
				{
					backgroundMusic.DOFade(0f,1f).OnComplete(() => backgroundMusic.Stop());
				}
				else{
					if(!backgroundMusic.isPlaying) {
						backgroundMusic.Play();
						backgroundMusic.DOFade(1f,1f);
					}
				}
			} else {
				StopHalloweenSound();
				StopChristmasSound();
			}
			
			
		}
		// A fresh round resets speed to the initial angle, score to 0 and level to 1; a continue
		// keeps the score.
		if(isFromContinue == false || isContinuePossible == false)
		{
			setRotationValue(INITIAL_ROTATION_ANGLE);
			scoreValue = 0;
			levelValue = 1;
			
		}
		else{
			
			continueDialog.GetComponent<ContinueController>().showContinue();
			return;
		}
		
		restartNowHere(isFromContinue);
	}

	/// <summary>
	/// Shared start of a round for fresh starts and continues: shows an ad on fresh free-play
	/// starts, resets the HUD, clears wheel tweens, sets level effects and spawns the ball after
	/// 0.3 s.
	/// </summary>
	public void restartNowHere(bool isFromContinue)
	{

		if( Settings.currentGameMode == GameMode.FREEPLAY && !isFromContinue) {
			SwirlyUtils.displayAdIfNotRemoved("android-freeplay-restart-interstitial");
		}
		playAudio("ball","ball_spawn");

		playButton.SetActive(false);
		showContinue(false);
		isContinuePaused = false;
		StartCoroutine(waitAndCloseStoreHUD(0f));
		
		lastScoreText.enabled = false;
		scoreText.enabled = true;
		scoreText.DOFade(0f, 0.5f).From();
		
		showHideLollipopStick(true);
		
		updateScoreText();
		updateLevelText();
		updateHighScoreText();
		highlightContinues();
		updateGamesPlayedText();
		
		
		// Any leftover wheel tween from the previous round or idle punch is rewound and removed.
		circle.transform.DORewind();
		circle.transform.DOKill();
		
		
		
		
		// Must be cleared before setLevelDifficulties and spawnBall, since spawnBall returns early
		// while the game is over.
		isGameOver = false;
		
		setLevelDifficulties(isFromContinue);
		
		StartCoroutine(waitAndSpawnBall(0.3f));
	}

	/// <summary>
	/// Ends the round: stops the wheel, hides the ball, grants high-score and games-played gems,
	/// saves results and then opens the continue countdown, the menu, or nothing when wonStars is
	/// set.
	/// </summary>
	public void GameOver(bool runContinue=true, bool playGameOverSoundandParticle=true, bool wonStars=false)
	{
		isGameOver = true;
		// Adds this round's real-time length; timeRestarted is cleared so the span is counted
		// once.
		Settings.timePlayed = Settings.timePlayed + (Time.realtimeSinceStartup - timeRestarted);
		timeRestarted = 0;
		
		// The idle wheel punch resumes 6 seconds after the round ends.
		nextWheelIdleAnimate = Time.time + IDLE_WHEEL_ANIMATEDELAY;

		setRotationValue(0f);

		lastLevelValue = 0;
		
		DG.Tweening.DOTween.Kill(circle, true);

		stopWheelBouncing();
		stopWheelScaling();

		if(playGameOverSoundandParticle) {
			prefabGameOver.GetComponent<ParticleSystem>().Play();
			playAudio("game","game_over");
			circle.transform.DOShakePosition(0.5f,0.5f,30,20f, false, true);
		}
		
		levelUpText.SetActive(false);
		playButton.SetActive(true);
		
		showHideLollipopStick(false);
		
		if(ball != null) {
			ball.SetActive(false);
			// Gravity goes back to 0 so the ball waits at the top when it is next shown.
			ball.GetComponent<Rigidbody2D>().gravityScale = 0f; //BUGFIX - fall cut
		}
		lastScoreText.enabled = true;
		scoreText.enabled = false;
		
		bool granGems = false;
		// A new high score pays twice the score in gems, capped at 20 and doubled by the doubler;
		// e.g. score 7 gives 14, score 12 gives 20, or 40 with the doubler.
		if( Settings.highScoreValue < scoreValue ) {
			int gemgift = scoreValue * 2;
			if(gemgift > 20)
				gemgift =20;
			if( (bool)Settings.GemsDoublerEnabled){
				gemgift *= 2;
			}
			Settings.gemsValue= Settings.gemsValue + gemgift;
			granGems = true;
			showAchievementInfo(string.Format(Translator.Get("CODE.GAME.INFO.HIGHSCORE.GIFT"), gemgift), 1);
			
			Settings.highScoreValue = scoreValue;
			SwirlyUtils.RecordAnalyticsHit("ACHIEVEMENT", "Highscore", "New highscore: " + Settings.highScoreValue, Settings.highScoreValue);
			
		}

		
		if( Settings.highLevelValue < levelValue ) {
			
			Settings.highLevelValue = levelValue;
			
		}
		
		int gemGift = 0;
		
		// Games-played milestones pay a one-time gem gift on the exact count, doubled by the
		// doubler; at 10 games it is 10 gems, or 20 with the doubler.
		if(Settings.gamesPlayedValue == 10)					{	gemGift = 10;		}
		else if(Settings.gamesPlayedValue == 25)			{	gemGift = 25;		}
		else if(Settings.gamesPlayedValue == 50)			{	gemGift = 50;		}
		else if(Settings.gamesPlayedValue == 100)			{	gemGift = 100;		}
		else if(Settings.gamesPlayedValue == 250)			{	gemGift = 250;		}
		else if(Settings.gamesPlayedValue == 500)			{	gemGift = 500;		}
		else if(Settings.gamesPlayedValue == 1000)			{	gemGift = 1000;		}
		else if(Settings.gamesPlayedValue == 5000)			{	gemGift = 5000;		}
		else if(Settings.gamesPlayedValue == 10000)			{	gemGift = 100000;		}
		
		if(gemGift != 0){
			if( (bool)Settings.GemsDoublerEnabled){
				gemGift *= 2;
			}
			Settings.gemsValue= Settings.gemsValue + gemGift;
			SwirlyUtils.RecordAnalyticsHit("ACHIEVEMENT", "Games Played", "New achievement of games played: " + Settings.gamesPlayedValue, Settings.gamesPlayedValue);
			updateGemsText();
			
			showAchievementInfo(string.Format(Translator.Get("CODE.GAME.INFO.GAMESPLAYED.GIFT"), gemGift,gemGift), 2);
		}
		
		
		if(granGems){
			updateGemsText();
		}
		
		
		updateHighScoreText();
		updateGamesPlayedText();
		
		Settings.saveUserResults();
		
		if(Settings.currentGameMode == GameMode.STORYMODE)
		{
			// Story mode stores the stars earned for this score with the stage menu.
			StageMenuSelector.GetComponent<StageMenuController>().saveStars(scoreValue);
		}
		

		
		// A win skips both the countdown and the menu, since the won screen is opened separately.
		if( wonStars == false){
			if(runContinue)
			{
				showContinue(true);
				// The argument does not delay the start; countContinue begins counting at once.
				StartCoroutine(countContinue(5f));
				
			}else{
				StartCoroutine(waitAndExitToHomeScreenWithMenu(0f));
			}
		}
	}

	public void StartCoroutine_VibrateDevice(int timeToVibrate)
	{
	}

	
	/// <summary>
	/// Opens the rewarded-ad offer and pauses the countdown; askStore is returned as param to steer
	/// the refusal path in ModalResult.
	/// </summary>
	public void askForAD(string askStore="")
	{
		string message = Translator.Get("CODE.GAME.MODAL.VIDEOREWARD");
		isContinuePaused = true;
		modalDialog.ShowModalYesNo("SHOW_AD",ModalButtonsType.YESNO,message,ModalResult, askStore);
	}
	
	/// <summary>
	/// Shows a retry prompt when no connection is available for ads; the caller may pick the dialog
	/// id and text.
	/// </summary>
	public void InternetForAdsIsNotAvailable(string action="SHOW_AD", string defaultMessage="")
	{
		if(defaultMessage == "")
			defaultMessage = Translator.Get("GAME.MODAL.INTERNETOFF.TRYAGAIN");
		modalDialog.ShowModalYesNo(action, ModalButtonsType.YESNO, defaultMessage, 
		                           ModalResult, ""); 
	}

	/// <summary>
	/// Called for each scored ball: adds a point and gems, schedules the next ball, updates the
	/// level and plays either a level-up burst with its gem gift or a score glow.
	/// </summary>
	public void increaseScore(string ballType) {
		
		scoreValue++;
		updateScoreText();
		
		if( Settings.GemsDoublerEnabled  == true){
			// Each scored ball is worth 1 gem, or 2 with the doubler.
			Settings.gemsValue = Settings.gemsValue + 2;
		} else{
			Settings.gemsValue++;
		}
		
		updateGemsText();
		
		StartCoroutine(waitAndSpawnBall(0.3f));
		
		// The level before the score is kept so a level change can be detected after
		// setLevelDifficulties.
		int previousLevelValue = levelValue;
		
		setLevelDifficulties();
		
		if( Settings.highLevelValue < levelValue ) {
			Settings.highLevelValue = levelValue;
			Tweens.animateCollectibleWithPunch(highLevelText.gameObject, 0.3f,"2002", 0f);
		}
		
		updateLevelText();
		
		
		// The level-up effect depends on the wheel theme; every level-up pays 10 gems, or 20 with
		// the doubler.
		if(levelValue != previousLevelValue) {
			
			if(Settings.getWheelNameInCurrentMode() == "Planets")
			{
				Instantiate(prefabLevelUpPlanets, circle.transform.position, Quaternion.identity);

				playAudio("game","unlock_explosion");

			}
			else if(Settings.getWheelNameInCurrentMode() == "Boyslife")
			{
				Instantiate(prefabLevelUpBoyslife, circle.transform.position, Quaternion.identity);

				playAudio("game","unlock_explosion");
				
			}
			else if(Settings.getWheelNameInCurrentMode() == "Backschool")
			{
				Instantiate(prefabLevelUpBackschool, circle.transform.position, Quaternion.identity);

					playAudio("game","level_up");
				
			}
			
			
			else if(Settings.getWheelNameInCurrentMode() == "Halloween")
			{
				Instantiate(prefabLevelUpHalloween, circle.transform.position, Quaternion.identity);
				playAudio("game","level_up");
				
			}
			else if(Settings.getWheelNameInCurrentMode() == "Christmas")
			{
				Instantiate(prefabLevelUpChristmas, circle.transform.position, Quaternion.identity);
				playAudio("game","level_up");
				
			}
			else if(Settings.getWheelNameInCurrentMode() == "Birthday"){
				Instantiate(prefabLevelUpHearts, circle.transform.position, Quaternion.identity);
				playAudio("game","level_up");
			}else{
				Instantiate(prefabLevelUp, circle.transform.position, Quaternion.identity);
				playAudio("game","level_up");
			}
			
			
			int gemsForLevelUp = 10;
			if( Settings.GemsDoublerEnabled  == true){
				gemsForLevelUp = 20;
			}
			
			Settings.gemsValue = Settings.gemsValue + gemsForLevelUp;
			
			updateGemsText();
			
			showAchievementInfo(string.Format(Translator.Get("CODE.GAME.INFO.LEVEL.GIFT"), gemsForLevelUp), 0);
			
		} else{
			scoreGlow(ballType);
		}
		
		
		
	}

	/// <summary>
	/// For the special themes, recolours child particle systems whose names match a theme name to
	/// the scored ball's colour.
	/// </summary>
	void setColorForSubParticleInSpecial(Color startClr, GameObject parentParticle)
	{
		
		if( Settings.getWheelNameInCurrentMode() == "Hearts" ||
		   Settings.getWheelNameInCurrentMode() == "Birthday" ||
		   Settings.getWheelNameInCurrentMode() == "Summertime" ||
		   Settings.getWheelNameInCurrentMode() == "Backschool" ){
			var systems = parentParticle.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem system in systems) {
			SwirlyUtils.MyLogger("particle" + system);

				SwirlyUtils.MyLogger("particle name" + system.name);

				SwirlyUtils.MyLogger( "particle system" + system.GetComponent<ParticleSystem>());
				SwirlyUtils.MyLogger("particle startcolor" + system.GetComponent<ParticleSystem>().startColor);
				if(system.name == "Hearts" ||  system.name == "Birthday" ||  system.name == "Summertime" || system.name == "Backschool")
					system.GetComponent<ParticleSystem>().startColor = startClr;
			}
		}
	}

	/// <summary>
	/// Reuses one score particle per theme family and colours it by the ball tag; Summertime and
	/// Backschool play their own sounds and keep their particle colours.
	/// </summary>
	void scoreGlow(string ballType) {
		if(Settings.getWheelNameInCurrentMode() == "Hearts" ){
			// A new particle object is created when none was made yet for this theme, or when
			// effectClone has not been set.
			if(effectClone == null || prefabHeartsParticle == null)
				prefabHeartsParticle = Instantiate(prefabBallScoredHearts, circle.transform.position, circle.transform.rotation) as GameObject;
			effectClone = prefabHeartsParticle;
		}else if(Settings.getWheelNameInCurrentMode() == "Birthday" ){
			if(effectClone == null || prefabBirthdayParticle == null)
				prefabBirthdayParticle = Instantiate(prefabBallScoredBirthday, circle.transform.position, circle.transform.rotation) as GameObject;
			effectClone = prefabBirthdayParticle;
		}else if(Settings.getWheelNameInCurrentMode() == "Summertime" ){
			if(effectClone == null || prefabSummertimeParticle == null)
				prefabSummertimeParticle = Instantiate(prefabBallScoredSummertime, circle.transform.position, circle.transform.rotation) as GameObject;
			effectClone = prefabSummertimeParticle;
		}else if(Settings.getWheelNameInCurrentMode() == "Backschool" ){
			if(effectClone == null || prefabBackschoolParticle == null)
				prefabBackschoolParticle = Instantiate(prefabBallScoredBackschool, circle.transform.position, circle.transform.rotation) as GameObject;
			effectClone = prefabBackschoolParticle;
		}else{
			if(effectClone == null || prefabBallsParticle == null)
				prefabBallsParticle = Instantiate(prefabBallScored, circle.transform.position, circle.transform.rotation) as GameObject;
			effectClone = prefabBallsParticle;
		}
		
		// The case names are the tags set on the ball by spawnBall.
		switch(ballType) {
		case "RedBall":
			if(effectClone == prefabSummertimeParticle){ playAudio("ball","ball_scored_water"); break;}
			if(Settings.getWheelNameInCurrentMode() == "Backschool"){	playAudio("ball","ball_scored_backschool");break;}
			setColorForSubParticleInSpecial(Constants.colorRedBallEffect, effectClone);
			
			effectClone.GetComponent<ParticleSystem>().startColor = Constants.colorRedBallEffect;
			playAudio("ball","ball_scored");
			break;
		case "GreenBall":
			if(effectClone == prefabSummertimeParticle){ playAudio("ball","ball_scored_water"); break;}
			if(Settings.getWheelNameInCurrentMode() == "Backschool"){	playAudio("ball","ball_scored_backschool");break;}
			effectClone.GetComponent<ParticleSystem>().startColor = Constants.colorGreenBallEffect;
			setColorForSubParticleInSpecial(Constants.colorGreenBallEffect, effectClone);
			
			playAudio("ball","ball_scored");
			break;
		case "YellowBall":
			if(effectClone == prefabSummertimeParticle){ playAudio("ball","ball_scored_water"); break;}
			if(Settings.getWheelNameInCurrentMode() == "Backschool"){	playAudio("ball","ball_scored_backschool");break;}
			effectClone.GetComponent<ParticleSystem>().startColor = Constants.colorYellowBallEffect;
			setColorForSubParticleInSpecial(Constants.colorYellowBallEffect, effectClone);
			
			playAudio("ball","ball_scored");
			break;
		case "BlueBall":
			if(effectClone == prefabSummertimeParticle){ playAudio("ball","ball_scored_water"); break;}
			if(Settings.getWheelNameInCurrentMode() == "Backschool"){	playAudio("ball","ball_scored_backschool");break;}
			effectClone.GetComponent<ParticleSystem>().startColor = Constants.colorBlueBallEffect;
			setColorForSubParticleInSpecial(Constants.colorBlueBallEffect, effectClone);
			
			playAudio("ball","ball_scored");
			break;
		case "WhiteBall":
			
			if(effectClone == prefabSummertimeParticle){ playAudio("ball","ball_scored_water"); break;}
			if(Settings.getWheelNameInCurrentMode() == "Backschool"){	playAudio("ball","ball_scored_backschool");break;}
			effectClone.GetComponent<ParticleSystem>().startColor = Constants.colorWhiteBallEffect;
			setColorForSubParticleInSpecial(Constants.colorWhiteBallEffect, effectClone);
			
			playAudio("ball","ball_scored");
			break;
		}
		// The chosen particle plays in every case, including the early breaks for Summertime and
		// Backschool.
		effectClone.GetComponent<ParticleSystem>().Play();
	}
	
	/// <summary>
	/// Sets level, wheel speed and wheel effects from the score; effects change only when the level
	/// differs from lastLevelValue.
	/// </summary>
	void setLevelDifficulties(bool restartedFromContinue=false) {
		
		
		// Five points per level: score 0 to 4 is level 1, 5 to 9 is level 2, 23 is level 5.
		levelValue = 1 + (int)scoreValue / 5;
		
		
		int tempVal = 12;
		
		

		// Speeds rise in bands: levels 1-2 spin at 150, 3-4 at 200 and 5-8 at 250 degrees per
		// second.
		if(levelValue <= 2) {
			setRotationValue(ROTATION_ANGLE_150,restartedFromContinue);
		} else if(levelValue <= 4) {
			setRotationValue(ROTATION_ANGLE_200,restartedFromContinue);
		} else if(levelValue <= 8) {
			setRotationValue(ROTATION_ANGLE_250,restartedFromContinue);
		} else {
			// Above level 8, the first threshold of 12, 16, 20, ... that reaches the level sets
			// speed to threshold * 25; e.g. level 10 gives 300, level 14 gives 400, level 19 gives
			// 500.
			while (true)
			{
				if(levelValue <= tempVal) {
					setRotationValue(tempVal * 25,restartedFromContinue);
					break;
				} 
				tempVal = tempVal + 4;
			}
		}
		
		
		// Guards against re-applying the same effects on every score within a level.
		if( levelValue != lastLevelValue ) {
			
			
			lastLevelValue = levelValue;
			
			switch(levelValue) {
			// Level 1 shows the level-up text only when the score is not 0, so a fresh round
			// starts quietly.
			case 1:												stopWheelBouncing();                          stopWheelScaling();													startBigBall();						if(levelUpText.activeSelf == false && scoreValue != 0 && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			
			case 2:												stopWheelBouncing();						stopWheelScaling();													startWheelScaling();				if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			case 3:												stopWheelBouncing();						stopWheelScaling();																						if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			// Every fourth level up to 20 makes the wheel bounce; levels 5, 9, 13, 17 enlarge it
			// and 6, 10, 14, 18 pulse its size. Levels above 20 have no case and keep the last
			// effects.
			case 4: case 8: case 12: case 16: case 20:				stopWheelScaling();							startWheelBouncing();														if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			
			case 5: case 9: case 13: case 17:			stopWheelBouncing();						stopWheelScaling();													startBigBall();						if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			
			case 6: case 10: case 14: case 18:			stopWheelBouncing();						stopWheelScaling();													startWheelScaling();				if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			case 7: case 11: case 15: case 19:			stopWheelBouncing();						stopWheelScaling();																						if(levelUpText.activeSelf == false && !restartedFromContinue){	showNewLevelInfo(Translator.Get("GUI.LEVELUP"));	}	break;
			
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the continue countdown text object.
	/// </summary>
	void showContinue(bool showhide) {
		continueTextObject.SetActive(showhide);
	}
	
	/// <summary>
	/// Brings back a ball that was deactivated, for example after an ad.
	/// </summary>
	public void respawnBallAgain()
	{
		ball.SetActive(true);
		spawnBall();
	}

	private int getCurrentWheelCollidersCount()
	{
		return currentWheelCollider.transform.childCount;
	}

	/// <summary>
	/// Prepares the next ball at the top of the screen with a random colour from the wheel's
	/// colours; nothing happens while the game is over.
	/// </summary>
	void spawnBall() {		
		
		if(isGameOver)
			return;
		
		// The colour count is taken from the children of the current wheel collider.
		Settings.currentColorsNumber = getCurrentWheelCollidersCount();
		// Range with int bounds excludes the upper bound, so this picks 1 to the colour count;
		// with 4 colours it is 1 to 4.
		int ballType = UnityEngine.Random.Range(1, Settings.getColorsForWheelInCurrentMode()+1);
		
		
		// The first ball is instantiated together with its tagged drop particle; later balls reuse
		// it, reset to gravity 0 at (0, 7, -0.4).
		if( ball == null ) {
			ball = Instantiate( prefabBall ) as GameObject;
			
			GameObject ballDroppped = Instantiate( prefabBallDropped ) as GameObject;
			
			ballDroppped.tag = "BallDroppedParticle";
			ballDroppped.transform.SetParent(ball.transform, false);
		} else{
			ball.GetComponent<Rigidbody2D>().gravityScale = 0f;
			ball.transform.position = new Vector3(0f,7f,-0.4f);
			ball.SetActive(true);
		}
		
		// The sprite child and spawn particle are looked up or created once and reused for every
		// ball.
		if(ballSprite == null) {
			ballSprite = ball.transform.Find("BallSprite").gameObject;
		}
		
		ballSprite.GetComponent<RotateBall>().turnedOn = false;
		ballSprite.transform.rotation = Quaternion.identity;
		
		if(ballSpawnAnim == null) {
			ballSpawnAnim = Instantiate( prefabBallSpawn, ball.transform.position, Quaternion.identity ) as GameObject;
			ballSpawnAnim.transform.SetParent(ball.transform, true);
		}
		
		
		
		switch(ballType) {
		case 1:
			ball.tag = "RedBall";
			ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/RedDot", typeof(Sprite)) as Sprite;
			ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorRedBallEffect;
			break;
		case 2:
			// On a two-colour wheel the second colour is white rather than green.
			if(Settings.getColorsForWheelInCurrentMode() == 2) {
				ball.tag = "WhiteBall";
				ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/WhiteDot", typeof(Sprite)) as Sprite;
				ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorWhiteBallEffect;
			}
			else {
				ball.tag = "GreenBall";
				ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/GreenDot", typeof(Sprite)) as Sprite;
				ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorGreenBallEffect;
			}
			break;
		case 3:
			
			ball.tag = "YellowBall";
			ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/YellowDot", typeof(Sprite)) as Sprite;
			ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Color.yellow;
			ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorYellowBallEffect;
			break;

		case 4:
			
			ball.tag = "BlueBall";
			ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/BlueDot", typeof(Sprite)) as Sprite;
			ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorBlueBallEffect;
			break;
		case 5:
			ball.tag = "WhiteBall";
			ballSprite.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Dots/" + Settings.getWheelNameInCurrentMode() + "/WhiteDot", typeof(Sprite)) as Sprite;
			ballSpawnAnim.GetComponent<ParticleSystem>().startColor = Constants.colorWhiteBallEffect;	
			break;
		}
		
		// Zero gravity keeps the ball waiting until LateUpdate releases it on a tap.
		ball.GetComponent<Rigidbody2D>().gravityScale = 0f;
		
		// Any running fade is rewound and killed before the new fade-in, so quick respawns start
		// from a clean state.
		ballSprite.GetComponent<SpriteRenderer>().DORewind();
		ballSprite.GetComponent<SpriteRenderer>().DOKill(true);
		ballSprite.GetComponent<SpriteRenderer>().DOFade(0f, 0.2f).From().SetId("ballSpawnFade");
		
		ballSpawnAnim.GetComponent<ParticleSystem>().Play();
	}
	
	IEnumerator vibrateDevice(int timeToVibrate) {
		yield return null;
	}
	
	/// <summary>
	/// Delays ball spawning by the given seconds; spawnBall itself skips the spawn if the round
	/// ended meanwhile.
	/// </summary>
	IEnumerator waitAndSpawnBall(float waitFor) {
		
		yield return new WaitForSeconds(waitFor);
		spawnBall();
	}
	

	
	/// <summary>
	/// Shows tutorial messages over about 16 seconds; each later step only shows while the round is
	/// still running and no countdown is active.
	/// </summary>
	IEnumerator showTutorial() {
		
		
		showNewLevelInfo(Translator.Get("CODE.GAME.TUTORIAL1"));
		
		showMessageInfo(Translator.Get("CODE.GAME.TUTORIAL1INF"), -1f);
		
		yield return new WaitForSeconds(4f);
		
		if(isGameOver == false && !isContinuePossible)
		{
			showNewLevelInfo(Translator.Get("CODE.GAME.TUTORIAL2"));
			yield return new WaitForSeconds(6f);
		}
		if(isGameOver == false && !isContinuePossible)
		{
			showMessageInfo(Translator.Get("CODE.GAME.TUTORIAL3"), -1f);
			yield return new WaitForSeconds(6f);
		}
		
		
		if(isGameOver == false && !isContinuePossible)
		{
			showMessageInfo(Translator.Get("CODE.GAME.TUTORIAL4"), -1f);
			yield return new WaitForSeconds(6f);
		}
		
		if(isGameOver == false && !isContinuePossible)
		{
			showMessageInfo(Translator.Get("CODE.GAME.TUTORIAL5"), -1f);
		}
	}

	/// <summary>
	/// Closes the level and stage menus when a round starts; each does nothing if already hidden.
	/// </summary>
	IEnumerator waitAndCloseStoreHUD(float waitFor) {
		
		yield return new WaitForSeconds(waitFor);
		
		hideLevelMenu();
		hideStageMenu();
		
		
	}
	
	/// <summary>
	/// Public wrapper that starts the home-screen transition with ads enabled.
	/// </summary>
	public void StartCoroutine_waitAndExitToHomeScreenWithMenu(float waitFor)
	{
		StartCoroutine(waitAndExitToHomeScreenWithMenu(waitFor));
	}

	/// <summary>
	/// After the wait, story mode returns to its stage menu, and other modes show the update offer
	/// or the level menu unless the stage menu is already open.
	/// </summary>
	IEnumerator waitAndExitToHomeScreenWithMenu(float waitFor,bool showAds=true) {
		
		yield return new WaitForSeconds(waitFor);


		hideAchievement(achievementInfoImage);
		
		if(Settings.currentGameMode == GameMode.STORYMODE)
		{
			showStageMenu(Settings.getGameStateForWheelName(Settings.getWheelNameInCurrentMode()));
		}else if(StageMenuSelector.activeSelf == false){
			if(Settings.wasVersionChecked && Settings.isUpdateAvailable && !Settings.userHasUpdatedTheApp){
						modalDialog.ShowModalYesNo("UPDATEAVAILABLE",ModalButtonsType.YESNO,Translator.Get("CODE.VERSIONCHECK.NEWAVAILABLE"),ModalResult, showAds ? "1" : "0");
				}else{
					showLevelMenu(showAds);
				}

		}

		lastScoreText.enabled = false;
		
		HUDStoryMode.SetActive(false);
		
	}
	
	IEnumerator waitAndPlayAudio(float waitFor, string soundGroup, string soundName, float volume=1f) {

		yield return new WaitForSeconds(waitFor);

		playAudio(soundGroup, soundName, volume);
	}
	/// <summary>
	/// Continue countdown: counts 10 to 0 in one-second steps while the round is over and a
	/// continue is possible, holds in half-second waits while paused, and on expiry lets
	/// onPlayButtonClick decide what comes next.
	/// </summary>
	IEnumerator countContinue(float waitFor) {

		isContinuePossible = true;
		
		// Starts at 11 and is decremented before display, so the first number shown is 10.
		float contCounter = 11f;
		while (contCounter > 0) {

			// Leaves the loop early when a new round has started or the continue was cancelled.
			if(isGameOver && isContinuePossible){
			if(!isContinuePaused){
				
				contCounter = contCounter - 1;
				
				// When space is needed for banner ads, the main text is hidden and the child text
				// is shown; the child text is set in both branches.
				if(SwirlyUtils.makeSomePlaceForBannerAds())
				{
					continueTextObject.GetComponent<Text>().enabled = false;
					continueTextObject.transform.GetChild(0).gameObject.SetActive(true);
					continueTextObject.transform.GetChild(0).GetComponent<Text>().text=	Translator.Get("CODE.CONTINUE.Q") + " " +contCounter;
				}else{
					
					
					continueTextObject.transform.GetChild(0).GetComponent<Text>().text=	Translator.Get("CODE.CONTINUE.Q") + " " +contCounter;
					
				}
				
				
				// Scale shrinks by 0.1 per step around 6: counter 10 gives 1.4, 6 gives 1.0, 1
				// gives 0.5, 0 gives 0.4.
				double scaleTxtTo = (1d - 0.1 * (6f - contCounter));
				
				continueTextButton.transform.DOScaleX((float)scaleTxtTo, 0.8f).SetEase(Ease.InOutBack);
				continueTextButton.transform.DOScaleY((float)scaleTxtTo, 0.8f).SetEase(Ease.InOutBack);
				
				
				yield return new WaitForSeconds(1f);
			}
			else{
				yield return new WaitForSeconds(0.5f);
			}
				} else{
				break;
			}
		}
		isContinuePossible = false;
		continueTextObject.SetActive(false);


		// Only an unused countdown (round still over) calls onPlayButtonClick; a started continue
		// has already set isGameOver false.
		if(isGameOver) {
			onPlayButtonClick(true);
		}
	}



	/// <summary>
	/// Slides the three free-play controls in from the left, staggered by 0.1 s, and the nine stats
	/// texts from the right, staggered from 0.5 s, when the stats HUD is not already shown.
	/// </summary>
	void showFreePlayHUD(float waitFor)
	{
		// From() makes each tween start at the given offset and end at the current position;
		// SetActive runs on start so the object is visible during the slide.
		freePlaySelector.transform.GetChild(0).transform.DOMoveX(freePlaySelector.transform.position.x - (freePlaySelector.transform.position.x/2),0.5f).From().SetDelay( 0f).SetEase(Ease.OutBack).OnStart(() => {
			freePlaySelector.SetActive(true);
		});
		
		freePlaySelector.transform.GetChild(1).transform.DOMoveX(freePlaySelector.transform.position.x - (freePlaySelector.transform.position.x/2),0.5f).From().SetDelay( 0.1f).SetEase(Ease.OutBack);
		freePlaySelector.transform.GetChild(2).transform.DOMoveX(freePlaySelector.transform.position.x - (freePlaySelector.transform.position.x/2),0.5f).From().SetDelay( 0.2f).SetEase(Ease.OutBack);


		if (!HUDStats.activeSelf) {
			HUDStats.transform.GetChild (0).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	0.5f).SetEase (Ease.OutBack).OnStart (() => {
				HUDStats.SetActive (true);
			});

			HUDStats.transform.GetChild (1).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	0.6f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (2).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	0.7f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (3).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	0.8f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (4).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	0.9f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (5).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (1f)	.SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (6).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (1.1f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (7).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (1.2f).SetEase (Ease.OutBack);
			HUDStats.transform.GetChild (8).transform.DOMoveX (HUDStats.transform.position.x * 2f, 0.5f).From ().SetDelay (	1.3f).SetEase (Ease.OutBack);
			updateHUDTextColors(true);
		}
	}

	/// <summary>
	/// In free play, colours the nine stats texts and the three free-play buttons and their labels
	/// with the free-play HUD colour; other modes are left unchanged.
	/// </summary>
	public void updateHUDTextColors(bool isfreeplay)
	{
		if(isfreeplay){
			HUDStats.transform.GetChild (0).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (1).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (2).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (3).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (4).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (5).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (6).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (7).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
			HUDStats.transform.GetChild (8).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);


			freePlaySelector.transform.GetChild(0).GetComponent<Image> ().color = GetHudTextColor(isfreeplay);

			freePlaySelector.transform.GetChild(0).transform.GetChild(0).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);

			freePlaySelector.transform.GetChild(1).GetComponent<Image> ().color = GetHudTextColor(isfreeplay);
			
			freePlaySelector.transform.GetChild(1).transform.GetChild(0).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);


			freePlaySelector.transform.GetChild(2).GetComponent<Image> ().color = GetHudTextColor(isfreeplay);
			
			freePlaySelector.transform.GetChild(2).transform.GetChild(0).GetComponent<Text> ().color = GetHudTextColor(isfreeplay);
		}
	}


	/// <summary>
	/// Resets the stars and then slides six stars and two story HUD children in from the right,
	/// each delayed from waitFor, only when the story HUD is not already shown.
	/// </summary>
	void showStoryModeHUD(float waitFor)
	{

		if(HUDStoryMode.activeSelf == false) {
			resetStoryModeHUD();
			HUDStars.transform.GetChild(0).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0f).SetEase(Ease.OutBack).OnStart(() => {
				HUDStoryMode.SetActive(true);
			});
			
			HUDStars.transform.GetChild(1).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.1f).SetEase(Ease.OutBack);
			HUDStars.transform.GetChild(2).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.2f).SetEase(Ease.OutBack);
			HUDStars.transform.GetChild(3).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.3f).SetEase(Ease.OutBack);
			HUDStars.transform.GetChild(4).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.4f).SetEase(Ease.OutBack);
			HUDStars.transform.GetChild(5).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.5f).SetEase(Ease.OutBack);
			
			HUDStoryMode.transform.GetChild(1).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.4f).SetEase(Ease.OutBack);
			HUDStoryMode.transform.GetChild(2).transform.DOMoveX(HUDStoryMode.transform.position.x * 2f ,0.5f).From().SetDelay( waitFor + 0.6f).SetEase(Ease.OutBack);
		}
		
	}
	public void SetTimeScaleTo(float val)
	{
		Time.timeScale = val;
	}

	/// <summary>
	/// Moves the info bar back to its rest height and hides it.
	/// </summary>
	void hideAchievement(GameObject gobj){

		gobj.transform.position = new Vector3(gobj.transform.position.x, -3.51f , gobj.transform.position.z);
		
		achievementInfoImage.SetActive(false);
	}

	/// <summary>
	/// Slides the info bar in and back out; an earlier show tween is completed and an earlier hide
	/// tween is rewound and killed first so new text is not cut off.
	/// </summary>
	void slideInfoBar(float delay) {

		if( DOTween.IsTweening("showSlideInfoBar") ) {
			DOTween.Kill("showSlideInfoBar", true);
		}
		
		if( DOTween.IsTweening("hideSlideInfoBar") ) {
			DOTween.Rewind("hideSlideInfoBar");
			DOTween.Kill("hideSlideInfoBar", true);
		}
			
		achievementInfoImage.transform.DOMoveY(-6f,0.8f).From().SetEase(Ease.OutBack).SetDelay(1.3f).SetId("showSlideInfoBar").OnStart(() => {
			achievementInfoImage.SetActive(true);
		});
		// The bar starts hiding after its 1.3 s delay, 0.8 s slide and the given display time;
		// with delay 2 that is 4.1 s after the call.
		float hideFor = 0.8f+1.3f+delay;
		achievementInfoImage.transform.DOMoveY(-6f,0.8f).SetEase(Ease.InBack).SetDelay(hideFor).OnComplete(() => {
			hideAchievement(achievementInfoImage);
		}).SetId("hideSlideInfoBar");
		
	}
	
	/// <summary>
	/// Sets the mode first even if the stage menu is already open, then slides it up from below and
	/// plays the open sound.
	/// </summary>
	public void showStageMenu(GameMode selectedState) {
		SwirlyUtils.RecordAnalyticsScreen("MENU: STORY "+selectedState);
		
		Settings.currentGameMode = selectedState;

		if(StageMenuSelector.activeSelf)
		{
			return;
		}

		StageMenuSelector.GetComponent<StageMenuController>().stageMode = selectedState;
		
		
		StageMenuSelector.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,-1400),0.5f).SetDelay( 0.1f).From().SetEase(Ease.OutBack).OnStart(() => {
			StageMenuSelector.SetActive(true);
			
		});
		
		playAudio("game","levelmenu_open");
	}
	/// <summary>
	/// Called when the hide slide ends; deactivates the menu and resets its position for the next
	/// show.
	/// </summary>
	void deactivateStageMenu() {
		StageMenuSelector.SetActive(false);
		
		StageMenuSelector.transform.localPosition = new Vector3(0,-7,0);
	}

	/// <summary>
	/// Slides the stage menu down and deactivates it at the end; does nothing if already hidden.
	/// </summary>
	public void hideStageMenu(bool playCloseSound=false) {
		
		if(StageMenuSelector.activeSelf == false)
			return;
		
		
		StageMenuSelector.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,-1400),0.5f).SetEase(Ease.OutBack).OnComplete(deactivateStageMenu);
		
		if( playCloseSound == true ) {
			playAudio("game","menu_close");
		}
	}

	/// <summary>
	/// Shows an ad when showAds is set, switches to the level-menu mode, refreshes the level icons
	/// and slides the menu in; the free-play controls are hidden.
	/// </summary>
	public void showLevelMenu(bool showAds=true) {
		if(showAds)
			SwirlyUtils.displayAdIfNotRemoved("android-gameControlller-showLevelMenu");
		
		SwirlyUtils.RecordAnalyticsScreen("MENU: SELECTING STAGE");
		
		Settings.currentGameMode = GameMode.LEVELMENU;

		// The mode is set before this check, so it changes even if the menu is already open.
		if(LevelSelector.activeSelf)
		{
			return;
		}
		
		freePlaySelector.SetActive(false);
		LevelSelector.GetComponent<MainMenuController>().setUpLevelsStatusIcons();
		LevelSelector.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,1100),0.5f).SetDelay( 0.1f).From().SetEase(Ease.OutBack).OnStart(() => {
			LevelSelector.SetActive(true);
		});
		
		playAudio("game","levelmenu_open");
	}

	void AdDealsWallSliderHide(float delay)
	{
		if(AdDealsWallSlider.activeSelf)
		{
			AdDealsWallSlider.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-330,-985),0.5f).SetDelay( delay).SetEase(Ease.InBack).OnComplete(() => {
				AdDealsWallSlider.SetActive(false);
			});
		}
	}


	/// <summary>
	/// Slides the remove-ads banner in when ads are active and schedules it to slide out 6 seconds
	/// later.
	/// </summary>
	public void RemoveAdsSliderSlideIn(float delay = 0.5f, bool autoHide = false)
	{
		if(!Settings.AreAdsRemoved)
		{
			removeAdsSlider.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-70,-260),1f).SetDelay( delay).SetEase(Ease.OutBounce).OnStart(() => {
				removeAdsSlider.SetActive(true);
			});

			autoHide = true;
			if(autoHide)
				hideRemoveAdsSlider(6f);
		}
	}

	void hideRemoveAdsSlider(float delay)
	{

			removeAdsSlider.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-330,-260),0.5f).SetDelay( delay).SetEase(Ease.InBack).OnComplete(() => {
				removeAdsSlider.SetActive(false);
			});
		
	}

	/// <summary>
	/// Completes the hide of the level menu and resets its position for the next slide-in.
	/// </summary>
	void deactivateLevelMenu() {
		LevelSelector.SetActive(false);
		
		LevelSelector.transform.localPosition = new Vector3(0,-7,0);
	}
	void soundOnLevelMenuHide(bool playCloseSound) {
		if( playCloseSound == true ) {
			playAudio("game","menu_close");
		}
	}
	/// <summary>
	/// Stops the stage animations, slides the level menu up and deactivates it; the close sound
	/// plays at the start of the slide when requested.
	/// </summary>
	public void hideLevelMenu(bool playCloseSound=false) {
		
		if(LevelSelector.activeSelf == false)
			return;
		
		float delayWait = 0f;
		LevelSelector.GetComponent<MainMenuController>().stopStagesAnimations();
		LevelSelector.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,1200),0.5f).SetDelay( delayWait).SetEase(Ease.OutBack).OnStart(() => {
			soundOnLevelMenuHide(playCloseSound);
		}).OnComplete(deactivateLevelMenu);
	}

	/// <summary>
	/// Updates both score texts and the story progress bar from the current score.
	/// </summary>
	void updateScoreText() {
		scoreText.text = scoreValue.ToString();
		lastScoreText.text =  Translator.Get("CODE.SCORE.INF") +" "+  scoreValue;
		updatePercentageForStoryMode((int)scoreValue);
	}

	public void updateLevelText() {
		levelText.text =   Translator.Get("CODE.LEVEL.INF")+" "+levelValue;
		
		highLevelText.text = Settings.highLevelValue.ToString();
		
	}

	/// <summary>
	/// Turns one of the six stars gold with a punch, only the first time, so repeated calls do not
	/// re-animate it.
	/// </summary>
	void highlightStarResultInStory(int starNumber) {

		Image imgtemp = HUDStars.transform.GetChild(starNumber).GetComponent<Image>();

		if(imgtemp.color != Constants.goldStarColor)
		{
			imgtemp.color = Constants.goldStarColor;
			Tweens.animateCollectibleWithPunch(imgtemp.gameObject, 0.7f,"1000"+ imgtemp.name, 0f);
		}

	}



	/// <summary>
	/// Greys all six stars and resets the percentage text and HUD colours for the current wheel.
	/// </summary>
	void resetStoryModeHUD()
	{
		HUDStars.transform.GetChild(0).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		HUDStars.transform.GetChild(1).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		HUDStars.transform.GetChild(2).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		HUDStars.transform.GetChild(3).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		HUDStars.transform.GetChild(4).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		HUDStars.transform.GetChild(5).GetComponent<Image>().color = Constants.goldStarColorGrayed;
		
		percentageInStoryText.color = GetHudTextColor(false);
		percentageInStoryText.transform.GetChild(0).GetComponent<Text>().color = GetHudTextColor(false);
		percentageInStoryText.GetComponent<Text>().text = "0%";
		gemsText.GetComponent<Text>().color = GetHudTextColor(false);
		continueText.GetComponent<Text>().color = GetHudTextColor(false);
		
	}
	
	/// <summary>
	/// Maps a story score to a percentage out of 50 points; 100/50 is 2 in integer maths, so each
	/// point is 2% and score 25 shows 50%.
	/// </summary>
	public void updatePercentageForStoryMode(int newValue) {
		int tempVal;
		int calculatePercentConst = 100/50;
		
		
		tempVal = newValue * calculatePercentConst;
		
		percentageInStory.GetComponent<Slider>().value = tempVal;
		
		
		
		if(HUDStoryMode.activeSelf == true) {
			
			
			
			// A score of 0 also resets the stars and colours.
			if(newValue == 0) {
				resetStoryModeHUD();
			}
			
			string percentStr = tempVal.ToString() + "%";
			// Stars and the punch only react when the shown percentage actually changes.
			if(percentageInStoryText.text != percentStr) {
				percentageInStoryText.text = percentStr;
				Tweens.animateCollectibleWithPunch(percentageInStoryText.gameObject, 0.7f,"1001", 0f);
			
			
				// Star pairs light up from the middle outwards at 15, 30 and 50 points; at 50 the
				// percentage text is also highlighted.
				if(scoreValue == 15) {
					highlightStarResultInStory(2);
					highlightStarResultInStory(3);
				}
				if(scoreValue == 30) {
					highlightStarResultInStory(1);
					highlightStarResultInStory(4);
				}
				
				if(scoreValue == 50) {
					highlightStarResultInStory(0);
					highlightStarResultInStory(5);
					percentageInStoryText.color = Constants.colorForHighlightenBTN;
					percentageInStoryText.transform.GetChild(0).GetComponent<Text>().color = Constants.colorForHighlightenBTN;
					
				}
			}
		}
	}

	/// <summary>
	/// Returns the level-up text to its rest height and hides it, ready for the next message.
	/// </summary>
	void resetLevelTextpos(GameObject gobj){

		gobj.transform.position = new Vector3(gobj.transform.position.x, 3.1f , gobj.transform.position.z);

		levelUpText.SetActive(false);
	}

	/// <summary>
	/// Shows a large banner text: it punches in after 0.2 s, then starts fading at
	/// displayForSeconds + 0.3 and moving up at displayForSeconds - 0.5; with the default 2 s that
	/// is 2.3 s and 1.5 s.
	/// </summary>
	public void showNewLevelInfo(string changeText, float displayForSeconds = 2f) {
		
		levelUpText.GetComponent<Text>().text = changeText;
		
		if(levelUpText != null) {
			// Earlier banner tweens are rewound and killed, so a new message restarts from the
			// rest position.
			levelUpText.transform.DORewind();
			levelUpText.transform.DOKill();
			
			levelUpText.transform.DOPunchScale( new Vector3(1f, 1f, 0f), 1f, 3, 0.5f).SetDelay( 0.2f).OnStart(() => {
				levelUpText.SetActive(true);
			});
			
			levelUpText.GetComponent<Text>().color = GetLevelUpTextColor();
			
			levelUpText.GetComponent<Text>().DOFade(0f,0.4f).SetDelay( displayForSeconds + 0.3f);
			levelUpText.transform.DOMoveY(7f, 1f).SetEase(Ease.InBack).SetDelay( displayForSeconds - 0.7f + 0.2f).OnComplete(() => {
				resetLevelTextpos(levelUpText);
			});
		}
	}
	
	/// <summary>
	/// Seasonal wheels with their own palettes get a matching banner colour; others use full alpha.
	/// </summary>
	Color GetLevelUpTextColor()
	{
		if( Settings.getWheelNameInCurrentMode() == "Summertime")
		{
			return Constants.colorSummerTimeLevelText;
		}
		else if( Settings.getWheelNameInCurrentMode() == "Backschool")
		{
			return Constants.colorBackschoolLevelText;
		}
		else if(Settings.getWheelNameInCurrentMode() == "Christmas")
		{
			return Constants.colorChristmasLevelText;
		}
		else
		{
			return Constants.colorFullAlpha;
		}
	}
	
	/// <summary>
	/// In free play the colour depends on the chosen free-play theme; otherwise on the wheel of the
	/// current mode.
	/// </summary>
	Color GetHudTextColor(bool isfreeplay=false)
	{

		if(isfreeplay){
			if(Settings.freePlayWheelTheme == "Backschool"){
				return Constants.colorBackschoolHUDText;
			}else{
				return Constants.colorDefaultHUDText;
			}
		}
		else{
		
		if(Settings.getWheelNameInCurrentMode() == "Backschool")
		{
			return Constants.colorBackschoolHUDText;
		}
		else if(Settings.getWheelNameInCurrentMode() == "Halloween")
		{
			return Constants.colorHalloweenHUDText;
		}
		else if(Settings.getWheelNameInCurrentMode() == "Christmas")
		{
			return Constants.colorChristmasHUDText;
		}
		else
		{
			return Constants.colorDefaultHUDText;
		}
		}
	}

	/// <summary>
	/// Refreshes the gem count and the HUD colours, passes the count on to the store when it is
	/// open and punches the gem icon when it is visible.
	/// </summary>
	public void updateGemsText() {
		
		gemsText.text = Settings.gemsValue.ToString();
		gemsText.GetComponent<Text>().color = GetHudTextColor(false);
		continueText.GetComponent<Text>().color = GetHudTextColor(false);
		if((StoreController.activeSelf))
		{
			StoreController.GetComponent<StoreController>().updateGemsInfo(this.gemsText.text);
		}
		
		if(gemsImage.gameObject != null && gemsImage.gameObject.activeSelf) {
			Tweens.animateCollectibleWithPunch(gemsImage.gameObject, 0.7f,"2000", 0f);
		}
		
	}

	public void highlightContinues() {
		Tweens.animateCollectibleWithPunch(continueImage.gameObject, 0.7f,"2001", 0f);
	}
	
	public void highlightWheel(float delayed = 0f) {
		Tweens.animateCollectibleWithPunch(circle, 0.3f,"3000", delayed);
	}
	
	public void updateHighScoreText() {
		highScoreText.text = Settings.highScoreValue.ToString();
	}
	
	
	/// <summary>
	/// Shows the stored continue count, only while its text is visible.
	/// </summary>
	public void updateContinueText() {
		
		if(continueText.gameObject != null && continueText.gameObject.activeSelf) {
			continueText.text =  ""+Settings.bonusContinueCount;
			continueText.GetComponent<Text>().color = GetHudTextColor(false);
		}
	}

	void updateGamesPlayedText() {
		gamesPlayedText.text = Settings.gamesPlayedValue.ToString();
		
	}

	/// <summary>
	/// Plays a sound after a delay through a coroutine.
	/// </summary>
	public void playAudioDelayed(float waitFor, string soundType, string soundName, float volume=1f){	
		StartCoroutine(waitAndPlayAudio(waitFor,soundType,soundName, volume) );
	}

	
	/// <summary>
	/// Between high scores this holds the real time of the last one; inside showAchievementInfo it
	/// briefly holds the seconds since then.
	/// </summary>
	private float timeBetweenHighScores;
	
	/// <summary>
	/// Fills and slides in the gold info bar and plays a voice: type 1 is a new high score, type 2
	/// a games-played milestone, and any other type a random cheer.
	/// </summary>
	void showAchievementInfo(string achievement, int achievementType) {
		achievementInfoText.text = achievement;
		achievementInfoImage.GetComponent<Image>().color = (Color32) new Color32(228,182,33,255);
		slideInfoBar(2f);
		if(achievementType == 1) {
			showNewLevelInfo(Translator.Get("CODE.GAME.INFO.NEWHIGHSCORE"));
			
			// Seconds since the previous high score; before the first one it equals the time since
			// startup.
			timeBetweenHighScores = Time.realtimeSinceStartup - timeBetweenHighScores;
			
			// With the Polish language code the voice always plays; otherwise only if more than 30
			// seconds passed since the last high score.
			if( Settings.currentLangCode.ToLower() == "pl"	){
				playAudioDelayed(1f,"voice","voice_highscore");
			} else {
				if(timeBetweenHighScores > 30f) {					
					playAudioDelayed(1f,"voice","voice_highscore");
					
				}
			}
			timeBetweenHighScores = Time.realtimeSinceStartup;
			
		}
		else if(achievementType == 2) {
			showNewLevelInfo(Translator.Get("CODE.GAME.INFO.PLAY"));
			playAudioDelayed(1f,"voice","voice_gamesplayed");
		}else{
			// Range with int bounds picks 1 to 8, so each of the eight cheers can play and the
			// default never runs.
			int rndmNum = UnityEngine.Random.Range(1,9);
			switch (rndmNum){
			case 1:
				playAudioDelayed(1f,"voice","voice_fantastic");						break;
			case 2:
				playAudioDelayed(1f,"voice","voice_awesome");						break;
			case 3:
				playAudioDelayed(1f,"voice","voice_greatjob");						break;
			case 4:
				playAudioDelayed(1f,"voice","voice_incredible");					break;
			case 5:
				playAudioDelayed(1f,"voice","voice_cute");							break;
			case 6:
				playAudioDelayed(1f,"voice","voice_sweet");							break;
			case 7:
				playAudioDelayed(1f,"voice","voice_great");							break;
			case 8:
				playAudioDelayed(1f,"voice","voice_jipijaj");						break;
			default:
				break;
			}
			
			
		}
		
	}
	
	
	/// <summary>
	/// Shows the info bar in blue; -1 means the default two seconds of display.
	/// </summary>
	public void showMessageInfo(string informationTxt, float timeVisible=-1f) {
		
		achievementInfoText.text = informationTxt;
		achievementInfoImage.GetComponent<Image>().color = (Color32) new Color32(33,131,228,255);
		if(timeVisible != -1f)
		{
			slideInfoBar(timeVisible);
		}else{
			slideInfoBar(2f);
		}
		
	}

	
	
	/// <summary>
	/// The continue button starts the ad-or-store flow.
	/// </summary>
	public void continueBonusClick() {
		askForAD("askforstore");

	}
	
	
	public void ShowLoadingSpinner(bool SpinUntilDone) {
		
		mySpinner.GetComponent<SpinnerController>().ShowSpinner(SpinUntilDone);
		
	}

	public void CloseLoadingSpinner() {
		
		mySpinner.GetComponent<SpinnerController>().HideSpinner();
		
	}

	/// <summary>
	/// Dispatches the home-screen buttons by their id string; unknown ids do nothing.
	/// </summary>
	public void gameMenuClick(string menuItem) {
		if(menuItem == "storeBTN" ) {
			
			StoreController.GetComponent<StoreController>().showStore();
		} else if(menuItem == "removeadsBTN" ) {
			string rateMessage = Translator.Get("CODE.MODAL.REMOVEADS.ANDROIDIOS");


			string modalYesNo = "REMOVEADS";
			ModalButtonsType mbt = ModalButtonsType.REMOVEADSEARN;
			// With ads already removed, the button offers free gems for watching videos instead of
			// ad removal.
			if(Settings.AreAdsRemoved)//show gems info + yes no
			{
				modalYesNo = "EARNGEMS";
				rateMessage = Translator.Get("GUI.GEMS.FREE.50.INFO");
				// The first letter is capitalised and a full stop added; the text must not be
				// empty here.
				rateMessage = char.ToUpper(rateMessage[0]) + rateMessage.Substring(1) + ".";
					mbt = ModalButtonsType.EARNNO;
			}

			// Pauses the continue countdown while this dialog is open.
			isContinuePaused = true;
			
			modalDialog.ShowModalYesNo(modalYesNo,mbt,rateMessage,ModalResult);
			
			SwirlyUtils.RecordAnalyticsScreen("MENU: REMOVE ADS / EARN");
		} else if(menuItem == "sharerateBTN" ) {
			modalDialog.ShowModalYesNo("RATE_SHARE",ModalButtonsType.RATESHARE,Translator.Get("CODE.MODAL.RATESHARE"),ModalResult);
			
			SwirlyUtils.RecordAnalyticsScreen("MENU: RATE or SHARE");
		} else if(menuItem == "settingsBTN" ) {
			
			infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().showInfoCreditsPanel(0);
			
		} else if(menuItem == "infoBTN" ) {
			infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().showInfoCreditsPanel(1);

		} else if(menuItem == "musiconoffBTN" ) {
			backgroundMusicOnOff();
			
		} else if(menuItem == "allSoundsMusicOnOff" ) {
			allSoundsMusicOnOff();
		} else if(menuItem == "showAppDeals") {
			ShowAdDeals();
		} else if(menuItem == "leaderBoards"  ){
			
			LeaderBoardsGUI.GetComponent<LeaderBoardsController>().showLeaderBoards();
		}
	}
	
	/// <summary>
	/// Refreshes the settings panel and swaps the music icon found by its tag to match the sound
	/// setting.
	/// </summary>
	void setMusicImage() {

		
		infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().SetUpOptions();

		string imgusedImage= "music_off";
		if(Settings.playSoundsMusic == true) {
			imgusedImage="music_on";
		}
		
		GameObject.FindGameObjectWithTag("MusicImage").GetComponent<Image>().sprite = Resources.Load("Sprites/" + imgusedImage, typeof(Sprite)) as Sprite;
	}
	
	/// <summary>
	/// Toggles background music; when switching on, a visible seasonal animation starts its own
	/// sound instead of the normal music.
	/// </summary>
	void backgroundMusicOnOff() {
		if(Settings.playBackgroundMusic == true) {
			Settings.playBackgroundMusic = false;
			backgroundMusic.DOFade(0f,1f);

			StopHalloweenSound();
			StopChristmasSound();
		} else {
			Settings.playBackgroundMusic = true;
			if(prefabHalloweenBatAnim != null)
			{
				if(prefabHalloweenBatAnim.activeSelf == false)
				{
					backgroundMusic.Play();
					
					backgroundMusic.DOFade(1f,1f);
					
				}else{
					StartHalloweenSound();
				}
			} 
			else if(prefabChristmasSnowAnim != null)
			{
				if(prefabChristmasSnowAnim.activeSelf == false)
				{
					backgroundMusic.Play();
					
					backgroundMusic.DOFade(1f,1f);
					
				}else{
					StartChristmasSound();
				}
			}else{
				backgroundMusic.Play();
				
				backgroundMusic.DOFade(1f,1f);
			}
		}
		SwirlyUtils.RecordAnalyticsHit("SETTINGS", "Background Music On/Off", Settings.playBackgroundMusic.ToString(), 0);
	}
	
	/// <summary>
	/// Fades the music out over inTime seconds and then stops it.
	/// </summary>
	public void MusicPause(float inTime) {
		SwirlyUtils.MyLogger( " MUSIC PAUSE GCTRL");
		backgroundMusic.DOFade(0f,inTime).OnComplete(()=> backgroundMusic.Stop());
	}
	
	/// <summary>
	/// Only fades the volume back up; it does not call Play.
	/// </summary>
	public void MusicUnPause(float inTime) {
		SwirlyUtils.MyLogger( " MUSIC UNPAUSE GCTRL");
		backgroundMusic.DOFade(1f,inTime);
	}
	
	/// <summary>
	/// Toggles all sounds and music together and records the new setting.
	/// </summary>
	void allSoundsMusicOnOff() {
		if(Settings.playSoundsMusic == true) {
			Settings.playSoundsMusic = false;
			
			turnOnOffSounds(false);
		} else {
			Settings.playSoundsMusic = true;
			
			turnOnOffSounds(true);
		}
		SwirlyUtils.RecordAnalyticsHit("SETTINGS", "All Sounds On/Off", Settings.playSoundsMusic.ToString(), 0);
	}
	
	/// <summary>
	/// Real time of the last voice clip, used to keep voices at least one second apart.
	/// </summary>
	float lastPlayedVoiceTime;

	/// <summary>
	/// Plays a sound through the AudioManager; voices are skipped when disabled, on the Halloween
	/// wheel, or within one second of the previous voice.
	/// </summary>
	public void playAudio(string soundType, string soundName, float volume=1f)
	{

		if(soundType == "voice")
		{
			if(!Settings.playVoiceMessages)
				return;

			if(Settings.getWheelNameInCurrentMode() == "Halloween")
				return;

			if(Time.realtimeSinceStartup - lastPlayedVoiceTime < 1f)
				return;
			
			lastPlayedVoiceTime = Time.realtimeSinceStartup;
			
		}

		GetComponent<AudioManager>().playAudioPrefab(soundType, soundName, volume);
	}

	public void turnOnOffSounds(bool turnedOn) {
		GetComponent<AudioManager>().PlaySoundsAndMusic = turnedOn;
	}

	public void PlayBackgroundSound() {
		GetComponent<AudioManager>().PlayBackgroundSound();
	}
	public void StopBackgroundSound() {
		GetComponent<AudioManager>().StopBackgroundSound();
	}

	public void StopHalloweenSound() {
		GetComponent<AudioManager>().StopHalloweenSound();
	}
	public void StartHalloweenSound() {
		GetComponent<AudioManager>().StartHalloweenSound();
	}

	public void StopChristmasSound() {
		GetComponent<AudioManager>().StopChristmasSound();
	}
	public void StartChristmasSound() {
		GetComponent<AudioManager>().StartChristmasSound();
	}
	
	/// <summary>
	/// Adds or removes continues by a signed count and updates the counter and its punch.
	/// </summary>
	public void continueAddDel(int countToAddDel) {
		Settings.bonusContinueCount = (int)Settings.bonusContinueCount + countToAddDel;
		updateContinueText();
		highlightContinues();
	}

	/// <summary>
	/// Buys one continue for 100 gems, or free with "fornothing"; with too few gems the store is
	/// offered instead.
	/// </summary>
	void buyContinue(string priceTxt="") {
		int continueCost = 100;
		if(priceTxt == "fornothing")
		{
			continueCost = 0;
		}

		if(Settings.gemsValue >= continueCost) {
			playAudio("game","buy_sound");
			Settings.gemsValue = Settings.gemsValue - continueCost;
			updateGemsText();
			continueAddDel(1);
			showNewLevelInfo(Translator.Get("CODE.GAME.INFO.GOODLUCK"));
			// save achievements
			Settings.saveUserResults();
			SwirlyUtils.RecordAnalyticsHit("GAME_ECONOMY", "Continues", "Buy continue", 1);
		} else {
			modalDialog.ShowModalYesNo("VISIT_STORE",ModalButtonsType.YESNO,string.Format(Translator.Get("CODE.GAME.MODAL.NOGEMSINFO"), 2,100),ModalResult);
			
			playAudio("voice","voice_nogems");
		}
	}
		
	/// <summary>
	/// Makes the wheel bob up to local y 1 in an endless yoyo, replacing any bounce already
	/// running.
	/// </summary>
	void startWheelBouncing() {
		stopWheelBouncing();
		myCircle.DOLocalMoveY(1f, 0.35f).SetId("whellBouncingAnim").SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
	}




	/// <summary>
	/// Rewinds the bounce to its start before killing it, so the wheel returns to its original
	/// height.
	/// </summary>
	void stopWheelBouncing() {

		DOTween.Rewind("whellBouncingAnim");
		DOTween.Kill("whellBouncingAnim");
		
	}
	
	
	/// <summary>
	/// Kills every tween on the wheel transform and grows it to 1.2 over half a second.
	/// </summary>
	void startBigBall() {
		DOTween.Kill(myCircle);
		myCircle.DOScale(new Vector3(1.2f, 1.2f, 0f), 0.5f).SetId("whellScaleToX").SetEase(Ease.OutSine);
		
	}
	
	/// <summary>
	/// Rewinds and completes the one-off scale tweens by id.
	/// </summary>
	void resetWheelScaleNOW() {
		
		DOTween.Rewind("whellScaleToX");
		DOTween.Rewind("whellScaleToY");
		DOTween.Kill("whellScaleToX", true);
		DOTween.Kill("whellScaleToY", true);
	}
	
	
	/// <summary>
	/// Stops the size pulse and scales the wheel back to 1 over half a second.
	/// </summary>
	void stopWheelScaling() {

		DOTween.Kill("whellScalingAnim");
		
		myCircle.DOScale(new Vector3(1f, 1f, 0f), 0.5f).SetEase(Ease.OutSine);
		
	}
	
	/// <summary>
	/// Pulses the wheel between its size and 1.5 in an endless yoyo after a 0.6 s delay, so the
	/// preceding reset can finish first.
	/// </summary>
	void startWheelScaling() {
		myCircle.DOScale(new Vector3(1.5f, 1.5f, 0f), 0.5f).SetDelay(0.6f).SetLoops(-1 , LoopType.Yoyo).SetEase(Ease.OutSine).SetId("whellScalingAnim");
	}
	
	
	

	/// <summary>
	/// Loads the wheel sprite, play button and collider set for a colour count and wheel name, e.g.
	/// 3 and "Halloween" use "PlayerThemes/Wheels/3 colors/Halloween/Wheel" and the collider named
	/// "3 colors Halloween".
	/// </summary>
	public void loadWheelTheme(int colors, string wheelType) {
		circle.GetComponent<SpriteRenderer>().sprite= Resources.Load("PlayerThemes/Wheels/" + colors + " colors/" + wheelType + "/Wheel", typeof(Sprite)) as Sprite;
		playButton.GetComponent<Image>().sprite= Resources.Load("PlayerThemes/PlayButtons/" + wheelType, typeof(Sprite)) as Sprite;
		
		
		myCircle.GetComponent<SpriteRenderer>().DORewind();
		myCircle.GetComponent<SpriteRenderer>().DOKill(true);
		myCircle.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).From();
		
		// The previous collider set is destroyed so only the new wheel's colliders remain.
		if(currentWheelCollider != null ){
			Destroy (currentWheelCollider);
		}

		int indexOfWheelInArray = SwirlyUtils.findInArrayByName(wheelColliders, colors+" colors " + wheelType);
		// Without a matching prefab, no collider is created.
		if(indexOfWheelInArray != -1){
			currentWheelCollider = Instantiate(wheelColliders[indexOfWheelInArray]);
			currentWheelCollider.transform.SetParent(circle.transform, false);
		}				


		// Bright themes get the dark score colour and the others the light one.
		if(isBrightTheme(wheelType))
		{
			scoreText.GetComponent<Text>().color = Constants.colorForLightBG;
		}else{
			scoreText.GetComponent<Text>().color = Constants.colorForDarkBG;
		}
	}


	/// <summary>
	/// Shows or hides the Santa animation and restarts its bobbing and rocking loops when shown.
	/// </summary>
	void StartStopChristmasSantaAnim(bool start)
	{
		ChristmasSantaAnim.SetActive(start);
		ChristmasSantaAnim.transform.GetChild(0).DORewind();
		ChristmasSantaAnim.transform.GetChild(0).DOKill();
		ChristmasSantaAnim.transform.GetChild(1).DORewind();
		ChristmasSantaAnim.transform.GetChild(1).DOKill();
		
		if(start){
			
			ChristmasSantaAnim.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).From();
			ChristmasSantaAnim.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).From();
			ChristmasSantaAnim.transform.GetChild(2).GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).From();
			ChristmasSantaAnim.transform.GetChild(0).transform.DOMove(new Vector3( 0f,0.3f,0f ), 0.25f).SetEase(Ease.OutSine).SetLoops(-1 , LoopType.Yoyo).SetRelative(true);
			ChristmasSantaAnim.transform.GetChild(1).transform.DOLocalRotate( new Vector3( 0f,0f,-38f ), 0.5f, RotateMode.Fast).SetEase(Ease.InOutQuad).SetLoops(-1 , LoopType.Yoyo).SetRelative(true);
		}
	}

	/// <summary>
	/// Sends text commands to the background animator for the given wheel and switches seasonal
	/// animations and sounds; previous seasonal effects are turned off first.
	/// </summary>
	public void setBgForWheelTheme(string wheelType)
	{
		
		StopBackgroundSound();

		if(prefabHalloweenBatAnim != null)
		{
			prefabHalloweenBatAnim.SetActive(false);
		}
		
		if(prefabChristmasSnowAnim != null)
		{
			StartStopChristmasSantaAnim(false);
			
			prefabChristmasSnowAnim.SetActive(false);
		}

		// The scale is reset before every theme; Lollipop may then set 1.3 in portrait.
		gameBackground.setBackground("setscale=1");
		
		switch(wheelType){
		case Constants.LollipopWheelName:
			gameBackground.setBackground("image=Lollipop");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgLollipop)));
			gameBackground.setBackground("image=rotate");
			gameBackground.setBackground("color=reset");
			
			if(Screen.orientation == ScreenOrientation.Portrait){
				gameBackground.setBackground("setscale=1.3");
			}else{
				gameBackground.setBackground("setscale=1");
			}
			break;
		case Constants.HeartsWheelName:
			gameBackground.setBackground("image=Hearts");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgHearts)));
			gameBackground.setBackground("image=rotate");
			gameBackground.setBackground("color=reset");
			gameBackground.setBackground("setscale=1");
			
			break;
		case Constants.PizzaWheelName:

			gameBackground.setBackground("image=Pizza");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgPizza)));
			gameBackground.setBackground("image=offanims");

			gameBackground.setBackground("rgbacolor=RGBA(0.860, 0.860, 0.860, 1.000)");

			gameBackground.setBackground("setscale=1");
			break;
		case Constants.LeavesWheelName:
			gameBackground.setBackground("image=Leaves");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgLeaves)));
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");
			
			break;
		case Constants.AnimalsWheelName:
			

			gameBackground.setBackground("image=Animals");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgAnimals)));
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("color=reset");
			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");

			break;
		case Constants.BirthdayWheelName:
			gameBackground.setBackground("image=Birthday");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgBirthday)));
			gameBackground.setBackground("image=move");
			gameBackground.setBackground("color=reset");
			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");
			break;
		case Constants.PlanetsWheelName:

			gameBackground.setBackground("image=Planets");

			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgHearts)));
			gameBackground.setBackground("image=rotate");
			gameBackground.setBackground("color=reset");

			gameBackground.setBackground("setscale=1");

			break;
		case Constants.SummertimeWheelName:
			

			gameBackground.setBackground("image=Summertime");

			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgSummertime)));
			gameBackground.setBackground("image=move");
			gameBackground.setBackground("color=reset");
			gameBackground.setBackground("setscale=1");
			
			
			PlayBackgroundSound();
			
			break;
		case Constants.BoyslifeWheelName:

			gameBackground.setBackground("image=Boyslife");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgBoyslife)));
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("color=reset");

			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");

			gameBackground.setBackground("setscale=1");


			break;
		case Constants.BackschoolWheelName:

			gameBackground.setBackground("image=Backschool");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgBackschool)));
			gameBackground.setBackground("image=move");
			gameBackground.setBackground("color=reset");

			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");

			break;




		case Constants.HalloweenWheelName:

			gameBackground.setBackground("image=Halloween");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgHalloween)));
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("color=reset");

			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");
			
			// The bat animation is created on first use and only reactivated later.
			if(prefabHalloweenBatAnim == null){
				prefabHalloweenBatAnim = Instantiate( prefabBackgroundAnimHalloween );
				
				prefabHalloweenBatAnim.SetActive(true);
			}else{
				prefabHalloweenBatAnim.SetActive(true);
			}
			
			
			PlayBackgroundSound();

			break;
		case Constants.ChristmasWheelName:
			gameBackground.setBackground("image=Christmas");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Constants.colorForCameraBgChristmas)));
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("color=reset");
			
			gameBackground.setBackground("rgbacolor=RGBA(1.000, 1.000, 1.000, 1.000)");
			gameBackground.setBackground("setscale=1");
			
			if(prefabChristmasSnowAnim == null){
				StartStopChristmasSantaAnim(true);
				prefabChristmasSnowAnim = Instantiate( prefabBackgroundAnimChristmas );
				
				prefabChristmasSnowAnim.SetActive(true);
			}else{
				StartStopChristmasSantaAnim(true);
				prefabChristmasSnowAnim.SetActive(true);
			}
			
			
			PlayBackgroundSound();
			
			break;
		case Constants.GeometricWheelName:

			gameBackground.setBackground("image=Geometric");
			
			gameBackground.setBackground("image=move");
			gameBackground.setBackground("color=reset");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Color.black)));
			gameBackground.setBackground("setscale=1");
			
			break;
		case Constants.SolidWheelName:

			gameBackground.setBackground("image=Solid");
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Settings.freePlaySolidColor)));
			gameBackground.setBackground("color="+SwirlyUtils.ColorToString((Color32)(Settings.freePlaySolidColor)));
			gameBackground.setBackground("setscale=1");
			
			break;
		case Constants.randomizeSolidWheelName:

			gameBackground.setBackground("image=Solid");
			gameBackground.setBackground("image=offanims");
			gameBackground.setBackground("color=random");
			gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Settings.freePlaySolidColor)));
			gameBackground.setBackground("color="+SwirlyUtils.ColorToString((Color32)(Settings.freePlaySolidColor)));
			gameBackground.setBackground("setscale=1");
			
			break;
		// Unknown wheels in story mode use the wheel name as background image on black; in other
		// modes the saved background is used.
		default:
			gameBackground.setBackground("setscale=1");
			if(Settings.currentGameMode == GameMode.STORYMODE){
				
				gameBackground.setBackground("image=move");
				gameBackground.setBackground("image="+wheelType);
				gameBackground.setBackground("color=reset");
				gameBackground.setBackground("cambgcolor="+SwirlyUtils.ColorToString((Color32)(Color.black)));

			}
			else{
				gameBackground.setBackground("image="+Settings.backgroundUsed);
			}
			break;
		}
		
	}
	
	/// <summary>
	/// Shows the stick found by its tag only for the Lollipop and Summertime wheels, at half width
	/// for Summertime; otherwise it is hidden.
	/// </summary>
	public void showHideLollipopStick(bool showIt) {
		GameObject lollStick = GameObject.FindWithTag("LollipopStick");
		
		if(showIt == true){
		if(Settings.getWheelNameInCurrentMode() == Constants.LollipopWheelName	|| Settings.getWheelNameInCurrentMode() == Constants.SummertimeWheelName) {
			lollStick.GetComponent<SpriteRenderer>().enabled = true;
				
			if(Settings.getWheelNameInCurrentMode() == Constants.SummertimeWheelName) {
				lollStick.transform.DOScaleX(0.5f , 0f);
				
			} else {
				lollStick.transform.DOScaleX(1f , 0f);
			}
		}
		else{
			lollStick.GetComponent<SpriteRenderer>().enabled = false;
		}
		}else{
			lollStick.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// True for the Pizza, Leaves, Lollipop and Backschool themes.
	/// </summary>
	bool isBrightTheme(string themeName = "") {
		bool returnVal = false;
		if(themeName == Constants.PizzaWheelName || themeName == Constants.LeavesWheelName || themeName == Constants.LollipopWheelName || themeName == Constants.BackschoolWheelName) {
			returnVal=true;
		}
		return returnVal;
	}
	
	/// <summary>
	/// True when any of the settings, free-play, store, leaderboard or continue panels is visible.
	/// </summary>
	public bool isAnyPausingPaused() {

		if( (infoCreditsSetting.GetComponent<InfoCreditsSettingsController>().isInfoCreditsVisible) || (freePlaySelector.GetComponent<FreePlayController>().isFreeplayMenuVisible)  ||
		      StoreController.GetComponent<StoreController>().isStoreVisible ||  LeaderBoardsGUI.GetComponent<LeaderBoardsController>().isLeaderBoardsVisible  ||
		   continueDialog.GetComponent<ContinueController>().isContinueVisible){
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// True when the free-play menu, store, a modal dialog or the loading spinner is visible.
	/// </summary>
	public bool isGamePausedTester()
	{

		if(freePlaySelector.GetComponent<FreePlayController>().isFreeplayMenuVisible) {
			return true;
		}else if(StoreController.GetComponent<StoreController>().isStoreVisible) {
			return true;
		}else if(modalDialog.isModalVisible) {
			return true;
		}else if(mySpinner.GetComponent<SpinnerController>().isSpinnerVisible) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Stores the new wheel speed and shows it; a speed-up banner appears only for a real change
	/// that is not 0, not the initial speed and not from a continue.
	/// </summary>
	public void setRotationValue(float newValue, bool restartedFromContinue=false){
		
				
		if(rotationAngle != newValue && newValue != 0 && newValue != INITIAL_ROTATION_ANGLE && !restartedFromContinue)
		{
			showNewLevelInfo(Translator.Get("CODE.GAME.INFO.SPEEDUP"));
		}

		
		rotationAngle = newValue;
		speedValueText.text = rotationAngle.ToString();
	}
	
	/// <summary>
	/// Asks whether to abandon the round, handled by the GOTO_LEVELSELECTOR case.
	/// </summary>
	public void exitFreePlay(){
		modalDialog.ShowModalYesNo("GOTO_LEVELSELECTOR",ModalButtonsType.YESNO,Translator.Get("CODE.MODAL.PLAYMODE.ABANDON"),ModalResult);
	}
	//PURCHASE PART START HERE	
	public void HideRemoveAdsButton(){
		
		// Once ads are removed, both remove-ads buttons show the earn-gems sprite instead.
		if( Settings.AreAdsRemoved == true){
			GameObject.FindGameObjectWithTag("RemoveAdsButton").GetComponent<UnityEngine.UI.Image>().sprite= Resources.Load("Sprites/earnonads", typeof(Sprite)) as Sprite;
			removeAdsInWonButton.GetComponent<Image>().sprite= Resources.Load("Sprites/circled_earnonads", typeof(Sprite)) as Sprite;
		}
	}
	
	public void removeAds() {
		SwirlyUtils.removeAds();
	}
	
	/// <summary>
	/// Asks the shared ad listener instance to play a video ad.
	/// </summary>
	public	void ShowAdDeals()
	{
		GenericSingletonClass<UnityAdListener>.Instance.ShowVideoAd();			
	}

	public	void AdDeals_HideInterstitial(){
	}

	public	void AdDeals_ClickInterstitial(){
	}


	
	/// <summary>
	/// After an ad during a round, a ball that was left inactive is spawned again.
	/// </summary>
	public void checkBallAfterAd()
	{
		if(!isGameOver)
		{
			if(ball != null)
			{
				if(!ball.activeSelf)
				{
					respawnBallAgain();
				}
			}
		}
	}

    #endregion

}
