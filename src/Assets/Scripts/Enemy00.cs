/*
 * An enemy that visits each point in Destination in order, then keeps moving along x; its Speed
 * and EscapeEnemy come from EnemyControl.
 */
using UnityEngine;
using System.Collections.Generic;

public class Enemy00 : EnemyControl {

	int now = 0;
	public List<Vector3> Destination = new List<Vector3>();
	int exitCount = 1;
	
	// Update is called once per frame
	void Update () {
		if (now >= Destination.Count) {
			transform.position += Vector3.right * Speed * Time.deltaTime;
		} else {
			// The step is -Speed, so Speed must be negative for the enemy to approach the point;
			// MoveTowards lands exactly on it, which is why the exact equality check works.
			transform.position = Vector3.MoveTowards (transform.position, Destination [now], -Speed * Time.deltaTime);
			if (transform.position.Equals (Destination [now])) {
				++now;
			}
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (coll.tag == CommonTags.BOUNDARY) {
			// exitCount starts at 1, so only the second boundary exit triggers the escape.
			if (exitCount-- <= 0) {
				EscapeEnemy ();
			}
		}
	}
}
