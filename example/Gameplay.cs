// The start's gameplay prefabs (player weapons, enemies, waves, pick-ups, effects) and the four episode scenes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the gameplay prefabs once per boot and each episode scene from them. The public statics
/// are read by Menus.Kept and by Episode, so MakePrefabs has to run before any scene is built, as
/// Game.Boot does.
/// </summary>
static class Gameplay
{
	/// <summary>
	/// Null until MakePrefabs runs. Menus.Kept copies them into GameData.
	/// </summary>
	public static GameObject BotTop, BotDown, CratHealth, CratMissile, CratPower, MotherShipWall, TimeWrap, SuperPower;
	/// <summary>
	/// Cleared in place, not reassigned, at the start of MakePrefabs, so a second boot refills the
	/// same lists instead of doubling them. Any holder of these list references sees the new
	/// contents.
	/// </summary>
	public static List<GameObject> Enemies = new List<GameObject>();
	public static List<GameObject> Waves = new List<GameObject>();
	public static List<GameObject> Tips = new List<GameObject>();

	/// <summary>
	/// Referenced by later prefabs and by the player, so MakePrefabs must set each one before a
	/// helper reads it. For example, Bot reads playerFire2, and Turret reads explosion and
	/// enemyFire.
	/// </summary>
	static GameObject explosion, playerDie, shield, hit, poolBlast, enemyFire, enemyFire2, playerFire, playerFire2, laser, laser2, missile;

