/*
 * Scripts stage 1 as a single coroutine of enemy waves on the shared StageObject. Each wave keeps
 * topping up enemies until the total destroyed count reaches a threshold (5, 12, 22, 60, then
 * 10000). Between waves it waits until the field is empty and raises the stage's IntensivePowerUp
 * and IntensiveMisile counters. Afterwards it saves the score and unlock, moves the player along
 * the stage waypoints, and loads the info scene.
 */
using UniRx;
using UnityEngine;

public class Stage1Plan : Plan
{
    /// <summary>
    /// Execute re-reads this field, so the value taken at construction is not what the waves use.
    /// </summary>
    private StageObject stage = StageObject.Instance();

    // Use this for initialization
    private void Start()
    {
        if (BELVETRA_Analytics.Instance != null)
            BELVETRA_Analytics.Instance.Screen("Stage1");
    }

    /// <summary>
    /// Index into the stage's EnemyPrefabs list; an index past the end throws.
    /// </summary>
    private GameObject initEnemy(int index)
    {
        return Instantiate(stage.EnemyPrefabs[index]) as GameObject;
    }

    public override System.Collections.IEnumerator Execute()
    {
        PlaneStart();
        stage = StageObject.Instance();
        stage.StagePlane = this;
        GameData.Me.AudioLevelSource.clip = LevelSound;
        GameData.Me.ToogleSound(true, true);

        GameData.Me.StageCenterObject = GameObject.Find("StageCenter").transform;
        GameData.Me.MissileCount = MissileMax;
        GameData.Me.PowerFire = 1;
        // Keeps the player from auto-firing during the two-second intro before the first wave.
        GameData.Me.Player.FireAuto = false;

        yield return new WaitForSeconds(2);
        GameData.Me.Player.FireAuto = true;
        EnemyCreator.CreateEnemyMultiple(stage.EnemyPrefabs[0], stage, 4);
        yield return new WaitForSeconds(1);
        Debug.Log("Plan Stage1 ");

        stage.IntensivePowerUp = 1;
        // Polls every 3 s and spawns at most one enemy per poll, keeping fewer than two alive
        // until five have been destroyed in total.
        while (EnemyControl.CountTotalDestryed() < 5)
        {
            yield return new WaitForSeconds(3);
            if (EnemyControl.CountTotalInstance() < 2)
                initEnemy(1);
        }
        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);
        stage.IntensivePowerUp++;
        // The message label is created with MaxChange 0 so it stays put at the stage centre.
        ScoreChangeObject.Create(GameObject.Find("StageCenter").transform, StageObject.Instance().Prefab_ScoreChangeObject, "Lets bring on the hit!!", 0).MaxChange = 0;

        while (EnemyControl.CountTotalDestryed() < 12)
        {
            yield return new WaitForSeconds(2);
            if (EnemyControl.CountTotalInstance() < 2)
                initEnemy(1 + EnemyControl.CountTotalDestryed() % 2);
            Debug.Log("Plan Stage1 : 2");
        }
        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);
        stage.IntensivePowerUp++;

        stage.IntensivePowerUp += 2;
        while (EnemyControl.CountTotalDestryed() < 22)
        {
            yield return new WaitForSeconds(2);
            if (EnemyControl.CountTotalInstance() < 3)
                initEnemy(1 + EnemyControl.CountTotalDestryed() % 2);
            Debug.Log("Plan Stage1 : 3");
        }
        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);
        stage.IntensivePowerUp += 2;
        stage.IntensiveMisile += 3;
        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);
        ScoreChangeObject.Create(GameObject.Find("StageCenter").transform, StageObject.Instance().Prefab_ScoreChangeObject, "Alright! Real battle starts now!", 0).MaxChange = 0;
        while (EnemyControl.CountTotalDestryed() < 60)
        {
            yield return new WaitForSeconds(1);
            if (EnemyControl.CountTotalInstance() < 4)
                initEnemy(1 + EnemyControl.CountTotalDestryed() % 2);
            Debug.Log("Plan Stage1 : 4");
        }
        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);
        stage.IntensivePowerUp++;
        stage.IntensiveMisile += 5;

        // At 10000 kills this last wave is effectively endless.
        while (EnemyControl.CountTotalDestryed() < 10000)
        {
            yield return new WaitForSeconds(2);
            // The cap grows with game time: at Time.time 200 s the limit is 8 concurrent enemies.
            if (EnemyControl.CountTotalInstance() < 6f + Time.time / 100)
                initEnemy(1 + EnemyControl.CountTotalDestryed() % 2);
            // Keeps at least one pending power-up while fire power is below 2, and always one
            // pending missile crate.
            if (GameData.Me.PowerFire < 2 && stage.IntensivePowerUp <= 0)
                stage.IntensivePowerUp++;
            if (stage.IntensiveMisile <= 0)
                stage.IntensiveMisile++;
            Debug.Log("Plan Stage1 : 5");
        }

        while (EnemyControl.CountTotalInstance() > 0) yield return new WaitForSeconds(1);

        GameData.Me.ClearAllFire();
        GameData.Me.Player.FireAuto = false;
        // Stores the floored score under the plan's DNAME.
        GameData.Me.Data.SetScore(GameData.Me.Stage.StagePlane.DNAME, (int)Mathf.Floor(GameData.Score));
        GameData.Me.Data.SetLevelUnlocked("episode_3", true);

        GameData.Me.UpdatePlayCount(false, false);
        PlayerData.PlayTime += stage.PlayTime;
        PlayerData.Save();
        GameData.Me.ShowUpdate("Episode 2 Clear!");
        yield return new WaitForSeconds(1);

        // Each move is polled once per second until the player's mover reports completion.
        PlayerMover.Attach(GameData.Me.Player.gameObject, GameData.Me.Player.transform, GameData.Me.Stage.PlayerStay, 2);
        while (!GameData.Me.Player.MoverCompleted) yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(2);
        GameData.Me.ShowUpdate("Score " + GameData.Score);
        PlayerMover.Attach(GameData.Me.Player.gameObject, GameData.Me.Stage.PlayerStay, GameData.Me.Stage.PlayerEnd, 5);
        while (!GameData.Me.Player.MoverCompleted) yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(2);

        GameData.Me.ShowAd();
        yield return new WaitForSeconds(1);
        GameData.Me.ToogleSound(false, false);

        Debug.Log("Plan Stage1 : END");
        Debug.Log("MasterPlan Ends....");
        // Restores normal time before leaving, since StageObject sets its own game speed.
        Time.timeScale = 1;
        Application.LoadLevel("SceneStageInfo");
        PlaneEnd();
    }

    private System.Collections.IEnumerator DebugPlan(IPlan plan)
    {
        plan.PlaneStart();
        Debug.Log("*************************");
        plan.PlaneEnd();
        yield return null;
    }
}
