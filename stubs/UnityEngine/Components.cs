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
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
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
				// With no camera tagged MainCamera this falls back to the first enabled camera;
				// Unity gives null then.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		public static Camera mainCamera => main;
		public static Camera[] allCameras => Engine.Live().Where(g => g.Runs).SelectMany(g => g.comps.OfType<Camera>()).Where(c => c.enabled).ToArray();
		public float orthographicSize { get; set; } = 5;
		public float nearClipPlane { get; set; } = 0.3f;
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

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// Gives an empty array, where Unity gives the texture encoded as PNG; ReadPixels and Apply
		/// above do nothing either.
		/// </summary>
		public byte[] EncodeToPNG() => new byte[0];
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always gives a new shader, so a name Unity does not know yields a shader here rather
		/// than null.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static void SetGlobalFloat(string propertyName, float value) { }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Material() { color = Color.white; }
		public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => Get<Vector2>("_MainTex_ST.o"); set => props["_MainTex_ST.o"] = value; }
		public void SetFloat(string propertyName, float value) => props[propertyName] = value;
		public void SetColor(string propertyName, Color color) => props[propertyName] = color;
		public Color GetColor(string propertyName) => Get<Color>(propertyName);
		public void SetTexture(string propertyName, Texture texture) => props[propertyName] = texture;
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName);
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool own;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
		// As in Unity, the first read of .material gives this renderer its own copy.
		public Material material
		{
			get { if (!own) { shared = (object)shared == null ? new Material() : new Material(shared); own = true; } return shared; }
			set { shared = value; own = true; }
		}
		/// <summary>
		/// A renderer holds one material here: reading either array gives one item and setting one
		/// keeps only its first, where Unity keeps every slot.
		/// </summary>
		public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
		public Material[] sharedMaterials { get => new[] { shared }; set => sharedMaterial = value.FirstOrDefault(); }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { if (index >= positions.Length) Array.Resize(ref positions, index + 1); positions[index] = position; }
	}
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; }
	}

	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0 }

	public class AnimationState
	{
		public bool enabled { get; set; }
		public float speed { get; set; } = 1;
		public float time { get; set; }
		public float length { get; internal set; } = 1;
		public float normalizedTime { get => time / length; set => time = value * length; }
		public WrapMode wrapMode { get; set; }
	}

	// Legacy Animation: clips are names, each 1 s long.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { wrapMode = wrapMode };
				return s;
			}
		}
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.enabled;
		public bool Play() => Play(states.Keys.FirstOrDefault() ?? "default");
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			// An unknown name makes a new 1 s state and Play answers true; Unity answers false
			// when there is no such clip.
			var s = this[animation];
			foreach (var o in states.Values) if (o != s) { o.enabled = false; o.time = 0; }
			if (!s.enabled) s.time = 0;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// Switches at once, with no blend over fadeLength as in Unity.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);
		public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0; } }
		public void Sample() { }
		internal void Advance(float dt)
		{
			if (!enabled) return;
			foreach (var s in states.Values.Where(s => s.enabled))
			{
				s.time += dt * s.speed;
				if (s.time < s.length) continue;
				// PingPong wraps back to the start like Loop; Unity plays it backwards on every
				// other pass.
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
			// The ray is tested against the world box around the collider, so it hits corners a
			// sphere or capsule lacks; Unity tests the shape itself.
			if (!bounds.IntersectRay(ray, out var d) || d > distance) return false;
			hitInfo = new RaycastHit { collider = this, distance = d };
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

	public class Rigidbody : Component
	{
		bool kinematic;
		public bool isKinematic { get => kinematic; set { kinematic = value; if (value) velocity = Vector3.zero; } }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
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
	}

	public class ParticleEmitter : Component
	{
		public float minEnergy { get; set; } = 3;
		public float maxEnergy { get; set; } = 3;
		public float minEmission { get; set; } = 50;
		public float maxEmission { get; set; } = 50;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10;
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
		public bool loop { get; set; }
		public bool isPlaying => playing && (object)clip != null && (loop || Time.time - start < clip.length);
		public void Play() { playing = true; start = Time.time; }
		public void Stop() => playing = false;
		public void Pause() => playing = false;
	}
}
