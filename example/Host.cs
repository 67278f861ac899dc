/*
 * Drives the game from typed lines. Start registers the scenes and runs a first frame. Do splits a
 * line, takes a trailing number as seconds and turns the remaining words into frames run with held
 * touches, a trigger message, an Escape press or a button handler as that frame's input. After a
 * recognised command, Do returns Shown, a " | "-joined report of the scene, score, columns, theme,
 * time scale, game-over panel and what the stubbed services were asked. Every frame goes through
 * SceneManager.Frame, so time moves in whole steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: registers the scenes, runs frames, turns typed commands into what
/// the device, the physics and the player would deliver, and tells what the screen shows.
/// </summary>
public static class Host {

	/// <summary>
	/// Returned for a line that matches no case, including a timed command given without its
	/// number, such as "wait" on its own.
	/// </summary>
	public const string Commands = "commands: wait S | hold left S | hold right S | point | die | tap play|pause|retry|home|share|leaderboard|noads | back";

	// The handler each button's onClick calls.
	static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action> {
		["play"] = () => GameObject.Find("PlayButton").GetComponent<MenuScript>().PlayButton(),
		["pause"] = () => GameControlScript.instance.PauseGameButton(),
		["retry"] = () => GameControlScript.instance.RetryButton(),
		["home"] = () => GameControlScript.instance.HomeButton(),
		["share"] = () => GameControlScript.instance.ShareButton(),
		["leaderboard"] = () => GameControlScript.instance.LeaderBoardButton(),
		["noads"] = () => GameControlScript.instance.NoAdsButton(),
	};

	public static void Start() {
		// Reset clears the scene list before Register adds to it, so calling Start again does not
		// register each scene twice.
		SceneManager.Reset();
		Scenes.Register();
		// LoadLevel only records the request; the Frame that follows builds Splash at its end.
		Application.LoadLevel("Splash");
		SceneManager.Frame();
	}

	public static string Do(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		bool timed = float.TryParse(words.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
		// For "hold left 2", seconds is 2 and the switch sees "hold left". A trailing number after
		// a tap is dropped, so "tap play 3" taps once.
		switch (string.Join(" ", words.Take(words.Length - (timed ? 1 : 0)))) {
			case "wait" when timed:
				Frames(seconds);
				break;
			case "hold left" when timed:
			case "hold right" when timed:
				// The finger rests at a quarter or three quarters of the width and half the
				// height; on the 480×800 screen that is (120, 400) or (360, 400).
				Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = new Vector2(Screen.width * (words[1] == "left" ? 0.25f : 0.75f), Screen.height / 2f) } };
				Frames(seconds);
				Input.touches = new Touch[0];
				break;
			case "point":
				return Hit(UnityEngine.Object.FindObjectsOfType<ColumnScript>().FirstOrDefault()?.gameObject);
			case "die":
				return Hit(GameObject.Find("DeadZone"));
			case "back":
				// The key is down for exactly one frame and then released, as a single press would
				// be.
				Input.keysDown.Add(KeyCode.Escape);
				SceneManager.Frame();
				Input.keysDown.Clear();
				break;
			// The handler runs as the frame's input, after FixedUpdate and before Update.
			case string tap when tap.StartsWith("tap ") && buttons.ContainsKey(words[1]):
				SceneManager.Frame(buttons[words[1]]);
				break;
			default:
				return Commands;
		}
		return Shown();
	}

	static void Frames(float seconds) {
		// The frame count is seconds over step, rounded: 1 second at 0.02 gives 50 frames. The
		// loop stops early once the game quits.
		for (int i = 0; i < Math.Round(seconds / SceneManager.step) && !Application.hasQuit; i++) SceneManager.Frame();
	}

	// The ball enters the target's trigger.
	static string Hit(GameObject target) {
		if (target == null) return "nothing to hit in this scene";
		// The ball's collider comes from the active object tagged Point. The message goes by name
		// to every component on the target, run as that frame's input.
		SceneManager.Frame(() => target.SendMessage("OnTriggerEnter2D", GameObject.FindWithTag("Point").GetComponent<Collider2D>()));
		return Shown();
	}

	public static string Shown() {
		List<string> shown = new List<string> { Application.loadedLevelName };
		Text score = GameObject.Find("ScoreInGame")?.GetComponentInChildren<Text>();
		if (score != null) shown.Add("score " + score.text);
		ColumnScript[] columns = UnityEngine.Object.FindObjectsOfType<ColumnScript>();
		if (columns.Length > 0) shown.Add("columns x " + string.Join(" ", columns.Select(c => c.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture))));
		GameObject background = GameObject.FindWithTag("Background");
		if (background != null) shown.Add("theme " + background.GetComponent<SpriteRenderer>().sprite.name);
		shown.Add("time scale " + Time.timeScale);
		if (GameObject.FindWithTag("GameOver") != null) {
			shown.Add($"game over: final {Said("ScoreFinal")} best {Said("BestScore")} played {Said("GamesPlayed")}" + (GameObject.Find("NewBestScore") != null ? " NEW BEST" : ""));
		}
		// Asked adds a part only when an entry is not null, so sound is left out until a clip has
		// played.
		Asked(shown, "sound", new[] { SoundManagerScript.instance?.GetComponent<AudioSource>().lastPlayed?.name });
		shown.Add($"ads loaded {InterstitialAd.loads} shown {InterstitialAd.shows}");
		Asked(shown, "leaderboard", new[] { PlayGamesPlatform.Instance.leaderboardShown });
		Asked(shown, "achievements", Social.achievements);
		Asked(shown, "scores", Social.scores);
		Asked(shown, "store", StoreInventory.purchasesAsked);
		Asked(shown, "device", AndroidJavaObject.calls.Where(c => c.Contains("currentActivity.")));
		if (Application.hasQuit) shown.Add("quit");
		return string.Join(" | ", shown);
	}

	static string Said(string text) => GameObject.Find(text).GetComponent<Text>().text;

	static void Asked(List<string> shown, string what, IEnumerable<string> asked) {
		if (asked.Any(a => a != null)) shown.Add(what + " " + string.Join(", ", asked));
	}
}
