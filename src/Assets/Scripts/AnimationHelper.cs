/*
 * Keeps a sprite animation hidden and frozen, then starts it after a random delay of RandomTimeMin
 * to RandomTimeMax seconds. Public methods let callers stop it, rearm the delay or remove its
 * object.
 */
using UnityEngine;

public class AnimationHelper : MonoBehaviour {

	float nextAnimationTime = 0;
	public float RandomTimeMin = 2;
	public float RandomTimeMax = 5;

	void Start () {
		GetComponent<Animator> ().speed = 0;
		GetComponent<SpriteRenderer> ().sprite = null;
		nextAnimationTime = Time.time + Random.RandomRange (RandomTimeMin, RandomTimeMax);
	}
	
	void Update () {
		if (nextAnimationTime <= Time.time) {
			Debug.Log ("Starting playback");
			GetComponent<Animator> ().speed = 1;
			// Moving the next start to float.MaxValue makes this branch run once, until
			// RestartAfterRandomTime rearms it.
			nextAnimationTime = float.MaxValue;
		}
	}

	public void DestroyMyself() {
		Destroy (gameObject);
	}

	public void StopAnimation() {
		GetComponent<Animator> ().speed = 0;
	}

	public void RestartAfterRandomTime() {
		Debug.Log ("Stoping playback...");
		GetComponent<Animator> ().speed = 0;
		GetComponent<SpriteRenderer> ().sprite = null;
		nextAnimationTime = Time.time + Random.RandomRange (RandomTimeMin, RandomTimeMax);
	}
}
