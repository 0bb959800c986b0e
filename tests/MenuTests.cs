// Issue 5, jobs 1 to 4: the menu screens as the start builds them.
using UnityEngine;
using Xunit;

/// <summary>
/// Each phase begins with Play.Boot, so it starts from a new data folder, a cleared GameData and
/// Intro, not from the previous phase.
/// </summary>
public class MenuTests
{
	[Fact]
	public void IntroShowsScoresAndItsButtonsWork() {
		Play.Boot();
		// The score is set after Boot, once Intro has created GameData.Me; the short run lets the
		// intro print it as total and best.
		GameData.Me.Data.SetScore("episode_1", 120);
		Play.Run(0.1f);
		Assert.True(Play.Printed("TotalScore: Total 120"));
		Assert.True(Play.Printed("BestScore: Best 120"));
		// Boot without a player clears the player variable, so the game is not signed in.
		Assert.False(GameObject.Find("BtnLeaderBoard") != null, "not signed in: no leaderboard button");
		Transform feedback = GameObject.Find("BtnFeedback").transform, music = GameObject.Find("BtnMusic").transform;
		// Scales are taken before the taps so the later check confirms both buttons end at their
		// built size.
		Vector3[] built = { feedback.localScale, music.localScale };
		Play.Tap("BtnFeedback");
		Play.Run(0.3f);
		Assert.True(Play.Printed("Open URL market://details?id=com.examplestudio.Survive"));
		Play.Tap("BtnMusic");
		Play.Run(0.3f);
		Assert.False(GameData.Me.EnableMusic);
		Assert.Equal(built, new[] { feedback.localScale, music.localScale });
		Assert.Equal("NO", GameData.Me.Data.ExtraData["PrefMusic"]);
		Play.Tap("BtnPlay");
		Play.Run(0.3f);
		// The loading label appears first and the scene changes only after a further 0.3 s.
		Assert.True(Play.Printed("label: Loading..."));
		Play.Run(0.3f);
		Assert.Equal("SceneStageInfo", Play.Scene);
		Play.Boot();
		Play.Key();
		Assert.True(EngineHost.QuitRequested);
		Play.NoErrors();
	}

	[Fact]
	public void StageSelectLocksScrollsAndLaunches() {
		Play.Boot("SceneStageInfo");
		Play.Run(0.1f);
		// A fresh data folder holds no score, so the second episode stays locked.
		Play.Tap("episode_2");
		Play.Run(0.1f);
		Assert.True(Play.Printed("label: Locked!!!"));
		Transform first = GameObject.Find("Stage1").transform;
		Play.Drag(new Vector2(1000, 400), new Vector2(-3000, 400), 20);
		// Stage1 starts at x 0.12; after the leftward drag it is expected at 0.12 - 1.37 = -1.25,
		// and the rightward drag brings it back.
		Assert.Equal(0.12f - 1.37f, first.position.x, 3);
		Play.Drag(new Vector2(100, 400), new Vector2(3000, 400), 20);
		Assert.Equal(0.12f, first.position.x, 3);
		Play.Tap("episode_1");
		Play.Run(0.6f);
		// Tapping the open first episode records it for launch and moves to Story.
		Assert.Equal("episode_1", GameData.Me.EpisodesToLaunch);
		Assert.Equal("Story", Play.Scene);
		Play.Boot("SceneStageInfo");
		Play.Drag(new Vector2(600, 400), new Vector2(550, 400), 5);
		// four steps of 10 px scroll the episodes, the fifth ends the touch: the back button moves with them
		Assert.Equal(new Vector2(80 - 40, 744), Program.ScreenPoint(GameObject.Find("BtnBack")));
		Play.Tap("BtnBack");
		Play.Run(0.6f);
		Assert.Equal("Intro", Play.Scene);
		Play.Boot("SceneStageInfo");
		Play.Key();
		Play.Run(0.4f);
		Assert.Equal("Intro", Play.Scene);
		Play.NoErrors();
	}

	[Fact]
	public void StoryPagesIntoTheEpisodeAndBackToStageSelect() {
		Play.Boot("Story");
		foreach (string part in new[] { "EpisodeImage", "BtnPlayStory", "BtnPrevStory" })
			Assert.Same(GameObject.Find("StoryPanel").transform, GameObject.Find(part).transform.parent);
		GameObject story = GameObject.Find("Story");
		// Two Next clicks page to the second picture; a third leaves the story for the episode
		// scene, which Play.Scene names from the stage plane.
		story.SendMessage("NextClicked");
		story.SendMessage("NextClicked");
		Assert.Equal("Episode1Page2", GameObject.Find("Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
		story.SendMessage("NextClicked");
		Play.Run(0.4f);
		Assert.Equal("episode_1", Play.Scene);
		Play.Boot("Story");
		GameObject.Find("Story").SendMessage("PrevClicked");
		Play.Run(0.4f);
		Assert.Equal("SceneStageInfo", Play.Scene);
		Play.Boot("Story");
		// The back handler is sent to StoryPanel, not to Story.
		GameObject.Find("StoryPanel").SendMessage("backClicked");
		Play.Run(0.2f);
		Assert.Equal("SceneStageInfo", Play.Scene);
		Play.NoErrors();
	}

	[Fact]
	public void CreditsOpenTheAboutAddressAndGoBack() {
		Play.Boot("Credits");
		Play.Run(0.1f);
		Assert.True(Play.Printed("Analytics screen: About"));
		Play.Tap("About1");
		Assert.True(Play.Printed("Open URL http://www.game-studio.example/index.php/survive"));
		Play.Tap("BtnBack");
		Play.Run(0.6f);
		Assert.Equal("Intro", Play.Scene);
		Play.Boot("Credits");
		Play.Key();
		Play.Run(0.4f);
		Assert.Equal("Intro", Play.Scene);
		Play.NoErrors();
	}
}
