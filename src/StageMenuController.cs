/*
 * Builds the stage menu for one wheel theme and starts, scores or unlocks its story-mode levels of
 * two to five colors. Setting stageMode maps the mode to a theme name and loads that theme's
 * StageProgress from Settings into currentProgress. It then refreshes the icons, lock state, stars
 * and info panel, and the lock and star steps read currentProgress. playStage writes the mode,
 * color count and wheel name into Settings before handing over to the game controller, and
 * saveStars later reads those same values back. A locked color count unlocks for free once the
 * next lower count has stars; otherwise unlocking goes through a yes/no dialog and the store
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageMenuController : MonoBehaviour {
  public GameControllerScript gameController;
  public GameObject TapToPlayInfoPanel, StageCompletePanel;
  public GameObject[] colorButtons;
  GameMode currentStage;
  StageProgress currentProgress;

  /// <summary>
  /// Assigning a stage rebuilds every button immediately, so colorButtons must already be set up.
  /// </summary>
  public GameMode stageMode {
    set {
      currentStage = value;
      setUpButtonsForCurrentStage();
    }
    get {
      return currentStage;
    }
  }

  void setUpButtonsForCurrentStage() {
    string stageWheelName = "";
    // Maps each stage-menu mode to the theme name used as the Settings key and as a Resources
    // folder; a mode not listed leaves the name empty.
    switch (stageMode) {
      case GameMode.STAGEMENU_SWIRLY:
        stageWheelName = "Swirly";
        break;
      case GameMode.STAGEMENU_CIRCLE:
        stageWheelName = "Circle";
        break;
      case GameMode.STAGEMENU_TRIANGLE:
        stageWheelName = "Triangle";
        break;
      case GameMode.STAGEMENU_GEAR:
        stageWheelName = "Gear";
        break;
      case GameMode.STAGEMENU_SQUARE:
        stageWheelName = "Square";
        break;
      case GameMode.STAGEMENU_HEARTS:
        stageWheelName = "Hearts";
        break;
      case GameMode.STAGEMENU_LOLLIPOP:
        stageWheelName = "Lollipop";
        break;
      case GameMode.STAGEMENU_LEAVES:
        stageWheelName = "Leaves";
        break;
      case GameMode.STAGEMENU_PIZZA:
        stageWheelName = "Pizza";
        break;
      case GameMode.STAGEMENU_BIRTHDAY:
        stageWheelName = "Birthday";
        break;
      case GameMode.STAGEMENU_ANIMALS:
        stageWheelName = "Animals";
        break;
      case GameMode.STAGEMENU_PLANETS:
        stageWheelName = "Planets";
        break;
      case GameMode.STAGEMENU_SUMMERTIME:
        stageWheelName = "Summertime";
        break;
      case GameMode.STAGEMENU_BOYSLIFE:
        stageWheelName = "Boyslife";
        break;
      case GameMode.STAGEMENU_BACKSCHOOL:
        stageWheelName = "Backschool";
        break;
      case GameMode.STAGEMENU_HALLOWEEN:
        stageWheelName = "Halloween";
        break;
      case GameMode.STAGEMENU_CHRISTMAS:
        stageWheelName = "Christmas";
        break;

    }
    // Progress must be loaded first, because the lock and star steps below read currentProgress
    // rather than Settings.
    currentProgress = Settings.getStageProgressForName(stageWheelName);
    loadStageIconsForColors(stageWheelName);
    setUpLockedColors();
    readStarsForColors();
    displayInfoIfStageComplete(stageWheelName);
  }

  /// <summary>
  /// Exactly one of the two panels is left active.
  /// </summary>
  void displayInfoIfStageComplete(string wheelName) {
    if (Settings.isStageCompleted(wheelName)) {
      TapToPlayInfoPanel.SetActive(false);
      StageCompletePanel.SetActive(true);
    } else {
      TapToPlayInfoPanel.SetActive(true);
      StageCompletePanel.SetActive(false);
    }
  }

  /// <summary>
  /// Each button from 2 to 5 colors gets the star count stored for it in the loaded progress.
  /// </summary>
  void readStarsForColors() {
    // show the stars colors
    setStarsForColors(2, (int)currentProgress.stars2Colors);
    setStarsForColors(3, (int)currentProgress.stars3Colors);
    setStarsForColors(4, (int)currentProgress.stars4Colors);
    setStarsForColors(5, (int)currentProgress.stars5Colors);
  }

  /// <summary>
  /// Resets the button to three grey stars and the plain background. Any non-zero count then
  /// switches to the completed background and lights stars 1 through the count. For example, 2
  /// lights stars 1 and 2 and leaves 3 grey, while a count above 3 gets the completed background
  /// but no lit stars.
  /// </summary>
  void setStarsForColors(int whichColorsBTN, int howManyStars) {
    // rimetto tutte le stelle disabilitate
    getStarObject(getColorsObject(whichColorsBTN), 1).color = Constants.greyStars;
    getStarObject(getColorsObject(whichColorsBTN), 2).color = Constants.greyStars;
    getStarObject(getColorsObject(whichColorsBTN), 3).color = Constants.greyStars;

    // imposto il background normale
    getColorsObject(whichColorsBTN).GetComponent<Image>().sprite = Resources.Load("Sprites/StageMenuBTNBG", typeof(Sprite)) as Sprite;

    // se è stato iniziato imposto il background completato
    if (howManyStars != 0)
      getColorsObject(whichColorsBTN).GetComponent<Image>().sprite = Resources.Load("Sprites/StageMenuBTNBG_completed", typeof(Sprite)) as Sprite;

    // aggiungo le stelle
    switch (howManyStars) {
      case 1:
        getStarObject(getColorsObject(whichColorsBTN), 1).color = Constants.colorForActiveTab;
        break;
      case 2:
        getStarObject(getColorsObject(whichColorsBTN), 1).color = Constants.colorForActiveTab;
        getStarObject(getColorsObject(whichColorsBTN), 2).color = Constants.colorForActiveTab;
        break;
      case 3:
        getStarObject(getColorsObject(whichColorsBTN), 1).color = Constants.colorForActiveTab;
        getStarObject(getColorsObject(whichColorsBTN), 2).color = Constants.colorForActiveTab;
        getStarObject(getColorsObject(whichColorsBTN), 3).color = Constants.colorForActiveTab;
        break;
    }
  }

  /// <summary>
  /// Looks the button up by name, so 3 has to match a button named "3 colors".
  /// </summary>
  GameObject getColorsObject(int colorsNum) {
    return colorButtons[SwirlyUtils.findInArrayByName(this.colorButtons, colorsNum + " colors")];
  }
  Image getIconObject(GameObject forObject) { return forObject.transform.Find("Icon").GetComponent<Image>(); }
  GameObject getLockedIcon(GameObject forObject) { return forObject.transform.Find("Locked").gameObject; }
  /// <summary>
  /// Stars are children named "1" to "3" under the button's "stars" child.
  /// </summary>
  Image getStarObject(GameObject forObject, int whichStar) { return forObject.transform.Find("stars").transform.Find(whichStar.ToString()).GetComponent<Image>(); }

  /// <summary>
  /// Only the 3-, 4- and 5-color buttons are handled, so the 2-color button is never locked here.
  /// Each one is interactable, fully opaque and without its lock overlay exactly when its unlock
  /// flag is set.
  /// </summary>
  void setUpLockedColors() {
    GameObject btn3colors = getColorsObject(3);
    GameObject btn4colors = getColorsObject(4);
    GameObject btn5colors = getColorsObject(5);

    btn3colors.GetComponent<Button>().interactable = (bool) currentProgress.unlocked3colors;
    btn4colors.GetComponent<Button>().interactable = (bool) currentProgress.unlocked4colors;
    btn5colors.GetComponent<Button>().interactable = (bool) currentProgress.unlocked5colors;

    getIconObject(btn3colors).color = currentProgress.unlocked3colors ? Constants.colorFullAlpha : Constants.colorIconLocked;
    getIconObject(btn4colors).color = currentProgress.unlocked4colors ? Constants.colorFullAlpha : Constants.colorIconLocked;
    getIconObject(btn5colors).color = currentProgress.unlocked5colors ? Constants.colorFullAlpha : Constants.colorIconLocked;

    getLockedIcon(btn3colors).SetActive(!currentProgress.unlocked3colors);
    getLockedIcon(btn4colors).SetActive(!currentProgress.unlocked4colors);
    getLockedIcon(btn5colors).SetActive(!currentProgress.unlocked5colors);

    // For a count that is still locked, the FreeUnlock text on the lock overlay shows whether
    // UnlockPossible allows a free unlock.
    if (currentProgress.unlocked3colors == false) {
      if (UnlockPossible(3)) {
        setFreeInfo(btn3colors, true);
      } else {
        setFreeInfo(btn3colors, false);
      }
    }
    if (currentProgress.unlocked4colors == false) {
      if (UnlockPossible(4)) {
        setFreeInfo(btn4colors, true);
      } else {
        setFreeInfo(btn4colors, false);
      }
    }
    if (currentProgress.unlocked5colors == false) {
      if (UnlockPossible(5)) {
        setFreeInfo(btn5colors, true);
      } else {
        setFreeInfo(btn5colors, false);
      }
    }
  }

  void setFreeInfo(GameObject gameObj, bool setTo) {
    getLockedIcon(gameObj).transform.Find("FreeUnlock").GetComponent<Text>().enabled = setTo;
  }

  /// <summary>
  /// Icons load from Resources at PlayerThemes/Colors/&lt;stage&gt;/&lt;count&gt;, for example
  /// PlayerThemes/Colors/Pizza/3 for the Pizza stage's 3-color button; a missing asset leaves a
  /// null sprite.
  /// </summary>
  void loadStageIconsForColors(string stageName) {
    Image iconTwoColors = getIconObject(getColorsObject(2));
    Image iconThreeColors = getIconObject(getColorsObject(3));
    Image iconFourColors = getIconObject(getColorsObject(4));
    Image iconFiveColors = getIconObject(getColorsObject(5));

    iconTwoColors.sprite = Resources.Load("PlayerThemes/Colors/" + stageName + "/2", typeof(Sprite)) as Sprite;
    iconThreeColors.sprite = Resources.Load("PlayerThemes/Colors/" + stageName + "/3", typeof(Sprite)) as Sprite;
    iconFourColors.sprite = Resources.Load("PlayerThemes/Colors/" + stageName + "/4", typeof(Sprite)) as Sprite;
    iconFiveColors.sprite = Resources.Load("PlayerThemes/Colors/" + stageName + "/5", typeof(Sprite)) as Sprite;

  }

  /// <summary>
  /// Modes whose enum value lies from 5 to 9 inclusive get a random background from "1" to "18",
  /// since the integer Random.Range excludes its upper bound. Every other mode uses the theme name
  /// as its background key.
  /// </summary>
  string getRandomBackground(string currentWheelTheme) {
    int stageIndex = (int)stageMode;
    if (stageIndex >= 5 && stageIndex <= 9) {
      return UnityEngine.Random.Range(1, 19).ToString();
    }
    return currentWheelTheme;
  }

  #region StoryMode / GamePlay
  // For story mode, play the selected stage
  public void playStage(int forColors) {
    // This overload logs the screen and always asks for a new background.
    SwirlyUtils.RecordAnalyticsScreen("START PLAYING STORY " + currentStage + ": " + forColors + " colors");
    playStage(forColors, true);
  }
  // For story mode, play the selected stage
  public void playStage(int forColors, bool setNewBG) {
    // These are the Settings values saveStars reads later, so they are set before the game
    // restarts.
    Settings.currentGameMode = GameMode.STORYMODE;
    Settings.currentColorsNumber = forColors;

    string currentWheelTheme = Settings.getWheelNameForGameMode(currentStage);

    Settings.currentWheelName = currentWheelTheme;
    gameController.loadWheelTheme(forColors, currentWheelTheme);
    // With setNewBG false the current background stays, and the play is logged as a replay.
    if (setNewBG) {
      gameController.setBgForWheelTheme(getRandomBackground(currentWheelTheme));
    }
    gameController.RestartGameInStoryMode();

    // Log
    if (!setNewBG) {
      SwirlyUtils.RecordAnalyticsHit("PLAYMODE", "Restart", string.Format("Stage: {0} Colors: {1} IsReplay: TRUE", currentWheelTheme, forColors), 0);
    }
  }

  /// <summary>
  /// Stores the score under whatever wheel and color count the last playStage call wrote into
  /// Settings.
  /// </summary>
  public void saveStars(int currentScore) {
    Settings.setStarsForStage(Settings.currentWheelName, Settings.currentColorsNumber, currentScore);
  }
  #endregion

  #region UnlockColors
  /// <summary>
  /// A count unlocks for free once the count below it has a non-zero star count: 3 needs stars for
  /// 2, 4 needs stars for 3 and 5 needs stars for 4. Any other number returns false.
  /// </summary>
  bool UnlockPossible(int checkFinishedColors) {
    bool canUnlock = false;
    switch (checkFinishedColors) {
      case 3:
        if ((int)currentProgress.stars2Colors != 0)
          canUnlock = true;
        else
          canUnlock = false;
        break;
      case 4:
        if ((int)currentProgress.stars3Colors != 0)
          canUnlock = true;
        else
          canUnlock = false;
        break;
      case 5:
        if ((int)currentProgress.stars4Colors != 0)
          canUnlock = true;
        else
          canUnlock = false;
        break;
      default:
        canUnlock = false;
        break;
    }
    return canUnlock;
  }
  public void unlockColors(GameObject colorsNum) {
    // The count is the first character of the clicked object's name, so "4 colors" gives 4; a name
    // not starting with a digit makes Int32.Parse throw.
    int whichColors = Int32.Parse(colorsNum.name.Substring(0, 1));
    // A free unlock happens at once. Otherwise a yes/no dialog quotes the stage's price and
    // carries the count as its parameter back to ModalResult.
    if (UnlockPossible(whichColors)) {
      unlockColorsDoItNow(whichColors.ToString(), true);
    } else {
      // show a dialog to make the user buy the "unlock" from color button 
      gameController.modalDialog.ShowModalYesNo("UNLOCK_COLORS",
        ModalButtonsType.YESNO,
        string.Format(Translator.Get("CODE.LEVELUNLOCK.COLOR"), Settings.getStageColorsPrice(currentProgress.name)),
        ModalResult, whichColors.ToString());
    }
  }

  /// <summary>
  /// Closes the dialog on every answer, but unlocks only for the UNLOCK_COLORS dialog answered YES
  /// with a non-empty count.
  /// </summary>
  public void ModalResult(string id, string btn, string param = "2") {
    gameController.modalDialog.CloseModalYesNo();
    if (id == "UNLOCK_COLORS" && btn == "YES" && param != "") {
      unlockColorsDoItNow(param, false);
    }
  }

  /// <summary>
  /// A paid unlock hands the purchase to the store controller and redraws the lock state straight
  /// away. A free unlock writes to Settings and plays the unlock animation, which redraws
  /// afterwards.
  /// </summary>
  void unlockColorsDoItNow(string colorsNum, bool isFreeUnlock = false) {
    if (!isFreeUnlock) {
      gameController.StoreController.GetComponent<StoreController>().buyColorFromOutside(Settings.getWheelNameForGameMode(currentStage), Int32.Parse(colorsNum), getColorsObject(Int32.Parse(colorsNum)));
      // InApp Purchase
      setUpLockedColors();
    } else {
      Settings.unlockColors(Settings.getWheelNameForGameMode(currentStage), Int32.Parse(colorsNum));
      unlockAnimation(colorsNum);
    }
  }

  /// <summary>
  /// Finds the first descendant named "&lt;count&gt; colors" and uses its Locked overlay as the
  /// spot for the effect.
  /// </summary>
  void unlockAnimation(string colorsNum) {
    GameObject lockedForThisColor = null;
    foreach (Transform child in (gameObject.GetComponentsInChildren<Transform>())) {
      if (child.name == colorsNum + " colors") {
        lockedForThisColor = child.Find("Locked").gameObject;
        break;
      }
    }
    // The particle effect spawns half a unit to the left of the overlay, with the overlay's
    // rotation.
    GameObject explosion = Instantiate(gameController.prefabUnlockItem,
    new Vector3(lockedForThisColor.transform.position.x - .5f, lockedForThisColor.transform.position.y, lockedForThisColor.transform.position.z),
    lockedForThisColor.transform.transform.rotation);

    // The effect is enlarged by 0.7 and plays together with a sound and a vibration of 500 sent
    // through the game controller.
    explosion.GetComponent<ParticleSystem>().startSize += .7f;
    gameController.playAudio("game", "unlock_explosion", 1f);
    gameController.StartCoroutine_VibrateDevice(500);
    explosion.GetComponent<ParticleSystem>().Play();

    // Re-applies the lock visuals from currentProgress once the effect has started.
    setUpLockedColors();

  }
  #endregion
}
