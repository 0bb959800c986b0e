// Stand-in for the Unity engine's camera, 2D physics, rendering, animation, sound and GUI (UnityEngine,
// UnityEngine.UI), which cannot be had here. Plain replacement without pixels or audio: only the members that
// src/ calls. Text that a person would read is printed when it appears or changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				// Unlike Unity, which returns the first enabled camera tagged MainCamera, this
				// checks the object's activity but not the Camera's own enabled flag.
				foreach (GameObject go in EngineHost.SceneObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy) {
						Camera c = go.GetComponent<Camera>();
						if (c != null) return c;
					}
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float nearClipPlane { get { return 0.3f; } }
		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		/// <summary>
		/// Always maps as an orthographic camera looking along +z with no rotation, where Unity
		/// also handles perspective and turned cameras.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2 * HalfWidth) + 0.5f) * Screen.width, ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
	}

	// ---- 2D physics ----

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		/// <summary>
		/// Any collider other than a box counts as a single point at its transform, without its
		/// shape or offset.
		/// </summary>
		internal virtual Vector2[] Corners() { Vector2 p = transform.position; return new[] { p, p, p, p }; }
		internal bool Usable { get { return Alive && enabled; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		// the box turned with its transform, corners in order around it
		internal override Vector2[] Corners() {
			Vector3 s = transform.lossyScale, p = transform.position;
			Quaternion r = transform.rotation;
			float hx = size.x / 2, hy = size.y / 2;
			Vector2[] c = new Vector2[4];
			float[] xs = { -hx, hx, hx, -hx }, ys = { -hy, -hy, hy, hy };
			for (int i = 0; i < 4; i++) c[i] = p + r * Vector3.Scale(s, new Vector3(offset.x + xs[i], offset.y + ys[i], 0));
			return c;
		}
	}

	/// <summary>
	/// Empty: nothing here moves bodies.
	/// </summary>
	public class Rigidbody2D : Component { }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only Unity's built-in layer names are known; any name set up in a project adds no bit
		/// here.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			foreach (string n in layerNames) {
				int i = Array.IndexOf(names, n);
				if (i >= 0) mask |= 1 << i;
			}
			return mask;
		}
	}

	public static class Physics2D
	{
		static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

		internal static void Reset() { contacts.Clear(); }

		static List<Collider2D> Colliders() {
			List<Collider2D> all = new List<Collider2D>();
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is Collider2D && ((Collider2D)c).Usable) all.Add((Collider2D)c);
			return all;
		}

		// separating axes: the edges of both boxes
		static bool Overlap(Vector2[] a, Vector2[] b) { return !Separated(a, b) && !Separated(b, a); }

		static bool Separated(Vector2[] a, Vector2[] b) {
			for (int i = 0; i < 4; i++) {
				Vector2 edge = a[(i + 1) % 4] - a[i];
				Vector2 axis = new Vector2(-edge.y, edge.x);
				float amin = float.MaxValue, amax = float.MinValue, bmin = float.MaxValue, bmax = float.MinValue;
				for (int k = 0; k < 4; k++) {
					float pa = a[k].x * axis.x + a[k].y * axis.y, pb = b[k].x * axis.x + b[k].y * axis.y;
					amin = Math.Min(amin, pa); amax = Math.Max(amax, pa); bmin = Math.Min(bmin, pb); bmax = Math.Max(bmax, pb);
				}
				if (amax < bmin || bmax < amin) return true;
			}
			return false;
		}

		// a collider takes part once every script on its object has started, as Unity starts scripts before physics
		static bool Started(Collider2D c) {
			foreach (Component m in c.gameObject.components)
				if (m is MonoBehaviour && !m.destroyed && ((MonoBehaviour)m).enabled && !((MonoBehaviour)m).started) return false;
			return true;
		}

		// Usable only with a zero direction, as the game calls it: the collider under the point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, -5); }
		/// <summary>
		/// Distance is ignored too; of several colliders under the point the smallest z wins, ties
		/// going to the higher id.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -5); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			RaycastHit2D hit = new RaycastHit2D();
			foreach (Collider2D c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !Overlap(c.Corners(), new[] { origin, origin, origin, origin })) continue;
				if (hit.collider == null || c.transform.position.z < hit.collider.transform.position.z
				    || (c.transform.position.z == hit.collider.transform.position.z && c.id > hit.collider.id)) {
					hit.collider = c;
					hit.point = origin;
				}
			}
			return hit;
		}

		/// <summary>
		/// Overlapping started colliders get OnTrigger messages only, with no Rigidbody2D needed;
		/// Unity would send OnCollision messages and push solid bodies apart.
		/// </summary>
		internal static void Step() {
			List<Collider2D> all = Colliders();
			all.RemoveAll(c => !Started(c));
			List<Vector2[]> bounds = all.ConvertAll(c => c.Corners());
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					if (all[i].gameObject == all[j].gameObject || !Overlap(bounds[i], bounds[j])) continue;
					Collider2D a = all[i], b = all[j];
					if (!a.Usable || !b.Usable) continue;
					Tuple<Collider2D, Collider2D> pair = a.id < b.id ? Tuple.Create(a, b) : Tuple.Create(b, a);
					now.Add(pair);
					string message = contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
					Send(a, b, message);
					Send(b, a, message);
				}
			foreach (Tuple<Collider2D, Collider2D> pair in contacts)
				if (!now.Contains(pair)) {
					Send(pair.Item1, pair.Item2, "OnTriggerExit2D");
					Send(pair.Item2, pair.Item1, "OnTriggerExit2D");
				}
			contacts = now;
		}

		static void Send(Collider2D to, Collider2D other, string message) {
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			foreach (Component c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) EngineHost.Call(c, message, other);
		}
	}

	// ---- rendering and animation ----

	public class Sprite : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public class Renderer : Behaviour { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class ParticleSystem : Component
	{
		[Obsolete("Use emission.enabled")]
		public bool enableEmission { get; set; }
	}

	internal class AnimationEvent
	{
		internal float time;
		internal string functionName;
	}

	// a key of a curve on a component's enabled, as Unity's animation curves set it
	internal class AnimationKey
	{
		internal float time;
		internal Type component;
		internal bool enabled;
	}

	public class AnimationClip : Object
	{
		internal float length = 1f;
		internal bool loop;
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		internal List<AnimationKey> keys = new List<AnimationKey>();

		internal AnimationClip Enabled(float time, Type component, bool enabled) {
			AnimationKey k = new AnimationKey();
			k.time = time;
			k.component = component;
			k.enabled = enabled;
			keys.Add(k);
			keys.Sort((a, b) => a.time.CompareTo(b.time));
			return this;
		}

		internal AnimationClip Event(float time, string functionName) {
			AnimationEvent e = new AnimationEvent();
			e.time = time;
			e.functionName = functionName;
			events.Add(e);
			events.Sort((a, b) => a.time.CompareTo(b.time));
			return this;
		}
	}

	public class Animator : Behaviour
	{
		internal List<AnimationClip> clips = new List<AnimationClip>();
		internal string defaultClip;
		AnimationClip current;
		float clipTime;
		int fired, keyed;
		bool begun;
		Dictionary<string, bool> bools;
		Dictionary<Behaviour, bool> before;

		public float speed = 1f;

		internal string CurrentClip { get { return current != null ? current.name : null; } }

		/// <summary>
		/// A change to true starts the clip of that name at once and false leaves it; Unity's
		/// Animator only hands the bool to its controller's transitions.
		/// </summary>
		public void SetBool(string name, bool value) {
			if (bools == null) bools = new Dictionary<string, bool>();
			bool was;
			bools.TryGetValue(name, out was);
			bools[name] = value;
			if (value && !was) Begin(name);
			else if (!value && current != null && current.name == name) Leave();
		}

		public void Play(string stateName) { Begin(stateName); }

		void Begin(string name) {
			AnimationClip clip = clips.Find(c => c.name == name);
			if (clip == null) return;
			Leave();
			current = clip;
			clipTime = 0;
			fired = keyed = 0;
			before = new Dictionary<Behaviour, bool>();
			foreach (AnimationKey k in clip.keys) {
				Behaviour b = (Behaviour)gameObject.GetComponent(k.component);
				if (b != null) before[b] = b.enabled;
			}
		}

		// as Unity's Write Defaults: what the clip's curves set goes back as it was before the clip
		void Leave() {
			if (before != null) foreach (KeyValuePair<Behaviour, bool> p in before) p.Key.enabled = p.Value;
			before = null;
			current = null;
		}

		internal void Tick(float dt) {
			if (!begun) {
				begun = true;
				if (current == null && defaultClip != null) Begin(defaultClip);
			}
			if (current == null) return;
			AnimationClip clip = current;
			clipTime += dt * speed;
			while (current == clip && fired < clip.events.Count && clip.events[fired].time <= clipTime)
				gameObject.SendMessage(clip.events[fired++].functionName, SendMessageOptions.RequireReceiver);
			for (; current == clip && keyed < clip.keys.Count && clip.keys[keyed].time <= clipTime; keyed++) {
				Behaviour b = (Behaviour)gameObject.GetComponent(clip.keys[keyed].component);
				if (b != null) b.enabled = clip.keys[keyed].enabled;
			}
			if (current != clip || clipTime < clip.length) return;
			if (clip.loop) { clipTime -= clip.length; fired = keyed = 0; }
			else current = null;
		}
	}

	// ---- sound ----

	public class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		public bool isPlaying { get { return playing; } }
		/// <summary>
		/// isPlaying then stays true until Pause or Stop, since nothing ends a clip at its length.
		/// </summary>
		public void Play() { playing = true; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	// ---- GUI ----

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public bool richText;
		public Font font;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other) {
			fontSize = other.fontSize;
			richText = other.richText;
			font = other.font;
			alignment = other.alignment;
			normal.textColor = other.normal.textColor;
		}
	}

	public static class GUI
	{
		static HashSet<string> lastFrame = new HashSet<string>(), thisFrame = new HashSet<string>();

		internal static void Reset() { lastFrame.Clear(); thisFrame.Clear(); }
		internal static void BeginFrame() { thisFrame.Clear(); }
		internal static void EndFrame() { HashSet<string> t = lastFrame; lastFrame = thisFrame; thisFrame = t; }

		/// <summary>
		/// Draws nothing; the text is printed only in a frame where it was not labelled in the
		/// frame before.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) {
			if (thisFrame.Add(text) && !lastFrame.Contains(text)) Debug.Log("label: " + text);
		}

		public static void DrawTexture(Rect position, Texture image) { }

		internal static void Shown(Component owner, string old, string value) {
			if (!owner.awoken || !owner.Alive || string.IsNullOrEmpty(value) || value == old) return;
			string shown = !string.IsNullOrEmpty(old) && value.StartsWith(old) ? value.Substring(old.Length) : value;
			Debug.Log(owner.name + ": " + shown.TrimEnd('\n'));
		}
	}

	public class GUIElement : Behaviour
	{
		protected Vector2 ScreenOrigin { get { return new Vector2(transform.position.x * Screen.width, transform.position.y * Screen.height); } }

		public virtual bool HitTest(Vector3 screenPosition) { return false; }

		internal virtual Vector2 ScreenCenter() { return ScreenOrigin; }
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;

		public override bool HitTest(Vector3 screenPosition) {
			Vector2 o = ScreenOrigin;
			return new Rect(o.x + pixelInset.x, o.y + pixelInset.y, pixelInset.width, pixelInset.height).Contains(screenPosition);
		}

		internal override Vector2 ScreenCenter() {
			return ScreenOrigin + new Vector2(pixelInset.x + pixelInset.width / 2, pixelInset.y + pixelInset.height / 2);
		}
	}

	public class GUIText : GUIElement
	{
		string value = string.Empty;

		public int fontSize;

		public string text {
			get { return value; }
			set { string old = this.value; this.value = value; GUI.Shown(this, old, value); }
		}

		internal override void EngineEnable() { GUI.Shown(this, null, value); }

		/// <summary>
		/// Sized from fontSize (16 if unset), 0.6 of it per character and 1.2 per line, with no
		/// font measuring: fontSize 20 and "Play" give 48 by 24 pixels, below the origin.
		/// </summary>
		Rect Box() {
			string[] lines = value.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float size = fontSize > 0 ? fontSize : 16;
			Vector2 o = ScreenOrigin;
			float h = size * 1.2f * lines.Length;
			return new Rect(o.x, o.y - h, size * 0.6f * longest, h);
		}

		public override bool HitTest(Vector3 screenPosition) { return Box().Contains(screenPosition); }

		internal override Vector2 ScreenCenter() {
			Rect r = Box();
			return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		string value = string.Empty;

		public int fontSize;

		public string text {
			get { return value; }
			set { string old = this.value; this.value = value; GUI.Shown(this, old, value); }
		}

		internal override void EngineEnable() { GUI.Shown(this, null, value); }
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
