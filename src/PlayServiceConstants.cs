/*
 * Holds the Play Services identifiers: a game id, a map from level key to leaderboard id, and
 * three arrays giving achievement unlock thresholds, ids and display names. Init builds the single
 * instance once and picks the testing or release set. Instance returns null until Init runs.
 * PlayerData.SetScore reads LeaderBoard through Instance, so Init must come first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayServiceConstants
{
		private static PlayServiceConstants _instance;
		public int SaveSlot;
		private bool _isTesting = true;

		
		private string _gameid = "YOUR_TEST_GAME_ID";
	
	/// <summary>
	/// Field initializers run before the constructor body, and both branches replace all three
	/// arrays. So these values are never the ones Instance exposes.
	/// </summary>
	public long[] achievementUnlocksAt = new long[] {0, 1400, 2000, 2500, 3000, 3500,4000, 4500,5000};
	public string[] achievementIDs = new string[]{
	"TEST_ACHIEVEMENT_ID_1","TEST_ACHIEVEMENT_ID_2","TEST_ACHIEVEMENT_ID_3","TEST_ACHIEVEMENT_ID_4","TEST_ACHIEVEMENT_ID_5"
	,"TEST_ACHIEVEMENT_ID_6","TEST_ACHIEVEMENT_ID_7","TEST_ACHIEVEMENT_ID_8","TEST_ACHIEVEMENT_ID_9"
	};

	public string[] achievementNames = new string[]{
	"Newbie","Fighter","UNDERDOG","LUCKY SURVIVOR!","RARE SURVIVER","SURVIVOR!","ULTIMATE SURVIVOR!","SURVIVOR GOD","DOG"
	};
	
	/// <summary>
	/// Both branches add the keys alltime and episode_1 to episode_4. A level name outside these
	/// makes LeaderBoard[level] in PlayerData.SetScore throw KeyNotFoundException.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, string> LeaderBoard = new System.Collections.Generic.Dictionary<string, string>();
	
	public string SaveFileName = "SavedFile";
	
	private PlayServiceConstants(bool testing)
	{
		
		_isTesting = testing;
		if (testing) {			
			_gameid = "YOUR_TEST_GAME_ID";
			//bk google lb
			LeaderBoard.Add("alltime","TEST_LEADERBOARD_ID_ALLTIME");
			LeaderBoard.Add("episode_1","TEST_LEADERBOARD_ID_EPISODE_1");
			LeaderBoard.Add("episode_2","TEST_LEADERBOARD_ID_EPISODE_2");
			LeaderBoard.Add("episode_3","TEST_LEADERBOARD_ID_EPISODE_3");
			LeaderBoard.Add("episode_4","TEST_LEADERBOARD_ID_EPISODE_4");


			// Within each branch the unlock, id and name arrays have the same length: nine here
			// and ten in the release set. An index valid in one of them is valid in the other two.
			achievementUnlocksAt = new long[] {0, 2000, 4000, 6000, 9000, 12000,20000, 30000,40000};
			 achievementIDs = new string[] {
				"TEST_ACHIEVEMENT_ID_1","TEST_ACHIEVEMENT_ID_2","TEST_ACHIEVEMENT_ID_3","TEST_ACHIEVEMENT_ID_4","TEST_ACHIEVEMENT_ID_5"
				,"TEST_ACHIEVEMENT_ID_6","TEST_ACHIEVEMENT_ID_7","TEST_ACHIEVEMENT_ID_8","TEST_ACHIEVEMENT_ID_9"
			};
			
			achievementNames = new string[]{
				"Newbie","Fighter","UNDERDOG","LUCKY SURVIVOR!","RARE SURVIVER","SURVIVOR!","ULTIMATE SURVIVOR!","SURVIVOR GOD","DOG"
			};
		}
		else {
			_gameid = "YOUR_GAME_ID";
			//rt google lb
			LeaderBoard.Add("alltime","LEADERBOARD_ID_ALLTIME");
			LeaderBoard.Add("episode_1","LEADERBOARD_ID_EPISODE_1");
			LeaderBoard.Add("episode_2","LEADERBOARD_ID_EPISODE_2");
			LeaderBoard.Add("episode_3","LEADERBOARD_ID_EPISODE_3");
			LeaderBoard.Add("episode_4","LEADERBOARD_ID_EPISODE_4");
			//rt google achievements
			achievementUnlocksAt = new long[] {0, 3000, 4500, 6000, 7500, 9000,11000, 13000,15000,20000};
			 achievementIDs = new string[]{
				"ACHIEVEMENT_ID_1","ACHIEVEMENT_ID_2","ACHIEVEMENT_ID_3","ACHIEVEMENT_ID_4","ACHIEVEMENT_ID_4"
					,"ACHIEVEMENT_ID_5","ACHIEVEMENT_ID_6","ACHIEVEMENT_ID_7","ACHIEVEMENT_ID_8","ACHIEVEMENT_ID_9"
			};
			
			achievementNames = new string[]{
				"Newbie","Fighter","Underdog!","Lucky Survivor!","Rare Surviver",
				"Servivor!","Saviour!","The One!","Freedom","God Like!"
			};
		}
		
	}
	
	public bool IsTesting {	get {return _isTesting;}	}
	
	public string Gameid{	get { return _gameid;}	}
	
	public static PlayServiceConstants Instance {get {return _instance;}}
	
	public static void Init(bool testing)
	{
		// Only the first call builds the instance. Later calls leave it unchanged, even with a
		// different testing flag.
		if (_instance == null) {
			_instance = new PlayServiceConstants(testing);
		}
	}

}
