/*
 * Lays out one stage panel in screen-fraction coordinates. Start stacks the score, picture, name
 * and number upward, sizes the picture and background from the screen size, centres the lock icon,
 * and fills the score text depending on whether LevelName is unlocked.
 */
using UnityEngine;

public class StageInfoUI : MonoBehaviour
{
	public GUIText StageNo;

	public GUIText StageName;

	public GUIText ScoreBest;

	public GUITexture StagePicture;

	public GUITexture StageBack;

	public GUITexture Lock;

	public int StageID;//1,2,3

	public string LevelName;

	public string StageUnlockText;

	public bool IsActive;

	float txtSize;

	float gap;

	float imageSize;

	float itemGap;

	public float ItemWidthGap = 40;

	// Use this for initialization
	void Start ()
	{
		var isUnlocked = GameData.Me.Data.IsLevelUnlocked (LevelName);

		txtSize = 0.1f;
		gap = 0.05f;

		imageSize = 0.5f;
		itemGap = 0.05f;

		StageNo.fontSize = GameData.Me.TextSize (22);
		StageName.fontSize = GameData.Me.TextSize (12);
		ScoreBest.fontSize = GameData.Me.TextSize (12);

		// The stack starts at y 0.2: picture at 0.25, name at 0.8, number at 0.95, and background
		// at 0.05.
		ScoreBest.transform.position = new Vector3 (ScoreBest.transform.position.x, 0.2f, 3);
		StagePicture.transform.position = new Vector3 (StagePicture.transform.position.x, ScoreBest.transform.position.y + gap, 1);	
		StageName.transform.position = new Vector3 (StageName.transform.position.x, StagePicture.transform.position.y + imageSize + gap, 1);	
		StageNo.transform.position = new Vector3 (StageNo.transform.position.x, StageName.transform.position.y + txtSize + gap, 1);
		// Background z is -1 when unlocked and 2 when locked, which puts the locked background
		// between the picture and texts (z 1) and ScoreBest (3) and Lock (4).
		StageBack.transform.position = new Vector3 (ScoreBest.transform.position.x, ScoreBest.transform.position.y - txtSize - gap, isUnlocked? -1 : 2);

		StagePicture.pixelInset = new Rect (10,0,Screen.width * 0.4f - 20, Screen.height * 0.45f);
		StageBack.pixelInset = new Rect (0,0,Screen.width * 0.4f, Screen.height * 0.9f);

		Lock.transform.position = new Vector3 (StagePicture.transform.position.x, StagePicture.transform.position.y, 4);
		// Centres a 100x100 lock on the picture inset; at 1280x720 the inset ends at 502x324,
		// giving an origin of (201, 112).
		Lock.pixelInset = new Rect (StagePicture.pixelInset.xMax * 0.5f - 50, StagePicture.pixelInset.yMax * 0.5f - 50, 100, 100);

		if(GameData.Me.Data.IsLevelUnlocked(LevelName))
			Lock.gameObject.SetActive(false);

		int level = GameData.Me.Data.ScoreLevel(LevelName);
		// Unlocked stages show their score level, and locked ones show StageUnlockText instead.
		if (isUnlocked) {
			ScoreBest.text = "Best " + level;
		} else {
			ScoreBest.text = StageUnlockText;
		}
	}

	// Update is called once per frame
	void Update ()
	{


	}

	void OnGUI(){

	}

	void onClick(){
	}
}
