/*
 * Loads the scene named splash as soon as this object wakes.
 */
using DG.Tweening;
using UnityEngine;

public class LoaderScript : MonoBehaviour {

	void Awake () {

		Application.LoadLevel("splash");

    }

}
