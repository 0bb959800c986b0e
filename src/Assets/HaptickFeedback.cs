/*
 * Plays a one-shot press animation on a GameObject: its x and y scale move to a target and back,
 * then an optional screen blocker is spawned, the callback runs and the component removes itself.
 * A static flag allows only one such animation at a time, so Feedback returns null while one runs.
 */
using UnityEngine;

public class HaptickFeedback : MonoBehaviour 
{
	GameObject o;
	float delay;
	float from;
	float to;
	System.Action action;
	bool block;
	bool started = false;
	float animationSpeed;
	float dummyTo;
	float dummyVal;
	int state;

    private static bool _isInUse = false;
    public static bool IsInUse
    {
        get { return _isInUse; }
    }

    /// <summary>
    /// AddComponent runs Awake at once, so the flag is claimed before Feedback fills the fields; a
    /// second copy destroys itself and, with started false, leaves the flag alone.
    /// </summary>
    private void Awake()
    {
        if (!_isInUse)
        {
            _isInUse = true;
            started = true;
        }
        else
        {
            Destroy(this);
        }
    }

	public static HaptickFeedback Feedback(float scaleFrom, float scaleTo, float delay, GameObject go, System.Action action, bool block = false)
	{
        if (_isInUse)
            return null;
		HaptickFeedback h = go.AddComponent<HaptickFeedback> ();
		h.from = scaleFrom;
		h.to = scaleTo;
		h.action = action;
		h.delay = delay;
		h.block = block;
		return h;
	}

	void Start () 
	{
		// Doubled so both legs fit in delay: 1 to 1.2 over 0.2 s gives 2 units/s, 0.1 s per leg.
		animationSpeed = System.Math.Abs(to - from) / delay * 2;
		dummyTo = to;
		dummyVal = from;

        GameData.Me.ClickSound();
	}
	
	void Update () 
	{
		if (state == 0) {
			// Unscaled time keeps the animation running while the game is paused.
			dummyVal = Mathf.MoveTowards (dummyVal, dummyTo, animationSpeed * Time.unscaledDeltaTime);	
			if(dummyVal == dummyTo)
			{
				state++;
				dummyTo = from;	
			}
		} else if(state == 1) {
			dummyVal = Mathf.MoveTowards (dummyVal, dummyTo, animationSpeed * Time.unscaledDeltaTime);	
			if(dummyVal == dummyTo)
			{
				state++;
			}
		} else {
			if (block)
				Instantiate (GameData.Me.ScreenBlockerGame);
			if(action != null)
				action();
			Destroy (this);
			return;
		}
		transform.localScale = new Vector3 (dummyVal, dummyVal, transform.localScale.z);	
	}

    void OnDestroy()
    {
        if (started)
        {
            _isInUse = false;
        }
    }		
}
