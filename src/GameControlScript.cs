using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using Soomla.Store.Example;
using Soomla.Store;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.IO;


/// <summary>
/// Persistent controller that lives across scene reloads and owns the score, theme, game-over
/// screen, ads and store buttons.
/// </summary>
public class GameControlScript : MonoBehaviour {


	//Sons
	public AudioClip clickSound;
	public AudioClip pauseSound;
	public AudioClip gameOverSound;

	//Intertitial Add
	InterstitialAd interstitial;


	//Singleton to avoid static
	public static GameControlScript instance;
	
	//Game Var
	private GameObject scoreFinal;
	private GameObject scoreText; 
	private GameObject objGameOver;
	private GameObject pauseButton;
	private GameObject bestScore;
	private GameObject newBestScore;

	//Contador de partidas jogardas
	private GameObject gamesPlayed;

	//Background
	private SpriteRenderer backgroundSpriteRenderer; 
	private SpriteRenderer pointSpriteRenderer;

	public Sprite[] backgroundSprites;
	public Sprite[] platformsSprites;
	public Sprite[] pointSprites;


	private GameObject objGameOverScore; 
	private GameObject objRetry;
	private GameObject objHome;
	private GameObject objShare;
	private GameObject objNoAds;
	private GameObject objLeader;



	/// <summary>
	/// Static so the fade state survives reloads; InitGame and HomeButton reset it.
	/// </summary>
	private static bool startGameOver;
	public float velocidadeFade;

	// Pause
	private bool pause = true;
	// Controle de temas do jogo
	private static int contTheme = 0;
	public static  int indexTheme = 0;


	// Score
	private int score;
	// Mutex pra ver se pode atualiza os pontos
	private bool restart;
	// Sair do jogo
	public static  bool goMainMenu;

	//Leaderboard
	private static int contInterSticial=0;
	private string leaderBoardID  = "LEADERBOARD_ID";


	//Main Method game
	private void InitGame() {




		// Each loaded scene has fresh objects, so every reference is looked up again here.
		pointSpriteRenderer = GameObject.FindWithTag("Point").GetComponent<SpriteRenderer>();	

		// Set before BackgroundSprite, which also needs pointSpriteRenderer to switch the theme.
		pointSpriteRenderer.sprite = pointSprites [indexTheme];
		//Atribui o tema atual

		//Background
		BackgroundSprite();


		//Go Vars
		scoreText = GameObject.Find("ScoreInGame");	
		pauseButton = GameObject.Find ("PauseButton");


		//Unlock
		pause = true;

		//Set Score to zero.
		score = 0;
		 //Image
		objGameOverScore =  GameObject.Find ("Scores");

		//Text
		scoreFinal = GameObject.Find("ScoreFinal");
		bestScore = GameObject.Find("BestScore");
		newBestScore = GameObject.Find("NewBestScore");
		gamesPlayed = GameObject.Find("GamesPlayed");




		//Game Over
		objGameOver = GameObject.FindWithTag("GameOver");
		// Cleared here; GameOver sets it, so PointScored counts no point after the game ends.
		restart = false;
		startGameOver = false;
		objRetry = GameObject.Find("RetryButton");
		objHome = GameObject.Find("HomeButton");
		objShare = GameObject.Find("ShareButton");
		objNoAds = GameObject.Find("NoAdsButton");
		objLeader = GameObject.Find("LeaderBoardButton");

		//Set Game Over hide
		newBestScore.SetActive (false);
		// The Find calls above must run before this, because GameObject.Find does not return
		// inactive objects.
		objGameOver.SetActive(false);

	}

	void Update() {
		
		//Sair do Jogo
		if( Input.GetKeyDown(KeyCode.Escape) ) {
			Application.Quit(); 
		}
	}

