/*
 * Runs an enemy that turns along a scripted list of angle changes, one every OrientaionChangeTime
 * seconds, while moving along local negative X. Its firing runs on a separate timer: FireOnLoop
 * holds delays in seconds, used one by one through nextFireTime. Each shot cycles through aimed,
 * straight and spread patterns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Enemy8 : EnemyControl
{
	#region Initialize
	public List<float> OrientationChangeAmount;
	public List<float> SpeedChangeAmount;
	/// <summary>
	/// Despite the name, these entries are seconds to wait before each successive shot, not loop
	/// numbers.
	/// </summary>
	public List<float> FireOnLoop;

	private float _orientaionChangeTime;
	private float _nextFireTime;
	private int _speedChangeIndex;
	private int _orientationChangeIndex;
	private int loopCount = 0;
	private int _fireOnLoopIndex = 0;
	private int _fireType = 0;

	public float OrientaionChangeTime = 1f;
	public float OrientaionChangeSpeed = 15f;
	public float CoolTime = 0.5f;
	private Quaternion _orientationChangeTo;
 
	public int exitCount = 1;


	void Start ()
	{		
		CreateEnemy();
		_orientaionChangeTime = Time.time + CoolTime;
		_speedChangeIndex = 0;
		_orientationChangeIndex = 0;
		_orientationChangeTo = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
		_nextFireTime = nextFireTime();
	}

	/// <summary>
	/// Takes the next delay and returns an absolute time, advancing the index. When the list is
	/// used up it returns float.MaxValue, so firing stops for good.
	/// </summary>
	private float nextFireTime()
	{
		if (FireOnLoop.Count > _fireOnLoopIndex)
		{
			return Time.time + FireOnLoop[_fireOnLoopIndex++];
		}
		else
		{
			return float.MaxValue;
		}
	}
	#endregion


	#region Update
	

	void Update () 
	{
		if (_orientaionChangeTime < Time.time)
		{
			loopCount++;
			_orientaionChangeTime = Time.time + OrientaionChangeTime;
			if (OrientationChangeAmount.Count > _orientationChangeIndex)
			{
				_orientationChangeTo = Quaternion.Euler(_orientationChangeTo.eulerAngles.x, _orientationChangeTo.eulerAngles.y,
					_orientationChangeTo.eulerAngles.z + OrientationChangeAmount[_orientationChangeIndex++]);
			}
		}

		transform.rotation = Quaternion.RotateTowards(transform.rotation, _orientationChangeTo, OrientaionChangeSpeed * Time.deltaTime);
		transform.position = transform.position - transform.right * Speed * Time.deltaTime;

		
		//Firing
		if (Time.time >= _nextFireTime)
		{
			// The next delay counts from the frame this shot fires. Example: [1, 0.5] gives shots
			// at about 1 s and 1.5 s after Start, then no more.
			_nextFireTime = nextFireTime();
			
			// _fireType starts at 0, so the first shot goes to the aimed branch. The order is then
			// aimed, straight, ±10° pair, aimed again, because 3 also falls to the last branch.
			if (_fireType == 1)
			{
				Fire.Instantiate(CurrentFire, AttackObject.position, transform.rotation).Speed = 3f;
				_fireType = 2;
			}
			else if (_fireType == 2)
			{
				Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z + 10f)).Speed = 3f;
				Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z - 10f)).Speed = 3f;
				_fireType = 3;
			}
			else
			{
				Quaternion q = Quaternion.LookRotation(PlayerInput.Instance.transform.position - AttackObject.position);
				q.Set(0, 0, q.z, q.w);
				Fire.Instantiate(CurrentFire, AttackObject.position, q).Speed = 3f;
				_fireType = 1;
			}
		}
	}
	

	
	private void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.tag == CommonTags.BOUNDARY)
		{
			// exitCount counts down once per boundary exit. With the default 1, the enemy escapes
			// on the second exit.
			if (exitCount-- <= 0)
			{
				EscapeEnemy();
			}
		}
	}

	#endregion
}
