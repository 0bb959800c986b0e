/*
 * A pickup that drifts left at Speed units per second. On touching the player it hands its Type
 * and Value over and destroys itself. It is also destroyed when it leaves the collider named
 * BoundaryCheckingColliderLeft.
 */
using UnityEngine;

public class Crats : MonoBehaviour {

	public string Type;
	public int Value = 1;
	public float Speed = 0.2f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += Vector3.left * Speed * Time.deltaTime;
	}

	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.tag == CommonTags.PLAYER) {
			// The receiver gets one object array, with the string Type at index 0 and the int
			// Value at index 1; a missing receiver raises no error.
			coll.gameObject.SendMessage ("OnCratHit", new object[2] {Type, Value}, SendMessageOptions.DontRequireReceiver);
			Destroy (gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		if (coll.tag == CommonTags.BOUNDARY) {
			if(coll.gameObject.name == "BoundaryCheckingColliderLeft") {
				Destroy (gameObject);
			}
		}
	}

	/// <summary>
	/// Spawns the prefab at the target's position with no rotation and returns its Crats component.
	/// </summary>
	public static Crats Create(Transform target, GameObject prefab) {
		GameObject go = (GameObject)GameObject.Instantiate (prefab, target.position, Quaternion.identity);
		Crats c = go.GetComponent<Crats>();
		return c;
	}
}
