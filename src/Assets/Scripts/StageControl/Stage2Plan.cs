/*
 * Runs the second stage as one long coroutine. It resets shared GameData state, then either
 * resumes from a saved retry step or starts at step 0. A fresh run plays a timed series of enemy
 * waves and crate drops, followed by a boss phase that ends once ten type-2 enemies are destroyed.
 * The outro saves the score, unlocks the next episode and loads the stage info scene. Retry
 * progress lives in the shared GameData.tryAgain record, so a retry after step 1 is recorded skips
 * straight to the boss phase.
 */
using UnityEngine;
using System.Collections;

public class Stage2Plan : Plan
{
	private float stageStartTime;
	/// <summary>
	/// Stage singleton captured in Execute; its PlayTime is added to the saved player total at the
	/// end of the stage.
	/// </summary>
	private StageObject stage;
	/// <summary>
	/// Holds the last interstitial load result reported through adLoadCB; forceShow shows an ad
	/// only while this is false.
	/// </summary>
	private bool isAddShowed;
	public Stage2Plan ()
	{
	}

	/// <summary>
	/// Reports the screen name to analytics only when the analytics singleton exists.
	/// </summary>
	private void Start()
	{
		if(BELVETRA_Analytics.Instance != null){
			BELVETRA_Analytics.Instance.Screen(DNAME);
		}
	}
	
	private void adLoadCB(bool loaded)
	{
		LOGOBJECT.Log("adLoadCB");
		isAddShowed = loaded;
	}
	
	/// <summary>
	/// Waits ten seconds, then shows the interstitial only if no successful load was reported and
	/// the ad is loaded by then.
	/// </summary>
	private IEnumerator forceShow()
	{
		LOGOBJECT.Log("forceShow Start");
		yield return new WaitForSeconds(10);
		if(!isAddShowed && BELVETRA_Admob.Instance.InterestialAd_IsLoaded()){
			BELVETRA_Admob.Instance.InterestialAd_Show();
		}
		LOGOBJECT.Log("forceShow Start END");
	}

