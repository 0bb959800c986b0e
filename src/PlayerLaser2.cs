/*
 * A short-lived laser that the static Instantiate spawns at the origin with a target angle. Start
 * schedules its destruction after TimeOut and sets a turn rate, so Update sweeps its z rotation
 * toward RotateTo over that lifetime. While it overlaps an enemy inside fixed position bounds, it
 * sends damage scaled by frame time and spawns a hit effect.
 */
using System;
using UnityEngine;

public class PlayerLaser2 : MonoBehaviour
{
	
	public GameObject ExplosionPrefab;
	public int Damage = 1;
	public float TimeOut = 1;
	private float rotateMaxDelta;
	public float RotateTo = 30;
	// Use this for initialization
	void Start ()
	{
		Destroy(gameObject, TimeOut);
		GetComponent<AudioSource>().Play();
		
		// Abs keeps the step positive because MoveTowardsAngle picks the direction itself; with
		// RotateTo 30 and TimeOut 1 the turn rate is 30 degrees per second, so the sweep finishes
		// just as the object is destroyed.
		rotateMaxDelta = Mathf.Abs(RotateTo / TimeOut);
	}
	
	void Update ()
	{
		transform.rotation = Quaternion.Euler(0, 0, Mathf.MoveTowardsAngle(transform.eulerAngles.z, RotateTo, rotateMaxDelta * Time.deltaTime));
	}
	
	void OnTriggerStay2D (Collider2D coll)
	{
	
		if (coll.tag == CommonTags.ENEMY) {
            Vector3 pos = coll.transform.position;
            
            // Only enemies with x below 7.5 and y strictly between -4.7 and 4.7 take damage or get
            // a hit effect.
            if(pos.x < 7.5f && pos.y > -4.7 && pos.y < 4.7){
                // Multiplying by deltaTime makes Damage a per-second rate: Damage 1 at 60 fps
                // gives about 0.017 per frame.
                coll.gameObject.SendMessage("DamageNoSound", Damage * Time.deltaTime);		
			    if (ExplosionPrefab != null)
				    EnemyHitPrefab.Instantiate (ExplosionPrefab, pos, Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 359)));
            }
		}
	}
	
	void OnTriggerEnter2D (Collider2D coll)
	{
		
		if (coll.tag == CommonTags.ENEMY)
		{
		    Vector3 pos = coll.transform.position;
		    
            if(pos.x < 7.5f && pos.y > -4.7 && pos.y < 4.7){
                coll.gameObject.SendMessage("DamageNoSound", Damage * Time.deltaTime);
			    if (ExplosionPrefab != null)
				    EnemyHitPrefab.Instantiate (ExplosionPrefab, pos, Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 359)));
            }
		}
	}
	
	public static GameObject Instantiate (GameObject Laser2FirePrefab, float rotateTo)
	{
		GameObject fire = GameObject.Instantiate(Laser2FirePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		PlayerLaser2 firego = fire.GetComponent <PlayerLaser2>();
		// This runs before Start, so Start derives the turn rate from the passed angle.
		firego.RotateTo = rotateTo;
		return fire;
	}
}
