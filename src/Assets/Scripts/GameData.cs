/*
 * Acts as the persistent hub of the game: one scene object survives level loads and holds player
 * data, audio sources, spawn prefabs and on-screen message helpers that other scripts reach
 * through the static Me. Awake keeps only the first instance and runs the one-time setup of
 * preferences, Play Games, caches and offline player data before Start applies the stored music
 * preference. Google Play sign-in in ConnectToGooglePlay feeds a chain of saved-game callbacks
 * (select, open, then read or write), where the playServiceGameSaving flag picks the branch.
 * Achievements, ads, tips, analytics labels and a try-again snapshot also read and write the
 * shared Data, the static Score and PlayerPrefs counters.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class GameData : MonoBehaviour {

	/// <summary>
	/// Raised by the EnableMusic setter with the new value, before the volumes change.
	/// </summary>
	public delegate void OnMusicPreferenceChanged(bool val);
	/// <summary>
	/// Raised by PlayStatus only when the status actually changes.
	/// </summary>
	public delegate void OnPlayServiceStatusChanged(PlayServiceStatus status);
	public event OnMusicPreferenceChanged MusicChangedEvent;
	public event OnPlayServiceStatusChanged PlayServiceStatusEvent;

	public const float GAME_SPEED = 1.10f;
	public const string KEY_SAVED_GAMES_ENABLED = "_IsSavedGamesEnabled_";

	private static bool isActivated = false;
	/// <summary>
	/// Reference layout size in units; UI scaling divides or multiplies by these against the real
	/// screen size.
	/// </summary>
	private const float vw = 480f;
	private const float vh = 320f;
	private float uiWidthConstant;
	private float uiHeightConstant;

	public int AdPlayCountMin = 1;
	public int AdPlayInterval = 2;

	public string EpisodesToLaunch = "episode_1";

	public GameObject GO_BotTop;
	public GameObject GO_BotDown;

	public GameObject GO_CratHealth;
	public GameObject GO_CratMissile;
	public GameObject GO_CratPower;

	public GameObject GO_MotherShipWall;

	public GameObject GO_ScoreChangeObject;
	public GameObject GO_LoadLevelBackground;
	public Transform StageCenterObject;
	public Transform BossUpdateObject;
	public Transform PlayerUpdateObject;

	public GameObject Effect_TimeWrap;

	public List<GameObject> EnemyPrefabs = new List<GameObject>();
	public List<GameObject> WavePrefabs = new List<GameObject>();

	public JoystickFree CurrentJoystick;

	public static GameData Me;

	public AudioSource AudioThemeSource;
	public AudioSource AudioLevelSource;
	public AudioSource AudioClickSource;

	public PlayerData Data;
	public static float Score;
	public static int BestScore;
	public PlayerInput Player;
	public StageObject Stage;
	public Matrix4x4 TextMatrix;
	public int MissileCount;
	public GameObject ScreenBlockerGame;
	public Texture2D SaveGameImage;

	/// <summary>
	/// Static, so these survive scene reloads along with the persistent instance.
	/// </summary>
	public static bool CanTryAgain = false;

	public static TryAgainObject tryAgain = new TryAgainObject();

	/// <summary>
	/// Shows the loading background and a text message, clearing every earlier score-change message
	/// first, then loads the scene from a coroutine.
	/// </summary>
	public void LoadLevel(string name, string text = "Loading...") {
		Instantiate(GO_LoadLevelBackground);
		ScoreChangeObject.ClearAll ();
		ScoreChangeObject.Create(transform, GO_ScoreChangeObject, text, Cache.StyleScreenDialog, 0).MaxChange = 0f;
		StartCoroutine (loadLevelAsync(name));
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the 0.3 s wait lengthens if Time.timeScale is below 1;
	/// the delay gives the overlay frames to appear before the synchronous Application.LoadLevel
	/// runs.
	/// </summary>
	IEnumerator loadLevelAsync(string name) {
		yield return new WaitForSeconds(0.3f);
		Application.LoadLevel (name);
	}

	/// <summary>
	/// Scales the x by 480 / Screen.width and the y by 320 / Screen.height; on a 960x640 screen
	/// both factors are 0.5, so (0.8, 0.6) becomes (0.4, 0.3), while z is kept.
	/// </summary>
	public void AdjustTextPositioning(GUIElement element){
		element.transform.position = new Vector3 (element.transform.position.x * uiWidthConstant, 
		                                              element.transform.position.y * uiHeightConstant,
		                                              element.transform.position.z);
	}

	/// <summary>
	/// Reuses a live TimeWrap when one exists; a new one only gets ScaleFrom here, so its other
	/// timings come from the prefab, while a reused one is reset to (GAME_SPEED, 0.5, 1, 1).
	/// </summary>
	public void Effect_TimeWrapStart () {
		if (TimeWrap.Instance () == null) {
			GameObject go = Instantiate (Effect_TimeWrap) as GameObject;
			go.GetComponent<TimeWrap> ().ScaleFrom = GameData.GAME_SPEED;
		} else {
			TimeWrap.Instance ().ResetValue (GameData.GAME_SPEED, 0.5f, 1f, 1f);
		}
	}

	/// <summary>
	/// Same reuse-or-create rule as the default overload, but all four timing values are set on
	/// both paths.
	/// </summary>
	public void Effect_TimeWrapStart (float from, float to, float scaleDuration, float stayDuration) {
		if (TimeWrap.Instance () == null) {
			GameObject go = Instantiate (Effect_TimeWrap) as GameObject;
			TimeWrap tw = go.GetComponent<TimeWrap> ();
			tw.ScaleFrom = from;
			tw.ScaleTo = to;
			tw.ScaleTime = scaleDuration;
			tw.StayDuration = stayDuration;
		} else {
			TimeWrap.Instance ().ResetValue (from, to, scaleDuration, stayDuration);
		}
	}
	
	/// <summary>
	/// The scale factors are computed on every instance before the singleton check; only the first
	/// instance survives loads and runs setup, and later copies destroy their own game object.
	/// </summary>
	void Awake () {
		uiWidthConstant = vw / Screen.width;
		uiHeightConstant = vh / Screen.height;
		if (Me == null) {
			DontDestroyOnLoad (gameObject);
			Me = this;
			gameInitializations();
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs after Awake, so Data is already loaded; applying the stored preference through
	/// EnableMusic also fires MusicChangedEvent, then the theme track starts.
	/// </summary>
	void Start() {
		EnableMusic = Data.PreferenceMusicGet ();
		ToogleSound (false, false);
	}

	/// <summary>
	/// Finds the first threshold index i (from 1) whose value is at least BestScore; e.g.
	/// thresholds [0, 100, 500, 1000] and BestScore 250 stop at i = 2, giving name [1] as the
	/// current badge and progress (250 - 100) * 100 / (500 - 100) = 37.5, stored as 37 under ID
	/// [2].
	/// </summary>
	public void CalculateAchievements (bool report) {
		int i = 1;
		for (; i < PlayServiceConstants.Instance.achievementUnlocksAt.Length; i ++) {
			if (PlayServiceConstants.Instance.achievementUnlocksAt [i] >= Data.BestScore)
				break;
		}
		// i reaching the array length means BestScore is above the last threshold, handled in the
		// else branch.
		if (i < PlayServiceConstants.Instance.achievementUnlocksAt.Length) {
			Achievement = PlayServiceConstants.Instance.achievementNames [i - 1];
			AchievementText = "You are " + PlayServiceConstants.Instance.achievementNames [i - 1] +
			". Score " + PlayServiceConstants.Instance.achievementUnlocksAt [i] +
				" to achieve " + PlayServiceConstants.Instance.achievementNames [i] + " badge";
			float achievmentProgressPercentage = ((Data.BestScore - PlayServiceConstants.Instance.achievementUnlocksAt [i - 1]) * 100f) / (PlayServiceConstants.Instance.achievementUnlocksAt [i] - PlayServiceConstants.Instance.achievementUnlocksAt [i - 1]);
			// Adds or overwrites, so repeated calls keep one progress entry per achievement ID.
			if (!Data.Achievments.ContainsKey(PlayServiceConstants.Instance.achievementIDs [i])) {
				Data.Achievments.Add (PlayServiceConstants.Instance.achievementIDs [i], (long)achievmentProgressPercentage);
			} else {
				Data.Achievments[PlayServiceConstants.Instance.achievementIDs [i]] = (long)achievmentProgressPercentage;
			}
			LOGOBJECT.Log ("Achievement Reporting for " + i + "," + 
			           PlayServiceConstants.Instance.achievementNames [i] + "," +
			           achievmentProgressPercentage);
			// With report set, every achievement below index i is reported at 100, from i - 1 down
			// to 0; in the example that is IDs [1] and [0].
			if (report) {
				// FROM LAST,
				for (i--; i >= 0; i --) {
					LOGOBJECT.Log ("Achievement Reporting for " + i + "," + 
					PlayServiceConstants.Instance.achievementNames [i] + ", 100");
					Social.ReportProgress (PlayServiceConstants.Instance.achievementIDs [i], 
					                  100, (success) => {
						LOGOBJECT.Log("Achievement callback = " + success);
					});
				}
			}
		} else {
			// Every threshold is passed: the last name is shown, the last ID is stored at 100, and
			// all IDs are reported as complete whatever report is.
			Achievement = PlayServiceConstants.Instance.achievementNames [
				PlayServiceConstants.Instance.achievementNames.Length - 1];
			AchievementText = "You have unlocked all achievements! Check leaderboard.";
			if (!Data.Achievments.ContainsKey(PlayServiceConstants.Instance.achievementIDs [i - 1])) {
				Data.Achievments.Add (PlayServiceConstants.Instance.achievementIDs [i - 1], 100);
			} else {
				Data.Achievments[PlayServiceConstants.Instance.achievementIDs [i - 1]] = 100;
			}
			for (i = PlayServiceConstants.Instance.achievementIDs.Length - 1; i >= 0; i --) {
				LOGOBJECT.Log ("Achievement Reporting for " + i + "," + 
				           PlayServiceConstants.Instance.achievementNames [i] + ", 100");
				Social.ReportProgress (PlayServiceConstants.Instance.achievementIDs [i], 
				                       100, (success) => {
					LOGOBJECT.Log("Achievement callback = " + success);
				});
			}
		}
	}

	public void ClickSound() {
		AudioClickSource.Play ();
	}

	/// <summary>
	/// Guarded by the static isActivated so Play Games setup runs once per process even if the
	/// singleton is recreated; saved games must be enabled in the config before Activate for the
	/// saved-game calls below to work.
	/// </summary>
	public void gameInitializations() {
		if (isActivated) {
			LOGOBJECT.Log ("## GPS Already activated...");
			return;
		}
		LOGOBJECT.Log ("## GPS Already activating...");
		isActivated = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		SurvivePreference.Init ();
		PlayServiceConstants.Init (true);
		PlayGamesClientConfiguration config = new
			PlayGamesClientConfiguration.Builder ()
				.EnableSavedGames()
				.Build();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
		LOGOBJECT.Log ("## GooglePlayGames activatied.");
		// Moving out of UnInitialized is what lets ConnectToGooglePlay try to sign in.
		PlayStatus = PlayServiceStatus.Initialized;


		Cache.Init ();
		Data = PlayerData.LoadOffline ();

		// Scales by Screen / reference size, the inverse of the factors used in
		// AdjustTextPositioning.
		TextMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, 
		                           new Vector3(Screen.width / vw, Screen.height / vh, 1));
		LOGOBJECT.Log ("## GameData Initialized.");
	}

	void OnPlayserviceGotMatch (GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch) {
		LOGOBJECT.Log ("## OnPlayserviceGotMatch");
	}

	void OnPlayserviceInvitation (GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept) {
		LOGOBJECT.Log ("## OnPlayserviceInvitation");
	}

	/// <summary>
	/// The int overload of Random.Range excludes its maximum, so y is a whole number from -4 to 3;
	/// x and z keep the prefab's values.
	/// </summary>
	public GameObject InitEnemy(int index) {
		GameObject go = Instantiate(EnemyPrefabs[index]) as GameObject;
		go.transform.position = new Vector3(go.transform.position.x, UnityEngine.Random.Range(-4, 4), go.transform.position.z);
		return go;
	}

	public bool FlagConnectToGooglePlay = true;

	public string Achievement = "Newbie";
	public string AchievementText = "Newbie";

	public int MissileMax = 5;
	public int PowerFireMin = 1;
	public int PowerFireMax = 3;
	public int PowerFire = 1;

	/// <summary>
	/// Converts text size to aspect ratio size.
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="size">Default size for 320.</param>
	public int TextSize(int size) {
		return (int)(size * Screen.height / vh);
	}

	public void PlayerDied () {
		CurrentJoystick.ShowDieMenu ();
	}

	public bool IsMusicPlaying () {
		return AudioThemeSource.isPlaying || AudioLevelSource.isPlaying;
	}

	/// <summary>
	/// Reads as on only when both music sources have volume above zero; setting it saves the
	/// preference and sets both volumes to 0.5 or 0 without starting or stopping playback.
	/// </summary>
	public bool EnableMusic {
		get {
			return (AudioThemeSource.volume > 0f && AudioLevelSource.volume > 0f);
		}
		set {
			if (MusicChangedEvent != null) MusicChangedEvent (value);
			Data.PreferenceMusic (value);
			if (value) {
				AudioThemeSource.volume = 0.5f;
				AudioLevelSource.volume = 0.5f;
			} else {
				AudioThemeSource.volume = 0f;
				AudioLevelSource.volume = 0f;
			}
		}
	}

	/// <summary>
	/// Switches between level and theme music, pausing whichever other track is playing; restart
	/// calls Stop on the target source before Play.
	/// </summary>
	public void ToogleSound(bool level, bool restart = false) {
		if (level) {
			if (AudioThemeSource.isPlaying) AudioThemeSource.Pause ();
			if (restart) AudioLevelSource.Stop ();
			AudioLevelSource.Play ();
		} else {
			if (AudioLevelSource.isPlaying) AudioLevelSource.Pause ();
			if (restart) AudioThemeSource.Stop ();
			AudioThemeSource.Play ();
		}
	}

	/// <summary>
	/// Uses the global listener volume, so it mutes every source, music included.
	/// </summary>
	public bool EnableSound {
		get {
			return AudioListener.volume > 0f;
		}
		set {
			AudioListener.volume = value ? 0.7f : 0f;
		}
	}

	/// <summary>
	/// The analytics label records whether the player was alive, whether it was a restart and, with
	/// over, a restart from the beginning; the level play count is stored even when analytics is
	/// absent.
	/// </summary>
	public void UpdatePlayCount (bool restart, bool over = false) {
		if (BELVETRA_Analytics.Instance != null) {
			if (PlayerInput.IsActive ()) {
				BELVETRA_Analytics.Instance.Event ("PLAY", Stage.StagePlane.DNAME, 
				                              restart ? (over?"RESTART_BEGINNING":"RESTART") : "HOME");
			} else {
				BELVETRA_Analytics.Instance.Event ("PLAY", Stage.StagePlane.DNAME, 
				                              restart ? (over?"RESTART_DIE_BEGINNING":"RESTART_DIE"): "HOME");
			}
		}
		SurvivePreference.SetLevelPlayCount (Stage.StagePlane.DNAME);
	}

	private float timeToAuthenticate = float.MaxValue;

	private int __totalPlayCount = 0;
	public void ShowAd () {
		var playCount = SurvivePreference.TotalPlayed;
		__totalPlayCount = PlayerPrefs.GetInt ("@PLAY@", 0) + 1;
		PlayerPrefs.SetInt ("@PLAY@", __totalPlayCount);
		LOGOBJECT.Log ("ShowAd :: played=" + playCount + ", interval=" + AdPlayInterval);
		if (playCount >= 0) {
			SurvivePreference.LastAd = playCount;
			BELVETRA_Admob.Instance.InterestialAd_Show ();
		}
	}

	/// <summary>
	/// Each message method clears only its own channel (0 centre, 1 boss, 2 player, 5 wave), so a
	/// new message replaces the previous one of the same kind.
	/// </summary>
	internal void ShowUpdate(string text) {
		ScoreChangeObject.ClearAll (0);
		ScoreChangeObject sco = ScoreChangeObject.Create (StageCenterObject, StageObject.Instance ().Prefab_ScoreChangeObject, text, 0);
		sco.MaxChange = 0.0f;
	}

	internal void BossUpdate(string text) {
		ScoreChangeObject.ClearAll (1);
		ScoreChangeObject sco = ScoreChangeObject.Create (BossUpdateObject, StageObject.Instance ().Prefab_ScoreChangeObject, text, null, 1);
		sco.MaxChange = 0.0f;
	}

	internal void PlayerUpdate(string text) {
		ScoreChangeObject.ClearAll (2);
		ScoreChangeObject sco = ScoreChangeObject.Create (PlayerUpdateObject, StageObject.Instance ().Prefab_ScoreChangeObject, text, null, 2);
		sco.MaxChange = -1f;
	}

	internal void ShowWave(string text) {
		ScoreChangeObject.ClearAll (5);
		ScoreChangeObject sco = ScoreChangeObject.Create(StageCenterObject, StageObject.Instance().Prefab_ScoreChangeObject, text, Cache.StyleScreenDialog, 5);
		sco.MaxChange = -100f;
	}

	/// <summary>
	/// FindObjectsOfType returns only active objects, so inactive Fire or Fire2 instances are not
	/// ended.
	/// </summary>
	internal void ClearAllFire() {
		Fire[] arrFire = FindObjectsOfType<Fire> ();
		foreach (Fire f in arrFire) {
			f.Done ();
		}
		Fire2[] arrFire2 = FindObjectsOfType<Fire2> ();
		foreach (Fire2 f2 in arrFire2) {
			f2.Done ();
		}
	}

	public int SuperPowerCount = 0;
	[SerializeField]public GameObject SuperPowerPrefab = null;
	/// <summary>
	/// Spawns the super power once when any charge is stored, then drops the count to zero whatever
	/// it was.
	/// </summary>
	internal void SuperPower() {
		if (SuperPowerCount <= 0)
			return;
		Instantiate (SuperPowerPrefab);
		SuperPowerCount = 0;
	}

	// Check if tip heppened first time or not
	private int __missileTipCount = 0;
	private int __superTipCount = 0;
	private int __enemyTipCount = 0;
	private int __controllingTipCount = 0;
	private int __leaderboardTipCount = 0;
	/// <summary>
	/// Loads the per-tip counters and the play counter from PlayerPrefs; until this runs all of
	/// them are 0 and every Tip_ method below shows its tip.
	/// </summary>
	internal void InitTips() {
		__missileTipCount = PlayerPrefs.GetInt ("missile_", 0);
		__superTipCount = PlayerPrefs.GetInt ("super_", 0);
		__enemyTipCount = PlayerPrefs.GetInt ("enemy_near_", 0);
		__controllingTipCount = PlayerPrefs.GetInt ("controlling_", 0);
		__leaderboardTipCount = PlayerPrefs.GetInt ("leaderboard_", 0);
		__totalPlayCount = PlayerPrefs.GetInt ("@PLAY@", 0);
	} 

	public List<GameObject> TipPrefabs = new List<GameObject>();
	private const string TIP_KEY_MISSILE = "missile";
	private const int TIP_INDEX_MISSILE = 0;
	internal void Tip_ShowMissileTip() {
		Debug.Log ("Tip_ShowMissileTip -");
		if (__missileTipCount <= 0) {
			Instantiate (TipPrefabs [TIP_INDEX_MISSILE]);
		}
	}

	private const string TIP_KEY_SUPER = "super";
	private const int TIP_INDEX_SUPER = 1;
	internal void Tip_ShowSuperTip() {
		Debug.Log ("Tip_ShowSuperTip -");
		if (__superTipCount <= 0) {
			Instantiate (TipPrefabs [TIP_INDEX_SUPER]);
		}
	}

	private const string TIP_KEY_ENEMY = "enemy_near";
	private const int TIP_INDEX_ENEMY = 2;
	/// <summary>
	/// Shows while the stored count is at most min, so with the default min of 2 the tip keeps
	/// appearing at counts 0, 1 and 2.
	/// </summary>
	internal void Tip_ShowEnemyTip(int min = 2) {
		Debug.Log ("Tip_ShowEnemyTip -");
		if (__enemyTipCount <= min) {
			Instantiate (TipPrefabs [TIP_INDEX_ENEMY]);
		}
	}

	private const string TIP_KEY_CONTROLLING = "controlling";
	private const int TIP_INDEX_CONTROLLING = 3;
	internal void Tip_ShowControlTip() {
		Debug.Log ("Tip_ShowControlTip -");
		if (__controllingTipCount <= 0) {
			Instantiate (TipPrefabs [TIP_INDEX_CONTROLLING]);
		}
	}

	private const string TIP_KEY_LEADERBOARD = "leaderboard";
	private const int TIP_INDEX_LEADERBOARD = 4;
	private const int LEADERBOARD_TIP_COUNT_FREQ = 8;
	internal void Tip_ShowLeaderboardTip() {
		Debug.Log ("Tip_ShowLeaderboardTip -");
		Debug.Log (__totalPlayCount + " / " + LEADERBOARD_TIP_COUNT_FREQ + " = " + __leaderboardTipCount);
		// Shows once per block of 8 plays; e.g. 17 plays give 17 / 8 = 2, shown while the stored
		// count is 2 or less (2 > 1) and not at 3 (2 > 2 fails).
		if (__totalPlayCount / LEADERBOARD_TIP_COUNT_FREQ > (__leaderboardTipCount - 1)) {
			Instantiate (TipPrefabs [TIP_INDEX_LEADERBOARD]);
		}
	}

	/// <summary>
	/// Takes a point on the right screen edge at a random height between 15% and 85%, converts it
	/// to world space, flattens z to 0 and moves it width units further right so the object starts
	/// just off screen.
	/// </summary>
	public GameObject CreateJustOnEdge(GameObject prefab, float width = 1f) {
		Vector3 pos = Camera.main.ScreenToWorldPoint (new Vector3(Camera.main.pixelWidth, 
			UnityEngine.Random.Range(Camera.main.pixelHeight * 0.15f, Camera.main.pixelHeight * 0.85f), Camera.main.nearClipPlane));
		pos.z = 0;
		pos += new Vector3 (width, 0, 0);
		GameObject go = Instantiate (prefab);
		go.transform.position = pos;
		return go;
	}

	public void CreateCratHealth() {
		CreateJustOnEdge (GO_CratHealth);
	}

	public void CreateCratMissile() {
		CreateJustOnEdge (GO_CratMissile);
	}

	public void CreateCratPower() {
		CreateJustOnEdge (GO_CratPower);
	}

	public void PlayerBotCreate() {
		PlayerBot.Instantiate (GO_BotTop, GO_BotDown);
	}

	public void PlayerBotDestroy() {
		PlayerBot.DestroyBots ();
	}

	/// <summary>
	/// Setter is private, so status changes only inside this class; assigning the current value
	/// raises no event.
	/// </summary>
	public PlayServiceStatus PlayStatus {
		get {
			return playServiceStatus;
		}
		private set {
			if (value != playServiceStatus) {
				playServiceStatus = value;
				if (PlayServiceStatusEvent != null) {
					PlayServiceStatusEvent(playServiceStatus);
				}
			}
		}
	}
	public enum PlayServiceStatus {
		UnInitialized = -1,
		Initialized = 0, // ON BOOT, INITIALIZED
		Trying = 1, // CONNECT BUTTON WAS PRESSED
		Authenticated = 2, // AUTHENTICATION WAS PASSESD
		NotAuthenticated = 3 // AUTHENTICATION WAS FAILED.
	}
	private PlayServiceStatus playServiceStatus = PlayServiceStatus.UnInitialized;

	private bool playServiceGameSaving = false;
	/// <summary>
	/// Opens the Play Games slot picker listing at most 5 saves, with creating a new slot allowed
	/// per create and deleting per delete; the choice arrives in OnSavedGameSelected.
	/// </summary>
	private void ShowSelectUI(string title, bool create, bool delete) {
		LOGOBJECT.Log ("G+ Authenticate Select Saved games");
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ShowSelectSavedGameUI (title, 5, create, delete, OnSavedGameSelected);
	}

	private string currentSavedGameName = null;
	private string saveFileTemp = null;
	/// <summary>
	/// Marks the next opened slot as a save target; with no remembered slot the user picks one,
	/// otherwise the known slot is opened directly.
	/// </summary>
	public void JustSaveData () {
		playServiceGameSaving = true;
		if (currentSavedGameName == null) {
			ShowSelectUI ("Create new or choose an existing slot to save game.", true, false);
		} else {
			OpenSavedGame (currentSavedGameName);
		}
	}

	/// <summary>
	/// A selection or BadInputError both lead to opening a file; a missing or one-character
	/// filename gets a new "s." name built from the current date and time parts joined without
	/// separators.
	/// </summary>
	public void OnSavedGameSelected (GooglePlayGames.BasicApi.SavedGame.SelectUIStatus status, 
	                                 GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) {
		LOGOBJECT.Log ("G+ X = " + status.ToString ());
		if (status == GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.SavedGameSelected || 
			status == GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.BadInputError) {
			LOGOBJECT.Log("X selected game=" + (game != null));
			if (game == null || game.Filename == null || game.Filename.Length <= 1) {
				LOGOBJECT.Log("X selected creating filename.");
				OpenSavedGame ("s." + System.DateTime.Now.Year
				               + System.DateTime.Now.Month
				               + System.DateTime.Now.Day
				               + System.DateTime.Now.Hour
				               + System.DateTime.Now.Minute
				               + System.DateTime.Now.Second
				               + System.DateTime.Now.Millisecond);
			} else {
				LOGOBJECT.Log("X selected filename=" + game.Filename);
				OpenSavedGame (game.Filename);
			}
		} else if (status == GooglePlayGames.BasicApi.SavedGame.SelectUIStatus.UserClosedUI) {
			BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "UI_CLOSED");
			LOGOBJECT.Log ("X select closed.");
		} else {
			BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "SELECT_ERROR");
			LOGOBJECT.Log ("X ERROR = " + status.ToString ());
		}
	}

	/// <summary>
	/// ReadCacheOrNetwork may serve a cached copy, and conflicts are settled by keeping the version
	/// with the longest played time.
	/// </summary>
	private void OpenSavedGame (string filename) {
		LOGOBJECT.Log ("G+ XO f=" + filename);
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.OpenWithAutomaticConflictResolution (filename, 
		                                                     DataSource.ReadCacheOrNetwork, 
		                      ConflictResolutionStrategy.UseLongestPlaytime,
		                                                     OnSavedGameOpened);
	}

	/// <summary>
	/// The shared playServiceGameSaving flag decides whether an opened slot is written or read; it
	/// is cleared before writing so a later open, such as from the picker after sign-in, loads
	/// instead.
	/// </summary>
	public void OnSavedGameOpened(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, 
	                              GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) {
		LOGOBJECT.Log ("G+ XA :" + status);
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			if (playServiceGameSaving) {
				playServiceGameSaving = false;
				SaveGameData(game);
			} else {
				LoadGameData(game);
			}
		} else {
			BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "FAIL_GAME_OPEN");
		}
	}

	/// <summary>
	/// Played time is PlayerData.PlayTime in seconds and the description comes from
	/// saveGameDescriptionText; the bytes from Data.Serialize are committed and the result reaches
	/// OnSavedGameWritten.
	/// </summary>
	private void SaveGameData (GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) {
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder ();
		builder = builder.WithUpdatedPlayedTime (new TimeSpan (0, 0, PlayerData.PlayTime))
			.WithUpdatedDescription (saveGameDescriptionText ());
		byte[] savedData = Data.Serialize ();
		LOGOBJECT.Log ("G+ XW Size=" + savedData.Length);
		LOGOBJECT.Log ("G+ XW Time=" + PlayerData.PlayTime);
		savedGameClient.CommitUpdate (game, builder.Build (), savedData, OnSavedGameWritten);
	}

	private void LoadGameData (GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) {
		// Kept in a field because the read callback receives only the bytes, not the metadata.
		saveFileTemp = game.Filename;
		LOGOBJECT.Log ("G+ XR");
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ReadBinaryData (game, OnSavedGameDataRead);
	}

	public void OnSavedGameDataRead(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, byte[] data) {
		LOGOBJECT.Log ("G+ XR :" + status.ToString());
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			PlayerData offD = null;
			LOGOBJECT.Log ("G+ XR SIZE=" + data.Length);
			// Any exception from Deserialize is swallowed and leaves offD null, which takes the
			// read-error branch below.
			try {
				offD = PlayerData.Deserialize (data);
			} catch {
			}
			if (offD != null) {
				LOGOBJECT.Log ("XR success. " + saveFileTemp);
				// A good read replaces the in-memory data, marks it as not offline, persists it
				// locally and remembers the slot so later saves skip the picker.
				Data = offD;
				Data.Offline = false;
				Data.SaveOffline ();
				currentSavedGameName = saveFileTemp;
				BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "READ_SUCCESS");
			} else {
				LOGOBJECT.Log ("[ERROR] XR error!");
				BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "READ_ERROR");
			}
		} else {
			LOGOBJECT.Log ("[ERROR] XR G+ FAILED!");
			BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "READ_ERROR 2");
		}
	}

	/// <summary>
	/// Remembers the written slot for later saves; the first success also stores the
	/// KEY_SAVED_GAMES_ENABLED marker offline, which ConnectToGooglePlay checks to treat the user
	/// as returning.
	/// </summary>
	public void OnSavedGameWritten(GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus status, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game) {
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			currentSavedGameName = game.Filename;
			LOGOBJECT.Log ("G+ XW [OK] " + currentSavedGameName);
			if (!GameData.Me.Data.ExtraData.ContainsKey(KEY_SAVED_GAMES_ENABLED)) {
				GameData.Me.Data.ExtraData.Add (KEY_SAVED_GAMES_ENABLED, "SAVED");
				Data.SaveOffline();
				LOGOBJECT.Log("play games: create a game.");
				BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "WRITE_SUCCESS_FIRST");
			} else {
				BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "WRITE_SUCCESS");
			}
		} else {
			LOGOBJECT.Log ("G+ XW [ERROR]");
			BELVETRA_Analytics.Instance.Event ("g+", "SAVE_GAME", "WRITE_ERROR");
		}
	}

	/// <summary>
	/// Already signed in only updates the status; sign-in is skipped before gameInitializations has
	/// run and while an attempt is pending, since Trying is set before Authenticate and only
	/// changes in its callback.
	/// </summary>
	public void ConnectToGooglePlay () {
		if (Social.localUser.authenticated) {
			PlayStatus = PlayServiceStatus.Authenticated;
			return;
		}
		if (PlayStatus == PlayServiceStatus.UnInitialized) {
			LOGOBJECT.Log ("Play Service is invalid state! STATE = UnInitialized");
			return;
		}
		if (PlayStatus == PlayServiceStatus.Trying) {
			LOGOBJECT.Log ("Play Service is invalid state! STATE = Trying");
			return;
		}
		PlayStatus = PlayServiceStatus.Trying;
		Social.localUser.Authenticate ((bool sucess) => {
			timeToAuthenticate = float.MaxValue;
			LOGOBJECT.Log ("G+ Result=" + sucess);
			// Offline data is reloaded before the branch, so either outcome starts from the
			// locally stored copy.
			GameData.Me.Data = PlayerData.LoadOffline();
			if (sucess) {
				LOGOBJECT.Clear();
				LOGOBJECT.Log ("G+ SUCCESS");
				BELVETRA_Analytics.Instance.Event ("g+", "AUTHENTICATE", "SUCCESS");
				PlayStatus = PlayServiceStatus.Authenticated;
				// Returning users get the picker; playServiceGameSaving is normally false here, so
				// the chosen slot is loaded into Data.
				if (GameData.Me.Data.ExtraData.ContainsKey(GameData.KEY_SAVED_GAMES_ENABLED)) {
					PlayStatus = GameData.PlayServiceStatus.Authenticated;
						LOGOBJECT.Log ("Old user.");
						ShowSelectUI ("Select a saved game to continue.", true, false);
				} else {
					LOGOBJECT.Log ("NEW CHECK MIGRATION");
					// Without the local marker, the user's existing cloud saves decide the path:
					// none means JustSaveData creates the first slot, otherwise the picker lets
					// them load one.
					PlayGamesPlatform.Instance.SavedGame.FetchAllSavedGames(DataSource.ReadCacheOrNetwork, (status2, saves) => {
						PlayStatus = PlayServiceStatus.Authenticated;
						if (status2 == SavedGameRequestStatus.Success) {
							LOGOBJECT.Log ("FETCH FETCH SUCCESS");
							if (saves == null || saves.Count <= 0) {
								LOGOBJECT.Log ("FETCH NO PREV SAVES");
								currentSavedGameName = null;
								JustSaveData();
							} else {
								LOGOBJECT.Log ("FETCH HAS SAVE GAMES");
								ShowSelectUI("Select a saved game to continue.", true, false);
							}
						} else {
							LOGOBJECT.Log ("FETCH ERROR");
							BELVETRA_Analytics.Instance.Event ("g+", "FETCH", "FAILED_" + status2);
						}
					});
				}
			} else {
				BELVETRA_Analytics.Instance.Event ("g+", "AUTHENTICATE", "FAIL");
				PlayStatus = PlayServiceStatus.NotAuthenticated;
				LOGOBJECT.Log ("G+ FAIL Loading Offline files." + sucess);
				GameData.Me.Data = PlayerData.LoadOffline();
			}
		});
	}

	private string saveGameDescriptionText () {
		// e.g. last unlocked episode 3 and total score 1250.7 give "Episode 3, Score 1250"; the
		// cast truncates the score.
		return string.Format ("Episode {0}, Score {1}", Data.LastUnlockedEpisode (), (int)Data.TotalScore);
	}

	/// <summary>
	/// Snapshot of the run state used to continue a stage from a given step.
	/// </summary>
	public class TryAgainObject {
		public bool tryAgain = false;
		public int step = 0;
		public string stage = string.Empty;
		public float health = 0f;
		public int missile = 0;
		public int power = 0;
		public int superPower = 0;
		public float score = 0f;
		public bool makeEntry = false;

		/// <summary>
		/// Reads the current static score, player health and GameData counters, and marks the
		/// snapshot as available.
		/// </summary>
		internal void Set(string stageName, int step) {
			this.stage = stageName;
			this.step = step;
			this.score = GameData.Score;
			this.health = PlayerInput.Instance.Health;
			this.missile = GameData.Me.MissileCount;
			this.power = GameData.Me.PowerFire;
			this.superPower = GameData.Me.SuperPowerCount;
			this.tryAgain = true;
		}

		/// <summary>
		/// Writes the stored values back; PowerFireChanged runs last so the player reacts to the
		/// restored PowerFire.
		/// </summary>
		internal void Apply() {
			GameData.Me.SuperPowerCount = superPower;
			GameData.Me.MissileCount = missile;
			PlayerInput.Instance.Health = health;
			GameData.Me.PowerFire = power;
			GameData.Score = score;
			PlayerInput.Instance.PowerFireChanged();
		}
	}
}
