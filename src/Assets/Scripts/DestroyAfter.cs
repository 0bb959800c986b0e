/*
 * Destroys its GameObject TimeToDestroy seconds after Start, using a coroutine so the frame is not
 * blocked.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfter : MonoBehaviour {

	public float TimeToDestroy = 0;

	// Use this for initialization
	void Start () {
		StartCoroutine (destroyMe ());
	}

	IEnumerator destroyMe() {
		yield return new WaitForSeconds (TimeToDestroy);
		Destroy (gameObject);
	}
}
