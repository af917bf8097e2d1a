/*
 * Drives the free-play customisation menu, which has three tabs for wheel shape, colour count and
 * background theme. Start caches the tabs, buttons and captions by name, so it must run before any
 * show or tab call. showFreePlayMenu slides the panel in, locks unavailable items and highlights
 * the current choices. Each setter writes its choice to Settings, moves the highlight and reloads
 * the wheel or background through gameController. The isFreeplayMenuVisible setter drives the game
 * pause. hideFreePlayMenu slides the panel out, and a coroutine clears the container and the pause
 * flags 0.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FreePlayController : MonoBehaviour
{

    public GameObject FreePlayMenu;
    public GameObject FreePlayMenuContainer;
    public GameObject LeaderBoardFreeplayBTN;
    GameObject WheelsTab;
    GameObject ColorsTab;
    GameObject ThemesTab;
    /// <summary>
    /// Current tab: 0 for wheels, 1 for colours, 2 for themes. It starts at 0 and only changeTab
    /// changes it.
    /// </summary>
    int tabIndex;
    Button WheelsBTN;
    Text WheelsBTNCaption;
    Button ColorsBTN;
    Text ColorsBTNCaption;
    Button ThemesBTN;
    Text ThemesBTNCaption;
    public Image SolidColorMenuDisplay;
    public Image GeometricMenuDisplay;

    public Text GeometricMenuTextInfo;
    public Text GeometricMenuUnlockedTextInfo;

    public GameControllerScript gameController;

    bool isFreeplayMenuVisibleVal = false;
    public int activeTab = 0;

    void Start ()
    {

        WheelsTab = SwirlyUtils.Find (FreePlayMenu, "WheelsTab", true);
        ColorsTab = SwirlyUtils.Find (FreePlayMenu, "ColorsTab", true);
        ThemesTab = SwirlyUtils.Find (FreePlayMenu, "ThemesTab", true);

        WheelsBTN = SwirlyUtils.Find (FreePlayMenu, "WheelsBTN", true).GetComponent<Button> ();
        ColorsBTN = SwirlyUtils.Find (FreePlayMenu, "ColorsBTN", true).GetComponent<Button> ();
        ThemesBTN = SwirlyUtils.Find (FreePlayMenu, "ThemesBTN", true).GetComponent<Button> ();

        WheelsBTNCaption = SwirlyUtils.Find (WheelsBTN.gameObject, "Text", true).GetComponent<Text> ();
        ColorsBTNCaption = SwirlyUtils.Find (ColorsBTN.gameObject, "Text", true).GetComponent<Text> ();
        ThemesBTNCaption = SwirlyUtils.Find (ThemesBTN.gameObject, "Text", true).GetComponent<Text> ();

        // Seeds the solid-colour preview from the saved colour.
        SolidColorMenuDisplay.color = Settings.freePlaySolidColor;
		LeaderBoardFreeplayBTN.SetActive(true);
    }

    void setUpUnlockedItems ()
    {
        // Only the wheels and themes tabs get lock states. The bool tells
        // Settings.isFreePlayItemUnlocked whether the names are background items.
        setUpUnlocked (WheelsTab.transform, false);
        setUpUnlocked (ThemesTab.transform, true);
    }

    void setUpUnlocked (Transform tabObject, bool isBG)
    {
        // Items are the children of the tab's first child. "Swirly", "Geometric" and "Solid" are
        // skipped and keep their editor state. Every other item is clickable when unlocked and
        // shows its "Locked" image otherwise.
        int cnt = tabObject.GetChild (0).childCount;
        Transform section = tabObject.GetChild (0);
        for (int planetIndx = 0; planetIndx < cnt; planetIndx++) {
            Transform itemObj = section.GetChild (planetIndx);
            if (itemObj.gameObject.name == "Swirly" || itemObj.gameObject.name == "Geometric" || itemObj.gameObject.name == "Solid")
                continue;
            itemObj.gameObject.GetComponent<Button> ().interactable = Settings.isFreePlayItemUnlocked (itemObj.name, isBG);

            (itemObj.Find ("Locked").GetComponent<Image> () as Image).enabled = !Settings.isFreePlayItemUnlocked (itemObj.name, isBG);
        }
    }

    public void showFreePlayMenu ()
    {

        // Does nothing when already open; unlike the continue dialog, this is not a toggle.
        if (!isFreeplayMenuVisible) {
            SwirlyUtils.MyLogger ("GEOMETRIC " + Settings.lastGeometricFileName);
            loadGeoThemePreview (Settings.lastGeometricFileName.ToString ());

            FreePlayMenuContainer.SetActive (true);
            setUpUnlockedItems ();
            highlightButtonMenuItem (WheelsTab, Settings.freePlayWheelName, true);
            // Colour items are found by names built from the count, e.g. 5 gives "5 colors".
            highlightButtonMenuItem (ColorsTab, Settings.freePlayWheelColors + " colors", true);
            highlightButtonMenuItem (ThemesTab, Settings.freePlayWheelTheme, true);
            // Normally the panel slides to y = -130. With banner space it is first shortened by 60
            // and slides to -160. DeactivateFreeplayMenu adds the 60 back, so each shrink relies
            // on a later hide completing.
            float yOffset = -130;
            if(SwirlyUtils.makeSomePlaceForBannerAds()){
                Vector2 sDelta = FreePlayMenu.transform.GetComponent<RectTransform>().sizeDelta;

                sDelta = new Vector2(sDelta.x, sDelta.y - 60f);
                
                FreePlayMenu.transform.GetComponent<RectTransform>().sizeDelta = sDelta;

                yOffset = -160f;
            }
            FreePlayMenu.transform.DOLocalMoveY (yOffset, 0.5f).SetEase (Ease.OutBack);
            // Lifts the wheel 5 units while the menu is open; hideFreePlayMenu eases it back to 0.
            gameController.circle.transform.DOLocalMoveY (5f, 0.5f).SetEase (Ease.OutBack);
            gameController.playAudio ("game", "menu_open");
            gameController.isContinuePaused = true;
            isFreeplayMenuVisible = true;
            // Logs the tab kept from the previous visit, since tabIndex is not reset on opening.
            switch (tabIndex) {
                case 0:
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU WHEELS");
                    break;
                case 1:
                
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU COLORS");
                    break;
                case 2:
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU THEMES");
                    break;
            }
        }

    }

    public bool isFreeplayMenuVisible {
        get { return isFreeplayMenuVisibleVal; }
        // On hide, the pause is recomputed through isAnyPausingPaused rather than cleared
        // outright. On show, it is forced true.
        set {
            isFreeplayMenuVisibleVal = value;
            if (!value)
                gameController.isGamePaused = gameController.isAnyPausingPaused ();
            else
                gameController.isGamePaused = value;
        }
    }

    void DeactivateFreeplayMenu(){
        
        // Undoes the 60-unit shrink made in showFreePlayMenu when banner space is needed.
        if(SwirlyUtils.makeSomePlaceForBannerAds()){
            Vector2 sDelta = FreePlayMenu.transform.GetComponent<RectTransform>().sizeDelta;

            sDelta = new Vector2(sDelta.x, sDelta.y + 60f);
            
            FreePlayMenu.transform.GetComponent<RectTransform>().sizeDelta = sDelta;
        }

    }

    public void hideFreePlayMenu ()
    {
        if (isFreeplayMenuVisible) {
        // DOKill stops a slide-in that is still running. The slide-out waits 0.35 s and lasts 0.5
        // s, so it and the resize callback finish 0.85 s after the call. The coroutine started
        // below fires at 0.5 s.
        FreePlayMenu.transform.DOKill();
        FreePlayMenu.transform.DOLocalMoveY (-1273, 0.5f).SetDelay (0.35f).OnComplete (DeactivateFreeplayMenu);
            gameController.circle.transform.DOLocalMoveY (0f, 0.5f).SetEase (Ease.InBack);
            gameController.playAudio ("game", "menu_close");
            StartCoroutine (waitAndDeactivateFreePlayMenu (0.5f));
        }
    }

    IEnumerator waitAndDeactivateFreePlayMenu (float waitFor)
    {
        yield return new WaitForSeconds (waitFor);
        FreePlayMenuContainer.SetActive (false);
        // isContinuePaused is cleared before isFreeplayMenuVisible, so the setter's pause
        // recomputation runs after it.
        gameController.isContinuePaused = false;
        isFreeplayMenuVisible = false;
    }

    /// <summary>
    /// Tabs do not wrap: next stops at 2 and previous stops at 0.
    /// </summary>
    public void nextTab ()
    {
        switch (tabIndex) {
            case(0):
                changeTab (1);
                break;
            case(1):
                changeTab (2);
                break;
            default:
                break;
        }
    }

    public void previousTab ()
    {
        switch (tabIndex) {
            case(0):
                break;
            case(1):
                changeTab (0);
                break;
            case(2):
                changeTab (1);
                break;
        }
    }

    void resetTabPos ()
    {
        float posY = ColorsTab.transform.position.y;
        ColorsTab.transform.position = new Vector2 (0, posY);
    }

    void tabSwipeAnimation (GameObject gObj, int direction)
    {
        // Any running swipe is rewound and then killed with completion, so the tab's anchor is
        // back at rest before the new From tween takes it as its end point. Killing it mid-way
        // would make the next swipe end off-centre.
        if (DOTween.IsTweening ("freeplayTabSwipeAnim")) {
            DOTween.Rewind ("freeplayTabSwipeAnim");
            DOTween.Kill ("freeplayTabSwipeAnim", true);
        }
        // From() starts the tab at anchor (direction × 800, 0), i.e. x = 800 or -800, and eases it
        // to where it rests now.
        gObj.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (direction * 800, 0f), 0.3f).From ().SetEase (Ease.OutBack).SetId ("freeplayTabSwipeAnim");
    }

    public void changeTab (int newTabIndex)
    {
        // All three buttons are reset to the inactive look first; then only the chosen one is
        // restyled.
        WheelsBTN.GetComponent<Image> ().color = Constants.colorForInActiveTab;
        WheelsBTNCaption.color = Constants.colorForDarkBG;
        ColorsBTN.GetComponent<Image> ().color = Constants.colorForInActiveTab;
        ColorsBTNCaption.color = Constants.colorForDarkBG;
        ThemesBTN.GetComponent<Image> ().color = Constants.colorForInActiveTab;
        ThemesBTNCaption.color = Constants.colorForDarkBG;

        // Moving to a higher index gives 1 and otherwise -1. For example, 0→2 gives 1, while 2→1
        // and 1→1 give -1.
        int direction = tabIndex < newTabIndex ? 1 : -1;
        gameController.playAudio ("game", "swipe");
        // An index outside 0–2 leaves every button inactive and the tabs and tabIndex unchanged,
        // though the swipe sound still plays.
        switch (newTabIndex) {
            case 0:
                WheelsBTN.GetComponent<Image> ().color = Constants.colorForActiveTab;
                WheelsBTNCaption.color = Constants.colorForLightBG;
                WheelsTab.SetActive (true);
                tabSwipeAnimation (WheelsTab, direction);
                ColorsTab.SetActive (false);
                ThemesTab.SetActive (false);
                tabIndex = 0;
                break;
            case 1:
                ColorsBTN.GetComponent<Image> ().color = Constants.colorForActiveTab;
                ColorsBTNCaption.color = Constants.colorForLightBG;
                WheelsTab.SetActive (false);
                ColorsTab.SetActive (true);
                tabSwipeAnimation (ColorsTab, direction);
                ThemesTab.SetActive (false);
                tabIndex = 1;
                break;
            case 2:
                ThemesBTN.GetComponent<Image> ().color = Constants.colorForActiveTab;
                ThemesBTNCaption.color = Constants.colorForLightBG;
                WheelsTab.SetActive (false);
                ColorsTab.SetActive (false);
                ThemesTab.SetActive (true);
                tabSwipeAnimation (ThemesTab, direction);
                tabIndex = 2;
                break;
        }
        switch (newTabIndex) {
            case 0:
                
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU WHEELS");
                break;
            case 1:
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU COLORS");

                break;
            case 2:
                SwirlyUtils.RecordAnalyticsScreen ("MENU: FREEPLAY MENU THEMES");

                break;
        }
    }

    public void setFreePlayModeWheelName (string wheelName)
    {
        // The old highlight must be cleared before Settings is overwritten, because the old name
        // is read from Settings. The wheel is rebuilt only when the name actually changes, but the
        // sound and highlightWheel always run.
        highlightButtonMenuItem (WheelsTab, Settings.freePlayWheelName, false);
        bool changed = false;
        if(Settings.freePlayWheelName != wheelName)
            changed = true;
        Settings.freePlayWheelName = wheelName;
        highlightButtonMenuItem (WheelsTab, wheelName, true);
        gameController.playAudio ("game", "menuitem_selected");
        gameController.highlightWheel ();
        if(changed){
            loadFreePlayWheelOnly();
        }
        SwirlyUtils.RecordAnalyticsHit ("PLAYMODE FREEPLAY", "Freeplay Change Wheel", wheelName);
    }

    public void setFreePlayModeWheelColor (int wheelColors)
    {
        string colorsText = " colors";

        // Unlike the wheel setter, this reloads the wheel even when the count is unchanged.
        highlightButtonMenuItem (ColorsTab, Settings.freePlayWheelColors + colorsText, false);
        Settings.freePlayWheelColors = wheelColors;
        highlightButtonMenuItem (ColorsTab, wheelColors + colorsText, true);
        gameController.playAudio ("game", "menuitem_selected");
        gameController.highlightWheel ();
        loadFreePlayWheelOnly ();
        SwirlyUtils.RecordAnalyticsHit ("PLAYMODE FREEPLAY", "Freeplay Change Colors", "To colors: " + wheelColors);

    }

    void loadGeoThemePreview (string fname)
    {
        SwirlyUtils.MyLogger (" GEOMETRIC " + Settings.lastGeometricFileName);
        GeometricMenuDisplay.sprite = Resources.Load ("Backgrounds/Icons/" + fname, typeof(Sprite)) as Sprite;
        // The Geometric preview loads the sprite named by the index from Resources and fills two
        // localised templates. Both use 18, the same cap as unlockedGeoBGCount.
        GeometricMenuTextInfo.text = string.Format(Translator.Get("CODE.FREEPLAY.GEOMETRIC.COUNT"), fname, 18);
        GeometricMenuUnlockedTextInfo.text = string.Format(Translator.Get("CODE.FREEPLAY.GEOMETRIC.UNCOUNT"), unlockedGeoBGCount(), 18);
    }

    public void setFreePlayModeWheelTheme (string wheelTheme)
    {
        SwirlyUtils.MyLogger("@#@#@" + wheelTheme);
        highlightButtonMenuItem (ThemesTab, Settings.freePlayWheelTheme, false);
        Settings.freePlayWheelTheme = wheelTheme;
        highlightButtonMenuItem (ThemesTab, wheelTheme, true);
        gameController.playAudio ("game", "menuitem_selected");
        // loadFreePlayThemeOnly advances the geometric index on every theme pick. The Geometric
        // preview is refreshed afterwards, so it shows the new index.
        loadFreePlayThemeOnly (); 

        if (wheelTheme == "Geometric") {
            SwirlyUtils.MyLogger("@#@#@ 2 " + wheelTheme);
            loadGeoThemePreview (Settings.lastGeometricFileName.ToString ());
        }
        // "RandomizeSolid" is saved as "Solid". Its colour is copied from
        // Settings.backgroundUsedColor, read after setBgForWheelTheme has run.
        if (wheelTheme == "RandomizeSolid") {
            Settings.freePlayWheelTheme = "Solid";
            Settings.freePlaySolidColor = Settings.backgroundUsedColor;
            SolidColorMenuDisplay.color = Settings.freePlaySolidColor;
        }
        gameController.updateHUDTextColors (true);
        SwirlyUtils.RecordAnalyticsHit ("PLAYMODE FREEPLAY", "Freeplay Change Theme", wheelTheme);

    }

    void highlightButtonMenuItem (GameObject tab, string forWheelName, bool highlight)
    {

        // Items are found by name; when none matches, nothing changes. Highlighting sets only the
        // alpha, to 0.486 or 0.
        GameObject activeObj = SwirlyUtils.Find (tab, forWheelName, true);
        if (activeObj != null) {
            Color activeColors = activeObj.GetComponent<Image> ().color;

            if (highlight) {
                activeColors.a = 0.486f;
            } else {
                activeColors.a = 0;
            }
            activeObj.GetComponent<Image> ().color = activeColors;
        }
    }

    void loadFreePlayWheelOnly ()
    {
        gameController.loadWheelTheme (Settings.freePlayWheelColors, Settings.freePlayWheelName);
        // The lollipop stick shows only for the Lollipop wheel while the game is not over. The
        // ball is respawned on the rebuilt wheel.
        if (gameController.isGameOver == false && Settings.freePlayWheelName == "Lollipop") {
            gameController.showHideLollipopStick (true);
        } else {
            gameController.showHideLollipopStick (false);
        }
        gameController.respawnBallAgain ();
    }

    int unlockedGeoBGCount(){
		// Integer division unlocks one background per two games, starting at 2. For example, 0
		// games gives 2, 5 gives 4 and 32 or more gives the cap of 18.
		int number = (int) Settings.gamesPlayedValue / 2 + 2;
		if (number > 18)
			number = 18;
        return number;
    }

    void loadFreePlayThemeOnly ()
    {
		// Cycles from 1 up to the unlocked count: with 4 unlocked, index 4 becomes 5 and wraps
		// back to 1.
		Settings.lastGeometricFileName = 1 + Settings.lastGeometricFileName;
        if (Settings.lastGeometricFileName > unlockedGeoBGCount()) {
            Settings.lastGeometricFileName = 1;
        }
		gameController.setBgForWheelTheme (Settings.freePlayWheelTheme);
    }

	/// <summary>
	/// Reapplies the saved wheel and background without advancing the geometric index or respawning
	/// the ball.
	/// </summary>
	public void loadFreePlayModeLikeSettings() {
		gameController.loadWheelTheme (Settings.freePlayWheelColors, Settings.freePlayWheelName);
		gameController.setBgForWheelTheme (Settings.freePlayWheelTheme);
	}

	public void exitFreePlay() {
		gameController.exitFreePlay ();
	}
}
