/*
 * Runs one shared dialog. ShowModalYesNo stores the caller's id, parameter and DialogResultMethod,
 * labels and colors the YesBTN and NoBTN children by ModalButtonsType, activates the parent and
 * slides the panel in. buttonClicked later passes the stored id, the clicked value and the
 * parameter to that callback without closing anything; LevelActivity.ModalResult closes the dialog
 * itself. Visibility goes through isModalVisible, which also drives the game controller's pause
 * flag, and closing slides the panel down before resetModalPosition hides the parent and moves the
 * panel to its start point.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ModalController : MonoBehaviour {

    public GameObject modalDialogYesNo;
	public Text modalDialogYesNoText;

    /// <summary>
    /// Set by ShowModalYesNo and handed back unchanged through calledMethod; for coupons,
    /// parameters is overwritten with the typed text.
    /// </summary>
    private string messageID = "";
    private string parameters = "";
    private bool isThisModalVisible = false;
    private DialogResultMethod calledMethod;
    public GameControllerScript gameController;

    public const string CLICK_YES = "YES";
    public const string CLICK_NO = "NO";

    /// <summary>
    /// True for the button sets whose No is a real answer; closeOrClickNO then reports NO to the
    /// callback instead of just closing.
    /// </summary>
    private bool clickNoOnBackButton = false;

    public GameObject AdDealsBtnInModalExit;
	public GameObject CouponEnter;
    public GameObject iosCancelButton;

    // Delegate method, so we can call the method from outside.
    public delegate void DialogResultMethod(string id, string result, string param = "");

    /// <summary>
    /// Setting false asks the game controller whether any other pause source is still active
    /// instead of simply unpausing; setting true pauses the game.
    /// </summary>
    public bool isModalVisible
    {
        get
        {
            return isThisModalVisible;
        }
        set
        {
            isThisModalVisible = value;
            if (!value)
            {
                gameController.isGamePaused = gameController.isAnyPausingPaused();
            }
            else
            {
                gameController.isGamePaused = true;
            }
        }
    }

    /// <summary>
    /// Activates the button so its first child's Text and its Image can be set, then applies the
    /// requested visibility.
    /// </summary>
    private void setBTNTextAndColor(string buttonID, string btnCaption, UnityEngine.Color newColor, bool isVisible = true)
    {
        GameObject btn = gameObject.transform.Find(buttonID).gameObject;
        btn.SetActive(true);

        if (btn != null)
        {
            btn.transform.GetChild(0).GetComponent<Text>().text = btnCaption;
            btn.GetComponent<Image>().color = newColor;
        }

        btn.SetActive(isVisible);
    }

    public void CloseModalYesNo()
    {

        isModalVisible = false;

        // A running close tween is rewound and killed before a new one is built, so only one tween
        // carries this id.
        if (DOTween.IsTweening("ModalCloseAnim"))
        {
            DOTween.Rewind("ModalCloseAnim");
            DOTween.Kill("ModalCloseAnim");
        }
        // Moves to world y -6 over 0.5 s and calls resetModalPosition when done; the parent is
        // switched on right after so the panel stays visible while it slides out.
        gameObject.transform
            .DOMoveY(-6, 0.5f)
            .SetEase(Ease.InBack)
            .OnComplete(resetModalPosition)
            .SetId("ModalCloseAnim")
            .SetAutoKill(false)
            .OnComplete(resetModalPosition);

        gameObject.transform.parent.gameObject.SetActive(true);

    }

	/// <summary>
	/// Hides AdDealsBtnInModalExit when ads are not removed, deactivates the parent and moves the
	/// panel to world x 6.8, y 3.6, from where ShowModalYesNo slides it in along x.
	/// </summary>
	void resetModalPosition() {
        if (!(bool)Settings.AreAdsRemoved)
        {
            AdDealsBtnInModalExit.SetActive(false);
        }

        gameObject.transform.parent.gameObject.SetActive(false); 

        gameObject.transform.position = new Vector3(6.8f, 3.6f, this.gameObject.transform.position.z);
	}

    /// <summary>
    /// Back or close action: for sets with a real No, the callback receives NO and decides how to
    /// close; otherwise the dialog closes without invoking the callback.
    /// </summary>
    public void closeOrClickNO()
    {
        if (clickNoOnBackButton)
        {
            buttonClicked(ModalController.CLICK_NO);
        }
        else
        {
            CloseModalYesNo();
        }
    }

    /// <summary>
    /// Open and close tweens are rewound and killed first, so a pending resetModalPosition cannot
    /// hide the dialog being opened. Types not handled below keep the captions and colors of the
    /// previous dialog.
    /// </summary>
    public void ShowModalYesNo(string id, ModalButtonsType yesnoButtons, string questionTxt, DialogResultMethod method, string param = "")
    {

        Debug.Log("model...");

        if (DOTween.IsTweening("ModalCloseAnim"))
        {
            DOTween.Rewind("ModalCloseAnim");
            DOTween.Kill("ModalCloseAnim");
        }

        if (DOTween.IsTweening("ModalOpenAnim"))
        {
            DOTween.Rewind("ModalOpenAnim");
            DOTween.Kill("ModalOpenAnim");
        }

        calledMethod = method;
        messageID = id;
        parameters = param;
        isModalVisible = true;

		modalDialogYesNoText.text = questionTxt;
        clickNoOnBackButton = false;

        if (yesnoButtons == ModalButtonsType.YESNO)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.YES"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.NO.UPPER"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = true;
        } else if (yesnoButtons == ModalButtonsType.RATESHARE)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.RATE"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.NO.UPPER"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = false;
        }
        else if (yesnoButtons == ModalButtonsType.REMOVEADSEARN)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.REMOVE"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.EARN"), Constants.colorForHighlightenBTN);
            clickNoOnBackButton = false;
        }
        else if (yesnoButtons == ModalButtonsType.REMOVEADSNO)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.REMOVE"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.NO"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = true;
        }
        else if (yesnoButtons == ModalButtonsType.OKCANCEL)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.OK"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.CANCEL"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = true;
        }
        else if (yesnoButtons == ModalButtonsType.OK)
        {
            // For OK only NoBTN stays visible, so the single OK click reaches the callback as NO.
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.OK"), Constants.colorForHighlightenBTN, false);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.OK"), Constants.colorForHighlightenBTN);
            clickNoOnBackButton = true;
        }
        else if (yesnoButtons == ModalButtonsType.EARNNO)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.EARN"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.NO"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = true;
        }
        else if (yesnoButtons == ModalButtonsType.USECANCEL)
        {
            setBTNTextAndColor("YesBTN", Translator.Get("CODE.MODAL.BTN.USE"), Constants.colorForHighlightenBTN);
            setBTNTextAndColor("NoBTN", Translator.Get("CODE.MODAL.BTN.CANCEL"), Constants.colorForGrayedBTN);
            clickNoOnBackButton = true;
        }

        gameObject.transform.parent.gameObject.SetActive(true);

		// For ENTER_COUPON the input field under CouponEnter is shown and its current text becomes
		// the parameter; OnTextEdited keeps it current, and buttonClicked hides the field again.
		if (id == "ENTER_COUPON") {
			CouponEnter.SetActive (true);
			parameters = CouponEnter.transform.GetChild (0).GetComponent<InputField> ().text;
		}

        iosCancelButton.SetActive(false);

        ((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).playAudio("game", "modal_sound", 1f);

        // Slides to world x 0 in 0.5 s; SetAutoKill(false) keeps the tween alive after it ends,
        // under the ModalOpenAnim id.
        gameObject.transform.DOMoveX(0, 0.5f)
            .SetEase(Ease.OutQuint)
            .SetId("ModalOpenAnim")
            .SetAutoKill(false);

    }

    /// <summary>
    /// Wired to the dialog buttons with YES or NO; closing is left to the callback.
    /// </summary>
    public void buttonClicked(string btnval)
    {
        CouponEnter.SetActive(false);
		calledMethod(messageID, btnval, parameters);
    }

	public void OnTextEdited(Text coupon) {
		parameters = coupon.text;
	}

    /// <summary>
    /// As a coroutine, hides the dialog's parent after waitFor seconds.
    /// </summary>
    IEnumerator waitAndCloseModal(float waitFor)
    {
        yield return new WaitForSeconds(waitFor);
        gameObject.transform.parent.gameObject.SetActive(false);
    }

    public void OnCloseModalOnIOSClick()
    {
    }
}
