// Stand-in for the Swarm leaderboard and achievement server: keeps in memory what it was sent and
// prints each call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Swarm
{
	internal static readonly Dictionary<int, int> best = new Dictionary<int, int>();
	internal static readonly List<int> unlocked = new List<int>();

	internal static void Reset()
	{
		best.Clear();
		unlocked.Clear();
	}

	public static void init(int appId, string appAuth)
	{
		Engine.Say("Swarm: init " + appId);
	}

	/// <summary>The best score sent to each leaderboard.</summary>
	public static void showLeaderboards()
	{
		Engine.Say("Swarm: leaderboards " + (best.Count == 0 ? "(no scores)" : string.Join(", ", best.OrderBy(p => p.Key).Select(p => p.Key + ": best " + p.Value))));
	}
}

public static class SwarmLeaderboard
{
	public static void submitScore(int leaderboardId, int score)
	{
		Engine.Say("Swarm: score " + score + " to leaderboard " + leaderboardId);
		if (!Swarm.best.TryGetValue(leaderboardId, out int old) || score > old)
		{
			Swarm.best[leaderboardId] = score;
		}
	}
}

public static class SwarmAchievement
{
	public static void unlockAchievement(int achievementId)
	{
		Engine.Say("Swarm: achievement " + achievementId + " unlocked");
		Swarm.unlocked.Add(achievementId);
	}
}
