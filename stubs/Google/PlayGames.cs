// Stand-in for Google Play Games services (the GooglePlayGames Unity plugin), which cannot be had here; plain replacement, not the real library.
// Sign-in works when the environment variable SURVIVE_PLAYER names the player. Scores and achievements are kept in memory;
// saved games are files under Application.DataFolder/savedgames/<player>/. Callbacks are called at once.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesClientConfiguration
	{
		PlayGamesClientConfiguration()
		{
		}

		public class Builder
		{
			/// <summary>
			/// Records nothing in this stub, unlike the plugin's builder, which turns saved games
			/// on in the configuration it builds; the file-based saved games here work either way.
			/// </summary>
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly LocalUser user;
		readonly ISavedGameClient savedGames;
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		PlayGamesPlatform()
		{
			user = new LocalUser();
			savedGames = new FileSavedGameClient(this);
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
					instance = new PlayGamesPlatform();
				return instance;
			}
		}

		/// <summary>
		/// The configuration is ignored in this stub, while the plugin keeps it for its client;
		/// here the call only creates the instance when there is none.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
		}

		internal static void Reset()
		{
			instance = null;
			UnityEngine.Social.Active = null;
		}

		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public ISavedGameClient SavedGame
		{
			get { return savedGames; }
		}

		// The signed-in player's name, or null.
		internal string PlayerName
		{
			get { return user.Name; }
		}

		public bool IsAuthenticated()
		{
			return user.authenticated;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = IsAuthenticated() && board != null;
			if (ok)
			{
				long best;
				if (!bestScores.TryGetValue(board, out best) || score > best)
					bestScores[board] = score;
			}
			if (callback != null)
				callback(ok);
		}

		/// <summary>
		/// Stores the given value as it is, unlike the plugin, which unlocks an achievement at 100
		/// rather than keeping a number.
		/// </summary>
		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			bool ok = IsAuthenticated() && id != null;
			if (ok)
				this.progress[id] = progress;
			if (callback != null)
				callback(ok);
		}

		/// <summary>
		/// Writes the best scores to the log instead of opening the Play Games leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI()
		{
			if (!IsAuthenticated())
			{
				UnityEngine.Debug.Log("Leaderboards: not signed in.");
				return;
			}
			UnityEngine.Debug.Log("Leaderboards of " + PlayerName + ":");
			foreach (KeyValuePair<string, long> entry in bestScores)
				UnityEngine.Debug.Log("  " + entry.Key + ": " + entry.Value);
		}

		/// <summary>
		/// Writes the stored progress to the log instead of opening the achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			if (!IsAuthenticated())
			{
				UnityEngine.Debug.Log("Achievements: not signed in.");
				return;
			}
			UnityEngine.Debug.Log("Achievements of " + PlayerName + ":");
			foreach (KeyValuePair<string, double> entry in progress)
				UnityEngine.Debug.Log("  " + entry.Key + ": " + entry.Value + "%");
		}

		class LocalUser : ILocalUser
		{
			internal string Name;

			public bool authenticated
			{
				get { return Name != null; }
			}

			public bool underage
			{
				get { return false; }
			}

			public void Authenticate(Action<bool> callback)
			{
				if (Name == null)
				{
					string player = Environment.GetEnvironmentVariable("SURVIVE_PLAYER");
					if (!string.IsNullOrEmpty(player))
						Name = player;
				}
				if (callback != null)
					callback(Name != null);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class TurnBasedMatch
	{
	}

	public class Invitation
	{
	}
}

// Placeholders, so that the namespaces named in using lines exist.
namespace GooglePlayGames.BasicApi.Video
{
	public class VideoPlaceholder
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public class EventsPlaceholder
	{
	}
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public class NearbyPlaceholder
	{
	}
}

namespace GooglePlayGames.Native
{
	public class NativePlaceholder
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI,
		InternalError,
		TimeoutError,
		AuthenticationError,
		BadInputError
	}

	public enum SavedGameRequestStatus
	{
		Success,
		TimeoutError,
		InternalError,
		AuthenticationError,
		BadInputError
	}

	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseOriginal,
		UseUnmerged
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	public class SavedGameMetadataUpdate
	{
		internal readonly string Description;
		internal readonly TimeSpan? PlayedTime;

		SavedGameMetadataUpdate(string description, TimeSpan? playedTime)
		{
			Description = description;
			PlayedTime = playedTime;
		}

		public class Builder
		{
			string description;
			TimeSpan? playedTime;

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				playedTime = newPlayedTime;
				return this;
			}

			public Builder WithUpdatedDescription(string description)
			{
				this.description = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate(description, playedTime);
			}
		}
	}

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string title, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback);

		void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
	}

	class SavedGameMetadata : ISavedGameMetadata
	{
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
	}

	// Each saved game is a file <filename> with its bytes, and a side file <filename>.meta:
	// the played time in ticks on the first line, the description after it.
	class FileSavedGameClient : ISavedGameClient
	{
		const string MetaSuffix = ".meta";

		readonly PlayGamesPlatform platform;

		internal FileSavedGameClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		string Folder()
		{
			string player = platform.PlayerName;
			foreach (char c in Path.GetInvalidFileNameChars())
				player = player.Replace(c, '_');
			if (player == "." || player == "..")
				player = "_";
			return Path.Combine(UnityEngine.Application.DataFolder, "savedgames", player);
		}

		static bool ValidName(string filename)
		{
			return !string.IsNullOrEmpty(filename) && filename != "." && filename != ".."
				&& filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && !filename.EndsWith(MetaSuffix);
		}

		// Runs a file operation; false when it failed.
		static bool Io(Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return false;
			}
		}

		SavedGameMetadata Load(string filename)
		{
			string path = Path.Combine(Folder(), filename);
			SavedGameMetadata game = new SavedGameMetadata();
			game.Filename = filename;
			game.Description = "";
			if (File.Exists(path))
				game.LastModifiedTimestamp = File.GetLastWriteTime(path);
			if (File.Exists(path + MetaSuffix))
			{
				string meta = File.ReadAllText(path + MetaSuffix);
				int end = meta.IndexOf('\n');
				long ticks;
				if (end >= 0 && long.TryParse(meta.Substring(0, end), out ticks))
				{
					game.TotalTimePlayed = new TimeSpan(ticks);
					game.Description = meta.Substring(end + 1);
				}
			}
			return game;
		}

		List<ISavedGameMetadata> All()
		{
			List<ISavedGameMetadata> games = new List<ISavedGameMetadata>();
			if (Directory.Exists(Folder()))
				foreach (string path in Directory.GetFiles(Folder()))
					if (ValidName(Path.GetFileName(path)))
						games.Add(Load(Path.GetFileName(path)));
			return games;
		}

		/// <summary>
		/// Opens no screen in this stub and ignores the title, the count and the create and delete
		/// flags. The most recently written game is chosen at once, where the plugin shows a picker
		/// and reports the player's choice or UserClosedUI.
		/// </summary>
		public void ShowSelectSavedGameUI(string title, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			List<ISavedGameMetadata> games = null;
			if (!platform.IsAuthenticated())
				callback(SelectUIStatus.AuthenticationError, null);
			else if (!Io(() => games = All()))
				callback(SelectUIStatus.InternalError, null);
			else
			{
				// With no saved game yet, null is selected and the caller makes a new one.
				ISavedGameMetadata newest = null;
				foreach (ISavedGameMetadata game in games)
					if (newest == null || game.LastModifiedTimestamp > newest.LastModifiedTimestamp)
						newest = game;
				callback(SelectUIStatus.SavedGameSelected, newest);
			}
		}

		// A name that does not exist yet opens a new, empty game; it is written by CommitUpdate.
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// The data source and the conflict strategy are ignored here; the plugin reads from
			// the cloud and resolves conflicts with the given strategy.
			SavedGameMetadata game = null;
			if (!platform.IsAuthenticated())
				callback(SavedGameRequestStatus.AuthenticationError, null);
			else if (!ValidName(filename))
				callback(SavedGameRequestStatus.BadInputError, null);
			else if (!Io(() => game = Load(filename)))
				callback(SavedGameRequestStatus.InternalError, null);
			else
				callback(SavedGameRequestStatus.Success, game);
		}

		// On an error the given metadata is handed back.
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameMetadata game = null;
			if (!platform.IsAuthenticated())
				callback(SavedGameRequestStatus.AuthenticationError, metadata);
			else if (metadata == null || !ValidName(metadata.Filename) || updatedBinaryData == null)
				callback(SavedGameRequestStatus.BadInputError, metadata);
			else if (!Io(() => game = Write(metadata.Filename, updateForMetadata, updatedBinaryData)))
				callback(SavedGameRequestStatus.InternalError, metadata);
			else
				callback(SavedGameRequestStatus.Success, game);
		}

		SavedGameMetadata Write(string filename, SavedGameMetadataUpdate update, byte[] data)
		{
			SavedGameMetadata game = Load(filename);
			if (update != null && update.Description != null)
				game.Description = update.Description;
			if (update != null && update.PlayedTime.HasValue)
				game.TotalTimePlayed = update.PlayedTime.Value;
			string path = Path.Combine(Folder(), filename);
			Directory.CreateDirectory(Folder());
			File.WriteAllBytes(path, data);
			File.WriteAllText(path + MetaSuffix, game.TotalTimePlayed.Ticks + "\n" + game.Description);
			game.LastModifiedTimestamp = File.GetLastWriteTime(path);
			return game;
		}

		// A game that was opened but never written reads as no bytes.
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			byte[] data = null;
			if (!platform.IsAuthenticated())
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
			else if (metadata == null || !ValidName(metadata.Filename))
				completedCallback(SavedGameRequestStatus.BadInputError, null);
			else if (!Io(() => data = ReadBytes(metadata.Filename)))
				completedCallback(SavedGameRequestStatus.InternalError, null);
			else
				completedCallback(SavedGameRequestStatus.Success, data);
		}

		byte[] ReadBytes(string filename)
		{
			string path = Path.Combine(Folder(), filename);
			return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
		}

		/// <summary>
		/// The data source is ignored; games are read from the player's local folder, not from the
		/// network as in the plugin.
		/// </summary>
		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			List<ISavedGameMetadata> games = null;
			if (!platform.IsAuthenticated())
				callback(SavedGameRequestStatus.AuthenticationError, new List<ISavedGameMetadata>());
			else if (!Io(() => games = All()))
				callback(SavedGameRequestStatus.InternalError, new List<ISavedGameMetadata>());
			else
				callback(SavedGameRequestStatus.Success, games);
		}
	}
}
