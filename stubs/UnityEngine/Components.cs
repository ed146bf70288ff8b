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
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredShading = 3 }

	public struct Ray
	{
		public Vector3 origin; public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = Color.black;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public RenderTexture targetTexture;
		public TransparencySortMode transparencySortMode;
		public DepthTextureMode depthTextureMode;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool allowHDR;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return Screen.width / (float)Screen.height; } set { } }
		public void Render() { }
		public void ResetAspect() { }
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
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), transform.forward); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material(Shader.Find("Standard"))); } set { sharedMaterial = value; } }
		public Material[] materials { get { return new[] { material }; } set { sharedMaterial = value.Length > 0 ? value[0] : null; } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}
	public class ParticleSystemRenderer : Renderer { }
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class MeshFilter : Component { }

	/// <summary>Legacy 3D text.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;
		public Font font;
	}

	/// <summary>Legacy particle colour animation: the colours are held.</summary>
	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public bool autodestruct;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>World bounds of the collider's box (center and size, scaled by the transform).</summary>
		public Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float spatialBlend;
		public float time;
		bool playing_, paused_;
		public bool isPlaying { get { return playing_ && !paused_; } }
		/// <summary>Every clip any source started, newest last (hosts and tests read it: nothing is heard).</summary>
		public static readonly List<string> Played = new List<string>();
		public void Play() { if (clip == null) return; playing_ = true; paused_ = false; Played.Add(clip.name); }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { playing_ = false; paused_ = false; time = 0f; }
		public void Pause() { paused_ = true; }
		public void UnPause() { paused_ = false; }
		public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c.name); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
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
		public AnimationClip[] animationClips { get { return states_.Select(s => new AnimationClip { name = s.name, length = s.length }).ToArray(); } }
	}

	/// <summary>
	/// Reads "*.controller.txt": "default NAME"; "state NAME LENGTH [loop]"; "FROM -> TO" (at the end of FROM) or
	/// "FROM -> TO when COND [and COND]" with FROM "*" for any state and COND "p" (bool true or trigger), "!p", "p=N",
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
		public float speed { get { return 1f; } }
		public bool loop { get; internal set; }
		public bool IsName(string name) { return name == name_ || name == "Base Layer." + name_; }
		public int shortNameHash { get { return Animator.StringToHash(name_); } }
		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + name_); } }
		public int nameHash { get { return fullPathHash; } }
		public bool IsTag(string tag) { return false; }
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public bool applyRootMotion;
		readonly Dictionary<string, float> params_ = new Dictionary<string, float>();
		readonly HashSet<string> triggers_ = new HashSet<string>();
		string state_;
		float time_;
		public static int StringToHash(string name) { unchecked { int h = 23; foreach (char ch in name ?? "") h = h * 31 + ch; return h; } }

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
			return new AnimatorStateInfo { name_ = s?.name ?? "", length = len, loop = s != null && s.loop, normalizedTime = len > 0f ? time_ / len : (s != null ? 1f : 0f) };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { name_ = "" }; }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			state_ = stateName;
			var s = current();
			time_ = s != null ? normalizedTime * s.length : 0f;
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
		{
			var s = runtimeAnimatorController?.states_.FirstOrDefault(x => StringToHash(x.name) == stateNameHash || StringToHash("Base Layer." + x.name) == stateNameHash);
			if (s != null) Play(s.name, layer, normalizedTime);
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void StopPlayback() { }
		public void StartPlayback() { }
		public void Rebind() { state_ = null; time_ = 0f; params_.Clear(); triggers_.Clear(); }
		public void Update(float deltaTime) { tick(deltaTime); }
		public void SetBool(string name, bool value) { params_[name] = value ? 1f : 0f; }
		public bool GetBool(string name) { return params_.TryGetValue(name, out float v) && v != 0f; }
		public void SetInteger(string name, int value) { params_[name] = value; }
		public int GetInteger(string name) { return params_.TryGetValue(name, out float v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { params_[name] = value; }
		public float GetFloat(string name) { return params_.TryGetValue(name, out float v) ? v : 0f; }
		public void SetTrigger(string name) { triggers_.Add(name); }
		public void ResetTrigger(string name) { triggers_.Remove(name); }
		public bool HasState(int layerIndex, int stateID) { return runtimeAnimatorController != null && runtimeAnimatorController.states_.Any(s => StringToHash(s.name) == stateID); }

		bool holds((string param, string op, float value) c)
		{
			float v = params_.TryGetValue(c.param, out float x) ? x : 0f;
			switch (c.op)
			{
				case "true": return triggers_.Contains(c.param) || v != 0f;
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
				foreach (var c in t.conditions) triggers_.Remove(c.param);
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
		public float speed = 1f;
	}
	/// <summary>Legacy Animation: plays its clip over the clip's length.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		AnimationState state_;
		AnimationState state { get { if (state_ == null || state_.name != clip?.name) state_ = new AnimationState { name = clip?.name, length = clip != null ? clip.length : 0f }; return state_; } }
		public AnimationState this[string name] { get { return clip != null && clip.name == name ? state : null; } }
		public bool isPlaying { get { return clip != null && state.time >= 0f && state.time < state.length; } }
		public bool Play() { if (clip == null) return false; state.time = 0f; return true; }
		public bool Play(string name) { return Play(); }
		public void Stop() { if (clip != null) state.time = -1f; }
		public void Sample() { }
		public bool IsPlaying(string name) { return isPlaying; }
		internal void tick(float dt) { if (clip != null && state.time >= 0f) state.time += dt * state.speed; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	/// <summary>The on-screen keyboard: a host or test types into it.</summary>
	public class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }
		public static bool hideInput { get; set; }
		public static bool isSupported { get { return true; } }
		/// <summary>The keyboard opened last.</summary>
		public static TouchScreenKeyboard Last { get; private set; }
		public static TouchScreenKeyboard Open(string text) { return Open(text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
		{
			return Last = new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}
}