	public static void MakePrefabs() {
		Enemies.Clear(); Waves.Clear(); Tips.Clear();
		// Effect gives the prefab a DestroyAfter lifetime in seconds: 0.6 for an explosion, 1.5
		// for the player's death.
		explosion = Effect("Explosion", 0.6f);
		playerDie = Effect("PlayerExplosion", 1.5f);
		shield = Effect("PlayerShield", 4f);
		// The shield adds a 3 by 3 collider and ProtectSheild on top of the effect's sprite and
		// its 4 s lifetime.
		Build.Box(shield, 3f, 3f);
		Build.Add<ProtectSheild>(shield);
		hit = Pic(Build.Prefab("EnemyHit"));
		EnemyHitPrefab eh = Build.Add<EnemyHitPrefab>(hit);
		eh.sprites = Build.Sprites("Hit", 3);
		poolBlast = Pic(Build.Prefab("FireExplosion"));
		Build.Add<ExplosionPrefabPool>(poolBlast).TimeToDestroy = 0.3f;

		// The Shot arguments are name, tag, and collider width and height. Enemy shots are tagged
		// "f" and hit "Player", which is the tag Episode gives the player object.
		enemyFire = Shot("EnemyFire", "f", 0.3f, 0.3f);
		Fire f = Build.Add<Fire>(enemyFire);
		f.Speed = 3; f.Damage = 1; f.TagToHit = "Player"; f.ExplosionPrefab = poolBlast;
		enemyFire2 = Shot("EnemyFire2", "f", 0.4f, 0.2f);
		Fire2 f2 = Build.Add<Fire2>(enemyFire2);
		f2.Speed = 4; f2.Damage = 1; f2.TagToHit = "Player"; f2.ExplosionPrefab = poolBlast;
		// Player shots stay "Untagged" and use the small hit prefab as their explosion, where
		// enemy shots use poolBlast.
		playerFire = Shot("PlayerFire", "Untagged", 0.4f, 0.2f);
		PlayerFire pf = Build.Add<PlayerFire>(playerFire);
		pf.Speed = 12; pf.Damagae = 10; pf.ExplosionPrefab = hit;
		playerFire2 = Shot("PlayerFire2", "Untagged", 0.5f, 0.25f);
		PlayerFire2 pf2 = Build.Add<PlayerFire2>(playerFire2);
		pf2.Speed = 12; pf2.Damagae = 10; pf2.ExplosionPrefab = hit;

		laser = Shot("Laser", "Untagged", 15f, 0.4f);
		// The offset moves the 15-wide box so it spans local x 0 to 15. The beam then reaches
		// ahead of the object instead of being centred on it.
		laser.GetComponent<BoxCollider2D>().offset = new Vector2(7.5f, 0);
		Build.Audio(laser, "laser");
		PlayerLaser pl = Build.Add<PlayerLaser>(laser);
		pl.Damage = 40; pl.TimeOut = 0.6f; pl.ExplosionPrefab = hit;
		laser2 = Shot("Laser2", "Untagged", 15f, 0.3f);
		laser2.GetComponent<BoxCollider2D>().offset = new Vector2(7.5f, 0);
		Build.Audio(laser2, "laser2");
		PlayerLaser2 pl2 = Build.Add<PlayerLaser2>(laser2);
		pl2.Damage = 30; pl2.TimeOut = 0.8f; pl2.ExplosionPrefab = hit;

		missile = Shot("Missile", "Untagged", 0.4f, 0.2f);
		Build.Add<ParticleSystem>(missile);
		MessileBase mb = Build.Add<MessileBase>(missile);
		// The time range used by MessileBase is 0.3 to 0.5 s.
		mb.Speed = 7; mb.SpeedDirectionChange = 90; mb.Damage = 8; mb.AlterTimeMin = 0.3f; mb.AlterTimeMax = 0.5f;
		// The lock prefab is built here and is reachable only through the missile's
		// MissileLockPrefab.
		mb.MissileLockPrefab = Pic(Build.Prefab("TargetLock"));
		Build.Add<TargetLockedPrefab>(mb.MissileLockPrefab);
		mb.ExplsionPrefab = Effect("MissileExplosion", 0.5f);
		mb.SoundMessileFire = Build.Sound("missile_fire");

		// The two bots differ only in the y of LocationHome: (-10, 3) and (-10, -3).
		BotTop = Bot("BotTop", 3f);
		BotDown = Bot("BotDown", -3f);
		// Power and missile crates carry 1 and the health crate 3, and all move at 1.2. Episode
		// gives a stage only the power and missile crates, while CratHealth reaches GameData
		// through Menus.Kept.
		CratPower = Crate("CratPower", "Power", 1);
		CratMissile = Crate("CratMissile", "Missile", 1);
		CratHealth = Crate("CratHealth", "Life", 3);

		TimeWrap = Pic(Build.Prefab("TimeWrap"));
		Build.Add<TimeWrap>(TimeWrap).ScaleTo = 0.5f;
		// The 0.6 by 10 bar is reachable only through SuperPower.SuperPowerLaser.
		GameObject bar = Shot("SuperPowerLaser", "Untagged", 0.6f, 10f);
		Build.Add<superPowerLaserBar>(bar).ExplosionPrefab = hit;
		SuperPower = Pic(Build.Prefab("SuperPower"));
		Build.Box(SuperPower, 6f, 6f);
		Build.Add<SuperPower>(SuperPower).SuperPowerLaser = bar;
		// The events fire at 0.05, 0.3 and 0.8 s of a 1 s clip. The chained result is passed on as
		// the clip itself.
		Build.Animator(SuperPower, "SuperPower", Build.Clip("SuperPower", 1f).Event(0.05f, "OnAnim_TimeScooth").Event(0.3f, "OnAnimEnd").Event(0.8f, "DestroyMe"));

		MotherShipWall = Build.Prefab("MotherShipWall");
		// Obj sets world positions after parenting, so the parts below use world x 20, which is 10
		// to the right of this wall.
		MotherShipWall.transform.position = new Vector3(10, 0, 0);
		BackgroundMover wall = Build.Add<BackgroundMover>(MotherShipWall);
		wall.Speed = -0.35f; wall.LimitCheck = -45; wall.Offset = 10; wall.IsOneTime = true;
		Part("WallTop", MotherShipWall, 20, 4.5f);
		Part("WallBottom", MotherShipWall, 20, -4.5f);
		// Six turrets sit at x 10, 14, …, 30 with alternating y. For example, i = 0 gives (10,
		// 3.2) and i = 1 gives (14, -3.2). Turret parents to MotherShipWall, so the wall has to
		// exist first.
		for (int i = 0; i < 6; i++) Turret(10 + i * 4, i % 2 == 0 ? 3.2f : -3.2f);

		// One prefab is made per Kinds entry, and its index i is passed as the type. That keeps
		// Enemies[i], Kinds[i] and the parallel arrays in step.
		for (int i = 0; i < Kinds.Length; i++) {
			GameObject go = Build.Prefab(Kinds[i].Name);
			go.transform.position = new Vector3(10, 0, 0);
			Enemy(go, i);
			Enemies.Add(go);
		}

		// Line takes start x, y, count and path. It spaces enemies 1.2 apart: here five sit at x
		// 10, 11.2, 12.4, 13.6 and 14.8 on y 0, and each gets its own copy of the path (4, 0).
		Wave(w => Line(w, 10, 0, 5, V(4, 0)));
		Wave(w => Line(w, 10, 3, 5, V(5, 3), V(2, 0)));
		Wave(w => Line(w, 10, -3, 5, V(5, -3), V(2, 0)));
		// The lower row starts 0.6 later, half the 1.2 spacing, so the two rows interleave.
		Wave(w => { Line(w, 10, 2, 4, V(4, 2), V(1, 0)); Line(w, 10.6f, -2, 4, V(4, -2), V(1, 0)); });
		Wave(w => { Line(w, 10, 0, 3, V(3, 0)); Line(w, 11, 2, 2, V(5, 1), V(3, 0)); Line(w, 11, -2, 2, V(5, -1), V(3, 0)); });
		// The turn lists are mirrored, so the top enemy turns +30 first and the bottom one -30.
		Wave(w => { Curve(Child<Enemy5>(w, 10, 2.5f), 30, 0, 0, -30); Curve(Child<Enemy5>(w, 10, -2.5f), -30, 0, 0, 30); });
		Wave(w => { Curve(Child<Enemy6>(w, 10, 2.5f), 30, 0, 0, -30).FireType = 1; Curve(Child<Enemy6>(w, 11, -2.5f), -30, 0, 0, 30).FireType = 2; });
		// The middle Enemy8 gets Curve with no turns, which leaves an empty
		// OrientationChangeAmount.
		Wave(w => { Curve(Child<Enemy8>(w, 10, 3f), 30, 0, 0, 0, -30); Curve(Child<Enemy8>(w, 11, 0)); Curve(Child<Enemy8>(w, 12, -3f), -30, 0, 0, 0, 30); });
		// These values replace the StartupTime of 1 that Enemy sets.
		Wave(w => { Child<Enemy4>(w, 10, 1.5f).StartupTime = 1; Child<Enemy4>(w, 11, -1.5f).StartupTime = 1.5f; });
		Wave(w => { Child<Enemy7>(w, 10, 2f); Child<Enemy7>(w, 10, -2f); });
		Wave(w => Line(w, 10, 3.5f, 5, V(6, 3), V(4, -1), V(2, 0)));
		Wave(w => Line(w, 10, -3.5f, 5, V(6, -3), V(4, 1), V(2, 0)));
		Wave(w => Line(w, 10, 1, 6, V(5, 1), V(4, 0)));
		Wave(w => Line(w, 10, -1, 6, V(5, -1), V(4, 0)));
		// 13.6 is 10 + 3 × 1.2, just past the third enemy of the upper row, so the lower row
		// follows straight after it.
		Wave(w => { Line(w, 10, 3, 3, V(6, 0)); Line(w, 13.6f, -3, 3, V(6, 0)); });
		Wave(w => Line(w, 10, 0, 8, V(2, 0)));

		// Each name gives a prefab called "Tip_" plus the name, and a tip_name without the prefix.
		string[] tips = { "missile", "super", "enemy_near", "controlling", "leaderboard" };
		foreach (string t in tips) {
			GameObject tip = Build.Prefab("Tip_" + t);
			Build.Add<TipController>(tip).tip_name = t;
			Tips.Add(tip);
		}
	}

