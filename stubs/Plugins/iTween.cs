// Stand-in for iTween (Pixelplacement): the tweens, Hash and FloatUpdate the scripts call, each tween a component on its target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The members used, with iTween's numbering; easeOutExpo is its default.
	public enum EaseType { easeOutExpo = 16, linear = 21, spring = 22, easeInBack = 26, easeOutBack = 27 }

	string type;
	Hashtable args;
	float time, delay, runningTime, lastReal;
	bool running, done, local, realTime;
	EaseType ease;
	Vector3 v0, v1;
	Color c0, c1;
	float f0, f1, value;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		// An odd count drops the last item and still gives a table; iTween logs an error and
		// returns null for it.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto", EaseType.easeOutExpo); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto", EaseType.easeOutExpo); }

	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotateadd", EaseType.easeOutExpo); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shakeposition", EaseType.linear); }

	// "from"/"to" numbers; "onupdate" gets the float value each frame.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "valueto", EaseType.easeOutExpo); }

	// Fades the renderer's material color ("color", "r", "g", "b", "a"); children follow, without callbacks.
	public static void ColorTo(GameObject target, Hashtable args)
	{
		foreach (Transform child in target.transform)
		{
			Hashtable c = (Hashtable)args.Clone();
			c["ischild"] = true;
			ColorTo(child.gameObject, c);
		}
		Launch(target, args, "colorto", EaseType.linear);
	}

	public static void Stop(GameObject target) { Stop(target, ""); }

	// Stops the target's tweens whose kind starts with type ("ScaleTo", "move"...).
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.type.StartsWith(type.ToLower())) t.Dispose();
	}

	static void Launch(GameObject target, Hashtable args, string type, EaseType ease)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		// Only "time" sets the length here, so a "speed" key is ignored and the tween lasts 1 s
		// unless timed.
		t.time = args.Contains("time") ? Num(args["time"]) : 1f;
		t.delay = args.Contains("delay") ? Num(args["delay"]) : 0f;
		t.local = args.Contains("islocal") && (bool)args["islocal"];
		t.realTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		// The ease must be an EaseType here; a name given as a string fails this cast, where
		// iTween accepts and parses it.
		t.ease = args.Contains("easetype") ? (EaseType)args["easetype"] : ease;
	}

	static float Num(object o) { return Convert.ToSingle(o); }

	void Awake() { lastReal = Time.realtimeSinceStartup; }

	void Update()
	{
		if (done) return;
		float dt = realTime ? Time.realtimeSinceStartup - lastReal : Time.deltaTime;
		lastReal = Time.realtimeSinceStartup;
		if (!running)
		{
			delay -= dt;
			if (delay > 0) return;
			Begin();
		}
		else runningTime += dt;
		float p = time > 0 ? runningTime / time : 1f;
		if (p < 1f)
		{
			Apply(p);
			Callback("onupdate");
			return;
		}
		Apply(1f);
		if (type == "valueto") Callback("onupdate");
		Dispose();
		Callback("oncomplete");
	}

	// Start values are taken when the delay is over; a running tween of the same kind gives way.
	void Begin()
	{
		foreach (iTween t in GetComponents<iTween>())
			if (t != this && t.running && t.type == type && type != "valueto") t.Dispose();
		running = true;
		if (type == "valueto")
		{
			// A missing from or to counts as 0 here, through Convert.ToSingle of null, and a
			// ValueTo with no onupdate still runs; iTween logs an error and starts nothing in
			// those cases.
			f0 = Num(args["from"]);
			f1 = Num(args["to"]);
		}
		else if (type == "colorto")
		{
			Renderer r = GetComponent<Renderer>();
			c0 = c1 = r != null ? r.material.color : Color.white;
			if (args.Contains("color")) c1 = (Color)args["color"];
			if (args.Contains("r")) c1.r = Num(args["r"]);
			if (args.Contains("g")) c1.g = Num(args["g"]);
			if (args.Contains("b")) c1.b = Num(args["b"]);
			if (args.Contains("a")) c1.a = Num(args["a"]);
		}
		else if (type == "shakeposition")
		{
			v0 = Get();
			v1 = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
			Axes();
		}
		else
		{
			v0 = v1 = Get();
			if (type == "rotateadd") v1 = v0 + (Vector3)args["amount"];
			if (args.Contains("position")) v1 = (Vector3)args["position"];
			if (args.Contains("scale")) v1 = (Vector3)args["scale"];
			Axes();
		}
	}

	void Axes()
	{
		if (args.Contains("x")) v1.x = Num(args["x"]);
		if (args.Contains("y")) v1.y = Num(args["y"]);
		if (args.Contains("z")) v1.z = Num(args["z"]);
	}

	void Apply(float p)
	{
		float e = p >= 1f ? 1f : Ease(p);
		if (type == "valueto")
		{
			value = f0 + (f1 - f0) * e;
		}
		else if (type == "colorto")
		{
			Renderer r = GetComponent<Renderer>();
			if (r != null) r.material.color = c0 + (c1 - c0) * e;
		}
		else if (type == "shakeposition")
		{
			float k = 1f - p;
			Set(v0 + new Vector3(UnityEngine.Random.Range(-v1.x, v1.x) * k, UnityEngine.Random.Range(-v1.y, v1.y) * k, UnityEngine.Random.Range(-v1.z, v1.z) * k));
		}
		else Set(v0 + (v1 - v0) * e);
	}

	float Ease(float p)
	{
		switch (ease)
		{
		case EaseType.linear: return p;
		case EaseType.spring: return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
		case EaseType.easeInBack: return p * p * (2.70158f * p - 1.70158f);
		case EaseType.easeOutBack: p -= 1f; return p * p * (2.70158f * p + 1.70158f) + 1f;
		default: return 1f - Mathf.Pow(2f, -10f * p);
		}
	}

	Vector3 Get()
	{
		Transform t = transform;
		if (type == "scaleto") return t.localScale;
		if (type == "rotateadd") return local ? t.localEulerAngles : t.eulerAngles;
		return local ? t.localPosition : t.position;
	}

	void Set(Vector3 v)
	{
		Transform t = transform;
		if (type == "scaleto") t.localScale = v;
		else if (type == "rotateadd") { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }
		else if (local) t.localPosition = v;
		else t.position = v;
	}

	void Callback(string key)
	{
		if (!args.Contains(key) || args.Contains("ischild")) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		object param = key == "onupdate" && type == "valueto" ? value : args[key + "params"];
		target.SendMessage((string)args[key], param, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		done = true;
		running = false;
		Destroy(this);
	}
}
