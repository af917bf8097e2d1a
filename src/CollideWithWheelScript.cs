/*
 * Scores or ends the game when a ball enters this trigger. While the game is not paused, a
 * matching tag calls increaseScore and any other tag calls GameOver. The ball is then retagged
 * "DoNotTriggerAgain" so it counts only once.
 */
using UnityEngine;
using G = GameControllerScript;

public class CollideWithWheelScript: MonoBehaviour {

	GameControllerScript gameController= null;

	void Start () {
		GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
		if (gameControllerObject != null) {
			gameController = gameControllerObject.GetComponent<G> ();
		}
	}
	
	private void OnTriggerEnter2D(Collider2D other)
	{
		if (gameController.isGamePaused) {
			return;
		}

		if (other.tag == "DoNotTriggerAgain") {
			return;
		}

		if (other.tag == gameObject.tag) {
			gameController.increaseScore (other.tag);
		} else {
			gameController.GameOver (true,true,false);
		}

		other.tag = "DoNotTriggerAgain";
	}
}
