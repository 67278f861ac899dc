/*
 * Shows the splash screen. Awake activates the Play Games platform so that Start can authenticate
 * through Social. The logo then fades toward opaque white, and the Menu scene loads once
 * Time.time, counted from app start, passes 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;


public class InicialScript : MonoBehaviour {





	private GameObject objLogo;
	public float velocidadeFade;
	
	void Awake() {
		
		PlayGamesPlatform.Activate();
		
	}	
	
	// Use this for initialization
	void Start () { 
		
		
		
		objLogo = GameObject.Find ("Logo Alchemist Blue");	
		
		
		Social.localUser.Authenticate((bool success) => {
		});
		
	}
	
	void FixedUpdate() {
		objLogo.GetComponent<SpriteRenderer>().color = Color.Lerp(objLogo.GetComponent<SpriteRenderer>().color , new Color (1,1,1,1), Time.deltaTime * velocidadeFade);

		
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Time.time > 3.0f) {
			Application.LoadLevel("Menu");
		}
		
	}
}
