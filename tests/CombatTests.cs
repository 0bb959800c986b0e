// Issues 3, 4 and 6, jobs 7 to 10 and 12: moving, firing, missiles, super power and pick-ups through the game's scripts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test here starts a live episode through Play and checks combat through active-object
/// counts, GameData and PlayerInput fields, animator clips and printed labels; each one ends with
/// Play.NoErrors.
/// </summary>
public class CombatTests
{
	// An episode with no tips; quiet stops the plan so that no wave or auto fire comes.
	static PlayerInput Episode(string scene = "episode_2", bool quiet = true) {
		Play.Episode(scene);
		Play.Run(0.1f);
		// Object.Destroy takes effect at the end of the frame, so the plan is gone only once Play
		// runs again.
		if (quiet) Object.Destroy(StageObject.Instance().StagePlane);
		return PlayerInput.Instance;
	}

	/// <summary>
	/// Unity's FindObjectsOfType leaves out inactive objects, so pooled bullets that have been
	/// switched off are not counted.
	/// </summary>
	static int Count<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }

	/// <summary>
	/// The fire prefab of the first enemy prefab serves the tests as a ready enemy bullet for
	/// Fire.Instantiate.
	/// </summary>
	static GameObject EnemyShot { get { return GameData.Me.EnemyPrefabs[0].GetComponent<EnemyControl>().CurrentFire; } }

	[Fact]
	public void DragMovesTheShipToTheLeftBoundaryEnemyFireHitsItAndBtnMissileLaunches() {
		PlayerInput p = Episode();
		Transform ship = p.transform;
		// After this drag of 10 steps, the ship must sit within 0.4 of (-3, 1) in world units.
		Play.Drag(new Vector2(300, 400), new Vector2(460, 480), 10);
		Play.Run(0.04f);
		Assert.InRange(ship.position.x, -3.4f, -2.6f);
		Assert.InRange(ship.position.y, 0.6f, 1.4f);
		// This drag goes far past the left edge, yet the ship stops between -6.7 and -6.3, so its
		// movement is clamped at a left boundary.
		Play.Drag(new Vector2(460, 400), new Vector2(0, 400), 20);
		Play.Run(0.04f);
		Assert.InRange(ship.position.x, -6.7f, -6.3f);
		// A bullet placed 2 units right of the ship must be switched off within 1 s by hitting it,
		// which costs one health point and leaves 9.
		Fire bullet = Fire.Instantiate(EnemyShot, ship.position + new Vector3(2, 0, 0), Quaternion.identity);
		Assert.True(Play.Until(() => !bullet.gameObject.activeSelf, 1));
		Assert.Equal(9, p.Health);
		// Fire.Instantiate hands back the same bullet, now inactive, instead of a new one, and
		// switches it on again at the new place.
		Assert.Same(bullet, Fire.Instantiate(EnemyShot, new Vector3(5, 3, 0), Quaternion.identity));
		Assert.True(bullet.gameObject.activeSelf);
		Play.Run(0.6f);
		// One tap spends a single missile, leaving 4, and puts two MessileBase objects in play.
		Play.Tap("BtnMissile");
		Assert.Equal(4, GameData.Me.MissileCount);
		Assert.Equal(2, Count<MessileBase>());
		Play.NoErrors();
	}

	[Fact]
	public void Enemy1ShotsAreOwnBulletsReusedOnceReturnedAndShowScoreSums() {
		PlayerInput p = Episode();
		// With the ship's collider off, no enemy bullet is spent on the ship, so the pool follows
		// shots fired and bullets returned.
		p.GetComponent<BoxCollider2D>().enabled = false;
		Enemy1 e = Play.Spawn<Enemy1>(2, 2, 0);
		e.CoolTime = 0;
		e.FireRate = 10;
		List<int> sizes = new List<int>();
		// The predicate records each pool size the first time it appears and stops once four sizes
		// are known, or after 1 s.
		Play.Until(() => { if (!sizes.Contains(Fire.PooledObjects.Count)) sizes.Add(Fire.PooledObjects.Count); return sizes.Count == 4; }, 1);
		// The pool grows in steps, from empty to 2, 7 and 10 bullets, rather than one bullet per
		// shot.
		Assert.Equal(new[] { 0, 2, 7, 10 }, sizes);
		e.FireRate = 0.001f;
		Assert.Equal(10, Fire.PooledObjects.Distinct().Count());
		Assert.True(Fire.PooledObjects.TrueForAll(f => f.gameObject.activeSelf));
		Assert.True(Play.Until(() => Fire.PooledObjects.Exists(f => !f.gameObject.activeSelf), 5));
		Fire back = (Fire)Fire.PooledObjects.Find(f => !f.gameObject.activeSelf);
		// A bullet goes back to the pool once it leaves the play area, past x = -8 or more than 5
		// above or below the middle.
		Assert.True(back.transform.position.x < -8 || Mathf.Abs(back.transform.position.y) > 5);
		e.FireRate = 10;
		Play.Run(0.02f);
		// Within 0.02 s the returned bullet is live again within 0.2 of the enemy's muzzle, so the
		// pool reuses it instead of growing.
		Assert.True(back.gameObject.activeSelf);
		Assert.True(Vector3.Distance(back.transform.position, e.AttackObject.position) < 0.2f);
		// Two ShowScore calls 0.1 s apart must show a single "+ 30" label, which is the sum 10 +
		// 20.
		e.ShowScore(10);
		Play.Run(0.1f);
		e.ShowScore(20);
		Play.Run(0.1f);
		Assert.True(Play.Printed("label: + 30"));
		Assert.False(Play.Printed("WALLA"));
		Play.NoErrors();
	}

	[Fact]
	public void BannerRefreshInAnEpisodeMovesTheHud() {
		// Boot places the banner at the top; the HUD of the episode loaded after 29 s must then
		// move down to make room for it.
		Play.Boot();
		Assert.True(Play.Printed("Banner ad shows at Top."));
		Play.Run(29f);
		GameData.Me.LoadLevel("episode_2");
		Play.Run(0.4f);
		Transform score = GameObject.Find("TextScore").transform;
		// The score text is at 0.97 right after loading and must drop below 0.9 within 1.5 s.
		Assert.Equal(0.97f, score.position.y, 3);
		Assert.True(Play.Until(() => score.position.y < 0.9f, 1.5f));
		// Final heights: 0.97 - 100/800 = 0.845 for the score text, 4.62 - 1.25 = 3.37 for the
		// life bar and 4.54 - 1.25 = 3.29 for the pause button.
		Assert.Equal(0.97f - 100f / 800, score.position.y, 3);
		Assert.Equal(4.62f - 1.25f, GameObject.Find("LifeBar").transform.position.y, 3);
		Assert.Equal(4.54f - 1.25f, GameObject.Find("BtnPlay").transform.position.y, 3);
		Play.NoErrors();
	}

	[Fact]
	public void VirtualStickAndClickHandlerButtonsReachThePlayer() {
		PlayerInput p = Episode();
		// A short drag from this screen point works the virtual stick: moving 22.4 right and 20 up
		// must give a positive change speed on both axes, which is printed on failure.
		Play.Drag(new Vector2(857.6f, 80), new Vector2(880, 100), 5);
		Assert.True(p.CurrentChangeSpeed.x > 0 && p.CurrentChangeSpeed.y > 0, p.CurrentChangeSpeed.ToString());
		// Taps at fixed screen points reach the fire and missile buttons through the click
		// handler, not by object name.
		Play.Tap(new Vector2(1020.8f, 64));
		Assert.Equal(1, Count<PlayerFire>());
		int missiles = Count<MessileBase>();
		Play.Tap(new Vector2(1148.8f, 64));
		Assert.Equal(4, GameData.Me.MissileCount);
		Assert.Equal(missiles + 2, Count<MessileBase>());
		Play.NoErrors();
	}

	// New objects from one shot: PlayerFire, PlayerFire2, PlayerLaser, PlayerLaser2, MessileBase.
	static int[] Weapons() { return new[] { Count<PlayerFire>(), Count<PlayerFire2>(), Count<PlayerLaser>(), Count<PlayerLaser2>(), Count<MessileBase>() }; }

	/// <summary>
	/// Counts the five weapon types before and after one InputProxyFire call and writes each
	/// difference as a digit in Weapons order, so "10002" means one PlayerFire and two MessileBase.
	/// </summary>
	static string Shot() {
		int[] before = Weapons();
		PlayerInput.InputProxyFire();
		return string.Concat(Weapons().Select((c, i) => c - before[i]));
	}

	// a heading in degrees from -180 to 180
	static float Turn(Transform t) { float z = t.eulerAngles.z; return z > 180 ? z - 360 : z; }

	[Fact]
	public void PowerOneToFiveSwitchesWeaponsAndHelperBotsComeAndLeave() {
		PlayerInput p = Episode();
		List<string> shots = new List<string>();
		List<float> turns = new List<float>();
		for (int power = 1; power <= 5; power++) {
			GameData.Me.PowerFire = power;
			p.PowerFireChanged();
			// Each power level gets three shots and power 5 gets a fourth, because i starts at -1;
			// that makes 16 shots in all.
			for (int i = power < 5 ? 0 : -1; i < 3; i++) {
				shots.Add(Shot());
				// The predicate always returns false, so Until runs the full 0.5 s between shots
				// while it logs the heading of every PlayerLaser2 in each frame.
				Play.Until(() => { turns.AddRange(Object.FindObjectsOfType<PlayerLaser2>().Select(l => Turn(l.transform))); return false; }, 0.5f);
			}
			Assert.Equal(power == 1 ? 0 : 2, Count<PlayerBot>());
		}
		// Per power: 1 fires one PlayerFire, 2 fires two, 3 to 5 fire three PlayerFire2 with a
		// PlayerLaser on some shots at 4 and 5 and two PlayerLaser2 once at 5; a missile pair
		// comes on the 1st, 5th, 9th and 13th shot.
		Assert.Equal("10002 10000 10000 20000 10002 20000 03000 03000 03002 03100 03000 03100 03002 03020 03000 03100", string.Join(" ", shots));
		// the two lasers of power 5 turn to +30 and -30 degrees and stop there
		Assert.Equal(30f, turns.Max(), 2);
		// Turn maps eulerAngles.z of 330 to -30, so that laser counts here as the minimum and not
		// as 330.
		Assert.Equal(-30f, turns.Min(), 2);
		PlayerBot bot = Object.FindObjectsOfType<PlayerBot>()[0];
		Assert.True(Vector3.Distance(bot.transform.position, bot.Target.position) < 1);
		GameData.Me.PowerFire = 1;
		p.PowerFireChanged();
		// Back at power 1, the bots must fly off to the left past x = -8.5 within 2 s and all be
		// gone within 5 s more.
		Play.Run(2);
		Assert.True(bot.transform.position.x < -8.5f);
		Assert.True(Play.Until(() => Count<PlayerBot>() == 0, 5));
		Play.NoErrors();
	}

	[Fact]
	public void BtnMissileLaunchesFourHomingPairsInSlowMotionAndShowsEmptyWhenNoneLeft() {
		Episode();
		GameData.Me.MissileCount = 0;
		// With no missiles left, a tap plays the "Empty" clip on the button and launches nothing.
		Play.Tap("BtnMissile");
		Assert.Equal("Empty", GameObject.Find("BtnMissile").GetComponent<Animator>().CurrentClip);
		Assert.Equal(0, Count<MessileBase>());
		GameData.Me.MissileCount = 5;
		Play.Spawn<EnemyControl>(2, 4, 3);
		EnemyControl b = Play.Spawn<EnemyControl>(2, 4, -3);
		Play.Tap("BtnMissile");
		Assert.Equal(4, GameData.Me.MissileCount);
		// One tap spends one missile, yet eight MessileBase objects must appear within 1.5 s,
		// which makes four pairs.
		Assert.True(Play.Until(() => Count<MessileBase>() == 8, 1.5f));
		// Tapping an enemy on screen marks it, and every missile in flight switches its Target to
		// that enemy.
		Play.Tap(Program.ScreenPoint(b.gameObject));
		Assert.Same(b.gameObject, EnemyControl.MarkedEnemy);
		Assert.True(Object.FindObjectsOfType<MessileBase>().All(m => m.Target == b.gameObject));
		// Comparing b with null uses Unity's check for destroyed objects, so the wait also ends
		// once b has been destroyed.
		Assert.True(Play.Until(() => b == null || b.Health < 14, 3));
		float slowest = Time.timeScale;
		// Samples the lowest time scale in each frame until TimeWrap is gone; the slow motion must
		// go below 1 and end at 1.1, the scale these tests expect in normal play.
		Assert.True(Play.Until(() => { slowest = System.Math.Min(slowest, Time.timeScale); return TimeWrap.Instance() == null; }, 5));
		Assert.True(slowest < 1, "slowest " + slowest);
		Assert.Equal(1.1f, Time.timeScale);
		Play.NoErrors();
	}

	[Fact]
	public void SuperPowerSweepsLasersThatHurtEnemiesAndReturnEnemyFire() {
		// With quiet false, the plan keeps running and the ship first flies in; the wait ends once
		// its mover is done.
		PlayerInput p = Episode("episode_1", false);
		Assert.True(Play.Until(() => p.MoverCompleted, 4));
		EnemyControl enemy = Play.Spawn<EnemyControl>(2, 3, 2);
		Fire bullet = Fire.Instantiate(EnemyShot, new Vector3(1, -2, 0), Quaternion.identity);
		GameData.Me.SuperPowerCount = 1;
		Play.Run(0.1f);
		Assert.True(Play.Printed("label: Super Available!"));
		// Tapping BtnFire spends the one super power, creates a single SuperPower and hides
		// BtnFire.
		Play.Tap("BtnFire");
		Assert.Equal(0, GameData.Me.SuperPowerCount);
		Assert.Equal(1, Count<SuperPower>());
		float slowest = Time.timeScale;
		Assert.True(Play.Until(() => { slowest = System.Math.Min(slowest, Time.timeScale); return Count<superPowerLaserBar>() == 2; }, 2));
		Assert.NotNull(TimeWrap.Instance());
		// The two laser bars move at -8 and 8 along x, so they sweep in opposite directions and
		// destroy the enemy and switch off its bullet.
		Assert.Equal(new[] { -8f, 8f }, Object.FindObjectsOfType<superPowerLaserBar>().Select(l => l.Speed.x).OrderBy(x => x));
		Assert.Null(GameObject.Find("BtnFire"));
		Assert.True(Play.Until(() => enemy == null && !bullet.gameObject.activeSelf, 2));
		Assert.Equal(1, EnemyControl.CountTotalDestryed(2));
		Assert.True(Play.Until(() => { slowest = System.Math.Min(slowest, Time.timeScale); return Count<superPowerLaserBar>() + Count<SuperPower>() == 0 && TimeWrap.Instance() == null; }, 4));
		// The sweep's slow motion must go below 0.2, and time returns to 1.1 once the bars,
		// SuperPower and TimeWrap are all gone.
		Assert.True(slowest < 0.2f, "slowest " + slowest);
		Assert.Equal(1.1f, Time.timeScale);
		Play.NoErrors();
	}

	// A pick-up dropped in front of the ship, run until it is taken.
	static void Crat(GameObject prefab) {
		// The crate is placed 1.5 units in front of the ship; the wait ends when it has been
		// destroyed on pickup, after 2 s at most.
		GameObject crat = (GameObject)Object.Instantiate(prefab, PlayerInput.Instance.transform.position + new Vector3(1.5f, 0, 0), Quaternion.identity);
		Assert.True(Play.Until(() => crat == null, 2));
		Play.Run(0.04f);
	}

	[Fact]
	public void PickUpsRaisePowerMissilesAndHealthWithinTheStageMaxima() {
		PlayerInput p = Episode();
		IPlan plan = StageObject.Instance().StagePlane;
		// A power crate raises PowerFire from 1 to 2, which also brings the two helper bots; at
		// plan.PowerMax a further crate changes nothing.
		Crat(GameData.Me.GO_CratPower);
		Assert.Equal(2, GameData.Me.PowerFire);
		Assert.Equal(2, Count<PlayerBot>());
		GameData.Me.PowerFire = plan.PowerMax;
		Crat(GameData.Me.GO_CratPower);
		Assert.Equal(plan.PowerMax, GameData.Me.PowerFire);
		GameData.Me.MissileCount = plan.MissileMax - 1;
		// From one below MissileMax, a crate reaches the maximum with "Missile +1"; the next crate
		// keeps it there and prints "Missile MAX".
		Crat(GameData.Me.GO_CratMissile);
		Assert.Equal(plan.MissileMax, GameData.Me.MissileCount);
		Assert.True(Play.Printed("label: Missile +1"));
		Crat(GameData.Me.GO_CratMissile);
		Assert.Equal(plan.MissileMax, GameData.Me.MissileCount);
		Assert.True(Play.Printed("label: Missile MAX"));
		p.Health = 5;
		// A health crate adds 3, taking health from 5 to 8; the next crate stops at
		// plan.HealthMax.
		Crat(GameData.Me.GO_CratHealth);
		Assert.Equal(8, p.Health);
		Crat(GameData.Me.GO_CratHealth);
		Assert.Equal(plan.HealthMax, p.Health);
		Play.NoErrors();
	}
}
