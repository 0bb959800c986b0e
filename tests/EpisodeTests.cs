// Jobs 6, 11, 13 and 15: the episode plans, the enemies, the player hit and the checkpoints through the game's own scripts.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests load episodes through Play, some from a checkpoint step, and follow them by printed
/// labels, EnemyControl's running totals and scene changes; several read or write non-public
/// members through reflection.
/// </summary>
public class EpisodeTests
{
	// An episode with every tip already seen, from a checkpoint step when one is given.
	static void Episode(string scene, int step = 0) {
		Play.Episode(scene);
		if (step > 0) Checkpoint(scene, step);
	}

	// GameData.TryAgainObject.Set is internal to the game.
	static void Checkpoint(string stage, int step) {
		// GetMethod returns null when the name or flags stop matching, and calling Invoke on that
		// null then throws NullReferenceException, so every checkpoint test would fail at this
		// line.
		typeof(GameData.TryAgainObject).GetMethod("Set", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameData.tryAgain, new object[] { stage, step });
	}

	static EnemyControl Spawn(int type, float x, float y) { return Play.Spawn<EnemyControl>(type, x, y); }

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so such a text fails here
	/// with NullReferenceException rather than with an assert.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<GUIText>().text; }

	// Credits each bullet that appears (or reappears from its pool) at an enemy's muzzle to that enemy: "<type><Fire|Fire2>".
	static void Watch(List<EnemyControl> enemies, SortedSet<string> shots, Dictionary<Component, Vector3> seen, float seconds) {
		// Takes one step per 0.02 s, rounded: 1 s gives 50 steps and 2.8 s gives 140.
		for (int f = 0; f < Mathf.RoundToInt(seconds / 0.02f); f++) {
			Play.Run(0.02f);
			foreach (Component b in Object.FindObjectsOfType<Fire>().Concat<Component>(Object.FindObjectsOfType<Fire2>())) {
				Vector3 at = b.transform.position, was;
				// A bullet counts as newly fired when it was never seen before or has jumped more
				// than 0.5 since the last step, which is how a pooled bullet sent back to a muzzle
				// shows up.
				if (!seen.TryGetValue(b, out was) || (at - was).magnitude > 0.5f) {
					// Where(e => e) uses Unity's bool conversion to skip destroyed enemies; First
					// throws if none is left.
					EnemyControl from = enemies.Where(e => e).OrderBy(e => (e.AttackObject.position - at).magnitude).First();
					// A bullet is credited only when it is within 0.1 of the nearest muzzle, under
					// its type number and class name such as "3Fire2"; the set keeps each pair
					// once.
					if ((from.AttackObject.position - at).magnitude < 0.1f) shots.Add(from.Type + b.GetType().Name);
				}
				// The position is stored at every step, so the 0.5 jump is measured between
				// consecutive steps.
				seen[b] = at;
			}
		}
	}

