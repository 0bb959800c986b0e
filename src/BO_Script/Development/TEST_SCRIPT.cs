using UnityEngine;

public class TEST_SCRIPT : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins 50 degrees per second about Z, one full turn every 7.2 seconds whatever the frame
		// rate.
		transform.Rotate (0, 0, 50 * Time.deltaTime);
	}
}
