/*
 * Holds game-wide constants and static state shared between scenes: app texts, store and
 * leaderboard IDs, the chosen mode, the tutorial flag and a mute setting read from PlayerPrefs.
 */
using UnityEngine;

public class GD
{
	public const int TUTORIALLIMIT = 1;

	public const int NumofGamesPlayed = 2;

	public static string APPNAME = "Bank 20";

	public static GD.GameMode Mode = GD.GameMode.Mode20;

	public static string APPFBIMAGEURL = "http://short.example/app-image";

	public static string APPITUNESID = "YOUR_ITUNES_APP_ID";

	public static string APPITUNESURL = "http://short.example/app-store";

	public static string GAMECENTER_HIGHSCORE_ID20 = "HighScore.bank";

	public static string GAMECENTER_HIGHSCORE_ID30 = "HighScore.bank30";

	public static string GAMECENTER_HIGHSCORE_ID40 = "HighScore.bank40";

	public static bool IsPurchaseInProgress = false;

	/// <summary>
	/// Set in CBManager.Awake; while it is true, AchievementsManager checks nothing.
	/// </summary>
	public static bool tutorialMode;

	public static string ReviewText = "Hope you liked banking with us.\nWrite your view";

	public static string ShareText = "If you wanna become an expert in banking,\nit’s time for you to try our “Bank 20”\nand learn the trades!";

	public static string[] InappIDs = new string[]
	{
		"removeads.bank"
	};

	public static bool IsMute
	{
		get
		{
			// Any nonzero stored value means muted; a missing key reads as 0.
			return PlayerPrefs.GetInt("IsMute") != 0;
		}
	}

	/// <summary>
	/// Order matters: ModeSelection casts TargetValue / 10 - 2 to this enum, so 20, 30 and 40 map
	/// to Mode20, Mode30 and Mode40.
	/// </summary>
	public enum GameMode
	{
		Mode20,
		Mode30,
		Mode40
	}
}
