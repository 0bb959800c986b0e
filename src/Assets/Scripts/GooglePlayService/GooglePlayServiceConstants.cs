/// <summary>
/// Groups the string identifiers for achievements and leaderboards as compile-time constants, so
/// callers name a member instead of repeating a literal. The compiler copies const values into each
/// place that uses them, so any code that reads one must be rebuilt after a value changes, or it
/// keeps the old string.
/// </summary>
public static class GooglePlayServiceConstants
{
	#region ACHIEVEMENTS

	public const string achievement_lucky_survivor = "YOUR_ACHIEVEMENT_LUCKY_SURVIVOR_ID";

	public const string achievement_fighter = "YOUR_ACHIEVEMENT_FIGHTER_ID";

	public const string achievement_rare_surviver = "YOUR_ACHIEVEMENT_RARE_SURVIVER_ID";

	public const string achievement_survivor_god = "YOUR_ACHIEVEMENT_SURVIVOR_GOD_ID";

	public const string achievement_ultimate_survivor = "YOUR_ACHIEVEMENT_ULTIMATE_SURVIVOR_ID";

	public const string achievement_newbie = "YOUR_ACHIEVEMENT_NEWBIE_ID";

	public const string achievement_underdog = "YOUR_ACHIEVEMENT_UNDERDOG_ID";

	public const string achievement_survivor = "YOUR_ACHIEVEMENT_SURVIVOR_ID";

	public const string achievement_dog = "YOUR_ACHIEVEMENT_DOG_ID";

	#endregion

	#region LEADERBOARDS

	public const string leaderboard_episode_1 = "YOUR_LEADERBOARD_EPISODE_1_ID";

	public const string leaderboard_all_time = "YOUR_LEADERBOARD_ALL_TIME_ID";

	public const string leaderboard_episode_3 = "YOUR_LEADERBOARD_EPISODE_3_ID";

	public const string leaderboard_episode_4 = "YOUR_LEADERBOARD_EPISODE_4_ID";

	public const string leaderboard_episode_5 = "YOUR_LEADERBOARD_EPISODE_5_ID";

	public const string leaderboard_episode_2 = "YOUR_LEADERBOARD_EPISODE_2_ID";

	#endregion
}
