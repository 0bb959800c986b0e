/*
 * Runs the in-game touch HUD. Update treats the first touch on the left half of the screen as a
 * steering finger and passes its world-space movement each frame to
 * PlayerInput.InputProxyChangeSpeed. Touches are also raycast against the UI layer for the fire,
 * missile, pause, sound, music and menu buttons; a tap elsewhere can mark an enemy as the missile
 * target. OnGUI polls GameData and PlayerInput every few calls and swaps HUD sprites only when a
 * cached value changed. Pausing sets Time.timeScale to 0 and hides controls through showControla,
 * and the static _me set in Awake lets ResetVals reach the live instance.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class JoystickFree : MonoBehaviour
{
    private Rect _rectScore;
    private GUIStyle _styleScore;
    public GameObject IngameMenu;
    public GameObject DieMenu;
    public float MissileButtonHeight = 115;
    public GUIText TextScore;
    public SpriteRenderer GuiTextureLife;
    public SpriteRenderer GuiTextureFire;
    /// <summary>
    /// Indexed by floor(health fraction × 19), and ResetVals uses entry 19 for full health, so this
    /// needs at least 20 sprites.
    /// </summary>
    public List<Sprite> TextureLifes = new List<Sprite>() { };
    /// <summary>
    /// Indexed directly by GameData.Me.MissileCount, so it needs one more entry than the largest
    /// missile count.
    /// </summary>
    public List<Sprite> TextureMissiles = new List<Sprite>() { };
    /// <summary>
    /// Indexed by PowerFire - 1, so power 1 shows entry 0.
    /// </summary>
    public List<Sprite> TextureFires = new List<Sprite>() { };
    public Sprite spriteSoundOn;
    public Sprite spriteSoundOff;
    public Sprite spriteMusicOn;
    public Sprite spriteMusicOff;
    public Sprite spritePlayOn;
    public Sprite spritePlayOff;
    public SpriteRenderer BtnSound;
    public SpriteRenderer BtnMusic;
    public SpriteRenderer BtnPlay;
    public SpriteRenderer BtnFire;
    public SpriteRenderer BtnMissile;
    public GUIText IngameMenuText;
    public GUIText IngameMenuText2;
    public GUIText DieMenuText;
    public GUIText DieMenuText2;
    public GUIText DieMenuReasonText;
    /// <summary>
    /// -1 means no steering finger; otherwise holds the Unity fingerId of the touch that is
    /// steering.
    /// </summary>
    private int fingerID = -1;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static ResetVals reaches the HUD through it, so
    /// it only works while an instance is alive.
    /// </summary>
    private static JoystickFree _me;
    /// <summary>
    /// Half the screen width in pixels, set in Start; e.g. 1080 px wide gives 540, and only touches
    /// with x below it can start steering.
    /// </summary>
    private int xpos;
    public Transform ArrowObject;
    public Transform ArrowObject2;
    public Transform ArrowObject3;
    public Transform StartPointObject;
    private int ii;
    /// <summary>
    /// World-space movement since the previous frame, handed by ref to PlayerInput.
    /// </summary>
    Vector3 playerInputVector = Vector3.zero;
    private Vector3 touchStart;
    Vector3 touchEnd;
    /// <summary>
    /// Previous steering position, so each showArrow call reports only new movement, not the whole
    /// drag.
    /// </summary>
    private Vector3 touchLast;

    private Sprite sprite;
    private float dist;
    /// <summary>
    /// Reset each Update and set when the steering finger is found, to catch a finger that vanished
    /// from Input without an Ended phase.
    /// </summary>
    private bool isArrowUpdated;


    void Awake()
    {
        _me = this;
    }

    void OnDestroy()
    {
        _me = null;
    }

    void Start()
    {
        // Registers this HUD on GameData so other code can reach it through CurrentJoystick.
        GameData.Me.CurrentJoystick = this;
        ArrowObject.gameObject.SetActive(false);
        ArrowObject2.gameObject.SetActive(false);
        ArrowObject3.gameObject.SetActive(false);
        StartPointObject.gameObject.SetActive(false);
        xpos = (int)(Screen.width * 0.5f);
        // AdLoaded is hooked up only when the ad singleton already exists; otherwise the HUD keeps
        // its default layout.
        if (BELVETRA_Admob.Instance != null)
        {
            LOGOBJECT.Log("AdLoaded callback added...");
            BELVETRA_Admob.Instance.AdLoadcallback = AdLoaded;

        }


        // Font sizes are rescaled through GameData.TextSize; the score starts from 22 while the
        // menu texts start from their own configured sizes.
        TextScore.fontSize = GameData.Me.TextSize(22);
        IngameMenuText.fontSize = GameData.Me.TextSize(IngameMenuText.fontSize);
        IngameMenuText2.fontSize = GameData.Me.TextSize(IngameMenuText2.fontSize);
        DieMenuText.fontSize = GameData.Me.TextSize(DieMenuText.fontSize);
        DieMenuText2.fontSize = GameData.Me.TextSize(DieMenuText2.fontSize);
        DieMenuReasonText.fontSize = GameData.Me.TextSize(DieMenuReasonText.fontSize);

    }
    /// <summary>
    /// Fakes a banner appearing after 1 second and going away 3 seconds later; WaitForSeconds uses
    /// scaled time, so it stalls while timeScale is 0.
    /// </summary>
    IEnumerator simulateAd()
    {
        yield return new WaitForSeconds(1);
        AdLoaded(true);
        yield return new WaitForSeconds(3);
        AdLoaded(false);
    }
    /// <summary>
    /// Success moves the score, life bar and pause button down by 100 px on screens at least 1280
    /// wide, else 60 px. The offset is a screen-height fraction for the GUIText and ×10 for the
    /// sprites: at 720×1280, yPos = 60/1280 = 0.046875, so score y = 0.923 and life y = 4.62 -
    /// 0.469 = 4.151. Failure restores the fixed defaults.
    /// </summary>
    public void AdLoaded(bool success)
    {
        LOGOBJECT.Log("AdLoaded callback...");
        if (success)
        {
            LOGOBJECT.Log("AdLoaded callback... success");
            float yPos = Screen.width >= 1280 ? 100f : 60f;
            yPos = yPos / Screen.height;
            TextScore.transform.position = new Vector3(TextScore.transform.position.x, (0.97f) - yPos, 0);
            yPos *= 10;
            GuiTextureLife.transform.position = new Vector3(GuiTextureLife.transform.position.x, (4.62f) - yPos, 0);
            BtnPlay.transform.position = new Vector3(BtnPlay.transform.position.x, (4.54f) - yPos, 0);

            LOGOBJECT.Log("AD :yPos = " + yPos + ", " + BtnPlay.transform.position);
        }
        else
        {
            LOGOBJECT.Log("AdLoaded callback... failed");
            TextScore.transform.position = new Vector3(TextScore.transform.position.x, 0.97f, 0);
            GuiTextureLife.transform.position = new Vector3(GuiTextureLife.transform.position.x, (4.62f), 0);
            BtnPlay.transform.position = new Vector3(BtnPlay.transform.position.x, (4.54f), 0);
        }
    }

    /// <summary>
    /// Sends the delta between this frame's touch and the last one, e.g. (1,2) to (1.3,2) gives
    /// (0.3,0,0), and then advances touchLast so the next call starts from here.
    /// </summary>
    private void showArrow()
    {
        playerInputVector = touchEnd - touchLast;
        PlayerInput.InputProxyChangeSpeed(ref playerInputVector);
        touchLast = touchEnd;

    }
    /// <summary>
    /// Seeds touchLast with the touch-down point, so the first Moved delta is measured from where
    /// the finger landed.
    /// </summary>
    private void arrowStart()
    {
        touchLast = touchStart;

    }

    /// <summary>
    /// Freeing fingerID lets the next Update pick up a new steering finger from the left half.
    /// </summary>
    private void arrowEnd()
    {

        fingerID = -1;

    }


    /// <summary>
    /// A zero-direction Raycast acts as a point test at the touch's world position. Fire and
    /// missile react only while unpaused and on Ended. The other Ended buttons follow, and Restart,
    /// StartOver and Home are checked on any phase. A touch that hits no UI can mark an enemy.
    /// </summary>
    private void checkForButtunClicks(ref Touch touch)
    {
        // Only test collisions against the 'UI' layer
        int layerMask = LayerMask.GetMask("UI");

        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero, float.MaxValue, layerMask);

        if (hit)
        {

            if (Time.timeScale != 0)
            {

                // The return stops a fire or missile tap from falling through to the menu checks
                // below.
                if (touch.phase == TouchPhase.Ended && hit.transform.gameObject.name == "BtnFire")
                {

                    GameData.Me.SuperPower();

                    return;

                }
                else if (touch.phase == TouchPhase.Ended && hit.transform.gameObject.name == "BtnMissile")
                {

                    PlayerInput.InputProxyMissile();

                    return;

                }

            }

            if (touch.phase == TouchPhase.Ended)
            {
                if (hit.transform.gameObject.name == "BtnSound")
                {

                    // The flag and the icon flip together inside the feedback callback, so the
                    // icon matches EnableSound once it has run.
                    HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                    {
                    if (GameData.Me.EnableSound)
                        {

                            GameData.Me.EnableSound = false;
                            hit.transform.GetComponent<SpriteRenderer>().sprite = spriteSoundOff;

                        }
                        else
                        {

                            GameData.Me.EnableSound = true;
                            hit.transform.GetComponent<SpriteRenderer>().sprite = spriteSoundOn;
                        }
                    }, false);

                }
                else if (hit.transform.gameObject.name == "BtnMusic")
                {

                    HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                    {
                        if (GameData.Me.EnableMusic)
                        {

                            GameData.Me.EnableMusic = false;
                            hit.transform.GetComponent<SpriteRenderer>().sprite = spriteMusicOff;

                        }
                        else
                        {

                            GameData.Me.EnableMusic = true;
                            hit.transform.GetComponent<SpriteRenderer>().sprite = spriteMusicOn;
                        }
                    }, false);

                }
                else if (hit.transform.gameObject.name == "BtnPlay")
                {  // Pause

                    GameData.Me.ClickSound();

                    // Pauses only when running at 1 or at GAME_SPEED, so a tap while already
                    // paused does nothing here.
                    if (Time.timeScale == 1f || Time.timeScale == GameData.GAME_SPEED)
                    {

                        Time.timeScale = 0;
                        ShowPauseMenu();


                    }

                }
                else if (hit.transform.gameObject.name == "BtnLeaderboard")
                {
                    HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                    {
                        Social.ShowLeaderboardUI();
                    }, false);

                }
                else if (hit.transform.gameObject.name == "BtnMenuPlay")
                { // Pause Resume 1

                    // While the player is active, this button pauses and opens the menu if the
                    // game is running and resumes it if paused. Otherwise it clears super power
                    // and goes to SceneStageInfo.
                    if (PlayerInput.IsActive())
                    {

                        if (Time.timeScale == 1f || Time.timeScale == GameData.GAME_SPEED)
                        {

                            Time.timeScale = 0;
                            IngameMenu.SetActive(true);


                            // Looked up after the menu is activated because GameObject.Find only
                            // returns active objects; the icons are refreshed from GameData.
                            GameObject btnMusic = GameObject.Find("BtnMusic");
                            btnMusic.GetComponent<SpriteRenderer>().sprite = GameData.Me.EnableMusic ? spriteMusicOn : spriteMusicOff;

                            GameObject btnSound = GameObject.Find("BtnSound");
                            btnSound.GetComponent<SpriteRenderer>().sprite = GameData.Me.EnableSound ? spriteSoundOn : spriteSoundOff;
                            	
                        }
                        else
                        {
                            HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                            {
                                Time.timeScale = GameData.GAME_SPEED;
                                IngameMenu.SetActive(false);
                                GameData.Me.ToogleSound(true, false);
                                showControla(true);
                            }, false);

                        }

                    }
                    else
                    {

                        GameData.Me.SuperPowerCount = 0;
                        Application.LoadLevel("SceneStageInfo");
                        GameData.Me.ToogleSound(false, true);
                    }

                    // Ends handling so that an Ended tap on this button is not also tested against
                    // the restart and home buttons.
                    return;

                }
            }

            // Reloads the current stage by its DNAME. Stage play time is added to
            // PlayerData.PlayTime only while the player is active. timeScale is restored before
            // loading because it persists across scene loads.
            if (hit.transform.gameObject.name == "BtnMenuRestart")
            {
                HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                {
                    GameData.Me.UpdatePlayCount(true, false);
                    if (PlayerInput.IsActive())
                    {
                        LOGOBJECT.Clear();
                        LOGOBJECT.Log("## " + PlayerData.PlayTime + " | " + GameData.Me.Stage.PlayTime);
                        PlayerData.PlayTime += GameData.Me.Stage.PlayTime;
                        LOGOBJECT.Log("## " + PlayerData.PlayTime);
                    }
                    GameData.Me.ShowAd();
                    Time.timeScale = GameData.GAME_SPEED;
                    GameData.Me.AudioLevelSource.Stop();
                    GameData.Me.SuperPowerCount = 0;
                    Application.LoadLevel(GameData.Me.Stage.StagePlane.DNAME);
                }, true);


            }
            else if (hit.transform.gameObject.name == "BtnMenuStartOver")
            {
                HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                {
                    GameData.Me.UpdatePlayCount(true, true);
                    if (PlayerInput.IsActive())
                    {
                        LOGOBJECT.Clear();
                        LOGOBJECT.Log("## " + PlayerData.PlayTime + " | " + GameData.Me.Stage.PlayTime);
                        PlayerData.PlayTime += GameData.Me.Stage.PlayTime;
                        LOGOBJECT.Log("## " + PlayerData.PlayTime);
                    }
                    GameData.Me.ShowAd();
                    GameData.tryAgain.Set(string.Empty, 0);
                    Time.timeScale = GameData.GAME_SPEED;
                    GameData.Me.AudioLevelSource.Stop();
                    GameData.Me.SuperPowerCount = 0;

                    Application.LoadLevel(GameData.Me.Stage.StagePlane.DNAME);

                }, true);


            }
            else if (hit.transform.gameObject.name == "BtnMenuHome")
            { // Exit Game

                // Cleared at once, before the feedback callback runs.
                GameData.tryAgain.tryAgain = false;
                HaptickFeedback.Feedback(hit.transform.localScale.x, hit.transform.localScale.x * 0.85f, 0.2f, hit.transform.gameObject, () =>
                {
                    if (!PlayerInput.IsActive())
                    {

                        GameData.Me.UpdatePlayCount(false, false);

                    }
                    GameData.Me.ShowAd();
                    Time.timeScale = GameData.GAME_SPEED;
                    GameData.Me.ToogleSound(false, true);
                    GameData.Me.SuperPowerCount = 0;
                    Application.LoadLevel("Intro");
                }, false);


            }

        }
        else if (touch.phase == TouchPhase.Ended && Time.timeScale > 0.1f)
        {
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero, float.MaxValue);
            if (hit && hit.transform.gameObject.tag.Equals(CommonTags.ENEMY))
            {
                EnemyControl ctrl = hit.transform.gameObject.GetComponent<EnemyControl>();
                if (ctrl != null)
                {
                    EnemyControl.MarkedEnemy = ctrl.gameObject;
                    // Every missile already in flight is retargeted; missiles created later take
                    // MarkedEnemy in their Start when given no target.
                    MessileBase[] msl = FindObjectsOfType<MessileBase>();
                    foreach (MessileBase m in msl)
                    {
                        m.Target = EnemyControl.MarkedEnemy;
                    }
                }
            }
        }

    }
    private void Update()
    {


        // Steering branch: follows the claimed finger and sends every other touch to button
        // handling.
        if (fingerID >= 0)
        {
            isArrowUpdated = false;
            for (ii = 0; ii < Input.touchCount; ++ii)
            {
                Touch touch = Input.GetTouch(ii);
                if (touch.fingerId == fingerID)
                {
                    isArrowUpdated = true;
                    touchEnd = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
                    touchEnd.z = 0;
                    if (touch.phase == TouchPhase.Moved)
                    {
                        //*** Finger is moving ***//
                        showArrow();
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        arrowEnd();
                        // A lifted steering finger is also checked as a tap, so lifting it over a
                        // button still presses that button.
                        checkForButtunClicks(ref touch);
                    }
                    else if (touch.phase == TouchPhase.Canceled)
                    {
                        arrowEnd();
                    }
                    else if (touch.phase == TouchPhase.Stationary)
                    {
                        //*** Finger is held still ***//
                        showArrow();
                    }
                }
                else
                {
                    checkForButtunClicks(ref touch);
                }
            }
            // The finger is gone without Ended or Canceled, so steering is released.
            if (!isArrowUpdated)
            {
                arrowEnd();
            }
        }
        else
        {
            // No steering finger yet: any touch left of xpos claims it. With several such touches
            // in one frame the last one wins, because fingerID is overwritten. Every touch is also
            // checked for buttons.
            for (ii = 0; ii < Input.touchCount; ++ii)
            {
                Touch touch = Input.GetTouch(ii);
                if (touch.position.x < xpos)
                {
                    fingerID = touch.fingerId;
                    touchStart = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y));
                    touchStart.z = 0;
                    arrowStart();

                }
                checkForButtunClicks(ref touch);
            }

        }
        // The Android back key leaves for Intro when already paused, and otherwise pauses.
        if (Input.GetKeyDown(KeyCode.Escape) && Application.platform == RuntimePlatform.Android)
        {

            if (Time.timeScale == 0)
            {
                GameData.Me.ToogleSound(false, true);
                GameData.Me.SuperPowerCount = 0;
                Application.LoadLevel("Intro");
            }
            else
            {

                Time.timeScale = 0;
                ShowPauseMenu();
            }

        }

    }

    /// <summary>
    /// Sets power, missiles and health and syncs the cached last* values, so the next OnGUI sees no
    /// change and replays no animation. E.g. power 2 shows TextureFires[1] and missile 3 shows
    /// TextureMissiles[3]. Setting wasReset enables the "Start" animations on later changes.
    /// </summary>
    public static void ResetVals(int health, int missile, int power)
    {
        GameData.Me.PowerFire = power;
        _me.GuiTextureFire.sprite = _me.TextureFires[GameData.Me.PowerFire - 1];
        _me.lastFirePower = power;
        GameData.Me.MissileCount = missile;
        _me.lastMissile = missile;
        _me.BtnMissile.sprite = _me.TextureMissiles[GameData.Me.MissileCount];
        _me.lastHealth = health;
        PlayerInput.Instance.Health = health;
        PlayerInput.Instance.HealthInitial = health;
        _me.GuiTextureLife.sprite = _me.TextureLifes[19];
        _me.wasReset = true;
    }
    /// <summary>
    /// OnGUI can run several times per frame. Starting at -1, the test passes and frameCount
    /// becomes 3, then fails for values 3, 2, 1 and 0, so the HUD refresh runs once every five
    /// OnGUI calls.
    /// </summary>
    int frameCount = -1;
    private float lastScore = -1;
    int lastFirePower = 1;
    private float lastHealth = 10;
    void OnGUI()
    {
        if (frameCount-- < 0 && _showControls)
        {
            frameCount = 3;

            if (lastScore != GameData.Score)
            {
                // Lerp by 0.5 closes half the gap to the larger size per refresh while the score
                // changes, e.g. 16 toward 26 gives 21 then 23. Otherwise the size eases back
                // toward the small size by 20% per refresh.
                TextScore.fontSize = (int)Mathf.Lerp(TextScore.fontSize, GameData.Me.TextSize(26), 0.5f);
            }
            else
            {
                TextScore.fontSize = (int)Mathf.Lerp(TextScore.fontSize, GameData.Me.TextSize(16), 0.2f);
            }

            TextScore.text = ((int)GameData.Score).ToString();
            if (lastFirePower != GameData.Me.PowerFire)
            {
                GuiTextureFire.sprite = TextureFires[GameData.Me.PowerFire - 1];
                lastFirePower = GameData.Me.PowerFire;
                if (wasReset)
                {
                    GuiTextureFire.GetComponent<Animator>().Play("Start");
                }
            }

            if (lastHealth != PlayerInput.Instance.Health)
            {
                // Health fraction times 19, floored: 5 of 10 gives 9.5 and so index 9, and full
                // health gives 19.
                GuiTextureLife.sprite = TextureLifes[(int)Mathf.Floor(PlayerInput.Instance.Health / PlayerInput.Instance.HealthInitial * 19f)];
                lastHealth = PlayerInput.Instance.Health;
                if (wasReset)
                {
                    GuiTextureLife.GetComponent<Animator>().Play("Start");
                }
            }
            // Stored after the font choice, so the score only counts as changed in the refresh
            // where it moved.
            lastScore = GameData.Score;

            if (lastMissile != GameData.Me.MissileCount)
            {
                if (wasReset)
                {
                    BtnMissile.GetComponent<Animator>().Play("Start");
                }
                BtnMissile.sprite = TextureMissiles[GameData.Me.MissileCount];
                lastMissile = GameData.Me.MissileCount;
            }
            // The fire button is shown only while super power is above 0, and the "Super
            // Available!" notice is posted whenever the count changes to a positive value.
            if (lastSuperPower != GameData.Me.SuperPowerCount)
            {
                lastSuperPower = GameData.Me.SuperPowerCount;
                BtnFire.gameObject.SetActive(lastSuperPower > 0);
                if (lastSuperPower > 0)
                {
                    GameData.Me.ShowUpdate("Super Available!");
                }
            }

        }


    }

    /// <summary>
    /// Plays the "Empty" animation when the missile button has an Animator, and the AudioSource on
    /// this object.
    /// </summary>
    public void ShowAnima_MissileEmpty()
    {
        if (BtnMissile == null)
        {
            return;
        }
        Animator animator = BtnMissile.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("Empty");
        }

        GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// A stored best equal to the score still shows "High score yet!", because the best is shown
    /// only when strictly greater. The try-again button shows only when tryAgain names this stage
    /// with step above 0, and Find can see it because DieMenu is activated first.
    /// </summary>
    public void ShowDieMenu()
    {
        GameData.Me.ToogleSound(false, true);
        DieMenuText.text = string.Format("Score {0}", (int)GameData.Score);
        int hiScore = GameData.Me.Data.ScoreLevel(GameData.Me.Stage.StagePlane.DNAME);
        if (hiScore > GameData.Score)
        {
            DieMenuText2.text = string.Format("Your best {0}", GameData.Me.Data.ScoreLevel(GameData.Me.Stage.StagePlane.DNAME));
        }
        else
        {
            DieMenuText2.text = "High score yet!";
        }
        DieMenuReasonText.text = GameData.Me.Stage.StagePlane.DieReason;
        DieMenu.SetActive(true);
        showControla(false);
        GameObject btnTryAgain = GameObject.Find("BtnMenuStartOver");
        if (btnTryAgain != null)
        {
            if (GameData.tryAgain.stage.Equals(GameData.Me.Stage.StagePlane.DNAME) && GameData.tryAgain.step > 0)
            {
                btnTryAgain.SetActive(true);
            }
            else
            {
                btnTryAgain.SetActive(false);
            }
        }

        GameData.Me.ShowAd();

    }

    /// <summary>
    /// Same texts and try-again rule as the die menu, without the reason or an ad; callers set
    /// timeScale to 0 themselves.
    /// </summary>
    public void ShowPauseMenu()
    {
        GameData.Me.ToogleSound(false, true);
        IngameMenuText.text = string.Empty;
        IngameMenuText.text = string.Format("Score {0}", (int)GameData.Score);
        int hiScore = GameData.Me.Data.ScoreLevel(GameData.Me.Stage.StagePlane.DNAME);
        if (hiScore > GameData.Score)
        {
            IngameMenuText2.text = string.Format("Your best {0}", GameData.Me.Data.ScoreLevel(GameData.Me.Stage.StagePlane.DNAME));
        }
        else
        {
            IngameMenuText2.text = "High score yet!";
        }
        IngameMenu.SetActive(true);
        showControla(false);
        GameObject btnTryAgain = GameObject.Find("BtnMenuStartOver");
        if (btnTryAgain != null)
        {
            if (GameData.tryAgain.stage.Equals(GameData.Me.Stage.StagePlane.DNAME) && GameData.tryAgain.step > 0)
            {
                btnTryAgain.SetActive(true);
            }
            else
            {
                btnTryAgain.SetActive(false);
            }
        }
    }
    private int lastMissile;
    private bool wasReset;
    private int lastSuperPower;
    /// <summary>
    /// Starts true; showControla acts only on a real change, and OnGUI skips its refresh while this
    /// is false.
    /// </summary>
    private bool _showControls = true;

    private void showControla(bool show)
    {
        if (_showControls != show)
        {
            _showControls = show;
            GuiTextureFire.gameObject.SetActive(_showControls);
            GuiTextureLife.gameObject.SetActive(_showControls);
            BtnMissile.gameObject.SetActive(_showControls);
            // The fire button stays hidden while there is no super power, even when the controls
            // are shown.
            BtnFire.gameObject.SetActive(GameData.Me.SuperPowerCount > 0 ? _showControls : false);
            BtnPlay.gameObject.SetActive(_showControls);
            TextScore.gameObject.SetActive(_showControls);
        }
    }

    /// <summary>
    /// Closes both menus, restores GAME_SPEED and sound, and shows the controls again.
    /// </summary>
    internal void ResumeGame()
    {
        IngameMenu.SetActive(false);
        DieMenu.SetActive(false);
        Time.timeScale = GameData.GAME_SPEED;
        IngameMenu.SetActive(false);
        GameData.Me.ToogleSound(true, false);
        showControla(true);
    }

    /// <summary>
    /// Freezes time and hides the controls without opening any menu.
    /// </summary>
    internal void PauseGame()
    {
        IngameMenu.SetActive(false);
        DieMenu.SetActive(false);
        Time.timeScale = 0;
        GameData.Me.ToogleSound(false, false);
        showControla(false);
    }
}
