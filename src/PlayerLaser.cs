/*
 * A laser that plays its sound on start, destroys itself after TimeOut seconds, and damages every
 * enemy it overlaps on entry and on each physics step while the overlap lasts.
 */
using UnityEngine;

public class PlayerLaser : MonoBehaviour {
	
	public GameObject ExplosionPrefab;
	public int Damage = 1;
	public float TimeOut = 1;
	// Use this for initialization
	void Start () {
		Destroy(gameObject, TimeOut);
		GetComponent<AudioSource>().Play();
	}

	
	void OnTriggerStay2D(Collider2D coll) {
		
		if (coll.tag == CommonTags.ENEMY)
        {
            Vector3 pos = coll.transform.position;
            // Only enemies with x below 7.5 and y strictly between -4.7 and 4.7 take damage or
            // spawn a hit effect.
            if(pos.x < 7.5f && pos.y > -4.7 && pos.y < 4.7){
                // Scaling by deltaTime makes Damage a rate per second. Damage 1 at 60 frames per
                // second gives about 0.0167 per frame.
                coll.gameObject.SendMessage("DamageNoSound", Damage * Time.deltaTime);
			    if (ExplosionPrefab != null)
				    EnemyHitPrefab.Instantiate (ExplosionPrefab, pos, Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 359)));
            }
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll) {	
		if (coll.tag == CommonTags.ENEMY){
            Vector3 pos = coll.transform.position;
            if(pos.x < 7.5f && pos.y > -4.7 && pos.y < 4.7){
                coll.gameObject.SendMessage("DamageNoSound", Damage * Time.deltaTime);
			    if (ExplosionPrefab != null)
				    EnemyHitPrefab.Instantiate (ExplosionPrefab, pos, Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 359)));
            }
		}
	}
	
	
}
