/*
 * Static store for scores and play counts kept in PlayerPrefs. Global values use fixed keys;
 * per-level values use the key prefix followed directly by the level name, so each level name gets
 * its own counters. Missing keys read as 0. SetLevelScore is the single entry point after a run:
 * it updates the total, last, level high and global high scores, sets the two new-high flags, then
 * bumps the play counts.
 */
using UnityEngine;

public class SurvivePreference {
	private static readonly string HIGHSCORE = "HIGHSCORE";
	private static readonly string LASTSCORE = "LASTSCORE";
	private static readonly string TOTALSCORE = "TOTALSCORE";
	private static readonly string LAST_AD = "LAST_AD";
	private static readonly string INSTALLED_ON = "INSTALLED_ON";
	private static readonly string TOTAL_PLAYED = "TOTAL_PLAYED";
    private static readonly string LEVEL_HIGH_SCORE = "LEVEL_HIGH_SCORE";
    private static readonly string LEVEL_TOTAL_PLAYED = "LEVEL_PLAYED";
	
	
	/// <summary>
	/// Set by every SetLevelScore call, so each flag describes only the latest score.
	/// </summary>
	public static bool IsNewHighScore = false;
    public static bool IsNewHighLevelScore = false;
    /// <summary>
    /// Only flushes PlayerPrefs to storage; it creates no keys.
    /// </summary>
    public static void Init()
    {
        PlayerPrefs.Save();
    }

    public static int TotalScore
    {
        get
        {
            return PlayerPrefs.GetInt(TOTALSCORE, 0);
        }
    }
	


	public static int LastScore
    {
        get
        {
			return PlayerPrefs.GetInt(LASTSCORE, 0);
        }
    }

    public static int HighScore
    {
        get
        {
			return PlayerPrefs.GetInt(HIGHSCORE, 0);
        }
    }

    public static int GetLevelHighScore(string level)
    {
        return PlayerPrefs.GetInt(LEVEL_HIGH_SCORE + level, 0);
    }
	
	public static int GetLevelPlayed(string level)
    {
        return PlayerPrefs.GetInt(LEVEL_TOTAL_PLAYED + level, 0);
    }
	
	public static int TotalPlayed
    {
        get
        {
			return PlayerPrefs.GetInt(TOTAL_PLAYED, 0);
        }
    }
	
	public static int LastAd
    {
        get
        {
			return PlayerPrefs.GetInt(LAST_AD, 0);
        }
        set
        {
			Debug.Log ("Update LastAd=" + value);
			PlayerPrefs.SetInt(LAST_AD, value);
        }
    }

    public static void SetLevelScore(string level, int score)
    {
		string levelKey = LEVEL_HIGH_SCORE + level;
		PlayerPrefs.SetInt(TOTALSCORE, PlayerPrefs.GetInt(TOTALSCORE, 0) + score);
		PlayerPrefs.SetInt(LASTSCORE, score);
		
		// A high score needs a strict increase: with a stored 500, a score of 500 is not new, and
		// since missing keys read 0 a score of 0 never is.
		if (PlayerPrefs.GetInt(levelKey, 0) < score)
        {
			PlayerPrefs.SetInt(LEVEL_HIGH_SCORE + level, score);
            IsNewHighLevelScore = true;
        }
		else
		{
			IsNewHighLevelScore = false;
		}
		
        if (PlayerPrefs.GetInt(HIGHSCORE, 0) < score)
        {
			PlayerPrefs.SetInt(HIGHSCORE, score);
            IsNewHighScore = true;
        }
		else
		{
			IsNewHighScore = false;
		}
		
		SetLevelPlayCount (level);
    }

    /// <summary>
    /// Adds one to this level's count and one to the overall count.
    /// </summary>
    public static void SetLevelPlayCount(string level)
    {
		string levelKey = LEVEL_TOTAL_PLAYED + level;
		PlayerPrefs.SetInt(levelKey, PlayerPrefs.GetInt(levelKey, 0) + 1);
		PlayerPrefs.SetInt(TOTAL_PLAYED, PlayerPrefs.GetInt(TOTAL_PLAYED, 0) + 1);
    }
}
