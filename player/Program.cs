// The start: does the engine's part for the game's scripts and no more. It registers the scenes,
// loads the first, runs frames at a fixed step, feeds the pointer from typed commands, keeps
// PlayerPrefs in a text file and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Prime31;
using UnityEngine;

public static class Player
{
	const int Columns = 48, Rows = 32;

	public static void Main()
	{
		PlayerPrefs.Load(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt");
		Start();
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
		{
			Do(line);
		}
		PlayerPrefs.Save();
	}

	public static void Start()
	{
		Scenes.Register();
		Engine.LoadNow("Loading");
	}

	/// <summary>One command: tap NAME, drag NAME NAME..., wait SECONDS, press LABEL or show.</summary>
	public static void Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Trim().Substring(words.FirstOrDefault()?.Length ?? 0).Trim();
		switch (words.FirstOrDefault())
		{
		case null:
			break;
		case "tap":
			if (Press(rest))
			{
				Release(rest);
			}
			break;
		case "drag":
			if (words.Length > 2 && Press(words[1]))
			{
				foreach (string name in words.Skip(2))
				{
					Hold(name);
				}
				Release(words[words.Length - 1]);
			}
			break;
		case "wait":
			Wait(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "press":
			if (!Dialog.Press(rest))
			{
				Console.WriteLine("No open dialog has the button " + rest);
			}
			break;
		case "show":
			Console.Write(Screen());
			break;
		default:
			Console.WriteLine("Commands: tap NAME, drag NAME NAME..., wait SECONDS, press LABEL, show");
			break;
		}
	}

	/// <summary>A frame with the pointer pressed on the named object; false when it is not there.</summary>
	public static bool Press(string name)
	{
		return Frame(name, true, false, false);
	}

	public static void Hold(string name)
	{
		Frame(name, false, true, false);
	}

	public static void Release(string name)
	{
		Frame(name, false, false, true);
	}

	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Engine.Step); i > 0; i--)
		{
			Input.Set(Input.mousePosition, false, false, false);
			Engine.Frame();
		}
	}

	static bool Frame(string name, bool down, bool held, bool up)
	{
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("Nothing named " + name + " is there");
			return false;
		}
		Input.Set(Camera().WorldToScreenPoint(target.transform.position), down, held, up);
		Engine.Frame();
		return true;
	}

	static Camera Camera()
	{
		return UnityEngine.Object.FindObjectsOfType<Camera>().First();
	}

	/// <summary>Every shown text at its place on the camera's view, far ones first.</summary>
	public static string Screen()
	{
		char[][] grid = Enumerable.Range(0, Rows).Select(_ => new string(' ', Columns).ToCharArray()).ToArray();
		Camera camera = Camera();
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>().OrderByDescending(t => t.transform.position.z))
		{
			Renderer r = t.renderer;
			Vector3 p = camera.WorldToScreenPoint(t.transform.position);
			if (t.text == string.Empty || (r != null && (!r.enabled || (r.material != null && r.material.color.a <= 0f))) || p.x < 0f || p.x > 640f || p.y < 0f || p.y > 960f)
			{
				continue;
			}
			string[] lines = t.text.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				int row = (int)((960f - p.y) / 960f * Rows) - (lines.Length - 1) / 2 + i;
				int column = (int)(p.x / 640f * Columns) - lines[i].Length / 2;
				for (int j = 0; j < lines[i].Length; j++)
				{
					if (row >= 0 && row < Rows && column + j >= 0 && column + j < Columns)
					{
						grid[row][column + j] = lines[i][j];
					}
				}
			}
		}
		string border = "+" + new string('-', Columns) + "+\n";
		StringBuilder screen = new StringBuilder(border);
		foreach (char[] row in grid)
		{
			screen.Append('|').Append(row).Append("|\n");
		}
		return screen.Append(border).ToString();
	}
}
