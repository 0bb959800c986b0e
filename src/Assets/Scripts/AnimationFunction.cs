using UnityEngine;

public class AnimationFunction : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void AnimationDone(GameObject go) {
		Destroy (go);
	}
}
