/*
 * Runs an enemy that slides in along local negative X for CoolTime seconds and then creates its
 * mover once through EnemyIntroPlan. After that, every frame it tries fire(), which starts the
 * fixed flower volley whenever the fire check allows. Independently, every ExtraNextFireGap
 * seconds it starts an aimed railGun burst. The two patterns run as separate coroutines and can
 * overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Enemy3 : EnemyControl
{

	#region Initialize
	public GameObject CurrentFire2;

	public float CoolTime;
	private float _forwardTime;

	public float FireUpTime1 = 6;
	public float FireUpTime2 = 12;
	public float FireUpTime3 = 18;
	public float FireUpTime4 = 25;
	public float FireUpTime5 = 30;
	/// <summary>
	/// Seconds between the starts of the aimed railGun bursts.
	/// </summary>
	public float ExtraNextFireGap = 1f;



	private bool	_createMover = true;


	void Start ()
	{
		CreateEnemy();
		_forwardTime = Time.time + CoolTime;
	}
	#endregion


	#region Update
	private float extraFireTime = 0f;

	void Update ()
	{
		if (_forwardTime > Time.time)
		{
			transform.position -= Speed * Time.deltaTime * transform.right;
			return;
		}


		if (_createMover)
		{
			_createMover = false;
			EnemyIntroPlan.CreateMover(gameObject, Speed);
			return;
		}

		fire();
		// With the defaults (8 shots 0.2 s apart, 1 s gap), each burst lasts about 1.6 s. The next
		// burst therefore starts before the previous one finishes, and two bursts interleave.
		if (Time.time > extraFireTime)
		{
			extraFireTime = Time.time + ExtraNextFireGap;
			StartCoroutine(railGun(8, 0.2f, 4));
		}
	}

	#endregion
	
	

	#region Fire
	/// <summary>
	/// Each shot re-aims from AttackObject at the player, adds a random whole-degree error, fires
	/// one Fire2 bullet and plays the sound.
	/// </summary>
	private IEnumerator railGun(int shot, float gap, int acuracy)
	{
		Quaternion q = transform.rotation;
		while (shot-- > 0)
		{
			q = Quaternion.LookRotation(GameData.Me.Player.transform.position - AttackObject.position);
			q.Set(0, 0, q.z, q.w);
			Vector3 v = q.eulerAngles;
			// Random.Range with ints excludes the maximum, so acuracy 4 gives offsets from -4 to 3
			// degrees.
			q.eulerAngles = new Vector3(v.x, v.y, v.z + UnityEngine.Random.Range(-acuracy, acuracy));

			Fire2.Instantiate(CurrentFire2, AttackObject.position, q);

			if (FireSound)
			{
				GetComponent<AudioSource>().PlayOneShot(FireSound);
			}
			
			yield return new WaitForSeconds(gap);
		}

	}
	

	/// <summary>
	/// Fires three waves gap seconds apart. The first two use fixed world angles (0 and ±30°, then
	/// ±15 and ±45°), whatever the enemy's facing. The third fires one faster bullet aimed at the
	/// player.
	/// </summary>
	private IEnumerator railGun_Flower(int shot, float gap)
	{
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.identity).Speed = 3f;
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, 30)).Speed = 3f;
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, -30)).Speed = 3f;


		if (FireSound)
		{
			GetComponent<AudioSource>().PlayOneShot(FireSound);
		}

		yield return new WaitForSeconds(gap);

		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, 15)).Speed = 3f;
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, -15)).Speed = 3f;
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, 45)).Speed = 3f;
		Fire.Instantiate(CurrentFire, AttackObject.position, Quaternion.Euler(0, 0, -45)).Speed = 3f;

		if (FireSound)
		{
			GetComponent<AudioSource>().PlayOneShot(FireSound);
		}

		yield return new WaitForSeconds(gap);

		// Only the last bullet of the flower is aimed; it is taken after the second wait, so it
		// uses the player's position at that moment.
		Quaternion q = Quaternion.LookRotation(GameData.Me.Player.transform.position - AttackObject.position);
		q.Set(0, 0, q.z, q.w);
		Vector3 v = q.eulerAngles;
		q.eulerAngles = new Vector3(v.x, v.y, v.z);

		Fire.Instantiate(CurrentFire, AttackObject.position, q).Speed = 4f;

		if (FireSound)
		{
			GetComponent<AudioSource>().PlayOneShot(FireSound);
		}
	}



	private void fire()
	{
		if (CurrentFire != null && CanFire)
		{
			LastFire = Time.time;

			StartCoroutine(railGun_Flower(6, 0.4f));
		}
	}



	public void NeedPlan()
	{
		Debug.Log("Need Plan Enemy 3");
		EnemyIntroPlan.CreateMover(gameObject, Speed);
	}

	#endregion
}
