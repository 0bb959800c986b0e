/*
 * Drives the title screen: it scales the label fonts, starts game initialization and the Google
 * Play connection, then shows or hides the menu buttons based on the service status that GameData
 * reports through an event. Start subscribes to the status and music events and applies their
 * current values at once, and OnDestroy detaches the same two handlers. Update turns each finished
 * touch into a 2D raycast and acts on the name of the object hit. OnGUI refreshes the score labels
 * from GameData.Me.Data.
 */
using UnityEngine;

public class IntroUi : MonoBehaviour
{
    public GUIText TotalScore;
    public GUIText BestScore;
    public GUIText textCon1;
    public SpriteRenderer btnBackgroundPlay;
    public SpriteRenderer btnBackgroundLeaderBoard;
    public SpriteRenderer btnBackgroundAchievements;
    public SpriteRenderer btnBackgroundConnect;
    public SpriteRenderer btnFeedback;
    public SpriteRenderer btnCredits;
    public GameObject LoadingObject;

    public SpriteRenderer btnMusic;
    public Sprite spriteMusicOn;
    public Sprite spriteMusicOff;

    void Start()
    {
        // Time.timeScale is global and survives scene loads, so it is reset to normal speed here.
        // A leftover 0 would freeze time-based updates in this scene.
        Time.timeScale = 1f;


        // The inspector font size is the input to TextSize and is overwritten with its result.
        // This is safe because Start runs only once per instance.
        TotalScore.fontSize = GameData.Me.TextSize(TotalScore.fontSize);
        BestScore.fontSize = GameData.Me.TextSize(BestScore.fontSize);
        textCon1.fontSize = GameData.Me.TextSize(textCon1.fontSize);


        // Please Note : Google Play In App Products must be initilized first
        GameData.Me.gameInitializations();
        GameData.Me.ConnectToGooglePlay();

        GameData.Me.PlayServiceStatusEvent += GameData_PlayServiceStatusEvent;
        // Applies the current status straight away. This covers a status that ConnectToGooglePlay
        // set before the handler was attached, which the event alone would never report to this
        // object.
        GameData_PlayServiceStatusEvent(GameData.Me.PlayStatus);

        GameData.Me.MusicChangedEvent += OnGameData_MusicChangedEvent;
        // Reads the flag directly for the same reason. Later changes reach the sprite only through
        // the handler subscribed above.
        btnMusic.sprite =   GameData.Me.EnableMusic ? spriteMusicOn : spriteMusicOff;
    }

    void OnGameData_MusicChangedEvent(bool val)
    {
        btnMusic.sprite = val ? spriteMusicOn : spriteMusicOff;
    }

    void OnDestroy()
    {
        GameData.Me.PlayServiceStatusEvent -= GameData_PlayServiceStatusEvent;
        GameData.Me.MusicChangedEvent -= OnGameData_MusicChangedEvent;
    }

