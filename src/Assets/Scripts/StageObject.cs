/*
 * Holds the per-stage state shared by plan and spawning scripts: counters of pending pickups,
 * player waypoints, and enemy and platform prefab lists. Awake resets pools, score and kill counts
 * and registers the object with GameData. Start publishes the static instance, applies the game
 * speed and starts the IPlan component on the same GameObject. The platform helpers pick random
 * prefabs from these lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StageObject : MonoBehaviour
{
    /// <summary>
    /// Counters raised by plan scripts such as Stage1Plan.
    /// </summary>
    public int IntensiveMisile = 0;
    public int IntensivePowerUp = 0;
    public int IntensivePoint = 0;
    public int IntensiveDestroyAll = 0;

    private static StageObject _instance;

    public Transform PlayerStart;
    public Transform PlayerEnd;
    public Transform PlayerStay;

    private int _lastMissileCountScore = 0;

    private GUIText text;
    public List<GameObject> EnemyPrefabs = new List<GameObject>();
    public List<GameObject> PlatformsInit = new List<GameObject>();
    public List<GameObject> Platforms1 = new List<GameObject>();
    public List<GameObject> Platforms2 = new List<GameObject>();
    public List<GameObject> Platforms3 = new List<GameObject>();
    public IPlan StagePlane;

    public GameObject Prefab_ScoreChangeObject;
    public GameObject Prefab_Crat_PowerUp;
    public GameObject Prefab_Crat_Missile;
    public float MissileIncreaseWithScore = 100;
    public List<List<GameObject>> platforms = new List<List<GameObject>>();
    public bool IsRunning = true;
    /// <summary>
    /// Captures the initializer lists; Awake rebuilds this list so it holds the lists as loaded
    /// from the inspector.
    /// </summary>
    public StageObject()
    {
        platforms.Add(Platforms1);
        platforms.Add(Platforms2);
        platforms.Add(Platforms3);
    }

    /// <summary>
    /// Null until some StageObject's Start has run; scripts whose Start runs earlier get the
    /// previous value.
    /// </summary>
    public static StageObject Instance()
    {
        return _instance;
    }

    public List<GameObject> getPlatform()
    {
        if (platforms.Count <= 0)
        {
            return null;
        }

        // The integer Random.Range excludes the upper bound, so every group can be chosen.
        return platforms[Random.Range(0, platforms.Count)];
    }

    // generate a platform
    public GameObject getPlatformObject(List<GameObject> platform)
    {
        // error
        if (platform.Count <= 0)
        {
            return null;
        }

        // random platform section
        return platform[Random.Range(0, platform.Count)];
    }

    // generate a platform
    public  GameObject getPlatformObject()
    {
        // get a platform
        List<GameObject> platform = getPlatform();

        // error
        if (platform.Count <= 0)
        {
            return null;
        }

        // random platform section
        return platform[Random.Range(0, platform.Count)];
    }


    /// <summary>
    /// Choice for the opening platform section, made separately from the random groups.
    /// </summary>
    public GameObject getPlatformObjectInit()
    {
        // error
        if (PlatformsInit.Count <= 0)
        {
            return null;
        }

        // random platform section
        return PlatformsInit[Random.Range(0, PlatformsInit.Count)];
    }




    private void Awake()
    {
        EnemyControl.ResetCount();
        SurvivePreference.Init();
        // Object pools are cleared because pooled objects from an earlier stage no longer exist
        // after a scene load.
        Fire.PooledObjects.Clear();
        PlayerFire.PooledObjects.Clear();
        PlayerFire2.PooledObjects.Clear();
        ExplosionPrefabPool.PooledObjects.Clear();
        EnemyHitPrefab.PooledObjects.Clear();

        GameData.Score = 0;
        _lastMissileCountScore = 0;
        platforms = new List<List<GameObject>> { Platforms1, Platforms2, Platforms3 };

        if (GameData.Me != null)
            GameData.Me.Stage = this;
        System.GC.Collect();

        // Unscaled time keeps PlayTime independent of GAME_SPEED and pauses.
        _stageStartTime = Time.unscaledTime;
    }

    private void Start()
    {



        // Logs an error when a second stage object starts, then takes over the singleton anyway.
        if (_instance != null)
        {
            Debug.LogError("Multiple stage object in scene!!!! name=" + name + ", tag=" + tag);
        }
        _instance = this;

        Time.timeScale = GameData.GAME_SPEED;

        // The plan must be a component on this same GameObject.
        StagePlane = GetComponent<IPlan>();
        if (StagePlane != null)
        {
            Debug.Log("Calling plan start");
            StagePlane.StartPlan();
        }
        else
        {
            Debug.LogError("No StagePlane sttached with StageObject.");
        }
    }

    public void NeedPlan(EnemyControl enemyControl)
    {

    }

    private float _stageStartTime;

    /// <summary>
    /// Rounds up whole seconds: 61.2 s counts as 62.
    /// </summary>
    public int PlayTime { get { return Mathf.CeilToInt(Time.unscaledTime - _stageStartTime); } }
}
