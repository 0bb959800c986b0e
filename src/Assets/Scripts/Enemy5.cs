/*
 * Runs an enemy that follows a scripted turning path. Every OrientaionChangeTime seconds (the
 * first after CoolTime), it counts a loop and adds the next OrientationChangeAmount entry to its
 * target Z angle. If that loop number is listed in FireOnLoop, it fires one bullet along its
 * facing. Every frame it turns toward the target and moves along local negative X.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Enemy5 : EnemyControl
{
	#region Initialize
	public GameObject FirePrefab;
	public List<float> OrientationChangeAmount;
	public List<float> SpeedChangeAmount;
	public List<int> FireOnLoop;
	
	private float _orientaionChangeTime;
	private int _speedChangeIndex;
	private int _orientationChangeIndex;

	private int loopCount = 0;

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
	}
	#endregion


	#region Update
	
	void Update () 
	{

		if (_orientaionChangeTime < Time.time)
		{
			loopCount++;
			_orientaionChangeTime = Time.time + OrientaionChangeTime;
			// Once the list is used up, the target angle stays fixed while loops keep counting.
			if (OrientationChangeAmount.Count > _orientationChangeIndex)
			{
				_orientationChangeTo = Quaternion.Euler(_orientationChangeTo.eulerAngles.x, _orientationChangeTo.eulerAngles.y,
					_orientationChangeTo.eulerAngles.z + OrientationChangeAmount[_orientationChangeIndex++]);
			}

			if (CurrentFire)
			{
				// The break after a match means a loop number listed twice still fires only once.
				// Example: FireOnLoop [2, 4] fires on the second and fourth ticks.
				foreach (int i in FireOnLoop)
				{
					Debug.Log(i + " == Firing checking...");
					if (i == loopCount)
					{
						Debug.Log("Firing...");
						Fire.Instantiate(CurrentFire, AttackObject.position, transform.rotation).Speed = 3f;
						break;
					}
				}
			}
		}

		// Turning is rate-limited. At 15°/s a 30° change needs 2 s, so with 1-second ticks the
		// target can move again before it is reached.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, _orientationChangeTo, OrientaionChangeSpeed * Time.deltaTime);

		transform.position = transform.position - transform.right * Speed * Time.deltaTime;
	}
	

	
	private void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.tag == CommonTags.BOUNDARY)
		{
			// The first boundary exit only decrements exitCount; the enemy escapes once an exit
			// finds it at 0 or below.
			if (exitCount-- <= 0)
			{
				EscapeEnemy();
			}
		}
	}

	#endregion

}
