/*
 * Keeps the shield on its Follow transform and destroys any enemy fire that touches it.
 */
using UnityEngine;

public class ProtectSheild : MonoBehaviour
{
	public  Transform Follow;
	
	// Update is called once per frame
	void Update ()
	{
		if (Follow)
		{
			transform.position = Follow.position; 
		}
	}
	
	void OnTriggerStay2D (Collider2D coll)
	{
		if (coll.tag == CommonTags.ENEMY_FIRE)
		{
			// Destroyed on both entry and stay, so fire already inside the shield when contact
			// begins is also removed.
			Destroy(coll.gameObject);
		}
	}
	
	void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.tag == CommonTags.ENEMY_FIRE)
		{
			Destroy(coll.gameObject);
		}
	}
}
