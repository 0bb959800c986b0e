/*
 * Spawns explosion effects from a shared pool and hands each one back after TimeToDestroy seconds.
 * Instantiate reuses a pooled instance when Pool yields one, or clones the prefab and registers
 * the clone. Update then returns the object once the countdown set in Start or OnEnable runs out.
 */
using UnityEngine;
using System.Collections;
using BraroVia.Utility;

public class ExplosionPrefabPool : ObjectPool {

	public float TimeToDestroy;
	/// <summary>
	/// Absolute game time at which this explosion returns itself.
	/// </summary>
	private float time;
	
	public static ExplosionPrefabPool Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ExplosionPrefabPool newObject = (ExplosionPrefabPool)Pool(PooledObjects);
		if (newObject != null)
		{
			newObject.transform.position = position;
			newObject.transform.rotation = rotation;
		}
		else
		{
			var go = (GameObject)Object.Instantiate(prefab, position, rotation);
			newObject = go.GetComponent<ExplosionPrefabPool>();
			Add(PooledObjects, newObject, true);
		}
		return newObject;
	}
	public static System.Collections.Generic.List<BraroVia.Utility.ObjectPool> PooledObjects = new System.Collections.Generic.List<BraroVia.Utility.ObjectPool>();
	
	// Use this for initialization
	void Start () {
		time = Time.time + TimeToDestroy;
	}

	void OnEnable() {
		time = Time.time + TimeToDestroy;
	}
	// Update is called once per frame
	void Update () {
		if (time <= Time.time) {
			Return(this);
		}
	}

	IEnumerator destroyMe() {
		yield return new WaitForSeconds (TimeToDestroy);
		Return (this);
	}
}
