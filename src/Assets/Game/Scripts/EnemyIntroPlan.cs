/*
 * Moves an object toward a Destination at Speed units per second, then sends NeedPlan to the
 * object and removes only this component, leaving the object alive. The static factories attach
 * the component. The CreateIntro versions first place the object at the stage's initial platform
 * position, and the versions without a destination aim at the stage's platform object.
 */
using UnityEngine;
using Oni;

public class EnemyIntroPlan : MonoBehaviour {

	public GameObject Destination;
	public float Speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Destination is read every frame, so a moving target is followed; it must not be null.
		transform.position = Vector3.MoveTowards(transform.position, Destination.transform.position, Speed*Time.deltaTime);
		// MoveTowards never overshoots, so the position reaches the target exactly and this test
		// ends the move.
		if (transform.position == Destination.transform.position) {
			gameObject.SendMessage("NeedPlan", SendMessageOptions.DontRequireReceiver);
			GameObject.Destroy(this);
		}
	}

	public static EnemyIntroPlan Create(GameObject go, GameObject dest, float speed) {
		EnemyIntroPlan plan = go.AddComponent <EnemyIntroPlan> ();
		plan.Destination = dest;
		plan.Speed = speed;
		return plan;
	}

	public static EnemyIntroPlan CreateIntro(GameObject go, GameObject dest, float speed) {
		EnemyIntroPlan plan = go.AddComponent <EnemyIntroPlan> ();
		go.transform.position = StageObject.Instance().getPlatformObjectInit().transform.position;
		plan.Destination = dest;
		plan.Speed = speed;
		return plan;
	}

	public static EnemyIntroPlan CreateIntro(GameObject go, float speed) {
		EnemyIntroPlan plan = go.AddComponent <EnemyIntroPlan> ();
		go.transform.position = StageObject.Instance().getPlatformObjectInit().transform.position;
		plan.Destination = StageObject.Instance().getPlatformObject();
		plan.Speed = speed;
		return plan;
	}

	public static EnemyIntroPlan CreateMover(GameObject go, GameObject dest, float speed) {
		EnemyIntroPlan plan = go.AddComponent <EnemyIntroPlan> ();
		plan.Destination = dest;
		plan.Speed = speed;
		return plan;
	}

	public static EnemyIntroPlan CreateMover(GameObject go, float speed) {
		EnemyIntroPlan plan = go.AddComponent <EnemyIntroPlan> ();
		plan.Destination = StageObject.Instance().getPlatformObject();
		plan.Speed = speed;
		return plan;
	}
}
