using UnityEngine;

/// <summary>
/// The kill zone the ball must not touch: touching it ends the game.
/// </summary>
public class DeadZoneScript : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
		ColumnScript.isDead = true;
		GameControlScript.instance.GameOver();
	}
}
