/*
 * Shakes the main camera around its resting position. Every Duration/Frequency seconds it picks a
 * random target within ShakeX and ShakeY, and Update moves the camera toward it by at most crap
 * units a frame. Overlapping shakes share the static original and instanceCount, so only the first
 * records the rest position and only the last restores it.
 */
using UnityEngine;
using System.Collections;

public class ShakeCamera : MonoBehaviour {
	static Vector3 original;
	Vector3 target;

	public float Duration = 1f;
	public float ShakeX = 0.5f;
	public float ShakeY = 0.5f;
	public int Frequency = 4;
	public float crap = 0.05f;

	static int instanceCount = 0;
	// Use this for initialization
	void Start () {
		if (instanceCount == 0) {
			original = Camera.main.transform.position;
		}
		instanceCount++;
		StartCoroutine (shakeIt ());
	}

	void OnDestroy() {
		instanceCount--;
		if (instanceCount == 0 && Camera.main){ 
			Camera.main.transform.position = original;
		}
	}

	void Update() {
		Camera.main.transform.position = Vector3.MoveTowards (Camera.main.transform.position, target, crap);
	}

	IEnumerator shakeIt() {
		float startTime = Time.time;
		// For example, Duration 1 and Frequency 4 give 0.25 s steps; Duration still passes the
		// check at 0, so five targets are picked over about 1.25 s.
		float waitTime = Duration / Frequency;
		do {
			target = new Vector3(original.x + Random.Range(-ShakeX, ShakeX), original.y + Random.Range(-ShakeY, ShakeY), original.z);
			yield return new WaitForSeconds(waitTime);
			Duration -= waitTime;
		} while(Duration >= 0f);

		// This removes only the component, and OnDestroy then puts the camera back if no other
		// shake is running.
		Destroy (this);
		yield return null;
	}

	/// <summary>
	/// Start runs after this method returns, so the shake uses the values set here.
	/// </summary>
	public static void Create(float duration, float x, float y, int frequency){
		ShakeCamera c = (Camera.main.gameObject.AddComponent<ShakeCamera> ());
		c.ShakeX = x;
		c.ShakeY = y;
		c.Duration = duration;
		c.Frequency = frequency;
	}
}