	/// <summary>
	/// Builds one episode scene. planType must be a Component that implements IPlan, because the
	/// AddComponent result is cast to IPlan and any other type throws InvalidCastException there.
	/// </summary>
	public static void Episode(string sceneName, System.Type planType) {
		Menus.Camera();
		// The "b" strips at ±7.5 and ±5.5 get BoundaryCheckingCollder. The "m" strips lie farther
		// out at ±9 and ±6 and have only a collider.
		Strip("BoundaryCheckingColliderLeft", "b", -7.5f, 0, 1, 10);
		Strip("BoundaryCheckingColliderRight", "b", 7.5f, 0, 1, 10);
		Strip("BoundaryCheckingColliderTop", "b", 0, 5.5f, 16, 1);
		Strip("BoundaryCheckingColliderBottom", "b", 0, -5.5f, 16, 1);
		Strip("MissileBoundaryLeft", "m", -9, 0, 1, 14);
		Strip("MissileBoundaryRight", "m", 9, 0, 1, 14);
		Strip("MissileBoundaryTop", "m", 0, 6, 19, 1);
		Strip("MissileBoundaryBottom", "m", 0, -6, 19, 1);
		Build.Obj("StageCenter", null, 0, 0);
		Decoration();

		// Only Stage1Plan starts the player at x -5, the same place as PlayerStay. Every other
		// plan starts it at -10, the same place as PlayerStart.
		bool flyIn = planType != typeof(Stage1Plan);
		GameObject player = Part("Player", null, 0, 0);
		player.tag = "Player";
		Build.Box(player, 1.2f, 0.7f);
		PlayerInput pi = Build.Add<PlayerInput>(player);
		pi.PlayerDiePrefab = playerDie; pi.PlayerShieldPrefab = shield;
		pi.PlayerBurner = Part("Burner", player, -0.8f, 0).transform;
		pi.PlayerBurnerFrontTop = Part("BurnerFrontTop", player, 0.4f, 0.4f).transform;
		pi.PlayerBurnerFrontBottom = Part("BurnerFrontBottom", player, 0.4f, -0.4f).transform;
		pi.MaxSpeed = 8; pi.MinSpeed = 1; pi.ChangeSpeedMax = 5; pi.ChangeSpeed = new Vector2(5, 5); pi.MotionSmooth = 0.1f;
		pi.GunTurrentNozzle = Part("GunTurretNozzle", player, 0.9f, 0).GetComponent<SpriteRenderer>();
		pi.GunTurretSplinterSprites = Build.Sprites("Splinter", 3);
		pi.AudioFireSound = Build.Sound("fire"); pi.AudioHitSound = Build.Sound("hit");
		pi.AudioCratHit = Build.Sound("crat"); pi.AudioPowerDown = Build.Sound("power_down");
		pi.AudioFire = Build.Audio(player); pi.AudioHit = Build.Audio(player); pi.AudioCrat = Build.Audio(player);
		pi.MissileLaunchPad_Top = Build.Obj("MissileLaunchPad_Top", player, -0.1f, 0.4f);
		pi.MissileLaunchPad_Bottom = Build.Obj("MissileLaunchPad_Bottom", player, 0.2f, -0.4f);
		// Fire2 is the same playerFire2 prefab that both bots fire.
		pi.CurrentFire = playerFire; pi.Fire2 = playerFire2;
		pi.Platform_Fire = Build.Obj("Platform_Fire", player, 0.8f, 0).transform;
		pi.LaserFirePrefab = laser; pi.Laser2FirePrefab = laser2; pi.CurrentMesile = missile;
		pi.BotPositionTop = Build.Obj("BotPositionTop", player, -1, 1.5f).transform;
		pi.BotPositionDown = Build.Obj("BotPositionDown", player, -1, -1.5f).transform;
		// Matches the plan's HealthMax, which is set below.
		pi.Health = 10;
		player.transform.position = new Vector3(flyIn ? -10 : -5, 0, 0);

		Hud();
		Stick();

		GameObject stageGo = Build.Obj("Stage");
		StageObject stage = Build.Add<StageObject>(stageGo);
		IPlan plan = (IPlan)stageGo.AddComponent(planType);
		plan.DNAME = sceneName;
		plan.LevelSound = Build.Sound("level_" + sceneName);
		plan.HealthMax = 10;
		// episode_3 gets 5, episode_4 gets 4 and any other name gets 3. Missiles are 8 for
		// episode_4 and 5 otherwise.
		plan.PowerMax = sceneName == "episode_3" ? 5 : sceneName == "episode_4" ? 4 : 3;
		plan.MissileMax = sceneName == "episode_4" ? 8 : 5;
		stage.PlayerStart = Build.Obj("PlayerStart", stageGo, -10, 0).transform;
		stage.PlayerStay = Build.Obj("PlayerStay", stageGo, -5, 0).transform;
		stage.PlayerEnd = Build.Obj("PlayerEnd", stageGo, 11, 0).transform;
		// Four points at x 9.5 and y 3, 1, -1 and -3.
		for (int i = 0; i < 4; i++) stage.PlatformsInit.Add(Build.Obj("PlatformInit" + i, stageGo, 9.5f, 3 - 2 * i));
		// the scene file's lists replace the ones made at construction, as Unity fills fields before Awake
		stage.Platforms1 = Points(stageGo, 3, 1.5f, 0, -1.5f);
		// Points gives one x with several ys. For example, Platforms2 is (4.5, 3), (4.5, 0) and
		// (4.5, -3).
		stage.Platforms2 = Points(stageGo, 4.5f, 3, 0, -3);
		stage.Platforms3 = Points(stageGo, 6, 2.5f, 1, -1, -2.5f);
		// AddRange copies the enemy prefabs into the stage's own list.
		stage.EnemyPrefabs.AddRange(Enemies);
		stage.Prefab_ScoreChangeObject = Menus.ScoreChange;
		stage.Prefab_Crat_PowerUp = CratPower;
		stage.Prefab_Crat_Missile = CratMissile;
	}

