using UnityEngine;

#if UNITY_ANDROID
using GooglePlayGames;
using GooglePlayGames.BasicApi;
#endif

public class BELVETRA_Analytics : MonoBehaviour
{
	public string TrackingID = string.Empty;

	public bool DryRun = false;

	private static AndroidJavaObject java = null;

	private static BELVETRA_Analytics me;

	public static BELVETRA_Analytics Instance {
		get{
			return me;
		}
	}
	
	#region Unity event functions

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake ()
	{
		if(me == null){
			me = this;
			DontDestroyOnLoad(transform.gameObject);
		}
	}
	
	/// <summary>
	/// OnDestroy is called when the MonoBehaviour will be destroyed.
	/// </summary>
	void OnDestroy ()
	{
		if(me == this)
			me = null;
	}
	#endregion

	public void Screen(string screenName){
		GoogleAnalyticsV3.getInstance().LogScreen(screenName);
	}

	public void Event(string category, string action, string label){
		GoogleAnalyticsV3.getInstance().LogEvent(category, action, label, 0);
	}

	public void Timing(string category, long value, string variable, string label){
		GoogleAnalyticsV3.getInstance().LogTiming(category, value, variable, label);
	}
}
