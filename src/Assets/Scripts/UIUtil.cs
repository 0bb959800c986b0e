/*
 * Static helpers for 2D rotation and immediate-mode GUI drawing. LookAt2D turns a direction into a
 * rotation about the Z axis. The progress helpers draw a background and then a foreground scaled
 * by a fraction. DrawOutline draws the label at four offsets to form an outline. Both LookAt2D
 * overloads write the static diff field.
 */
using UnityEngine;

public class UIUtil
{
	public static Vector3 diff;

	public static Quaternion LookAt2D(ref Vector3 from, ref Vector3 to) {
		diff = to - from;
		// Atan2 measures the angle from +X; a difference of (0, 1) gives 90 degrees.
		return Quaternion.AngleAxis(Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg, Vector3.forward);	
	}
	
	public static Quaternion LookAt2D(Vector3 from, Vector3 to, float dif) {
		diff = to - from;
		var rot = Quaternion.AngleAxis(Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg, Vector3.forward);
		diff = rot.eulerAngles;
		// Shifts the Z angle by a random amount of up to dif degrees in either direction.
		rot.eulerAngles = new Vector3(diff.x, diff.y, diff.z + Random.Range(-dif, dif));
		return rot;
	}

	public static void DrawProgressHorizontal(Rect rect, float progress, Texture progressBackground, Texture progressForground){
		GUI.DrawTexture (rect, progressBackground);
		// progress is a fraction of the full size; 0.5 fills the left half.
		rect.width = rect.width * progress;
		GUI.DrawTexture (rect, progressForground);
	}

	public static void DrawProgressVertical(Rect rect, float progress, Texture progressBackground, Texture progressForground){
		GUI.DrawTexture (rect, progressBackground);
		rect.height = rect.height * progress;
		GUI.DrawTexture (rect, progressForground);
	}

	public static void DrawOutline(Rect pos, string text, GUIStyle style, Color outColor, Color inColor)
	{
		Color originalColor = style.normal.textColor;
		style.normal.textColor = outColor;
		pos.x -= 2f;
		GUI.Label(pos, text, style);
		pos.x += 4f;
		GUI.Label(pos, text, style);
		pos.x -= 2f;
		pos.y -= 2f;
		GUI.Label(pos, text, style);
		pos.y += 4f;
		GUI.Label(pos, text, style);
		pos.y -= 2f;
		style.normal.textColor = inColor;
		GUI.Label(pos, text, style);
		// Puts the original color back, because the caller's style object was changed in place.
		style.normal.textColor = originalColor;
	}
}
