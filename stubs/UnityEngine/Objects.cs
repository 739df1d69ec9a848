// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			if(IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// Only a GameObject can be cloned here: a component passed in throws an
		/// InvalidCastException, unlike Unity, which clones the component's object and returns the
		/// cloned component.
		/// </summary>
		public static Object Instantiate(Object original) { return Host.Clone((GameObject)original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone((GameObject)original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if(!IsNull(obj)) Host.destroys.Add(new KeyValuePair<Object, double>(obj, Host.time + t)); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isAsset, kept;
		string goName;

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			goName = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		public override string name { get { return goName; } set { goName = value; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal GameObject root { get { Transform t = transform; while(t.parent != null) t = t.parent; return t.gameObject; } }
		internal bool inScene { get { return !destroyed && !root.isAsset; } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			if(value) {
				Host.Wake(this);
			} else {
				Host.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(System.Type type)
		{
			Component c = (Component)System.Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.Wake(this);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components) {
				if(c is T) return (T)(object)c;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			if(!activeInHierarchy) return;
			foreach(Component c in components) {
				if(c is T) found.Add((T)(object)c);
			}
			foreach(Transform child in transform.children) child.gameObject.Collect(found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			foreach(Component c in components.ToArray()) {
				if(c is MonoBehaviour) Host.Call(c, methodName, args);
			}
		}

		// A name, or a path such as "/UICanvas" from the root; active scene objects only.
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach(GameObject go in Host.objects.ToArray()) {
				if(go.name != parts[0] || !go.inScene || !go.activeInHierarchy) continue;
				if(fromRoot && go.transform.parent != null) continue;
				if(parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if(t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach(GameObject go in Host.objects.ToArray()) {
				if(go.tag == tag && go.inScene && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[System.NonSerialized]
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[System.NonSerialized]
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if(!gameObject.activeInHierarchy) {
				print("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Host.Routine r = new Host.Routine { owner = this, body = routine };
			if(Host.Step(r)) Host.routines.Add(r);
			return new Coroutine();
		}

		public static void print(object message) { Host.Print(message); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		// Keeps the world position and rotation, as the engine does by default.
		public void SetParent(Transform newParent)
		{
			// Only position and rotation are restored: localScale is left as it was, so the world
			// scale changes under a scaled parent, unlike Unity, which also keeps the world scale.
			Vector3 pos = position;
			Quaternion rot = rotation;
			AttachTo(newParent);
			position = pos;
			rotation = rot;
		}

		internal void AttachTo(Transform newParent)
		{
			if(parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if(newParent != null) newParent.children.Add(this);
		}

		public void SetAsFirstSibling()
		{
			// A root transform keeps its place here, unlike Unity, which moves it first among the
			// scene's roots.
			if(parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}

		// A child by name, or a path of names; inactive children are found too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach(string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if(t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation) { position += rotation * translation; }

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if(dir.magnitude > 0) rotation = Quaternion.LookRotation(dir);
		}
	}

	public class Coroutine { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class SerializeField : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class HideInInspector : System.Attribute { }
}
