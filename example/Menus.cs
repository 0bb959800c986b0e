// The start's menu scenes and the objects kept across scenes, built as the scene files would hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu scenes and the shared prefabs. Kept, run only with Intro, hands the gameplay
/// prefabs to GameData.
/// </summary>
static class Menus
{
	/// <summary>
	/// Set by MakePrefabs, which Game.Boot runs before Gameplay.MakePrefabs. Episode reads
	/// ScoreChange.
	/// </summary>
	public static GameObject ScoreChange, LoadBackground, ScreenBlocker;

	public static void MakePrefabs() {
		ScoreChange = Build.Prefab("ScoreChangeObject");
		Build.Add<ScoreChangeObject>(ScoreChange);
		LoadBackground = Build.Prefab("LoadLevelBackground");
		Build.Add<SpriteRenderer>(LoadBackground).sprite = Build.Sprite("LoadingBackground");
		ScreenBlocker = Build.Prefab("ScreenBlockerGame");
		Build.Add<SpriteRenderer>(ScreenBlocker).sprite = Build.Sprite("ScreenBlocker");
		// The blocker removes itself after 1 s.
		Build.Add<DestroyAfter>(ScreenBlocker).TimeToDestroy = 1f;
	}

	/// <summary>
	/// Every scene builds its own camera at z -10. StageSelect then resizes and moves it.
	/// </summary>
	public static GameObject Camera() {
		GameObject cam = Build.Obj("Main Camera", null, 0, 0, -10);
		cam.tag = "MainCamera";
		Build.Add<Camera>(cam);
		return cam;
	}

	// GameData and what it keeps across scenes: on the first scene, as in the game's first scene file.
	static void Kept() {
		GameObject root = Build.Obj("GameData");
		GameData data = Build.Add<GameData>(root);
		data.AudioThemeSource = Build.Audio(Build.Obj("AudioTheme", root), "Theme");
		data.AudioLevelSource = Build.Audio(Build.Obj("AudioLevel", root), "Level");
		data.AudioClickSource = Build.Audio(Build.Obj("AudioClick", root), "Click");
		data.GO_BotTop = Gameplay.BotTop;
		data.GO_BotDown = Gameplay.BotDown;
		data.GO_CratHealth = Gameplay.CratHealth;
		data.GO_CratMissile = Gameplay.CratMissile;
		data.GO_CratPower = Gameplay.CratPower;
		data.GO_MotherShipWall = Gameplay.MotherShipWall;
		data.GO_ScoreChangeObject = ScoreChange;
		data.GO_LoadLevelBackground = LoadBackground;
		data.BossUpdateObject = Build.Obj("BossUpdate", root, 0, 3.6f).transform;
		data.PlayerUpdateObject = Build.Obj("PlayerUpdate", root, -4, -3.5f).transform;
		data.Effect_TimeWrap = Gameplay.TimeWrap;
		data.EnemyPrefabs = Gameplay.Enemies;
		data.WavePrefabs = Gameplay.Waves;
		data.ScreenBlockerGame = ScreenBlocker;
		data.SuperPowerPrefab = Gameplay.SuperPower;
		data.TipPrefabs = Gameplay.Tips;
		Build.Add<BELVETRA_Admob>(root);
		Build.Add<BELVETRA_Analytics>(root);
		GameObject logger = Build.Obj("LOGOBJECT");
		GameObject log = Build.Obj("LogText", logger, 0.02f, 0.9f);
		// The log text object starts inactive. Its GUIText is handed to LOGOBJECT.
		log.SetActive(false);
		Build.Add<LOGOBJECT>(logger).text = Build.Add<GUIText>(log);
	}

	public static void Intro() {
		Kept();
		Camera();
		GameObject ui = Build.Obj("IntroUi");
		IntroUi intro = Build.Add<IntroUi>(ui);
		intro.TotalScore = Build.Text("TotalScore", ui, 0.05f, 0.95f, "", 14);
		intro.BestScore = Build.Text("BestScore", ui, 0.05f, 0.88f, "", 14);
		intro.textCon1 = Build.Text("Connecting", ui, 0.4f, 0.3f, "Connecting to Google Play...", 12);
		intro.LoadingObject = Build.Obj("Loading", ui, 0, -2);
		Build.Add<TEST_SCRIPT>(intro.LoadingObject);
		// IntroUi presses its buttons from scale 1.5 (BtnMusic 1.8) down and back
		intro.btnBackgroundPlay = Build.Button("BtnPlay", ui, 0, 1.25f, 1.5f, 1, 1.5f);
		intro.btnBackgroundLeaderBoard = Build.Button("BtnLeaderBoard", ui, -4, 0, 1.5f, 1, 1.5f);
		intro.btnBackgroundAchievements = Build.Button("BtnAchevment", ui, 4, 0, 1.5f, 1, 1.5f);
		// Connect takes the same position as the leaderboard button.
		intro.btnBackgroundConnect = Build.Button("BtnConnect", ui, -4, 0, 1.5f, 1, 1.5f);
		intro.btnFeedback = Build.Button("BtnFeedback", ui, 0, -1.25f, 1.5f, 1, 1.5f);
		intro.btnCredits = Build.Button("BtnCredits", ui, 0, -2.5f, 1.5f, 1, 1.5f);
		intro.btnMusic = Build.Button("BtnMusic", ui, 7, 4.2f, 1, 1, 1.8f);
		intro.spriteMusicOn = Build.Sprite("MusicOn");
		intro.spriteMusicOff = Build.Sprite("MusicOff");
	}

