/*
 * Drives a slide-in popup with three tabs (settings, info, credits) over the game.
 * showInfoCreditsPanel works as a toggle: opening slides the panel up, pauses the game through
 * isInfoCreditsVisible and isContinuePaused, and may lift the HUD list 60 units for banner ads.
 * Closing slides it down, and deactivateInfoCredits then clears those flags and undoes the lift.
 * changeTab recolours the tab buttons, shows one tab and plays a horizontal swipe, while nextTab
 * and previousTab step through indices 0 to 2. The settings handlers flip Settings values and log
 * analytics, and the reset actions go through a yes/no modal that calls back ModalResult.
 */
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoCreditsSettingsController : MonoBehaviour {
    public GameControllerScript gameController;

    /// <summary>
    /// Index of the shown tab: 0 settings, 1 info, 2 credits. It starts at 0, so a first open that
    /// asks for tab 0 does not call changeTab.
    /// </summary>
    int tabIndex = 0;

    public GameObject InfoTab, CreditsTab, SettingsTab, WholeHudList;
    public Button InfoBTN, CreditsBTN, SettingsBTN; // tabs
    public Text InfoBTNCaption, CreditsBTNCaption, SettingsBTNCaption, LBLVersion; // tabs

    /// <summary>
    /// Backing field of isInfoCreditsVisible; writing it directly skips the pause update done in
    /// the property setter.
    /// </summary>
    public bool isInfoCreditsVisibleVal = false;
    /// <summary>
    /// True only while SetUpOptions writes the toggles' isOn values, so that toggle handlers called
    /// during that sync do nothing.
    /// </summary>
    bool updatingToggleUI = false;

    public ModalController modalDialog;

    void Start() {
        LBLVersion.text = "1.9.1.0";
        // Copies the stored settings into the toggles once, when the panel first starts.
        SetUpOptions();
    }

    /// <summary>
    /// Opens the panel if it is hidden and closes it otherwise; the default -1 keeps whichever tab
    /// was last shown.
    /// </summary>
    public void showInfoCreditsPanel(int newTabIndex = -1) {
        if (!isInfoCreditsVisible) {
            if (newTabIndex == 0) // SETTINGS = 0
                SwirlyUtils.RecordAnalyticsScreen("MENU: SETTINGS");

            // changeTab runs only for a different tab. Reopening on the info tab skips it, so the
            // pixel-perfect GUI is switched off here instead, as changeTab would do.
            if (newTabIndex != -1 && newTabIndex != tabIndex) { 
                changeTab(newTabIndex);
            }
            else if (newTabIndex == (int) SettingsTabIndex.INFO)
                SwirlyUtils.PixelPerfectGUIOnOff(false);
           

            // Lifts the HUD list 60 units. deactivateInfoCredits lowers it by the same 60, so each
            // open must be paired with a close or the offset builds up.
            if (SwirlyUtils.makeSomePlaceForBannerAds()) {
                Vector2 curPos = WholeHudList.transform.GetComponent<RectTransform>().anchoredPosition;
                curPos = new Vector2(curPos.x, curPos.y + 60);
                WholeHudList.transform.GetComponent<RectTransform>().anchoredPosition = curPos;
            }

            RectTransform popupTR = gameObject.transform as RectTransform;

            // From() slides the panel from y = -700 to its current position over 0.5 s. The object
            // is activated only when the tween starts, after the 0.1 s delay.
            popupTR.DOAnchorPos(new Vector2(0f, -700f), 0.5f).From().SetDelay(0.1f).SetEase(Ease.OutBack).OnStart(() => {
                gameObject.SetActive(true);
            });

            gameController.playAudio("game", "menu_open", 1f);        
            gameController.isContinuePaused = true;
            isInfoCreditsVisible = true;
        } else
            hideInfoCreditsPanel();
    }

    /// <summary>
    /// Setting true always pauses the game. Setting false pauses it only if isAnyPausingPaused
    /// still reports another pause.
    /// </summary>
    public bool isInfoCreditsVisible {
        get { return isInfoCreditsVisibleVal; }

        // private change means we also need to _handle the consequences_ of that change, update other flags
        set { isInfoCreditsVisibleVal = value; if (!value) gameController.isGamePaused = gameController.isAnyPausingPaused(); else gameController.isGamePaused = true; }
    }

    public void hideInfoCreditsPanel(bool playSound = true) {
        if (isInfoCreditsVisible) {
            RectTransform popupTR = gameObject.transform as RectTransform;
            // Slides out, then deactivateInfoCredits clears the flags and restores layout; a slide
            // already running is killed so that it runs once.
            popupTR.DOKill();
            popupTR.DOAnchorPos(new Vector2(0f, -1100f), 0.3f).OnComplete(deactivateInfoCredits);
            
            if (playSound)
                gameController.playAudio("game", "menu_close", 1f);
        }
    }

    /// <summary>
    /// Runs as the OnComplete of the hide slide. If the panel is still flagged visible, it clears
    /// isContinuePaused and the visible flag through the property, so the pause state is
    /// recalculated.
    /// </summary>
    void deactivateInfoCredits() {
        if (!isInfoCreditsVisible){ 
            gameObject.gameObject.SetActive(false);       
        }
        else {
            gameController.isContinuePaused = false;
            isInfoCreditsVisible = false;
        }

        // Undoes the 60-unit lift applied in showInfoCreditsPanel.
        if (SwirlyUtils.makeSomePlaceForBannerAds()) {
            Vector2 curPos = WholeHudList.transform.GetComponent<RectTransform>().anchoredPosition;
            curPos = new Vector2(curPos.x, curPos.y - 60);
            WholeHudList.transform.GetComponent<RectTransform>().anchoredPosition = curPos;
        }

        RectTransform popupTR = gameObject.transform as RectTransform;
        // Puts the panel back at the origin so that the next open's From() slide ends there.
        popupTR.DOAnchorPos(new Vector2(0f, 0f), 0f);
        gameObject.SetActive(false);

        // Turns the pixel-perfect GUI back on, since the info tab switches it off.
        SwirlyUtils.PixelPerfectGUIOnOff(true);
    }

    /// <summary>
    /// All three buttons are first reset to inactive colours, then the chosen one is highlighted.
    /// An index outside 0 to 2 leaves every tab button inactive and tabIndex unchanged.
    /// </summary>
    public void changeTab(int newTabIndex) {
        // colors
        InfoBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        InfoBTNCaption.color = Constants.colorForDarkBG;

        CreditsBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        CreditsBTNCaption.color = Constants.colorForDarkBG;

        SettingsBTN.GetComponent<Image>().color = Constants.colorForInActiveTab;
        SettingsBTNCaption.color = Constants.colorForDarkBG;

        // A higher index gives +1, so the new tab slides in from x = +800; a lower or equal index
        // slides it in from -800. For example, going from 0 to 2 gives +1.
        int animDirection = tabIndex < newTabIndex ? 1 : -1;

        gameController.playAudio("game", "swipe", 1f);

        // coloring and panel switch
        switch (newTabIndex) {

            case (int)SettingsTabIndex.SETTINGS:
                SwirlyUtils.PixelPerfectGUIOnOff(true);
                SettingsBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                SettingsBTNCaption.color = Constants.colorForLightBG;

                InfoTab.SetActive(false);
                CreditsTab.SetActive(false);
                SettingsTab.SetActive(true);

                tabSwipeAnimation(SettingsTab, animDirection);

                tabIndex = (int)SettingsTabIndex.SETTINGS;
                SwirlyUtils.RecordAnalyticsScreen("MENU: SETTINGS");
                break;                

            case (int)SettingsTabIndex.INFO:
                // The info tab is the only one that turns the pixel-perfect GUI off.
                SwirlyUtils.PixelPerfectGUIOnOff(false);
                InfoBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                InfoBTNCaption.color = Constants.colorForLightBG;

                InfoTab.SetActive(true);
                tabSwipeAnimation(InfoTab, animDirection);
                CreditsTab.SetActive(false);
                SettingsTab.SetActive(false);

                tabIndex = (int)SettingsTabIndex.INFO;
                SwirlyUtils.RecordAnalyticsScreen("MENU: INFO");
                break;

            case (int)SettingsTabIndex.CREDS:
                SwirlyUtils.PixelPerfectGUIOnOff(true);
                CreditsBTN.GetComponent<Image>().color = Constants.colorForActiveTab;
                CreditsBTNCaption.color = Constants.colorForLightBG;
                InfoTab.SetActive(false);
                CreditsTab.SetActive(true);
                tabSwipeAnimation(CreditsTab, animDirection);

                SettingsTab.SetActive(false);

                tabIndex = (int)SettingsTabIndex.CREDS;
                SwirlyUtils.RecordAnalyticsScreen("MENU: CREDITS");
                break;
        }
    }

    /// <summary>
    /// At tab 2 this does nothing; it also does nothing for any other index than 0 or 1.
    /// </summary>
    public void nextTab() {
        switch (tabIndex) {
            case 0: changeTab((int)SettingsTabIndex.INFO); break;
            case 1: changeTab((int)SettingsTabIndex.CREDS); break;
            case 2: { } break; // no next tab after CREDITS
        }

    }
    public void previousTab() {
        switch (tabIndex) {
            case 0: { } break; // no previous tab before SETTINGS
            case 1: changeTab((int)SettingsTabIndex.SETTINGS); break;
            case 2: changeTab((int)SettingsTabIndex.INFO); break;
        }
    }

    /// <summary>
    /// Any swipe still running under the shared id is rewound and killed before a new one starts,
    /// so at most one tab swipe runs at a time.
    /// </summary>
    void tabSwipeAnimation(GameObject gObj, int direction) {
        if (DOTween.IsTweening("infoTabSwipeAnim")) {
            DOTween.Rewind("infoTabSwipeAnim");
            DOTween.Kill("infoTabSwipeAnim", true);
        }

        RectTransform tabTR = gObj.transform as RectTransform;
        // From() moves the tab from 800 × direction on x back to its current anchored position in
        // 0.3 s, with an overshoot ease.
        tabTR.DOAnchorPos(new Vector2(800 * direction, 0f), 0.3f).From().SetEase(Ease.OutBack).SetId("infoTabSwipeAnim");
    }



    /// <summary>
    /// The language code is the name of the clicked GameObject. It is passed to Translator and also
    /// stored in Settings.
    /// </summary>
    public void SwitchLang(GameObject langID) {
        gameController.playAudio("game", "menuitem_selected", 1f);
        Translator.SwitchLanguage(langID.name);
        Settings.currentLangCode = langID.name;

        SwirlyUtils.RecordAnalyticsHit("SETTINGS", "Switch LANG", langID.name);
    }

    public void VoiceMessagesOnOff() {
        if (!updatingToggleUI) {
            gameController.playAudio("game", "menuitem_selected", 1f);

            Settings.playVoiceMessages = !Settings.playVoiceMessages;

            SwirlyUtils.RecordAnalyticsHit("SETTINGS", "Voice Messages On/Off", Settings.playVoiceMessages.ToString());
        }
    }
    public void BackgroundMusicOnOff() {
        if (!updatingToggleUI) {
            gameController.playAudio("game", "menuitem_selected", 1f);
            // The music toggle itself is handled by gameController.gameMenuClick, keyed by the
            // button name.
            gameController.gameMenuClick("musiconoffBTN");
        }
    }
    public void AllSoundsOnOff() {
        if (!updatingToggleUI) {
            // Here the click is handled before the selection sound plays, the reverse of the order
            // in BackgroundMusicOnOff.
            gameController.gameMenuClick("allSoundsMusicOnOff");
            gameController.playAudio("game", "menuitem_selected", 1f);
        }
    }

    /// <summary>
    /// Toggles are found by position: the first child of SettingsTab's children 0, 1 and 2 drives
    /// music, voice and sounds. Reordering that hierarchy changes which setting each toggle shows.
    /// </summary>
    public void SetUpOptions(){
        updatingToggleUI = true;
        SettingsTab.transform.GetChild(0).transform.GetChild(0).GetComponent<Toggle>().isOn = Settings.playBackgroundMusic;
        SettingsTab.transform.GetChild(1).transform.GetChild(0).GetComponent<Toggle>().isOn = Settings.playVoiceMessages;
        SettingsTab.transform.GetChild(2).transform.GetChild(0).GetComponent<Toggle>().isOn = Settings.playSoundsMusic;
        updatingToggleUI = false;
    }


    /// <summary>
    /// doClose is never set false, so the dialog closes for every result. Only YES on
    /// RESET_HIGHSCORES changes any data.
    /// </summary>
    public void ModalResult(string id, string btn, string param = "") {
        bool doClose = true;
        // The free-play and story resets change data; other params still close the dialog.
        if (id == "RESET_HIGHSCORES" && btn == "YES") {
            if (param == "freeplay") {
                // Free-play reset sets the high score to 0 and the level to 1, then refreshes both
                // HUD texts.
                Settings.highScoreValue = 0;
                Settings.highLevelValue = 1;
                gameController.updateHighScoreText();
                gameController.updateLevelText();

                SwirlyUtils.RecordAnalyticsHit("ACHIEVEMENT", "Reset FREEPLAY Highscores", "Reset highscore in settings");
            } else if (param == "story") {
                Settings.resetStagesHighScores();
            }
        }
        if (doClose) {
            modalDialog.CloseModalYesNo();
        }
    }

    public void resetFreeplayHighScores() {
        // Both reset dialogs share the id RESET_HIGHSCORES. The last argument comes back as
        // ModalResult's param and picks which data is reset.
        modalDialog.ShowModalYesNo("RESET_HIGHSCORES", ModalButtonsType.YESNO, Translator.Get("CODE.SETTINGS.RESET.FREEPLAY"), ModalResult, "freeplay");
    }
    public void resetStoryModeHighScores() {
        modalDialog.ShowModalYesNo("RESET_HIGHSCORES", ModalButtonsType.YESNO, Translator.Get("CODE.SETTINGS.RESET.STORY"), ModalResult, "story");
    }

    /// <summary>
    /// Dispatches on the name of the clicked object; any name not listed does nothing. The cast
    /// throws if btn is not a GameObject.
    /// </summary>
    public void creditsButtons(UnityEngine.Object btn) {
        string goName = ((GameObject)btn).name;
        switch (goName) {
            case "Rate":
                SwirlyUtils.rateInAppStore();
                SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Rate app", "Rate from info tab");
                break;
            case "Share":
                SwirlyUtils.shareSocial();
                SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Share", "Share from info tab");
                break;
            case "HomePage":
                SwirlyUtils.visitHomePage();
                SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Homepage", "Homepage from info tab");
                break;
            case "Privacy":
                SwirlyUtils.visitPrivacyPolicy();
                SwirlyUtils.RecordAnalyticsHit("SOCIAL", "PrivacyPolicy", "Privacy Policy from info tab");
                break;
            case "Feedback":
                SwirlyUtils.emailFeedback();
                SwirlyUtils.RecordAnalyticsHit("SOCIAL", "Email feedback", "Email feedback from info tab");
                break;
        }
    }
}
