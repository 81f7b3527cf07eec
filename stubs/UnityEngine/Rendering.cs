// Stand-in for the Unity engine (UnityEngine): cameras (orthographic, one world unit per screen pixel) and
// rendering/animation/sound state that is kept but not drawn or played — Camera, Renderer, SpriteRenderer,
// LineRenderer, Material, Animation, AudioSource, AudioClip, Gizmos.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in Engine.components)
				{
					if (!(c is Camera cam) || cam.destroyed || !cam.go.activeInHierarchy) continue;
					if (cam.go.tag == "MainCamera") return cam;
					if (first == null && cam.enabled) first = cam;
				}
				return first;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position - transform.position;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.position + position;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + position.x, c.y + position.y, c.z), Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;

		// stand-in: the size of what is drawn (bounds are centred on transform.position)
		public Vector3 size;

		public Bounds bounds { get { return new Bounds(transform.position, size); } }

		public Material material { get { return mat ?? (mat = new Material()); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> positions = new List<Vector3>();

		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material()
		{
		}

		public Color color { get; set; } = Color.white;

		public void SetTextureOffset(string name, Vector2 value)
		{
			offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
		}
	}

	// no clips here: Play starts "playing" and it stays so
	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = true;
			return true;
		}

		public bool Play(string animation)
		{
			isPlaying = true;
			return true;
		}
	}

	public class AudioClip : Object
	{
		// stand-in: a clip is known by its name (the scene's imported asset)
		public AudioClip(string name)
		{
			objectName = name;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
