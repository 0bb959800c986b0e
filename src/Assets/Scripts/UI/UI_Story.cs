/*
 * Controls the story screen. OnEnable rescales the text, the image and the two buttons through
 * GameData.Me.TextSize. The button callbacks play haptic feedback before loading the Back or
 * Episode scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Story : MonoBehaviour
{
	public string Episode = "episode_1";

	public Text TextNext;

	public string Back = "SceneStageInfo";

	public Text Story;

	public Image EpisodeImage;

	public RectTransform BtnNext;

	public RectTransform BtnPrev;

	// Use this for initialization
	void Start ()
	{
		
	}

	void OnEnable(){
		Debug.Log("I am enabled.");
		Story.fontSize = GameData.Me.TextSize (15);
		EpisodeImage.rectTransform.sizeDelta = new Vector2(GameData.Me.TextSize(120), GameData.Me.TextSize(100));
		// The current y is truncated to int and passed through TextSize, like the sizes below.
		BtnNext.position = new Vector3 (BtnNext.position.x, GameData.Me.TextSize((int)BtnNext.position.y), BtnNext.position.z);

		BtnPrev.position = new Vector3 (BtnPrev.position.x, GameData.Me.TextSize((int)BtnPrev.position.y), BtnPrev.position.z);
		BtnNext.sizeDelta = new Vector2(GameData.Me.TextSize(142), GameData.Me.TextSize(142));
		BtnPrev.sizeDelta = new Vector2(GameData.Me.TextSize(142), GameData.Me.TextSize(142));
	}

	// Update is called once per frame
	void Update ()
	{

	}

	/// <summary>
	/// BACK this instance.
	/// </summary>
	public void backClicked () {
		Debug.Log ("backClicked");
		HaptickFeedback.Feedback(1.0f,1.0f,0.05f, gameObject, ()=>{
			// The scene loads inside the callback, so it waits for the feedback.
			Application.LoadLevel(Back);
		}, true);
	}
	
	
	/// <summary>
	/// PLAYs the story.
	/// </summary>
	public void playClicked () {
		Debug.Log ("playClicked");
		HaptickFeedback.Feedback(1.0f,1.0f,0.05f, gameObject, ()=>{
			// Loads the scene named by Episode, which defaults to episode_1.
			Application.LoadLevel(Episode);	
		}, true);
	}
}
