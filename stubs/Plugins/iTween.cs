// Stand-in for the iTween tweening library (third-party, not served here); not the real iTween.
// A small working replacement for what the game calls: ValueTo, AudioTo, ShakePosition and Hash. Each tween is an
// iTween component on the target object that advances in its Update and removes itself when done (loops run on).
// Callbacks go out by SendMessage, as iTween's do.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>The easing curves the game names, plus easeOutExpo, which a tween without "easetype" uses.</summary>
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeInOutCubic, easeInCirc, easeOutCirc, easeInOutBounce, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	/// <summary>"value", "audio" or "shake".</summary>
	string type;
	float time = 1f;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType = LoopType.none;
	bool ignoreTimeScale;

	Hashtable args_;
	float elapsed_;
	bool started_, reverse_, done_;
	object from_, to_;
	AudioSource audio_;
	float fromVolume_, toVolume_;
	Vector3 shakeAmount_, shakeOrigin_;

	//------------------------------------------------------------------ making tweens

	/// <summary>Key, value, key, value… into a Hashtable.</summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs an even number of arguments (key, value pairs).");
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Tweens a float, Vector2, Vector3 or Color from "from" to "to", sending each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = clean(args);
		if (!args.ContainsKey("from") || !args.ContainsKey("to")) throw new ArgumentException("iTween.ValueTo needs \"from\" and \"to\".");
		iTween t = launch(target, args, "value");
		object from = args["from"], to = args["to"];
		if (isNumber(from) && isNumber(to)) { t.from_ = Convert.ToSingle(from); t.to_ = Convert.ToSingle(to); }
		else if (from != null && to != null && from.GetType() == to.GetType() && (from is Vector2 || from is Vector3 || from is Color)) { t.from_ = from; t.to_ = to; }
		else throw new ArgumentException("iTween.ValueTo can't tween " + from?.GetType().Name + " to " + to?.GetType().Name + ".");
	}

	/// <summary>Fades an AudioSource's volume ("audiosource", or the target's own AudioSource).</summary>
	public static void AudioTo(GameObject target, Hashtable args)
	{
		args = clean(args);
		iTween t = launch(target, args, "audio");
		t.audio_ = args["audiosource"] as AudioSource ?? target.GetComponent<AudioSource>();
		if (t.audio_ == null) { UnityEngine.Debug.LogError("iTween.AudioTo: no AudioSource on " + target.name + " and none given."); Destroy(t); }
	}

	/// <summary>Shakes the transform's localPosition by up to "amount", fading to rest over "time", then puts it back.</summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		args = clean(args);
		iTween t = launch(target, args, "shake");
		t.shakeAmount_ = args["amount"] is Vector3 a ? a : args["amount"] is Vector2 b ? (Vector3)b : Vector3.zero;
	}
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	/// <summary>Keys compared without case, as the game writes them in lower case and iTween's own names in camel case.</summary>
	static Hashtable clean(Hashtable args)
	{
		var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args != null) foreach (DictionaryEntry e in args) table[e.Key] = e.Value;
		return table;
	}

	static bool isNumber(object v) { return v is float || v is int || v is double || v is long || v is short || v is byte || v is decimal; }

	static iTween launch(GameObject target, Hashtable args, string type)
	{
		if (target == null) throw new ArgumentNullException(nameof(target));
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.args_ = args;
		if (args.ContainsKey("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("easetype")) t.easeType = parse<EaseType>(args["easetype"]);
		if (args.ContainsKey("looptype")) t.loopType = parse<LoopType>(args["looptype"]);
		if (args.ContainsKey("ignoretimescale")) t.ignoreTimeScale = Convert.ToBoolean(args["ignoretimescale"]);
		return t;
	}

	static T parse<T>(object v) where T : struct
	{
		if (v is T e) return e;
		if (v is string s && Enum.TryParse(s, true, out T r)) return r;
		throw new ArgumentException("iTween: unknown " + typeof(T).Name + " '" + v + "'.");
	}

	//------------------------------------------------------------------ running

	void begin()
	{
		started_ = true;
		if (type == "audio" && audio_ != null)
		{
			fromVolume_ = audio_.volume;
			toVolume_ = args_.ContainsKey("volume") ? Convert.ToSingle(args_["volume"]) : fromVolume_;
		}
		else if (type == "shake") shakeOrigin_ = transform.localPosition;
	}

	void Update()
	{
		if (done_) return;
		// A copy made by Instantiate has no arguments (they are not serialized): it has nothing to run.
		if (args_ == null) { Destroy(this); return; }
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started_) begin();
		elapsed_ += dt;
		bool finished = time <= 0f || elapsed_ >= time;
		float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed_ / time);
		apply(p);
		if (!finished) return;
		switch (loopType)
		{
			case LoopType.loop:
				elapsed_ = time > 0f ? elapsed_ % time : 0f;
				break;
			case LoopType.pingPong:
				elapsed_ = time > 0f ? elapsed_ % time : 0f;
				reverse_ = !reverse_;
				break;
			default:
				done_ = true;
				if (type == "shake") transform.localPosition = shakeOrigin_;
				send("oncomplete", null);
				Destroy(this);
				break;
		}
	}

	/// <summary>Sets the tweened thing for the share p of the time run, and sends the value to "onupdate".</summary>
	void apply(float p)
	{
		float e = ease(easeType, reverse_ ? 1f - p : p);
		object value = null;
		switch (type)
		{
			case "value":
				if (from_ is float f) value = f + ((float)to_ - f) * e;
				else if (from_ is Vector2 v2) value = v2 + ((Vector2)to_ - v2) * e;
				else if (from_ is Vector3 v3) value = v3 + ((Vector3)to_ - v3) * e;
				else if (from_ is Color c) { Color d = (Color)to_; value = new Color(c.r + (d.r - c.r) * e, c.g + (d.g - c.g) * e, c.b + (d.b - c.b) * e, c.a + (d.a - c.a) * e); }
				break;
			case "audio":
				if (audio_ == null) break;
				audio_.volume = fromVolume_ + (toVolume_ - fromVolume_) * e;
				break;
			case "shake":
				float fade = 1f - p;
				transform.localPosition = shakeOrigin_ + new Vector3(
					UnityEngine.Random.Range(-shakeAmount_.x, shakeAmount_.x) * fade,
					UnityEngine.Random.Range(-shakeAmount_.y, shakeAmount_.y) * fade,
					UnityEngine.Random.Range(-shakeAmount_.z, shakeAmount_.z) * fade);
				break;
		}
		if (args_.ContainsKey("onupdate")) send("onupdate", value);
	}

	/// <summary>Sends the callback named by args[key] to this object.</summary>
	void send(string key, object value)
	{
		string method = args_[key] as string;
		if (!string.IsNullOrEmpty(method)) gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	//------------------------------------------------------------------ easing curves (t from 0 to 1)

	static float ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float u = 1f - t; return 1f - u * u * u; }
			case EaseType.easeInOutCubic: { if (t < 0.5f) return 4f * t * t * t; float u = 2f - 2f * t; return 1f - u * u * u * 0.5f; }
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case EaseType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(Mathf.Max(0f, 1f - u * u)); }
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - bounceOut(1f - 2f * t)) * 0.5f : (1f + bounceOut(2f * t - 1f)) * 0.5f;
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			default: return t;
		}
	}

	/// <summary>A ball dropped from 1 bouncing on 0 with shrinking hops: four parabolas meeting at 1.</summary>
	static float bounceOut(float t)
	{
		const float k = 7.5625f, w = 2.75f;
		if (t < 1f / w) return k * t * t;
		if (t < 2f / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
		if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
		t -= 2.625f / w;
		return k * t * t + 0.984375f;
	}
}
