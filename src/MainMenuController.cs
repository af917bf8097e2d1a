/*
 * Runs the two-page level-select menu in Page1 and Page2, each laid out as three row children.
 * setUpLevelsStatusIcons walks pages, rows and buttons to refresh each LevelActivity, and
 * stopStagesAnimations pauses their idle tweens through the same id prefix LevelActivity uses.
 * NextLevelsPage and PreviousLevelsPage swap pages with staggered DOTween slides, and
 * SetInitialPositions runs when the outgoing slide ends to flip which page is active and reset the
 * hidden page's rows. When its starting page is not active, each page method calls the other one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {

	public GameObject Page1;
	public GameObject Page2;

    /*-----------------------------------------------------------
    * Function setUpLevelsStatusIcons;
    * @brief sets the level buttons states (locked, next, completed) icons etc.
    * @param none
    * @return none
    *///------------------------------------------------------
    public void setUpLevelsStatusIcons()
    {
        // Only direct children named Page1 or Page2 are scanned, to exactly page, row and button
        // depth; a LevelActivity nested deeper or outside those pages is not refreshed.
        foreach (Transform levelPage in this.transform)
        {
            if (levelPage.name == "Page1" || levelPage.name == "Page2")
            {
                foreach (Transform levelRows in levelPage.transform)
                {
                    foreach (Transform levelButton in levelRows.transform)
                    {
                        LevelActivity thisLevel = levelButton.GetComponent<LevelActivity>();
                        if (thisLevel != null)
                        {
                            thisLevel.setUpLevelButton();
                        }

                    }
                }
            }
        }
    }

    /*-----------------------------------------------------------
    * Function stopStagesAnimations;
    * @brief pauses the animations in the level buttons (idle)
    * @param none
    * @return none
    *///------------------------------------------------------
    public void stopStagesAnimations()
    {
        // Looks at every active descendant, so buttons nested under pages and rows are reached.
        foreach (Transform levelButton in this.GetComponentsInChildren<Transform>())
        {
            if (levelButton.name != "FREEPLAY")
            {
                LevelActivity thisLevel = levelButton.GetComponent<LevelActivity>();
                if (thisLevel != null)
                {
                    // The id is the prefix plus this button's name, which equals LevelActivity's
                    // id when Icon is a direct child of the button; Pause keeps the tween so
                    // LevelActivity can Restart it later.
                    DOTween.Pause(Constants.TWEEN_IDS_INSTAGEMENU + thisLevel.name);
                }
            }
        }
    }

	/// <summary>
	/// Completion step of a page slide: shows the incoming page, hides the outgoing one and snaps
	/// its first three children back to local x 0 with zero-length tweens, undoing the 750 unit
	/// slide so the page is ready for the next swap.
	/// </summary>
	public void SetInitialPositions (Transform goToActive, Transform goToInactive) {

		goToActive.gameObject.SetActive(true);

		goToInactive.gameObject.SetActive(false);

		Transform RowPrevious = goToInactive.GetChild (0).transform;
		RowPrevious.DOLocalMoveX (0, 0);

		Transform RowCurrent = goToInactive.GetChild (1).transform;
		RowCurrent.DOLocalMoveX (0, 0);

		Transform RowNext = goToInactive.GetChild (2).transform;
		RowNext.DOLocalMoveX (0, 0);

	}

	public void NextLevelsPage () {

		((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).playAudio("game", "swipe", 1f);

		// Page1 rows leave to the right with delays 0, 0.25 and 0.5 s; the last ends at 0.5 + 0.25
		// = 0.75 s, when SetInitialPositions activates Page2. Page2 rows use From, so they jump to
		// local x -750 and return to their resting x with delays 0.75, 1 and 1.25 s.
		if (Page1.activeSelf) {

			Transform RowPrevious = Page1.transform.GetChild (0).transform;
			// DOKill(true) completes any running tween before removing it, so a quick second swipe
			// first finishes the earlier slide and the new tween starts from its end position.
			RowPrevious.DOKill (true);
			RowPrevious.DOLocalMoveX (750, 0.5f).SetEase(Ease.InBack);

			Transform RowCurrent = Page1.transform.GetChild (1).transform;
			RowCurrent.DOKill (true);
			RowCurrent.DOLocalMoveX (750, 0.5f).SetDelay (0.25f).SetEase(Ease.InBack);

			Transform RowNext = Page1.transform.GetChild (2).transform;
			RowNext.DOKill (true);
			RowNext.DOLocalMoveX (750, 0.25f).SetDelay (0.5f).SetEase (Ease.InBack).OnComplete (() => {
				SetInitialPositions (Page2.transform, Page1.transform);
			});

			RowPrevious = Page2.transform.GetChild (0).transform;
			RowPrevious.DOKill (true);
			RowPrevious.DOLocalMoveX (-750, 0.5f).From().SetDelay (0.75f).SetEase(Ease.OutBack);

			RowCurrent = Page2.transform.GetChild (1).transform;
			RowCurrent.DOKill (true);
			RowCurrent.DOLocalMoveX (-750, 0.5f).From().SetDelay (1f).SetEase(Ease.OutBack);

			RowNext = Page2.transform.GetChild (2).transform;
			RowNext.DOKill (true);
			RowNext.DOLocalMoveX (-750, 0.5f).From().SetDelay (1.25f).SetEase(Ease.OutBack);

		} else {
			PreviousLevelsPage ();
		}

	}

	public void PreviousLevelsPage () {

		((GameControllerScript)FindObjectOfType(typeof(GameControllerScript))).playAudio("game", "swipe", 1f);

		// Mirrors NextLevelsPage in the other direction. Here the last outgoing row lasts 0.5 s,
		// so the swap happens at 1 s, while Page1's incoming rows are scheduled at 0.5, 0.75 and 1
		// s.
		if (Page2.activeSelf) {

			Transform RowPrevious = Page2.transform.GetChild (0).transform;
			RowPrevious.DOKill (true);
			RowPrevious.DOLocalMoveX (-750, 0.5f).SetEase(Ease.InBack);

			Transform RowCurrent = Page2.transform.GetChild (1).transform;
			RowCurrent.DOKill (true);
			RowCurrent.DOLocalMoveX (-750, 0.5f).SetDelay (0.25f).SetEase (Ease.InBack);

			Transform RowNext = Page2.transform.GetChild (2).transform;
			RowNext.DOKill (true);
			RowNext.DOLocalMoveX (-750, 0.5f).SetDelay (0.5f).SetEase (Ease.InBack).OnComplete (() => {
				SetInitialPositions (Page1.transform, Page2.transform);
			});

			RowPrevious = Page1.transform.GetChild (0).transform;
			RowPrevious.DOKill (true);
			RowPrevious.DOLocalMoveX (750, 0.5f).From().SetDelay (0.5f).SetEase(Ease.OutBack);

			RowCurrent = Page1.transform.GetChild (1).transform;
			RowCurrent.DOKill (true);
			RowCurrent.DOLocalMoveX (750, 0.5f).From().SetDelay (0.75f).SetEase(Ease.OutBack);

			RowNext = Page1.transform.GetChild (2).transform;
			RowNext.DOKill (true);
			RowNext.DOLocalMoveX (750, 0.5f).From().SetDelay (1f).SetEase(Ease.OutBack);

		} else {
			NextLevelsPage ();
		}
	}


}