	//Fede in game over
	void FixedUpdate() {

		// Each call moves every game-over element part of the way toward opaque, giving an easing
		// fade-in.
		if( startGameOver) {
			objRetry.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(objRetry.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			objHome.GetComponent<UnityEngine.UI.Image>().color 	= Color.Lerp(objHome.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			objLeader.GetComponent<UnityEngine.UI.Image>().color 	= Color.Lerp(objLeader.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			objNoAds.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(objNoAds.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			objShare.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(objShare.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			objGameOverScore.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(objGameOverScore.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);
			newBestScore.GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(newBestScore.GetComponent<UnityEngine.UI.Image>().color , new Color (255,255,255,1), Time.deltaTime * velocidadeFade);

			scoreFinal.GetComponent<UnityEngine.UI.Text>().color = Color.Lerp (scoreFinal.GetComponent<UnityEngine.UI.Text>().color, new Color (255,255,255,1) , Time.deltaTime * velocidadeFade);
			bestScore.GetComponent<UnityEngine.UI.Text>().color = Color.Lerp (bestScore.GetComponent<UnityEngine.UI.Text>().color, new Color (255,255,255,1) , Time.deltaTime * velocidadeFade);
			gamesPlayed.GetComponent<UnityEngine.UI.Text>().color = Color.Lerp (gamesPlayed.GetComponent<UnityEngine.UI.Text>().color, new Color (255,255,255,1) , Time.deltaTime * velocidadeFade);
		}

	}

	private void BackgroundSprite() {
		//Pega o sprite do background, para mudar a sprite de acordo com o tema.
		backgroundSpriteRenderer = GameObject.FindWithTag("Background").GetComponent<SpriteRenderer>();
		//Atribui o tema atual
		backgroundSpriteRenderer.sprite = backgroundSprites[indexTheme];

		//troca o tema
		if( contTheme >= 2) {
			// May pick the same theme again; the background, point and platform arrays must all
			// have the same length.
			indexTheme 	= UnityEngine.Random.Range(0, backgroundSprites.Length);
			backgroundSpriteRenderer.sprite  = backgroundSprites[indexTheme];
			
			pointSpriteRenderer.sprite = pointSprites [indexTheme];

			contTheme = 0;
		}
	}

	//Inicializa novo evento quando carregar o ficheiro
	void OnLevelWasLoaded () {
		
		// Returning to the menu skips InitGame, because the menu scene lacks the gameplay objects
		// it looks up.
		if (goMainMenu) {

			goMainMenu = false;

		} else {

			InitGame ();
		
		}

	}
	
	//Nao destruir GameControlScript
	void Awake() {
		if(instance == null) {
			instance = this;
		} else {
			// A duplicate destroys itself, but execution continues, so it still runs InitGame and
			// requests an ad.
			if(instance != this) {
				Destroy(this.gameObject);
			}
		}
		
		// Keeps the first instance alive across scene loads; OnLevelWasLoaded then reinitialises
		// it.
		DontDestroyOnLoad(this.gameObject);

		InitGame();
		RequestInterstitial ();
	}


	// Buttons Events
	//Retry Game
	public void RetryButton() {

		SoundManagerScript.instance.PlaySingle (clickSound);
		// The reload takes effect after this call returns, so the increment below is seen by the
		// next InitGame.
		Application.LoadLevel (Application.loadedLevel );
			contTheme++;	
	}

	//Pega os pontos do jogador
	public void PointScored() {
		 
		//Caso aconteça GameOver não atualizar ponto
		if(restart) {
			return;
		}

		score++; 
		//Adiciona os pontos na cena, formatado de 0 a 99.
		if (score < 10) {
			scoreText.GetComponentInChildren<Text>().text = "0" + score;
		} else {
			scoreText.GetComponentInChildren<Text>().text = "" + score;
		}
	}


	//Add intertitial
	private void RequestInterstitial()
	{
		string adUnitId = "AD_UNIT_ID";
		
		// Initialize an InterstitialAd, releasing the one before it.
		if (this.interstitial != null) {
			this.interstitial.Destroy();
		}
		this.interstitial = new InterstitialAd(adUnitId);
		
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		
		this.interstitial.LoadAd(request);
		
	}

	public void GameOver() { 
		//GameOver, bloquear processamento POints
		restart = true;
		
		SoundManagerScript.instance.PlaySingle (gameOverSound);

		ColumnSpawnScript.current.StopSpawn ();

		//Esconde botao de pause.
		pauseButton.SetActive (false);

		//Atribui na tela os pontos finais do jogador.
		if (score < 10) {
			scoreFinal.GetComponent<Text>().text = "0" + score;
		} else {
			scoreFinal.GetComponent<Text>().text = "" + score;
		}

		//Controle do Score e Best Score.
		BestScore();

		GamesPlayed ();
		AchievementsCheck ();

		//Posiciona as imagens e texturar
		objGameOverScore.transform.position = Camera.main.ViewportToScreenPoint( new Vector2(0.5f, 0.7f));
		
		scoreText.SetActive (false);
		//Aparece todo o shipote da tela GameOver( Retry, Scores, Score, Line, BestScore ).
		objGameOver.SetActive(true);
		startGameOver = true;

		// With the count at 10 it resets to 0, so an ad is offered on games 10, 20, and so on.
		contInterSticial++;

		if (contInterSticial >= 10) {
			contInterSticial = 0;

			//Soomla
			int count = StoreInventory.GetItemBalance( SoomlaScript.NO_AD.ItemId ); 
			// A bought NO_AD item ends the method before the ad and before a new request is made.
			if( count > 0) {
				return;
			}

			if(interstitial.IsLoaded()) {
						interstitial.Show();
			}
			// An interstitial object is shown only once, so a new one is requested for the next
			// time.
			RequestInterstitial ();
		}
	}

	private void AchievementsCheck() {

		// The thresholds are independent, so a score of 60 reports the first three achievements
		// again every game.
		if(score >= 15) {
			Social.ReportProgress("ACHIEVEMENT_ID_1", 100, (bool success) => {});
		}

		if(score >= 35) {
			Social.ReportProgress("ACHIEVEMENT_ID_2", 100, (bool success) => {});
		}

		if(score >= 60) {
			Social.ReportProgress("ACHIEVEMENT_ID_3", 100, (bool success) => {});
		}

		if(score >= 120) {
			Social.ReportProgress("ACHIEVEMENT_ID_4", 100, (bool success) => {});
		}


		// Read after GamesPlayed has already counted this game.
		if(PlayerPrefs.GetInt("GamesPlayed") >= 1000) {
			Social.ReportProgress("ACHIEVEMENT_ID_5", 100, (bool success) => {});
		}

	}


	//Jogos jogadas
	private void GamesPlayed() {

		//Ganha mais uma partida jogada.
		PlayerPrefs.SetInt ("GamesPlayed", (PlayerPrefs.GetInt ("GamesPlayed") + 1));

		//Atribui na tela a quantidade de partidas jogadas.
		if (PlayerPrefs.GetInt ("GamesPlayed") < 10) {
			gamesPlayed.GetComponent<Text> ().text = "0" + PlayerPrefs.GetInt ("GamesPlayed");
		} else {
			gamesPlayed.GetComponent<Text> ().text = "" + PlayerPrefs.GetInt ("GamesPlayed");
		}
	}


	//Bost Score
	private void BestScore()
	{



		//Se o placar do jogador for maior que o recordistas, atualiza o recorde e atribui na tela.
		if (score  > PlayerPrefs.GetInt("BestScore")) {
			PlayerPrefs.SetInt("BestScore", score);
			//Aparece o texto de novo recorde, newbestscore, enviar ao leaderboard
			newBestScore.SetActive(true);

			// Only a new local best is sent to the leaderboard.
			Social.ReportScore(score, leaderBoardID, (bool success) => {});
		}


		//Atribui na tela a pontuaçã final
		if (PlayerPrefs.GetInt("BestScore") < 10) {
			bestScore.GetComponent<Text>().text = "0" + PlayerPrefs.GetInt("BestScore");
		} else {
			bestScore.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("BestScore");
		}
	}

	//Resume and Pause the game.
	public void PauseGameButton()
	{	
		
		//Pause
		if (pause) { 

			SoundManagerScript.instance.PlaySingle (pauseSound);
			Time.timeScale = 0; 
			pause = false;
		
		} else { 

			SoundManagerScript.instance.PlaySingle (pauseSound);
			Time.timeScale = 1; 
			pause = true;

		} 
	}	
	
	public void HomeButton() {

		startGameOver = false;
		// Tells OnLevelWasLoaded to skip InitGame once for the menu scene.
		goMainMenu = true;
		SoundManagerScript.instance.PlaySingle (clickSound);
		Application.LoadLevel ("Menu");
	}	
	
	public void ShareButton() {

		SoundManagerScript.instance.PlaySingle (clickSound);
		StartCoroutine ("ShareScreen");
	}

	IEnumerator ShareScreen() {
		// The screen is read once the frame has been rendered.
		yield return new WaitForEndOfFrame ();
		

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// ReadPixels copies from the active render target, which at the end of the frame holds the
		// screen as drawn.
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		
		byte[] imgBytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);

	
		string path = "/mnt/sdcard/DCIM/Camera/";
		// The timestamp name gives a new file each second; a second share in the same second
		// overwrites it.
		string img = System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
		string fileName = Path.Combine(path, img);

		if(!Directory.Exists(path)){
			Directory.CreateDirectory(path);
		}

		File.WriteAllBytes(fileName, imgBytes);

		AndroidJavaClass jclass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject jo = jclass.CallStatic<AndroidJavaObject>("parse", "file://" + fileName);
		

		AndroidJavaClass shareIntentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		
		intentObject.Call<AndroidJavaObject>("setAction", shareIntentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("putExtra", shareIntentClass.GetStatic<string>("EXTRA_STREAM"), jo);
		intentObject.Call<AndroidJavaObject>("setType", "image/png");
		
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", shareIntentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share"));
		// The broadcast has the media scanner index the new file so it shows in the gallery.
		AndroidJavaObject scanIntent = new AndroidJavaObject("android.content.Intent", new object[]{"android.intent.action.MEDIA_SCANNER_SCAN_FILE", jclass.CallStatic<AndroidJavaObject>("parse", "file://" + fileName)});
		currentActivity.Call("sendBroadcast", scanIntent);
	} 


	public void LeaderBoardButton() {
		SoundManagerScript.instance.PlaySingle (clickSound);
		//Aparecer HighScores do GooglePlay
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderBoardID);
	}

	public void NoAdsButton() {

		SoundManagerScript.instance.PlaySingle (clickSound);

		StoreInventory.BuyItem (SoomlaScript.NO_AD.ItemId);

	}
}
