// Jobs 14, 16, 17, 18 and 22: pause menu, tips, HUD, player data, effects and helpers.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

#pragma warning disable SYSLIB0011

/// <summary>
/// These tests cover the pause menu, tips, HUD, saved player data, background effects and the
/// ship's fly-in, mostly by tapping named buttons and reading sprites, printed lines and the time
/// scale.
/// </summary>
public class GameTests
{
	static void Episode(string scene) {
		Play.Episode(scene);
		Play.Run(0.1f);
	}

	/// <summary>
	/// GameObject.Find returns null for an absent or inactive object, so a wrong name ends in
	/// NullReferenceException here.
	/// </summary>
	static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	static string SpriteOf(string name) { return Get<SpriteRenderer>(name).sprite.name; }

	static TipController Tip() { return UnityEngine.Object.FindObjectOfType<TipController>(); }

	static void Checkpoint() {
		// Fills the checkpoint directly, so a restart must bring back score 500 and resume at step
		// 1 of episode_1.
		GameData.tryAgain = new GameData.TryAgainObject { tryAgain = true, stage = "episode_1", step = 1, score = 500, health = 10, missile = 3, power = 2 };
	}

	static void Reloaded(StageObject old) {
		// The old StageObject becomes null within 1 s only if the episode was loaded again.
		Assert.True(Play.Until(() => old == null, 1), "the episode did not reload");
		Play.Run(0.1f);
	}

	[Fact]
	public void PauseMenuPausesTogglesResumesRestartsAndLeaves() {
		Episode("episode_1");
		Checkpoint();
		GameData.Score = 120;
		Play.Tap("BtnPlay");
		// Pausing sets the time scale to 0 and shows the menu with the score; Start over is
		// offered here because a checkpoint is set.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("IngameMenu") != null);
		Assert.True(Play.Printed("IngameMenuText: Score 120"));
		Assert.True(GameObject.Find("BtnMenuStartOver") != null);
		// Each toggle runs 0.3 s before its flag and button sprite are read.
		Play.Tap("BtnSound");
		Play.Run(0.3f);
		Assert.False(GameData.Me.EnableSound);
		Assert.Equal("SoundOff", SpriteOf("BtnSound"));
		Play.Tap("BtnSound");
		Play.Run(0.3f);
		Assert.True(GameData.Me.EnableSound);
		Assert.Equal("SoundOn", SpriteOf("BtnSound"));
		Play.Tap("BtnMusic");
		Play.Run(0.3f);
		Assert.False(GameData.Me.EnableMusic);
		Assert.Equal("MusicOff", SpriteOf("BtnMusic"));
		Play.Tap("BtnLeaderboard");
		Play.Run(0.3f);
		Assert.True(Play.Printed("Leaderboards: not signed in."));
		// Resuming restores the 1.1 time scale and removes the menu.
		Play.Tap("BtnMenuPlay");
		Play.Run(0.3f);
		Assert.Equal(1.1f, Time.timeScale);
		Assert.Null(GameObject.Find("IngameMenu"));

		Play.Key();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("IngameMenu") != null);
		Play.Tap("BtnMenuRestart");
		// Restart reloads from the checkpoint: the score is 500 and the ship is already at x = -5.
		Reloaded(StageObject.Instance());
		Assert.Equal(1.1f, Time.timeScale);
		Assert.Equal(500f, GameData.Score);
		Assert.Equal(-5f, PlayerInput.Instance.transform.position.x, 1);

		Play.Tap("BtnPlay");
		// Start over clears tryAgain, so the ship flies in again with a PlayerMover, and the menu
		// no longer offers Start over.
		Play.Tap("BtnMenuStartOver");
		Reloaded(StageObject.Instance());
		Assert.False(GameData.tryAgain.tryAgain);
		Assert.NotNull(PlayerInput.Instance.GetComponent<PlayerMover>());
		Play.Tap("BtnPlay");
		Assert.Null(GameObject.Find("BtnMenuStartOver"));
		Play.Tap("BtnMenuHome");
		Play.Run(0.4f);
		Assert.Equal("Intro", Play.Scene);

