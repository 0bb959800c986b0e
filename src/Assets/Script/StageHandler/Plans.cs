/*
 * Holds stage plans that chain coroutine steps, a delayed component spawner, two pooled player
 * bullets and the player controller. A Plan runs its ExecutionPlan delegate as a coroutine when
 * StartPlan is called. Plans queued with Add(IPlan) start when the running delegate calls
 * PlaneEnd, which then removes the finished component. PlayerInput is a singleton set in Awake:
 * static InputProxy methods write direction and magnitude, and Update consumes and zeroes them
 * every frame. fire picks a bullet pattern from GameData.Me.PowerFire, and Damage and OnCratHit
 * change that level and call PowerFireChanged to retune FireRate and bots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BraroVia.Utility;

/// <summary>
/// Besides the plan contract, it carries per-stage limits that PlayerInput reads through
/// GameData.Me.Stage.StagePlane.
/// </summary>
public abstract class IPlan : MonoBehaviour {
	protected int stepStart;

	public AudioClip LevelSound;

	/// <summary>
	/// PowerMax, MissileMax and HealthMax are the caps OnCratHit clamps power, missile count and
	/// health against.
	/// </summary>
	public int PowerMax = 3;
	public int MissileMax = 5;
	public int HealthMax = 10;
	public float ScoreMultiplier = 2.0f;

	public object param1;
	public object param2;

	/// <summary>
	/// The delegate gets the plan that runs it, so its body can call PlaneStart and PlaneEnd on
	/// that plan.
	/// </summary>
	public delegate IEnumerator ExecutionPlan(IPlan now);

	/// <summary>
	/// Attaches and configures the component but does not start it; the caller must call StartPlan
	/// or queue it on another plan.
	/// </summary>
	public static T Add<T>(GameObject go, ExecutionPlan method) where T : Plan {
		T ret = go.AddComponent<T>();
		ret.execution = method;
		return ret;
	}

	public string DieReason = string.Empty;
	/// <summary>
	/// PlayerInput.Damage uses the stage plan's DNAME as the key when saving the score.
	/// </summary>
	public string DNAME = "DEFAULT";

	public abstract IPlan				Add(ExecutionPlan method);
	public abstract T					Add<T>(ExecutionPlan method) where T : Plan;
	public abstract void				Add(IPlan newPlan);

	public abstract void				StartPlan();
	public abstract bool				IsFinished();
	public abstract bool				IsRunning();
	public abstract void				PlaneStart();
	public abstract void				PlaneEnd();
}

public class Plan : IPlan {

	public ExecutionPlan execution;


	//
	// Mono behaviour
	//
	public Plan() {
		// Gives plans that never set DNAME their own default score key in place of the base
		// "DEFAULT".
		DNAME = "DEFAULT_PLAN";
	}

	/// <summary>
	/// The delegate runs as a separate coroutine, so Execute itself ends after one frame; the plan
	/// counts as done only when the delegate calls PlaneEnd. With execution null nothing runs, and
	/// queued plans never start.
	/// </summary>
	public virtual IEnumerator Execute() {
		if(execution != null) {
			StartCoroutine(execution(this));
		}
		yield return null;
	}

	/// <summary>
	/// Creates an unstarted sibling Plan on the same GameObject; nothing links it to this plan
	/// unless the caller passes it to Add(IPlan).
	/// </summary>
	public override IPlan Add(ExecutionPlan method) {
		Plan ret = this.gameObject.AddComponent<Plan>();
		ret.execution = method;
		return ret;
	}

	public override T Add<T>(ExecutionPlan method) {
		T ret = this.gameObject.AddComponent<T>();
		ret.execution = method;
		return ret;
	}
	

	/// <summary>
	/// Queues a plan to start when this one ends. If this plan already finished, the whole queue is
	/// drained at once, so late additions still start.
	/// </summary>
	public override void Add(IPlan newPlan) {
		otherPlans.Enqueue(newPlan);

		if(_isFinished) {
			while(otherPlans.Count > 0) {
				otherPlans.Dequeue().StartPlan();
			}
		}
	}
	


	
	//
	// Helper functions
	//
	private bool _isFinished;
	private bool _isRunningPlan;
	
	/// <summary>
	/// Meant to be called from the delegate body; IsRunning reports true from here until PlaneEnd.
	/// </summary>
	public override void PlaneStart() {
		_isFinished = false;
		_isRunningPlan = true;
	}
	
	/// <summary>
	/// Queued plans start in FIFO order before this one is flagged finished. Each runs its
	/// coroutine on its own component.
	/// </summary>
	public override void PlaneEnd() {
		while(otherPlans.Count > 0) {
			otherPlans.Dequeue().StartPlan();
		}
		_isFinished = true;
		_isRunningPlan = false;

		// Only this component is removed. Coroutines started on it, including the delegate started
		// in Execute, stop once the destroy takes effect at the end of the frame.
		Destroy(this);
	}

	public override void StartPlan() {
		this.StartCoroutine(Execute());
	}

	public override bool IsFinished() {
		return _isFinished;
	}
	
	public override bool IsRunning() {
		return _isRunningPlan;
	}
	
	/// <summary>
	/// FIFO list of follow-up plans, filled by Add(IPlan) and drained by PlaneEnd.
	/// </summary>
	private Queue<IPlan> otherPlans = new Queue<IPlan>();
}

public class Enemy1Plans
{
	/// <summary>
	/// Waits a random delay, with both float bounds inclusive, then hands the enemy to
	/// EnemyIntroPlan.CreateMover with the given speed.
	/// </summary>
	public static IEnumerator waitRandomLy(GameObject enemy, float minTime, float maxTime, float speed)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime));

		EnemyIntroPlan.CreateMover(enemy, speed);
	}

	/// <summary>
	/// Runs the same steps as waitRandomLy.
	/// </summary>
	public static IEnumerator suicide(GameObject enemy, float minTime, float maxTime, float speed)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime));
		
		EnemyIntroPlan.CreateMover(enemy, speed);
	}
}

/// <summary>
/// Adds a component of type PrefabToInitialize to its own GameObject once Time.time reaches
/// StartTime + TimeOut, then removes itself so the add happens once.
/// </summary>
public class EnemyTimeOut : MonoBehaviour
{
	public System.Type PrefabToInitialize;
	public float TimeOut;
	private float _endTime;
	public float StartTime;

	/// <summary>
	/// Both setters recompute _endTime, so the order they are called in doesn't matter. For
	/// example, StartTime 10 and TimeOut 2.5 fire on the first frame with Time.time ≥ 12.5.
	/// </summary>
	public void SetTimeOut(float value) {
		TimeOut = value;
		_endTime = StartTime + TimeOut;
	}
	public void SetStartTime(float value) {
		StartTime = value;
		_endTime = StartTime + TimeOut;
	}

	void Start()
	{
		// Recomputing here makes plain field assignments made before Start take effect too.
		_endTime = StartTime + TimeOut;
	}
	
	void Update()
	{
		if(Time.time >= _endTime)
		{
			// type should support a param.
			gameObject.AddComponent(PrefabToInitialize);
			Destroy(this);
		}
	}
}

/// <summary>
/// Player bullet that moves straight along its local right axis, damages the first enemy it touches
/// and goes back to its pool.
/// </summary>
public class PlayerFire : ObjectPool
{
	/// <summary>
	/// Static, so every PlayerFire shares one pool list that is kept apart from PlayerFire2's.
	/// </summary>
	public static List<ObjectPool> PooledObjects = new List<ObjectPool>();
	public static PlayerFire Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		// Reuses an entry from the pool list when ObjectPool.Pool yields a PlayerFire. Otherwise
		// ret is null and the prefab is instantiated below.
		PlayerFire ret = ObjectPool.Pool(PooledObjects) as PlayerFire;
		if(ret)
		{
			ret.transform.position = position;
			ret.transform.rotation = rotation;
		}
		else
		{
			// The prefab must carry a PlayerFire component for the new instance to be registered
			// in the pool.
			GameObject newOne = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
			ret = newOne.GetComponent<PlayerFire>();
			ObjectPool.Add(PooledObjects, ret, true);
		}
		return ret;
	}
	
    /// <summary>
    /// Units per second along transform.right. The rotation passed to Instantiate sets the heading,
    /// so Euler z = 5 angles the shot 5° counter-clockwise.
    /// </summary>
    public float Speed = 3;
	// In constant speed
	public AudioClip SoundFire;
	public AudioClip SoundHit;

	/// <summary>
	/// Value sent as the argument of the enemy's Damage message.
	/// </summary>
	public float Damagae;

	public GameObject ExplosionPrefab;
	public GameObject SmokePrefab;
    
    private void Update() {
		
        transform.position += Speed * Time.deltaTime * transform.right;
    }
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.tag == CommonTags.ENEMY)
		{
			// SendMessage calls Damage on every component of the enemy's GameObject that defines
			// it.
			coll.gameObject.SendMessage("Damage", Damagae);
			// The hit effect appears midway between bullet and enemy. The integer Random.Range
			// gives a rotation of 0 to 358 degrees.
			if(ExplosionPrefab != null) EnemyHitPrefab.Instantiate(ExplosionPrefab, (transform.position + coll.transform.position) * 0.5f,
				Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 359)));

			ObjectPool.Return(this);
		}
	}
	void OnTriggerExit2D(Collider2D coll)
	{
		if(coll.tag == CommonTags.BOUNDARY)
		{
			// Bullets that leave the boundary collider are recycled instead of flying on.
			ObjectPool.Return(this);
		}
	}
}

/// <summary>
/// Same behaviour as PlayerFire, with its own static pool list; fire uses it for power level 3 and
/// above.
/// </summary>
public class PlayerFire2 : ObjectPool
{
	public static List<ObjectPool> PooledObjects = new List<ObjectPool>();
	public static PlayerFire2 Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		PlayerFire2 ret = ObjectPool.Pool(PooledObjects) as PlayerFire2;
		if(ret)
		{
			ret.transform.position = position;
			ret.transform.rotation = rotation;
		}
		else
		{
			GameObject newOne = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
			ret = newOne.GetComponent<PlayerFire2>();
			ObjectPool.Add(PooledObjects, ret, true);
		}
		return ret;
	}
	
    public float Speed = 3;
	// In constant speed
	public AudioClip SoundFire;
	public AudioClip SoundHit;

	public float Damagae;

	public GameObject ExplosionPrefab;
	public GameObject SmokePrefab;
    
    private void Update() {
		
        transform.position += Speed * Time.deltaTime * transform.right;
    }
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.tag == CommonTags.ENEMY)
		{
			coll.gameObject.SendMessage("Damage", Damagae);
			if(ExplosionPrefab != null) EnemyHitPrefab.Instantiate(ExplosionPrefab, (transform.position + coll.transform.position) * 0.5f,
				Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 359)));

			ObjectPool.Return(this);
		}
	}
	void OnTriggerExit2D(Collider2D coll)
	{
		if(coll.tag == CommonTags.BOUNDARY)
		{
			ObjectPool.Return(this);
		}
	}
}

public class PlayerInput : MonoBehaviour {
	/// <summary>
	/// While false, Update keeps the burner scales from reacting to movement direction.
	/// </summary>
	public bool MoverCompleted = true;

	
	public bool EnableControl = true;
	public bool FireAuto			= false;

	private bool			_hasInput;
	
	public GameObject		PlayerDiePrefab;
	public GameObject		PlayerShieldPrefab;

	public Transform		PlayerBurner;
	public Transform		PlayerBurnerFrontTop;
	public Transform		PlayerBurnerFrontBottom;

	public float			MaxSpeed;
	public float			MinSpeed;

	public float			ChangeSpeedMax;

	public Vector2			ChangeSpeed;
	public float			CurrentSpeed;
	public Vector2			CurrentChangeSpeed;
	public float			ConstantSpeed;

	public Animator			animator;



	public GameObject		DialogPrefab;

	//
	//
	public float			MotionSmooth = 0.1f; // 0(fast) ~ 1(slow)
	/// <summary>
	/// direction and magnitude are written by InputProxyChangeSpeed and zeroed at the end of every
	/// Update, so input must arrive each frame.
	/// </summary>
	private Vector3			direction;
	private float			magnitude;

	public SpriteRenderer GunTurrentNozzle;
	public List<Sprite> GunTurretSplinterSprites = new List<Sprite>();
	/// <summary>
	/// Frame countdown set to 3 by fire. Update compares before decrementing, so the nozzle flash
	/// clears on the fourth Update, and the value then stays negative until the next shot.
	/// </summary>
	private int removeTurrentSplinterSprite = 0;

	//
	//
	//
	public AudioClip AudioFireSound;
	public AudioClip AudioHitSound;
	public AudioClip AudioCratHit;
	public AudioClip AudioPowerDown;

	public AudioSource AudioFire;
	public AudioSource AudioHit;
	public AudioSource AudioCrat;



	//
	// Fire
	//
	public GameObject MissileLaunchPad_Top;
	public GameObject MissileLaunchPad_Bottom;


	public GameObject CurrentFire;
	public GameObject Fire2;
	public Transform Platform_Fire;

	//
	//	Laser
	//
	public GameObject LaserFirePrefab;
	public GameObject Laser2FirePrefab;
	
	//
	//	Fire2 - Missile
	//
	public float FireRate = 3.0f;
	/// <summary>
	/// Starting at -1 lets the first shot fire at once whenever FireRate ≥ 1, since 0 - (-1) = 1
	/// exceeds 1/FireRate.
	/// </summary>
	private float lastFire = -1;
	/// <summary>
	/// Toggled per volley at power level 2 to switch between the ±5° pair and a single straight
	/// shot.
	/// </summary>
	private bool alternatingFire = true;
	
	/// <summary>
	/// -1 makes the first laser fire immediately; after that one laser goes out per
	/// LaserFireRateDelay second.
	/// </summary>
	private float nextLaserFireTime = -1.0f;
	private float LaserFireRateDelay = 1.0f;
	private bool laserFireAlter = true;

	/// <summary>
	/// Mesile
	/// </summary>
	public GameObject CurrentMesile;
	/// <summary>
	/// Pairs per second: 0.5 gives one pair every 2 s. lastMesile = -11 makes the first pair fire
	/// immediately.
	/// </summary>
	public float MesileRate = 0.5f;
	private float lastMesile = -11f;
	/// <summary>
	/// Delay in scaled seconds between waves in launchMissileWithGap.
	/// </summary>
	public float MissileLaunchGapTime = 0.2f;

	//
	//	Burner scales
	//
	public Vector3 BurnerScale = new Vector3(1, 1, 0);
	public Vector3 BurnerFrontScaleTop = new Vector3(1, 1, 0);
	public Vector3 BurnerFrontScaleBottom = new Vector3(1, 1, 0);
	private float burnerFrontScaleTop;
	private float burnerFrontScaleBottom;

	/// <summary>
	/// Assigned in Awake. The static proxies do nothing while it is null.
	/// </summary>
	private static PlayerInput _instance = null;
	public static PlayerInput Instance {
		get { return _instance; }
	}
	
	void fire()
	{
		// Rate limit: FireRate 7 allows one volley every ~0.143 s. fireMesile below runs on its
		// own timer whether or not a volley fired.
		if(Time.time - lastFire > 1.0f / FireRate)
		{
			lastFire = Time.time;

			if(GameData.Me.PowerFire == 1)
			{
				PlayerFire.Instantiate(CurrentFire, Platform_Fire.position, Quaternion.identity);
			}
			else if(GameData.Me.PowerFire == 2)
			{
				// Level 2 alternates volleys: two bullets at ±5°, then one straight bullet.
				if(alternatingFire)
				{
					PlayerFire.Instantiate(CurrentFire, Platform_Fire.position, Quaternion.Euler(0, 0, -5));
					PlayerFire.Instantiate(CurrentFire, Platform_Fire.position, Quaternion.Euler(0, 0, 5));
				}
				else
				{
					PlayerFire.Instantiate(CurrentFire, Platform_Fire.position, Quaternion.identity);
				}
				alternatingFire = !alternatingFire;
			}
			else if(GameData.Me.PowerFire == 3)
			{
				// Level 3 fires a three-way spread of PlayerFire2 at -7°, 0° and 7°.
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, -7));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 0));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 7));
			}
			else if(GameData.Me.PowerFire == 4)
			{
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, -7));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 0));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 7));

				// Level 4 adds one laser per LaserFireRateDelay on top of the spread.
				if(nextLaserFireTime < Time.time)
				{
					GameObject clone = Instantiate(LaserFirePrefab, Vector3.zero, Quaternion.identity) as GameObject;

					nextLaserFireTime = Time.time + LaserFireRateDelay;
					// Parenting makes the laser follow the player. Scale is reset after parenting
					// and the position is set from the fire platform.
					clone.transform.parent = transform;
					clone.transform.localScale = Vector3.one;
					clone.transform.position = Platform_Fire.position;
				}

			}
			else
			{
				// Reached by any PowerFire outside 1–4. Lasers alternate between a PlayerLaser2
				// pair (arguments 30 and -30) and a single standard laser.
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, -7));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 0));
				PlayerFire2.Instantiate(this.Fire2, Platform_Fire.position, Quaternion.Euler(0, 0, 7));
				
				if(nextLaserFireTime < Time.time)
				{
					nextLaserFireTime = Time.time + LaserFireRateDelay;

					if(laserFireAlter)
					{
						GameObject cloneLeft = PlayerLaser2.Instantiate(Laser2FirePrefab, 30);
						cloneLeft.transform.parent = transform;
						cloneLeft.transform.localScale = Vector3.one;
						cloneLeft.transform.position = Platform_Fire.position;

						GameObject cloneRight = PlayerLaser2.Instantiate(Laser2FirePrefab, -30);
						cloneRight.transform.parent = transform;
						cloneRight.transform.localScale = Vector3.one;
						cloneRight.transform.position = Platform_Fire.position;
					}
					else
					{
						GameObject clone = Instantiate(LaserFirePrefab, Vector3.zero, Quaternion.identity) as GameObject;

						clone.transform.parent = transform;
						clone.transform.localScale = Vector3.one;
						clone.transform.position = Platform_Fire.position;
					}

					laserFireAlter = !laserFireAlter;
				}
			}
			
			// Random.Range with int bounds excludes the maximum, so any index can be picked. The
			// list must not be empty.
			GunTurrentNozzle.sprite = GunTurretSplinterSprites[UnityEngine.Random.Range(0, GunTurretSplinterSprites.Count)];
			GunTurrentNozzle.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 359));
			
			removeTurrentSplinterSprite = 3;
			AudioFire.PlayOneShot(AudioFireSound, 0.4f);
		}
		//
		//
		//
		fireMesile();
	}

	/// <summary>
	/// Each wave fires one missile from each pad, mirrored about the horizontal, then waits. Four
	/// waves use angles ±85, ±60, ±35 and ±10 over about 0.8 scaled seconds. The coroutine stops if
	/// this GameObject is deactivated.
	/// </summary>
	System.Collections.IEnumerator launchMissileWithGap(int missileCount) {
		float angle = 85;
		while(missileCount > 0) {
			MessileBase.Create(CurrentMesile, MissileLaunchPad_Top.transform.position, Quaternion.Euler(0, 0, angle), CommonTags.ENEMY, null);

			MessileBase.Create(CurrentMesile, MissileLaunchPad_Bottom.transform.position, Quaternion.Euler(0, 0, -angle), CommonTags.ENEMY, null);
			
		    yield return new WaitForSeconds(MissileLaunchGapTime);
			missileCount--;
			angle -= 25;
		}
		yield return null;
	}

	void fireMesile() {
		// Automatic side missiles: one pair at ±40° per 1/MesileRate seconds.
		if(Time.time - lastMesile > 1.0f / MesileRate) {
			lastMesile = Time.time;

			MessileBase.Create(CurrentMesile, MissileLaunchPad_Top.transform.position, Quaternion.Euler(0, 0, 40), CommonTags.ENEMY, null);

			MessileBase.Create(CurrentMesile, MissileLaunchPad_Bottom.transform.position, Quaternion.Euler(0, 0, -40), CommonTags.ENEMY, null);
		}
	}

	public float Health;
	/// <summary>
	/// Copied from Health in Start, so it holds the inspector's starting value.
	/// </summary>
	public float HealthInitial;

	public Transform BotPositionTop;
	public Transform BotPositionDown;

	//
	//	Damege
	//
	public void Damage(float damage)
	{
		// Receives Damage messages. Every hit shakes the camera, then the code branches into death
		// or a survivable hit. Both branches end in PowerFireChanged.
		Health -= damage;

		ShakeCamera.Create(0.5f, 0.5f, 0, 5);
		
		if(Health <= 0.0f)
		{
			Health = 0.0f;

			// Deactivating stops this object's coroutines and Update, and makes InputProxyFire and
			// IsActive reject further use.
			this.gameObject.SetActive(false);

			//	destroy all bot
			GameData.Me.PlayerBotDestroy();

			//	Save Score
			//	If score bigger than records, stored fail
			GameData.Me.Data.SetScore(GameData.Me.Stage.StagePlane.DNAME, (int)Mathf.Floor(GameData.Score));

			LOGOBJECT.Clear();
			LOGOBJECT.Log("## " + PlayerData.PlayTime + " | " + GameData.Me.Stage.PlayTime);

			PlayerData.PlayTime += GameData.Me.Stage.PlayTime;
			LOGOBJECT.Log("## " + PlayerData.PlayTime);
			PlayerData.Save();

			Debug.Log("Starting die coroutine...");
			// The death coroutine runs on StageObject because a coroutine cannot be started on
			// this now-inactive GameObject.
			StageObject.Instance().StartCoroutine(playerDies());
		}
		else
		{
			// A survivable hit costs one power level if above the minimum, with the power-down
			// sound; otherwise the plain hit sound plays.
			if(GameData.Me.PowerFire > GameData.Me.PowerFireMin) {
				GameData.Me.PowerFire--;
				GameData.Me.PlayerUpdate("Power -1");
				AudioHit.PlayOneShot(AudioPowerDown);

			}
			else {
				AudioHit.PlayOneShot(AudioHitSound);
			}

			//	shield effect! :D
			GameObject shield = (GameObject)Instantiate(PlayerShieldPrefab);
			// The shield effect is told to follow the player's transform.
			shield.GetComponent<ProtectSheild>().Follow = transform;

			Handheld.Vibrate();
		}

		PowerFireChanged();
	}

	/// <summary>
	/// Set by enemy contact after Damage returns. playerDies reads it only after its first waits,
	/// so the tip still shows.
	/// </summary>
	private bool hitByEnemy = false;
	/// <summary>
	/// At normal speed an enemy collision leads to 0.1 + 1.0 + 2.0 = 3.1 s before the game freezes.
	/// Other deaths skip the 1.0 s tip wait.
	/// </summary>
	IEnumerator playerDies() {
		Instantiate(PlayerDiePrefab, transform.position, Quaternion.identity);
		
		// Polls until any slow-motion ends before counting the remaining delays.
		while(Time.timeScale < 1.0f) { yield return new WaitForSeconds(0.3f);}
			yield return new WaitForSeconds(0.1f);
			if(hitByEnemy) {
				yield return new WaitForSeconds(1.0f);
				GameData.Me.Tip_ShowEnemyTip(10);
			}

			yield return new WaitForSeconds(2.0f);
			// Freezes scaled time before GameData handles the death.
			Time.timeScale = 0.0f;
			GameData.Me.PlayerDied();
	}

	void Awake()
	{
		// Set in Awake so the static proxies and Instance work before any Start runs.
		_instance = this;
	}
	
	// Use this for initialization
	void Start() {
		GameData.Me.Player = this;

		// Health starts from the inspector value; Start then applies FireRate and bots for the
		// starting power level.
		HealthInitial = Health;
		PowerFireChanged();
	}
		
	
	/// <summary>
	/// Stores the stick vector and scales its length by timeScale. v = (0.6, 0.8, 0) at timeScale
	/// 0.5 gives a 0.5-unit step this frame. v itself is not modified.
	/// </summary>
	public static void InputProxyChangeSpeed(ref Vector3 v)
	{
		if(_instance != null && _instance.EnableControl)
		{
			_instance.direction = v;
			_instance.magnitude = v.magnitude * Time.timeScale;
			
			_instance._hasInput = true;
		}
	}

	/// <summary>
	/// The four directional proxies nudge CurrentChangeSpeed by ChangeSpeed × deltaTime per call.
	/// </summary>
	public static void InputProxyUp() {
		if(_instance != null  && _instance.EnableControl)
			_instance.CurrentChangeSpeed.y += _instance.ChangeSpeed.y * Time.deltaTime;
	}
	
	public static void InputProxyDown() {
		if(_instance != null  && _instance.EnableControl)
			_instance.CurrentChangeSpeed.y -= _instance.ChangeSpeed.y * Time.deltaTime;
	}
	
	public static void InputProxyLeft() {
		if(_instance != null  && _instance.EnableControl)
			_instance.CurrentChangeSpeed.x -= _instance.ChangeSpeed.x * Time.deltaTime;
	}
	
	public static void InputProxyRight() {
		if(_instance != null  && _instance.EnableControl)
			_instance.CurrentChangeSpeed.x += _instance.ChangeSpeed.x * Time.deltaTime;
	}
	
	/// <summary>
	/// Also requires an active GameObject, because death deactivates the player.
	/// </summary>
	public static void InputProxyFire()
	{
		if(_instance != null && _instance.gameObject.activeSelf && _instance.EnableControl)
			_instance.fire();
	}

	public static bool IsActive() {
		return _instance != null && _instance.gameObject.activeSelf;
	}
	
	// Update is called once per frame
	void Update()
	{
		// Auto-fire calls fire every frame and relies on its rate limit.
		if(FireAuto) fire();
		
		//
		//	change Burner images
		//
		if(Time.timeScale > 0.0f)
		{
			// The front burners rest at 0.3. Moving left adds 0.8 to both, and moving up enlarges
			// the bottom one while moving down enlarges the top one.
			burnerFrontScaleTop			= 0.3f;
			burnerFrontScaleBottom		= 0.3f;
			
			if(MoverCompleted)
			{
				if(direction.x > 0)
				{
					// A fixed 0.2 per-frame lerp: from 1.0 toward 3.5 the first frame reaches 1.5.
					// The easing speed depends on frame rate.
					BurnerScale.x = Mathf.Lerp(BurnerScale.x, 3.50f, 0.2f);	
				}
				else if(direction.x < 0)
				{
					BurnerScale.x = Mathf.Lerp(BurnerScale.x, 0.1f, 0.2f);
					burnerFrontScaleTop		+= 0.8f;
					burnerFrontScaleBottom	+= 0.8f;
				}
				else
				{
					BurnerScale.x = Mathf.Lerp(BurnerScale.x, 1.0f, 0.2f);
				}
				
				if     (direction.y > 0) burnerFrontScaleBottom++;
				else if(direction.y < 0) burnerFrontScaleTop++;
			}
			BurnerFrontScaleTop.x = Mathf.Lerp(BurnerFrontScaleTop.x, burnerFrontScaleTop, 0.2f);
			// y copies x so the front burners scale evenly.
			BurnerFrontScaleTop.y = BurnerFrontScaleTop.x;
			
			BurnerFrontScaleBottom.x = Mathf.Lerp(BurnerFrontScaleBottom.x, burnerFrontScaleBottom, 0.2f);
			BurnerFrontScaleBottom.y = BurnerFrontScaleBottom.x;
			
			PlayerBurner.localScale				= BurnerScale;
			PlayerBurnerFrontTop.localScale		= BurnerFrontScaleTop;
			PlayerBurnerFrontBottom.localScale	= BurnerFrontScaleBottom;
		}

		//
		//	check boundary
		//
		if(restrictions[0] && direction.x < 0) direction.x = 0.0f;
		else if(restrictions[1] && direction.x > 0) direction.x = 0.0f;

		// With the left/right check above, this cancels any movement component pointing into a
		// boundary currently touched: index 3 (bottom) blocks downward and index 2 (top) blocks
		// upward.
		if(restrictions[3] && direction.y < 0) direction.y = 0.0f;
		else if(restrictions[2] && direction.y > 0) direction.y = 0.0f;

		//
		// change position
		//
		if(_instance._hasInput)
		{
			// Clearing the flag means a frame without new input falls back to the idle bob.
			_instance._hasInput = false;
			// The far target makes MoveTowards step along direction by up to magnitude. Direction
			// (0.6, 0.8, 0) with magnitude 0.5 moves by (0.3, 0.4, 0). The step is per frame, not
			// scaled by deltaTime.
			transform.position = Vector3.MoveTowards(transform.position, transform.position + direction * 1000, magnitude);
		}
		else
		{
			// Idle bob: a small vertical drift following sin(3t).
			transform.position = new Vector3(transform.position.x, transform.position.y + (Mathf.Sin(Time.time * 3) * Time.deltaTime * 0.3f), transform.position.z);
		}
		
		magnitude		= 0;
		direction.x		= 0;
		direction.y		= 0;
		direction.z		= 0;


		// Post-decrement compares the old value, as traced at the field.
		if(removeTurrentSplinterSprite-- == 0) GunTurrentNozzle.sprite = null;
	}

	//
	//	Boundary Restriction!
	//
	bool[] restrictions = new bool[5];
	//	left, right, top, bottom, All.

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.tag == CommonTags.ENEMY)
		{
			// Enemies named "Turret" are ignored on contact.
			if(coll.gameObject.name == "Turret") {  // Turret ignore
				return;
			}

			// Contact damage of 1000 kills unless Health exceeds 1000.
			Damage(1000);
			hitByEnemy = true;
		}
		else if(coll.tag == "l"){
			// Objects tagged "l" deal 1 damage at most once per 1.2 s.
			if(laserCanHitAfter < Time.time) {
				laserCanHitAfter = Time.time + 1.2f;
				Damage(1);
			}
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderLeft")
		{
			restrictions[0] = restrictions[4] = true;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderRight")
		{
			restrictions[1] = restrictions[4] = true;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderTop")
		{
			restrictions[2] = restrictions[4] = true;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderBottom")
		{
			restrictions[3] = restrictions[4] = true;
		}
	}
	
	void OnTriggerExit2D(Collider2D coll)
	{
		if(coll.gameObject.name == "BoundaryCheckingColliderLeft")
		{
			restrictions[0] = false;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderRight")
		{
			restrictions[1] = false;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderTop")
		{
			restrictions[2] = false;
		}
		else if(coll.gameObject.name == "BoundaryCheckingColliderBottom")
		{
			restrictions[3] = false;
		}
	}
	
	//
	//	Fire AA missile
	//
	public static void InputProxyMissile()
	{
		// Needs an active, controllable player and unpaused time. Each use costs one missile and
		// launches four waves.
		if(_instance && _instance.EnableControl && _instance.gameObject.activeInHierarchy && Time.timeScale > 0.0f)
		{
			if(GameData.Me.MissileCount > 0) {
				GameData.Me.MissileCount--;
				_instance.StartCoroutine(_instance.launchMissileWithGap(4));

				//	time wrap will effect mesile animation.

				if(TimeWrap.Instance() == null) {
					// Starts the time-wrap effect, or resets it if one is already running.
					GameData.Me.Effect_TimeWrapStart();
				}
				else {
					TimeWrap.Instance().ResetValue();
				}
			}
			else {
				GameData.Me.CurrentJoystick.ShowAnima_MissileEmpty();
			}
		}
	}
	
	//
	//	Bonus
	//
	public void OnCratHit(object[] p)
	{
		// p[0] must be a string and p[1] a boxed int, or the casts throw.
		string whichBonus	= (string)p[0];
		int	howMuch			= (int)p[1];
		
		Debug.Log("OnCratHit : " + whichBonus + ", " + howMuch);
		
		AudioCrat.PlayOneShot(AudioCratHit);
		

		if(whichBonus == "Power")
		{
			GameData.Me.PowerFire += howMuch;
			
			// FireRate is chosen from the unclamped value; every value above 2 maps to the same
			// branch.
			PowerFireChanged();

			if(GameData.Me.PowerFire > GameData.Me.Stage.StagePlane.PowerMax)
				GameData.Me.PowerFire		= GameData.Me.Stage.StagePlane.PowerMax;
			else
				GameData.Me.PlayerUpdate("Power Up");
		}
		else if(whichBonus == "Missile")
		{
			// Missile pickups past the stage cap only show the MAX message.
			if(GameData.Me.MissileCount < GameData.Me.Stage.StagePlane.MissileMax) {
				GameData.Me.MissileCount++;
				GameData.Me.PlayerUpdate("Missile +1");
			}
			else {
				GameData.Me.PlayerUpdate("Missile MAX");
			}
		}
		else if(whichBonus == "Life")
		{
			Health += howMuch;
			
			// Health is clamped to the stage's HealthMax.
			if(Health > GameData.Me.Stage.StagePlane.HealthMax)
				Health = GameData.Me.Stage.StagePlane.HealthMax;
			else
				GameData.Me.PlayerUpdate("Shield +3");
		}
	}

	/// <summary>
	/// Higher levels fire fewer but wider volleys: level 1 gives 7 single shots per second, while
	/// level 3 gives 5 × 3 = 15 bullets per second. Levels 2 and up also create bots.
	/// </summary>
	public void PowerFireChanged() {
		if(GameData.Me.PowerFire == 1) {
			GameData.Me.PlayerBotDestroy();
			FireRate = 7.0f;
		}
		else if(GameData.Me.PowerFire == 2) {
			FireRate = 6.0f;
			GameData.Me.PlayerBotCreate();
		}
		else {
			GameData.Me.PlayerBotCreate();
			FireRate = 5.0f;
		}
	}

	/// <summary>
	/// Time after which the next "l" contact can deal damage.
	/// </summary>
	private float laserCanHitAfter = 0;
}