	/// <summary>
	/// Builds the HUD around one JoystickFree. Its two menus are created and then hidden, and
	/// inactive children stay hidden with their parent.
	/// </summary>
	static void Hud() {
		GameObject hud = Build.Obj("HUD");
		Build.Audio(hud, "missile_empty");
		JoystickFree j = Build.Add<JoystickFree>(hud);
		// Text positions are viewport fractions, so 0.5, 0.97 is top centre. LifeBar and FireLevel
		// below are world-space sprites.
		j.TextScore = Build.Text("TextScore", hud, 0.5f, 0.97f, "0", 22);
		j.GuiTextureLife = Part("LifeBar", hud, -6, 4.62f).GetComponent<SpriteRenderer>();
		Build.Animator(j.GuiTextureLife.gameObject, null, Build.Clip("Start", 0.3f));
		j.GuiTextureFire = Part("FireLevel", hud, -3.5f, 4.62f).GetComponent<SpriteRenderer>();
		Build.Animator(j.GuiTextureFire.gameObject, null, Build.Clip("Start", 0.3f));
		// Sprites names its frames name plus index, giving Life0 to Life19 here, Missiles0 to
		// Missiles10 and Fire0 to Fire4.
		j.TextureLifes = Build.Sprites("Life", 20);
		j.TextureMissiles = Build.Sprites("Missiles", 11);
		j.TextureFires = Build.Sprites("Fire", 5);
		j.spriteSoundOn = Build.Sprite("SoundOn"); j.spriteSoundOff = Build.Sprite("SoundOff");
		j.spriteMusicOn = Build.Sprite("MusicOn"); j.spriteMusicOff = Build.Sprite("MusicOff");
		j.spritePlayOn = Build.Sprite("PlayOn"); j.spritePlayOff = Build.Sprite("PlayOff");
		// Button takes world x, y, collider width and height. It puts the button on the UI layer
		// at z -1.
		j.BtnPlay = Build.Button("BtnPlay", hud, 7, 4.54f, 1.2f, 0.9f);
		j.BtnMissile = Build.Button("BtnMissile", hud, 6.6f, -1.2f, 1.5f, 1.5f);
		Build.Animator(j.BtnMissile.gameObject, null, Build.Clip("Start", 0.3f), Build.Clip("Empty", 0.5f));
		j.BtnFire = Build.Button("BtnFire", hud, 6.6f, 1.2f, 1.5f, 1.5f);
		// BtnFire is built with its collider but starts inactive.
		j.BtnFire.gameObject.SetActive(false);
		j.ArrowObject = Part("ArrowObject", hud, 0, 0).transform;
		j.ArrowObject2 = Part("ArrowObject2", hud, 0, 0).transform;
		j.ArrowObject3 = Part("ArrowObject3", hud, 0, 0).transform;
		j.StartPointObject = Part("StartPointObject", hud, 0, 0).transform;

		j.IngameMenu = Build.Obj("IngameMenu", hud);
		j.IngameMenuText = Build.Text("IngameMenuText", j.IngameMenu, 0.5f, 0.8f, "", 20);
		j.IngameMenuText2 = Build.Text("IngameMenuText2", j.IngameMenu, 0.5f, 0.72f, "", 14);
		MenuButtons(j.IngameMenu);
		j.BtnSound = Build.Button("BtnSound", j.IngameMenu, -2.5f, -3);
		j.BtnMusic = Build.Button("BtnMusic", j.IngameMenu, 2.5f, -3);
		j.IngameMenu.SetActive(false);

		j.DieMenu = Build.Obj("DieMenu", hud);
		j.DieMenuText = Build.Text("DieMenuText", j.DieMenu, 0.5f, 0.8f, "", 20);
		j.DieMenuText2 = Build.Text("DieMenuText2", j.DieMenu, 0.5f, 0.72f, "", 14);
		j.DieMenuReasonText = Build.Text("DieMenuReasonText", j.DieMenu, 0.5f, 0.64f, "", 14);
		MenuButtons(j.DieMenu);
		j.DieMenu.SetActive(false);
	}

