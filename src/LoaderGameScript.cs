/*
 * Creates the game controller and sound manager prefabs only when their singletons are missing, so
 * reloading a scene adds no duplicates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoaderGameScript : MonoBehaviour {



    public GameObject gameControlScript;
    public GameObject soundManager;

    // Use this for initialization
    void Awake() { 
		
		if(GameControlScript.instance == null) {
            Instantiate(gameControlScript);
		}

        if (SoundManagerScript.instance == null)
        {
            Instantiate(soundManager);
        }
    }
	
}
