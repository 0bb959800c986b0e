// The start's building blocks: what Unity's editor would put in the scene and prefab files.
// Art and sound are blank placeholders (named, empty sprites, clips and sounds).
using System.Collections.Generic;
using UnityEngine;

static class Build
{
	public const int UILayer = 5;

	// A GameObject at a world position, under a parent when one is given.
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Prefab(string name) { return EngineHost.NewPrefab(name); }

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static Sprite Sprite(string name) { Sprite s = new Sprite(); s.name = name; return s; }

	public static List<Sprite> Sprites(string name, int count) {
		List<Sprite> list = new List<Sprite>();
		for (int i = 0; i < count; i++) list.Add(Sprite(name + i));
		return list;
	}

	public static AudioClip Sound(string name) { AudioClip c = new AudioClip(); c.name = name; return c; }

	public static AudioSource Audio(GameObject go, string clip = null) {
		AudioSource a = go.AddComponent<AudioSource>();
		if (clip != null) a.clip = Sound(clip);
		return a;
	}

	public static BoxCollider2D Box(GameObject go, float width, float height) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	// A sprite with a collider, as the game's sprite buttons are: on the UI layer, found by name.
	// Width and height are in the world; a scale other than 1 keeps them so.
	public static SpriteRenderer Button(string name, GameObject parent, float x, float y, float width = 1.5f, float height = 1f, float scale = 1f) {
		GameObject go = Obj(name, parent, x, y, -1);
		go.layer = UILayer;
		go.transform.localScale = new Vector3(scale, scale, 1);
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Sprite(name);
		Box(go, width / scale, height / scale);
		return r;
	}

	// GUIText and GUITexture sit in viewport coordinates (0..1).
	public static GUIText Text(string name, GameObject parent, float vx, float vy, string text = "", int fontSize = 16) {
		GameObject go = Obj(name, parent, vx, vy);
		GUIText t = go.AddComponent<GUIText>();
		t.fontSize = fontSize;
		t.text = text;
		return t;
	}

	public static GUITexture Picture(string name, GameObject parent, float vx, float vy, Rect inset) {
		GameObject go = Obj(name, parent, vx, vy);
		GUITexture t = go.AddComponent<GUITexture>();
		t.pixelInset = inset;
		return t;
	}

	public static AnimationClip Clip(string name, float length, bool loop = false) {
		AnimationClip c = new AnimationClip();
		c.name = name;
		c.length = length;
		c.loop = loop;
		return c;
	}

	public static Animator Animator(GameObject go, string defaultClip, params AnimationClip[] clips) {
		Animator a = go.AddComponent<Animator>();
		a.clips.AddRange(clips);
		a.defaultClip = defaultClip;
		return a;
	}
}