	[Fact]
	public void EpisodesFlyInRunTheirWavesAndEndTheirOwnWay() {
		Episode("episode_1");
		Transform player = PlayerInput.Instance.transform;
		Play.Run(0.1f);
		Assert.NotNull(player.GetComponent<PlayerMover>());
		// Without a checkpoint, the ship starts left of x = -9 with a PlayerMover and has reached
		// x = -5 by the "Kill them all!" label.
		Assert.True(player.position.x < -9);
		Assert.True(Play.Until(() => Play.Printed("label: Kill them all!"), 5));
		Assert.Equal(-5f, player.position.x, 1);
		Assert.True(Play.Until(() => Play.Printed("label: Here they comes...") && EnemyControl.CountTotalCreated(0) > 0, 5));
		Play.NoErrors();

		Episode("episode_1", 1);
		// PlayTime starts at 1000, so the later check shows that the episode's time was added to
		// it and not reset.
		PlayerData.PlayTime = 1000;
		Assert.True(Play.Until(() => Play.Printed("label: ALERT!"), 4));
		Assert.True(Play.Printed("label: Enemy approching..."));
		// From step 1 the intro label never shows; the run must give a super power and two type-2
		// enemies at once, and it must end on SceneStageInfo within 90 s.
		Assert.True(Play.Until(() => GameData.Me.SuperPowerCount == 1, 6));
		Assert.True(Play.Until(() => EnemyControl.CountTotalInstance(2) == 2, 6));
		Assert.True(Play.Until(() => Play.Scene == "SceneStageInfo", 90));
		Assert.False(Play.Printed("Kill them all!"));
		Assert.True(EnemyControl.CountTotalDestryed(2) >= 10);
		// The float score is cut to int and widened to long to match the stored best, so a score
		// of 412.7 would be stored as 412.
		Assert.Equal((long)(int)GameData.Score, GameData.Me.Data.StageBestScores["episode_1"]);
		Assert.True(GameData.Me.Data.IsLevelUnlocked("episode_2"));
		Assert.True(PlayerData.PlayTime > 1000, "the episode's play time adds to the total");
		Play.NoErrors();

		Episode("episode_3");
		// Three type-5 enemies start at (10, 3) and are left to escape; the third escape stops
		// time, and the die menu gives the reason.
		for (int i = 0; i < 3; i++) Spawn(5, 10, 3);
		Assert.True(Play.Until(() => Time.timeScale == 0, 30));
		Assert.Equal(3, EnemyControl.CountTotalEscaped());
		Assert.True(Play.Printed("label: Enemy Escaped! 3/3"));
		Assert.Equal("More than 3 enemy escaped!", Text("DieMenuReasonText"));
		Play.NoErrors();

		Episode("episode_4", 1);
		Assert.True(Play.Until(() => GameObject.Find("MotherShipWall(Clone)") != null, 2));
		// The leftmost turret starts untagged, takes the "e" tag within 8 s and is activated
		// within 12 s, by then left of x = 6.6; it must then fire a Fire from AttackObject1 within
		// 1 s.
		GunTurretStage4 turret = Object.FindObjectsOfType<GunTurretStage4>().OrderBy(t => t.transform.position.x).First();
		Assert.Equal("Untagged", turret.tag);
		Assert.True(Play.Until(() => turret.tag == "e", 8));
		Assert.True(Play.Until(() => turret.IsTurretActivated, 12));
		Assert.True(turret.transform.position.x < 6.6f);
		Assert.True(Play.Until(() => Object.FindObjectsOfType<Fire>().Any(f => (f.transform.position - turret.AttackObject1.transform.position).magnitude < 0.2f), 1));
		Play.NoErrors();

		Episode("episode_4", 2);
		// From step 2 the Enemy11 arrives with its label, while every turret stays untagged.
		Assert.True(Play.Until(() => Object.FindObjectOfType<Enemy11>() != null, 8));
		Assert.True(Play.Printed("label: Enemy approaching!"));
		Assert.All(Object.FindObjectsOfType<GunTurretStage4>(), t => Assert.Equal("Untagged", t.tag));
		Play.NoErrors();

		Episode("episode_2");
		Assert.Equal(-5f, PlayerInput.Instance.transform.position.x, 1);
		Assert.True(Play.Until(() => Play.Printed("label: Alright! Real battle starts now!"), 60));
		Assert.True(EnemyControl.CountTotalDestryed() >= 22 && EnemyControl.CountTotalCreated(1) > 0 && EnemyControl.CountTotalCreated(2) > 0);
		Assert.True(GameData.Me.PowerFire > 1);
		foreach (string count in new[] { "_totalEnemyCreated", "_totalEnemyDestroyed" }) {
			// Both private static totals are raised by the same 10000, so their difference does
			// not change; GetField returning null here would end the test with
			// NullReferenceException.
			FieldInfo f = typeof(EnemyControl).GetField(count, BindingFlags.NonPublic | BindingFlags.Static);
			f.SetValue(null, (int)f.GetValue(null) + 10000);
		}
		Assert.True(Play.Until(() => Play.Scene == "SceneStageInfo", 60));
		Assert.True(Play.Printed("Episode 2 Clear!"));
		Assert.True(GameData.Me.Data.IsLevelUnlocked("episode_3"));
		Play.NoErrors();
	}

