// The start's registry of scenes: what Unity's build settings and scene files hold.
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

static class Game
{
	// Resets the engine stand-in (data kept in dataFolder), makes the prefabs and registers every scene.
	public static void Boot(string dataFolder) {
		EngineHost.Reset(dataFolder);
		Menus.MakePrefabs();
		Gameplay.MakePrefabs();
		EngineHost.RegisterScene("Intro", Menus.Intro);
		EngineHost.RegisterScene("SceneStageInfo", Menus.StageSelect);
		EngineHost.RegisterScene("Story", Menus.Story);
		EngineHost.RegisterScene("Credits", Menus.Credits);
		EngineHost.RegisterScene("episode_1", () => Gameplay.Episode("episode_1", typeof(Stage2Plan)));
		EngineHost.RegisterScene("episode_2", () => Gameplay.Episode("episode_2", typeof(Stage1Plan)));
		EngineHost.RegisterScene("episode_3", () => Gameplay.Episode("episode_3", typeof(Stage4Plan)));
		EngineHost.RegisterScene("episode_4", () => Gameplay.Episode("episode_4", typeof(Stage5Plan)));
	}
}
