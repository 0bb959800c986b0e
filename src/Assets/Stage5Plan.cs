/*
 * Runs the scripted timeline of one stage as a coroutine. Execute resets per-run game state and,
 * from the shared GameData.tryAgain record, decides whether to resume at a checkpoint. It then
 * plays up to three phases in order: timed enemy waves, a second wave phase behind a spawned wall,
 * and a boss fight that always runs. Checkpoints 1 and 2 are written at the end of the first two
 * phases, so a retry skips the phases already cleared. After the boss falls it saves score and
 * play time, flies the player out, shows an ad and loads the stage info scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage5Plan : Plan
{
	private float stageStartTime;
    /// <summary>
    /// Scene-wide StageObject, linked back to this plan during Execute.
    /// </summary>
    private StageObject stage;
    /// <summary>
    /// Set by adLoadCB from the interstitial load result and read by forceShow.
    /// </summary>
    private bool isAddShowed;

	/// <summary>
	/// Reports this stage's DNAME as a screen view when the analytics instance exists.
	/// </summary>
	private void Start()
	{
		if (BELVETRA_Analytics.Instance != null)
			BELVETRA_Analytics.Instance.Screen (DNAME);
	}
	
	/// <summary>
	/// Registered as the interstitial load callback in Execute; stores whether loading succeeded.
	/// </summary>
	private void adLoadCB(bool loaded)
	{
		LOGOBJECT.Log("adLoadCB");
		this.isAddShowed = loaded;
	}
	
	/// <summary>
	/// After 10 seconds shows the interstitial, but only if the flag is still false and the ad
	/// reports itself loaded.
	/// </summary>
	private IEnumerator forceShow()
	{
		LOGOBJECT.Log("forceShow Start");
		
		yield return new WaitForSeconds(10);
		if (isAddShowed == false && BELVETRA_Admob.Instance.InterestialAd_IsLoaded())
		{
			BELVETRA_Admob.Instance.InterestialAd_Show();
		}
		
		LOGOBJECT.Log("forceShow Start END");
	}
	
	/// <summary>
	/// PlaneStart runs first, then one frame passes before the scene objects are looked up and the
	/// run state is reset.
	/// </summary>
	public override IEnumerator Execute()
	{
		PlaneStart();
		
		yield return null;
		GameData.Me.SuperPowerCount = 0;
		GameData.Me.StageCenterObject = GameObject.Find ("StageCenter").transform;
		GameData.Me.MissileCount = this.MissileMax;
		GameData.Me.PowerFire = 1;
		GameData.Me.Player.FireAuto = false;
		this.stage = StageObject.Instance ();
		this.stage.StagePlane = this;
		GameData.Me.AudioLevelSource.clip = this.LevelSound;
		GameData.Me.ToogleSound (true, true);
		JoystickFree.ResetVals (this.HealthMax, this.MissileMax, 1);
		
		// The callback is set before Load so the load result reaches adLoadCB.
		BELVETRA_Admob.Instance.InterestialAdLoadCallback = adLoadCB;
		BELVETRA_Admob.Instance.InterestialAd_Load();
		
		GameData.Me.InitTips ();
		
		// Resume only when a retry is pending for this same stage with step 0, 1 or 2; any other
		// record is reset to step 0 so the full stage plays.
		if(GameData.tryAgain.tryAgain && GameData.tryAgain.stage.Equals(DNAME) 
		   && GameData.tryAgain.step >= 0 && GameData.tryAgain.step < 3)
		{
			GameData.tryAgain.Apply();
			this.stepStart = GameData.tryAgain.step;
			GameData.tryAgain.makeEntry = true;
			
			// Resuming at step 2 skips the phase that spawns the wall and shuts the turrets down,
			// so both are recreated here; the wall gets a fixed position, unlike the spawn in the
			// second phase.
			if(stepStart >= 2)
			{
				GameObject go = GameObject.Instantiate(GameData.Me.GO_MotherShipWall) as GameObject;
				go.transform.position = new Vector3(-33.8f, 0f, 0f);
				
				GunTurretStage4[] turrets = GameObject.FindObjectsOfType<GunTurretStage4>();
								
				if(turrets != null)
				{
					foreach(GunTurretStage4 turret in turrets)
					{
						turret.DeActivate();
					}
				}
			}
		}
		else
		{
			GameData.tryAgain.tryAgain = false;
			GameData.tryAgain.step = 0;
			stepStart = 0;
			GameData.tryAgain.makeEntry = false;
		}
		

		// First phase, only from a fresh start: the player is flown from PlayerStart to
		// PlayerStay, polled every 0.3 s until the move completes, then control is enabled and
		// waves follow on a fixed schedule of waits.
		if(this.stepStart <= 0)
		{
			PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStart, GameData.Me.Stage.PlayerStay, 3);
			while (!GameData.Me.Player.MoverCompleted)
				yield return new WaitForSeconds (0.3f);
			GameData.Me.Tip_ShowLeaderboardTip();
			yield return new WaitForSeconds (0.1f);
			GameData.Me.ShowUpdate ("Lets break into mother ship!");
			
			GameData.Me.Player.EnableControl = true;
			yield return new WaitForSeconds(2);
			// PowerCheck drops a power crate only while PowerFire is below PowerMax, so repeated
			// calls add crates only when the player needs them.
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[2]);
			GameData.Me.Player.FireAuto = true;
			yield return new WaitForSeconds(6);
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[7]);
			
			yield return new WaitForSeconds(4);
			GameData.Me.CreateCratMissile();
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[7]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[8]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[9]);
			
			yield return new WaitForSeconds(6);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(2);
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(4);
			GameData.Me.CreateCratMissile();
			
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(1);
			
			yield return new WaitForSeconds(4);
			GameData.Me.InitEnemy(2);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate(GameData.Me.WavePrefabs[9]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			
			yield return new WaitForSeconds(4);
			GameData.Me.CreateCratMissile();
			PowerCheck(PowerMax, 1);
			GameData.Me.InitEnemy(2);
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			GameData.Me.InitEnemy(2);
			
			yield return new WaitForSeconds(4);
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			GameData.Me.InitEnemy(1);
			
			yield return new WaitForSeconds(5);
			PowerCheck(PowerMax, 1);
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(2);
			
			yield return new WaitForSeconds(5);
			GameData.Me.CreateCratMissile();
			PowerCheck(PowerMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(1.5f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[11]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[10]);
			
			yield return new WaitForSeconds(1.5f);
			GameData.Me.InitEnemy(2);
			
			yield return new WaitForSeconds(4);
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			
			yield return new WaitForSeconds(2);
			// The checkpoint is written only after every enemy instance is gone.
			while (EnemyControl.CountTotalInstance() > 0)
				yield return new WaitForSeconds (0.5f);
			
			yield return new WaitForSeconds(2);
			GameData.Me.ShowUpdate ("Checkpiont!");
			
			// Records checkpoint 1 for this stage, so a retry resumes at the second phase.
			GameData.tryAgain.Set(DNAME, 1);
			
			yield return new WaitForSeconds(2);
			GameData.tryAgain.Set(DNAME, 1);
		}

		// makeEntry is set only by the resume branch, which skips the fly-in, so the player is
		// placed at PlayerStay directly and gets control after 1 s; clearing the flag makes this
		// run once.
		if(GameData.tryAgain.makeEntry)
		{
			GameData.tryAgain.makeEntry = false;
			PlayerInput.Instance.transform.position = GameData.Me.Stage.PlayerStay.position;
			yield return new WaitForSeconds(1);
			PlayerInput.Instance.FireAuto = true;
			PlayerInput.Instance.EnableControl = true;
			
		}
				
		// Second phase, for a fresh start or a resume at step 1.
		if (stepStart <= 1) {

			GameObject go = GameObject.Instantiate(GameData.Me.GO_MotherShipWall) as GameObject;
			
			yield return new WaitForSeconds(2);
			GameData.Me.CreateCratHealth ();
			
			GameData.Me.ShowUpdate ("Mother ship signal is jammed!");
			
			yield return new WaitForSeconds(2);
			GameData.Me.ShowUpdate ("It's all upto you now");
			
			yield return new WaitForSeconds(2);
			PlayerInput.Instance.FireAuto = true;
			GameData.Me.InitEnemy (2);
			GameData.Me.InitEnemy (2);
			
			yield return new WaitForSeconds(3);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [9]);
			
			yield return new WaitForSeconds(8);
			GameData.Me.InitEnemy(3);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [10]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(6);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [10]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(8);
			PowerCheck (PowerMax, 1);
			GameData.Me.CreateCratMissile ();
			GameData.Me.InitEnemy (1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [10]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(5);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameData.Me.InitEnemy (1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [5]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [6]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [5]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [7]);
			
			yield return new WaitForSeconds(3);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [7]);
			
			yield return new WaitForSeconds(3);
			GameData.Me.InitEnemy (1);
			GameObject.Instantiate (GameData.Me.WavePrefabs [7]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [6]);
			
			yield return new WaitForSeconds(3);
			GameObject.Instantiate (GameData.Me.WavePrefabs [5]);
			
			yield return new WaitForSeconds(3);
			
			PowerCheck (PowerMax, 1);
			GameData.Me.CreateCratMissile ();
			GameObject.Instantiate (GameData.Me.WavePrefabs [10]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(2);
			GameObject.Instantiate (GameData.Me.WavePrefabs [10]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [11]);
			
			yield return new WaitForSeconds(8);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameData.Me.InitEnemy(3);
			
			yield return new WaitForSeconds(4);
			GameData.Me.CreateCratMissile ();
			GameObject.Instantiate (GameData.Me.WavePrefabs [1]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [8]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [1]);
			
			yield return new WaitForSeconds(4);
			GameObject.Instantiate (GameData.Me.WavePrefabs [8]);
			GameData.Me.CreateCratMissile ();
			
			PowerCheck (PowerMax, 1);
			yield return new WaitForSeconds(6);
			GameData.Me.CreateCratMissile ();
			GameData.Me.InitEnemy(2);
			GameData.Me.InitEnemy(2);
			
			yield return new WaitForSeconds(6);
			GameData.Me.CreateCratMissile ();
			PowerCheck (PowerMax, 1);
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(1);
			GameData.Me.InitEnemy(1);
			
			yield return new WaitForSeconds(1);
						
			PowerCheck (PowerMax, 1);
			yield return new WaitForSeconds(1);
			// Polls every second until the field is clear, then disables all turrets found in the
			// scene before writing checkpoint 2.
			while (EnemyControl.CountTotalInstance() > 0)
				yield return new WaitForSeconds (1);
			
			GunTurretStage4[] turrets = GameObject.FindObjectsOfType<GunTurretStage4>();
			
			if(turrets != null)
			{
				foreach(GunTurretStage4 turret in turrets)
				{
					turret.DeActivate();
				}
			}
						
			yield return new WaitForSeconds(2);
			GameData.Me.ShowUpdate ("Checkpiont!");
			
			
			// Checkpoint 2 makes a retry skip straight to the boss phase.
			GameData.tryAgain.Set(DNAME, 2);
			
			yield return new WaitForSeconds(2);
			GameData.tryAgain.Set(DNAME, 2);
		}

		// The boss phase always runs and waits here for any leftover enemies, including after a
		// resume at step 2.
		while (EnemyControl.CountTotalInstance() > 0)
				yield return new WaitForSeconds (1);
		
		GameData.Me.ShowUpdate ("ALERT!");
		
		yield return new WaitForSeconds(1);
		// Auto fire stays off during the alerts and comes back 2 s after the boss spawns.
		PlayerInput.Instance.FireAuto = false;
		GameData.Me.ShowUpdate ("ALERT!");

		yield return new WaitForSeconds(1);

		GameData.Me.CreateCratMissile ();
		GameData.Me.CreateCratHealth ();
		PowerCheck (PowerMax, 1);
		
		PowerCheck (PowerMax, 1);
		GameData.Me.ShowUpdate ("Enemy approaching!");

		yield return new WaitForSeconds(1);
		
		// Spawns type 9, whose destroyed count ends the loop below.
		GameData.Me.InitEnemy(9);
		
		yield return new WaitForSeconds(2);
		PlayerInput.Instance.FireAuto = true;
		
		yield return new WaitForSeconds(8);
		
		// lapCountMinor counts one-second polls; every 7 of them lapCountMajor goes up and
		// reinforcements arrive.
		int lapCountMajor = 0;
		int lapCountMinor = 0;
		while (EnemyControl.CountTotalDestryed (9) < 1) 
		{
			yield return new WaitForSeconds (1);
			
			lapCountMinor++;
			
			// At lapCountMajor 6 a missile crate (6 % 3) and a type 2 enemy (6 % 2) appear but no
			// health crate; at 18 all three appear.
			if (lapCountMinor >= 7) 
			{
				lapCountMinor-=7;
				lapCountMajor++;
				PowerCheck (PowerMax, 1);
				
				if (lapCountMajor % 9 == 0)
					GameData.Me.CreateCratHealth ();

				if (lapCountMajor % 3 == 0)
					GameData.Me.CreateCratMissile ();

				if (lapCountMajor % 2 == 0)
					GameData.Me.InitEnemy (2);

				// Random.Range with ints excludes the upper bound, so types 4 to 7 are drawn; the
				// first reinforcement brings two, later ones four.
				if (lapCountMajor < 2) 
				{
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
				} else 
				{
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
					GameData.Me.InitEnemy (UnityEngine.Random.Range (4, 8));
				}

                Enemy11 enemy = FindObjectOfType<Enemy11>();
                if (enemy != null)
                {
                    // Health is divided by 1000 and shown as a percentage with two decimals, so
                    // 250 shows as 25.00 percent.
                    GameData.Me.BossUpdate(string.Format("Health {0:P2}", enemy.Health / 1000f));
                }
			}
		}
		
		yield return new WaitForSeconds(1);
		
		// After the boss is destroyed, remaining enemies must also be cleared before the stage
		// ends.
		while (EnemyControl.CountTotalInstance() > 0)
				yield return new WaitForSeconds (1);
		
		GameData.Me.ClearAllFire ();
		GameData.Me.Player.FireAuto = false;
		// Score is floored to an int before saving, then this play time is added to the stored
		// total and saved.
		GameData.Me.Data.SetScore(GameData.Me.Stage.StagePlane.DNAME, (int)Mathf.Floor(GameData.Score));
        GameData.Me.Data.SetLevelUnlocked("episode_5", true);
		GameData.Me.UpdatePlayCount(false, false);
		LOGOBJECT.Clear ();
		
		LOGOBJECT.Log ("## " + PlayerData.PlayTime + " | " + GameData.Me.Stage.PlayTime);
		
		PlayerData.PlayTime += GameData.Me.Stage.PlayTime;
		
		LOGOBJECT.Log ("## " + PlayerData.PlayTime);
		
		PlayerData.Save ();
		
		GameData.Me.ShowUpdate ("Episode 4 Clear!");
		
		yield return new WaitForSeconds(1);
		// The player first flies from its current position back to PlayerStay, then out to
		// PlayerEnd, each move polled once per second.
		PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Player.transform, GameData.Me.Stage.PlayerStay, 2);
		while (!GameData.Me.Player.MoverCompleted)
			yield return new WaitForSeconds (1);
		yield return new WaitForSeconds(2);
		GameData.Me.ShowUpdate ("Score " + GameData.Score);
		PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStay, GameData.Me.Stage.PlayerEnd, 5);
		while (!GameData.Me.Player.MoverCompleted)
			yield return new WaitForSeconds (1);
		yield return new WaitForSeconds(2);
		
		GameData.Me.ShowAd ();
		yield return new WaitForSeconds(1);
		
		GameData.Me.ToogleSound (false, false);
		// Time scale is restored to 1 before the scene load, and PlaneEnd runs after the load
		// call.
		Time.timeScale = 1;
		Application.LoadLevel ("SceneStageInfo");
		PlaneEnd ();
	}
	
	/// <summary>
	/// Spawns a power crate when PowerFire is below need.
	/// </summary>
	void PowerCheck (int need, int max )
	{
		if (GameData.Me.PowerFire < need) 
		{
			GameData.Me.CreateCratPower ();
		}
	}
}
