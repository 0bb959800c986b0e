/*
 * Scrolls the object along x each physics step and recycles it once x falls to LimitCheck or
 * below: a one-time object is destroyed, others jump back to x = Offset. With a negative Speed it
 * moves left, and it spins by RotationSpeed only while short of the limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundMover : MonoBehaviour {

	public float Speed;
	public float Offset;
	public float LimitCheck;
	public Vector3 RotationSpeed = Vector3.zero;
	public List<float> RandomRangeYRange = new List<float> ();
	public bool IsOneTime;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		transform.position = new Vector3 (transform.position.x + Speed * Time.deltaTime, transform.position.y, transform.position.z);
		if (LimitCheck >= transform.position.x) {
			if (IsOneTime) {
				Destroy (gameObject);
			}
			float y = transform.position.y;
			if (RandomRangeYRange.Count > 0) {
				// Random.Range with int arguments excludes the maximum, so any list entry can be
				// picked; an empty list keeps the current height.
				y = RandomRangeYRange [Random.Range (0, RandomRangeYRange.Count)];
			}
			transform.position = new Vector3 (Offset, y, transform.position.z);
		} else {
			transform.rotation = Quaternion.Euler (transform.rotation.eulerAngles + RotationSpeed * Time.deltaTime);
		}
	}

	void Update () {
	
	}
}
