using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way the player does, from cleared prefs, objects and statics.</summary>
static class Play
{
	public static void Launch(params (string key, object value)[] prefs)
	{
		Start(prefs);
		Player.Wait(2.5f);
	}

	public static void Start(params (string key, object value)[] prefs)
	{
		Engine.Reset();
		Cells.TargetValue = 20;
		Cells.movesCount = Cells.movesForGameOver = 0;
		GD.Mode = GD.GameMode.Mode20;
		GD.IsPurchaseInProgress = false;
		InputManager.IsResetting = InputManager.IsAnimatingBank = InputManager.PleaseWait = false;
		CBManager.adCount = 0;
		foreach ((string key, object value) in prefs)
		{
			if (value is int i) PlayerPrefs.SetInt(key, i);
			else if (value is float f) PlayerPrefs.SetFloat(key, f);
			else PlayerPrefs.SetString(key, (string)value);
		}
		Player.Start();
	}

	/// <summary>A game of that mode, past the tutorial, on the saved board if one is given.</summary>
	public static void Game(int mode = 20, string board = null, params (string key, object value)[] prefs)
	{
		Launch(prefs.Append(("TutCount", (object)1)).Concat(board == null ? new (string, object)[0] : new[] { ("Mode" + mode, (object)board) }).ToArray());
		Player.Do("tap Mode" + mode + "Btn");
		Player.Wait(1.5f);
	}

	public static Cells Cell(int index)
	{
		return PlayGround.INST.allCells[index];
	}

	public static void DoubleTap(string name)
	{
		Player.Do("tap " + name);
		Player.Wait(0.2f);
		Player.Do("tap " + name);
	}

	public static bool Said(string text)
	{
		return Engine.Output.Any(line => line.Contains(text));
	}
}

static class Boards
{
	// Index = row * 3 + column, index 10 the bank. Row 0 holds three 4s, C_2_2 (index 8) a 40.
	public const string Easy = "4,4,4,2,8,2,8,2,40,2,0,2,8,2,8,2,8,2,8,2,8";

	// No two neighbours are equal and no tile reaches the target.
	public const string Stuck = "2,4,2,4,2,4,2,4,2,4,0,4,2,4,2,4,2,4,2,4,2";

	public static string WithTile(string board, int index, int value)
	{
		string[] values = board.Split(',');
		values[index] = value.ToString();
		return string.Join(",", values);
	}
}
