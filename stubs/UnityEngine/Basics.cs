// Stand-in for Unity's Time, Application, Screen, SystemInfo, Debug and the script attributes.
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
		public static int frameCount { get { return Engine.frame_; } }
		public static float timeScale { get { return scale_; } set { scale_ = Math.Max(0f, value); } }
		internal static void advance(float dt)
		{
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * scale_; time += deltaTime;
		}
		internal static void reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; scale_ = 1f; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The folder that holds Resources/ (the build output).</summary>
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		static string persistent_ = Path.Combine(AppContext.BaseDirectory, "persistent");
		/// <summary>Where save data goes, made when it is read as Unity makes it; a host or test may point it elsewhere.</summary>
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent_); return persistent_; } set { persistent_ = value; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always false here; Unity's gives true while running in the Editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>URLs that OpenURL was asked for, newest last.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[OpenURL] " + url); }
		/// <summary>
		/// Only prints and sets Engine.QuitRequested, unlike Unity's, which closes the player
		/// itself.
		/// </summary>
		public static void Quit() { Console.WriteLine("[Quit]"); Engine.QuitRequested = true; }
	}

	public enum ScreenOrientation { Portrait = 1 }

	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string deviceModel { get { return "stand-in"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>Every line logged, newest last (log overlays and tests read it).</summary>
		public static readonly List<string> Lines = new List<string>();
		static void write(LogType type, object message)
		{
			string s = (type == LogType.Log ? "" : "[" + type + "] ") + (message ?? "Null");
			Lines.Add(s);
			Console.WriteLine(s);
		}
		public static void Log(object message) { write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored here; Unity's uses it to highlight that object in the
		/// Editor.
		/// </summary>
		public static void Log(object message, Object context) { write(LogType.Log, message); }
		public static void LogWarning(object message) { write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { write(LogType.Warning, message); }
		public static void LogError(object message) { write(LogType.Error, message); }
		public static void LogException(Exception e) { write(LogType.Exception, e); }
		/// <summary>
		/// These are empty here; Unity's Break pauses the Editor and its DrawLine draws in the
		/// Scene view.
		/// </summary>
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The bounds are dropped here; Unity's RangeAttribute keeps them in its min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertions: the game only imports the namespace, so this holds nothing.</summary>
	public static class Assert { }
}
