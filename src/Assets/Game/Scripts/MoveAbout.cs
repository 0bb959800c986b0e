using UnityEngine;

/// <summary>
/// Both callbacks are empty, so attaching this adds no behaviour.
/// </summary>
public class MoveAbout : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
