/*
 * Drives two helper bots, one per static slot (top and bottom). Each bot flies from LocationHome
 * to an anchor on the player, fires automatically while anchored, and flies home to be destroyed.
 * The static Instantiate and DestroyBots calls steer the bots only by setting state, which each
 * bot's Update then acts on.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerBot : MonoBehaviour
{
	public List<Sprite> NozzleSprites = new List<Sprite>();	
	private static PlayerBot topBot = null;
	private static PlayerBot downtBot = null;
	private int removeNozzle = 0;
	
	public float Speed = 3;
	public SpriteRenderer NozzleSpriteRenderer;
	public Transform Target;
	public Vector3 LocationHome = Vector3.zero;
	
	public float FireDelay = 0.3f;
	public GameObject Prefab_Fire;
	public Transform FirePosition;
	
	private PlayerInput playerInput;
	//state 0 going to target
	//1 on target
	//2 going home and destroy
	private int state = 0;
	private bool isTop = true;
	private float nextFireTime = 0;
	private Vector3 newPosition;
	
	/// <summary>
	/// A live bot is reused by setting it straight to state 1, so a repeat call retargets the bots
	/// instead of spawning more. A new bot starts in state 0. Its Start runs after this method
	/// returns, so Target is already assigned when Start checks it.
	/// </summary>
	public static void Instantiate(GameObject topBotPrefab,GameObject downBotPrefab){
		PlayerInput pi = PlayerInput.Instance;
		if (pi == null || pi.Health <= 0  || !pi.enabled)
			return;
		
		if (topBot != null)
			topBot.state = 1;
		else {
			topBot = (Instantiate(topBotPrefab) as GameObject).GetComponent<PlayerBot>();
		}
		
		if (downtBot != null)
			downtBot.state = 1;
		else {
			downtBot = (Instantiate(downBotPrefab) as GameObject).GetComponent<PlayerBot>();
		}
		topBot.Target = pi.BotPositionTop;
		topBot.isTop = true;
		downtBot.Target = pi.BotPositionDown;
		downtBot.isTop = false;
	}
	
	public static void DestroyBots(){
		// State 2 sends the bot home, where it clears its own static slot.
		if (topBot != null)
			topBot.state = 2;
		
		if (downtBot != null)
			downtBot.state = 2;
	}
	
	// Use this for initialization
	void Start ()
	{
		playerInput = PlayerInput.Instance;		
		// A bot spawned with no living, enabled player or with no Target removes itself at once.
		if (playerInput == null || Target == null || playerInput.Health <= 0  || !playerInput.enabled) {
			Destroy(gameObject)	;
			return;
		}
		
		transform.position = LocationHome;
		state = 0;
	}

	
	// Update is called once per frame
	void Update ()
	{
		if (playerInput.Health <= 0 || !playerInput.enabled)
			state = 2;
		
		// The lerp factors below divide by Time.timeScale, so a zero scale is skipped here. A
		// smaller scale raises the per-frame factor: 0.015 at scale 0.5 becomes 0.03.
		if (Time.timeScale > 0)
		{
		
			#region state changes
			
			switch (state)
			{
				case 0://going to target///////////////////////////////////////////////////////////
					transform.position = Vector3.Lerp(transform.position, Target.position, 0.015f / Time.timeScale);
					if (Vector3.Distance(transform.position, Target.position) <= 1)
						state = 1;					
					break;
				case 1://On Target 	
					newPosition = Vector3.Lerp(transform.position, Target.position, 0.03f / Time.timeScale);			
					transform.position = newPosition;					
					// Shots fire no more often than FireDelay, and only while the bot's y is
					// strictly between -5 and 5.
					if (Time.time > nextFireTime && playerInput.FireAuto && newPosition.y < 5 && newPosition.y > -5)
					{
						nextFireTime = Time.time + FireDelay;
						PlayerFire2.Instantiate(Prefab_Fire, FirePosition.position, Quaternion.identity);
						// Starts a three-frame muzzle flash. Counts 3, 2 and 1 each show a random
						// sprite. At 0 the sprite is cleared and the count drops to -1, so later
						// frames leave the renderer alone.
						removeNozzle = 3;
					}
					break;
				case 2://destroy, going home //////////////////////////////////////////////////////
					transform.position = Vector3.Lerp(transform.position, LocationHome, 0.015f / Time.timeScale);
					if (Vector3.Distance(transform.position, LocationHome) <= 0.1f)
					{
						// Destroy takes effect at frame end. Clearing the slot lets the next
						// Instantiate spawn a fresh bot for this side.
						Destroy(gameObject);
						if (isTop)
							topBot = null;
						else
							downtBot = null;
					}
						
					break;
			}			
			#endregion
			
			//shows and remove random nozzle remove
			if (removeNozzle == 0)
			{
				removeNozzle--;
				NozzleSpriteRenderer.sprite = null;
			}
			else if (removeNozzle > 0){
				removeNozzle--;
				NozzleSpriteRenderer.sprite = NozzleSprites[UnityEngine.Random.Range(0, NozzleSprites.Count)];
				NozzleSpriteRenderer.transform.rotation = Quaternion.Euler(0,0, UnityEngine.Random.Range(0, 359));
			}
		}
	}
}
