// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), which cannot be had here; plain replacement, not the real library.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// This interface has only these three members, unlike Unity's, which also has LoadFriends and
	/// the IUserProfile members such as userName and id.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		// Until something activates another platform, a plain one whose local user never authenticates.
		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
					active = new PlainPlatform();
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Active.ReportProgress(id, progress, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		class PlainPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public void ReportScore(long score, string board, Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public void ReportProgress(string id, double progress, Action<bool> callback)
			{
				if (callback != null)
					callback(false);
			}

			public void ShowLeaderboardUI()
			{
				Debug.Log("Leaderboards: no social platform is active.");
			}

			public void ShowAchievementsUI()
			{
				Debug.Log("Achievements: no social platform is active.");
			}
		}
	}
}
