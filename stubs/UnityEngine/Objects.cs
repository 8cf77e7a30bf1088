// Stand-in for the game engine's object model (UnityEngine): objects, components, transforms and
// scripts, with the life cycle that shared/DESIGN.md describes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>Takes effect at the end of the frame; null does nothing.</summary>
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Copy(original);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.kept = true;
		}

		/// <summary>The components of that type on active objects of the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.Components<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, asset, destroyed;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene
		{
			get { return !destroyed && !transform.root.gameObject.asset; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		/// <summary>The first active object of the scene with that name.</summary>
		public static GameObject Find(string name)
		{
			// A name with '/' is compared as one whole name here, unlike Unity, which reads it as
			// a path down the hierarchy.
			return Engine.objects.FirstOrDefault(g => g.name == name && g.InScene && g.activeInHierarchy);
		}

		public T GetComponent<T>() where T : Component
		{
			return Components<T>().FirstOrDefault();
		}

		internal IEnumerable<T> Components<T>() where T : Component
		{
			return components.OfType<T>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Attach(new T());
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		/// <summary>Scripts of the objects that this changes wake or get OnEnable, or get OnDisable.</summary>
		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (was == activeInHierarchy || !InScene)
			{
				return;
			}
			foreach (MonoBehaviour b in ActiveTree().SelectMany(g => g.Components<MonoBehaviour>()).ToList())
			{
				if (!value)
				{
					Engine.Disable(b);
				}
				else if (!b.awoken)
				{
					Engine.Wake(b);
				}
				else if (b.enabled)
				{
					Engine.Call(b, "OnEnable");
				}
			}
		}

		IEnumerable<GameObject> ActiveTree()
		{
			return new[] { this }.Concat(transform.children.Where(t => t.gameObject.active).SelectMany(t => t.gameObject.ActiveTree()));
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool destroyed;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public Renderer renderer
		{
			get { return go.renderer; }
		}

		public AudioSource audio
		{
			get { return go.audio; }
		}

		public Collider collider
		{
			get { return go.collider; }
		}

		public T GetComponent<T>() where T : Component
		{
			return go.GetComponent<T>();
		}
	}

	/// <summary>Position and scale only: world = parent world + parent scale * local.</summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform up;
		Vector3 local;
		Vector3 scale = Vector3.one;

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 world = position;
				Attach(value);
				position = world;
			}
		}

		internal void Attach(Transform parent)
		{
			up?.children.Remove(this);
			up = parent;
			parent?.children.Add(this);
		}

		internal Transform root
		{
			get { return up == null ? this : up.root; }
		}

		public Vector3 localPosition
		{
			get { return local; }
			set { local = value; }
		}

		public Vector3 localScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal Vector3 lossyScale
		{
			get { return up == null ? scale : Vector3.Scale(up.lossyScale, scale); }
		}

		public Vector3 position
		{
			get { return up == null ? local : up.position + Vector3.Scale(up.lossyScale, local); }
			set
			{
				if (up == null)
				{
					local = value;
					return;
				}
				Vector3 s = up.lossyScale, d = value - up.position;
				local = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		/// <summary>A direct child by name.</summary>
		public Transform FindChild(string name)
		{
			// A path such as "a/b" is compared as one name in this stub, unlike Unity, whose
			// lookup by name follows the path.
			return children.FirstOrDefault(t => t.name == name);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field here, so changing it calls no OnEnable or OnDisable, unlike
		/// Unity's enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal bool Live
		{
			get { return !destroyed && enabled && gameObject.InScene && gameObject.activeInHierarchy; }
		}

		/// <summary>Runs the body at once up to its first yield.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			// Returns nothing in this stub, unlike Unity, which returns a Coroutine handle.
			Engine.StartRoutine(this, null, routine);
		}

		public void StartCoroutine(string methodName)
		{
			Engine.StartRoutine(this, methodName, Engine.Call(this, methodName) as IEnumerator);
		}

		/// <summary>Stops every coroutine started under that name on this behaviour.</summary>
		public void StopCoroutine(string methodName)
		{
			Engine.StopRoutines(this, methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}
	}
}
