// Stand-in for the Google Analytics Unity plugin (GoogleAnalyticsV3), which cannot be had here; plain replacement, not the real library.
// It only prints what would be sent.

public class GoogleAnalyticsV3
{
	static GoogleAnalyticsV3 instance;

	GoogleAnalyticsV3()
	{
	}

	public static GoogleAnalyticsV3 getInstance()
	{
		if (instance == null)
			instance = new GoogleAnalyticsV3();
		return instance;
	}

	public void LogScreen(string title)
	{
		UnityEngine.Debug.Log("Analytics screen: " + title);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		UnityEngine.Debug.Log("Analytics event: " + category + ", " + action + ", " + label + ", " + value);
	}

	public void LogTiming(string category, long value, string name, string label)
	{
		UnityEngine.Debug.Log("Analytics timing: " + category + ", " + value + ", " + name + ", " + label);
	}
}
