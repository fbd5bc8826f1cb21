// Stands in for the Unity player loop: messages, coroutines, invokes, Instantiate/Destroy, scenes, physics triggers, Time, Application, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Runs a frame-by-frame imitation of the Unity player loop, calling script messages by
	/// reflection. EngineHost.Step advances Time, moves rigidbodies and sends trigger messages,
	/// then Start, Update, invokes, coroutines, animations and LateUpdate. It ends the frame with
	/// end-of-frame coroutines, due destroys and any requested level load. Scenes are registered
	/// build actions, and the live objects sit in one shared list that Reset clears.
	/// </summary>
	static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string name; public float due, rate; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float due)> destroys = new List<(Object, float)>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string loadName;
		internal static bool building;
		internal static AsyncOperation loadOp;
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static GameObject[] Live() => objects.Where(g => !g.dead && g.InScene).ToArray();
		internal static GameObject GoOf(Object o) => o as GameObject ?? (o as Component)?.go;
		internal static MonoBehaviour[] Behaviours() => Live().Where(g => g.Runs).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToArray();

		// Messages are found by name, public or private, in the class or its bases.
		static MethodInfo Method(Type t, string name, bool arg)
		{
			if (!methods.TryGetValue((t, name + arg), out var m))
			{
				for (var k = t; k != null && m == null; k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length == (arg ? 1 : 0) ? 0 : 1).FirstOrDefault();
				methods[(t, name + arg)] = m;
			}
			return m;
		}
		internal static bool Call(MonoBehaviour b, string name, object arg = null) => Call(b, name, arg, out _);
		internal static bool Call(MonoBehaviour b, string name, object arg, out object result)
		{
			result = null;
			var m = Method(b.GetType(), name, arg != null);
			if (m == null) return false;
			var ps = m.GetParameters();
			// A number sent to a method taking another number type is converted, as Unity's message call does.
			if (ps.Length == 1 && arg is IConvertible && ps[0].ParameterType.IsPrimitive && arg.GetType() != ps[0].ParameterType) arg = Convert.ChangeType(arg, ps[0].ParameterType);
			try { result = m.Invoke(b, ps.Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			return true;
		}

		// Awake once the object runs, then OnEnable/OnDisable as the behaviour's state changes.
		internal static void Sync(MonoBehaviour b)
		{
			if (building) return;
			bool runs = !b.dead && b.go.Runs;
			if (runs && !b.awoken) { b.awoken = true; Call(b, "Awake"); runs = !b.dead && b.go.Runs; }
			bool on = runs && b.enabled;
			if (on != b.on) { b.on = on; Call(b, on ? "OnEnable" : "OnDisable"); }
			if (!runs) routines.ForEach(c => { if (ReferenceEquals(c.owner, b)) c.done = true; });
		}
		internal static void Refresh(GameObject g)
		{
			foreach (var t in g.tr.Tree()) foreach (var b in t.go.comps.OfType<MonoBehaviour>().ToArray()) Sync(b);
		}

		internal static void Kill(Object o)
		{
			if ((object)o == null || o.dead) return;
			if (o is GameObject g)
			{
				foreach (var k in g.tr.kids.ToArray()) Kill(k.go);
				foreach (var c in g.comps.ToArray()) if (!(c is Transform)) Kill(c);
				g.tr.par?.kids.Remove(g.tr);
				g.tr.par = null;
				g.dead = g.tr.dead = true;
				objects.Remove(g);
				return;
			}
			if (o is Transform t) { Kill(t.go); return; }
			if (o is MonoBehaviour b)
			{
				if (b.on) { b.on = false; Call(b, "OnDisable"); }
				if (b.awoken) Call(b, "OnDestroy");
				invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
				routines.ForEach(c => { if (ReferenceEquals(c.owner, b)) c.done = true; });
			}
			if (o is Component x) x.go.comps.Remove(x);
			o.dead = true;
		}

		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			var src = GoOf(o);
			if ((object)src == null) return o is Material m ? new Material(m) { name = o.name + "(Clone)" } : o.Copy();
			var map = new Dictionary<Object, Object>();
			var g = Copy(src, map, null);
			g.name = src.name + "(Clone)";
			if (pos.HasValue) { g.tr.lp = pos.Value; g.tr.localRotation = rot.Value; }
			else { g.tr.lp = src.tr.position; g.tr.localRotation = src.tr.rotation; }
			foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
			Refresh(g);
			return o is GameObject ? g : map[o];
		}
		static GameObject Copy(GameObject s, Dictionary<Object, Object> map, Transform parent)
		{
			var g = new GameObject(s.name) { self = s.self, tag = s.tag, layer = s.layer };
			map[s] = g;
			map[s.tr] = g.tr;
			g.tr.lp = s.tr.lp; g.tr.lr = s.tr.lr; g.tr.le = s.tr.le; g.tr.ls = s.tr.ls;
			if ((object)parent != null) { g.tr.par = parent; parent.kids.Add(g.tr); }
			foreach (var c in s.comps)
				if (!(c is Transform))
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					g.comps.Add(n);
					map[c] = n;
				}
			foreach (var k in s.tr.kids) Copy(k.go, map, g.tr);
			return g;
		}
		// Copies what Unity serializes (public or [SerializeField] fields; every field of engine types); references into the copied hierarchy point at the copies.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
					{
						var v = Conv(f.GetValue(from), map, depth);
						if (v != Skip) f.SetValue(to, v);
					}
		}
		static readonly object Skip = new object();
		static object Conv(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Array a)
			{
				var r = (Array)a.Clone();
				for (int i = 0; i < r.Length; i++) { var e = Conv(a.GetValue(i), map, depth); r.SetValue(e == Skip ? null : e, i); }
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = Conv(x, map, depth); l.Add(e == Skip ? null : e); }
				return l;
			}
			if (depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System"))
			{
				var c = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, c, map, depth + 1);
				return c;
			}
			return Skip;
		}

		internal static Coroutine Start(MonoBehaviour b, IEnumerator e, string name)
		{
			if (e == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			if (!b.go.Runs) { Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = b };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); c.done = true; break; }
				if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
				if (e.Current is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = e.Current;
				c.frame = Time.frameCount;
				if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until;
				case Coroutine o: return o.done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return Time.frameCount > c.frame;
			}
		}
		internal static void RunRoutines(bool endOfFrame)
		{
			foreach (var c in routines.ToArray()) if (!c.done && Ready(c, endOfFrame)) Advance(c);
			routines.RemoveAll(c => c.done);
		}

		internal static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				if (i.rate < 0) invokes.Remove(i); else i.due += Mathf.Max(i.rate, 1e-4f);
				if (!Call(i.owner, i.name)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// Triggers: overlapping world boxes of running, enabled colliders where one side is a trigger.
		internal static void RunPhysics()
		{
			// Rigidbodies here only gain gravity and drift by their velocity; solid colliders
			// never push each other apart, unlike Unity's physics.
			foreach (var r in Live().Where(g => g.Runs).Select(g => g.rigidbody).Where(r => (object)r != null && !r.isKinematic))
			{
				if (r.useGravity) r.velocity += Physics.gravity * Time.deltaTime;
				r.transform.position += r.velocity * Time.deltaTime;
			}
			var cs = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					Collider a = cs[i], b = cs[j];
					// Overlap is tested on world bounding boxes, and neither collider needs a
					// Rigidbody. Unity tests the real collider shapes and sends trigger messages
					// only when at least one of the pair has a Rigidbody.
					if (!(a.isTrigger || b.isTrigger) || a.go == b.go || !a.bounds.Intersects(b.bounds)) continue;
					var key = a.id < b.id ? (a, b) : (b, a);
					now.Add(key);
					string m = touching.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
					Send(a.go, m, b);
					Send(b.go, m, a);
				}
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b))) { Send(a.go, "OnTriggerExit", b); Send(b.go, "OnTriggerExit", a); }
			touching = now;
		}
		internal static Collider[] Colliders() => Live().Where(g => g.Runs).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.enabled).ToArray();
		static void Send(GameObject g, string m, Collider other)
		{
			if (!g.dead && !other.dead) foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) if (!b.dead) Call(b, m, other);
		}

		internal static void DoLoad(string name)
		{
			foreach (var g in Live()) if ((object)g.tr.parent == null && !g.keep) Kill(g);
			Application.loadedLevelName = name;
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Level '" + name + "' is not registered"); return; }
			// As a scene file: every object and field is in place before the first Awake/OnEnable.
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (var g in Live()) if ((object)g.tr.parent == null) Refresh(g);
		}
		internal static void EndOfFrame()
		{
			RunRoutines(true);
			foreach (var d in destroys.ToArray()) if (d.due <= Time.time) { destroys.Remove(d); Kill(d.obj); }
			if (loadName == null) return;
			if (loadOp != null && !(loadOp.allowSceneActivation && loadOp.progress >= 0.9f)) { loadOp.progress = 0.9f; return; }
			var (n, op) = (loadName, loadOp);
			loadName = null; loadOp = null;
			DoLoad(n);
			if (op != null) { op.progress = 1; op.isDone = true; }
		}
	}

	public static class EngineHost
	{
		public static bool EchoLog = true;
		internal static void Write(string line) { if (EchoLog) Console.Error.WriteLine(line); }

		// What the build sets on a component before it wakes (fields a build fixes, e.g. its channel).
		public static Action<Component> Build;

		public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
		public static void LoadScene(string name) => Engine.DoLoad(name);
		// An object outside the scene (a prefab): its scripts wake only in clones made by Instantiate.
		public static GameObject Prefab(string name) => new GameObject(name) { asset = true };
		public static GameObject[] Objects => Engine.Live();
		public static GameObject[] Roots => Engine.Live().Where(g => (object)g.transform.parent == null).ToArray();
		public static MonoBehaviour[] Behaviours => Engine.Behaviours();

		// One frame: input, physics, Start, Update, invokes, coroutines, animations, LateUpdate, end of frame.
		public static void Step(float dt = 1 / 30f)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			Engine.RunPhysics();
			// No FixedUpdate is ever sent, and physics runs once per Step with the frame's
			// deltaTime, unlike Unity's fixed timestep.
			foreach (var b in Engine.Behaviours()) if (b.on && !b.started && !b.dead) { b.started = true; Engine.Call(b, "Start"); }
			foreach (var b in Engine.Behaviours()) if (b.on && b.started && !b.dead) Engine.Call(b, "Update");
			Engine.RunInvokes();
			Engine.RunRoutines(false);
			foreach (var g in Engine.Live()) if (g.Runs) foreach (var a in g.comps.OfType<Animation>()) a.Advance(Time.deltaTime);
			foreach (var b in Engine.Behaviours()) if (b.on && b.started && !b.dead) Engine.Call(b, "LateUpdate");
			Engine.EndOfFrame();
		}

		public static void SendApplicationPause(bool paused) { foreach (var b in Engine.Behaviours()) Engine.Call(b, "OnApplicationPause", paused); }
		public static void SendApplicationQuit() { foreach (var b in Engine.Behaviours()) Engine.Call(b, "OnApplicationQuit"); }

		public static void Touch(float x, float y) => Input.taps.Enqueue(new Vector3(x, y));

		// The open on-screen keyboard gets the text and closes, as a device's does; false when none is open.
		public static bool Type(string text)
		{
			var k = TouchScreenKeyboard.current;
			if (k == null || !k.active) return false;
			k.text = text; k.done = true; k.active = false;
			return true;
		}

		// UnitySendMessage from a native plugin: the message with one string to the named object.
		public static bool SendMessage(string objectName, string method, string arg)
		{
			var g = GameObject.Find(objectName);
			if (g == null) return false;
			g.SendMessage(method, arg);
			return true;
		}

		public static string PlayerPrefsPath { get => PlayerPrefs.path; set { PlayerPrefs.path = value; PlayerPrefs.Load(); } }

		public static void Reset(bool clearPlayerPrefs = false)
		{
			foreach (var g in Engine.Live()) if ((object)g.transform.parent == null) Engine.Kill(g);
			Engine.objects.Clear(); Engine.destroys.Clear(); Engine.invokes.Clear(); Engine.routines.Clear();
			Engine.scenes.Clear(); Engine.touching.Clear();
			Engine.loadName = null; Engine.loadOp = null; Engine.building = false;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0; Time.timeScale = 1;
			TouchScreenKeyboard.current = null;
			Input.taps.Clear(); Input.held = Input.wasHeld = Input.tapping = false;
			Application.loadedLevelName = "";
			if (clearPlayerPrefs) PlayerPrefs.DeleteAll();
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
		// The host's frame clock, unscaled, so runs are repeatable.
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		static string Dir(string env, string sub)
		{
			var d = Environment.GetEnvironmentVariable(env) ?? Path.Combine(Path.GetTempPath(), "unity-standin", sub);
			Directory.CreateDirectory(d);
			return d;
		}
		/// <summary>
		/// These are fixed values: the player reports that it is not the editor and that it runs on
		/// Android, whatever host runs it.
		/// </summary>
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// Only stored: Step is paced by the host and never reads it, while Unity caps the frame
		/// rate with it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath => Dir("UNITY_DATA_PATH", "data");
		/// <summary>
		/// A fixed temporary folder that is not created here, rather than the game's data folder as
		/// in Unity.
		/// </summary>
		public static string dataPath => Path.Combine(Path.GetTempPath(), "unity-standin", "app");
		public static void LoadLevel(string name) { Engine.loadName = name; Engine.loadOp = null; }
		public static AsyncOperation LoadLevelAsync(string levelName) { Engine.loadName = levelName; return Engine.loadOp = new AsyncOperation(); }
		/// <summary>
		/// Only logs the address; unlike Unity, nothing is opened.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Debug
	{
		public static void Log(object message) => EngineHost.Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => EngineHost.Write("Warning: " + message);
		public static void LogError(object message) => EngineHost.Write("Error: " + message);
		public static void LogException(Exception exception) => EngineHost.Write("Exception: " + exception);
	}
}
