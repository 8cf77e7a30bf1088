// Stand-in for the game engine's value types and static services (UnityEngine): vectors, colours,
// time, input, randomness, logging, scene loading and PlayerPrefs (kept in a text file when given one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one
		{
			get { return new Vector3(1f, 1f, 1f); }
		}

		internal float this[int axis]
		{
			get { return axis == 0 ? x : axis == 1 ? y : z; }
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f); }
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public static class Random
	{
		static System.Random source = new System.Random();

		public static int seed
		{
			set { source = new System.Random(value); }
		}

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max)
		{
			return source.Next(min, max);
		}
	}

	/// <summary>Game time: fixed steps of Engine.Step.</summary>
	public static class Time
	{
		public static float deltaTime
		{
			get { return Engine.Step; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Engine.now; }
		}
	}

	public static class Input
	{
		static bool down, held, up;

		public static Vector3 mousePosition { get; private set; }

		/// <summary>The pointer for the next frame, as the player feeds it.</summary>
		public static void Set(Vector3 position, bool pressed, bool holding, bool released)
		{
			mousePosition = position;
			down = pressed;
			held = pressed || holding;
			up = released;
		}

		/// <summary>
		/// Only button 0 is ever reported in this stub, unlike Unity, which also reports the other
		/// mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && held;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class HideInInspector : Attribute
	{
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Say(message?.ToString());
		}

		public static void LogError(object message)
		{
			Engine.Error(message?.ToString());
		}
	}

	public enum SystemLanguage
	{
		English
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			// Always English in this stub, unlike Unity, which reports the device's language.
			get { return SystemLanguage.English; }
		}

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Engine.LoadLater(name);
		}

		public static void LoadLevelAsync(string name)
		{
			// In this stub it loads at the end of the frame just like LoadLevel and returns
			// nothing, unlike Unity, which loads in the background and returns an AsyncOperation.
			Engine.LoadLater(name);
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			// A fixed string in this stub, unlike Unity, which reports the actual device model.
			get { return "console"; }
		}

		public static string operatingSystem
		{
			get { return Environment.OSVersion.Platform.ToString(); }
		}
	}

	/// <summary>One key a line in the file: name, int|float|string, value, separated by tabs.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>Reads the prefs file (none: prefs in memory only).</summary>
		public static void Load(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path))
			{
				return;
			}
			foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
			{
				values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[1] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
			}
		}

		public static void Save()
		{
			if (file != null)
			{
				File.WriteAllLines(file, values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
					p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			}
		}
	}
}
