/*
 * Enemy that slides left along its right axis for CoolTime seconds, hands its movement to
 * EnemyIntroPlan once, then fires whenever the base class allows. Each volley has a straight shot,
 * plus a shot aimed at the player once LifeTime is past FireUpTime1.
 */
using UnityEngine;

public class Enemy0 : EnemyControl {

	public float CoolTime;
	float _forwardTime;
	
	public float FireUpTime1 = 6F;
	public float FireUpTime2 = 12F;
	public float FireUpTime3 = 18F;
	public float FireUpTime4 = 25F;
	public float FireUpTime5 = 30F;

	bool _createMover = true;
	void Start () {
		CreateEnemy ();
		_forwardTime = Time.time + CoolTime;
	}
	
	// Update is called once per frame
	void Update () {

		if (_forwardTime > Time.time) {
			transform.position -= Speed * Time.deltaTime * transform.right;
		} else if(_createMover) {
			_createMover = false;
			EnemyIntroPlan.CreateMover(gameObject, Speed);
		} else {
			fire();
		}
	}
	
	void fire(){
		
		if ((CurrentFire != null) && CanFire) {

			LastFire = Time.time;
	
			float x = LifeTime;
			Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.identity).Speed = 3f;
	
			// With the defaults, LifeTime 8 gives both the straight and the aimed shot, while
			// LifeTime 4 or exactly 12 gives only the straight one.
			if(x > FireUpTime1 && x < FireUpTime2) {
				Quaternion q = Quaternion.LookRotation(PlayerInput.Instance.transform.position - AttackObject.position);
				// Keeping only z and w turns the aimed shot about the z axis alone, in the 2D
				// plane.
				q.Set (0f, 0f, q.z, q.w);
				Fire.Instantiate (CurrentFire, AttackObject.position, q).Speed = 3f;
			} else if ( x > FireUpTime2) {
				Quaternion q = Quaternion.LookRotation(PlayerInput.Instance.transform.position - AttackObject.position);
				q.Set (0f, 0f, q.z, q.w);
				Fire.Instantiate (CurrentFire, AttackObject.position, q).Speed = 3f;
			}

			if (FireSound) {
				GetComponent<AudioSource>().PlayOneShot (FireSound);
			}
		}
	}

	public void NeedPlan() {
		EnemyIntroPlan.CreateMover(gameObject, Speed);
	}
}
