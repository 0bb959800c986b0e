/*
 * Pages through the story sprites for the episode in GameData.Me.EpisodesToLaunch. Start picks the
 * sprite list and shows page index. The next and previous buttons move through the pages, leaving
 * for the episode scene past the last page or for stage select before the first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_StoryStage : MonoBehaviour
{
	public GameObject Canvas;

	public Image BackgroundImage;

	public List<Sprite> Episode1;

	public List<Sprite> Episode2;

	public List<Sprite> Episode3;

	public List<Sprite> Episode4;

	public List<Sprite> Episode5;

	public Image BtnBack;

	public Image BtnNext;

	private List<Sprite> current;

	private int index;

	void Start ()
	{
		Time.timeScale = 1;
		// Unknown episode names fall back to Episode1.
		switch(GameData.Me.EpisodesToLaunch){
		case "episode_1":
			current = Episode1;
			break;
			
		case "episode_2":
			current = Episode2;
			break;

		case "episode_3":
			current = Episode3;
			break;

		case "episode_4":
			current = Episode4;
			break;
			
		case "episode_5":
			current = Episode5;
			break;

		default:
			current = Episode1;
			break;
		}

		BackgroundImage.sprite = current [index];
	}

	private static Dictionary<string, int> nb;

	void invalidate (int page) {
		// Out-of-range pages end the story: with four sprites, Next on index 3 asks for page 4 and
		// loads the episode level.
		if (0 <= page && page < current.Count) {
			index = page;
			BackgroundImage.sprite = current[index];
			BtnBack.enabled = true;
			GameData.Me.ClickSound ();
			// Only the last page of episode_5 hides the Next button.
			if (GameData.Me.EpisodesToLaunch.Equals ("episode_5") && page == current.Count - 1)
				BtnNext.enabled = false;	
			else
				BtnNext.enabled = true;
		} else {
			Debug.Log ("######## Loading episode 1");
			GameData.Me.ClickSound ();
			GameData.Me.LoadLevel (GameData.Me.EpisodesToLaunch, "Loading...");
		}
	}

	public void NextClicked ()
	{
		invalidate (index + 1);
	}

	public void PrevClicked ()
	{
		// Prev on the first page returns to stage select instead of paging back.
		if (index == 0) {
			GameData.Me.ClickSound ();
			GameData.Me.LoadLevel ("SceneStageInfo", "Loading...");
		} else {
			invalidate (index - 1);
		}
	}
}
