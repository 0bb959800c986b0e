/*
 * An effect that follows the player's position every frame and is driven by animation events in a
 * fixed order. OnAnim_TimeScooth starts a time warp and moves state from 0 to 1. OnAnimEnd then
 * spawns two laser bars at the player's x with speeds of 8 and -8 and moves state to 2, so each
 * step runs at most once. Its trigger returns pooled enemy fire and damages enemies.
 */
using UnityEngine;
using BraroVia.Utility;

public class SuperPower : MonoBehaviour
{
	public GameObject SuperPowerLaser;
	private int state = 0;
	// Use this for initialization
	void Start ()
	{
		transform.position = GameData.Me.Player.transform.position;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = GameData.Me.Player.transform.position;
	}
	
	public void OnAnimEnd()
	{
		// Lasers spawn only after the time warp step has set state to 1.
		if (state == 1)
		{
			state = 2;
			Debug.Log("ANIMATION ENDED ##################");
			GameObject leftLaser = (GameObject)Instantiate(SuperPowerLaser);
			GameObject rightLaser = (GameObject)Instantiate(SuperPowerLaser);
			leftLaser.transform.position = new Vector3(transform.position.x, 0, 0);
			rightLaser.transform.position = new Vector3(transform.position.x, 0, 0);
			leftLaser.GetComponent <superPowerLaserBar>().Speed = new Vector3(8, 0, 0);
			rightLaser.GetComponent <superPowerLaserBar>().Speed = new Vector3(-8, 0, 0);
		}
	}

	public void DestroyMe()
	{
		Destroy(gameObject);
	}
	
	public void OnAnim_TimeScooth()
	{
		if (state == 0)
		{
			GameData.Me.Effect_TimeWrapStart(GameData.GAME_SPEED, 0.1f, 0.6f, 0.3f);
			state = 1;
		}
	}
	
	void OnTriggerEnter2D (Collider2D coll){
		if (coll.gameObject.tag == CommonTags.ENEMY_FIRE)
		{
			ObjectPool op = coll.gameObject.GetComponent <ObjectPool>();
			// Enemy fire without an ObjectPool component is left untouched.
			if (op != null)
        	{
				ObjectPool.Return(op);
        	}
		}
		else if (coll.gameObject.tag == CommonTags.ENEMY )
		{
				// DontRequireReceiver avoids an error when the enemy has no Damage method.
				coll.gameObject.SendMessage("Damage", 25, SendMessageOptions.DontRequireReceiver);
		}
	}
}
