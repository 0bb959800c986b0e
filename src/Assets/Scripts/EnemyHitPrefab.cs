/*
 * Short hit flash drawn from a static pool. Instantiate reuses a pooled instance when Pool returns
 * one, and otherwise creates and registers a new one. Each use turns to a random angle, shows
 * random sprites for a few frames, then returns itself to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using BraroVia.Utility;

public class EnemyHitPrefab : ObjectPool {

	public static List<ObjectPool> PooledObjects = new List<ObjectPool>();
	public static EnemyHitPrefab Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) {
		EnemyHitPrefab obj = (EnemyHitPrefab)Pool (PooledObjects);
		if (obj != null) {
			obj.transform.position = position;
			obj.transform.rotation = rotation;
		} else {
			obj = ((GameObject)UnityEngine.Object.Instantiate (prefab, position, rotation)).GetComponent<EnemyHitPrefab>();
			ObjectPool.Add (PooledObjects, obj, true);
		}
		return obj;
	}

	public List<Sprite> sprites = new List<Sprite>();
	public int WaitForFrame = 2;

	int _waitForFrame = 2;

	// Use this for initialization
	void Start () {
		_waitForFrame = WaitForFrame;
	}
	
	void OnEnable () {
		_waitForFrame = WaitForFrame;
		transform.rotation = Quaternion.Euler (0, 0, UnityEngine.Random.Range (0, 359));
	}

	void Update() {
		// Post-decrement: with WaitForFrame 2 the checks see 2 and 1, showing sprites, then 0
		// returns it on the third frame.
		if(_waitForFrame--<=0) {
			Return (this);
		} else {
			GetComponent<SpriteRenderer>().sprite = sprites[UnityEngine.Random.Range(0, sprites.Count)];
		}
	}
}
