/*
 * Drives the game end to end as a player would. Each test starts the app with `Start` or
 * `StartGame` and then feeds `Host` text commands such as "wait", "tap", "hold", "point", "die"
 * and "back", which run in order. It then inspects the scene, the shown texts, and the calls
 * recorded by `Social`, `InterstitialAd`, `StoreInventory`, `AndroidJavaObject` and
 * `PlayGamesPlatform`. `Start` must run before `Do`, because `Start` wipes the state left by the
 * previous test.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using Soomla.Store;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the player can do in the game, driven through the example's scenes, frames and commands.
/// </summary>
public class GameTests {

	// A new app start on a clean device: the game's statics as loaded, nothing saved, the Splash scene.
	static void Start(params string[] commands) {
		// Every static field of every type in the game's assembly is visited, so singletons such
		// as `GameControlScript.instance` and counters kept across scenes begin empty in each
		// test.
		foreach (FieldInfo f in typeof(GameControlScript).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))) {
			// Readonly and constant fields are left as they are, since constants cannot be written
			// through reflection.
			if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
		}
		// With no saved prefs or store balances, a test starts with no best score, no games played
		// and no NO_AD owned.
		PlayerPrefs.DeleteAll();
		StoreInventory.balances.Clear();
		Host.Start();
		Do(commands);
	}

	/// <summary>
	/// The splash opens the menu about three seconds in, so waiting 3.1 seconds makes "tap play"
	/// land on the menu.
	/// </summary>
	static void StartGame(params string[] commands) { Start(new[] { "wait 3.1", "tap play" }.Concat(commands).ToArray()); }
	static void Do(params string[] commands) { foreach (string c in commands) Host.Do(c); }
	/// <summary>
	/// Each game is a death followed by a retry, so Games(2) yields "die", "tap retry", "die", "tap
	/// retry".
	/// </summary>
	static string[] Games(int count) => Enumerable.Repeat(new[] { "die", "tap retry" }, count).SelectMany(g => g).ToArray();
	/// <summary>
	/// Reads the first `Text` on the named object or its children, and throws if no such object
	/// exists.
	/// </summary>
	static string Shown(string name) => GameObject.Find(name).GetComponentInChildren<Text>().text;
	/// <summary>
	/// Null until the sound manager has played anything.
	/// </summary>
	static string LastSound => SoundManagerScript.instance.GetComponent<AudioSource>().lastPlayed?.name;
	/// <summary>
	/// Tests treat the first result as the column the player moves and the rest as the spawner's
	/// pool.
	/// </summary>
	static ColumnScript[] Columns => Object.FindObjectsOfType<ColumnScript>();

	[Fact]
	public void SplashSignsInFadesInTheLogoAndOpensTheMenuAfterThreeSeconds() {
		// Both flags are cleared first, so the assertion below proves the splash itself activated
		// the platform and asked to authenticate.
		PlayGamesPlatform.Instance.activated = false;
		Social.localUser.authenticateAsked = false;
		Start("wait 1");
		Assert.True(PlayGamesPlatform.Instance.activated && Social.localUser.authenticateAsked);
		Assert.InRange(GameObject.Find("Logo Alchemist Blue").GetComponent<SpriteRenderer>().color.a, 0.2f, 0.99f);
		// At 1 + 1.8 = 2.8 seconds the splash is still shown, and 0.3 seconds later, at 3.1, the
		// menu has loaded.
		Do("wait 1.8");
		Assert.Equal("Splash", Application.loadedLevelName);
		Do("wait 0.3");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheGameSceneKeepsOneControllerAndOneSoundManagerWhenReloaded() {
		StartGame();
		GameControlScript control = GameControlScript.instance;
		// The ad count is taken after the first game scene, so a reload that loaded another ad
		// would change it.
		int adsLoaded = InterstitialAd.loads;
		Do(Games(1));
		Assert.Same(control, Assert.Single(Object.FindObjectsOfType<GameControlScript>()));
		Assert.Single(Object.FindObjectsOfType<SoundManagerScript>());
		Assert.Equal(adsLoaded, InterstitialAd.loads);
	}

	[Fact]
	public void PlayOpensTheGameWithAFreshScoreAndNoGameOver() {
		StartGame();
		Assert.Equal(("Game", "00"), (Application.loadedLevelName, Shown("ScoreInGame")));
		Assert.Null(GameObject.FindWithTag("GameOver"));
	}

	[Fact]
	public void DecorationsStartSmallDriftAndReappearAtAnEdge() {
		StartGame("wait 0.02");
		BackgroundScript[] clouds = Object.FindObjectsOfType<BackgroundScript>();
		Assert.All(clouds, c => Assert.InRange(c.transform.localScale.x, 0.2f, 0.4f));
		Transform cloud = clouds[0].transform;
		cloud.position = new Vector2(0, cloud.position.y);
		Do("wait 0.02");
		// A cloud moved 0.01 in 0.02 seconds, which is a drift of 0.5 units per second.
		Assert.Equal(0.01, Mathf.Abs(cloud.position.x), 4);
		cloud.position = new Vector2(100, cloud.position.y);
		Do("wait 0.02");
		// The camera's half width 3, half the transparent platform 0.5 and an offset of 0 to 5.
		Assert.InRange(Mathf.Abs(cloud.position.x), 3.5f, 8.5f);
		Assert.InRange(cloud.localScale.x, 0.2f, 0.6f);
	}

	[Fact]
	public void ColumnsRiseAndAHeldHalfMovesThemWithinTheCameraUntilDeath() {
		StartGame("wait 0.02");
		Transform column = Columns[0].transform;
		float y = column.position.y;
		Do("wait 0.2");
		// A rise of 0.3 in 0.2 seconds is 1.5 units per second.
		Assert.Equal(y + 0.3, column.position.y, 3);
		Do("hold right 0.2");
		Assert.True(column.position.x > 0.2f);
		Do("hold left 0.4");
		Assert.True(column.position.x < -0.2f);
		// The camera's half width 3, half a platform 2, less the left platform's offset 2.6 and the margin 0.1.
		Do("hold right 3");
		// Holding right for 3 seconds would carry the column well past the limit, so it must stop
		// at 3 + 2 − 2.6 − 0.1 = 2.3.
		Assert.Equal(2.3, column.position.x, 3);
		Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(0, 400) } };
		Do("wait 0.2");
		// Touches are emptied again so that the later hold is read on its own.
		Input.touches = new Touch[0];
		Do("die", "hold left 0.2");
		// After death a hold no longer moves the column, so it stays at 2.3.
		Assert.Equal(2.3, column.position.x, 3);
		Sprite themed = GameControlScript.instance.platformsSprites[GameControlScript.indexTheme];
		Assert.All(column.GetComponentsInChildren<SpriteRenderer>(), p => Assert.Same(themed, p.sprite));
	}

	[Fact]
	public void TheSpawnerPlacesItsPoolInTurnUntilStopped() {
		StartGame("wait 0.02");
		Transform[] pool = Columns.Skip(1).Select(c => c.transform).ToArray();
		// Besides the held column there are exactly three pooled columns.
		Assert.Equal(3, pool.Length);
		Assert.Equal(-6, pool[0].position.y, 3);
		Assert.InRange(pool[0].position.x, -2.3f, 2.3f);
		Do("wait 3.1");
		Assert.InRange(pool[1].position.y, -6f, -5.8f);
		Assert.True(pool[0].position.y > -2);
		// Once the player dies nothing more is placed, so after ten more seconds every pooled
		// column has risen above 7.
		Do("wait 3", "die", "wait 10");
		Assert.All(pool, c => Assert.True(c.position.y > 7));
	}

	[Fact]
	public void APointPlaysItsSoundAndShowsTwoDigits() {
		// Nine points show as "09", so the score is padded to two digits.
		StartGame(Enumerable.Repeat("point", 9).ToArray());
		Assert.Equal(("point", "09"), (LastSound, Shown("ScoreInGame")));
		Do("point");
		Assert.Equal("10", Shown("ScoreInGame"));
	}

	[Fact]
	public void GameOverShowsTheScoresAndOnlyABeatenBestChangesIt() {
		StartGame("point", "point");
		Text score = GameObject.Find("ScoreInGame").GetComponentInChildren<Text>();
		// Recorded scores are cleared so that only the game over's report is counted.
		Social.scores.Clear();
		Do("die");
		Assert.Equal("gameover", LastSound);
		Assert.Null(GameObject.Find("PauseButton"));
		Assert.NotNull(GameObject.FindWithTag("GameOver"));
		Assert.Equal(("02", "02", "01"), (Shown("ScoreFinal"), Shown("BestScore"), Shown("GamesPlayed")));
		Assert.NotNull(GameObject.Find("NewBestScore"));
		Assert.Equal(new[] { "LEADERBOARD_ID 2" }, Social.scores);
		// A point after death leaves the score at "02", and half a second later the retry button
		// is still fading in.
		Do("point", "wait 0.5");
		Assert.Equal("02", score.text);
		Assert.InRange(GameObject.Find("RetryButton").GetComponent<Image>().color.a, 0.5f, 0.99f);
		// A second game scoring 1 stays below the best of 2, so the best, its marker and the
		// leaderboard report are all unchanged.
		Do("tap retry", "point", "die");
		Assert.Equal(("01", "02", "02"), (Shown("ScoreFinal"), Shown("BestScore"), Shown("GamesPlayed")));
		Assert.Null(GameObject.Find("NewBestScore"));
		Assert.Single(Social.scores);
	}

	[Fact]
	public void AchievementsAreReportedFromTheirThresholds() {
		StartGame();
		int[] points = { 14, 15, 35, 60, 120 };
		for (int reached = 0; reached < points.Length; reached++) {
			// Reports are cleared each round. A game of points[reached] points therefore reports
			// achievements 1 to reached; for example, 35 points reports ACHIEVEMENT_ID_1 and
			// ACHIEVEMENT_ID_2, and 14 reports none.
			Social.achievements.Clear();
			Do(Enumerable.Repeat("point", points[reached]).Concat(Games(1)).ToArray());
			Assert.Equal(Enumerable.Range(1, reached).Select(i => "ACHIEVEMENT_ID_" + i), Social.achievements);
		}
		// The fifth achievement comes from the games-played count rather than points, so a count
		// of 999 before this game over reports only it.
		PlayerPrefs.SetInt("GamesPlayed", 999);
		Social.achievements.Clear();
		Do("die");
		Assert.Equal(new[] { "ACHIEVEMENT_ID_5" }, Social.achievements);
	}

	[Fact]
	public void EveryTenthGameOverShowsTheLoadedAdUnlessNoAdsIsOwned() {
		// Counters are zeroed so that the counts below come from this test alone.
		InterstitialAd.loads = InterstitialAd.shows = 0;
		StartGame(Games(9));
		Assert.Equal((1, 0), (InterstitialAd.loads, InterstitialAd.shows));
		Do(Games(1));
		// The tenth game over shows the loaded ad and loads the next one.
		Assert.Equal((2, 1), (InterstitialAd.loads, InterstitialAd.shows));
		StoreInventory.balances[SoomlaScript.NO_AD.ItemId] = 1;
		// With NO_AD owned, ten more game overs neither load nor show an ad.
		Do(Games(10));
		Assert.Equal((2, 1), (InterstitialAd.loads, InterstitialAd.shows));
	}

	[Fact]
	public void PauseStopsTimeAndASecondPressResumes() {
		StartGame("tap pause");
		Assert.Equal(("pause", 0f), (LastSound, Time.timeScale));
		// Clearing the last sound proves that the second press plays it again.
		SoundManagerScript.instance.GetComponent<AudioSource>().lastPlayed = null;
		Do("tap pause");
		Assert.Equal(("pause", 1f), (LastSound, Time.timeScale));
	}

	[Fact]
	public void RetryReloadsWithAFreshScoreAndEverySecondRetryPicksATheme() {
		StartGame("point", "die", "tap retry");
		Assert.Equal(("Game", "00", 0), (Application.loadedLevelName, Shown("ScoreInGame"), GameControlScript.indexTheme));
		bool picked = false;
		// Odd retries must keep the theme. Across 29 retries at least one even retry has to change
		// it, and after every retry the background, point and platform sprites must follow the
		// current theme.
		for (int retry = 2; retry <= 30; retry++) {
			int theme = GameControlScript.indexTheme;
			// The short wait lets the reloaded scene apply the theme before it is read.
			Do("die", "tap retry", "wait 0.02");
			int now = GameControlScript.indexTheme;
			if (retry % 2 == 1) Assert.Equal(theme, now);
			picked |= theme != now;
			GameControlScript control = GameControlScript.instance;
			Assert.Same(control.backgroundSprites[now], GameObject.FindWithTag("Background").GetComponent<SpriteRenderer>().sprite);
			Assert.Same(control.pointSprites[now], GameObject.FindWithTag("Point").GetComponent<SpriteRenderer>().sprite);
			Assert.Same(control.platformsSprites[now], Columns[0].GetComponentsInChildren<SpriteRenderer>()[0].sprite);
		}
		Assert.True(picked);
	}

	[Fact]
	public void HomeOpensTheMenuKeepingTheControllerAndPlayStartsAFreshGame() {
		StartGame("point", "die");
		GameControlScript control = GameControlScript.instance;
		Do("tap home");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(control != null && control == GameControlScript.instance);
		Do("tap play", "point");
		Assert.Equal("01", Shown("ScoreInGame"));
		Assert.Null(GameObject.FindWithTag("GameOver"));
	}

	[Fact]
	public void ShareSavesAScreenCaptureAndSendsItToTheDevice() {
		StartGame("die");
		AndroidJavaObject.calls.Clear();
		Do("tap share");
		// The text inside the first recorded call's parentheses is the shared file's URI.
		string uri = AndroidJavaObject.calls[0].Split('(', ')')[1];
		// The file is named from an eight-digit and a six-digit number, joined by an underscore.
		Assert.Matches(@"^file:///mnt/sdcard/DCIM/Camera/\d{8}_\d{6}\.png$", uri);
		string file = uri.Substring("file://".Length);
		byte[] png = File.ReadAllBytes(file);
		File.Delete(file);
		// The signature, then the header's width 480 and height 800.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Bytes 16 to 23 are the big-endian width and height: 1×256+224 = 480 and 3×256+32 = 800.
		Assert.Equal(new byte[] { 0, 0, 1, 224, 0, 0, 3, 32 }, png.Skip(16).Take(8));
		Assert.Contains("android.content.Intent.putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(" + uri + "))", AndroidJavaObject.calls);
		Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent, Share))", AndroidJavaObject.calls);
		Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.sendBroadcast(android.content.Intent(android.intent.action.MEDIA_SCANNER_SCAN_FILE, android.net.Uri.parse(" + uri + ")))", AndroidJavaObject.calls);
	}

	[Fact]
	public void LeaderboardOpensTheGamesBoard() {
		// Cleared first, so any board name seen afterwards comes from the tap.
		PlayGamesPlatform.Instance.leaderboardShown = null;
		StartGame("die", "tap leaderboard");
		Assert.Equal("LEADERBOARD_ID", PlayGamesPlatform.Instance.leaderboardShown);
	}

	[Fact]
	public void NoAdsAsksTheStoreForItsItemAndStaysUnpaid() {
		StoreInventory.purchasesAsked.Clear();
		StartGame("die", "tap noads");
		Assert.Equal(new[] { SoomlaScript.NO_AD.ItemId }, StoreInventory.purchasesAsked);
		// The purchase is requested, but the balance stays 0 because nothing grants the item.
		Assert.Equal(0, StoreInventory.GetItemBalance(SoomlaScript.NO_AD.ItemId));
	}

	[Fact]
	public void BackQuits() {
		StartGame("back");
		// The back command makes the application quit.
		Assert.True(Application.hasQuit);
	}
}
