/*
 * Blinking marker that follows a target transform and destroys itself after TimeToStay seconds, or
 * once the target is gone or inactive. Create spawns one and assigns its target.
 */
using UnityEngine;

public class TargetLockedPrefab : MonoBehaviour {

	public Transform Target;
	public float TimeToStay = 3f;
	public float Blink = 0.4f;
	float destroyTime = -1f;
	float blink = 0f;
	// Use this for initialization
	void Start () {
		destroyTime = Time.time + TimeToStay;
		blink = Blink;
	}
	
	// Update is called once per frame
	void Update () {
		blink -= Time.deltaTime;

		if (Time.time > destroyTime 
			|| Target == null
			|| !Target.gameObject.activeInHierarchy) {
			Destroy (gameObject);
		} else {
			if (blink <= 0f) {
				// Adding Blink rather than resetting keeps the rhythm despite frame overshoot;
				// with the defaults it toggles about seven times in three seconds.
				blink += Blink;
				GetComponent<Renderer> ().enabled = !GetComponent<Renderer> ().enabled;
			}
			transform.position = Target.position;
		}
	}

	public static TargetLockedPrefab Create (GameObject prefab, Transform target) {
		GameObject go = Instantiate<GameObject>(prefab);
		TargetLockedPrefab t = go.GetComponent<TargetLockedPrefab> ();
		t.Target = target;
		return t;
	}
}
