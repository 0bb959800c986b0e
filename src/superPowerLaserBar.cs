/*
 * A super-power beam that moves by Speed and damages enemies it overlaps. It sends enemy fire back
 * to its object pool and destroys itself on leaving the boundary. Movement and damage use unscaled
 * time, so the beam keeps its real-time pace while Time.timeScale is lowered or zero.
 */
using System;
using UnityEngine;
using BraroVia.Utility;

public class superPowerLaserBar : MonoBehaviour
{
	public Vector3 Speed;
	public GameObject ExplosionPrefab;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position += Speed * Time.unscaledDeltaTime; 
	}
	
	
	void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.gameObject.tag == CommonTags.ENEMY)
		{
			// Damage is 400 per real second of overlap. The hit effect spawns midway between the
			// beam and the enemy.
			coll.SendMessage("Damage", 400 * Time.unscaledDeltaTime );
			EnemyHitPrefab.Instantiate(ExplosionPrefab, 
				(transform.position + coll.transform.position) * 0.5f, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 359)));
		}
		else if (coll.gameObject.tag == CommonTags.ENEMY_FIRE)
		{
			// Enemy fire with no ObjectPool component is left untouched.
			ObjectPool op = coll.gameObject.GetComponent <ObjectPool>();
			if (op != null)
        	{
				ObjectPool.Return(op);
        	}		
		}
	}
	
	void OnTriggerStay2D (Collider2D coll)
	{
		if (coll.gameObject.tag == CommonTags.ENEMY)
		{
			coll.SendMessage("Damage", 400 * Time.unscaledDeltaTime );
			EnemyHitPrefab.Instantiate(ExplosionPrefab, 
				(transform.position + coll.transform.position) * 0.5f, Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 359)));
		}
		else if (coll.gameObject.tag == CommonTags.ENEMY_FIRE)
		{
			ObjectPool op = coll.gameObject.GetComponent <ObjectPool>();
			if (op != null)
        	{
				ObjectPool.Return(op);
        	}		
		}
	}

	void OnTriggerExit2D (Collider2D coll)
	{
		if (coll.gameObject.tag == CommonTags.BOUNDARY)
		{
			Destroy(gameObject);
		}
	}
}
