// Stand-in for the game engine (the old UnityEngine scripting API), not the engine itself: the
// frame loop, scenes, messages, coroutines and invokes, just enough for the game's scripts to run
// unchanged. Engine is the stand-in's own driver, for the player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Frame advances game time by exactly this step, one thirtieth of a second, unlike
		/// Unity, whose frame time varies from frame to frame.
		/// </summary>
		public const float Step = 1f / 30f;
		const double Epsilon = 1e-6;

		internal static double now;
		internal static long frame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<Component> toWake = new List<Component>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int deferring;
		static string pendingScene;

		/// <summary>Every line logged or printed by a stand-in, in order.</summary>
		public static readonly List<string> Output = new List<string>();
		public static int Errors { get; private set; }
		public static string Scene { get; private set; }

		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		/// <summary>An object made as an asset (a prefab): never woken, updated, found, hit or shown.</summary>
		public static GameObject Asset(string name)
		{
			return new GameObject(name) { asset = true };
		}

		public static void Say(string line)
		{
			Output.Add(line);
			Console.WriteLine(line);
		}

		internal static void Error(Exception e)
		{
			Errors++;
			Say(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}

		internal static void Error(string line)
		{
			Errors++;
			Say(line);
		}

		/// <summary>Clears objects, time, prefs and the service stand-ins, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
			{
				DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			toStart.Clear();
			toWake.Clear();
			toDestroy.Clear();
			routines.Clear();
			invokes.Clear();
			deferring = 0;
			pendingScene = null;
			Scene = null;
			now = 0;
			frame = 0;
			Errors = 0;
			Output.Clear();
			PlayerPrefs.Load(null);
			Input.Set(new Vector3(), false, false, false);
			Random.seed = 0;
			Prime31.Dialog.Reset();
			Prime31.ChartboostAndroid.Reset();
			Prime31.FacebookAndroid.Reset();
			Prime31.GoogleIAB.Reset();
			Swarm.Reset();
		}

		public static void LoadNow(string name)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
			{
				DestroyNow(go);
			}
			Scene = name;
			deferring++;
			scenes[name]();
			EndDeferring();
		}

		internal static void LoadLater(string name)
		{
			pendingScene = name;
		}

		/// <summary>One frame: Starts, Updates, coroutines and invokes due, then destroys and a pending load.</summary>
		public static void Frame()
		{
			frame++;
			now += Step;
			foreach (MonoBehaviour b in toStart.ToList())
			{
				if (b.destroyed)
				{
					toStart.Remove(b);
				}
				else if (b.Live)
				{
					toStart.Remove(b);
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToList())
			{
				if (b.started && b.Live)
				{
					Call(b, "Update");
				}
			}
			foreach (Routine r in routines.ToList())
			{
				if (!r.dead && r.frame < frame && now + Epsilon >= r.wakeAt)
				{
					r.Step();
				}
			}
			routines.RemoveAll(r => r.dead);
			foreach (Invocation i in invokes.ToList())
			{
				if (!i.dead && now + Epsilon >= i.due)
				{
					i.dead = i.rate < 0;
					i.due += i.rate;
					Call(i.owner, i.name);
				}
			}
			invokes.RemoveAll(i => i.dead);
			while (toDestroy.Count > 0)
			{
				List<Object> list = toDestroy.ToList();
				toDestroy.Clear();
				list.ForEach(DestroyNow);
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadNow(scene);
			}
		}

		internal static void Added(Component c)
		{
			if (deferring > 0)
			{
				toWake.Add(c);
			}
			else
			{
				Wake(c);
			}
		}

		static void EndDeferring()
		{
			if (--deferring > 0)
			{
				return;
			}
			List<Component> list = toWake.ToList();
			toWake.Clear();
			list.ForEach(Wake);
		}

		internal static void Wake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken && !b.destroyed && b.gameObject.InScene && b.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				behaviours.Add(b);
				toStart.Add(b);
				Call(b, "Awake");
				if (b.enabled)
				{
					Call(b, "OnEnable");
				}
			}
		}

		internal static void Disable(MonoBehaviour b)
		{
			routines.ForEach(r => r.dead |= r.owner == b);
			if (b.awoken && b.enabled)
			{
				Call(b, "OnDisable");
			}
		}

		internal static void Destroy(Object o)
		{
			if (o != null)
			{
				toDestroy.Add(o);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o is GameObject go && !go.destroyed)
			{
				go.transform.children.ToList().ForEach(t => DestroyNow(t.gameObject));
				go.components.Where(c => !(c is Transform)).ToList().ForEach(DestroyNow);
				go.transform.Attach(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c && !c.destroyed)
			{
				if (c is MonoBehaviour b)
				{
					if (b.gameObject.activeInHierarchy)
					{
						Disable(b);
					}
					behaviours.Remove(b);
					invokes.ForEach(i => i.dead |= i.owner == b);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Copies an object with its children and components; references into the copied tree point at the copies.</summary>
		internal static Object Copy(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			deferring++;
			GameObject copy = Clone(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			EndDeferring();
			return (Object)map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name) { active = source.active };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.Attach(go.transform);
			}
			return go;
		}

		// The engine copies serialized fields: all of its own components' fields, and the public or
		// [SerializeField] fields of scripts.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t.Namespace == "UnityEngine" || f.IsPublic || f.IsDefined(typeof(SerializeField)))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}

		static MethodInfo Method(Type type, string name, int argc)
		{
			if (!methods.TryGetValue((type, name, argc), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
				}
				methods[(type, name, argc)] = m;
			}
			return m;
		}

		/// <summary>Calls a script's method by name, as the engine's messages do: an exception is logged, not thrown.</summary>
		internal static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name, args.Length);
			try
			{
				return m?.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Error(e.InnerException);
				return null;
			}
		}

		/// <summary>Calls the method on every script of the object; one that returns IEnumerator starts as a coroutine.</summary>
		internal static void SendMessage(GameObject go, string name, params object[] args)
		{
			// An object with no script method of that name gets no error here. Unity's
			// SendMessage, with its default options, logs an error when nothing receives the
			// message.
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (Call(b, name, args) is IEnumerator routine)
				{
					b.StartCoroutine(routine);
				}
			}
		}

		internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
		{
			if (body == null)
			{
				return;
			}
			Routine r = new Routine { owner = owner, name = name, body = body };
			routines.Add(r);
			r.Step();
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			routines.ForEach(r => r.dead |= r.owner == owner && r.name == name);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, name = name, due = now + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			invokes.ForEach(i => i.dead |= i.owner == owner && i.name == name);
		}

		class Routine
		{
			internal MonoBehaviour owner;
			internal string name;
			internal IEnumerator body;
			internal double wakeAt;
			internal long frame;
			internal bool dead;

			internal void Step()
			{
				try
				{
					if (!body.MoveNext())
					{
						dead = true;
						return;
					}
					frame = Engine.frame;
					wakeAt = body.Current is WaitForSeconds wait ? now + wait.seconds : 0;
				}
				catch (Exception e)
				{
					dead = true;
					Error(e);
				}
			}
		}

		class Invocation
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double due;
			internal float rate;
			internal bool dead;
		}
	}
}