	public override IEnumerator Execute()
	{
		PlaneStart();
		yield return null;

		GameData.Me.SuperPowerCount = 0;
		// Requires an object named StageCenter in the scene; if Find returns null, reading
		// transform throws.
		GameData.Me.StageCenterObject = GameObject.Find("StageCenter").transform;
		
		GameData.Me.MissileCount = MissileMax;
		GameData.Me.PowerFire = 1;
		GameData.Me.Player.FireAuto = false;

		stage = StageObject.Instance();
		stage.StagePlane = this;

		GameData.Me.AudioLevelSource.clip = LevelSound;
		GameData.Me.ToogleSound(true, true);
		
		JoystickFree.ResetVals(HealthMax, MissileMax, 1);
		
		// The callback is assigned before Load is called, so the load result reaches adLoadCB.
		BELVETRA_Admob.Instance.InterestialAdLoadCallback = adLoadCB;
		BELVETRA_Admob.Instance.InterestialAd_Load();

		GameData.Me.InitTips ();
		// Resumes only for this stage's name with step 0 or 1. For example, step 1 gives stepStart
		// 1, which skips the opening waves and sets makeEntry so the player is placed at
		// PlayerStay. Any other state resets to a fresh start at step 0.
		if(GameData.tryAgain.tryAgain && GameData.tryAgain.stage.Equals(DNAME) && GameData.tryAgain.step>=0 && GameData.tryAgain.step<2){
			GameData.tryAgain.Apply();
			stepStart = GameData.tryAgain.step;
			GameData.tryAgain.makeEntry = true;
		}else{
			GameData.tryAgain.tryAgain = false;
			GameData.tryAgain.step = 0;
			stepStart = 0;
			GameData.tryAgain.makeEntry = false;
		}
		// The scripted opening waves run only on a fresh start or on a retry saved at step 0.
		if(stepStart <= 0){

			PlayerMover.Attach(GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStart, GameData.Me.Stage.PlayerStay, 3.0f);
			// Polls once per second, so control can lag the end of the move by up to a second.
			while(!GameData.Me.Player.MoverCompleted){
				yield return new WaitForSeconds(1);
			}
			GameData.Me.Tip_ShowLeaderboardTip();
			GameData.Me.ShowUpdate("Kill them all!");
			GameData.Me.Player.EnableControl = true;
			yield return new WaitForSeconds(2);

			GameData.Me.Tip_ShowControlTip();
			yield return new WaitForSeconds(0.5f);

			GameData.Me.ShowUpdate("Here they comes...");

			EnemyControl.LogCount ();
			// Wave numbers index GameData.Me.WavePrefabs; this stage uses indexes up to 9, so the
			// array needs at least ten entries.
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			yield return new WaitForSeconds(1.0f);
			GameData.Me.Player.FireAuto = true;
			yield return new WaitForSeconds(4.0f);
			EnemyControl.LogCount ();

			// Drops a power crate only while fire power is below 2.
			PowerCheck(2, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[0]);

			yield return new WaitForSeconds(5.0f);
			PowerCheck(2, 1);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[2]);

			yield return new WaitForSeconds(5.0f);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(2.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			GameData.Me.CreateCratMissile();
			yield return new WaitForSeconds(4.0f);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			yield return new WaitForSeconds(3.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			GameData.Me.InitEnemy(1);
			GameData.Me.Tip_ShowMissileTip();
			yield return new WaitForSeconds(4.0f);
			PowerCheck(2, 1);
			EnemyControl.LogCount ();

			GameData.Me.Tip_ShowEnemyTip(0);
			PowerCheck(GameData.Me.PowerFireMax, 1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			yield return new WaitForSeconds(2.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(6.0f);
			GameData.Me.CreateCratMissile();
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[3]);
			yield return new WaitForSeconds(8.0f);
			PowerCheck(GameData.Me.PowerFireMax, 1);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[4]);
			yield return new WaitForSeconds(8.0f);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [9]);
			yield return new WaitForSeconds(2.0f);
			PowerCheck(GameData.Me.PowerFireMax, 1);
			GameData.Me.CreateCratMissile();
			GameObject.Instantiate(GameData.Me.WavePrefabs[5]);
			yield return new WaitForSeconds(4.0f);
			PowerCheck(GameData.Me.PowerFireMax, 1);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[7]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(2.0f);
			GameData.Me.CreateCratHealth();
			GameData.Me.CreateCratMissile();
			GameData.Me.InitEnemy(1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[6]);
			yield return new WaitForSeconds(8.0f);
			PowerCheck(GameData.Me.PowerFireMax, 2);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[0]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(3.0f);
			GameData.Me.InitEnemy(1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[2]);
			yield return new WaitForSeconds(8.0f);
			EnemyControl.LogCount ();
			GameData.Me.CreateCratMissile();
			GameObject.Instantiate(GameData.Me.WavePrefabs[0]);
			GameObject.Instantiate(GameData.Me.WavePrefabs[2]);
			yield return new WaitForSeconds(2.0f);
			GameData.Me.InitEnemy(1);
			GameObject.Instantiate(GameData.Me.WavePrefabs[8]);
			yield return new WaitForSeconds(8.0f);
			PowerCheck(GameData.Me.PowerFireMax, 2);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [9]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(2.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[8]);
			yield return new WaitForSeconds(8.0f);
			PowerCheck(GameData.Me.PowerFireMax, 2);
			GameData.Me.CreateCratMissile();
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [9]);
			GameData.Me.InitEnemy(1);
			GameData.Me.CreateCratMissile();
			yield return new WaitForSeconds(3.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[8]);
			yield return new WaitForSeconds(8.0f);
			PowerCheck(GameData.Me.PowerFireMax, 2);
			EnemyControl.LogCount ();
			GameObject.Instantiate(GameData.Me.WavePrefabs[1]);
			GameObject.Instantiate (GameData.Me.WavePrefabs [9]);
			GameData.Me.InitEnemy(1);
			yield return new WaitForSeconds(2.0f);
			GameObject.Instantiate(GameData.Me.WavePrefabs[8]);
			GameData.Me.CreateCratMissile();
			GameData.Me.CreateCratHealth();
			yield return new WaitForSeconds(8.0f);

			//========= Wating for Finish ============================
			while(EnemyControl.CountTotalInstance()>0){
				Debug.Log("Waiting for 0 :: " + EnemyControl.CountTotalInstance());
				yield return new WaitForSeconds(1.0f);
			}
			// Recorded only after every spawned enemy is gone, so a retry from here resumes at the
			// boss phase.
			GameData.tryAgain.Set(DNAME, 1);
		}

		if(GameData.tryAgain.makeEntry){
			// On a resumed run the player skips the entry flight and is placed directly at the
			// stay point.
			PlayerInput.Instance.transform.position = GameData.Me.Stage.PlayerStay.position;
		}
		GameData.Me.ShowUpdate("Enemy approching...");
		yield return new WaitForSeconds(3f);
		
		PlayerInput.Instance.FireAuto = false;
		GameData.Me.ShowUpdate("ALERT!");
		yield return new WaitForSeconds(1);
		GameData.Me.ShowUpdate("ALERT!");
		yield return new WaitForSeconds(3);
		
		// Raises the super power count from the 0 set at stage start, just before the super tip is
		// shown.
		GameData.Me.SuperPowerCount = 1;
		yield return new WaitForSeconds(1);
		GameData.Me.Tip_ShowSuperTip();
		PlayerInput.Instance.FireAuto = true;
		
