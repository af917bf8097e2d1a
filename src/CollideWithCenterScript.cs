/*
 * Deactivates any object whose 2D collider enters this trigger.
 */
using UnityEngine;
using G = GameControllerScript;

public class CollideWithCenterScript: MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D other) {
        other.gameObject.SetActive(false);
    }
}