	[Fact]
	public void EachEnemyTypeMovesFiresScoresDropsAndEscapes() {
		Episode("episode_1");
		// Types 0 to 9 each spawn at x = 6 in their own lane; the extra type-5 enemy at (10, 3) is
		// there to escape.
		float[] lanes = { 3.2f, 2.4f, 1.6f, 0.8f, 0, -1.2f, -2, -2.8f, -3.4f, 0 };
		List<EnemyControl> enemies = Enumerable.Range(0, 10).Select(i => Spawn(i, 6, lanes[i])).ToList();
		enemies.Add(Spawn(5, 10, 3));
		SortedSet<string> shots = new SortedSet<string>();
		Dictionary<Component, Vector3> seen = new Dictionary<Component, Vector3>();
		Watch(enemies, shots, seen, 1);
		Assert.Equal(11, EnemyControl.CountTotalCreated());
		// After 1 s, each of types 0 to 9 must be more than 1 unit from its spawn point.
		for (int i = 0; i < 10; i++) Assert.True((enemies[i].transform.position - new Vector3(6, lanes[i], 0)).magnitude > 1, "type " + i + " stays");

		StageObject stage = StageObject.Instance();
		// With IntensivePowerUp and then IntensiveMisile at 1, the kills of enemies 0 and 4 must
		// leave a power crate and a missile crate, and both values fall back to 0.
		stage.IntensivePowerUp = 1;
		enemies[0].Damage(4);
		// Damage 4 on enemy 0 already scores 8 before it dies; killing it and enemy 4 brings the
		// score to 40.
		Assert.Equal(8f, GameData.Score);
		enemies[0].Damage(50);
		stage.IntensiveMisile = 1;
		enemies[4].Damage(50);
		Assert.Equal(40f, GameData.Score);
		Play.Run(0.02f);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.NotNull(GameObject.Find("CratPower(Clone)"));
		Assert.NotNull(GameObject.Find("CratMissile(Clone)"));
		Assert.Equal(0, stage.IntensivePowerUp + stage.IntensiveMisile);
		// Two of the eleven enemies are destroyed and nine remain.
		Assert.Equal(new[] { 2, 9 }, new[] { EnemyControl.CountTotalDestryed(), EnemyControl.CountTotalInstance() });

		Watch(enemies, shots, seen, 2.8f);
		// The set covers both watches: types 0 and 4 have no entry, type 3 fires both bullet kinds
		// and type 7 fires only Fire2.
		Assert.Equal("1Fire 2Fire 3Fire 3Fire2 5Fire 6Fire 7Fire2 8Fire 9Fire", string.Join(" ", shots));
		Assert.True(Play.Until(() => EnemyControl.CountTotalEscaped() > 0, 6));
		// The first escape must come from type 5 and be counted once.
		Assert.Equal(1, EnemyControl.CountTotalEscaped(5));
		Play.NoErrors();

		// The boss turns 3 s, its laser hurts a ship that stays in it once per 1.2 s, and is off again from state 3.
		Episode("episode_1");
		Enemy11 boss = Play.Spawn<Enemy11>(9, 6, 0);
		PlayerInput p = PlayerInput.Instance;
		// A health of 1e6 keeps the ship alive through every laser hit.
		p.Health = 1e6f;
		boss.Damage(150);
		// Each change of the private laserCanHitAfter between two steps is logged as one laser
		// hit.
		FieldInfo after = typeof(PlayerInput).GetField("laserCanHitAfter", BindingFlags.NonPublic | BindingFlags.Instance);
		List<float> hits = new List<float>();
		float on = 0, off = 0;
		// The loop runs at most 1500 steps of 0.02 s, which is 30 s, or stops once the boss
		// reaches state 4.
		for (int f = 0; f < 1500 && boss._state != 4; f++) {
			float was = (float)after.GetValue(p);
			Play.Run(0.02f);
			if ((float)after.GetValue(p) != was) hits.Add(Time.time);
			// on and off keep the first times the boss is seen in state 2 and in state 3; 0 means
			// not seen yet.
			if (on == 0 && boss._state == 2) on = Time.time;
			if (off == 0 && boss._state == 3) off = Time.time;
		}
		Assert.Equal(4, boss._state);
		Assert.False(boss.LaserAnimator.GetComponent<BoxCollider2D>().enabled);
		// There must be at least seven hits, the first within 0.1 s of state 2 and the last before
		// state 3; on failure the times are printed.
		Assert.True(hits.Count >= 7 && hits[0] - on < 0.1f && hits[hits.Count - 1] < off, on + " " + off + ": " + string.Join(" ", hits));
		for (int i = 1; i < hits.Count; i++) Assert.InRange(hits[i] - hits[i - 1], 1.2f, 1.45f);
		Play.NoErrors();
	}

