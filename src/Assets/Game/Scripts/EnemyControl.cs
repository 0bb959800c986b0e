/*
 * Tracks one enemy's health, firing and lifetime, plus static per-type counts of enemies created,
 * destroyed and escaped. Start counts the enemy in, Update fires CurrentFire on a timer, and
 * Damage lowers Health and adds score. When Health reaches zero, damage spawns an explosion,
 * destroys the enemy and may drop a crate. The static counters and MarkedEnemy are shared by every
 * instance, and the counters keep their values until ResetCount clears them.
 */
using UnityEngine;
using Oni;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyControl : MonoBehaviour {

	/// <summary>
	/// Cleared by _destroyed and _escaped when it points at this enemy's object, so it never keeps
	/// a removed enemy marked.
	/// </summary>
	public static GameObject MarkedEnemy = null;

	// Used for debug
	private static int _totalEnemyCreated = 0;
	private static int _totalEnemyDestroyed = 0;
	private static int _totalEnemyEscaped = 0;

	/// <summary>
	/// Indexed by Type, so Type must lie in 0..99 or the counters throw IndexOutOfRangeException.
	/// </summary>
	private static int[] _creationCount = new int[100];
	private static int[] _destroyCount = new int[100];
	private static int[] _escapeCount = new int[100];

	public Transform AttackObject;
	public float FireRate=1.0f;
	protected float LastFire = -1.0f;
	public float LifeTime { get { return Time.time - _createTime; } }
	//Health
	public float Health;

	private float _createTime;

	public GameObject ExplosionPrefab;

	// Movement Speed
	public float Speed;

	public int Type;
	private void _created() {
		_creationCount [Type] ++;
		_totalEnemyCreated ++;
		_createTime = Time.time;
	}

	private void _destroyed() {
		_destroyCount [Type] ++;
		_totalEnemyDestroyed ++;
		if (MarkedEnemy == gameObject) {
			MarkedEnemy = null;
		}
	}
	private void _escaped() {
		_escapeCount [Type] ++;
		_totalEnemyEscaped ++;
		if (MarkedEnemy == gameObject) {
			MarkedEnemy = null;
		}
	}

	public static int CountTotalCreated(int type) {
		return _creationCount [type];
	}
	public static int CountTotalDestryed(int type) {
		return _destroyCount [type];
	}
	public static int CountTotalEscaped(int type) {
		return _escapeCount [type];
	}

	/// <summary>
	/// Enemies of this type still alive, e.g. 10 created, 6 destroyed and 3 escaped gives 1.
	/// </summary>
	public static int CountTotalInstance(int type) {
		return _creationCount [type] - _destroyCount [type] - _escapeCount [type];
	}

	public static int CountTotalCreated() {
		return _totalEnemyCreated;
	}
	public static int CountTotalDestryed() {
		return _totalEnemyDestroyed;
	}
	public static int CountTotalEscaped() {
		return _totalEnemyEscaped;
	}
	public static int CountTotalInstance() {
		return _totalEnemyCreated - _totalEnemyDestroyed - _totalEnemyEscaped;
	}

	public void DestroyEnemy(){
		_destroyed ();
		Destroy (gameObject);
	}

	public void CreateEnemy(){
		_created ();
	}

	public void EscapeEnemy(){
		_escaped ();
		Destroy (gameObject);
	}

	public static void ResetCount() {
		_totalEnemyCreated = 0;
		_totalEnemyDestroyed = 0;
		_totalEnemyEscaped = 0;

		for (int i = 0; i < _creationCount.Length; i ++) {
			_creationCount [i] = 0;
			_destroyCount [i] = 0;
			_escapeCount [i] = 0;
		}
	}

	public static void LogCount() {
		Debug.Log ("EnemyCount : " + Time.timeSinceLevelLoad + ", T=" + CountTotalCreated() + ", D=" + CountTotalDestryed() + ", E=" + CountTotalEscaped()
			+ ",  [" + CountTotalDestryed(0) + ", " + CountTotalDestryed(1) + ", " + CountTotalDestryed(2) + ", " + CountTotalDestryed(3)
			+ ", " + CountTotalDestryed(4) + ", " + CountTotalDestryed(5) + ", " + CountTotalDestryed(6) + "]");
	}
	public static void LogCount(string msg) {
		Debug.Log (msg + "EnemyCount : " + Time.timeSinceLevelLoad + ", " + CountTotalCreated() + ", " + CountTotalDestryed() + ", " + CountTotalEscaped()
			+ ",  [" + CountTotalDestryed(0) + ", " + CountTotalDestryed(1) + ", " + CountTotalDestryed(2) + ", " + CountTotalDestryed(3)
			+ ", " + CountTotalDestryed(4) + ", " + CountTotalDestryed(5) + ", " + CountTotalDestryed(6) + "]");
	}

	protected bool CanFire {
		// The gap is 1/FireRate seconds, e.g. FireRate 2 allows a shot every 0.5 s; FireRate 0
		// makes the gap infinite, so the enemy never fires.
		get {return (Time.time - LastFire) > 1.0f/FireRate; }
	}

	// Use this for initialization
	void Start () {
		CreateEnemy();
	}

	private ScoreChangeObject lastObject = null;
	private float lastChangeScore = -100.0f;
	public float ScoreShowTextHitTime = 0.5f;
	public void ShowScore(int value){

		// Merges into the popup only while it is active and younger than ScoreShowTextHitTime; age
		// counts from creation, so with 0.5, hits at 0, 0.3 and 0.6 s make two popups.
		if (lastObject != null && lastObject.gameObject.activeInHierarchy
			&& (Time.time - lastChangeScore) < ScoreShowTextHitTime) {
			lastObject.ChangeScore (value);
		} else {
			lastObject = ScoreChangeObject.Create (this.transform, StageObject.Instance().Prefab_ScoreChangeObject, value, 3);
			lastChangeScore = Time.time;
		}
	}
	public void DamageNoSound(float damage){
		damageMe (damage, false);
	}
	public void Damage(float damage) {
		damageMe (damage, true);
	}
	private void damageMe(float damage, bool soundEnable) {
		// An enemy already at zero ignores further hits, so it cannot be scored or destroyed
		// twice.
		if (Health <= 0) return;
		Health -= damage;
		GameData.Score += GameData.Me.Stage.StagePlane.ScoreMultiplier * damage;

		if (Health <= 0) {
			if (ExplosionPrefab != null) {
				GameObject.Instantiate(ExplosionPrefab, 
					transform.position, Quaternion.identity);
			}
			// Health is now zero or negative, so this takes back the overkill: Health 3 and damage
			// 5 first add 5×multiplier, then −2×multiplier, netting 3×multiplier.
			GameData.Score += GameData.Me.Stage.StagePlane.ScoreMultiplier * Health;
			DestroyEnemy();

			// Destroy only takes effect after the current frame's update, so transform is still
			// valid for the crate; the power-up drop wins over the missile, and at most one crate
			// drops per kill.
			StageObject sceneObjects = StageObject.Instance ();
			if (sceneObjects.IntensivePowerUp > 0) {
				Crats.Create(transform, sceneObjects.Prefab_Crat_PowerUp);
				sceneObjects.IntensivePowerUp --;
			} else if (sceneObjects.IntensiveMisile > 0) {
				Crats.Create(transform, sceneObjects.Prefab_Crat_Missile);
				sceneObjects.IntensiveMisile --;
			}

		} else {
			// Needs an AudioSource on this object; skipping while it plays keeps rapid hits from
			// stacking sounds.
			if (soundEnable && !GetComponent<AudioSource> ().isPlaying) {
				GetComponent<AudioSource> ().PlayOneShot (HitSound, 0.2f);
			}
		}
	}

	public AudioClip HitSound;
	// Update is called once per frame
	void Update () {
		fire ();
	}

	public AudioClip FireSound;

	public GameObject CurrentFire;
	private void fire() {
		if (CurrentFire != null && CanFire) {
			LastFire = Time.time;
			GameObject.Instantiate (CurrentFire, transform.position, Quaternion.identity);
		}
	}
	public void NeedPlan() {
		// Called through SendMessage by EnemyIntroPlan when the intro move ends.
		StartCoroutine (Enemy1Plans.waitRandomLy (gameObject, 0.0f, 2.0f, Speed));
	}
}
