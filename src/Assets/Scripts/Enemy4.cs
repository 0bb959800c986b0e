/*
 * Runs an enemy that homes on the player with a limited turn rate. After StartupTime, every
 * DirectionChangeTime seconds it picks a target rotation at most DirectionChangeAmount degrees
 * toward the player. Every frame it turns toward that target and moves along local negative X. It
 * escapes on its second boundary exit.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Enemy4 : EnemyControl
{
	#region Initialize
	public float DirectionChangeTime = 1f;

	public float StartupTime = 2f;
	public float DirectionChangeAmount = 10f;

	private float _nextChangeTime;
	private Quaternion _targetDirection;


	void Start()
	{
		CreateEnemy();
		_nextChangeTime = Time.time + StartupTime;
	}

	#endregion


	#region Update
	void Update()
	{
		if (_nextChangeTime <= Time.time && PlayerInput.Instance != null)
		{
			_nextChangeTime = Time.time + DirectionChangeTime;
			Quaternion q = Quaternion.LookRotation(PlayerInput.Instance.transform.position - transform.position);
			
			q.Set(0, 0, q.z, q.w);
			// Caps each retarget at DirectionChangeAmount degrees. Example: 10° every 1 s, turned
			// at 10°/s, lets the enemy bend about 10° per second toward the player.
			_targetDirection = Quaternion.RotateTowards(transform.rotation, q,
				DirectionChangeAmount);
		}

		transform.rotation = Quaternion.RotateTowards(transform.rotation, _targetDirection, DirectionChangeAmount * Time.deltaTime);
		
		transform.position = transform.position - transform.right * Time.deltaTime * Speed;
	}

	private int exitCount = 1;
	private void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.tag == CommonTags.BOUNDARY)
		{
			// exitCount starts at 1. The first boundary exit only drops it to 0, and the second
			// calls EscapeEnemy, so leaving after entering from outside counts.
			if (exitCount-- <= 0)
			{
				Debug.Log("Enemy4 " + "Destroying : " + exitCount);
				EscapeEnemy();
			}
		}
	}
	#endregion
}
