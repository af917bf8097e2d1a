using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Picks a random background and a seasonal hat, then loads the game scene and removes itself.
/// </summary>
public class SplashScreenLoader : MonoBehaviour {

  // Questo codice viene anche replicato su MenuController per
  // il back dallo storemenù
  public SpriteRenderer splashBackGroundSprite;
  public GameObject SantaHat;
  void Awake() {
    // initializes DOTWEEN
    DOTween.Init(true, true, LogBehaviour.ErrorsOnly).SetCapacity(50, 2);

    // Integer Range excludes the maximum, so this picks one of Backgrounds/1 to Backgrounds/18.
    int whichIndex = UnityEngine.Random.Range(1, 19);
    splashBackGroundSprite.sprite = Resources.Load("Backgrounds/" + whichIndex, typeof(Sprite)) as Sprite;
    // Hat shows only from 18 to 27 December inclusive, by local device time.
    if (DateTime.Now.Month == 12) {
      if (DateTime.Now.Day >= 18) {
        if (DateTime.Now.Month == 12) {
          if (DateTime.Now.Day < 28) {
            SantaHat.SetActive(true);
          }
        }
      }
    }

  }

  // Use this for initialization
  void Start() {
    StartCoroutine(LoadMainLevel());
  }

  IEnumerator LoadMainLevel() {

    // this so the splash screen will not be destroyed when we load the new scene
    DontDestroyOnLoad(gameObject);

    // wait for next frame to make sure the scene is set to "IsReady" so no lagging is happened
    yield return null;

    // here I used the default scene loading, you can use the async loading if you want
    Application.LoadLevel("game");

    // Yields one bool value, which Unity treats as a one-frame wait.
    yield return Application.isLoadingLevel;

    Destroy(gameObject);
  }
}
