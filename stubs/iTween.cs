// Stand-in for the iTween tweening script: a tween is a component on its target that moves one
// value linearly over game time (time 0: at once), then calls its callbacks by name.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInOutQuad,
		easeInOutCubic
	}

	string kind;
	Hashtable args;
	Action<float> apply;
	float time, elapsed;
	bool done;

	/// <summary>Pairs of key and value; keys are matched without regard to case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool local = args.ContainsKey("isLocal") && (bool)args["isLocal"];
		Vector3 from = local ? t.localPosition : t.position;
		Vector3 to = args.ContainsKey("position") ? (Vector3)args["position"] : from;
		to = new Vector3(Number(args, "x", to.x), Number(args, "y", to.y), Number(args, "z", to.z));
		Run(target, "MoveTo", args, f =>
		{
			if (local)
			{
				t.localPosition = Vector3.Lerp(from, to, f);
			}
			else
			{
				t.position = Vector3.Lerp(from, to, f);
			}
		});
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		Vector3 from = t.localScale, to = (Vector3)args["scale"];
		Run(target, "ScaleTo", args, f => t.localScale = Vector3.Lerp(from, to, f));
	}

	/// <summary>Fades the alpha ("a") of the target's material colour.</summary>
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Material m = target.renderer.material;
		float from = m.color.a, to = Number(args, "a", from);
		Run(target, "ColorTo", args, f => m.color = new Color(m.color.r, m.color.g, m.color.b, from + (to - from) * f));
	}

	/// <summary>Calls onupdate on the target with the value, as an int when from and to are ints.</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		float from = Number(args, "from", 0f), to = Number(args, "to", 0f);
		bool ints = args["from"] is int && args["to"] is int;
		string onupdate = (string)args["onupdate"];
		Run(target, "ValueTo", args, f =>
		{
			float value = from + (to - from) * f;
			Engine.SendMessage(target, onupdate, ints ? (object)(int)Math.Round(value) : value);
		});
	}

	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.Components<iTween>().Where(t => t.kind == type && !t.done))
		{
			tween.done = true;
			Destroy(tween);
		}
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static void Run(GameObject target, string kind, Hashtable args, Action<float> apply)
	{
		Stop(target, kind);
		float time = Number(args, "time", 1f);
		if (time <= 0f)
		{
			apply(1f);
			Complete(target, args);
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.apply = apply;
		tween.time = time;
	}

	void Update()
	{
		if (done)
		{
			return;
		}
		elapsed += Time.deltaTime;
		apply(Math.Min(1f, elapsed / time));
		if (elapsed >= time)
		{
			done = true;
			Destroy(this);
			Complete(gameObject, args);
		}
	}

	static void Complete(GameObject target, Hashtable args)
	{
		if (args.ContainsKey("oncomplete"))
		{
			Engine.SendMessage(args["oncompletetarget"] as GameObject ?? target, (string)args["oncomplete"]);
		}
	}
}
