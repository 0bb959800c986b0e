/*
 * Turret driven by boundary triggers. Entering the right boundary arms it with 40 life and the
 * turret sprite, leaving that boundary starts it firing, and leaving the left boundary untags it.
 * While active, one coroutine aims at the player and fires bursts that alternate between two
 * muzzles, and Update turns the turret toward the aim rotation q. Damage adds score and shows the
 * silo sprite on death. After DeActivate, the boundary handlers destroy the object instead of
 * rearming it.
 */
using UnityEngine;
using System.Collections;

public class GunTurretStage4 : MonoBehaviour {


	public Vector3 InitialRotation = Vector3.zero;
	public Sprite SpriteSilo;
	public Sprite SpriteTurret;
	public float RotationSpeed = 10f;
	public float FireInterval = 1.5f;
	public float FireRoundInterval = 0.13f;
	public int FireRoundsToFire = 4;
	public GameObject ExplosionPrefab;
	public AudioClip MovingSound;

	bool _isTurretActivated = false;
	public bool IsTurretActivated;
	public float Life;

	Quaternion q;
	public GameObject AttackObject1;
	public GameObject AttackObject2;
	public GameObject FirePrefab;

	bool __deactivate = false;
	public void DeActivate() {
		// Repeated calls return here, so the components are destroyed only once.
		if (__deactivate) return;
		gameObject.tag = "Untagged";
		__deactivate = true;
		Destroy (GetComponent<Collider2D> ());
		Destroy (GetComponent<Rigidbody2D> ());
	}

	void init() {
		gameObject.tag = "Untagged";
	}

	void Start () {
		transform.rotation = Quaternion.Euler (InitialRotation);
		q = transform.rotation;
	}

	bool isFiring = false;
	float nextWorkTime = 0f;

	void Update () {
		if (IsTurretActivated) {
			// Past x -1 the turret stops, and the running coroutine ends after its current wait.
			if (transform.position.x < -1f) {
				IsTurretActivated = false;
				return;
			}
			if (!isFiring) {
				// This flag allows one aimAndFire coroutine at a time; the coroutine clears it
				// when it exits.
				isFiring = true;
				StartCoroutine (aimAndFire ());
			}
			transform.rotation = Quaternion.RotateTowards (transform.rotation, q, RotationSpeed * Time.deltaTime);
		}
	}

	IEnumerator aimAndFire() {
		int fireCount = FireRoundsToFire;
		while (IsTurretActivated && Life > 0f && !__deactivate) {
			q = Quaternion.LookRotation (GameData.Me.Player.transform.position - transform.position);
			q.Set (0f, 0f, q.z, q.w);
			// Post-decrement with 4 rounds gives fireCount 3, 2, 1 and 0 inside the loop, so the
			// muzzles go 2, 1, 2, 1.
			while (fireCount-- > 0 && IsTurretActivated && Life > 0f) {
				Fire.Instantiate (FirePrefab, fireCount % 2 == 0 ? AttackObject1.transform.position : AttackObject2.transform.position, transform.rotation).Speed = 6.5f;
				yield return new WaitForSeconds (FireRoundInterval);
			}
			fireCount = FireRoundsToFire;
			q = Quaternion.LookRotation (GameData.Me.Player.transform.position - transform.position);
			q.Set (0f, 0f, q.z, q.w);
			yield return new WaitForSeconds (FireInterval);
		}
		isFiring = false;
	}

	public void Damage (float life) {
		if (gameObject.tag != CommonTags.ENEMY)
			return;
		Life -= life;
		GameData.Score += life;
		if (Life <= 0f) {
			gameObject.tag = "Untagged";
			// Life is now zero or negative, which removes the overkill: Life 5 hit for 8 adds 8
			// and then -3, scoring 5.
			GameData.Score += Life;
			GetComponent<SpriteRenderer> ().sprite = SpriteSilo;
			IsTurretActivated = false;
			Instantiate (ExplosionPrefab, transform.position, Quaternion.Euler (0, 0, Random.Range (0, 359)));
		}
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.tag == CommonTags.BOUNDARY) {
			if (coll.gameObject.name == "BoundaryCheckingColliderRight") {
				if (__deactivate) { 
					Destroy (gameObject);
				} else {
					gameObject.tag = CommonTags.ENEMY;
					GetComponent<SpriteRenderer> ().sprite = SpriteTurret;
					Life = 40f;
					transform.rotation = Quaternion.Euler (InitialRotation);
					q = transform.rotation;
				}
			} 
		} 
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (coll.tag == CommonTags.BOUNDARY) {
			if (coll.gameObject.name == "BoundaryCheckingColliderRight" && !__deactivate) {
				IsTurretActivated = true;
			} else if (coll.gameObject.name == "BoundaryCheckingColliderLeft") {
				if (__deactivate) { 
					Destroy (gameObject);
				} else {
					gameObject.tag = "Untagged";
				}
			}
		}
	}
}
