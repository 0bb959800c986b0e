/*
 * Maps touches on listed GUI elements to weapon input. Each frame, every touch is hit-tested
 * against elementsToTrack, and its phase is routed to handlers that call OnTouch with the
 * element's name.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIClickHandler : MonoBehaviour
{
	public List<GUIElement> elementsToTrack = new List<GUIElement>();

	/// <summary>
	/// Set by each handler just before OnTouch to mark whether the touch phase was Ended.
	/// </summary>
	private bool isEnd;

	void Update(){
		for(var i = 0; i < Input.touchCount; i++){
			var t = Input.GetTouch(i);
			foreach(var e in elementsToTrack){
				if(e.HitTest(t.position)){
					if(t.phase == TouchPhase.Began){
						TouchStart(e.gameObject.name);
					}else if(t.phase == TouchPhase.Ended){
						TouchEnd(e.gameObject.name);
					}else if(t.phase == TouchPhase.Moved){
						TouchMove(e.gameObject.name);
					}else if(t.phase == TouchPhase.Canceled){
						TouchCancel(e.gameObject.name);
					}else if(t.phase == TouchPhase.Stationary){
						TouchStill(e.gameObject.name);
					}
				}
			}
		}
	}
	
	private void TouchStart(string touch){
	}
	
	private void TouchMove(string touch){
		isEnd = false;
		OnTouch(touch);
	}
	
	private void TouchEnd(string touch){
		isEnd = true;
		OnTouch(touch);
	}
	
	private void TouchStill(string touch){
		isEnd = false;
		OnTouch(touch);
	}
	
	private void TouchCancel(string touch){
	}

	private void OnTouch(string name){
		// The machine gun fires on every moved, still or ended frame, while the missile fires only
		// on release.
		if(name == "UI_Machinegun"){
			PlayerInput.InputProxyFire();
		}else if(name == "BtnMissile"){
			if(isEnd)
				PlayerInput.InputProxyMissile();
		}
	}
}
