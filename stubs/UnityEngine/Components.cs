// Stands in for Unity's built-in components and assets: Camera, renderers, materials, textures, legacy Animation, colliders, Rigidbody, Physics, particles, audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
		public Vector3 size { get => extents * 2; set => extents = value / 2; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		public bool IntersectRay(Ray r, out float distance)
		{
			float near = 0, far = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i], lo = min[i], hi = max[i];
				if (Mathf.Abs(d) < 1e-7f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far) return false;
			}
			distance = near;
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var all = allCameras;
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		public static Camera mainCamera => main;
		public static Camera[] allCameras => Engine.Live().Where(g => g.Runs).SelectMany(g => g.comps.OfType<Camera>()).Where(c => c.enabled).ToArray();
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture { get; set; }
		public float aspect => (float)Screen.width / Screen.height;
		// A plain orthographic mapping: the screen spans 2*orthographicSize in height around the camera.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((d.x / (orthographicSize * aspect) + 1) * Screen.width / 2, (d.y / orthographicSize + 1) * Screen.height / 2, d.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var d = new Vector3((s.x * 2 / Screen.width - 1) * orthographicSize * aspect, (s.y * 2 / Screen.height - 1) * orthographicSize, s.z);
			return transform.position + transform.rotation * d;
		}
		public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; }
	}
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void SetPixel(int x, int y, Color color) { }
		public Color GetPixel(int x, int y) => Color.clear;
		public void Apply() { }
		public byte[] EncodeToPNG() => new byte[0];
		public bool LoadImage(byte[] data) => true;
	}
	public class RenderTexture : Texture
	{
		public int depth { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		public static Shader Find(string name) => new Shader { name = name };
		public static void SetGlobalFloat(string propertyName, float value) => globals[propertyName] = value;
		public static float GetGlobalFloat(string propertyName) => globals.TryGetValue(propertyName, out var v) ? (float)v : 0;
		public static void SetGlobalColor(string propertyName, Color value) => globals[propertyName] = value;
		public static void SetGlobalTexture(string propertyName, Texture value) => globals[propertyName] = value;
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Material() { color = Color.white; mainTextureScale = Vector2.one; }
		public Material(Shader shader) : this() { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => Get<Vector2>("_MainTex_ST.o"); set => props["_MainTex_ST.o"] = value; }
		public Vector2 mainTextureScale { get => Get<Vector2>("_MainTex_ST.s"); set => props["_MainTex_ST.s"] = value; }
		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
		public void SetFloat(string propertyName, float value) => props[propertyName] = value;
		public float GetFloat(string propertyName) => Get<float>(propertyName);
		public void SetColor(string propertyName, Color color) => props[propertyName] = color;
		public Color GetColor(string propertyName) => Get<Color>(propertyName);
		public void SetTexture(string propertyName, Texture texture) => props[propertyName] = texture;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName);
		public void SetVector(string propertyName, Vector4 vector) => props[propertyName] = vector;
		public void SetTextureOffset(string propertyName, Vector2 offset) => props[propertyName + "_ST.o"] = offset;
		public void SetTextureScale(string propertyName, Vector2 scale) => props[propertyName + "_ST.s"] = scale;
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool own;
		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public int sortingOrder { get; set; }
		public bool isVisible => enabled && go.activeInHierarchy;
		public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
		// As in Unity, the first read of .material gives this renderer its own copy.
		public Material material
		{
			get { if (!own) { shared = (object)shared == null ? new Material() : new Material(shared); own = true; } return shared; }
			set { shared = value; own = true; }
		}
		public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
		public Material[] sharedMaterials { get => new[] { shared }; set => sharedMaterial = value.FirstOrDefault(); }
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public void SetPosition(int index, Vector3 position) { if (index >= positions.Length) Array.Resize(ref positions, index + 1); positions[index] = position; }
		public void SetVertexCount(int count) => Array.Resize(ref positions, count);
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { }
	}
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; }
		public bool autodestruct { get; set; }
	}
	public class ParticleRenderer : Renderer { }

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationState
	{
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1;
		public float time { get; set; }
		public float length { get; internal set; } = 1;
		public float normalizedTime { get => time / length; set => time = value * length; }
		public WrapMode wrapMode { get; set; }
		public float weight { get; set; } = 1;
		public int layer { get; set; }
	}

	// Legacy Animation: clips are names, each 1 s long.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
				return s;
			}
		}
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.enabled;
		public bool Play() => Play(states.Keys.FirstOrDefault() ?? "default");
		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[animation];
			foreach (var o in states.Values) if (o != s) { o.enabled = false; o.time = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f) => this[animation].enabled = true;
		public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; s.enabled = false; s.time = 0; }
		public void Rewind() { foreach (var s in states.Values) s.time = 0; }
		public void Rewind(string name) => this[name].time = 0;
		public void Sample() { }
		public int GetClipCount() => states.Count;
		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var s in states.Values.Where(s => s.enabled))
			{
				s.time += dt * s.speed;
				if (s.time < s.length) continue;
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
				else if (s.wrapMode == WrapMode.ClampForever) s.time = s.length;
				else { s.enabled = false; s.time = 0; }
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => go.rigidbody;
		internal virtual Vector3 Center => Vector3.zero;
		internal virtual Vector3 Size => Vector3.one;
		// The world box around the collider's corners.
		public Bounds bounds
		{
			get
			{
				Vector3 c = Center, e = Size / 2, lo = Vector3.one * float.MaxValue, hi = -lo;
				for (int i = 0; i < 8; i++)
				{
					var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
					lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p);
				}
				return new Bounds((lo + hi) / 2, hi - lo);
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			if (!bounds.IntersectRay(ray, out var d) || d > distance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 Center => center;
		internal override Vector3 Size => size;
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 Center => center;
		internal override Vector3 Size => Vector3.one * radius * 2;
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public int direction { get; set; } = 1;
		internal override Vector3 Center => center;
		internal override Vector3 Size { get { var s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2); return s; } }
	}
	public class MeshCollider : Collider { }

	public class Rigidbody : Component
	{
		bool kinematic;
		public bool isKinematic { get => kinematic; set { kinematic = value; if (value) velocity = Vector3.zero; } }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public bool freezeRotation { get; set; }
		public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
		public void Sleep() => velocity = Vector3.zero;
		public void WakeUp() { }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Engine.Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out var h, distance)) hits.Add(h);
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.FirstOrDefault();
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(ray, distance, layerMask).Length > 0;
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3;
		public float maxEnergy { get; set; } = 3;
		public float minEmission { get; set; } = 50;
		public float maxEmission { get; set; } = 50;
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public int particleCount => 0;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public float emissionRate { get; set; } = 10;
		public bool enableEmission { get; set; } = true;
		public float startSpeed { get; set; } = 5;
		public float startSize { get; set; } = 1;
		public float startLifetime { get; set; } = 5;
		public Color startColor { get; set; } = Color.white;
		public float playbackSpeed { get; set; } = 1;
		public float duration { get; set; } = 5;
		public float time { get; set; }
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => playing && go.activeInHierarchy;
		public bool isStopped => !playing;
		public int particleCount => 0;
		public void Play(bool withChildren = true) => playing = true;
		public void Stop(bool withChildren = true) => playing = false;
		public void Pause(bool withChildren = true) => playing = false;
		public void Clear(bool withChildren = true) { }
		public void Emit(int count) { }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1;
	}
	public class AudioSource : Behaviour
	{
		bool playing;
		float start;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time => playing ? Time.time - start : 0;
		public bool isPlaying => playing && (object)clip != null && (loop || Time.time - start < clip.length);
		public void Play() { playing = true; start = Time.time; }
		public void Play(ulong delay) => Play();
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
		public void Stop() => playing = false;
		public void Pause() => playing = false;
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
