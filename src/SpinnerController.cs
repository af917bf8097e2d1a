/*
 * Shows and hides a fading overlay whose visibility drives the game controller's pause flag.
 * ShowSpinner activates the object, fades it in and starts a 20-second timer that reveals an abort
 * button. HideSpinner fades the overlay out and then calls CloseSpinner, or calls it at once when
 * the object is already inactive. CloseSpinner hides the abort button, clears visibility,
 * deactivates the object and stops the timer, and the abort button itself just calls HideSpinner.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerController : MonoBehaviour {
  public GameControllerScript gameController;
  public GameObject AbortBTN;
  /// <summary>
  /// Backing field for isSpinnerVisible; write through the property so the pause flag stays in
  /// step.
  /// </summary>
  bool isThisSpinnerVisible = false;
  IEnumerator AbortBtnCoroutine;

  public void ShowSpinner(bool spinUntilFinishedAction) {
    gameObject.SetActive(true);
    isSpinnerVisible = true;

    // Keeps the Image's RGB but forces alpha to 150, so the fade-in below ends at that alpha
    // rather than at whatever value the Image was left at.
    Color32 targetColor = gameObject.GetComponent<Image>().color;
    gameObject.GetComponent<Image>().color = new Color32(targetColor.r, targetColor.g, targetColor.b, 150);

    // From() makes this tween and the child's tween start at zero and run up to the values just
    // set.
    gameObject.GetComponent<Image>().DOFade(0f, .3f).From();
    gameObject.transform.GetChild(0).GetComponent<CanvasGroup>().alpha = 1f;
    gameObject.transform.GetChild(0).GetComponent<CanvasGroup>().DOFade(0f, .5f).From();
    AbortBtnCoroutine = WaitForAbortButton(20f);
    StartCoroutine(AbortBtnCoroutine);
  }

  private IEnumerator WaitForAbortButton(float forHowLong) {
    yield return new WaitForSeconds(forHowLong);
    AbortBTN.SetActive(true);
  }

  public void HideSpinner() {
    SwirlyUtils.MyLogger(" HIDESPINNER()");
    if (gameObject.activeSelf) {
      SwirlyUtils.MyLogger(" HIDESPINNER() IN IF");
      gameObject.GetComponent<Image>().DOFade(0f, .5f);
      // CloseSpinner waits for the child fade; the background fade is the same length.
      gameObject.transform.GetChild(0).GetComponent<CanvasGroup>().DOFade(0f, .5f).OnComplete(CloseSpinner);
    } else {
      SwirlyUtils.MyLogger(" HIDESPINNER() OUT IF");
      // When the object is inactive no fade can run, so it closes straight away.
      CloseSpinner();
    }
  }

  private void CloseSpinner() {
    SwirlyUtils.MyLogger(" CLOSESPINNER()");
    AbortBTN.SetActive(false);
    SwirlyUtils.MyLogger(" CLOSESPINNER AbortDeactivated()");
    isSpinnerVisible = false;
    SwirlyUtils.MyLogger(" CLOSESPINNER SET ALL TO FFALSE()");
    gameObject.SetActive(false);

    if (AbortBtnCoroutine != null) {
      SwirlyUtils.MyLogger(" CLOSESPINNER not null try to stop()");
      StopCoroutine(AbortBtnCoroutine);
      SwirlyUtils.MyLogger("CLLOSESPINNER not null stoped()");
    }
  }

  /// <summary>
  /// Showing always pauses the game; hiding leaves the pause flag to
  /// gameController.isAnyPausingPaused.
  /// </summary>
  public bool isSpinnerVisible {
    set {
      isThisSpinnerVisible = value;
      if (value == false) {
        gameController.isGamePaused = gameController.isAnyPausingPaused();
      } else {
        gameController.isGamePaused = true;
      }
    }
    get {
      return isThisSpinnerVisible;
    }
  }

  #region Event Handlers

  public void OnAbortBTNClick() {
    HideSpinner();
  }
  #endregion
}
