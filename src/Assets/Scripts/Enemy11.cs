/*
 * Runs a boss enemy that slides in, sets up a mover, and then cycles through numbered phases in
 * Update. For CoolTime seconds it slides along its local negative X axis. It then calls
 * EnemyIntroPlan.CreateMover once and fires fire_state1 volleys until Health drops below 900.
 * After that, _state loops 1→2→3→4→1 with no exit: a transform animation, a laser-charge window,
 * another transform, then a moving phase that fires fire_state2. Update and the two
 * animation-event methods all write _state and _stateChangeTime, so an event can move the phase
 * before its timer runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

//첫 등장 
//과격한 이동(일정 체력이되면 멈추고 부메랑총 사격 시작)
//레이저 공격
//다시 원래 위치로 이동
public class Enemy11 : EnemyControl
{
	public float CoolTime;
	private float _forwardTime;

	/// <summary>
	/// Phase number: 0 until the health threshold is reached, then 1 to 4 in a loop. It is public,
	/// so the inspector can also set it.
	/// </summary>
	public int _state = 0;
	private bool	_createMover = true;
	/// <summary>
	/// Absolute Time.time deadline for the current phase. Update and both Animation_*Done methods
	/// overwrite it.
	/// </summary>
	private float   _stateChangeTime;

	public Animator animator;
	public Animator LaserAnimator;

	public GameObject CurrentFire2;


	public Transform FireLocation1;
	public Transform FireLocation2;
	public Transform FireLocation3;
	public Transform FireLocation4;


	public bool InitLaser;


	void Start ()
	{
		CreateEnemy();
		_forwardTime = Time.time + CoolTime;
	}

	void Update ()
	{
		// Until _forwardTime passes, each frame only slides the boss toward local negative X and
		// skips everything else.
		if (_forwardTime > Time.time)
		{
			transform.position -= Speed * Time.deltaTime * transform.right;
			return;
		}
		//---------------
		if (_createMover)
		{
			// Clearing the flag first makes the mover get created exactly once; that frame fires
			// nothing.
			_createMover = false;
			EnemyIntroPlan.CreateMover(gameObject, Speed);
			return;
		}


		if (_state == 0)
		{
			// While Health stays at 900 or more, the boss keeps firing fire_state1 every frame
			// that the fire check allows.
			if (Health < 900)
			{
				_state = 1;
				
				// Destroying the EnemyIntroPlan component removes the mover created earlier. State
				// 3 creates a new one through CreateMover.
				EnemyIntroPlan plan = GetComponent<EnemyIntroPlan>();
				if (plan != null)
				{
					Destroy(plan);
				}
				
				_stateChangeTime = Time.time + 3f;

				animator.SetBool("Transform", true);
				Debug.Log("@@@@@@@@ 0->1 Animation Playing...");
			}
			else
			{
				fire_state1();
			}
		}
		else if (_state == 1)
		{
			if (Time.time > _stateChangeTime)
			{

				//레이저 발사단계... 플레이어 위치 근방에 기를 모으는 에니메이션.
				LaserAnimator.SetBool("Init", true);
				// Sets the public InitLaser flag as well as the animator bool; nothing in this
				// class clears it again.
				InitLaser = true;

				_stateChangeTime = Time.time + 10f;
				_state = 2;
			}
		}
		else if (_state == 2)
		{
			if (Time.time > _stateChangeTime)
			{
				LaserAnimator.SetBool("Init", false);


				// The laser window is over: a 3-second pause follows with the transform animation
				// playing again.
				_state = 3;
				_stateChangeTime = Time.time + 3f;
				
				animator.SetBool("Transform", true);

				Debug.Log("@@@@@@@@ 2->3 Animation Playing...");
			}
			else
			{
				fire_state2();
			}
		}
		else if (_state == 3)
		{
			if (Time.time > _stateChangeTime)
			{
				// Creates a new mover and gives state 4 ten seconds of fire_state2 while it moves.
				_stateChangeTime = Time.time + 10f;
				_state = 4;
				EnemyIntroPlan.CreateMover(gameObject, Speed);
			}
		}
		else if (_state == 4)
		{
			if (Time.time > _stateChangeTime)
			{
				EnemyIntroPlan plan = GetComponent<EnemyIntroPlan>();
				if (plan != null)
				{
					Destroy(plan);
				}
				
				// Returns to state 1, not state 0, so the cycle repeats for as long as the object
				// lives.
				_state = 1;
				_stateChangeTime = Time.time + 3f;

				animator.SetBool("Transform", true);
				Debug.Log("@@@@@@@@ 4->3 Animation Playing...");
			}
			else
			{
				fire_state2();
			}
		}
	}

	
	/// <summary>
	/// Index into a three-step volley rotation. fire_state1 and fire_state2 share it, so a new
	/// phase continues the rotation where the previous one stopped.
	/// </summary>
	private int fireState = 0;

	/// <summary>
	/// On each allowed shot, stamps LastFire and starts the next coroutine in the rotation: a
	/// 6-shot sweep turning -3° per shot, a 6-shot sweep turning +3°, then 5 aimed fans 0.6 s
	/// apart.
	/// </summary>
	private void fire_state1()
	{
		if (CurrentFire != null && CanFire)
		{
			LastFire = Time.time;
			Debug.Log("@@ " + _state + ", " + fireState);
			switch (fireState)
			{
				case 0:
					fireState = 1;
					StartCoroutine(railGun(0.2f, 6, AttackObject, -3));
					break;
				case 1:
					StartCoroutine(railGun(0.2f, 6, AttackObject, 3));
					fireState = 2;
					break;

				case 2:
					StartCoroutine(railGunPoint(0.6f, 5, AttackObject));
					fireState = 0;
					break;
			}

			if (FireSound)
			{
				GetComponent<AudioSource>().PlayOneShot(FireSound);
			}
		}
	}

	/// <summary>
	/// Uses the same rotation with wider sweeps (5 shots, ±5° per shot) and 5 aimed fans only 0.2 s
	/// apart. Unlike fire_state1, it does not check CurrentFire for null.
	/// </summary>
	private void fire_state2()
	{
		if (CanFire)
		{
			LastFire = Time.time;


			switch (fireState)
			{
				case 0:
					fireState = 1;
					StartCoroutine(railGun(0.2f, 5, AttackObject, -5));
					break;
				case 1:
					StartCoroutine(railGun(0.2f, 5, AttackObject, 5));
					fireState = 2;
					break;

				case 2:
					StartCoroutine(railGunPoint(0.2f, 5, AttackObject));
					fireState = 0;
					break;
			}

			if (FireSound)
			{
				GetComponent<AudioSource>().PlayOneShot(FireSound);
			}
		}
	}

	/// <summary>
	/// Animation event. It clears Transform and gives the next phase 10 seconds: from state 1 it
	/// goes to 2, from any other state to 4. This path to state 2 does not set LaserAnimator "Init"
	/// the way the timed path in Update does.
	/// </summary>
	public void Animation_State1Done()
	{
		animator.SetBool("Transform", false);
		_stateChangeTime = Time.time + 10f; 
		
		if (_state == 1)
		{
			Debug.Log("@@@@@@@@ Animation_State1Done ->2");
			_state = 2;
		}
		else {
			Debug.Log("@@@@@@@@ Animation_State1Done ->4");
			_state = 4;
		}
	}

	/// <summary>
	/// Animation event that forces state 4 with a fresh 10-second timer, whatever the current state
	/// is.
	/// </summary>
	public void Animation_State3Done()
	{
		animator.SetBool("TransformBack", false);


		Debug.Log("@@@@@@@@ Animation_State3Done ->4");
		
		_state = 4;
		_stateChangeTime = Time.time + 10f;
	}

	public void NeedPlan()
	{
		EnemyIntroPlan.CreateMover(gameObject, Speed);
	}


	/// <summary>
	/// Fires count fans from the transform, one every interval seconds. Each fan re-aims at the
	/// player, so it follows the player's movement.
	/// </summary>
	private IEnumerator railGunPoint(float interval, int count, Transform from)
	{
		while (count-- > 0)
		{
			Vector3 target;
			if (PlayerInput.Instance)
			{
				target = PlayerInput.Instance.transform.position;
			}
			else
			{
				target = Vector3.zero;
			}

			Vector3 pos = from.position;
			Quaternion q = Quaternion.LookRotation(GameData.Me.Player.transform.position - pos);
			// Keeps only the z and w parts, which leaves a rotation about the Z axis alone, as 2D
			// movement needs.
			q.Set(0, 0, q.z, q.w);

			Vector3 eulers = q.eulerAngles;

			Fire.Instantiate(CurrentFire, pos, q).Speed = 4f;	
			// The two side bullets sit 25° either side of the aimed angle, giving a 50° spread.
			Fire.Instantiate(CurrentFire, pos, Quaternion.AngleAxis(eulers.z + 25f, Vector3.forward)).Speed = 4f;
			Fire.Instantiate(CurrentFire, pos, Quaternion.AngleAxis(eulers.z - 25f, Vector3.forward)).Speed = 4f;

			yield return new WaitForSeconds(interval);
		}
	}



	private IEnumerator railGunPoint2(float interval, int count, Vector3 from)
	{
		while (count-- > 0)
		{
			Vector3 target;
			if (PlayerInput.Instance)
			{
				target = PlayerInput.Instance.transform.position;
			}
			else
			{
				target = Vector3.zero;
			}

			Quaternion q = UIUtil.LookAt2D(ref from, ref target);

			Fire2.Instantiate(CurrentFire2, from, q);

			yield return new WaitForSeconds(interval);
		}
	}

	/// <summary>
	/// Fires count three-bullet fans, at now and now ±30°, stepping now by change after each fan.
	/// </summary>
	private IEnumerator railGun(float interval, int count, Transform from, float change)
	{
		Vector3 target;
		if (PlayerInput.Instance)
		{
			target = PlayerInput.Instance.transform.position;
		}
		else
		{
			target = Vector3.zero;
		}

		
		
		
		// The aim is taken once, from AttackObject to the player, so later fans follow the sweep
		// and not the player.
		Quaternion q = Quaternion.LookRotation(GameData.Me.Player.transform.position - AttackObject.position);
		q.Set(0, 0, q.z, q.w);
		float now = q.eulerAngles.z;

		while (count-- > 0)
		{

			Vector3 pos = from.position;
			Fire.Instantiate(CurrentFire, pos, Quaternion.AngleAxis(now, Vector3.forward)).Speed = 4f;
			Fire.Instantiate(CurrentFire, pos, Quaternion.AngleAxis(now+30, Vector3.forward)).Speed = 4f;
			Fire.Instantiate(CurrentFire, pos, Quaternion.AngleAxis(now - 30, Vector3.forward)).Speed = 4f;

			// Example: count 6 and change -3 give fan centers at now, now-3, …, now-15, spread
			// over about 1.2 s.
			now += change;
			yield return new WaitForSeconds(interval);
		}
	}
	
	
	private IEnumerator railGun2(float interval, int count, Vector3 from, float change)
	{
		Vector3 target;
		if (PlayerInput.Instance)
		{
			target = PlayerInput.Instance.transform.position;
		}
		else
		{
			target = Vector3.zero;
		}



		Quaternion q = UIUtil.LookAt2D(ref from, ref target);
		float now = q.eulerAngles.z;

		while (count-- > 0)
		{

			Fire2.Instantiate(CurrentFire2, from, Quaternion.AngleAxis(now, Vector3.forward));
			Fire2.Instantiate(CurrentFire2, from, Quaternion.AngleAxis(now + 30, Vector3.forward));
			Fire2.Instantiate(CurrentFire2, from, Quaternion.AngleAxis(now - 30, Vector3.forward));

			now += change;
			yield return new WaitForSeconds(interval);
		}
	}

}
