// The start: does Unity's part and no more. Builds the prefabs and scenes (Game, Menus, Gameplay), loads Intro,
// runs frames and feeds the input file's lines to Input at their times (seconds from the start):
//   <t> tap <object> | <t> drag <x1> <y1> <x2> <y2> <seconds> | <t> key Escape | <t> click <object> <method> | <t> quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	const float Tail = 5f;

	static int Main(string[] args) {
		if (args.Length != 1 || !File.Exists(args[0])) {
			Console.Error.WriteLine("usage: dotnet run --project example -- <input file>");
			return 2;
		}
		List<string[]> lines = new List<string[]>();
		foreach (string raw in File.ReadAllLines(args[0])) {
			string line = raw.Trim();
			// Blank lines and lines starting with "#" are skipped. Words are split on any
			// whitespace.
			if (line.Length > 0 && !line.StartsWith("#")) lines.Add(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		}
		lines = lines.OrderBy(words => Seconds(words[0])).ToList(); // stable: lines of the same time keep the file's order
		Game.Boot(EngineHost.DataFolder);
		EngineHost.LoadScene("Intro");
		// The run ends 5 s after the last line, or at 5 s if there are none.
		float end = lines.Count > 0 ? Seconds(lines[lines.Count - 1][0]) + Tail : Tail;
		int next = 0;
		List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
		while (!EngineHost.QuitRequested && EngineHost.unscaledTime < end) {
			float now = (float)EngineHost.unscaledTime;
			// A line is due within half a frame of its time, so it lands on the nearest frame.
			for (; next < lines.Count && Seconds(lines[next][0]) <= now + EngineHost.FrameTime / 2; next++)
				if (!Feed(lines[next], now, later)) EngineHost.QuitRequested = true;
			// Due actions are gathered before running. Those queued this frame are due a full
			// frame ahead, so none run early.
			foreach (KeyValuePair<float, Action> p in later.FindAll(p => p.Key <= now + EngineHost.FrameTime / 2)) p.Value();
			later.RemoveAll(p => p.Key <= now + EngineHost.FrameTime / 2);
			if (!EngineHost.QuitRequested) EngineHost.Step();
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "." the decimal point whatever the machine's locale. Drag
	/// coordinates use it too.
	/// </summary>
	static float Seconds(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Where a person would touch to hit the named object: a GUI element's box, else the object on screen.
	public static Vector2 ScreenPoint(GameObject go) {
		GUIElement element = go.GetComponent<GUIElement>();
		if (element != null) return element.ScreenCenter();
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	static bool Feed(string[] words, float now, List<KeyValuePair<float, Action>> later) {
		// A line with only a time counts as quit.
		string verb = words.Length > 1 ? words[1] : "quit";
		if (verb == "quit") return false;
		if (verb == "key") {
			EngineHost.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[2]));
		} else if (verb == "tap" || verb == "click") {
			GameObject go = GameObject.Find(words[2]);
			if (go == null) { Debug.LogError("input: no active object named " + words[2]); return true; }
			if (verb == "click") { go.SendMessage(words[3]); return true; }
			Vector2 at = ScreenPoint(go);
			EngineHost.Touch(0, at, TouchPhase.Began);
			// A tap lifts its finger one frame after it touches.
			later.Add(new KeyValuePair<float, Action>(now + EngineHost.FrameTime, () => EngineHost.Touch(0, at, TouchPhase.Ended)));
		} else if (verb == "drag") {
			Vector2 from = new Vector2(Seconds(words[2]), Seconds(words[3])), to = new Vector2(Seconds(words[4]), Seconds(words[5]));
			// At least one frame. For example, 0.5 s at 1/60 s per frame gives 30 steps, each 1/30
			// of the way, and the last step ends the touch at the target.
			int frames = Math.Max(1, (int)Math.Round(Seconds(words[6]) / EngineHost.FrameTime));
			// Drags use finger 1, so they never collide with taps on finger 0.
			EngineHost.Touch(1, from, TouchPhase.Began);
			for (int i = 1; i <= frames; i++) {
				Vector2 p = from + (to - from) * ((float)i / frames);
				TouchPhase phase = i == frames ? TouchPhase.Ended : TouchPhase.Moved;
				later.Add(new KeyValuePair<float, Action>(now + i * EngineHost.FrameTime, () => EngineHost.Touch(1, p, phase)));
			}
		} else {
			Debug.LogError("input: unknown line " + string.Join(" ", words));
		}
		return true;
	}
}
