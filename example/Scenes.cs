/*
 * Builds the game's scenes as plain object trees and registers them in build order, so Splash,
 * Menu and Game get indices 0, 1 and 2. Each builder runs while SceneManager builds a scene, so
 * Awake waits until all its objects exist. Templates for columns, the game control and the sound
 * manager are built and then pulled out with Prefab, so only their instantiated copies take part
 * in play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's three scenes in build order, built from plain objects with the names, tags and
/// components the scripts look up. Sprites and clips are blank placeholders with names.
/// </summary>
public static class Scenes {

	/// <summary>
	/// White with alpha 0, which makes the logo and the game-over panel's parts fully transparent
	/// at the start.
	/// </summary>
	static readonly Color clear = new Color(1, 1, 1, 0);

	public static void Register() {
		// The registration order gives the indices that LoadLevel by number and loadedLevel use.
		SceneManager.Register("Splash", Splash);
		SceneManager.Register("Menu", Menu);
		SceneManager.Register("Game", Game);
	}

	public static void Splash() {
		Make("Logo Alchemist Blue", art: Art("logo", 4, 2)).GetComponent<SpriteRenderer>().color = clear;
		Make("Splash").AddComponent<InicialScript>().velocidadeFade = 1;
	}

	public static void Menu() {
		Make("PlayButton").AddComponent<MenuScript>();
	}

	public static void Game() {
		// With the stub's 480/800 aspect of 0.6, size 5 shows x from -3 to 3 and y from -5 to 5.
		Make("Main Camera", "MainCamera").AddComponent<Camera>().orthographicSize = 5;
		Make("Background", "Background", Art("background0", 6, 10));
		Make("Point", "Point", Art("point0", 0.5f, 0.5f), y: 3).AddComponent<Collider2D>();
		Make("PlatformTransparent", "PlatformTransparent", Art("platformTransparent", 1, 1));
		for (int i = 0; i < 3; i++) {
			Make("Cloud", art: Art("cloud", 1, 0.5f), y: 3 * i - 3).AddComponent<BackgroundScript>().velocityX = 0.5f;
		}
		Column(-2);
		ColumnSpawnScript spawn = Make("ColumnSpawn", y: -6).AddComponent<ColumnSpawnScript>();
		// Built at y -25 and then removed from the scene, so only the spawner's copies of this
		// column are in play.
		spawn.columnPrefab = SceneManager.Prefab(Column(-25));
		Make("DeadZone", y: 6).AddComponent<DeadZoneScript>();

		Make("ScoreInGame");
		Make("Score", parent: GameObject.Find("ScoreInGame")).AddComponent<Text>().text = "00";
		Make("PauseButton").AddComponent<Image>();
		GameObject panel = Make("GameOverPanel", "GameOver");
		foreach (string part in new[] { "Scores", "NewBestScore", "RetryButton", "HomeButton", "ShareButton", "NoAdsButton", "LeaderBoardButton" }) {
			Make(part, parent: panel).AddComponent<Image>().color = clear;
		}
		foreach (string part in new[] { "ScoreFinal", "BestScore", "GamesPlayed" }) {
			Make(part, parent: panel).AddComponent<Text>().color = clear;
		}

		// The scene is still being built, so Awake has not yet run on these templates when Prefab
		// removes them. It never runs on the templates; only the copies made by Instantiate get
		// it.
		LoaderGameScript loader = Make("Loader").AddComponent<LoaderGameScript>();
		GameControlScript control = Make("GameControl").AddComponent<GameControlScript>();
		control.clickSound = Clip("click");
		control.pauseSound = Clip("pause");
		control.gameOverSound = Clip("gameover");
		control.velocidadeFade = 2;
		control.backgroundSprites = Themes("background", 6, 10);
		control.platformsSprites = Themes("platform", 4, 0.5f);
		control.pointSprites = Themes("point", 0.5f, 0.5f);
		loader.gameControlScript = SceneManager.Prefab(control.gameObject);
		GameObject sound = Make("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManagerScript>();
		loader.soundManager = SceneManager.Prefab(sound);
	}

	// A platform pair with the point trigger between the platforms.
	static GameObject Column(float y) {
		GameObject column = Make("Column", y: y);
		ColumnScript script = column.AddComponent<ColumnScript>();
		script._velocityY = 1.5f;
		script._velocityX = 2;
		script.pointSound = Clip("point");
		// Each platform is 4 wide and 2.6 off centre, so the inner edges are at ±0.6, leaving a
		// gap of 1.2 around the column's trigger.
		Make("PlatformLeft", "PlayerChildLeft", Art("platform0", 4, 0.5f), column).transform.localPosition = new Vector2(-2.6f, 0);
		Make("PlatformRight", "PlayerChildRight", Art("platform0", 4, 0.5f), column).transform.localPosition = new Vector2(2.6f, 0);
		return column;
	}

	static GameObject Make(string name, string tag = "Untagged", Sprite art = null, GameObject parent = null, float y = 0) {
		GameObject made = new GameObject(name) { tag = tag };
		// The parent is set before localPosition, so y is measured from the parent.
		made.transform.parent = parent?.transform;
		made.transform.localPosition = new Vector2(0, y);
		if (art != null) made.AddComponent<SpriteRenderer>().sprite = art;
		return made;
	}

	static Sprite Art(string name, float width, float height) => new Sprite { name = name, size = new Vector2(width, height) };
	static Sprite[] Themes(string name, float width, float height) => Enumerable.Range(0, 3).Select(i => Art(name + i, width, height)).ToArray();
	static AudioClip Clip(string name) => new AudioClip { name = name };
}
