// Issue 2: the plan chain, EnemyTimeOut, GameData.LoadLevel and LevelLoad, through the game's own scripts.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests boot the game without an episode and drive the plan chain, EnemyTimeOut and the
/// level loaders directly.
/// </summary>
public class FrameworkTests
{
	/// <summary>
	/// Reports the plan started, logs its name, then logs "&lt;name&gt; later" 0.1 s on, which
	/// shows whether the plan's routine ran through.
	/// </summary>
	static IEnumerator Step(List<string> log, string name, IPlan plan) {
		plan.PlaneStart();
		log.Add(name);
		yield return new WaitForSeconds(0.1f);
		log.Add(name + " later");
	}

	[Fact]
	public void PlanChainStartsQueuedPlansWhenTheRunningOneEnds() {
		Play.Boot();
		GameObject go = new GameObject("Plans");
		List<string> log = new List<string>();
		Plan first = IPlan.Add<Plan>(go, p => Step(log, "first", p));
		IPlan second = first.Add<Plan>(p => Step(log, "second", p));
		// second is queued behind first and must not start until first ends.
		first.Add(second);
		first.StartPlan();
		Play.Run(0.2f);
		Assert.Equal(new[] { "first", "first later" }, log);
		Assert.True(first.IsRunning());
		first.PlaneEnd();
		Assert.True(first.IsFinished());
		Play.Run(0.2f);
		Assert.Equal(new[] { "first", "first later", "second", "second later" }, log);
		// Unity's null check shows that first was destroyed once the chain moved on to second.
		Assert.True(first == null, "an ended plan removes itself");
		IPlan third = ((Plan)second).Add(p => Step(log, "third", p));
		second.PlaneEnd();
		// third is queued after second has already ended and still starts within 0.02 s.
		second.Add(third);
		Play.Run(0.02f);
		Assert.Contains("third", log);
		Play.NoErrors();
	}

	[Fact]
	public void EnemyTimeOutAddsItsComponentOnceItsTimeIsOut() {
		Play.Boot();
		GameObject go = new GameObject("Timed");
		EnemyTimeOut timeOut = go.AddComponent<EnemyTimeOut>();
		timeOut.PrefabToInitialize = typeof(TEST_SCRIPT);
		// With the start time set now and a time-out of 1 s, there is no TEST_SCRIPT at 0.9 s but
		// there is one at 1.1 s, and EnemyTimeOut has removed itself.
		timeOut.SetStartTime(Time.time);
		timeOut.SetTimeOut(1f);
		Play.Run(0.9f);
		Assert.Null(go.GetComponent<TEST_SCRIPT>());
		Play.Run(0.2f);
		Assert.NotNull(go.GetComponent<TEST_SCRIPT>());
		Assert.Null(go.GetComponent<EnemyTimeOut>());
	}

	[Fact]
	public void LoadLevelShowsLoadingAndLoadsTheSceneAfterAWhile() {
		Play.Boot();
		GameData.Me.LoadLevel("Credits");
		// LoadLevel shows "Loading..." first; the scene is still Intro at 0.24 s and is Credits by
		// 0.34 s.
		Play.Run(0.24f);
		Assert.True(Play.Printed("label: Loading..."));
		Assert.Equal("Intro", Play.Scene);
		Play.Run(0.1f);
		Assert.Equal("Credits", Play.Scene);
		// LevelLoad loads in the background; once the scene is there, it no longer counts as loading
		GameObject loader = EngineHost.NewPrefab("LevelLoad");
		loader.AddComponent<LevelLoad>();
		LevelLoad.Instantiate(loader, "Intro", "Loading...");
		Play.Run(0.1f);
		Assert.Equal("Intro", Play.Scene);
		Assert.False(LevelLoad.isLoading);
		Play.NoErrors();
	}
}
