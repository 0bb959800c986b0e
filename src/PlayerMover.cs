/*
 * Temporarily added to the player to move it at a fixed speed from one transform to another.
 * Attach runs only when MoverCompleted is true and sets it false, so two movers never stack. On
 * arrival within 0.05 units the component sets MoverCompleted back, resets BurnerScale.x and
 * removes only itself, not the GameObject.
 */
using UnityEngine;

public class PlayerMover : MonoBehaviour
{
	
	
	private Transform _from;
	private Transform _to;
	private float _speed;
	PlayerInput _input;	
	// Use this for initialization
	void Start ()
	{
		_input.EnableControl = false;
		_input.BurnerScale.x = 3;
		transform.position = _from.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.position = Vector3.MoveTowards(transform.position, _to.position, _speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, _to.position) <= 0.05f)
		{
			_input.MoverCompleted = true;
			_input.BurnerScale.x = 1f;
			Destroy(this);
		}
	}
	
	public static void Attach (GameObject player, Transform from, Transform to, float speed)
	{
		PlayerInput pi = player.GetComponent <PlayerInput>();
		if (pi != null && pi.MoverCompleted)
		{
			PlayerMover pm = player.AddComponent <PlayerMover>();
			pm._from = from;
			pm._to = to;
			pm._speed = speed;
			pm._input = pi;
			pi.MoverCompleted = false;
			
				
		}			
	}
}
