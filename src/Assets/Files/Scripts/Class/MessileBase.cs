/*
 * A homing projectile that flies along its local right axis at Speed. After CoolTime it turns
 * toward Target at up to 90 degrees per second, aiming AlterValue degrees off; the offset's sign
 * flips at random intervals so the flight weaves. A target that is retagged or inactive is
 * dropped, and a random object with TargetTag is picked, at most once per TargetAcquireTryTimeMax
 * seconds. A hit on the target tag or the boundary disables the missile and removes the object 3
 * seconds later.
 */
using UnityEngine;

public class MessileBase : MonoBehaviour 
{

	public GameObject ExplsionPrefab;
	public GameObject MissileLockPrefab;
	public GameObject SmokePrefab;
	public float Speed;
	public float SpeedDirectionChange;
	public float CoolTime = 0.15f;
	public AudioClip SoundMessileFire;
	public AudioClip SoundMessile;
	public AudioSource AudioSourceMessileFire;
	public AudioSource AudioSourceMessile;
	public GameObject Target;
	public float Damage = 3;

	public string TargetTag;
	public float AlterTimeMax = 0.4f;
	public float AlterTimeMin = 0.4f;
	public float AlterValue = 10;
	public float TargetAcquireTryTimeMax = 1;
	private float _currentAlterTime;
	private float _coolTime;
	private float targetAcquireTryTimeOut;
	// Use this for initialization
	void Start () {
		if (AudioSourceMessileFire != null)
		{
			AudioSourceMessileFire.PlayOneShot(SoundMessileFire);
		}
		if (AudioSourceMessile != null)
		{
			AudioSourceMessile.Play();
		}
		_currentAlterTime = 0;
		// An absolute time; steering starts only once Time.time passes it.
		_coolTime = Time.time + CoolTime;
		if (Target == null)
			Target = EnemyControl.MarkedEnemy;

	}
	
	// Update is called once per frame
	void Update () {
		 
		_currentAlterTime -= Time.deltaTime;
		if (_currentAlterTime <= 0)
		{
			_currentAlterTime = Random.Range(AlterTimeMin, AlterTimeMax);
			// Flipping the sign swaps the weave side, e.g. +10 then -10 degrees.
			AlterValue = -AlterValue;
			if (Target != null)
			{
				// Validity is checked only at these interval boundaries.
				if (Target.tag != TargetTag || !Target.activeSelf)
				{
					Target = null;
				}
			}
		}
		if (Target == null && targetAcquireTryTimeOut <= 0)
		{
			GameObject[] tgtsInScene = GameObject.FindGameObjectsWithTag(TargetTag);
			if (tgtsInScene.Length > 0)
			{
				Target = tgtsInScene[Random.Range(0, tgtsInScene.Length)];
				TargetLockedPrefab.Create(MissileLockPrefab, Target.transform);
			}
			// Retry timer: after an attempt, with or without a result, the next search waits
			// TargetAcquireTryTimeMax seconds.
			targetAcquireTryTimeOut = TargetAcquireTryTimeMax;
		}
		else
		{
			targetAcquireTryTimeOut -= Time.deltaTime;
		}
		if (Target != null && _coolTime < Time.time)
		{
			Vector3 lookAt = Target.transform.position - transform.position;
		
			// Despite the name this is in degrees: lookAt (1,1) gives 45, plus AlterValue 10 gives
			// 55.
			float radians = Mathf.Atan2(lookAt.y, lookAt.x) * Mathf.Rad2Deg + AlterValue;
			Quaternion q1 = transform.rotation;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(new Vector3(0, 0, radians)), 90 * Time.deltaTime);
		}
		transform.position = transform.position + transform.right * Speed * Time.deltaTime;
		

	}

	void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.tag == TargetTag) 
		{
			if (ExplsionPrefab != null)
			{
				Instantiate(ExplsionPrefab, (transform.position + coll.transform.position) * 0.5f, Quaternion.identity);
			}
			// The missile sends "Damage" without requiring a receiver, so a target with no handler
			// takes no damage.
			coll.gameObject.SendMessage("Damage", Damage, SendMessageOptions.DontRequireReceiver);
			// Removing physics, collider, renderer and this script stops further hits and movement
			// at once; emission is turned off and the object is destroyed after 3 seconds.
			GetComponent<ParticleSystem>().enableEmission = false;
			Destroy(GetComponent<Rigidbody2D>());
			Destroy(GetComponent<Collider2D>());
			Destroy(GetComponent<Renderer>());
			Destroy(this);
			Destroy(gameObject, 3);

		}
		else if (coll.tag == CommonTags.MISSILE_BOUNDARY)
		{
			GetComponent<ParticleSystem>().enableEmission = false;
			Destroy(GetComponent<Rigidbody2D>());
			Destroy(GetComponent<Collider2D>());
			Destroy(GetComponent<Renderer>());
			Destroy(this);
			Destroy(gameObject, 3);
		}
	}

	/// <summary>
	/// Instantiates the prefab and sets TargetTag and Target before Start runs, so a null target
	/// falls back to MarkedEnemy.
	/// </summary>
	public static GameObject Create(GameObject prefab, Vector3 position, Quaternion initial, string targetTag, GameObject target)
	{
		GameObject go = (GameObject)Instantiate(prefab, position, initial); 
		MessileBase comp = go.GetComponent<MessileBase>();
		comp.TargetTag = targetTag;
		comp.Target = target;
		return go;
	}
	
}