	/// <summary>
	/// Both menus get these five identically named buttons under different parents.
	/// </summary>
	static void MenuButtons(GameObject menu) {
		Build.Button("BtnMenuPlay", menu, 0, 1);
		Build.Button("BtnMenuRestart", menu, -2.5f, -1);
		Build.Button("BtnMenuStartOver", menu, 0, -1);
		Build.Button("BtnMenuHome", menu, 2.5f, -1);
		Build.Button("BtnLeaderboard", menu, 0, -3);
	}

	static void Stick() {
		GameObject stick = Build.Obj("VirtualStick");
		Joystick js = Build.Add<Joystick>(stick);
		// The 64-pixel ball inset at 32 sits centred in the 128-pixel holder, because 32 + 64 / 2
		// = 64 = 128 / 2.
		js.TrackHolder = Build.Picture("TrackHolder", stick, 0.62f, 0.02f, new Rect(0, 0, 128, 128));
		js.TrackBall = Build.Picture("TrackBall", stick, 0.62f, 0.02f, new Rect(32, 32, 64, 64));
		GameObject clicks = Build.Obj("UIClickHandler");
		UIClickHandler h = Build.Add<UIClickHandler>(clicks);
		h.elementsToTrack.Add(Build.Picture("UI_Machinegun", clicks, 0.76f, 0.02f, new Rect(0, 0, 96, 96)));
		// This GUITexture shares the name BtnMissile with the HUD's sprite button.
		h.elementsToTrack.Add(Build.Picture("BtnMissile", clicks, 0.86f, 0.02f, new Rect(0, 0, 96, 96)));
	}

