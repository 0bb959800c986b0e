/*
 * Runs one game stage as a single timed coroutine. Execute spawns enemy waves from WavePrefabs
 * indices and through InitEnemy, then waits; after most waits it calls PassCheck, which compares
 * the total escaped-enemy count with the last count it announced and reports death at three.
 * Progress is split into steps 0, 1 and 2, kept in GameData.tryAgain, so a retry on this stage
 * resumes at the last checkpoint step instead of the start. After the scripted steps, a boss loop
 * runs until six type-3 enemies are destroyed. Then the score is saved, the next level is
 * unlocked, the player is flown out and the stage info scene loads.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Stage4Plan : Plan
{
    private float stageStartTime;
    private StageObject stage;

    /// <summary>
    /// Written only by adLoadCB with the loaded flag from the interstitial load callback; forceShow
    /// shows the ad only while this is false.
    /// </summary>
    private bool isAddShowed;
    /// <summary>
    /// Highest escaped count PassCheck has already announced; starting at 0 means the first escape
    /// is reported as new.
    /// </summary>
    private int _lastEscaped;
    public Stage4Plan()
    {
    }

    /// <summary>
    /// Reports this stage's DNAME as a screen to the analytics singleton, skipping the call when
    /// that singleton is null.
    /// </summary>
    void Start() {
        if (BELVETRA_Analytics.Instance != null)
            BELVETRA_Analytics.Instance.Screen(DNAME);
    }

    /// <summary>
    /// Assigned in Execute as the interstitial load callback before the load is requested, so the
    /// load result lands here.
    /// </summary>
    private void adLoadCB(bool loaded) {
        LOGOBJECT.Log("adLoadCB");
        isAddShowed = loaded;
    }

    /// <summary>
    /// Waits ten seconds, then shows the interstitial only if isAddShowed is false and the ad
    /// reports itself loaded.
    /// </summary>
    private IEnumerator forceShow() {
        LOGOBJECT.Log("forceShow Start");
        yield return new WaitForSeconds(10f);
        if(!isAddShowed && BELVETRA_Admob.Instance.InterestialAd_IsLoaded())
            BELVETRA_Admob.Instance.InterestialAd_Show();
        LOGOBJECT.Log("forceShow Start END");
        
    }

    bool IsAnyonePassed {
        get {
            return ( EnemyControl.CountTotalEscaped() > 0);
        }
    }

    /// <summary>
    /// Compares the current escaped total with _lastEscaped. For example, with _lastEscaped 1 and
    /// escaped 2 it stores 2, shows "Enemy Escaped! 2/3" and returns false. With escaped 3 it also
    /// sets DieReason and returns true. With an unchanged count it re-shows "Enemy Escaped : n/3"
    /// when forceShow is true, and shows nothing when it is false.
    /// </summary>
    public bool PassCheck(bool forceShow = true) {
        var escaped = EnemyControl.CountTotalEscaped();

        if( escaped > _lastEscaped) {
            _lastEscaped = escaped;
            // The shown count is capped at 3, so a jump from 2 to 5 escapes reads "Enemy Escaped!
            // 3/3".
            GameData.Me.BossUpdate( string.Format("Enemy Escaped! {0}/3", escaped > 3? 3: escaped) );
            if( escaped >= 3) {
                this.DieReason = "More than 3 enemy escaped!";
                return true;
            }
        }else if (forceShow) {
            GameData.Me.BossUpdate( string.Format("Enemy Escaped : {0}/3", escaped > 3? 3: escaped) );
        }
        return false;
    }

    public override IEnumerator Execute()
    {
        // One frame passes after PlaneStart before the player and stage state is set up.
        PlaneStart();
        yield return null;
        // Per-stage reset: no super powers, missiles at MissileMax, fire level 1 and auto fire off
        // until the first waves are out.
        GameData.Me.SuperPowerCount = 0;
        // Needs a scene object named StageCenter; GameObject.Find returns null without it, and the
        // .transform access then throws.
        GameData.Me.StageCenterObject = GameObject.Find("StageCenter").transform;
        GameData.Me.MissileCount = MissileMax;
        GameData.Me.PowerFire = 1;
        GameData.Me.Player.FireAuto = false;
        stage = StageObject.Instance();
        stage.StagePlane = this;
        GameData.Me.AudioLevelSource.clip = this.LevelSound;
        GameData.Me.ToogleSound(true, true);

        JoystickFree.ResetVals(this.HealthMax, this.MissileMax, 1);

        // The callback is set before Load is called so that the load result reaches adLoadCB.
        BELVETRA_Admob.Instance.InterestialAdLoadCallback = adLoadCB;
        BELVETRA_Admob.Instance.InterestialAd_Load();
        GameData.Me.InitTips();

        // Resumes only when the retry flag is set, the saved stage name equals this DNAME and the
        // step is 0, 1 or 2. For example, step 1 gives stepStart 1: the step-0 block is skipped,
        // and makeEntry places the player directly. Any other case clears the retry data and
        // starts from step 0.
        if ( GameData.tryAgain.tryAgain && GameData.tryAgain.stage.Equals(this.DNAME) && GameData.tryAgain.step >= 0 && GameData.tryAgain.step < 3) {
            GameData.tryAgain.Apply();
            stepStart = GameData.tryAgain.step;
            GameData.tryAgain.makeEntry = true;
        }else {
            GameData.tryAgain.tryAgain = false;
            GameData.tryAgain.step = 0;
            stepStart = 0;
            GameData.tryAgain.makeEntry = false;
        }

        // Step 0 runs only on a fresh start or a resume at step 0. The player is flown from
        // PlayerStart to PlayerStay, with completion polled every 0.3 seconds.
        if (stepStart <= 0) {
            PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStart, GameData.Me.Stage.PlayerStay, 3);
            while (!GameData.Me.Player.MoverCompleted) {
                yield return new WaitForSeconds (0.3f);
            }

            GameData.Me.Tip_ShowLeaderboardTip ();
            yield return new WaitForSeconds (0.1f);
            GameData.Me.ShowUpdate ("Our base is under attack.");
            yield return new WaitForSeconds (3);
            GameData.Me.ShowUpdate ("No one shall PASS!");
            yield return new WaitForSeconds (2);
            // Player control is turned on only after both intro messages have shown.
            GameData.Me.Player.EnableControl = true;

            EnemyControl.LogCount();
            // The stage reads WavePrefabs indices up to 15, so that array needs at least 16
            // entries.
            Instantiate(GameData.Me.WavePrefabs[12]);
            Instantiate(GameData.Me.WavePrefabs[14]);

            yield return new WaitForSeconds (1);
            GameData.Me.Player.FireAuto = true;

            yield return new WaitForSeconds (5);

        // The death pattern used after each wave pause: when PassCheck returns true it waits, sets
        // timeScale to 0 and calls PlayerDied.
        if( PassCheck() ) {
                yield return new WaitForSeconds(3f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            // Drops a power crate only if PowerFire is below 2. Later calls raise the threshold
            // step by step, so the crate appears only while the player lags behind.
            PowerCheck (2, 1);

            EnemyControl.LogCount();
            Instantiate(GameData.Me.WavePrefabs[13]);
            Instantiate(GameData.Me.WavePrefabs[15]);

            yield return new WaitForSeconds (6);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            PowerCheck (3, 1);

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [2]);
            GameData.Me.InitEnemy (1);
            GameData.Me.InitEnemy (2);

            yield return new WaitForSeconds (6);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            PowerCheck (3, 1);

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [5]);
            GameData.Me.InitEnemy (1);
            yield return new WaitForSeconds (2);
            Instantiate (GameData.Me.WavePrefabs [5]);

            yield return new WaitForSeconds (4);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            PowerCheck (4, 1);

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [6]);
            yield return new WaitForSeconds (2);
            Instantiate (GameData.Me.WavePrefabs [5]);
            GameData.Me.InitEnemy (2);

            yield return new WaitForSeconds (4);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            PowerCheck (5, 1);

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [5]);
            yield return new WaitForSeconds (2);
            Instantiate (GameData.Me.WavePrefabs [1]);
            GameData.Me.InitEnemy (1);
            GameData.Me.InitEnemy (1);

            yield return new WaitForSeconds (6);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            // This round gives a missile crate in place of a power check.
            GameData.Me.CreateCratMissile();

            EnemyControl.LogCount();
            GameData.Me.InitEnemy (2);
            GameData.Me.InitEnemy (1);
            Instantiate (GameData.Me.WavePrefabs [3]);

            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            
            // Using PowerFireMax as the need means a crate drops whenever fire power is not yet at
            // its maximum.
            PowerCheck (GameData.Me.PowerFireMax, 1);

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [4]);


            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [5]);
            Instantiate (GameData.Me.WavePrefabs [9]);

            yield return new WaitForSeconds (2);
            Instantiate (GameData.Me.WavePrefabs [5]);



            yield return new WaitForSeconds (4);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [7]);
            GameData.Me.InitEnemy (1);
            yield return new WaitForSeconds (2);
            GameData.Me.InitEnemy (1);
            Instantiate (GameData.Me.WavePrefabs [6]);

            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            PowerCheck (GameData.Me.PowerFireMax, 1);

            EnemyControl.LogCount ();
            Instantiate (GameData.Me.WavePrefabs [0]);
            GameData.Me.InitEnemy (1);
            yield return new WaitForSeconds (2);
            GameData.Me.InitEnemy (1);
            Instantiate (GameData.Me.WavePrefabs [2]);


            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            
            yield return new WaitForSeconds (2);

            // Checkpoint: Set(DNAME, 1) records step 1, so a retry skips the step-0 block. It is
            // written both before and after the two-second pause.
            GameData.Me.ShowUpdate ("Checkpiont!");
            GameData.tryAgain.Set (this.DNAME, 1);

            yield return new WaitForSeconds (2);

            GameData.tryAgain.Set (this.DNAME, 1);
        }// End Step 0 -> 1

        // makeEntry is true only on the resume path and is cleared first, so this runs once. It
        // puts the player straight at PlayerStay, since the intro flight was skipped, and enables
        // auto fire and control after one second.
        if( GameData.tryAgain.makeEntry ) {
            GameData.tryAgain.makeEntry = false;
            PlayerInput.Instance.transform.position = GameData.Me.Stage.PlayerStay.position;
            yield return new WaitForSeconds(1f);
            PlayerInput.Instance.FireAuto = true;
            PlayerInput.Instance.EnableControl = true;
        }

        // Step 1 runs on a fresh start and on resumes at step 0 or 1.
        if(stepStart <=1)
        {
            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [0]);
            Instantiate (GameData.Me.WavePrefabs [2]);
            GameData.Me.CreateCratHealth ();
            GameData.Me.CreateCratMissile ();

            yield return new WaitForSeconds (2);
            GameData.Me.InitEnemy (1);

            Instantiate (GameData.Me.WavePrefabs [8]);

            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            
            // SuperPowerCount was 0 through step 0; here it becomes 1.
            GameData.Me.SuperPowerCount = 1;
            PowerCheck (GameData.Me.PowerFireMax, 2);
            GameData.Me.CreateCratMissile ();

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [1]);
            Instantiate (GameData.Me.WavePrefabs [9]);
            GameData.Me.InitEnemy (1);

            yield return new WaitForSeconds (2);
            Instantiate (GameData.Me.WavePrefabs [8]);

            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            
            PowerCheck (GameData.Me.PowerFireMax, 2);
            GameData.Me.CreateCratMissile ();

            EnemyControl.LogCount();
            Instantiate (GameData.Me.WavePrefabs [1]);
            Instantiate (GameData.Me.WavePrefabs [9]);
            GameData.Me.InitEnemy (1);

            yield return new WaitForSeconds (2);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            Instantiate (GameData.Me.WavePrefabs [8]);

            yield return new WaitForSeconds (8);
        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            EnemyControl.LogCount ();
            Instantiate (GameData.Me.WavePrefabs [5]);
            Instantiate (GameData.Me.WavePrefabs [6]);
            Instantiate (GameData.Me.WavePrefabs [13]);
            Instantiate (GameData.Me.WavePrefabs [15]);
            GameData.Me.SuperPowerCount = 1;

            yield return new WaitForSeconds (4);
        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            PowerCheck (GameData.Me.PowerFireMax, 2);
            GameData.Me.CreateCratMissile ();

            Instantiate (GameData.Me.WavePrefabs [5]);
            Instantiate (GameData.Me.WavePrefabs [6]);
            Instantiate (GameData.Me.WavePrefabs [13]);
            Instantiate (GameData.Me.WavePrefabs [15]);
        // This check follows the spawns with no wait, so it only sees escapes from earlier waves.
        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            GameData.Me.InitEnemy (1);

            yield return new WaitForSeconds (4);
            Instantiate (GameData.Me.WavePrefabs [7]);
            Instantiate (GameData.Me.WavePrefabs [9]);
            GameData.Me.InitEnemy (2);
            GameData.Me.CreateCratMissile ();
            PowerCheck (GameData.Me.PowerFireMax, 2);

            yield return new WaitForSeconds (8);

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            GameData.Me.InitEnemy (1);

            Instantiate (GameData.Me.WavePrefabs [7]);
            Instantiate (GameData.Me.WavePrefabs [9]);
            GameData.Me.InitEnemy (2);
            GameData.Me.CreateCratMissile ();
            PowerCheck (GameData.Me.PowerFireMax, 2);

            yield return new WaitForSeconds (6);
        // Passing false shows the escape status only when the count rose, keeping the close of
        // step 1 quiet.
        if( PassCheck(false) ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            

            yield return new WaitForSeconds (1);
            GameData.Me.InitEnemy (1);

            Instantiate (GameData.Me.WavePrefabs [7]);
            Instantiate (GameData.Me.WavePrefabs [9]);
            Instantiate (GameData.Me.WavePrefabs [8]);
            GameData.Me.InitEnemy (2);
            GameData.Me.InitEnemy (1);
            GameData.Me.CreateCratMissile ();
            PowerCheck (GameData.Me.PowerFireMax, 2);

            yield return new WaitForSeconds (2);

        // Drains the field: polls once a second until no enemies remain, checking for escapes on
        // each poll.
        while (EnemyControl.CountTotalInstance () > 0) {
                    if( PassCheck(false) ) {
                        yield return new WaitForSeconds(2f);
                        Time.timeScale = 0;
                        GameData.Me.PlayerDied();
                        yield return null;
                    }
                    
                    yield return new WaitForSeconds(1);
            }

        if( PassCheck() ) {
                yield return new WaitForSeconds(2f);
                Time.timeScale = 0;
                GameData.Me.PlayerDied();
                yield return null;
            }
            
            
            yield return new WaitForSeconds(2);

            GameData.Me.ShowUpdate("Checkpiont!");
            // Records step 2; a retry with this value skips both scripted blocks and starts at the
            // boss phase.
            GameData.tryAgain.Set(this.DNAME, 2);

            yield return new WaitForSeconds(2);

            GameData.tryAgain.Set(this.DNAME, 2);
        } // End of step 1 to 2

        // Reached for every start step; the boss phase begins only once no enemy instances remain.
        yield return new WaitForSeconds (1);
        while (EnemyControl.CountTotalInstance () > 0) {
                yield return new WaitForSeconds (1);
        }
        // Auto fire is off during the warnings and is turned back on just before the boss loop.
        PlayerInput.Instance.FireAuto = false;

        GameData.Me.ShowUpdate("Enemy approaching!");

        yield return new WaitForSeconds (3);
        GameData.Me.CreateCratHealth ();

        GameData.Me.ShowUpdate("ALERT!");
        yield return new WaitForSeconds (1);
        GameData.Me.ShowUpdate("ALERT!");
        yield return new WaitForSeconds (1.5f);
        PlayerInput.Instance.FireAuto = true;


        // bossWave is the time of the next side wave, pushed 5 seconds ahead each time one spawns.
        // BOSS is the number of type-3 enemies that must be destroyed.
        float bossWaveDelay = 5;
        float bossWave = Time.time + bossWaveDelay;
        int bossWaveCount = 0;
        int bossDestroyed = 0;
        int bossCount = 0;
        int BOSS = 6;
        EnemyControl.LogCount();
        while (bossDestroyed < BOSS) {
            // Whenever no type-3 enemy is alive, one is spawned with two escorts. The mix depends
            // on kills so far: 0–2 gives two type 1, 3–4 gives type 2 and type 1, and 5 gives two
            // type 2.
            bossCount = EnemyControl.CountTotalInstance (3);

            if (bossCount == 0) {
                if (bossDestroyed < 3) {
                    GameData.Me.InitEnemy (3);
                    GameData.Me.InitEnemy (1);
                    GameData.Me.InitEnemy (1);
                } else if (bossDestroyed < 5) {
                    GameData.Me.InitEnemy (3);
                    GameData.Me.InitEnemy (2);
                    GameData.Me.InitEnemy (1);
                } else {
                    GameData.Me.InitEnemy (3);
                    GameData.Me.InitEnemy (2);
                    GameData.Me.InitEnemy (2);
                }
            }

            if (bossWave < Time.time) {
                bossWave = Time.time + bossWaveDelay;
                bossWaveCount++;
                // Cycles through prefabs 5 to 8: counts 1, 2, 3 and 4 give indices 6, 7, 8 and 5,
                // then the cycle repeats.
                var r = 5 + (bossWaveCount % 4);
                
                Instantiate (GameData.Me.WavePrefabs [r]);
                // Extra enemies start only after the fifth side wave. For example, count 10 adds a
                // type 2 (10 % 5 == 0) but no type 1 (10 % 4 == 2), count 12 adds only a type 1,
                // and count 20 adds both.
                if (bossWaveCount > 5) {
                    if (bossWaveCount % 5 == 0) {
                        GameData.Me.InitEnemy (2);
                    }

                    if (bossWaveCount % 4 == 0) {
                        GameData.Me.InitEnemy (1);
                    }
                }

                // A missile crate drops on every even side wave; a health crate drops on every
                // 11th.
                if( (bossWaveCount % 2) == 0)
                {
                GameData.Me.CreateCratMissile ();
                    }

                if (bossWaveCount % 11 == 0) {
                    GameData.Me.CreateCratHealth ();
                }

                PowerCheck (GameData.Me.PowerFireMax, 1);

                // Shows the destroyed count from the previous pass, because it is refreshed only
                // after the one-second wait below.
                GameData.Me.BossUpdate (string.Format ("{0} of {1}", bossDestroyed, BOSS));

            }
            yield return new WaitForSeconds (1);
            // The loop condition reads this refreshed count, so the loop ends on the pass after
            // the sixth type-3 kill.
            bossDestroyed = EnemyControl.CountTotalDestryed (3);

        }

        // Waits for the remaining escorts and wave enemies to clear before scoring.
        yield return new WaitForSeconds (1);
        while (EnemyControl.CountTotalInstance () > 0) {
            yield return new WaitForSeconds (1);
        }

        GameData.Me.ClearAllFire ();
        GameData.Me.Player.FireAuto = false;
        // The score is floored to an int and stored under the DNAME of the stage's current plan.
        GameData.Me.Data.SetScore(GameData.Me.Stage.StagePlane.DNAME,(int)Mathf.Floor(GameData.Score));
        GameData.Me.Data.SetLevelUnlocked("episode_4",true);

        GameData.Me.UpdatePlayCount(false,false);
        LOGOBJECT.Clear();
        // Adds this stage's play time to the saved total and saves it; for example, a stored 100
        // plus a stage time of 40 gives 140, and both values are logged.
        LOGOBJECT.Log(string.Format("## {0} | {1}", PlayerData.PlayTime, GameData.Me.Stage.PlayTime));
        PlayerData.PlayTime += GameData.Me.Stage.PlayTime;
        LOGOBJECT.Log("## " + PlayerData.PlayTime);
        PlayerData.Save();
        GameData.Me.ShowUpdate("Episode 3 Clear!");
        yield return new WaitForSeconds (1);

        // Two flights: from the current position to PlayerStay, then to PlayerEnd, each polled
        // once a second until MoverCompleted.
        PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Player.transform, GameData.Me.Stage.PlayerStay, 2);
        while (!GameData.Me.Player.MoverCompleted) {
            yield return new WaitForSeconds (1);
        }

        yield return new WaitForSeconds (2);
        GameData.Me.ShowUpdate ("Score " + GameData.Score);
        PlayerMover.Attach (GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStay, GameData.Me.Stage.PlayerEnd, 5);
        while (!GameData.Me.Player.MoverCompleted) {
            yield return new WaitForSeconds (1);
        }
        yield return new WaitForSeconds (2);

        GameData.Me.ShowAd ();

        yield return new WaitForSeconds(1);

        GameData.Me.ToogleSound (false, false);

        Debug.Log("MasterPlan Ends....");
        // timeScale is put back to 1 before the next scene loads, since the death path sets it to
        // 0.
        Time.timeScale = 1;
        Application.LoadLevel ("SceneStageInfo");
        PlaneEnd();
    }

    /// <summary>
    /// Adds at most one power crate per call, and only when the current PowerFire is below need.
    /// </summary>
    private void PowerCheck(int need, int max) {
        if (GameData.Me.PowerFire < need ) {
            GameData.Me.CreateCratPower();
        }
    }
}