    /// <summary>
    /// Picks one of three layouts. Authenticated shows every button. NotAuthenticated hides the
    /// leaderboard and achievements buttons and shows Connect instead. Trying and UnInitialized
    /// show only the loading object and text. Any other status leaves the layout as it is.
    /// </summary>
    void GameData_PlayServiceStatusEvent(GameData.PlayServiceStatus status)
    {
        if (status == GameData.PlayServiceStatus.Authenticated)
        {
            LoadingObject.SetActive(false);
            textCon1.gameObject.SetActive(false);
            btnBackgroundPlay.gameObject.SetActive(true);
            btnBackgroundLeaderBoard.gameObject.SetActive(true);
            btnBackgroundAchievements.gameObject.SetActive(true);

            btnBackgroundConnect.gameObject.SetActive(false);

            // Feedback and Credits sit at y -1.25 and -2.5 here. In the NotAuthenticated branch
            // they move to 0 and -1.25, one 1.25-unit slot higher.
            btnFeedback.transform.position = new Vector3(0, -1.25f, 0);
            btnCredits.transform.position = new Vector3(0, -2.5f, 0);


            btnFeedback.gameObject.SetActive(true);
            btnCredits.gameObject.SetActive(true);
        }
        else if (status == GameData.PlayServiceStatus.NotAuthenticated)
        {
            LoadingObject.SetActive(false);
            textCon1.gameObject.SetActive(false);

            btnBackgroundPlay.gameObject.SetActive(true);
            btnBackgroundLeaderBoard.gameObject.SetActive(false);
            btnBackgroundAchievements.gameObject.SetActive(false);

            btnBackgroundConnect.gameObject.SetActive(true);

            btnFeedback.transform.position = Vector3.zero;
            btnCredits.transform.position = new Vector3(0, -1.25f, 0);

            btnFeedback.gameObject.SetActive(true);
            btnCredits.gameObject.SetActive(true);
        }
        else if (status == GameData.PlayServiceStatus.Trying || status == GameData.PlayServiceStatus.UnInitialized)
        {
            LoadingObject.SetActive(true);
            textCon1.gameObject.SetActive(true);

            btnBackgroundPlay.gameObject.SetActive(false);
            btnBackgroundLeaderBoard.gameObject.SetActive(false);
            btnBackgroundAchievements.gameObject.SetActive(false);

            btnBackgroundConnect.gameObject.SetActive(false);

            // Deactivated objects also disable their colliders, so while loading no button can be
            // hit by the raycast in Update.
            btnFeedback.gameObject.SetActive(false);
            btnCredits.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // Buttons act on release. If several touches end in the same frame, each one is
                // handled separately.
                if (touch.phase == TouchPhase.Ended)
                {
                    // A zero-length ray tests only the world point under the finger against 2D
                    // colliders. This needs a camera tagged MainCamera, or Camera.main has nothing
                    // to return.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
                    if (hit)
                    {
                        // Dispatch uses the scene object names, so renaming a button in the scene
                        // silently stops it from responding.
                        if (hit.transform.gameObject.name == "BtnPlay")
                        {
                            // The scene load is wrapped in the callback handed to HaptickFeedback
                            // together with the touched object, rather than run directly here.
                            HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                () =>
                                {
                                    GameData.Me.LoadLevel("SceneStageInfo", "Loading...");
                                }, true);
                        }
                        else if (hit.transform.gameObject.name == "BtnLeaderBoard")
                        {
                            // The status can change after the layout is chosen. If the player is
                            // not authenticated, a tap starts another connection attempt instead
                            // of opening the UI.
                            if (GameData.Me.PlayStatus == GameData.PlayServiceStatus.Authenticated)
                            {
                                HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                    () => Social.ShowLeaderboardUI(), false);
                            }
                            else
                            {
                                GameData.Me.ConnectToGooglePlay();
                            }
                        }
                        else if (hit.transform.gameObject.name == "BtnAchevment")
                        {
                            if (GameData.Me.PlayStatus == GameData.PlayServiceStatus.Authenticated)
                            {
                                HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                    () => Social.ShowAchievementsUI(), false);
                            }
                            else
                            {
                                GameData.Me.ConnectToGooglePlay();
                            }
                        }
                        else if (hit.transform.gameObject.name == "BtnConnect")
                        {
                            HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                () => GameData.Me.ConnectToGooglePlay(), false);
                        }
                        else if (hit.transform.gameObject.name == "BtnFeedback")
                        {
                            // The analytics instance is checked before use, so the buttons still
                            // work when no instance exists. The event is logged before the
                            // feedback call.
                            if (BELVETRA_Analytics.Instance)
                            {
                                BELVETRA_Analytics.Instance.Event("Browse", "URL", "market://details?id=com.examplestudio.Survive");
                            }
                            HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                () => Application.OpenURL("market://details?id=com.examplestudio.Survive"), false);
                        }
                        else if (hit.transform.gameObject.name == "BtnCredits")
                        {
                            if (BELVETRA_Analytics.Instance)
                            {
                                BELVETRA_Analytics.Instance.Event("Browse", "URL", "Credits");
                            }
                            HaptickFeedback.Feedback(1.5f, 1.3f, 0.2f, hit.transform.gameObject,
                                () => Application.LoadLevel("Credits"), false);
                        }
                        else if (hit.transform.gameObject.name == "BtnMusic")
                        {
                            if (BELVETRA_Analytics.Instance)
                            {
                                // Logs the state the toggle is about to switch to: with music on,
                                // "Off" is recorded.
                                BELVETRA_Analytics.Instance.Event("Settings", "Music", GameData.Me.EnableMusic ? "Off" : "On");
                            }
                            // The callback only flips EnableMusic. The button sprite is not
                            // changed here but in OnGameData_MusicChangedEvent.
                            HaptickFeedback.Feedback(1.8f, 1.5f, 0.2f, hit.transform.gameObject,
                                () => GameData.Me.EnableMusic = !GameData.Me.EnableMusic, false);
                        }

                    }
                }
            }
        }

        // On Android the back button is reported as Escape. GetKey is true on every frame it is
        // held, and Quit ends the app.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame, and the labels are rebuilt on each call. Score
        // changes therefore appear without any event.
        TotalScore.text = "Total " + GameData.Me.Data.TotalScore;
        BestScore.text = "Best " + GameData.Me.Data.BestScore;

    }
}
