using UnityEngine;

public class EnemyLaser : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.tag == CommonTags.PLAYER) {
			coll.gameObject.SendMessage ("LaserDamage", 2f, SendMessageOptions.DontRequireReceiver);
		}
	}
}
