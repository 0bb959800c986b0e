/*
 * Holds shared rich-text GUI styles in static fields. Init builds all four on its first call, and
 * later calls return at once, so Init must run before any GUI code draws with these styles.
 */
using UnityEngine;

public class Cache
{
	public static GUIStyle ScoreStyle;

	public static GUIStyle ScoreChangeStyle;

	public static GUIStyle PlayerHighScoreStyle;

	public static GUIStyle StyleScreenDialog;

	public static void Init ()
	{
		// ScoreStyle acts as the built flag: once it is set, all four styles exist.
		if (ScoreStyle != null)
			return;

		ScoreStyle = new GUIStyle ();
		ScoreStyle.richText = true;
		ScoreStyle.fontSize = 24;

		PlayerHighScoreStyle = new GUIStyle ();
		PlayerHighScoreStyle.richText = true;
		PlayerHighScoreStyle.fontSize = 24;

		ScoreChangeStyle = new GUIStyle ();
		ScoreChangeStyle.richText = true;
		ScoreChangeStyle.fontSize = 24;

		StyleScreenDialog = new GUIStyle ();
		StyleScreenDialog.richText = true;
		StyleScreenDialog.fontSize = 30;
		StyleScreenDialog.alignment = TextAnchor.MiddleCenter;
	}
}
