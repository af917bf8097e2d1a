/*
 * Runs the pop-up that offers to continue a run by spending gems, spending a bonus-continue credit
 * or watching a rewarded video ad. showContinue sets each button's disabled overlay from the
 * current Settings balances, and LateUpdate lifts an overlay as soon as the balance covers it. The
 * isContinueVisible setter copies visibility into gameController.isGamePaused, so showing the
 * dialog pauses the game and deactivateContinue unpauses it. Hiding is a 0.3 s fade whose
 * completion callback clears the flags, so the dialog counts as visible until the fade ends.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class ContinueController : MonoBehaviour
{

	public GameControllerScript gameController;
	public StoreController storeController;
	public GameObject creditsContinue;
	public GameObject creditsContinueDisabled;
	public GameObject gemsContinue;
	public GameObject gemsContinueDisabled;
	public GameObject videoAdContinue;
	public GameObject videoAdContinueDisabled;
	public GameObject iosCancelButton;

	bool isContinueVisibleVal;

	/// <summary>
	/// The setter writes gameController.isGamePaused as well, so setting this to false also
	/// unpauses the game.
	/// </summary>
	public bool isContinueVisible
	{
		get{ return isContinueVisibleVal;}
		set {
			isContinueVisibleVal = value;
			gameController.isGamePaused = value;
		}
	}


	/// <summary>
	/// Runs every frame while enabled, so a balance that rises while the dialog is open (for
	/// example after buying from the store opened by OnBuyClick) unlocks the matching button at
	/// once. Overlays are only removed here, never added back.
	/// </summary>
	void LateUpdate ()
	{
		if (creditsContinueDisabled.activeSelf && (int)Settings.bonusContinueCount > 0)
			creditsContinueDisabled.SetActive (false);
	
		// The cost label shows exactly when the disabled overlay is hidden, including when the
		// overlay was already hidden.
		creditsContinue.transform.Find ("ContinueCostInfo").gameObject.SetActive (!creditsContinueDisabled.activeSelf);

		// The gems threshold matches the 100 deducted in OnContinueWith: a balance of 99 keeps the
		// overlay and 100 removes it.
		if (gemsContinueDisabled.activeSelf && (int)Settings.gemsValue >= 100)
			gemsContinueDisabled.SetActive (false);

		gemsContinue.transform.Find ("ContinueCostInfo").gameObject.SetActive (!gemsContinueDisabled.activeSelf);

		// Keeps isContinuePaused set for as long as the dialog object is active.
		if (gameObject.activeSelf)
			gameController.isContinuePaused = true;
	}

	public void showContinue ()
	{
		
		iosCancelButton.SetActive (false);
		// Acts as a toggle: calling it while the dialog is visible starts the hide fade instead.
		if (!isContinueVisible) {
		
			SwirlyUtils.RecordAnalyticsScreen ("MENU: SHOW CONTINUE");

			creditsContinue.transform.Find ("ContinueCostInfo").gameObject.SetActive ((int)Settings.bonusContinueCount > 0);
			creditsContinueDisabled.SetActive ((int)Settings.bonusContinueCount <= 0);
			// Both children of the disabled credits overlay show only when gems are at least 800.
			creditsContinueDisabled.transform.GetChild(0).gameObject.SetActive ((int)Settings.gemsValue >= 800);
			creditsContinueDisabled.transform.GetChild(1).gameObject.SetActive ((int)Settings.gemsValue >= 800);
			gemsContinue.transform.Find ("ContinueCostInfo").gameObject.SetActive ((int)Settings.bonusContinueCount > 0);
			gemsContinueDisabled.SetActive ((int)Settings.gemsValue < 100);

			// The video overlay's active state is not changed here; it only picks which child
			// shows. The network check refreshes Settings.isNetworkAvailable first, then child 0
			// shows when offline and child 1 when online.
			if (videoAdContinueDisabled.activeSelf) {
				SwirlyUtils.NetworkCheck();
				videoAdContinueDisabled.transform.GetChild(0).gameObject.SetActive (!Settings.isNetworkAvailable);
				videoAdContinueDisabled.transform.GetChild(1).gameObject.SetActive (Settings.isNetworkAvailable);
			} else {
				videoAdContinueDisabled.transform.GetChild(0).gameObject.SetActive (false);
				videoAdContinueDisabled.transform.GetChild(1).gameObject.SetActive (false);
			}


			// The zero-length fade drops alpha to 0 at once, so the 0.5 s fade to 0.65 starts from
			// transparent. The object is activated when that tween starts.
			gameObject.GetComponent<Image> ().DOFade (0f, 0f);
			gameObject.GetComponent<Image> ().DOFade (0.65f, 0.5f).OnStart (() => {
				gameObject.SetActive (true);
			});

			gameController.playAudio ("game", "menu_open");


			gameController.isContinuePaused = true;
			isContinueVisible = true;
		} else {
			hideContinue (true);
		}
	}

	public void hideContinue (bool playSound = true)
	{
		// deactivateContinue runs only after the fade completes, so isContinueVisible stays true
		// for those 0.3 s.
		if (isContinueVisible)
			gameObject.GetComponent<Image> ().DOFade (0f, 0.3f).OnComplete (deactivateContinue);
	}

	void deactivateContinue ()
	{
		// isContinuePaused is cleared only when the dialog was visible. Setting isContinueVisible
		// to false then unpauses the game through the setter.
		if (isContinueVisible) {
			gameController.isContinuePaused = false;
		}
		isContinueVisible = false;
		gameObject.SetActive (false);
	}

	public void OnBuyClick (string gemsorcredits)
	{
		// "gems" opens store tab 0, "credits" opens tab 1, and any other string passes -1.
		int indx = -1;
		switch (gemsorcredits) {
		case "gems":
			indx = 0;
			break;
		case "credits":
			indx = 1;
			break;
		}
		storeController.GetComponent<StoreController> ().showStore (indx);
	}

	public void OnContinueWith (string gemscreditsorvideo)
	{
		// The gem and credit branches save and restart before the dialog hides. The video branch
		// only requests the ad tagged "continueForAd". hideContinue runs in every case, including
		// when a balance check fails.
		switch (gemscreditsorvideo) {
		case "gems":
			if ((int)Settings.gemsValue > 0) {
				Settings.gemsValue -= 100;
				gameController.updateGemsText ();
				Settings.saveUserResults ();
				gameController.restartNowHere (true);
			}
			break;
		case "credits":
			if ((int)Settings.bonusContinueCount > 0) {
				gameController.continueAddDel (-1);
				Settings.saveUserResults ();
				gameController.restartNowHere (true);
			}
			break;
		case "videoad":
			SwirlyUtils.showRewardedAdd ("continueForAd");
			break;
		}
		hideContinue ();
	}

}
