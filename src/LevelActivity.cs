/*
 * Drives one level-select button. On Start it caches the Button, this object's Image, the first
 * child Text and the child Images named Locked and Icon, and takes the button's GameObject name as
 * the stage name. setUpLevelButton reads unlock and completion state from Settings, and
 * setSingleButton turns that state into interactability, a lock overlay, an icon tint, an idle
 * rotation tween and a completed sprite. Clicks go to unlockLevel, which either unlocks at once or
 * opens the shared modal; the modal's answer comes back through ModalResult to the paid path of
 * the string overload.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelActivity : MonoBehaviour {

    /// <summary>
    /// Assigned in the inspector; it supplies the modal dialog, store, unlock prefab, audio,
    /// vibration and menu navigation used below, so every unlock or enter path depends on it.
    /// </summary>
    public GameControllerScript gameController;

    Button currentButton;
    /// <summary>
    /// Copied from the button's GameObject name, so that name must be a stage name Settings
    /// understands; it stays null until Start runs, which setUpLevelButton checks for.
    /// </summary>
    string currentLevel;

    Image currentImage;
    Image currentLocked;
    Image currentIcon;
	Text currentTextLabel;

	void Start () {

        currentButton = this.GetComponent<Button>();
        currentLevel = currentButton.name;

        currentImage = this.GetComponent<Image>();
		currentTextLabel = this.GetComponentInChildren<Text>();
        // Only active Images are returned, and this object's own Image is among them; the last
        // match for each name wins, and a field stays null when nothing matches, which
        // setSingleButton checks before use.
        Image[] tempImages = this.GetComponentsInChildren<Image>();
        for (int idx = 0; idx < tempImages.Length; idx++)
        {
            Image tempIm = tempImages[idx];
            if (tempIm.name == "Locked")
            {
                currentLocked = tempIm;
            }
            else if (tempIm.name == "Icon")
            {
                currentIcon = tempIm;
            }
        }

        setUpLevelButton();

    }
	
    /// <summary>
    /// imageFileName carries the stage name, and FREEPLAY selects label coloring instead of the
    /// icon tween. Example: unlocked and not completed gives an interactable button, hidden lock,
    /// full-alpha icon and a looping rocking icon; completed also swaps the sprite, recolors the
    /// label and stops the rocking.
    /// </summary>
    void setSingleButton(string imageFileName, bool isUnlocked, bool isCompleted)
    {
        currentButton.interactable = isUnlocked;

        if (currentLocked != null)
        {
            // FreeUnlock is an optional Text under the lock overlay; it is shown only while the
            // preceding stage counts as completed, the same test unlockLevel uses to grant a free
            // unlock.
            Transform freeBtnForStage = currentLocked.transform.Find("FreeUnlock");
            Text freeUnlockBadge = null;
            if (freeBtnForStage != null) {
                freeUnlockBadge = freeBtnForStage.GetComponent<Text>();
            }
            currentLocked.gameObject.SetActive(!isUnlocked);

            if (freeUnlockBadge != null) {
                if (Settings.isStageCompleted(Settings.getPrecedingStageName(currentLevel))) {
                    freeUnlockBadge.enabled = true;
                } else {
                    freeUnlockBadge.enabled = false;

                }
            }
        }
        if (currentIcon != null)
        {
            if (isUnlocked)
            {
                currentIcon.color = Constants.colorFullAlpha;
            }
            else
            {
                currentIcon.color = Constants.colorIconLockedLess;
            }
        }
        if (isUnlocked)
        {
			if (imageFileName != "FREEPLAY")
            {
                if (!isCompleted && currentIcon != null)
                {
                    // The id is the prefix plus the icon's parent name, so each button owns one
                    // id; an existing tween under it is restarted instead of stacking another
                    // endless loop on every refresh.
                    if (!DOTween.IsTweening(Constants.TWEEN_IDS_INSTAGEMENU + currentIcon.transform.parent.name))
                    {
                        // Adds 90 degrees around the local Z axis over 0.45 s and yoyos back
                        // forever, giving a rocking motion that starts after 0.51 s.
                        currentIcon.transform.DORotate (new Vector3 (0, 0, 90), 0.45f, RotateMode.LocalAxisAdd)
                        .SetEase (Ease.InOutQuad)
                            .SetLoops (-1, LoopType.Yoyo)
                            .SetDelay (0.51f)
                            .SetId (Constants.TWEEN_IDS_INSTAGEMENU + currentIcon.transform.parent.name);
                    }
                    else
                    {
                        DOTween.Restart(Constants.TWEEN_IDS_INSTAGEMENU + currentIcon.transform.parent.name);
                    }
                }
			} else {
				// The label's first child is another Text that mirrors the label color, so both
				// change together.
				currentTextLabel.color = new Color32(0, 0, 0, 255);
				currentTextLabel.transform.GetChild(0).GetComponent<Text>().color = currentTextLabel.color;
			}
        }
        else
        {
			if (imageFileName == "FREEPLAY")
            {
				currentTextLabel.color = Constants.colorIconLockedLess;		
				currentTextLabel.transform.GetChild(0).GetComponent<Text>().color = currentTextLabel.color;
            }
            
        }

        // Runs after the branches above, so for a completed stage it overrides the label color
        // just set; Rewind puts the icon back at its starting rotation before Kill removes the
        // tween.
        if (isCompleted)
        {
            currentImage.sprite = Resources.Load("Sprites/menu_button_completed", typeof(Sprite)) as Sprite;
			currentTextLabel.color = Constants.colorForActiveTab;

            if (currentIcon != null)
            {
                DOTween.Rewind(Constants.TWEEN_IDS_INSTAGEMENU + currentIcon.transform.parent.name);
                DOTween.Kill(Constants.TWEEN_IDS_INSTAGEMENU + currentIcon.transform.parent.name);
            }
        }

    }

    /// <summary>
    /// Public so MainMenuController and unlockLevel can reapply the state; before Start has set
    /// currentLevel it does nothing.
    /// </summary>
    public void setUpLevelButton()
    {

        if (currentLevel != null)
        {

            setSingleButton(currentLevel, Settings.isStageUnlocked(currentLevel), Settings.isStageCompleted(currentLevel));

        }

    }

    /// <summary>
    /// Click handler that receives the clicked GameObject. A stage other than FREEPLAY opens for
    /// free when the local date falls in that stage's seasonal window or its preceding stage is
    /// completed; otherwise, and for FREEPLAY in every case, a yes/no modal shows the price and
    /// carries the stage name as its parameter.
    /// </summary>
    public void unlockLevel(UnityEngine.Object thisButton)
    {

        GameObject thisBtn = null;
        if (thisButton != null)
        {
            thisBtn = (GameObject) thisButton;
        }

		bool isFreeUnlock = false;
		if (thisBtn.name == "Halloween")
        {
            // This window crosses a month boundary, so it is split into two month and day tests
            // joined by or.
            if ((System.DateTime.Now.Month == 10 && System.DateTime.Now.Day >= 20) || (System.DateTime.Now.Month == 11 && System.DateTime.Now.Day < 2))
            {
				isFreeUnlock = true;
            }
        }

		if (thisBtn.name == "Summertime") {
            // The nested checks let only months 7 and 8 qualify.
            if (System.DateTime.Now.Month > 6)
            {
                if (System.DateTime.Now.Month < 9)
                {
					isFreeUnlock = true;
                }
            }
        }

		if (thisBtn.name == "Backschool") {
            if (System.DateTime.Now.Month == 9)
            {
                if (System.DateTime.Now.Day <= 10)
                {
					isFreeUnlock = true;
                }
            }
        }

		if (thisBtn.name == "Christmas")
        {
			// Free from Dec 18 through Dec 27 inclusive.
			if ((System.DateTime.Now.Month == 12 && System.DateTime.Now.Day >= 18) && (System.DateTime.Now.Month == 12 && System.DateTime.Now.Day < 28))
            {
				isFreeUnlock = true;
            }
        }

        if (thisBtn != null)
        {
            if (thisBtn.name != "FREEPLAY")
            {
                string precStageName = Settings.getPrecedingStageName(thisBtn.name);
                if (
                    isFreeUnlock ||
                    (Settings.isStageCompleted(precStageName))
					)
                {
                    unlockLevel(thisBtn.name, true);
                }
                else
                {
                    // The localized template gets the stage price in its first placeholder, and
                    // the stage name travels as the modal parameter so ModalResult knows which
                    // stage to buy.
                    gameController.modalDialog.ShowModalYesNo("UNLOCK_LEVEL", ModalButtonsType.YESNO, string.Format(Translator.Get("CODE.LEVELUNLOCK.STAGE"), Settings.getStagePrice(thisBtn.name)), ModalResult, thisBtn.name);
                }

            }
            else
            {
                gameController.modalDialog.ShowModalYesNo("UNLOCK_LEVEL", ModalButtonsType.YESNO, string.Format(Translator.Get("CODE.LEVELUNLOCK.FREEPLAY"), Settings.getStagePrice(thisBtn.name)), ModalResult, thisBtn.name);
            }
        }

    }

    /// <summary>
    /// Closes the dialog first, then acts only on YES for the UNLOCK_LEVEL id with a non-empty
    /// stage name, which goes to the paid path below.
    /// </summary>
    public void ModalResult(string id, string btn, string param = "")
    {
        gameController.modalDialog.CloseModalYesNo();
        if (id == "UNLOCK_LEVEL")
        {

            if (btn == ModalController.CLICK_YES)
            {
                if (param != "")
                {
                    unlockLevel(param, false);
                }
            }

        }
    }

    /// <summary>
    /// With isFreeUnlock false the purchase is handed to StoreController with this button's
    /// transform; with true the stage is marked unlocked in Settings and the unlock effect plays.
    /// The refresh afterwards shows whatever Settings reports at that moment.
    /// </summary>
    public void unlockLevel(string stageName, bool isFreeUnlock = false) {
        if (!isFreeUnlock)
        {
            gameController.StoreController.GetComponent<StoreController>().buyStageFromOutside(stageName, currentButton.transform);
        }
        else
        {
            Settings.unlockLevel(stageName);
            unlockAnimation();
        }
        setUpLevelButton();
    }

    /// <summary>
    /// Spawns the unlock particle prefab over the lock overlay for FREEPLAY and over the button for
    /// any other stage, then plays the unlock sound and a vibration of 500.
    /// </summary>
    void unlockAnimation() {
        GameObject clone = null;
        if (currentButton.name == "FREEPLAY")
        {
            clone = Instantiate(gameController.prefabUnlockItem, currentLocked.transform.position, currentLocked.transform.transform.rotation) as GameObject;
        } else
        {
            clone = Instantiate(gameController.prefabUnlockItem, currentButton.transform.position, currentButton.transform.transform.rotation) as GameObject;
        }

        gameController.playAudio("game", "unlock_explosion", 1f);
        gameController.StartCoroutine_VibrateDevice(500);

		clone.GetComponent<ParticleSystem>().Play();

    }

    /// <summary>
    /// Hides the level menu, then opens the stage menu for the GameMode that Settings maps from the
    /// given name.
    /// </summary>
    public void enterStage(string stageName) {

        gameController.hideLevelMenu(false);
        GameMode gameState = Settings.getGameStateForWheelName(stageName);
        gameController.showStageMenu(gameState);

    }

}
