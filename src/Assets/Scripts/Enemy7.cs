/*
 * Runs an enemy in two phases. For CoolTime seconds it moves straight at Speed and fires a
 * two-shot aimed burst every FireAlterTime seconds. After that, it locks onto the player's
 * position once and turns toward that fixed direction at ChaseOrientationChangeSpeed while moving
 * at SpeedChase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Enemy7 : EnemyControl
{
	#region Initialize
	public float SpeedChase;

	private float _chaseTime;
	private float _alterFireTime;
	private bool _chaseIntiated;
	private Quaternion _chaseToOrientation;

	public float FireAlterTime = 3f;
	public float CoolTime = 8f;
	public float ChaseOrientationChangeSpeed = 20f;
 
	public int exitCount = 1;

	void Start ()
	{		
		CreateEnemy();
		_chaseTime = Time.time + CoolTime;
		_alterFireTime = Time.time + FireAlterTime;
	}

	#endregion


	#region Update
	void Update () 
	{
		if (_chaseTime > Time.time)
		{
			// With the defaults (3 s interval, 8 s cruise), bursts start at about 3 s and 6 s. A
			// burst still running when the chase begins finishes as its own coroutine.
			if (_alterFireTime < Time.time)
			{
				StartCoroutine(fireAlter(2, 0.3f));
				_alterFireTime = Time.time + FireAlterTime;
			}
			transform.position = transform.position - transform.right * Speed * Time.deltaTime;
		}
		else
		{
			// The chase direction is computed only once, so the enemy does not follow the player
			// after the chase starts.
			if (!_chaseIntiated)
			{
				_chaseToOrientation = Quaternion.LookRotation(PlayerInput.Instance.transform.position - AttackObject.position);
				_chaseToOrientation.Set(0, 0, _chaseToOrientation.z, _chaseToOrientation.w);
				_chaseIntiated = true;
			}
			transform.rotation = Quaternion.RotateTowards(transform.rotation, _chaseToOrientation, ChaseOrientationChangeSpeed * Time.deltaTime);

			transform.position = transform.position - transform.right * SpeedChase * Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Fires count Fire2 shots delay seconds apart, each re-aimed from AttackObject at the player's
	/// current position.
	/// </summary>
	private IEnumerator fireAlter(int count, float delay)
	{
		while (count-- > 0)
		{
			Quaternion q = Quaternion.LookRotation(PlayerInput.Instance.transform.position - AttackObject.position);
			q.Set(0, 0, q.z, q.w);

			Fire2.Instantiate(CurrentFire, AttackObject.position, q);

			yield return new WaitForSeconds(delay);
		}
	}

	private void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.tag == CommonTags.BOUNDARY)
		{
			// The second boundary exit calls EscapeEnemy, because the first only takes exitCount
			// from 1 to 0.
			if (exitCount-- <= 0)
			{
				EscapeEnemy();
			}
		}
	}
	#endregion
}