	/// <summary>
	/// The decorations sit at z 5 to 8, behind the gameplay at z 0 and in front of the camera at
	/// -10.
	/// </summary>
	static void Decoration() {
		for (int i = 0; i < 3; i++) {
			// The three star fields start at (-6, 3), (0, 0) and (6, -3), each at z 5.
			BackgroundMover star = Build.Add<BackgroundMover>(Part("Stars" + i, null, -6 + i * 6, 3 - i * 3, 5));
			star.Speed = -1.5f; star.Offset = 9; star.LimitCheck = -9;
			star.RandomRangeYRange = new List<float> { -4, -2, 0, 2, 4 };
		}
		BackgroundMover planet = Build.Add<BackgroundMover>(Part("Planet", null, 4, 2, 6));
		planet.Speed = -0.3f; planet.Offset = 12; planet.LimitCheck = -12; planet.RotationSpeed = new Vector3(0, 0, 5);
		BackgroundMoverSpecial nebula = Build.Add<BackgroundMoverSpecial>(Part("Nebula", null, -2, 1, 8));
		// Both shift points keep the nebula's starting z of 8.
		nebula.ShiftA = new Vector3(-2, 1, 8); nebula.ShiftB = new Vector3(2, -1, 8); nebula.ShiftSpeed = 0.2f;
		GameObject comet = Part("Comet", null, 3, -3, 7);
		// The looping 1.5 s clip calls RestartAfterRandomTime at its end.
		Build.Animator(comet, "Comet", Build.Clip("Comet", 1.5f, true).Event(1.5f, "RestartAfterRandomTime"));
		Build.Add<AnimationHelper>(comet);
		Build.Add<TEST_SCRIPT>(Part("Satellite", null, -4, -3, 7));
	}

	/// <summary>
	/// Creates the object and a SpriteRenderer whose sprite is named after it.
	/// </summary>
	static GameObject Part(string name, GameObject parent, float x, float y, float z = 0) {
		GameObject go = Build.Obj(name, parent, x, y, z);
		Build.Add<SpriteRenderer>(go).sprite = Build.Sprite(name);
		return go;
	}

	/// <summary>
	/// Does the same as Part, but for an existing object such as a prefab.
	/// </summary>
	static GameObject Pic(GameObject go) {
		Build.Add<SpriteRenderer>(go).sprite = Build.Sprite(go.name);
		return go;
	}

	static GameObject Effect(string name, float seconds) {
		GameObject go = Pic(Build.Prefab(name));
		Build.Add<DestroyAfter>(go).TimeToDestroy = seconds;
		return go;
	}

	/// <summary>
	/// Gives only a sprite, a tag and a box. The caller adds the shot's behaviour.
	/// </summary>
	static GameObject Shot(string name, string tag, float w, float h) {
		GameObject go = Pic(Build.Prefab(name));
		go.tag = tag;
		Build.Box(go, w, h);
		return go;
	}

	/// <summary>
	/// Only "b" strips get a BoundaryCheckingCollder component.
	/// </summary>
	static void Strip(string name, string tag, float x, float y, float w, float h) {
		GameObject go = Build.Obj(name, null, x, y);
		go.tag = tag;
		Build.Box(go, w, h);
		if (tag == "b") Build.Add<BoundaryCheckingCollder>(go);
	}

	/// <summary>
	/// Each y gives a child named "Platform" at the same x.
	/// </summary>
	static List<GameObject> Points(GameObject parent, float x, params float[] ys) {
		List<GameObject> list = new List<GameObject>();
		foreach (float y in ys) list.Add(Build.Obj("Platform", parent, x, y));
		return list;
	}

