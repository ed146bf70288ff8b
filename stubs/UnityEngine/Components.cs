// Stand-in for Unity's built-in components: Camera, renderers, audio, Animator (driven by a text controller file),
// legacy Animation, colliders and other legacy types. They hold values and keep time; nothing is drawn or heard.
// Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public enum TransparencySortMode { Orthographic = 2 }

	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public RenderTexture targetTexture;
		public TransparencySortMode transparencySortMode;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.width / (float)Screen.height; } set { } }
		public void Render() { }
		/// <summary>Orthographic projection onto the screen (a perspective camera is treated the same).</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float h = orthographicSize * 2f, w = h * aspect;
			return new Vector3(l.x / w + 0.5f, l.y / h + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = orthographicSize * 2f, w = h * aspect;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	/// <summary>Legacy 3D text.</summary>
	public class TextMesh : Component
	{
		public Color color = Color.white;
	}

	/// <summary>Legacy particle colour animation: the colours are held.</summary>
	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>World bounds of the collider's box (center and size, scaled by the transform); empty at the origin
		/// while the collider is disabled, as Unity's.</summary>
		public Bounds bounds { get { return enabled ? new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)) : new Bounds(); } }
	}
	public class BoxCollider : Collider { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float time;
		bool playing_, paused_;
		public bool isPlaying { get { return playing_ && !paused_; } }
		/// <summary>Every clip any source started, newest last (hosts and tests read it: nothing is heard).</summary>
		public static readonly List<string> Played = new List<string>();
		public void Play() { if (clip == null) return; playing_ = true; paused_ = false; Played.Add(clip.name); }
		public void Stop() { playing_ = false; paused_ = false; time = 0f; }
		public void Pause() { paused_ = true; }
		internal void tick(float dt)
		{
			if (!isPlaying) return;
			time += dt * pitch;
			if (clip != null && time >= clip.length) { if (loop && clip.length > 0f) time %= clip.length; else Stop(); }
		}
	}

	//------------------------------------------------------------------ Animator

	public class RuntimeAnimatorController : Object
	{
		internal class State { public string name; public float length; public bool loop; }
		internal class Transition { public string from, to; public List<(string param, string op, float value)> conditions = new List<(string, string, float)>(); }
		internal readonly List<State> states_ = new List<State>();
		internal readonly List<Transition> transitions_ = new List<Transition>();
		/// <summary>"show" lines, held as transitions: from the state, to the child shown.</summary>
		internal readonly List<Transition> shows_ = new List<Transition>();
		internal string default_;
		internal readonly Dictionary<string, float> defaults_ = new Dictionary<string, float>();
	}

	/// <summary>
	/// Reads "*.controller.txt": "default NAME"; "state NAME LENGTH [loop]"; "FROM -> TO" (at the end of FROM) or
	/// "FROM -> TO when COND [and COND]" with FROM "*" for any state and COND "p" (bool true), "!p", "p=N",
	/// "p!=N", "p>N", "p<N"; "param NAME VALUE" for a parameter's default value (else 0); "show STATE CHILD [when COND
	/// [and COND]]" for a clip's active-state curve: each child (a path under the animator) named in a show line is
	/// active only while one of its lines holds (that state playing, its conditions true). Lines starting with # are comments.
	/// </summary>
	internal static class AnimatorControllerFile
	{
		internal static RuntimeAnimatorController load(string file, string name)
		{
			var c = new RuntimeAnimatorController { name = name };
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (w[0] == "default") c.default_ = w[1];
				else if (w[0] == "param") c.defaults_[w[1]] = float.Parse(w[2], CultureInfo.InvariantCulture);
				else if (w[0] == "state") c.states_.Add(new RuntimeAnimatorController.State { name = w[1], length = float.Parse(w[2], CultureInfo.InvariantCulture), loop = w.Length > 3 && w[3] == "loop" });
				else if (w.Length >= 3 && (w[1] == "->" || w[0] == "show"))
				{
					bool show = w[0] == "show";
					var t = new RuntimeAnimatorController.Transition { from = w[show ? 1 : 0], to = w[2] };
					for (int i = 4; i < w.Length; i++)
					{
						if (w[i] == "and") continue;
						string cond = w[i];
						string op = new[] { "!=", "=", ">", "<" }.FirstOrDefault(o => cond.Contains(o));
						if (op == null) t.conditions.Add(cond.StartsWith("!") ? (cond.Substring(1), "false", 0f) : (cond, "true", 0f));
						else { int k = cond.IndexOf(op); t.conditions.Add((cond.Substring(0, k), op, float.Parse(cond.Substring(k + op.Length), CultureInfo.InvariantCulture))); }
					}
					(show ? c.shows_ : c.transitions_).Add(t);
				}
				else throw new InvalidOperationException(file + ": can't read " + line);
			}
			if (c.default_ == null && c.states_.Count > 0) c.default_ = c.states_[0].name;
			return c;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string name_;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public bool IsName(string name) { return name == name_ || name == "Base Layer." + name_; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		readonly Dictionary<string, float> params_ = new Dictionary<string, float>();
		string state_;
		float time_;

		RuntimeAnimatorController.State current()
		{
			if (runtimeAnimatorController == null) return null;
			if (state_ == null)
			{
				state_ = runtimeAnimatorController.default_;
				foreach (var d in runtimeAnimatorController.defaults_) if (!params_.ContainsKey(d.Key)) params_[d.Key] = d.Value;
			}
			return runtimeAnimatorController.states_.FirstOrDefault(s => s.name == state_);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var s = current();
			float len = s != null ? s.length : 0f;
			return new AnimatorStateInfo { name_ = s?.name ?? "", length = len, normalizedTime = len > 0f ? time_ / len : (s != null ? 1f : 0f) };
		}
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state_ = stateName;
			var s = current();
			time_ = s != null ? normalizedTime * s.length : 0f;
		}
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void StopPlayback() { }
		public void Rebind() { state_ = null; time_ = 0f; params_.Clear(); }
		public void SetBool(string name, bool value) { params_[name] = value ? 1f : 0f; }
		public void SetInteger(string name, int value) { params_[name] = value; }

		bool holds((string param, string op, float value) c)
		{
			float v = params_.TryGetValue(c.param, out float x) ? x : 0f;
			switch (c.op)
			{
				case "true": return v != 0f;
				case "false": return v == 0f;
				case "=": return v == c.value;
				case "!=": return v != c.value;
				case ">": return v > c.value;
				default: return v < c.value;
			}
		}
		/// <summary>Advances the state's time, then takes the first transition whose conditions hold.</summary>
		internal void tick(float dt)
		{
			var s = current();
			if (s == null) return;
			time_ += dt * speed;
			for (int guard = 0; guard < 8; guard++)
			{
				var s2 = current();
				bool ended = s2 == null || time_ >= s2.length;
				var t = runtimeAnimatorController.transitions_.FirstOrDefault(x => (x.from == state_ || x.from == "*" && x.to != state_)
					&& (x.conditions.Count > 0 ? x.conditions.All(holds) : ended));
				if (t == null) break;
				float over = t.conditions.Count == 0 && s2 != null ? time_ - s2.length : 0f;
				state_ = t.to;
				time_ = Math.Max(0f, over);
			}
			var now = current();
			if (now != null && now.loop && now.length > 0f && time_ >= now.length) time_ %= now.length;
			foreach (var g in runtimeAnimatorController.shows_.GroupBy(x => x.to))
				transform.Find(g.Key)?.gameObject.SetActive(g.Any(x => x.from == state_ && x.conditions.All(holds)));
		}
	}

	/// <summary>The playing state of a legacy Animation's clip.</summary>
	public class AnimationState
	{
		public string name;
		public float time = -1f;
		public float length;
	}
	/// <summary>Legacy Animation: holds its clip's state.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		AnimationState state_;
		AnimationState state { get { if (state_ == null || state_.name != clip?.name) state_ = new AnimationState { name = clip?.name, length = clip != null ? clip.length : 0f }; return state_; } }
		public AnimationState this[string name] { get { return clip != null && clip.name == name ? state : null; } }
		public void Sample() { }
	}

	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public enum TouchScreenKeyboardType { }
	/// <summary>The on-screen keyboard: a host or test types into it.</summary>
	public class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool done { get; set; }
		/// <summary>The keyboard opened last.</summary>
		public static TouchScreenKeyboard Last { get; private set; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
		{
			return Last = new TouchScreenKeyboard { text = text ?? "" };
		}
	}
}
