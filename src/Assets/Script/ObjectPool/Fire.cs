/*
 * A pooled 2D projectile that flies along its negative local x axis and damages colliders with a
 * chosen tag. It goes back to the pool on a hit, on leaving the boundary, or when Done is called.
 * The static factories share one PooledObjects list, reuse an instance when Pool yields one, and
 * otherwise clone the prefab and register it.
 */
using UnityEngine;
using System.Collections.Generic;
using BraroVia.Utility;

public class Fire : ObjectPool {
	
	public float Speed;
	public float Damage;

	public string TagToHit;

	public GameObject ExplosionPrefab;

	public static List<ObjectPool> PooledObjects = new List<ObjectPool>();
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Moving by -right means an unrotated shot heads toward negative world x, at Speed units
		// per second.
		transform.position -= transform.right * Speed * Time.deltaTime;
	}
	
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.tag == TagToHit) {
			// DontRequireReceiver lets the hit pass quietly when the target has no Damage method.
			coll.gameObject.SendMessage("Damage", Damage, SendMessageOptions.DontRequireReceiver);

			if (ExplosionPrefab != null) {
					
				// The explosion sits halfway between the two centres, e.g. a shot at (0,0) and a
				// target at (2,4) give (1,2).
				ExplosionPrefabPool.Instantiate(ExplosionPrefab, 
				   (transform.position + coll.transform.position) * 0.5f, Quaternion.identity);

			}

			Return(this);
		}
	}
	
	void OnTriggerExit2D(Collider2D coll) {
		if (coll.tag == CommonTags.BOUNDARY) {
			Return (this);
		}
	}

	public void Done() {
		Return (this);
	}

	public static Fire Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		Fire newObject = (Fire)Pool(PooledObjects);
		if (newObject != null)
		{
			newObject.transform.position = position;
			newObject.transform.rotation = rotation;
		}
		else
		{
			var go = (GameObject)Object.Instantiate(prefab, position, rotation);
			newObject = go.GetComponent<Fire>();
			Add(PooledObjects, newObject, true);
		}
		return newObject;
	}
	public static Fire CreateFire(List<ObjectPool> pooledObjects, 
	                               GameObject Prefab, float angle) {
		Fire newFire = (Fire)Pool(Fire.PooledObjects);
		if (newFire == null) {
			GameObject fireObject = (GameObject)Instantiate(Prefab);
			newFire = fireObject.GetComponent<Fire>();
			Add(Fire.PooledObjects, newFire, true);
		}
		Quaternion rotation = newFire.transform.rotation;
		// Only the z Euler angle is set, so the shot turns within the 2D plane. This overload
		// leaves Speed at whatever the reused or cloned instance already holds.
		rotation.SetEulerAngles (0, 0, angle);
		newFire.transform.rotation = rotation;
		return newFire;
	}

	public static Fire CreateFire(List<ObjectPool> pooledObjects, 
	                               GameObject Prefab, float angle, float speed) {
		Fire newFire = (Fire)Pool(Fire.PooledObjects);
		if (newFire == null) {
			GameObject fireObject = (GameObject)Instantiate(Prefab);
			newFire = fireObject.GetComponent<Fire>();
			Add(Fire.PooledObjects, newFire, true);
		}
		Quaternion rotation = newFire.transform.rotation;
		rotation.SetEulerAngles (0, 0, angle);
		newFire.transform.rotation = rotation;
		newFire.Speed = speed;
		return newFire;
	}
}
