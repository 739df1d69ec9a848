// Stand-in for the Unity engine: the host's side of it (not an engine API). The host (example/ and the
// tests) calls this to reset the scene, make prefabs, run frames, click objects and press keys; here
// the engine's player loop runs the scripts' event functions, coroutines, physics and destroys.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double until;
			public bool endOfFrame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static HashSet<long> overlapping = new HashSet<long>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static double time;
		internal static int frame;

		/// <summary>What print wrote, in order.</summary>
		public static List<string> printed = new List<string>();
		/// <summary>Exceptions thrown by event functions and coroutines; each is printed and the frame goes on.</summary>
		public static List<System.Exception> errors = new List<System.Exception>();
		/// <summary>When set, print also writes to the console.</summary>
		public static bool echo;
		/// <summary>The assets that Resources.Load finds, by path.</summary>
		public static Dictionary<string, Object> resources = new Dictionary<string, Object>();

		/// <summary>An empty scene and a new run: time, input, prefs, logs and assets cleared.</summary>
		public static void Reset()
		{
			foreach(GameObject go in objects) {
				go.destroyed = true;
				foreach(Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			routines.Clear();
			destroys.Clear();
			overlapping.Clear();
			printed.Clear();
			errors.Clear();
			resources.Clear();
			time = 0;
			frame = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.mousePosition = Vector3.zero;
			Input.down.Clear();
			PlayerPrefs.DeleteAll();
			Application.loadedLevelName = "";
			AudioListener.volume = 1;
			AudioSource.playedAtPoint.Clear();
			Screen.width = 800;
			Screen.height = 600;
			Random.rng = new System.Random(0);
		}

		/// <summary>A new prefab: an asset that does not run, collide or get found; Instantiate makes scene copies of it.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		/// <summary>Presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.down.Add(key); }

		/// <summary>A mouse click on an object: OnMouseDown, OnMouseUp and OnMouseUpAsButton.</summary>
		public static void Click(GameObject go)
		{
			foreach(string message in new string[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }) {
				if(go.activeInHierarchy) go.SendMessage(message);
			}
		}

		/// <summary>Runs frames of the given length for that much time.</summary>
		public static void Run(float seconds, float step = 1 / 60f)
		{
			for(float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
		}

		/// <summary>One frame of the engine's player loop.</summary>
		public static void Frame(float seconds = 1 / 60f)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;

			foreach(MonoBehaviour b in Behaviours()) {
				if(b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) {
					b.started = true;
					IEnumerator routine = Call(b, "Start") as IEnumerator;
					if(routine != null) b.StartCoroutine(routine);
				}
			}
			foreach(MonoBehaviour b in Behaviours()) {
				if(b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "FixedUpdate");
			}
			foreach(Component c in All<Component>()) {
				if(c is Rigidbody) ((Rigidbody)c).Step(Time.deltaTime);
				if(c is NavMeshAgent) ((NavMeshAgent)c).Step(Time.deltaTime);
			}
			Triggers();
			foreach(MonoBehaviour b in Behaviours()) {
				if(b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			}
			foreach(Routine r in routines.ToArray()) {
				if(!r.endOfFrame && r.frame < frame && time >= r.until) Resume(r);
			}
			foreach(Routine r in routines.ToArray()) {
				if(r.endOfFrame) Resume(r);
			}
			foreach(KeyValuePair<Object, double> d in destroys.ToArray()) {
				if(d.Value <= time) {
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
			Input.down.Clear();
		}

		/// <summary>Ends the run: OnApplicationQuit on every behaviour.</summary>
		public static void Quit()
		{
			foreach(MonoBehaviour b in Behaviours()) Call(b, "OnApplicationQuit");
		}

		/// <summary>The components of type T on active scene objects: what the host sees of the scene.</summary>
		public static List<T> All<T>()
		{
			List<T> found = new List<T>();
			foreach(GameObject go in objects.ToArray()) {
				if(!go.inScene || !go.activeInHierarchy) continue;
				foreach(Component c in go.components) {
					if(c is T) found.Add((T)(object)c);
				}
			}
			return found;
		}

		static List<MonoBehaviour> Behaviours() { return All<MonoBehaviour>(); }

		static void Triggers()
		{
			List<Collider> colliders = All<Collider>().FindAll(c => c.enabled);
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if(!(a.isTrigger || b.isTrigger) || a.gameObject.root == b.gameObject.root || !a.Overlaps(b)) continue;
					int lo = System.Math.Min(a.GetInstanceID(), b.GetInstanceID()), hi = System.Math.Max(a.GetInstanceID(), b.GetInstanceID());
					long key = ((long)lo << 32) | (uint)hi;
					now.Add(key);
					if(!overlapping.Contains(key)) entered.Add(new Collider[] { a, b });
				}
			}
			overlapping = now;
			foreach(Collider[] pair in entered) {
				if(pair[0] && pair[1]) SendTrigger(pair[0], pair[1]);
				if(pair[0] && pair[1]) SendTrigger(pair[1], pair[0]);
			}
		}

		static void SendTrigger(Collider self, Collider other)
		{
			foreach(Component c in self.gameObject.components.ToArray()) {
				if(c is MonoBehaviour) Call(c, "OnTriggerEnter", other);
			}
		}

		// Runs a routine up to its next yield; false once it has ended.
		internal static bool Step(Routine r)
		{
			try {
				if(!r.body.MoveNext()) return false;
			} catch(System.Exception e) {
				Error(e);
				return false;
			}
			object wait = r.body.Current;
			r.frame = frame;
			r.endOfFrame = wait is WaitForEndOfFrame;
			r.until = wait is WaitForSeconds ? time + ((WaitForSeconds)wait).seconds : 0;
			return true;
		}

		static void Resume(Routine r)
		{
			if(!routines.Contains(r)) return;
			if(!r.owner || !r.owner.gameObject.activeInHierarchy || !Step(r)) routines.Remove(r);
		}

		// Runs the awake of every behaviour that is now active in the scene.
		internal static void Wake(GameObject go)
		{
			if(!go.inScene || !go.activeInHierarchy) return;
			foreach(Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if(b != null && !b.awoken && go.activeInHierarchy) {
					b.awoken = true;
					Call(b, "Awake");
				}
			}
			foreach(Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		// Calls an event function by name, whatever its access, in base classes too.
		internal static object Call(Component target, string name, params object[] args)
		{
			System.Type type = target.GetType();
			string key = type.FullName + "." + name + "/" + args.Length;
			MethodInfo method;
			if(!methods.TryGetValue(key, out method)) {
				for(System.Type t = type; t != null && method == null; t = t.BaseType) {
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if(m.Name == name && m.GetParameters().Length == args.Length) method = m;
					}
				}
				methods[key] = method;
			}
			if(method == null || target.destroyed) return null;
			try {
				return method.Invoke(target, args);
			} catch(TargetInvocationException e) {
				Error(e.InnerException);
				return null;
			}
		}

		static void Error(System.Exception e)
		{
			errors.Add(e);
			System.Console.Error.WriteLine(e);
		}

		internal static void Print(object message)
		{
			string line = message == null ? "Null" : message.ToString();
			printed.Add(line);
			if(echo) System.Console.WriteLine(line);
		}

		internal static void DestroyNow(Object obj)
		{
			if(!obj) return;
			GameObject go = obj as GameObject;
			if(go == null) {
				Component c = (Component)obj;
				if(c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			foreach(Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach(Component c in go.components.ToArray()) {
				if(c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy");
			}
			foreach(Component c in go.components) c.destroyed = true;
			go.transform.AttachTo(null);
			go.destroyed = true;
			objects.Remove(go);
			routines.RemoveAll(r => !r.owner);
		}

		// Instantiate: copies the hierarchy, then its public and serialized fields, pointing those that
		// point into the original at the copy; the copy's awake runs at once.
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			foreach(KeyValuePair<Object, Object> pair in map) {
				if(pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = original.name + "(Clone)";
			if(position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			Wake(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.AttachTo(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if(!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach(Component c in source.components) {
				if(c is Transform) continue;
				Component made = (Component)System.Activator.CreateInstance(c.GetType(), true);
				made.gameObject = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach(Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			for(System.Type t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == typeof(Host).Assembly;
					if(serialized && !f.IsDefined(typeof(System.NonSerializedAttribute), false)) f.SetValue(copy, Remap(f.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if(!ReferenceEquals(obj, null)) return map.ContainsKey(obj) ? map[obj] : obj;
			System.Array array = value as System.Array;
			if(array != null) {
				System.Array copy = System.Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if(value is IList || value is IDictionary) {
				object copy = System.Activator.CreateInstance(value.GetType());
				if(value is IList) {
					foreach(object item in (IList)value) ((IList)copy).Add(Remap(item, map));
				} else {
					foreach(DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add(e.Key, e.Value);
				}
				return copy;
			}
			return value;
		}
	}
}