	static GameObject Bot(string name, float y) {
		GameObject go = Pic(Build.Prefab(name));
		PlayerBot b = Build.Add<PlayerBot>(go);
		b.NozzleSprites = Build.Sprites("BotNozzle", 3);
		// The nozzle and the fire position share a spot 0.5 units to the right in world x.
		b.NozzleSpriteRenderer = Part("Nozzle", go, 0.5f, 0).GetComponent<SpriteRenderer>();
		b.FirePosition = Build.Obj("FirePosition", go, 0.5f, 0).transform;
		b.Prefab_Fire = playerFire2;
		b.LocationHome = new Vector3(-10, y, 0);
		return go;
	}

	static GameObject Crate(string name, string type, int value) {
		GameObject go = Pic(Build.Prefab(name));
		Build.Box(go, 0.8f, 0.8f);
		Crats c = Build.Add<Crats>(go);
		c.Type = type; c.Value = value; c.Speed = 1.2f;
		return go;
	}

	/// <summary>
	/// The attack points lie 0.4 left of the turret and 0.2 above and below it. Obj uses world
	/// coordinates, which is why x and y are added.
	/// </summary>
	static void Turret(float x, float y) {
		GameObject go = Part("Turret", MotherShipWall, x, y);
		Build.Box(go, 0.8f, 0.8f);
		GunTurretStage4 t = Build.Add<GunTurretStage4>(go);
		t.SpriteSilo = Build.Sprite("Silo"); t.SpriteTurret = Build.Sprite("Turret");
		t.RotationSpeed = 30; t.FireInterval = 4; t.FireRoundInterval = 0.15f; t.FireRoundsToFire = 2;
		t.ExplosionPrefab = explosion; t.FirePrefab = enemyFire; t.MovingSound = Build.Sound("turret");
		t.AttackObject1 = Build.Obj("AttackObject1", go, x - 0.4f, y + 0.2f);
		t.AttackObject2 = Build.Obj("AttackObject2", go, x - 0.4f, y - 0.2f);
	}

	/// <summary>
	/// Kinds and the four arrays are parallel, with index i giving type, health, speed, fire rate
	/// and collider size. A new kind needs an entry in each array, or Enemy reads past an array's
	/// end. Index 9, Enemy11, has 1000 health and size 3.2.
	/// </summary>
	static readonly System.Type[] Kinds = { typeof(Enemy00), typeof(Enemy0), typeof(Enemy1), typeof(Enemy3), typeof(Enemy4),
		typeof(Enemy5), typeof(Enemy6), typeof(Enemy7), typeof(Enemy8), typeof(Enemy11) };
	static readonly float[] Health = { 10, 14, 14, 30, 10, 10, 10, 10, 10, 1000 };
	static readonly float[] Speed = { -2.5f, 2, 2, 1.5f, 2.5f, 2.5f, 2.5f, 1.2f, 2.5f, 2 };
	static readonly float[] Rate = { 0, 0.3f, 0.25f, 0.2f, 0, 0, 0, 0, 0, 0.3f };
	static readonly float[] Size = { 1, 1, 1.2f, 1.5f, 1, 1, 1, 1, 1, 3.2f };

	static EnemyControl Enemy(GameObject go, int type) {
		go.tag = "e";
		Pic(go);
		// The box is square except for type 9, which gets 3.2 by 6.
		Build.Box(go, Size[type], type == 9 ? 6 : Size[type]);
		Build.Audio(go);
		// Every type in Kinds must derive from EnemyControl, or this cast throws.
		EnemyControl e = (EnemyControl)go.AddComponent(Kinds[type]);
		e.Type = type; e.Health = Health[type]; e.Speed = Speed[type]; e.FireRate = Rate[type];
		e.CurrentFire = enemyFire; e.ExplosionPrefab = explosion;
		e.HitSound = Build.Sound("enemy_hit"); e.FireSound = Build.Sound("enemy_fire");
		// p is read after the caller has placed the object, so the attack point lands just left of
		// the box. For size 1 at x 10 that is 10 - 0.5 - 0.1 = 9.4.
		Vector3 p = go.transform.position;
		e.AttackObject = Build.Obj("AttackObject", go, p.x - Size[type] / 2 - 0.1f, p.y).transform;
		if (e is Enemy00) ((Enemy00)e).Destination = new List<Vector3> { V(3, 0) };
		if (e is Enemy0) { Enemy0 x = (Enemy0)e; x.CoolTime = 1; x.FireUpTime1 = 10; x.FireUpTime2 = 20; }
		if (e is Enemy1) ((Enemy1)e).CoolTime = 1;
		if (e is Enemy3) { Enemy3 x = (Enemy3)e; x.CoolTime = 1; x.CurrentFire2 = enemyFire2; x.ExtraNextFireGap = 10; }
		if (e is Enemy4) { Enemy4 x = (Enemy4)e; x.StartupTime = 1; x.DirectionChangeTime = 0.5f; x.DirectionChangeAmount = 20; }
		// Curve with no turns gives an empty turn list. Waves call Curve again with their own
		// turns, which replaces it.
		if (e is Enemy5 || e is Enemy6 || e is Enemy8) Curve(e);
		// This replaces the enemyFire that every enemy got above.
		if (e is Enemy7) { Enemy7 x = (Enemy7)e; x.CurrentFire = enemyFire2; x.CoolTime = 5; x.SpeedChase = 4; x.FireAlterTime = 4; }
		if (e is Enemy11) Boss((Enemy11)e, p.x, p.y);
		return e;
	}

