using UnityEngine;

public class BackgroundMoverSpecial : MonoBehaviour {

	public Vector3 ShiftA;
	public Vector3 ShiftB;
	public float ShiftSpeed;

	// Use this for initialization
	void Start () {
		transform.position = ShiftA;
	}
	
	// Update is called once per frame
	void Update () {
		// MoveTowards lands exactly on ShiftB, so exact equality fires; swapping endpoints makes
		// it ping-pong.
		if (transform.position == ShiftB) {
			Vector3 temp = ShiftA;
			ShiftA = ShiftB;
			ShiftB = temp;
		} else {
			transform.position = Vector3.MoveTowards (transform.position, ShiftB, ShiftSpeed * Time.deltaTime);
		}	
	}
}
