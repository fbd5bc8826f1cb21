// Stands in for Unity's device side: Input fed by the host, Screen, SystemInfo, on-screen keyboard, PlayerPrefs in a file, WWW over HttpClient, Resources placeholders, the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	// One finger / the left mouse button, driven by the host (EngineHost.Touch).
	public static class Input
	{
		internal static Queue<Vector3> taps = new Queue<Vector3>();
		internal static bool held, wasHeld, tapping;
		internal static Vector3 pos;
		static bool down, up;
		internal static void NextFrame()
		{
			if (tapping) { held = tapping = false; }
			else if (!held && taps.Count > 0) { pos = taps.Dequeue(); held = tapping = true; }
			down = held && !wasHeld;
			up = !held && wasHeld;
			wasHeld = held;
		}
		public static Vector3 mousePosition => pos;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static int touchCount => held || up ? 1 : 0;
		public static Touch GetTouch(int index) => new Touch { position = pos, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Stationary };
	}

	public static class Screen
	{
		public static int width => 800;
		public static int height => 480;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "stand-in-device";
		public static string deviceModel => "Stand-in Android Device";
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
	}

	public enum TouchScreenKeyboardType { Default, NumberPad, NamePhonePad }

	// The on-screen keyboard: the last one opened takes the text typed on the device (EngineHost.Type).
	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard current;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
			=> current = new TouchScreenKeyboard { text = text, active = true };
	}

	// Kept as JSON in the file EngineHost.PlayerPrefsPath (env UNITY_PLAYERPREFS, else under the temp folder).
	public static class PlayerPrefs
	{
		internal static string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "unity-standin", "playerprefs.json");
		static Dictionary<string, string> prefs;
		static Dictionary<string, string> Prefs { get { if (prefs == null) Load(); return prefs; } }
		internal static void Load() => prefs = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
		static void Set(string key, string v) { Prefs[key] = v; Save(); }
		static string Get(string key, char kind) => Prefs.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
		public static void SetInt(string key, int value) => Set(key, "i:" + value);
		public static void SetString(string key, string value) => Set(key, "s:" + value);
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllText(path, JsonSerializer.Serialize(Prefs));
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	// Real HTTP on a background task; a coroutine that yields it resumes once isDone.
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
		volatile bool finished;
		byte[] body = new byte[0];
		public string error { get; private set; }
		public bool isDone => finished;
		public string text => Encoding.UTF8.GetString(body);
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
		public Texture2D texture => new Texture2D(2, 2);
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (url.StartsWith("file://"))
			{
				if (File.Exists(url.Substring(7))) body = File.ReadAllBytes(url.Substring(7)); else error = "file not found";
				finished = true;
				return;
			}
			url = Route(url);
			if (url == null) { error = "no network"; finished = true; return; }
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded");
			}
			if (headers != null) foreach (var h in headers.Where(h => h.Key != "Content-Type")) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			Task.Run(async () =>
			{
				try
				{
					var res = await http.SendAsync(req);
					// Redirects are followed within the reachable addresses; one elsewhere (another scheme) is where the answer ends.
					while ((int)res.StatusCode / 100 == 3 && res.Headers.NonValidated.TryGetValues("Location", out var to) && Route(new Uri(req.RequestUri, to.ToString()).ToString()) is string next)
						res = await http.SendAsync(req = new HttpRequestMessage(HttpMethod.Get, next));
					body = await res.Content.ReadAsByteArrayAsync();
					foreach (var h in res.Headers.NonValidated) responseHeaders[h.Key.ToUpperInvariant()] = h.Value.ToString();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
				catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
				finished = true;
			});
		}
		// The device reaches only this machine: Settings/Hosts.txt, shipped with the game, maps each address the game names
		// ("from to" a line) onto the stand-ins on 127.0.0.1; any other address answers as if there were no network.
		static Dictionary<string, string> hosts;
		static string Route(string url)
		{
			if (hosts == null)
			{
				var map = new Dictionary<string, string>();
				var file = System.IO.Path.Combine(AppContext.BaseDirectory, "Settings", "Hosts.txt");
				if (System.IO.File.Exists(file))
					foreach (var line in System.IO.File.ReadAllLines(file))
					{
						var f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						if (f.Length == 2 && !f[0].StartsWith("#")) map[f[0]] = f[1];
					}
				hosts = map;
			}
			foreach (var h in hosts)
				if (url.StartsWith(h.Key, StringComparison.OrdinalIgnoreCase)) { url = h.Value + url.Substring(h.Key.Length); break; }
			return Uri.TryCreate(url, UriKind.Absolute, out var u) && u.IsLoopback ? url : null;
		}
		public void Dispose() { }
	}

	// Missing art: a blank placeholder of the asked type (a prefab outside the scene for GameObject).
	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			var t = systemTypeInstance;
			if (t == typeof(Object) || t == typeof(GameObject)) return EngineHost.Prefab(path);
			if (typeof(Component).IsAssignableFrom(t)) return EngineHost.Prefab(path).AddComponent(t);
			if (typeof(Texture).IsAssignableFrom(t)) return new Texture2D(2, 2) { name = path };
			var o = (Object)Activator.CreateInstance(t);
			o.name = path;
			return o;
		}
		public static void UnloadAsset(Object assetToUnload) { }
	}

	// The device side of the Android bridge: calls do nothing and answer the default (an object for object answers),
	// or what the host set in Answers (e.g. an installed app); the SDK keeps its properties (SetPropStr/GetPropStr) in Props.
	public class AndroidJavaObject : IDisposable
	{
		public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();
		public static readonly Dictionary<string, string> Props = new Dictionary<string, string>();
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		static T Answer<T>(string methodName, object[] args)
		{
			if (methodName == "GetPropStr") return (T)(object)(Props.TryGetValue((string)args[0], out var p) ? p : null);
			if (Answers.TryGetValue(methodName, out var a)) return (T)a;
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default;
		}
		public void Call(string methodName, params object[] args)
		{
			Debug.Log("[java] " + className + "." + methodName);
			if (methodName == "SetPropStr") Props[(string)args[0]] = (string)args[1];
		}
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Answer<T>(methodName, args); }
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

