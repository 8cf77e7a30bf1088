// Stand-in for the game engine's built-in components (UnityEngine): camera, colliders and
// raycasts, renderers and materials, text, sound and particles. Nothing is drawn or heard.
namespace UnityEngine
{
	/// <summary>Orthographic, looking along +z, at a fixed 640x960 pixels.</summary>
	public class Camera : Behaviour
	{
		const float Width = 640f, Height = 960f;

		public float orthographicSize = 5f;
		public Color backgroundColor;

		float HalfWidth
		{
			get { return orthographicSize * Width / Height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Width * 2f - 1f) * HalfWidth, c.y + (position.y / Height * 2f - 1f) * orthographicSize, c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(((position.x - c.x) / HalfWidth + 1f) / 2f * Width, ((position.y - c.y) / orthographicSize + 1f) / 2f * Height, position.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
		}
	}

	/// <summary>A box of size times the object's world scale, centred on the object.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;
	}

	public class BoxCollider : Collider
	{
	}

	public class MeshCollider : Collider
	{
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>The nearest enabled collider on an active object that the ray meets within the distance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled)
				{
					continue;
				}
				Vector3 centre = c.transform.position, half = Vector3.Scale(c.size, c.transform.lossyScale) * 0.5f;
				float near = 0f, far = distance;
				for (int axis = 0; axis < 3 && near <= far; axis++)
				{
					float o = ray.origin[axis], d = ray.direction[axis], lo = centre[axis] - Mathf.Abs(half[axis]), hi = centre[axis] + Mathf.Abs(half[axis]);
					if (Mathf.Abs(d) < 1e-9f)
					{
						far = (o < lo || o > hi) ? -1f : far;
						continue;
					}
					float a = (lo - o) / d, b = (hi - o) / d;
					near = System.Math.Max(near, System.Math.Min(a, b));
					far = System.Math.Min(far, System.Math.Max(a, b));
				}
				if (near <= far && near < best)
				{
					best = near;
					hitInfo.transform = c.transform;
				}
			}
			return hitInfo.transform != null;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Material : Object
	{
		public Color color;

		public Material(Color color)
		{
			this.color = color;
		}

		public void SetColor(string propertyName, Color color)
		{
			if (propertyName == "_Color")
			{
				this.color = color;
			}
		}
	}

	public class Texture : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public float characterSize = 1f;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;
		public float emissionRate = 10f;
		/// <summary>Nothing is drawn.</summary>
		public void Play()
		{
		}
	}

	/// <summary>Plays for the clip's length of game time; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;
		public float pitch = 1f;
		double startedAt = double.MinValue;

		public bool isPlaying
		{
			get { return clip != null && Engine.now - startedAt < clip.length; }
		}

		public void Play()
		{
			startedAt = Engine.now;
		}

		public void Stop()
		{
			startedAt = double.MinValue;
		}
	}

	/// <summary>A silent clip of a given length.</summary>
	public class AudioClip : Object
	{
		public readonly float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}
}
