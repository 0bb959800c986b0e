/*
 * Tip popup that pauses the game when it appears and counts how often this tip was shown, under
 * tip_name plus an underscore in PlayerPrefs. If no joystick exists or the time scale is neither 1
 * nor GAME_SPEED, it destroys itself without pausing. Any exception from the analytics event is
 * swallowed. ResumeGame unpauses and removes the popup.
 */
using UnityEngine;

public class TipController : MonoBehaviour {

    private JoystickFree joystick;
    public string tip_name = "tip_missile";
    void Start()
    {
        joystick = FindObjectOfType<JoystickFree>();
        
        if (joystick != null && (Time.timeScale == 1.0f || Time.timeScale == GameData.GAME_SPEED))
        {
            joystick.PauseGame();
            int val = PlayerPrefs.GetInt(tip_name + "_", 0);
            val++;
            PlayerPrefs.SetInt(tip_name + "_", val);
            try
            {
                if (BELVETRA_Analytics.Instance != null)
                    BELVETRA_Analytics.Instance.Event("HOUSE_KEEPING", tip_name, GameData.Me.Stage.StagePlane.DNAME);
            }
            catch (System.Exception)
            {
            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void ResumeGame()
    {
        Debug.Log("EVENT  RESUMING GAME");
        GameData.Me.ClickSound();

        if (joystick != null)
        {
            joystick.ResumeGame();
        }

        Destroy(this.gameObject);
    }

    public void GotoLeadeboard()
    {
        Debug.Log("#### Leaderboard");
        GameData.Me.ClickSound();
        Social.ShowLeaderboardUI();
    }
}
