// Shared set-up for the tests: a fresh data folder and a fresh game, started the way the start starts it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Boots the start's scenes into a new data folder, loads Intro (where GameData lives), then the given scene.
	public static void Boot(string scene = "Intro", string player = null, string folder = null) {
		// A null value removes the variable, so a boot without a player starts signed out.
		Environment.SetEnvironmentVariable("SURVIVE_PLAYER", player);
		EngineHost.Echo = false;
		// A new GUID folder per boot keeps one test's saves from the next, unless a folder is
		// passed in to read them back.
		Game.Boot(folder ?? Path.Combine(Path.GetTempPath(), "survive-tests", Guid.NewGuid().ToString("N")));
		// GameData's statics outlive a boot; resetting them, including the private isActivated
		// flag, lets Intro create and activate a new GameData.
		GameData.Me = null;
		typeof(GameData).GetField("isActivated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		GameData.tryAgain = new GameData.TryAgainObject();
		GameData.Score = 0;
		EngineHost.LoadScene("Intro");
		// One step lets Intro's objects start before the next scene replaces them.
		EngineHost.Step();
		if (scene != "Intro") {
			EngineHost.LoadScene(scene);
			EngineHost.Step();
		}
	}

	// An episode scene as a player who has seen every tip finds it (tips pause the game on a new player's first plays).
	public static void Episode(string scene) {
		Boot(scene);
		foreach (string tip in new[] { "missile_", "super_", "enemy_near_", "controlling_", "leaderboard_" }) PlayerPrefs.SetInt(tip, 11);
	}

	public static T Spawn<T>(int type, float x, float y) where T : Component {
		return ((GameObject)UnityEngine.Object.Instantiate(GameData.Me.EnemyPrefabs[type], new Vector3(x, y, 0), Quaternion.identity)).GetComponent<T>();
	}

	public static void Run(float seconds) { EngineHost.Run(seconds); }

	public static bool Until(Func<bool> condition, float maxSeconds) { return EngineHost.RunUntil(condition, maxSeconds); }

	// A touch that begins and ends on the named object's place on screen, as the start's "tap" line.
	public static void Tap(string name) {
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, "no active object " + name);
		Tap(Program.ScreenPoint(go));
	}

	public static void Tap(Vector2 at) {
		// Press and release land on separate frames, so scripts see each one.
		EngineHost.Touch(0, at, TouchPhase.Began);
		EngineHost.Step();
		EngineHost.Touch(0, at, TouchPhase.Ended);
		EngineHost.Step();
	}

	// A finger moving across the screen in pixels, one step a frame.
	public static void Drag(Vector2 from, Vector2 to, int frames) {
		EngineHost.Touch(1, from, TouchPhase.Began);
		EngineHost.Step();
		for (int i = 1; i <= frames; i++) {
			// Points are evenly spaced and the last one ends the touch: 600 to 550 in 5 frames
			// gives four moves of 10 px, then the release.
			EngineHost.Touch(1, from + (to - from) * ((float)i / frames), i == frames ? TouchPhase.Ended : TouchPhase.Moved);
			EngineHost.Step();
		}
	}

	public static void Key() {
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Step();
	}

	public static bool Printed(string text) { return EngineHost.Printed.Exists(l => l.Contains(text)); }

	/// <summary>
	/// Each scene is recognised by a marker object; an episode reports its stage plane's name, and
	/// the result is null when nothing matches.
	/// </summary>
	public static string Scene { get { return GameObject.Find("StageInfo") != null ? "SceneStageInfo" : GameObject.Find("IntroUi") != null ? "Intro"
		: GameObject.Find("Story") != null ? "Story" : GameObject.Find("Credits") != null ? "Credits"
		: StageObject.Instance() != null ? StageObject.Instance().StagePlane.DNAME : null; } }

	/// <summary>
	/// Any logged errors are listed in the failure message.
	/// </summary>
	public static void NoErrors() { Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors)); }
}