		float bossWaveDelay = 5f;
		// bossWave is an absolute time, so the first side wave spawns five seconds after this
		// point and each later one five seconds after the previous.
		float bossWave = Time.time + bossWaveDelay;
		int bossWaveCount = 0;
		int bossCount = 0;
		int bossDestroyed = 0;
		int lastBossDestroyed = 0;

		EnemyControl.LogCount ();
		//========== Boss Emery WAYVE ===================
		
		while(bossDestroyed<10)
		{
			// The boss label is redrawn only when the destroyed count has changed since the last
			// tick.
			if(lastBossDestroyed != bossDestroyed){
				GameData.Me.BossUpdate(string.Format("{0} of {1}", bossDestroyed, 10));
				lastBossDestroyed = bossDestroyed;
			}
			bossCount = EnemyControl.CountTotalInstance(2);
			// Keeps up to two type-2 enemies alive until six are destroyed, then up to three. Each
			// 0.4 second tick spawns at most one, so a shortfall of two refills over two ticks.
			if(bossDestroyed < 6){
				if(bossCount < 2){
					GameData.Me.InitEnemy(2);
				}
			}else{
				if(bossCount < 3){
					GameData.Me.InitEnemy(2);
				}
			}

			if(bossWave < Time.time){
				bossWave = Time.time + bossWaveDelay;
				bossWaveCount++;
				// Side wave counts 1 to 4 use index count%3, giving 1, 2, 0, 1. From count 5 on,
				// the index is 5 plus count%5, so counts 5 to 9 give 5 to 9 and count 10 gives 5
				// again. Every second wave checks power, every third drops a missile crate and
				// every fifth drops a health crate.
				if(bossWaveCount <5){
					GameObject.Instantiate(GameData.Me.WavePrefabs[bossWaveCount%3]); 
				}else{
					GameObject.Instantiate(GameData.Me.WavePrefabs[5+bossWaveCount%5]);
				}
				if(bossWaveCount%2 == 0){
					PowerCheck(GameData.Me.PowerFireMax, 2);
				}
				if(bossWaveCount%3 == 0){
					GameData.Me.CreateCratMissile();
				}
				if(bossWaveCount%5 == 0){
					GameData.Me.CreateCratHealth();
				}
				GameData.Me.BossUpdate(string.Format("{0} of {1}", bossDestroyed, 10));
			}
			yield return new WaitForSeconds(0.4f);
			// The destroyed count is re-read after the wait, and the loop ends once it reaches 10.
			bossDestroyed = EnemyControl.CountTotalDestryed(2);
		}
		
		yield return new WaitForSeconds(1);
		// Waits for all remaining enemies, bosses included, before clearing projectiles.
		while(EnemyControl.CountTotalInstance()>0){
			yield return new WaitForSeconds(0.5f);
		}
		GameData.Me.ClearAllFire();
		yield return new WaitForSeconds(1);
		
		GameData.Me.Player.FireAuto = false;
		PlayerMover.Attach(GameData.Me.Player.gameObject, GameData.Me.Player.transform, GameData.Me.Stage.PlayerStay, 3.0f);

		// The score is floored to an int and stored under this plan's DNAME, read through
		// Stage.StagePlane.
		GameData.Me.Data.SetScore(GameData.Me.Stage.StagePlane.DNAME, (int)Mathf.Floor(GameData.Score));
		GameData.Me.Data.SetLevelUnlocked("episode_2", true);

		GameData.Me.UpdatePlayCount(false, false);

		// Adds this stage's play time to the running total before saving.
		PlayerData.PlayTime += stage.PlayTime;
		PlayerData.Save();

		GameData.Me.ShowUpdate("Episode 1 Clear!");
		// Waits for the move back to the stay point, which was started before the save.
		while(!GameData.Me.Player.MoverCompleted){
			yield return new WaitForSeconds(2);
		}
		yield return new WaitForSeconds(2);
		GameData.Me.ShowUpdate("Score "+ ((int)GameData.Score).ToString());

		// The exit flight runs for five seconds, and the ad is shown only after it completes.
		PlayerMover.Attach(GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStay, GameData.Me.Stage.PlayerEnd, 5.0f);
		while(!GameData.Me.Player.MoverCompleted){
			yield return new WaitForSeconds(1);
		}

		GameData.Me.ShowAd();
		
		yield return new WaitForSeconds(1);
		GameData.Me.ToogleSound(false, false);
		// Stops the level sound before switching to the stage info scene.
		Application.LoadLevel("SceneStageInfo");
		
		PlaneEnd();
	}
	
	/// <summary>
	/// Adds a power crate when current fire power is below need; max is not read.
	/// </summary>
	private void PowerCheck(int need, int max){
		if(GameData.Me.PowerFire < need){
			GameData.Me.CreateCratPower();
		}
	}
}
