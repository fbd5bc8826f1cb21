// Stands in for the Unity 4 object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Object identity, fake-null comparison and the GameObject/Component hierarchy. Creating
	/// objects, activating them, enabling behaviours and AddComponent call into Engine, so Awake,
	/// OnEnable and OnDisable follow state changes. Destroy only queues the object for the end of
	/// the frame.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int ids;
		internal int id = ++ids;
		internal bool dead;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		internal Object Copy() { var c = (Object)MemberwiseClone(); c.id = ++ids; c.dead = false; return c; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object x ? Same(this, x) : o == null && dead;
		public override int GetHashCode() => id;
		// Unity's "fake null": a destroyed object equals null.
		static bool Same(Object a, Object b) => (object)a == null ? (object)b == null || b.dead : (object)b == null ? a.dead : ReferenceEquals(a, b);
		public static bool operator ==(Object a, Object b) => Same(a, b);
		public static bool operator !=(Object a, Object b) => !Same(a, b);
		public static implicit operator bool(Object o) => !Same(o, null);
		public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.destroys.Add((obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
		public static void DontDestroyOnLoad(Object target) { var g = Engine.GoOf(target); if ((object)g != null) g.transform.root.gameObject.keep = true; }
		/// <summary>
		/// Components of inactive objects, and inactive objects themselves, are included here,
		/// unlike Unity's FindObjectsOfType, which skips them. Objects under an EngineHost.Prefab
		/// root are left out.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) => Engine.Live().SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Where(type.IsInstanceOfType).ToArray();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, asset, keep;
		internal Transform tr;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform { go = this };
			comps.Add(tr);
			Engine.objects.Add(this);
		}
		internal bool InScene => !tr.root.go.asset;
		internal bool Runs => !dead && activeInHierarchy && InScene;
		public Transform transform => tr;
		public GameObject gameObject => this;
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Camera camera => GetComponent<Camera>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public bool activeSelf => self;
		public bool activeInHierarchy => self && ((object)tr.parent == null || tr.parent.go.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value) { if (self == value) return; self = value; Engine.Refresh(this); }
		public void SetActiveRecursively(bool state) { foreach (var t in tr.Tree()) t.go.self = state; Engine.Refresh(this); }
		public bool CompareTag(string tag) => this.tag == tag;

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)GetComponent(r.type) == null) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			EngineHost.Build?.Invoke(c);
			if (c is MonoBehaviour b) Engine.Sync(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool hit = false;
			foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
				if (!b.dead) hit |= Engine.Call(b, methodName, value);
			if (!hit && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		// Active objects only; "a/b" is a path from a root.
		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split('/', 2);
			foreach (var g in Engine.Live())
				if (g.activeInHierarchy && g.name == parts[0] && (parts.Length == 1 || (object)g.tr.parent == null))
				{
					var t = parts.Length == 1 ? g.tr : g.tr.Find(parts[1]);
					if ((object)t != null && t.go.activeInHierarchy) return t.go;
				}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Animation animation => go.animation;
		public Renderer renderer => go.renderer;
		public Collider collider => go.collider;
		public Rigidbody rigidbody => go.rigidbody;
		public Camera camera => go.camera;
		public bool CompareTag(string tag) => go.tag == tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set { _enabled = value; if (this is MonoBehaviour b) Engine.Sync(b); } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, on;
		public static void print(object message) => Debug.Log(message);
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) => Engine.Start(this, Engine.Call(this, methodName, value, out var r) ? r as IEnumerator : null, methodName);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public Type type; public RequireComponent(Type requiredComponent) { type = requiredComponent; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