	public static void StageSelect() {
		// StageInfoInput moves BtnBack by the drag in pixels: this scene's world unit is one pixel
		GameObject cam = Camera();
		// Half the screen height as orthographic size, with the camera at the screen centre, makes
		// world coordinates equal pixels from the bottom-left corner.
		cam.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
		cam.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
		GameObject ui = Build.Obj("StageInfo");
		StageInfoInput input = Build.Add<StageInfoInput>(ui);
		input.Center = Build.Obj("Center", ui, Screen.width / 2f, Screen.height / 2f).transform;
		input.TextScoreBest = Build.Text("TextScoreBest", ui, 0.05f, 0.98f);
		input.TextScoreTotal = Build.Text("TextScoreTotal", ui, 0.6f, 0.98f);
		input.PrefabScoreChangeObject = ScoreChange;
		// In pixels, this is 80 in from the left. On a screen 768 pixels high it sits 24 below the
		// top, with an 80 by 80 collider.
		input.BtnBack = Build.Button("BtnBack", ui, 80, 744, 80, 80).GetComponent<BoxCollider2D>();
		input.gos = new StageInfoUI[5];
		for (int i = 0; i < 5; i++) {
			GameObject stage = Build.Obj("Stage" + (i + 1), ui, 0, 0);
			StageInfoUI info = Build.Add<StageInfoUI>(stage);
			info.StageID = i + 1;
			info.LevelName = "episode_" + (i + 1);
			// For i = 1, Stage2 reads "Clear episode 1 to unlock".
			info.StageUnlockText = "Clear episode " + i + " to unlock";
			info.StageNo = Build.Text("StageNo" + (i + 1), stage, 0, 0, "Episode " + (i + 1));
			info.StageName = Build.Text("StageName" + (i + 1), stage, 0, 0, "Survive");
			info.ScoreBest = Build.Text("ScoreBest" + (i + 1), stage, 0, 0);
			info.StagePicture = Build.Picture("StagePicture" + (i + 1), stage, 0, 0, new Rect());
			// The background picture is named after the level, such as episode_1.
			info.StageBack = Build.Picture(info.LevelName, stage, 0, 0, new Rect());
			info.Lock = Build.Picture("Lock" + (i + 1), stage, 0, 0, new Rect());
			input.gos[i] = info;
		}
	}

	public static void Story() {
		Camera();
		GameObject canvas = Build.Obj("Canvas", null, 0, 0, 0);
		GameObject ui = Build.Obj("Story", canvas);
		UI_StoryStage story = Build.Add<UI_StoryStage>(ui);
		story.Canvas = canvas;
		story.BackgroundImage = Build.Add<Image>(Build.Obj("Background", canvas));
		story.Episode1 = Build.Sprites("Episode1Page", 3);
		story.Episode2 = Build.Sprites("Episode2Page", 3);
		story.Episode3 = Build.Sprites("Episode3Page", 3);
		story.Episode4 = Build.Sprites("Episode4Page", 3);
		story.Episode5 = Build.Sprites("Episode5Page", 3);
		story.BtnBack = Build.Add<Image>(Build.Obj("BtnBack", canvas));
		story.BtnNext = Build.Add<Image>(Build.Obj("BtnNext", canvas));
		// The panel and the three objects below are made with a RectTransform. The chained
		// assignment then parents all three to the panel.
		GameObject panel = new GameObject("StoryPanel", typeof(RectTransform));
		panel.transform.parent = canvas.transform;
		UI_Story text = Build.Add<UI_Story>(panel);
		text.Story = Build.Add<Text>(Build.Obj("StoryText", panel));
		text.TextNext = Build.Add<Text>(Build.Obj("TextNext", panel));
		text.EpisodeImage = Build.Add<Image>(new GameObject("EpisodeImage", typeof(RectTransform)));
		text.BtnNext = (RectTransform)new GameObject("BtnPlayStory", typeof(RectTransform)).transform;
		text.BtnPrev = (RectTransform)new GameObject("BtnPrevStory", typeof(RectTransform)).transform;
		text.EpisodeImage.transform.parent = text.BtnNext.parent = text.BtnPrev.parent = panel.transform;
		// These are world positions set after parenting.
		text.BtnNext.position = new Vector3(1100, 60, 0);
		text.BtnPrev.position = new Vector3(180, 60, 0);
	}

	public static void Credits() {
		Camera();
		GameObject ui = Build.Obj("Credits");
		StageCredits credits = Build.Add<StageCredits>(ui);
		credits.textAbout1 = Build.Text("About1", ui, 0.1f, 0.9f, "Survive, a game by Game Studio");
		credits.textAbout2 = Build.Text("About2", ui, 0.1f, 0.8f, "www.game-studio.example");
		credits.textFeedback = Build.Text("Feedback", ui, 0.1f, 0.6f, "Review us on Google Play");
		credits.textProg1 = Build.Text("Prog1", ui, 0.1f, 0.45f, "Programming");
		credits.textProg2 = Build.Text("Prog2", ui, 0.1f, 0.38f, "Art");
		credits.textProg3 = Build.Text("Prog3", ui, 0.1f, 0.31f, "Sound");
		credits.txtrArtist = Build.Picture("Artist", ui, 0.6f, 0.4f, new Rect(0, 0, 64, 64));
		credits.txtrSound = Build.Picture("SoundArtist", ui, 0.7f, 0.4f, new Rect(0, 0, 64, 64));
		credits.txtrWeb = Build.Picture("Web", ui, 0.8f, 0.4f, new Rect(0, 0, 64, 64));
		// BtnBack has a 1 by 1 collider in the top-left corner at (-7, 4.3).
		credits.BackButton = Build.Button("BtnBack", ui, -7, 4.3f, 1, 1).GetComponent<BoxCollider2D>();
	}
}