	[Fact]
	public void AnEnemyIsCountedOnceWhenHitTwiceInAFrameOrLeavingAlongTheEdge() {
		Episode("episode_1");
		EnemyControl hit = Spawn(1, 4, 0);
		Play.Run(0.04f);
		// Two lethal hits in the same frame must count one destruction and leave no type-1
		// instance.
		hit.Damage(20);
		hit.Damage(20);
		Assert.Equal(1, EnemyControl.CountTotalDestryed(1));
		Assert.Equal(0, EnemyControl.CountTotalInstance(1));
		// A type-5 enemy at y = 3.6 leaves along the top edge; another 0.1 s after its escape must
		// not count it a second time.
		Spawn(5, 10, 3.6f);
		Assert.True(Play.Until(() => EnemyControl.CountTotalEscaped() > 0, 9));
		Play.Run(0.1f);
		Assert.Equal(1, EnemyControl.CountTotalEscaped());
		Assert.Equal(0, EnemyControl.CountTotalInstance(5));
	}

	[Fact]
	public void AHitCostsPowerAndShieldsTheShipDeathSavesAndShowsTheDieMenu() {
		Episode("episode_1");
		Play.Run(0.1f);
		PlayerInput p = PlayerInput.Instance;
		Transform cam = Camera.main.transform;
		GameData.Me.PowerFire = 2;
		// The first hit drops PowerFire from 2 to 1 and the second cannot take it below 1, while
		// health goes from 10 to 9 to 8.
		p.Damage(1);
		Assert.Equal(1, GameData.Me.PowerFire);
		p.Damage(1);
		Assert.Equal(1, GameData.Me.PowerFire);
		Assert.Equal(8f, p.Health);
		Play.Run(0.2f);
		Assert.True(Play.Printed("label: Power -1") && Play.Printed("Handheld.Vibrate"));
		// The hit shakes the camera away from x = 0.
		Assert.NotEqual(0f, cam.position.x);
		ProtectSheild shield = Object.FindObjectOfType<ProtectSheild>();
		// After the hits the ship stays right of x = -9.5 and carries a ProtectSheild.
		Assert.True(p.transform.position.x > -9.5f && (shield.transform.position - p.transform.position).magnitude < 0.1f);
		Fire shot = Fire.Instantiate(GameData.Me.EnemyPrefabs[0].GetComponent<EnemyControl>().CurrentFire, p.transform.position + Vector3.right * 1.2f, Quaternion.identity);
		Play.Run(0.06f);
		// A bullet placed 1.2 ahead of the ship is destroyed within 0.06 s and costs no health.
		Assert.True(shot == null);
		Assert.Equal(8f, p.Health);
		Play.Run(1);
		// After 1 s the shake is gone and the camera is back at (0, 0, -10).
		Assert.Null(cam.GetComponent<ShakeCamera>());
		Assert.Equal(new Vector3(0, 0, -10), cam.position);

		GameData.Score = 40;
		// A lethal hit stops the player and saves the score of 40 and the play time offline; the
		// die menu then stops time within 5 s.
		p.Damage(1000);
		Assert.False(PlayerInput.IsActive());
		PlayerData saved = PlayerData.LoadOffline();
		Assert.Equal(40L, saved.StageBestScores["episode_1"]);
		Assert.True(PlayerData.PlayTime > 0);
		Assert.Equal(PlayerData.PlayTime.ToString(), saved.ExtraData["PlayTime"]);
		Assert.True(Play.Until(() => Time.timeScale == 0, 5));
		Assert.NotNull(GameObject.Find("DieMenu"));
		Assert.Equal("Score 40", Text("DieMenuText"));
		// With no better score stored for episode_1, the second line reports a high score.
		Assert.Equal("High score yet!", Text("DieMenuText2"));
		Assert.Equal(StageObject.Instance().StagePlane.DieReason, Text("DieMenuReasonText"));
		Play.NoErrors();

		Episode("episode_1");
		// With a best of 500 stored, an enemy spawned at the ship's own x kills it within 8 s, and
		// the die menu shows that best instead.
		GameData.Me.Data.SetScore("episode_1", 500);
		Play.Run(0.1f);
		Spawn(0, PlayerInput.Instance.transform.position.x, 0);
		Assert.True(Play.Until(() => Time.timeScale == 0, 8));
		Assert.False(PlayerInput.IsActive());
		Assert.Equal("Your best 500", Text("DieMenuText2"));
		Play.NoErrors();
	}

