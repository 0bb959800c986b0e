/*
 * Enemy with the same approach as Enemy0: it moves left for CoolTime seconds, requests a mover
 * once, then fires. Its volleys rotate through three patterns kept in fireState, so every three
 * volleys it fires ten shots at speed 3.
 */
using UnityEngine;

public class Enemy1 : EnemyControl {
	
	public float CoolTime;
	
	float _forwardTime;
	
	/// <summary>
	/// 0 is two random shots, 1 is a five-shot fan, 2 is three random shots.
	/// </summary>
	int fireState = 0;
	
	bool _createMover = true;

	// Use this for initialization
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
			switch (fireState)
			{
			case 0:
				// Random.Range with int bounds gives whole angles from -30 to 29 degrees around z.
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (Random.Range(-30, 30), Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (Random.Range(-30, 30), Vector3.forward)).Speed = 3;
				break;
				
			case 1:
				// Fixed fan spaced 20 degrees apart, from 40 down to -40.
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (40, Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (20, Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (0, Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (-20, Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (-40, Vector3.forward)).Speed = 3;
				
				
				break;
				
			case 2:
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (Random.Range(-30, 30), Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (Random.Range(-30, 30), Vector3.forward)).Speed = 3;
				Fire.Instantiate (CurrentFire, AttackObject.position, Quaternion.AngleAxis (Random.Range(-30, 30), Vector3.forward)).Speed = 3;
				break;
				
			}
			
			// The state advances only after a volley has fired, then wraps by 3, giving the order
			// 0, 1, 2, 0 and so on.
			fireState = fireState + 1;
			fireState = fireState % 3;

			if (FireSound) {
				GetComponent<AudioSource>().PlayOneShot (FireSound);
			}
		}
	}

	public void NeedPlan() {
		EnemyIntroPlan.CreateMover(gameObject, Speed);
	}
}
