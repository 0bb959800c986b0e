/*
 * Runs the stage-select screen. Start spreads the StageInfoUI panels in gos across the screen and
 * shows the best and total scores. Update follows one finger and forwards its phases by
 * SendMessage. The TouchMove and TouchEnd handlers here then scroll the panels within min..max, or
 * treat a short touch as a tap on the back button or on a stage panel. fingerID, touchStart,
 * wasMoved, lastTouch and lastTouch2 carry one touch's state between frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StageInfoInput : MonoBehaviour
{
	public Transform Center;

	public GUIText TextScoreBest;

	public GUIText TextScoreTotal;

	private float min = 0;

	private float max = 0;

	private float now = 0;

	/// <summary>
	/// A value of -1 means no finger is tracked; otherwise it holds the fingerId whose later phases
	/// Update forwards.
	/// </summary>
	private int fingerID = -1;

	public GameObject PrefabScoreChangeObject;

	public BoxCollider2D BtnBack;

	void Awake ()
	{
	}
	// Use this for initialization
	void Start ()
	{
		Time.timeScale = 1;	
		TextScoreBest.fontSize = GameData.Me.TextSize (12);
		TextScoreTotal.fontSize = GameData.Me.TextSize (12);

		// Panels are placed 0.45 screen widths apart, starting at 0.12; with three panels pos ends
		// at 1.47.
		var pos = 0.12f;
		var gap = 0.45f;
		foreach (var g in gos) {
			g.transform.position = new Vector3 (pos, g.transform.position.y, g.transform.position.z);
			pos = pos + gap;
		}
		TextScoreBest.text = "Best " + GameData.Me.Data.BestScore;
		TextScoreTotal.text = "Total " + GameData.Me.Data.TotalScore;

		max = pos;
		min = 0.0f;
		// With three panels max is 0.47, which lets the last panel slide from 1.02 to 0.55.
		max = pos - 1f;
		now = 0;
	}

	/// <summary>
	/// The player director touch
	/// </summary>
	Vector2 touchStart;
	
	bool wasMoved;

	Vector2 lastTouch;

	/// <summary>
	/// Position at the last TouchMove, so each move adds only the new increment, and TouchEnd
	/// compares it with touchStart.
	/// </summary>
	Vector2 lastTouch2;
	
	// Update is called once per frame
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			GameData.Me.LoadLevel("Intro", "Loading...");
			return;
		}

		if (fingerID >= 0) {
			// ii is a field so that, after the loop, ii >= touchCount shows the tracked finger is
			// no longer reported, which is then treated as a cancel.
			for(ii = 0; ii < Input.touchCount; ii++){
				var t = Input.GetTouch(ii);
				if(t.fingerId == fingerID){
					if(t.phase == TouchPhase.Moved){
						wasMoved = true;
						lastTouch = t.position;
						SendMessage("TouchMove", t, SendMessageOptions.DontRequireReceiver);
					}else if(t.phase == TouchPhase.Ended){
						lastTouch = t.position;
						SendMessage("TouchEnd", t, SendMessageOptions.DontRequireReceiver);
						fingerID = -1;
					}else if(t.phase == TouchPhase.Canceled){
						SendMessage("TouchCancel", SendMessageOptions.DontRequireReceiver);
						fingerID = -1;
					}else if(t.phase == TouchPhase.Stationary){
						lastTouch = t.position;
						SendMessage("TouchStill", t, SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
			}
			if(ii >= Input.touchCount){
				fingerID = -1;
				SendMessage("TouchCancel", SendMessageOptions.DontRequireReceiver);
			}
		}else{
			// Adopts only the first reported touch; other fingers are ignored until this one ends
			// or is cancelled.
			for(var i = 0; i < Input.touchCount; i++){
				var t = Input.GetTouch(i);
				fingerID = t.fingerId;
				wasMoved = false;
				touchStart = t.position;
				lastTouch2 = t.position;
				SendMessage("TouchStart", t, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}
	
	private void TouchEnd(Touch t){
		if(wasMoved){
			Debug.Log("drag done");
		}

		// A touch counts as a tap if it never moved, or if its last scroll position is within 4
		// pixels of where it began.
		if (!wasMoved || Vector2.Distance(touchStart, lastTouch2) <= 4) {
			Debug.Log("clicked at " + t.position);
				var ray = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(t.position), Vector2.zero, float.MaxValue, LayerMask.GetMask("UI"));
			if(ray && ray.transform.gameObject.name.Equals("BtnBack")){
				HaptickFeedback.Feedback(1.0f,0.7f,0.2f,ray.transform.gameObject, ()=>{
					GameData.Me.LoadLevel("Intro", "Loading...");
				}, true);
			}
			else {
				// Every panel whose StageBack contains the point is handled: unlocked stages set
				// EpisodesToLaunch before the Story scene loads, and locked ones show a Locked!!!
				// message.
				foreach(var stage in gos) {
					if (stage.StageBack.HitTest(t.position)) {
						Debug.Log("Going to load " + stage.LevelName);
						if(GameData.Me.Data.IsLevelUnlocked(stage.LevelName)) {
							GameData.Me.EpisodesToLaunch = stage.LevelName;
							HaptickFeedback.Feedback(1.0f,0.98f,0.2f,stage.gameObject, ()=>{
								GameData.Me.LoadLevel("Story", "Loading...");
							}, true);
						} else {
							GameData.Me.ClickSound();
							ScoreChangeObject.ClearAll();
							ScoreChangeObject.Create(Center, PrefabScoreChangeObject, "Locked!!! ", 5);
						}
					}
				}
			}
		}
	}
	
	private void TouchMove(Touch t){
		var pos = Vector3.zero;
		// Horizontal finger movement since the last move, as a fraction of screen width.
		pos.x = (lastTouch.x - (lastTouch2.x))/Screen.width;

		var newPos = now - pos.x;
		// Clamps the scroll offset; e.g. with now 0.4, max 0.47 and a drag of -0.1, newPos is 0.5,
		// so pos.x becomes -0.07 and now stops at 0.47.
		if (newPos < min) {
			pos.x = now - min;
			now = min;
		} else if(newPos > max) {
			pos.x = now - max;
			now = max;
		} else {
			now = newPos;
		}

		foreach(var i in gos){
			i.transform.position = i.transform.position + pos;
		}

		// The back button moves by the same shift scaled by Screen.width rather than as a screen
		// fraction.
		BtnBack.transform.position += pos * Screen.width;

		lastTouch2 = lastTouch;

	}

	public StageInfoUI[] gos;
	int ii;
}
