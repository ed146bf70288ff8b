// Stand-in for Unity's Time, Application, Screen, SystemInfo, PlayerPrefs, Debug and the script attributes.
// Not the real engine: a fixed time step, the build folder as the data path, logs to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float scale_ = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get { return Engine.frame_; } }
		public static float timeScale { get { return scale_; } set { scale_ = Math.Max(0f, value); } }
		internal static void advance(float dt)
		{
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * scale_; time += deltaTime;
		}
		internal static void reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; scale_ = 1f; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 42 }

	public static class Application
	{
		/// <summary>The folder that holds Resources/ (the build output).</summary>
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		static string persistent_ = Path.Combine(AppContext.BaseDirectory, "persistent");
		/// <summary>Where save data goes, made when it is read as Unity makes it; a host or test may point it elsewhere.</summary>
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent_); return persistent_; } set { persistent_ = value; } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static string version { get; set; } = "1.0.0";
		public static string productName { get; set; } = "Game";
		public static string identifier { get; set; } = "com.example.game";
		public static int targetFrameRate { get; set; } = 60;
		public static bool runInBackground { get; set; }
		/// <summary>URLs that OpenURL was asked for, newest last.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[OpenURL] " + url); }
		public static void Quit() { Console.WriteLine("[Quit]"); Engine.QuitRequested = true; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public struct Resolution { public int width; public int height; public int refreshRate; }

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get; set; } = 326f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
		public static string deviceModel { get { return "stand-in"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 2048; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values_ = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values_[key] = value; }
		public static int GetInt(string key, int def = 0) { return values_.TryGetValue(key, out object v) && v is int i ? i : def; }
		public static void SetFloat(string key, float value) { values_[key] = value; }
		public static float GetFloat(string key, float def = 0f) { return values_.TryGetValue(key, out object v) && v is float f ? f : def; }
		public static void SetString(string key, string value) { values_[key] = value; }
		public static string GetString(string key, string def = "") { return values_.TryGetValue(key, out object v) && v is string s ? s : def; }
		public static bool HasKey(string key) { return values_.ContainsKey(key); }
		public static void DeleteKey(string key) { values_.Remove(key); }
		public static void DeleteAll() { values_.Clear(); }
		public static void Save() { }
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>Every line logged, newest last (log overlays and tests read it).</summary>
		public static readonly List<string> Lines = new List<string>();
		public static bool isDebugBuild { get { return true; } }
		public static event Action<string, string, LogType> logMessageReceived;
		static void write(LogType type, object message)
		{
			string s = (type == LogType.Log ? "" : "[" + type + "] ") + (message ?? "Null");
			Lines.Add(s);
			Console.WriteLine(s);
			logMessageReceived?.Invoke(message?.ToString(), "", type);
		}
		public static void Log(object message) { write(LogType.Log, message); }
		public static void Log(object message, Object context) { write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { write(LogType.Error, message); }
		public static void LogError(object message, Object context) { write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception e) { write(LogType.Exception, e); }
		public static void LogException(Exception e, Object context) { write(LogType.Exception, e); }
		public static void Assert(bool condition) { if (!condition) write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) write(LogType.Assert, message); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertions (the game only imports the namespace).</summary>
	public static class Assert
	{
		public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed"); }
		public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError(message); }
	}
}
