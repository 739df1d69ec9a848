// Stand-in for the Unity engine (UnityEngine): time, input, prefs, scenes, resources, camera, agents,
// animation, audio and the data-only types that the game's scripts call. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Host.time; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

		/// <summary>The host moves the mouse by setting this, in screen pixels.</summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600 in this stub, unlike Unity, where these give the real screen size.
		/// </summary>
		public static int width = 800;
		public static int height = 600;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory here and are lost when the process ends, unlike Unity, which
		/// saves PlayerPrefs to disk.
		/// </summary>
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class Application
	{
		/// <summary>The host may point this at a folder of its own.</summary>
		public static string persistentDataPath = System.IO.Path.GetTempPath();
		public static string loadedLevelName { get; internal set; }

		// Destroys every scene object that DontDestroyOnLoad did not keep; the host builds the next scene.
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			foreach(GameObject go in Host.objects.ToArray()) {
				if(go.inScene && go.transform.parent == null && !go.kept) Host.DestroyNow(go);
			}
		}
	}

	public static class Resources
	{
		public static Object Load(string path, System.Type systemTypeInstance)
		{
			Object asset;
			return Host.resources.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get { return Host.All<Camera>().Find(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		// Half the view's width and height at one unit in front of the camera.
		Vector2 HalfView()
		{
			float h = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360);
			return new Vector2(h * Screen.width / Screen.height, h);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView();
			return new Vector3(0.5f + local.x / (2 * local.z * half.x), 0.5f + local.y / (2 * local.z * half.y), local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfView();
			float x = (position.x / Screen.width - 0.5f) * 2 * half.x * position.z;
			float y = (position.y / Screen.height - 0.5f) * 2 * half.y * position.z;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 point = ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
			return new Ray(transform.position, point - transform.position);
		}
	}

	// No navmesh: an enabled agent moves straight toward its destination at its speed.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		bool hasPath, stopped;
		Vector3 target;

		public Vector3 destination { get { return target; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasPath = true;
			return true;
		}

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		internal void Step(float deltaTime)
		{
			if(!enabled || !hasPath || stopped) return;
			Vector3 way = target - transform.position;
			way.y = 0;
			if(way.magnitude > 0) transform.rotation = Quaternion.LookRotation(way);
			transform.position = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		/// <summary>The state last played.</summary>
		public string state { get; private set; }

		public void Play(string stateName) { state = stateName; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>The clips that PlayClipAtPoint played, in order.</summary>
		public static List<AudioClip> playedAtPoint = new List<AudioClip>();

		public AudioClip clip;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a
		/// non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { playedAtPoint.Add(clip); }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class Material : Object { }

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
		public override string ToString() { return text; }
	}

	public class SkinnedMeshRenderer : Component
	{
		public Material[] materials = new Material[0];
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class LineRenderer : Component
	{
		List<Vector3> positions = new List<Vector3>();
		public Color startColor, endColor;

		public void SetPosition(int index, Vector3 position)
		{
			while(positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}

		/// <summary>Reads a position back.</summary>
		public Vector3 GetPosition(int index) { return positions[index]; }

		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class GUIText : Behaviour
	{
		public string text;
		public Color color = Color.white;
	}
}