	[Fact]
	public void ACheckpointRestoresTheShipAndItsPlanStartsFromItsStep() {
		Episode("episode_3");
		Play.Run(0.1f);
		PlayerInput.Instance.Health = 6;
		GameData.Me.MissileCount = 2;
		GameData.Me.PowerFire = 3;
		GameData.Me.SuperPowerCount = 1;
		GameData.Score = 123;
		// Saves step 2 of episode_3 as a checkpoint and reloads that scene; health, missiles,
		// power, super power and score must come back as they were set.
		Checkpoint("episode_3", 2);
		Application.LoadLevel("episode_3");
		Play.Run(0.1f);
		Assert.Equal(new float[] { 6, 2, 3, 1, 123 }, new float[] { PlayerInput.Instance.Health, GameData.Me.MissileCount, GameData.Me.PowerFire, GameData.Me.SuperPowerCount, GameData.Score });
		// Power 3 brings back a helper bot, and the ship starts at x = -5 without flying in.
		Assert.NotNull(Object.FindObjectOfType<PlayerBot>());
		Assert.Equal(-5f, PlayerInput.Instance.transform.position.x, 1);
		Assert.True(Play.Until(() => EnemyControl.CountTotalCreated(3) == 1, 10));
		// The plan resumes at the saved step: a type-3 enemy comes within 10 s, and the step-0
		// line "Our base is under attack." never shows.
		Assert.True(Play.Printed("label: Enemy approaching!"));
		Assert.False(Play.Printed("label: Our base is under attack."));

		// A checkpoint for another stage is dropped on load: tryAgain is cleared, step goes to 0,
		// score to 0 and health to 10, and the plan starts from its beginning.
		Checkpoint("episode_1", 1);
		Application.LoadLevel("episode_3");
		Play.Run(0.1f);
		Assert.False(GameData.tryAgain.tryAgain);
		Assert.Equal(0, GameData.tryAgain.step);
		Assert.Equal(0f, GameData.Score);
		Assert.Equal(10f, PlayerInput.Instance.Health);
		Assert.True(Play.Until(() => Play.Printed("label: Our base is under attack."), 3));
		Play.NoErrors();
	}
}