		EngineHost.LoadScene("episode_1");
		Play.Run(0.1f);
		Play.Key();
		Assert.Equal(0f, Time.timeScale);
		// A second key press while paused leaves for Intro.
		Play.Key();
		Assert.Equal("Intro", Play.Scene);
		Play.NoErrors();
	}

	[Fact]
	public void StartOverFromThePauseMenuCountsThePlayTime() {
		Episode("episode_1");
		Checkpoint();
		Play.Tap("BtnPlay");
		Play.Tap("BtnMenuStartOver");
		Reloaded(StageObject.Instance());
		Assert.True(PlayerData.PlayTime > 0, "the paused run's play time is lost");
	}

	[Fact]
	public void TipsPauseCountResumeAndShowOnce() {
		Play.Boot("episode_1");
		// With no tips seen yet, the leaderboard tip appears within 4 s, stops time, hides BtnPlay
		// and marks itself as seen in PlayerPrefs.
		Assert.True(Play.Until(() => Tip() != null, 4));
		TipController tip = Tip();
		Assert.Equal("Tip_leaderboard(Clone)", tip.name);
		Play.Run(0.02f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(GameObject.Find("BtnPlay"));
		Assert.Equal(1, PlayerPrefs.GetInt("leaderboard_", 0));
		// These messages go to the tip object the way its buttons would send them.
		tip.gameObject.SendMessage("GotoLeadeboard");
		Assert.True(Play.Printed("Leaderboards: not signed in."));
		tip.gameObject.SendMessage("ResumeGame");
		Play.Run(0.02f);
		Assert.Equal(1.1f, Time.timeScale);
		Assert.True(GameObject.Find("BtnPlay") != null);
		// Resuming destroys the tip, and the controlling tip follows within 4 s.
		Assert.True(tip == null);
		Assert.True(Play.Until(() => Tip() != null, 4));
		Assert.Equal("Tip_controlling(Clone)", Tip().name);
		Play.Run(0.02f);
		Tip().gameObject.SendMessage("ResumeGame");

		Play.Tap("BtnPlay");
		// A missile tip asked for while the game is paused is neither shown nor marked as seen.
		GameData.Me.gameObject.SendMessage("Tip_ShowMissileTip");
		Play.Run(0.1f);
		Assert.Null(Tip());
		Assert.Equal(0, PlayerPrefs.GetInt("missile_", 0));

		EngineHost.LoadScene("episode_1");
		// After a reload no tip comes within 5 s, since both have been seen, and the wave starts
		// as usual.
		Assert.False(Play.Until(() => Tip() != null, 5));
		Assert.True(Play.Printed("label: Here they comes..."));
		Play.NoErrors();
	}

	[Fact]
	public void HudFollowsScoreLifeFireMissilesSuperAndMessages() {
		Episode("episode_1");
		// After 0.2 s the HUD sprites follow the values: health 5 gives "Life9", power 3 gives
		// "Fire2" and two missiles give "Missiles2".
		GameData.Score = 250;
		PlayerInput.Instance.Health = 5;
		GameData.Me.PowerFire = 3;
		GameData.Me.MissileCount = 2;
		GameData.Me.SuperPowerCount = 1;
		Play.Run(0.2f);
		Assert.True(Play.Printed("TextScore: 250"));
		Assert.Equal("Life9", SpriteOf("LifeBar"));
		Assert.Equal("Fire2", SpriteOf("FireLevel"));
		Assert.Equal("Missiles2", SpriteOf("BtnMissile"));
		Assert.True(GameObject.Find("BtnFire") != null);
		Assert.True(Play.Printed("label: Super Available!"));
		// Once no super power is left, BtnFire is hidden again.
		GameData.Me.SuperPowerCount = 0;
		Play.Run(0.1f);
		Assert.Null(GameObject.Find("BtnFire"));

		GameObject data = GameData.Me.gameObject;
		// After five messages, the ScoreChangeObjects present carry flags 0, 1, 2 and 5 and all
		// five texts have been printed; flag 1 sits at (0, 3.6) and flag 2 at (-4, -3.5).
		data.SendMessage("ShowUpdate", "First");
		Play.Run(0.04f);
		data.SendMessage("ShowUpdate", "Second");
		data.SendMessage("BossUpdate", "Boss 1 of 10");
		data.SendMessage("PlayerUpdate", "Power Up");
		data.SendMessage("ShowWave", "Wave 2");
		Play.Run(0.04f);
		ScoreChangeObject[] shown = UnityEngine.Object.FindObjectsOfType<ScoreChangeObject>();
		Assert.Equal(new[] { 0, 1, 2, 5 }, shown.Select(s => s.MyFlag).OrderBy(f => f));
		foreach (string text in new[] { "First", "Second", "Boss 1 of 10", "Power Up", "Wave 2" }) Assert.True(Play.Printed("label: " + text), text);
		Assert.Equal(new Vector3(0, 3.6f, 0), shown.First(s => s.MyFlag == 1).transform.position);
		Assert.Equal(new Vector3(-4, -3.5f, 0), shown.First(s => s.MyFlag == 2).transform.position);
		// GUI rects count y from the top of the screen
		Rect boss = (Rect)typeof(ScoreChangeObject).GetField("r", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(shown.First(s => s.MyFlag == 1));
		// For example, a point that projects to screen y 500 on a 600-high screen gives a rect y
		// of 600 - 500 - 10 = 90.
		Assert.Equal(Screen.height - Camera.main.WorldToScreenPoint(new Vector3(0, 3.6f, 0)).y - 10, boss.y, 2);

		GUIText log = UnityEngine.Object.FindObjectOfType<LOGOBJECT>().text;
		// Log appends a line to the GUIText; the private Clear replaces the whole text with the
		// cleared marker.
		LOGOBJECT.Log("hello");
		Assert.EndsWith("hello\n", log.text);
		typeof(LOGOBJECT).GetMethod("Clear", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		Assert.Equal("--- CLEARED ----\n", log.text);
		Play.NoErrors();
	}

	/// <summary>
	/// The lower 200 leaves episode_1's best at 300, but TotalScore 950 is 300 + 200 + 450, so
	/// every SetScore call adds to it; BestScore is the highest, 450.
	/// </summary>
	static void AssertKept(PlayerData d) {
		Assert.Equal(300, d.ScoreLevel("episode_1"));
		Assert.Equal(450, d.ScoreLevel("episode_2"));
		Assert.Equal(950L, d.TotalScore);
		Assert.Equal(450L, d.BestScore);
		Assert.True(d.IsLevelUnlocked("episode_3"));
		Assert.False(d.IsLevelUnlocked("episode_4"));
		Assert.Equal(3, d.LastUnlockedEpisode());
		Assert.Equal("42", d.ExtraData["PlayTime"]);
		Assert.Equal("NO", d.ExtraData["PrefMusic"]);
	}

	[Fact]
	public void PlayerDataSurvivesSavingRebootAndSerializing() {
		Play.Boot();
		PlayerData data = GameData.Me.Data;
		data.SetScore("episode_1", 300);
		data.SetScore("episode_1", 200);
		data.SetScore("episode_2", 450);
		data.SetLevelUnlocked("episode_2", true);
		data.SetLevelUnlocked("episode_3", true);
		PlayerData.PlayTime = 42;
		GameData.Me.EnableMusic = false;
		data.SaveOffline();
		AssertKept(PlayerData.LoadOffline());
		// Booting again from the same data folder must read back the same data, play time and
		// music setting.
		Play.Boot(folder: EngineHost.DataFolder);
		AssertKept(GameData.Me.Data);
		Assert.Equal(42, PlayerData.PlayTime);
		Assert.False(GameData.Me.EnableMusic);
		AssertKept(PlayerData.Deserialize(GameData.Me.Data.Serialize()));
		using (MemoryStream m = new MemoryStream()) {
			// A serialized Version is not PlayerData, so Deserialize must throw
			// SerializationException.
			new BinaryFormatter().Serialize(m, new Version(1, 2));
			Assert.Throws<SerializationException>(() => PlayerData.Deserialize(m.ToArray()));
		}
		Play.NoErrors();
	}

	[Fact]
	public void DecorationsEffectsAndHelpersDoTheirPart() {
		Play.Boot("episode_2");
		EnemyCreator.CreateEnemyMultiple(GameData.Me.EnemyPrefabs[0], StageObject.Instance(), 3);
		Enemy00[] row = UnityEngine.Object.FindObjectsOfType<Enemy00>();
		// Three enemies stand in a row 1.5 apart from x = 9.5, all in one of four lanes.
		Assert.Equal(new[] { 9.5f, 11f, 12.5f }, row.Select(e => e.transform.position.x));
		Assert.Single(row.Select(e => e.transform.position.y).Distinct());
		Assert.Contains(row[0].transform.position.y, new[] { 3f, 1f, -1f, -3f });

		Transform star = GameObject.Find("Stars0").transform, satellite = GameObject.Find("Satellite").transform, cam = Camera.main.transform;
		float x = star.position.x, turn = satellite.eulerAngles.z;
		Play.Run(0.2f);
		// For the 0.2 s run, the star moves left 1.5 × 0.22 = 0.33 and the satellite turns 50 ×
		// 0.22 = 11 degrees.
		Assert.Equal(x - 1.5f * 0.22f, star.position.x, 3);
		Assert.Equal(turn + 50 * 0.22f, satellite.eulerAngles.z, 2);
		// Placed just past -9, the star must wrap to the right onto one of five rows 2 apart,
		// while the one-time mover is destroyed instead of wrapping.
		star.position = new Vector3(-8.99f, 3, 5);
		BackgroundMover once = Get<BackgroundMover>("Stars1");
		once.IsOneTime = true;
		once.transform.position = new Vector3(-8.99f, 0, 5);
		BackgroundMoverSpecial nebula = Get<BackgroundMoverSpecial>("Nebula");
		nebula.transform.position = new Vector3(1.99f, -0.995f, 8);
		Play.Run(0.2f);
		Assert.Equal(9f - 9 * 0.033f, star.position.x, 3);
		Assert.Contains(star.position.y, new[] { -4f, -2f, 0f, 2f, 4f });
		Assert.True(once == null);
		Assert.Equal(new Vector3(-2, 1, 8), nebula.ShiftB);
		Assert.True(nebula.transform.position.x < 2);

		// A second shake 0.04 s after the first still ends with the camera back at (0, 0, -10)
		// within 1.5 s.
		ShakeCamera.Create(0.3f, 0.5f, 0.5f, 3);
		Play.Run(0.04f);
		ShakeCamera.Create(0.3f, 0.5f, 0.5f, 3);
		Play.Run(0.1f);
		Assert.NotEqual(new Vector3(0, 0, -10), cam.position);
		Assert.True(Play.Until(() => cam.GetComponent<ShakeCamera>() == null, 1.5f));
		Assert.Equal(new Vector3(0, 0, -10), cam.position);

		GameObject blocker = UnityEngine.Object.Instantiate(GameData.Me.ScreenBlockerGame), done = new GameObject("Done"), button = new GameObject("Button");
		AnimationFunction.AnimationDone(done);
		int runs = 0;
		// While a feedback is in use, a second call returns null and its callback never runs; the
		// first call shrinks the button below 0.9, brings it back to 1 and runs its callback once.
		Assert.NotNull(HaptickFeedback.Feedback(1, 0.8f, 0.2f, button, () => runs++));
		Assert.Null(HaptickFeedback.Feedback(1, 0.8f, 0.2f, button, () => runs++));
		Play.Run(0.1f);
		Assert.True(done == null);
		Assert.True(button.transform.localScale.x < 0.9f);
		Play.Run(0.7f);
		Assert.Equal(1, runs);
		Assert.Equal(1f, button.transform.localScale.x);
		Assert.False(HaptickFeedback.IsInUse);
		// The screen blocker is still there after 0.8 s and gone after 1 s.
		Assert.True(blocker != null);
		Play.Run(0.2f);
		Assert.True(blocker == null);

		Vector3 from = Vector3.zero, to = new Vector3(-1, -1, 0);
		// The direction from (0, 0) to (-1, -1) points down and to the left, which is 225 degrees.
		Assert.Equal(225f, UIUtil.LookAt2D(ref from, ref to).eulerAngles.z, 2);
		Play.NoErrors();
	}

	[Fact]
	public void PlayerMoverFliesThePlayerInThenHandsBackToThePlan() {
		Episode("episode_1");
		PlayerInput player = PlayerInput.Instance;
		Assert.NotNull(player.GetComponent<PlayerMover>());
		// Control stays off during the fly-in, which starts between x = -10 and -9.
		Assert.False(player.EnableControl);
		Assert.InRange(player.transform.position.x, -10f, -9f);
		Assert.True(Play.Until(() => player.MoverCompleted, 3));
		Assert.Null(player.GetComponent<PlayerMover>());
		// The mover removes itself at x = -5, and control comes back with the "Kill them all!"
		// label.
		Assert.Equal(-5f, player.transform.position.x, 1);
		Assert.True(Play.Until(() => Play.Printed("label: Kill them all!"), 1.5f));
		Assert.True(player.EnableControl);
		Play.NoErrors();
	}
}
