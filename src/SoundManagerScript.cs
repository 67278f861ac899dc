using UnityEngine;

/// <summary>
/// Persistent sound player kept across scene loads, like GameControlScript; plays the game's effects
/// through the AudioSource on its object.
/// </summary>
public class SoundManagerScript : MonoBehaviour {


	//Singleton to avoid static
	public static SoundManagerScript instance;

	private AudioSource efxSource;

	void Awake() {
		if(instance == null) {
			instance = this;
		} else {
			if(instance != this) {
				Destroy(this.gameObject);
			}
		}

		DontDestroyOnLoad(this.gameObject);
		efxSource = GetComponent<AudioSource>();
	}

	public void PlaySingle(AudioClip clip) {
		efxSource.clip = clip;
		efxSource.Play();
	}
}