	static void Boss(Enemy11 boss, float x, float y) {
		boss.CoolTime = 2; boss.CurrentFire2 = enemyFire2;
		// Transform outlasts Enemy11's 3 s wait, its 10 s of laser and 3 s back, so the laser goes on and off again
		boss.animator = Build.Animator(boss.gameObject, null, Build.Clip("Transform", 17f).Event(17f, "Animation_State1Done"));
		// the beam across the screen from the boss's nose: its trigger pulses on while "Init" plays
		GameObject beam = Part("BossLaser", boss.gameObject, x - 8.6f, y);
		beam.tag = "l";
		// The trigger starts disabled. The looping 0.2 s Init clip enables it at 0 and disables it
		// at 0.1, so it is on for half of each loop.
		Build.Box(beam, 14, 0.6f).enabled = false;
		Build.Add<EnemyLaser>(beam);
		boss.LaserAnimator = Build.Animator(beam, null, Build.Clip("Init", 0.2f, true).Enabled(0, typeof(BoxCollider2D), true).Enabled(0.1f, typeof(BoxCollider2D), false));
		// The fire points are relative to the boss position: two at 1.5 left and ±1.2, two at 0.5
		// left and ±1.5.
		boss.FireLocation1 = Build.Obj("FireLocation1", boss.gameObject, x - 1.5f, y + 1.2f).transform;
		boss.FireLocation2 = Build.Obj("FireLocation2", boss.gameObject, x - 1.5f, y - 1.2f).transform;
		boss.FireLocation3 = Build.Obj("FireLocation3", boss.gameObject, x - 0.5f, y + 1.5f).transform;
		boss.FireLocation4 = Build.Obj("FireLocation4", boss.gameObject, x - 0.5f, y - 1.5f).transform;
	}

	static T Child<T>(GameObject wave, float x, float y) where T : EnemyControl {
		// The Kinds index comes from Array.IndexOf. A type not in Kinds gives -1, and the array
		// reads in Enemy then throw. The object is named after the type.
		return (T)Enemy(Build.Obj(typeof(T).Name, wave, x, y), System.Array.IndexOf(Kinds, typeof(T)));
	}

	/// <summary>
	/// Each call gives fresh lists and a FireOnLoop of 3. Enemy8's FireOnLoop holds floats rather
	/// than ints, and it gets no FirePrefab here.
	/// </summary>
	static T Curve<T>(T e, params float[] turns) where T : EnemyControl {
		List<float> amounts = new List<float>(turns);
		if (e is Enemy5) { Enemy5 x = e as Enemy5; x.OrientationChangeAmount = amounts; x.SpeedChangeAmount = new List<float>(); x.FireOnLoop = new List<int> { 3 }; x.FirePrefab = enemyFire; }
		if (e is Enemy6) { Enemy6 x = e as Enemy6; x.OrientationChangeAmount = amounts; x.SpeedChangeAmount = new List<float>(); x.FireOnLoop = new List<int> { 3 }; x.FirePrefab = enemyFire; }
		if (e is Enemy8) { Enemy8 x = e as Enemy8; x.OrientationChangeAmount = amounts; x.SpeedChangeAmount = new List<float>(); x.FireOnLoop = new List<float> { 3 }; }
		return e;
	}

	static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }

	static void Line(GameObject wave, float x, float y, int count, params Vector3[] path) {
		// Every enemy gets its own copy of path, so changing one Destination leaves the others
		// alone.
		for (int i = 0; i < count; i++) Child<Enemy00>(wave, x + i * 1.2f, y).Destination = new List<Vector3>(path);
	}

	/// <summary>
	/// The name is taken before fill and the prefab is added after it. Waves.Count therefore equals
	/// this wave's index, so the first wave is Wave0.
	/// </summary>
	static void Wave(System.Action<GameObject> fill) {
		GameObject w = Build.Prefab("Wave" + Waves.Count);
		fill(w);
		Waves.Add(w);
	}
}
