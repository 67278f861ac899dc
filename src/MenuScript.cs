using UnityEngine;

/// <summary>
/// The Menu's Play button.
/// </summary>
public class MenuScript : MonoBehaviour {

	public void PlayButton() {
		Application.LoadLevel("Game");
	}
}
