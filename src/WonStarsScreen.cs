/*
 * Runs the end-of-stage results screen: showWonMessageWithStars turns a score into stars, gems and
 * continue credits, banks them in Settings at once and starts a timed chain. Congratulate waits
 * for the stars, punches the headline, and its start plays the voice and fades in the results
 * panel, whose completion counts up the rewards, pops in the buttons and shows the bottom message.
 * A score of 15 is the win line used by every method. The close and click handlers hide the screen
 * and either replay the stage or go home.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WonStarsScreen : MonoBehaviour {

	public GameControllerScript gameController;
	public GameObject star1, star2, star3;
	public GameObject CongratulationsMsg, CongratulationsMsgBottom; 

	public GameObject ResultsPanel, ButtonsPanel, ButtonsPanel_Underground;

	public GameObject BirthdayFireworks;

	public UnityEngine.UI.Text gemsResults, creditsResults;

	/// <summary>
	/// Rewards for the current showing; set in showWonMessageWithStars and read later by the
	/// count-up and the share and rate handlers.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gemsWon = 0, creditsWon = 0;
	/// <summary>
	/// Score from the last showWonMessageWithStars call; below 15 counts as a lost stage
	/// throughout.
	/// </summary>
	int localScoreValue;

	bool showAddDealsWallInThisTime = true;

	void playCongratulationsMessage (string soundName){
		gameController.playAudio ("voice", soundName);
		showResults ();
	}

	/// <summary>
	/// Zeroes both rewards and their labels so no previous result shows before the count-up.
	/// </summary>
	void resetWonItemsResults(){
		gemsWon = 0;
		creditsWon = 0;

		gemsResults.text = gemsWon.ToString();
		creditsResults.text = creditsWon.ToString ();
	}

	/// <summary>
	/// Called when the results fade-in ends; the activeSelf check keeps coroutines from starting if
	/// the screen was closed during the fade. Credits start 0.4 s after gems, and on a win the
	/// buttons wait 0.8 s so they follow both counters.
	/// </summary>
	void animateResults (){
		if (this.gameObject.activeSelf) {
			StartCoroutine (animTextAndPlay (gemsWon, 0.4f, 0, gemsResults));
			StartCoroutine (animTextAndPlay (creditsWon, 0.4f, 0.4f, creditsResults));
			if (localScoreValue >= 15) {
				StartCoroutine (animButtonsAppearance (6, 0.09f, 0.8f));
			} else {
				StartCoroutine (animButtonsAppearance (6, 0.09f, 0f));
			}
			StartCoroutine (appearBottomMsg (2f));
		}
	}

	GameObject getButton(string btnName){

        return SwirlyUtils.Find (ButtonsPanel, btnName);
	}

	/// <summary>
	/// Re-enables the image hidden by animButtonsAppearance; From makes the button bounce from zero
	/// scale up to its current scale.
	/// </summary>
	void appearButton(GameObject aBtn){
		aBtn.GetComponent<Image> ().enabled = true;
		gameController.playAudio ("game", "game_tap");
		aBtn.transform
			.DOScale (new Vector3 (0f, 0f, 0f), 0.5f)
			.From ()
			.SetEase (Ease.OutBounce)
			.SetId ("WONButtonBounce_" + aBtn.name);
	}

	void Awake(){
		ButtonsPanel.SetActive (true);
		ButtonsPanel_Underground.SetActive (false);
	}

	/// <summary>
	/// On a loss the caller's delay is replaced by 0.5 s. Texts depend on win state and stage
	/// completion; a completed stage can then run the birthday check, which may overwrite the texts
	/// just set.
	/// </summary>
	public IEnumerator appearBottomMsg (float initDelay){
		
		bool haveWon = localScoreValue >= 15;
		
		if (!haveWon) {
			initDelay = 0.5f;
		}

		yield return new WaitForSeconds (initDelay);

		if (Settings.isStageCompleted (Settings.currentWheelName) & haveWon) {

			CongratulationsMsgBottom.transform.GetChild (0).GetComponent<Text> ().text = 
				Translator.Get ("CODE.RESULTS.STAGECOMPLETE");
			CongratulationsMsgBottom.transform.GetChild (1).GetComponent<Text> ().text = Translator.Get ("CODE.RESULTS.STAGECOMPLETE.INFO");
			MessageAndFireworksForBirthday ();

		} else {
			if (haveWon) {
			
				CongratulationsMsgBottom.transform.GetChild (0).GetComponent<Text> ().text = Translator.Get ("GUI.CONGRATULATIONS.UPPERCASE");
				CongratulationsMsgBottom.transform.GetChild (1).GetComponent<Text> ().text = Translator.Get ("CODE.RESULTS.CONGRATULATIONS.INFO");
			} else {
				CongratulationsMsgBottom.transform.GetChild (0).GetComponent<Text> ().text = Translator.Get ("GUI.TRYONEMORETIME.UPPERCASE");
				CongratulationsMsgBottom.transform.GetChild (1).GetComponent<Text> ().text = Translator.Get ("CODE.RESULTS.TRYONEMORETIME.INFO");
	
				if (Settings.isStageCompleted(Settings.currentWheelName)) {
					MessageAndFireworksForBirthday ();
				}

			}
		}

		// Alpha is forced to 1 because From tweens from 0 to the current value; a leftover alpha
		// would otherwise become the end point.
		CongratulationsMsgBottom.SetActive (true);
		CongratulationsMsgBottom.GetComponent<CanvasGroup> ().alpha = 1;	
		CongratulationsMsgBottom.GetComponent<CanvasGroup> ().DOFade (0, 0.5f)
			.From()
				.SetEase (Ease.Linear);
	}

	/// <summary>
	/// Only the Birthday and Boyslife stages change anything here. With Polish as the language,
	/// fixed Polish text replaces both messages; otherwise only the headline gets a translated
	/// text. On Boyslife the fireworks appear only for Polish.
	/// </summary>
	void MessageAndFireworksForBirthday(){
		if (Settings.currentWheelName == "Birthday") {
			BirthdayFireworks.SetActive (true);

				if (Settings.currentLangCode.ToLower() == "pl") {
					CongratulationsMsg.GetComponent<Text> ().text = "STO LAT\nJULKO!";
					CongratulationsMsgBottom.transform.GetChild (0).GetComponent<Text> ().text = "Z OKAZJI 11. URODZIN";
					CongratulationsMsgBottom.transform.GetChild (1).GetComponent<Text> ().text = "życzę Ci spełnienia marzeń, życia pełnego radości i szczęścia oraz wielu lat w zdrowiu!\nTwój Tati";
				} else {
					CongratulationsMsg.GetComponent<Text> ().text = Translator.Get("GUI.BIRTHDAY.FREEPLAY.INFO2").ToUpper();
				}

			SwirlyUtils.RecordAnalyticsScreen(string.Format("HAPPY BIRTHDAY JULKO! ({0})", Settings.currentLangCode));
		} else if (Settings.currentWheelName == "Boyslife") {
			if (Settings.currentLangCode.ToLower () == "pl") {
				BirthdayFireworks.SetActive (true);
				CongratulationsMsg.GetComponent<Text> ().text = "STO LAT\nKUBUSIU!";
				CongratulationsMsgBottom.transform.GetChild (0).GetComponent<Text> ().text = "Z OKAZJI 9. URODZIN";
				CongratulationsMsgBottom.transform.GetChild (1).GetComponent<Text> ().text = "życzę Ci spełnienia marzeń, życia pełnego radości i szczęścia oraz wielu lat w zdrowiu!\nTwój Tati";
			} else {
				CongratulationsMsg.GetComponent<Text> ().text = Translator.Get ("GUI.BIRTHDAY.FREEPLAY.INFO2").ToUpper ();
			}

			SwirlyUtils.RecordAnalyticsScreen (string.Format ("HAPPY BIRTHDAY KUBUSIU! ({0})", Settings.currentLangCode));
		}
		
	}

	/// <summary>
	/// Hides all seven button images, then reveals one per delayAnims tick. counter is
	/// pre-incremented, so with buttonsCount 6 the loop runs seven ticks and the seventh matches no
	/// case. The first slot shows Back after a loss and Replay after a win, so only one of them
	/// appears.
	/// </summary>
	public IEnumerator animButtonsAppearance (int buttonsCount, float delayAnims, float initDelay){
		yield return new WaitForSeconds (initDelay);

		ButtonsPanel.SetActive (true);
		ButtonsPanel_Underground.SetActive (false);

		getButton( "PlayNextBTN").GetComponent<Image> ().enabled = false;
		getButton("ShareBTN").GetComponent<Image> ().enabled = false;
		getButton("RateBTN").GetComponent<Image> ().enabled =false;
		getButton( "StoreBTN").GetComponent<Image> ().enabled = false;
		getButton( "LeaderBoardBTN").GetComponent<Image> ().enabled =false;
		getButton( "ReplayBTN").GetComponent<Image> ().enabled =false;
		getButton( "BackBTN").GetComponent<Image> ().enabled = false;

		int counter = 0;

		while (counter <= buttonsCount) {
			yield return new WaitForSeconds (delayAnims);
			switch (++counter) {
				case 1: 
				if (localScoreValue < 15) {
					appearButton (getButton("BackBTN"));
				} else {
					appearButton (getButton("ReplayBTN"));
				}
					 break;

				case 2: appearButton (getButton ("RateBTN"));
						break;
				
				case 3: appearButton (getButton ("LeaderBoardBTN"));
					 break;
				
				case 4: appearButton (getButton ("ShareBTN"));
					 break;
				
				case 5: appearButton (getButton ("StoreBTN"));
					 break;
				
				case 6: appearButton (getButton ("PlayNextBTN"));
					 break;		
			}
		}
		yield break;
	}

	/// <summary>
	/// Counts from 0 to toValue inclusive, waiting inTime / toValue per step; 75 gems take 76 steps
	/// of about 0.0053 s, each at least one frame. The collect sound plays every 5th step for 50,
	/// every 10th for 75 or 150, every 20th for 100 or 200, and every step below 50, as for the 1
	/// to 3 credits.
	/// </summary>
	public IEnumerator animTextAndPlay (int toValue, float inTime, float delay, Text textObject){
		yield return new WaitForSeconds (delay);
		
		int counter = 0;
		while (counter <= toValue) {
			yield return new WaitForSeconds (inTime / toValue);
			textObject.text = counter.ToString ();

			counter++;
			switch (toValue) {
				case 50:
					if (counter % 5 == 0) {
						gameController.playAudio ("game", "collect_single");
			}
		break;

				case 75:case 150:
					if (counter % 10 == 0) {
						gameController.playAudio ("game", "collect_single");
					}
					break;

				case 100:case 200:
					if (counter % 20 == 0) {
						gameController.playAudio ("game", "collect_single");
					}
					break;
				
			}
			if (toValue < 50) {
				gameController.playAudio ("game", "collect_single");
			}
		}
		yield break;
	}

	void fadeUpdate (float newAlpha){
		ResultsPanel.GetComponent<CanvasGroup> ().alpha = newAlpha;
	}

	void showResults () {
	
		ResultsPanel.SetActive (true);


		// Set to 1 so the From fade runs from 0 to 1; completion starts animateResults.
		ResultsPanel.GetComponent<CanvasGroup> ().alpha = 1;
		ResultsPanel.GetComponent<CanvasGroup> ().DOFade (0, 0.7f)
			.From()
				.SetEase (Ease.Linear)
				.OnComplete (animateResults);
	}

	/// <summary>
	/// Dims all stars to translucent black at scale 1; the star tweens use From and settle at this
	/// scale, and doForStarOnAnimationStart later turns each one white.
	/// </summary>
	void resetStars(){
		star1.GetComponent<Image> ().color = new Color32 (0, 0, 0, 150); 
		star2.GetComponent<Image> ().color = new Color32 (0, 0, 0, 150);
		star3.GetComponent<Image> ().color = new Color32 (0, 0, 0, 150);
		star1.transform.localScale = new Vector3 (1, 1, 1);
		star2.transform.localScale = new Vector3 (1, 1, 1);
		star3.transform.localScale = new Vector3 (1, 1, 1);
	}

	void showStarsParticlesForStars (GameObject aStar){
		GameObject particle;
		particle = Instantiate (gameController.prefabLevelUp, aStar.transform.position, Quaternion.identity);
	}
		

	/// <summary>
	/// Runs when a star's scale tween starts, after its delay. Stars are matched by GameObject name
	/// 1, 2 or 3; any other name leaves the sound name empty and spawns nothing, yet the star still
	/// turns opaque white.
	/// </summary>
	public void doForStarOnAnimationStart(GameObject param){
		string soundToPlay = "";
		if (param.name == "1") {
			soundToPlay = "stars_1";
			showStarsParticlesForStars (star1);
		} else if (param.name == "2") {
			soundToPlay = "stars_2";
			showStarsParticlesForStars (star2);
		} else if (param.name == "3") {
			soundToPlay = "stars_3";
			showStarsParticlesForStars (star3);
		}

		gameController.playAudio ("game", soundToPlay);

		param.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255); 
	}

	/// <summary>
	/// Both tweens share the delay, so stars given 0, 0.5 and 1 s land in turn, each shrinking from
	/// 5x and rotating back from 180 degrees.
	/// </summary>
	void animSingleStar( GameObject aStar, float delay) {
		aStar.transform.DOScale (new Vector3 (5, 5, 0), 0.4f)
			.From ()
			.SetDelay (delay)
			.SetEase (Ease.OutBack)
			.OnStart (() => {
						doForStarOnAnimationStart (aStar);
					});
		aStar.transform.DORotate (new Vector3 (0, 0, 180), 0.5f, RotateMode.Fast)
			.From ()
			.SetDelay (delay);
	}

	void AdDealsWallSliderSlideInWon(){
	}

	/// <summary>
	/// Slides the ad slider to x -330 and y -985, or -933 when makeSomePlaceForBannerAds is true,
	/// and deactivates it when the slide ends.
	/// </summary>
	void AdDealsWallSliderHideWon (float delay){
		float buttonMoveTo = -985;
		if (SwirlyUtils.makeSomePlaceForBannerAds ()) {
			buttonMoveTo = -933;
		}

		gameController.AdDealsWallSlider.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (-330, buttonMoveTo), 0.5f, false)
			.SetEase (Ease.InBack)
			.SetDelay (delay)
			.OnComplete(() => gameController.AdDealsWallSlider.SetActive (false));
	}
	

	/// <summary>
	/// The object is activated before any coroutine starts, since coroutines cannot run on an
	/// inactive object. Example: score 35 gives stars 1 and 2, 75 gems, 2 credits and a 1.0 s
	/// headline delay; with the doubler, 150 gems. Below 15 nothing is won and one of two consoling
	/// lines is picked.
	/// </summary>
	public void showWonMessageWithStars (int scoreValue){
		var adsNetwork = Settings.iOSAndroid_NextAdsNetwork;
		
		if (showAddDealsWallInThisTime) {
			AdDealsWallSliderSlideInWon ();
			showAddDealsWallInThisTime = true;
		} else {
			showAddDealsWallInThisTime = true;
		}

		localScoreValue = scoreValue;
		gameObject.SetActive (true);
		
		if (SwirlyUtils.makeSomePlaceForBannerAds ()) {

			// Duration 0, so the screen jumps to local y 60 at once.
			gameObject.transform.DOLocalMoveY (60, 0, false);
		
		}
		ResultsPanel.SetActive (false);
		ButtonsPanel.SetActive (false);
		CongratulationsMsg.SetActive (false);
		CongratulationsMsgBottom.SetActive (false);

		string soundToPlay = "";
		string textToShow = "";
		float totalTime = 0f;

		resetStars ();
		resetWonItemsResults ();

		if (scoreValue < 15) {
			// Integer Random.Range excludes the maximum, so this yields 1 or 2 with equal odds.
			if (Random.Range (1, 3) == 1) {
				soundToPlay = "voice_tryagain";
				textToShow = Translator.Get ("CODE.RESULTS.TRYAGAIN");
			} else {
				soundToPlay = "voice_dontworry";
				textToShow = Translator.Get ("CODE.RESULTS.DONTWORRY");
			}
			gameController.playAudio ("game", "badluck");
			totalTime += 0;
			gemsWon = 0; creditsWon = 0;
		} 

		// The thresholds stack: each later block overwrites sound and text and adds to rewards and
		// delay, so the highest star reached sets the headline.
		if (scoreValue >= 15){
			soundToPlay = "voice_youwin";
			textToShow = Translator.Get ("CODE.RESULTS.YOUWIN");

			star1.SetActive (true);
			animSingleStar (star1, 0);
			totalTime += 0.5f;
			gemsWon = 50; creditsWon = 1;
		} 
		if (scoreValue >= 30){
			soundToPlay = "voice_marvelous";
			textToShow = Translator.Get ("CODE.RESULTS.MARVELOUS");
			
			star2.SetActive (true);
			animSingleStar (star2, 0.5f);
			totalTime += 0.5f;
			gemsWon += 25; creditsWon += 1;
		}
		if (scoreValue >= 50){
			soundToPlay = "voice_perfect";
			textToShow = Translator.Get ("CODE.RESULTS.PERFECT");

			star3.SetActive (true);
			animSingleStar (star3, 1f);
			totalTime += 0.5f;
			gemsWon += 25; creditsWon += 1;
		}

		//double gems if enabled
		if (Settings.GemsDoublerEnabled) {
			gemsWon *= 2;
		}

		Settings.gemsValue += gemsWon;
		Settings.bonusContinueCount += creditsWon;

		// For a completed current stage its free-play item is unlocked twice, without and with the
		// true flag; a completed Swirly stage also unlocks the FREEPLAY level.
		if (Settings.isStageCompleted (Settings.currentWheelName)) {
			if (Settings.isStageCompleted ("Swirly")) {
				Settings.unlockLevel ("FREEPLAY");
			}
			Settings.unlockFreePlayItem (Settings.currentWheelName);
			Settings.unlockFreePlayItem (Settings.currentWheelName, true);
		}
			

		CongratulationsMsg.GetComponent<Text> ().text = textToShow;
	
		StartCoroutine (Congratulate (totalTime, soundToPlay));

		if (scoreValue >= 50) {
			SwirlyUtils.RecordAnalyticsScreen ("RESULTS: 3 STARS");
		} else if (scoreValue >= 30) {
			SwirlyUtils.RecordAnalyticsScreen ("RESULTS: 2 STARS");
		}else if (scoreValue >= 15) {
			SwirlyUtils.RecordAnalyticsScreen ("RESULTS: 1 STARS");
		}else {
			SwirlyUtils.RecordAnalyticsScreen ("RESULTS: 0 STARS");
		}
	}

	/// <summary>
	/// Waits for the star animations, then shows the headline at scale 1 and punches it; the
	/// punch's start triggers the voice and the results fade-in.
	/// </summary>
	public IEnumerator Congratulate (float delay, string soundPlay){
		yield return new WaitForSeconds (delay);
		CongratulationsMsg.SetActive (true);
		CongratulationsMsg.transform.localScale = new Vector3 (1,1,1);
		CongratulationsMsg.transform
			.DOPunchScale(new Vector3(3,3,0), 0.5f, 4, 0.7f)
			.OnStart (()=> playCongratulationsMessage (soundPlay));
	}

	/// <summary>
	/// One-parameter wrapper, since inspector UI events can call methods with at most one argument.
	/// </summary>
	public void closeWonMessageAndShowMenuInspector(bool backtoHome = false){
        closeWonMessageAndShowMenu(backtoHome);
    }

	/// <summary>
	/// Hides the screen and refreshes the gem and continue labels, which were credited earlier.
	/// After a loss not reached through the back button, it shows an ad and replays the stage,
	/// never going home. Otherwise backtoHome goes to the home screen, logs an analytics hit
	/// labelled by whether the back button was used, and shows an ad.
	/// </summary>
	public void closeWonMessageAndShowMenu (bool backtoHome = false, bool fromBackButton = false){
		AdDealsWallSliderHideWon (0);
		BirthdayFireworks.SetActive (false);
		ResultsPanel.SetActive (false);
		gameObject.SetActive (false);
		ButtonsPanel.SetActive (false);
		CongratulationsMsg.SetActive (false);
		CongratulationsMsgBottom.SetActive (false);
		
		gameController.updateGemsText ();
		gameController.updateContinueText ();

		if (localScoreValue < 15) {
			if (!fromBackButton) {
				backtoHome = false;
				SwirlyUtils.displayAdIfNotRemoved("android-wonstars-replayclicked");
				gameController.StageMenuSelector.GetComponent<StageMenuController>().playStage(Settings.currentColorsNumber,false);
			}
		}
		
		if (backtoHome) {
			gameController.StartCoroutine_waitAndExitToHomeScreenWithMenu (0);
			if (fromBackButton) {
				SwirlyUtils.RecordAnalyticsHit ("PLAYMODE", "Exit level", "Exit level after LOST", localScoreValue);
			} else {
				SwirlyUtils.RecordAnalyticsHit ("PLAYMODE", "Exit level", "Exit level after WON", localScoreValue);
			}
			SwirlyUtils.displayAdIfNotRemoved("android-wonstars-replayclicked");
		}
	}
	
	public void backButtonClick(){
		
		closeWonMessageAndShowMenu (true, true);
	}

	public void replayStageClick(){
		closeWonMessageAndShowMenu ();
		// A lost stage (below 15) is already replayed by closeWonMessageAndShowMenu.
		if (localScoreValue >= 15) {
			gameController.StageMenuSelector.GetComponent<StageMenuController>().playStage(Settings.currentColorsNumber,false);
			SwirlyUtils.displayAdIfNotRemoved("android-wonstars-replayclicked");
		}
	}

	/// <summary>
	/// The share text is filled with the current wheel name and this showing's gems; the analytics
	/// hit carries the same gem count.
	/// </summary>
	public void shareBTNClick(){
		SwirlyUtils.shareSocial (Translator.Get("CODE.RESULTS.SHARE.TITLE"), 
			string.Format(Translator.Get("CODE.RESULTS.SHARE.MORE"), Settings.getWheelNameInCurrentMode(), gemsWon) 
			,
			"", "", null);
		SwirlyUtils.RecordAnalyticsHit ("SOCIAL", "Share", "Share from result menu, won: "+gemsWon.ToString(), 0);
	}

	public void rateBTNClick(){
        SwirlyUtils.rateInAppStore();
		SwirlyUtils.RecordAnalyticsHit ("SOCIAL", "Rate app", "Rate from result menu, won: "+gemsWon.ToString(), 0);
    }

	public void removeAdsBTNClick(){
        SwirlyUtils.removeAds();
    }

	void showAdDealsWallSlider(){
		gameController.AdDealsWallSlider.SetActive (true);
	}

}
