// Issue 4, jobs 19 to 21: Play Games, ads and analytics through the game's scripts.
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void SignInWritesAFirstSaveThatALaterRunReads() {
		// With a player named, Boot signs in: the leaderboard button appears, saved games are
		// marked enabled and exactly one meta file is written under that player's folder.
		Play.Boot(player: "Ann");
		Assert.Equal(GameData.PlayServiceStatus.Authenticated, GameData.Me.PlayStatus);
		Assert.True(GameObject.Find("BtnLeaderBoard") != null);
		Assert.Equal("SAVED", GameData.Me.Data.ExtraData[GameData.KEY_SAVED_GAMES_ENABLED]);
		string folder = EngineHost.DataFolder;
		Assert.Single(Directory.GetFiles(Path.Combine(folder, "savedgames", "Ann"), "s.*.meta"));
		// Booting again on the same folder reads that save back, so the data is not offline.
		Play.Boot(player: "Ann", folder: folder);
		Assert.True(Play.Printed("XR success."));
		Assert.False(GameData.Me.Data.Offline);
		// With no player the game stays signed out and offers the connect button.
		Play.Boot();
		Assert.Equal(GameData.PlayServiceStatus.NotAuthenticated, GameData.Me.PlayStatus);
		Assert.True(GameObject.Find("BtnConnect") != null);
		Play.NoErrors();
	}

	[Fact]
	public void ScoresReachTheLeaderboardsAndAchievementsProgress() {
		Play.Boot(player: "Ann");
		GameData.Me.Data.SetScore("episode_1", 2500);
		Assert.Equal("Fighter", GameData.Me.Achievement);
		// 2500 is a quarter of the way from Fighter (2000) to the next badge (4000)
		Assert.Equal(25L, GameData.Me.Data.Achievments["TEST_ACHIEVEMENT_ID_3"]);
		// The leaderboard tap reports the score to both the episode and the all-time boards.
		Play.Tap("BtnLeaderBoard");
		Play.Run(0.3f);
		Assert.True(Play.Printed("TEST_LEADERBOARD_ID_EPISODE_1: 2500"));
		Assert.True(Play.Printed("TEST_LEADERBOARD_ID_ALLTIME: 2500"));
		Play.Tap("BtnAchevment");
		Play.Run(0.3f);
		Assert.True(Play.Printed("TEST_ACHIEVEMENT_ID_2: 100%"));
		Assert.False(Play.Printed("TEST_ACHIEVEMENT_ID_3: 100%"));
		Play.NoErrors();
	}

	[Fact]
	public void ShowAdShowsALoadedInterstitialOnce() {
		Play.Boot();
		BELVETRA_Admob.Instance.InterestialAd_Load();
		// Two calls after one load show the ad once, while the play counter in PlayerPrefs is
		// expected to reach 2.
		GameData.Me.ShowAd();
		GameData.Me.ShowAd();
		Assert.Single(EngineHost.Printed.FindAll(l => l.Contains("Interstitial ad shows.")));
		Assert.Equal(2, PlayerPrefs.GetInt("@PLAY@", 0));
	}
}
