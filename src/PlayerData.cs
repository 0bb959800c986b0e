/*
 * Keeps one player's progress: total, best and last scores, the best score per level, achievement
 * values, and a string map of extra flags. It persists two ways. SaveOffline and LoadOffline write
 * and read it field by field in PlayerPrefs. Serialize and Deserialize turn it into
 * BinaryFormatter bytes or base64, with a binder limiting which types are read back. The static
 * Save writes PlayerPrefs first and then, if the local user is signed in, calls
 * GameData.Me.JustSaveData.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
	
	/* 
	 * to kepeep out out of use PlayerPreference
	 * StageBestScores
	 * Achievments
	 * FirstPlayed
	 * LastPlayed
	 * TotalScore
	 * BestScore
	 * LastScore
	 * */


	private DateTime FirstPlayed = DateTime.Now;
	/// <summary>
	/// Restamped by Serialize, so the bytes always carry the time of that call.
	/// </summary>
	private DateTime LastUpdated = DateTime.Now;
	public DateTime LastPlayed = DateTime.Now;
	public Int64 TotalScore;
	public Int64 BestScore;
	public Int64 LastScore;
	
	public bool Offline = true;
	
	public Dictionary<string, Int64> StageBestScores = new Dictionary<string, long>();
	public Dictionary<string, Int64> Achievments = new Dictionary<string, Int64>();
	/// <summary>
	/// Holds level unlock flags under "uL" plus the level name, plus "PlayTime" and "PrefMusic".
	/// </summary>
	public Dictionary<string, string> ExtraData = new Dictionary<string, string>();
	
	
	/// <summary>
	/// episode_1 is always unlocked. For any other level, a missing key or a value bool.TryParse
	/// rejects counts as locked.
	/// </summary>
	public bool IsLevelUnlocked(string level)
	{
		if (level == "episode_1")
			return true;
		
		string key = "uL" +level;
		
		string value = Boolean.FalseString;
		if (ExtraData.ContainsKey(key))
			value = ExtraData[key];
		
		bool res = false;
		if (bool.TryParse(value, out res))
			return res;
		
		return false;
	}
	
	
	/// <summary>
	/// bool.ToString writes "True" or "False", which IsLevelUnlocked reads back through
	/// bool.TryParse.
	/// </summary>
	public void SetLevelUnlocked(string level, bool unlocked)
	{
		string key = "uL" +level;
		if (ExtraData.ContainsKey(key))
			ExtraData[key] = unlocked.ToString();
		else
			ExtraData.Add(key, unlocked.ToString());
				
	}
	
	/// <summary>
	/// Scans down from episode_6 to episode_2 and returns the first unlocked one. It does not
	/// require earlier episodes to be unlocked. Example: only episode_3 unlocked gives 3; none
	/// unlocked gives 1.
	/// </summary>
	public int LastUnlockedEpisode()
	{
		int res = 6;
		while (res > 1 && !IsLevelUnlocked("episode_" + res))
			res--;
		
		return res;
	}
	
	/// <summary>
	/// Local totals and per-level bests update on every call. Leaderboard reports, achievement
	/// checks and analytics run only when signed in.
	/// </summary>
	public void SetScore(string level, Int64 score)
	{
		LOGOBJECT.Log("SetScore... start");
		
		TotalScore += score;
		LastScore = score;
		LastPlayed = DateTime.Now;
		
		if (score > BestScore)
			BestScore = score;
		
		if (!StageBestScores.ContainsKey(level))
			StageBestScores.Add(level, score);
		else if (StageBestScores[level] < score)
			StageBestScores[level] = score;
		
		LOGOBJECT.Log("SetScore... isAuthenticated..." + level + ", " + Social.localUser.authenticated);
		if (Social.localUser.authenticated)
		{
			Debug.Log("Going to ReportScore success for  " + level + " : " + score);
			// Both reports complete asynchronously, and their callbacks only log. The level must
			// be a LeaderBoard key, or this lookup throws before either report is sent.
			Social.ReportScore(score, PlayServiceConstants.Instance.LeaderBoard[level],(bool success) => {
				Debug.Log("ReportScore success for  " + level + " : "  + success);
			});
			Social.ReportScore(score, PlayServiceConstants.Instance.LeaderBoard["alltime"],(bool success) => {
				Debug.Log("ReportScore success for  alltime : " + success);
			});
			
			LOGOBJECT.Log("Calling calculate Achievements");
			//check the totoal score with achievements.
			GameData.Me.CalculateAchievements(true);
			
			BELVETRA_Analytics.Instance.Event("SCORE", level, score.ToString());
		}
		
		LOGOBJECT.Log("Reporting score Done");	
	}
	
	
	
	/// <summary>
	/// Narrows the stored Int64 to int, so a score beyond int range wraps. A level with no entry
	/// returns 0.
	/// </summary>
	public int ScoreLevel(string level)
	{
		if (StageBestScores.ContainsKey(level))
			return (int)StageBestScores[level];
		
		return 0;
	}
	

    public static PlayerData Current;
	
	/// <summary>
	/// Accepts PlayerData by its full name. For mscorlib System.Collections.Generic types it
	/// returns null, which leaves the formatter to resolve them by default. Any other type name
	/// aborts deserialization with SerializationException.
	/// </summary>
	private sealed class PlayerDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(PlayerData).FullName)
				return typeof(PlayerData);
			if (assemblyName != null && assemblyName.StartsWith("mscorlib") && typeName != null && typeName.StartsWith("System.Collections.Generic."))
				return null;
			throw new SerializationException("Unexpected type in player data: " + typeName);
		}
	}
		
	public byte[] Serialize()
	{
		BinaryFormatter formatter = new BinaryFormatter();
		using (MemoryStream m = new MemoryStream())
		{
			LastUpdated = DateTime.Now;
			formatter.Serialize(m, this);
			return m.ToArray();
		}
	}
	
	public string SerializeToString(){
		return Convert.ToBase64String(Serialize());
	}
	
	/// <summary>
	/// Binder exceptions and malformed data propagate to the caller. The string overload also
	/// throws FormatException on invalid base64.
	/// </summary>
	public static PlayerData Deserialize(byte[] data)
	{
		BinaryFormatter formatter = new BinaryFormatter();
		formatter.Binder = new PlayerDataBinder();
		using (MemoryStream m = new MemoryStream(data) )
		{
			return (PlayerData)formatter.Deserialize(m);
		}
	}
	
	public static PlayerData Deserialize(string data)
	{
		return Deserialize(Convert.FromBase64String(data));
	}
	
	/// <summary>
	/// Reads entries 0 to count-1 of each map, so entries left from an earlier, longer save are
	/// ignored. Scores come back through GetInt and so are limited to int range. Missing keys
	/// default to an empty string, and several of them collapse into one "" entry.
	/// </summary>
	public static PlayerData LoadOffline(){
		PlayerData res = new PlayerData();
		
		//load Dictionary StageBestScores;
		string key;
		Int64 value;
		int count = PlayerPrefs.GetInt("StageBestScoresCount", 0);		
		for (int i = 0; i < count; i++) {
			key = PlayerPrefs.GetString("StageBestScores_key_" + i, string.Empty);
			value = PlayerPrefs.GetInt("StageBestScores_value_" + i, 0);
			res.StageBestScores[key] = value;					
		}
		
		//load Dictionary Achievments;
		count = PlayerPrefs.GetInt("AchievmentsCount", 0);		
		for (int i = 0; i < count; i++) {
			key = PlayerPrefs.GetString("Achievments_key_" + i, string.Empty);
			value = PlayerPrefs.GetInt("Achievments_value_" + i, 0);
			res.Achievments[key] = value;					
		}
		count = PlayerPrefs.GetInt("ExtraDataCount", 0);		
		for (int i = 0; i < count; i++) {
			key = PlayerPrefs.GetString("ExtraData_key_" + i, string.Empty);			
			res.ExtraData[key] = PlayerPrefs.GetString("ExtraData_value_" + i, string.Empty);
		}

		// Dates were saved with ToShortDateString, so only the date part comes back, and the time
		// of day is midnight.
		res.FirstPlayed = DateTime.Parse(PlayerPrefs.GetString("FirstPlayed", DateTime.Now.ToShortDateString()));
		res.LastUpdated = DateTime.Parse(PlayerPrefs.GetString("LastUpdated", DateTime.Now.ToShortDateString()));
		res.LastPlayed = DateTime.Parse(PlayerPrefs.GetString("LastPlayed", DateTime.Now.ToShortDateString()));

		res.TotalScore = PlayerPrefs.GetInt("TotalScore", 0);
		res.BestScore = PlayerPrefs.GetInt("BestScore", 0);
		res.LastScore = PlayerPrefs.GetInt("LastScore", 0);
		
		return res;
	}
	
	/// <summary>
	/// Writes each count before its entries so LoadOffline knows how many indexes to read. Int64
	/// values are cast to int, so anything outside int range wraps when stored.
	/// </summary>
	public void SaveOffline(){
		
		PlayerPrefs.SetInt("StageBestScoresCount" , StageBestScores.Count);
		
		int index = 0;
		foreach(string key in StageBestScores.Keys){
			PlayerPrefs.SetString("StageBestScores_key_" + index, key);
			PlayerPrefs.SetInt("StageBestScores_value_" + index, (int)StageBestScores[key]);
			index++;
		}
		
		PlayerPrefs.SetInt("AchievmentsCount" , Achievments.Count);
		index = 0;
		foreach(string key in Achievments.Keys){
			Debug.Log("set -- index=" + index + " " + key);
			PlayerPrefs.SetString("Achievments_key_" + index, key);
			PlayerPrefs.SetInt("Achievments_value_" + index, (int)Achievments[key]);
			index++;
		}
		
		PlayerPrefs.SetInt("ExtraDataCount" , ExtraData.Count);
		index = 0;
		foreach(string key in ExtraData.Keys){
			PlayerPrefs.SetString("ExtraData_key_" + index, key);
			PlayerPrefs.SetString("ExtraData_value_" + index, ExtraData[key]);
			index++;
		}
		
		PlayerPrefs.SetString("FirstPlayed", FirstPlayed.ToShortDateString());
		PlayerPrefs.SetString("LastUpdated", LastUpdated.ToShortDateString());
		PlayerPrefs.SetString("LastPlayed", LastPlayed.ToShortDateString());
		PlayerPrefs.SetInt("TotalScore", (int)TotalScore);
		PlayerPrefs.SetInt("BestScore", (int)BestScore);
		PlayerPrefs.SetInt("LastScore", (int)LastScore);
		
		PlayerPrefs.Save();
	}

	
	/// <summary>
	/// Reads and writes GameData.Me.Data, not the instance it is called on. A missing or unparsable
	/// value reads as 0.
	/// </summary>
	public static int PlayTime
	{
		get{
			int res = 0;
			if (GameData.Me.Data.ExtraData.ContainsKey("PlayTime"))
				Int32.TryParse(GameData.Me.Data.ExtraData["PlayTime"], out res);
			return res;
		}
		
		// Remove-then-Add overwrites an existing value without a duplicate-key exception.
		set{
			if (GameData.Me.Data.ExtraData.ContainsKey("PlayTime"))
				GameData.Me.Data.ExtraData.Remove("PlayTime");
			
			GameData.Me.Data.ExtraData.Add("PlayTime", value.ToString());
		}
	}
	
	
	/// <summary>
	/// PlayerPrefs are written first, so the local copy is stored even if the signed-in save
	/// throws. Exceptions from that save are logged and swallowed.
	/// </summary>
	public static void Save()
	{	
		GameData.Me.Data.SaveOffline();
		try
		{
			LOGOBJECT.Log("Checking is authenticated...");
			if (Social.localUser.authenticated)
				GameData.Me.JustSaveData();
			else
				LOGOBJECT.Log("Not Authenticated...");
		}
		catch (Exception ex)
		{
			LOGOBJECT.Log("EX= "+ ex.Message);
			LOGOBJECT.Log("EX= "+ ex.StackTrace);
		}
		LOGOBJECT.Log("Saving state");		
	}

	internal void PreferenceMusic (bool value)
	{
		// Stored as "YES" or "NO". The getter treats a missing key as music on.
		ExtraData["PrefMusic"] = value ? "YES" : "NO";
	}

	internal bool PreferenceMusicGet ()
	{
		if (ExtraData.ContainsKey("PrefMusic"))
			return ExtraData["PrefMusic"] == "YES";
		return true;
	}
}
