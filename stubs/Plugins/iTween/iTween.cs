// Stand-in for iTween: the static tween calls and Hashtable keys the game's scripts use. Written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the target that, after "delay", moves, scales or
/// rotates it over "time" (or at "speed" units a second) with the "easetype" applied, ticking in
/// Update with Time.deltaTime. A tween that ends sends "oncomplete" by name (with
/// "oncompleteparams" when given) to "oncompletetarget" (default: the target) and removes itself;
/// "looptype" loop or pingPong tweens run until stopped and never complete. Keys are matched
/// without regard to case. A new tween of the same kind (move, scale, rotate) replaces the one
/// running on the object, unless it has the very same arguments, in which case the running one
/// is kept.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { easeInOutQuad, easeOutExpo, linear, easeOutBounce, easeInElastic, easeOutElastic }

	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Scale, Rotate }
	enum Mode { To, From, By }

	Kind kind;
	Mode mode;
	Dictionary<string, object> args;
	EaseType ease;
	LoopType loop;
	bool local, running, stopped, backwards;
	float delay, time, waited, elapsed;
	Vector3 start, end;
	static GameObject cameraFade;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.To); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.From); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.By); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.To); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.From); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
	/// <summary>Amounts ("amount" or x/y/z) are whole turns: 1 is 360 degrees.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Mode.By); }

	/// <summary>Stops and removes every tween on target (not on its children).</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) if (t != null) t.Kill();
	}

	/// <summary>The screen-fade object; nothing is drawn here.</summary>
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null) cameraFade = new GameObject("iTween Camera Fade");
		return cameraFade;
	}

	static void Launch(GameObject go, Hashtable h, Kind kind, Mode mode)
	{
		if (go == null) return;
		Dictionary<string, object> a = new Dictionary<string, object>();
		if (h != null) foreach (DictionaryEntry e in h) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		foreach (iTween t in go.GetComponents<iTween>())
		{
			if (t == null || t.stopped || t.kind != kind) continue;
			if (t.mode == mode && Same(t.args, a)) return;
			t.Kill();
		}
		iTween tw = go.AddComponent<iTween>();
		tw.Setup(kind, mode, a);
	}

	static bool Same(Dictionary<string, object> x, Dictionary<string, object> y)
	{
		if (x.Count != y.Count) return false;
		foreach (KeyValuePair<string, object> p in x)
		{
			object o;
			if (!y.TryGetValue(p.Key, out o) || !Equals(p.Value, o)) return false;
		}
		return true;
	}

	void Kill()
	{
		stopped = true;
		Destroy(this);
	}

	void Setup(Kind k, Mode m, Dictionary<string, object> a)
	{
		kind = k;
		mode = m;
		args = a;
		local = a.ContainsKey("islocal") && Convert.ToBoolean(a["islocal"]);
		delay = Num("delay", 0f);
		ease = EaseType.easeOutExpo;
		object o;
		if (a.TryGetValue("easetype", out o))
		{
			if (o is EaseType) ease = (EaseType)o;
			else if (o == null || !Enum.TryParse(o.ToString(), true, out ease)) ease = EaseType.linear;
		}
		loop = LoopType.none;
		if (a.TryGetValue("looptype", out o) && o != null)
		{
			if (o is LoopType) loop = (LoopType)o;
			else if (!Enum.TryParse(o.ToString(), true, out loop)) loop = LoopType.none;
		}
		if (mode == Mode.From)
		{
			// The object jumps to the given value now and tweens back to where it was.
			end = Value;
			start = Target(end);
			Value = start;
		}
	}

	float Num(string key, float fallback)
	{
		object o;
		return args.TryGetValue(key, out o) && o is IConvertible ? Convert.ToSingle(o) : fallback;
	}

	Vector3 Value
	{
		get
		{
			if (kind == Kind.Scale) return transform.localScale;
			if (kind == Kind.Rotate) return local ? transform.localEulerAngles : transform.eulerAngles;
			return local ? transform.localPosition : transform.position;
		}
		set
		{
			if (kind == Kind.Scale) transform.localScale = value;
			else if (kind == Kind.Rotate) { if (local) transform.localEulerAngles = value; else transform.eulerAngles = value; }
			else if (local) transform.localPosition = value;
			else transform.position = value;
		}
	}

	/// <summary>The end value from the arguments, for a tween starting at cur.</summary>
	Vector3 Target(Vector3 cur)
	{
		object o;
		if (mode == Mode.By)
		{
			Vector3 amount = args.TryGetValue("amount", out o) && o is Vector3 ? (Vector3)o : Vector3.zero;
			amount = new Vector3(Num("x", amount.x), Num("y", amount.y), Num("z", amount.z));
			return cur + (kind == Kind.Rotate ? amount * 360f : amount);
		}
		Vector3 v = cur;
		if (args.TryGetValue(kind == Kind.Scale ? "scale" : "position", out o))
		{
			if (o is Vector3) v = (Vector3)o;
			else if (o is Transform)
			{
				Transform t = (Transform)o;
				v = kind == Kind.Scale ? t.localScale : local ? t.localPosition : t.position;
			}
		}
		return new Vector3(Num("x", v.x), Num("y", v.y), Num("z", v.z));
	}

	void Update()
	{
		if (stopped) return;
		if (args == null) { Kill(); return; }
		float dt = Time.deltaTime;
		if (!running)
		{
			waited += dt;
			if (waited < delay) return;
			running = true;
			if (mode != Mode.From)
			{
				start = Value;
				end = Target(start);
			}
			float speed = Num("speed", 0f);
			time = speed > 0f ? Vector3.Distance(start, end) / speed : Num("time", 1f);
		}
		elapsed += dt;
		if (time <= 0f || elapsed >= time)
		{
			if (loop == LoopType.none)
			{
				Apply(1f);
				Complete();
				return;
			}
			if (time > 0f) elapsed %= time; else elapsed = 0f;
			if (loop == LoopType.pingPong) backwards = !backwards;
		}
		float p = time > 0f ? elapsed / time : 1f;
		Apply(backwards ? 1f - p : p);
	}

	void Apply(float p)
	{
		Value = start + (end - start) * Ease(ease, p);
	}

	void Complete()
	{
		stopped = true;
		object o;
		string method = args.TryGetValue("oncomplete", out o) ? o as string : null;
		if (!string.IsNullOrEmpty(method))
		{
			GameObject target = gameObject;
			if (args.TryGetValue("oncompletetarget", out o) && o != null) target = o as GameObject;
			if (target != null)
			{
				if (args.TryGetValue("oncompleteparams", out o)) target.SendMessage(method, o, SendMessageOptions.DontRequireReceiver);
				else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			}
		}
		Destroy(this);
	}

	/// <summary>Share of the way from start to end at progress t (0..1); unknown types are linear.</summary>
	static float Ease(EaseType e, float t)
	{
		float turn = 2f * Mathf.PI / 3f;
		switch (e)
		{
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBounce: return UITweener.Bounce(t);
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * turn);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * turn) + 1f;
			default: return t;
		}
	}
}
