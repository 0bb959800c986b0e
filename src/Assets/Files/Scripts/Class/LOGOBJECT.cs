/*
 * Appends messages to the on-screen GUIText of the last awakened, scene-surviving instance and
 * always forwards them to Unity's console.
 */
using UnityEngine;

public class LOGOBJECT : MonoBehaviour {

	public GUIText text;
	static LOGOBJECT me;
	void Awake()
	{
		me = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void Log(string msg)
	{
		if (me != null && me.text != null)
		{
			me.text.text += msg + "\n";
		}

		Debug.Log(msg);
	}

	internal static void Clear()
	{
		if (me != null && me.text != null)
		{
			// Replaces the accumulated log with a marker line instead of emptying it.
			me.text.text = "--- CLEARED ----\n";
		}
	}
}
