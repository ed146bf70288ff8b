// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions, and the player loop that drives them
// (Engine: a fixed time step so runs repeat exactly). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds_;
		public WaitForSeconds(float seconds) { seconds_ = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		internal void finish() { isDone = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
		internal MonoBehaviour owner_;
		internal string methodName_;
		internal object wait_;
		internal int waitFrame_;
		internal float waitUntil_;
		internal bool done_;
		internal bool ready()
		{
			switch (wait_)
			{
				case null: return Engine.frame_ > waitFrame_;
				case WaitForSeconds _: return Engine.frame_ > waitFrame_ && Time.time >= waitUntil_;
				case WaitForEndOfFrame _: return false;
				case Coroutine c: return c.done_;
				case AsyncOperation op: return op.isDone;
				default: return Engine.frame_ > waitFrame_;
			}
		}
		/// <summary>Runs the coroutine until its next yield.</summary>
		internal void step()
		{
			wait_ = null;
			while (!done_)
			{
				if (owner_ == null || !owner_.gameObject.activeInHierarchy) { done_ = true; break; }
				IEnumerator top = stack_.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done_ = true; break; }
				if (!more)
				{
					stack_.Pop();
					if (stack_.Count == 0) done_ = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack_.Push(nested); continue; }
				wait_ = y;
				waitFrame_ = Engine.frame_;
				if (y is WaitForSeconds w) waitUntil_ = Time.time + w.seconds_;
				if (y is Coroutine c && c.done_) continue;
				if (y is AsyncOperation op && op.isDone) continue;
				return;
			}
			Engine.coroutines_.Remove(this);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return startCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			return startCoroutine(e, methodName);
		}
		Coroutine startCoroutine(IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner_ = this, methodName_ = name };
			c.stack_.Push(routine);
			Engine.coroutines_.Add(c);
			c.step();
			return c;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.coroutines_.Where(c => c.owner_ == this && c.methodName_ == methodName).ToList()) Engine.stop(c);
		}
		public void StopCoroutine(Coroutine routine) { if (routine.owner_ == this) Engine.stop(routine); }
	}

	/// <summary>
	/// The stand-in's player loop: objects, lifecycle calls, frames, coroutines, deferred destroys and scene reloads.
	/// A host calls Engine.Frame() once per frame (or Run for a span of game time).
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		internal static int frame_;
		internal static readonly List<GameObject> objects_ = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
		internal static readonly List<(Object obj, float time)> destroys_ = new List<(Object, float)>();
		internal static readonly HashSet<MonoBehaviour> awoken_ = new HashSet<MonoBehaviour>();
		internal static readonly HashSet<MonoBehaviour> started_ = new HashSet<MonoBehaviour>();
		/// <summary>Called when a scene (re)load has destroyed the old roots: builds the scene's objects.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Set when Application.Quit is called.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>When set, each frame waits for the wall clock, so code that reads DateTime.Now keeps pace with game time.</summary>
		public static bool RealTime;
		static readonly System.Diagnostics.Stopwatch clock_ = System.Diagnostics.Stopwatch.StartNew();
		static double wallStart_;

		internal static void register(GameObject go) { objects_.Add(go); }
		internal static void unregister(GameObject go) { objects_.Remove(go); }
		internal static IEnumerable<GameObject> liveObjects() { return objects_.Where(g => !g.destroyed_).ToList(); }

		static IEnumerable<MonoBehaviour> behaviours(GameObject go) { return go.components_.OfType<MonoBehaviour>(); }
		static void call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Messages.find(mb.GetType(), name);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		}

		/// <summary>Awake (once) then OnEnable for a component added to, or activated on, an active object.</summary>
		internal static void awaken(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed_) return;
			if (awoken_.Add(mb)) call(mb, "Awake");
			if (!mb.destroyed_ && mb.enabled && mb.gameObject.activeInHierarchy) call(mb, "OnEnable");
		}
		internal static void activeChanged(GameObject go, bool active)
		{
			var all = go.selfAndDescendants(true).Where(g => g.activeInHierarchy == active).ToList();
			if (active)
			{
				foreach (GameObject g in all) foreach (MonoBehaviour mb in behaviours(g).ToList()) awaken(mb);
			}
			else
			{
				foreach (GameObject g in all)
				{
					foreach (MonoBehaviour mb in behaviours(g).ToList()) if (mb.enabled && awoken_.Contains(mb)) call(mb, "OnDisable");
					foreach (Coroutine c in coroutines_.Where(c => c.owner_ != null && c.owner_.gameObject == g).ToList()) stop(c);
				}
			}
		}
		internal static void enabledChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (enabled) awaken(mb);
			else if (awoken_.Contains(mb)) call(mb, "OnDisable");
		}
		internal static void destroyComponent(Component c, bool wasActive)
		{
			if (c is MonoBehaviour mb)
			{
				if (wasActive && mb.enabled && awoken_.Contains(mb)) call(mb, "OnDisable");
				if (awoken_.Contains(mb)) call(mb, "OnDestroy");
				foreach (Coroutine co in coroutines_.Where(x => x.owner_ == mb).ToList()) stop(co);
				awoken_.Remove(mb);
				started_.Remove(mb);
			}
			c.gameObject_?.components_.Remove(c);
			c.destroyed_ = true;
		}
		internal static void stop(Coroutine c) { c.done_ = true; coroutines_.Remove(c); }
		internal static void scheduleDestroy(Object o, float t) { destroys_.Add((o, Time.time + t)); }

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys, scene loads.</summary>
		public static void Frame()
		{
			frame_++;
			Time.advance(FrameTime);
			Input.beginFrame();
			foreach (MonoBehaviour mb in activeBehaviours()) if (mb.isActiveAndEnabled && started_.Add(mb)) call(mb, "Start");
			foreach (MonoBehaviour mb in activeBehaviours()) if (mb.isActiveAndEnabled && started_.Contains(mb)) call(mb, "Update");
			foreach (GameObject g in objects_.Where(g => !g.destroyed_ && g.activeInHierarchy).ToList())
				foreach (Component c in g.components_.ToList())
				{
					if (c is Animator a && a.enabled) a.tick(Time.deltaTime);
					else if (c is AudioSource s) s.tick(Time.unscaledDeltaTime);
				}
			runCoroutines(false);
			foreach (MonoBehaviour mb in activeBehaviours()) if (mb.isActiveAndEnabled && started_.Contains(mb)) call(mb, "LateUpdate");
			GUI.beginFrame();
			foreach (MonoBehaviour mb in activeBehaviours()) if (mb.isActiveAndEnabled && started_.Contains(mb)) call(mb, "OnGUI");
			GUI.endFrame();
			runCoroutines(true);
			foreach (var d in destroys_.Where(d => d.time <= Time.time).ToList()) { destroys_.Remove(d); Object.DestroyImmediate(d.obj); }
			SceneManagement.SceneManager.processLoads();
			Input.endFrame();
			if (RealTime)
			{
				double due = wallStart_ + Time.unscaledTime;
				while (clock_.Elapsed.TotalSeconds < due) System.Threading.Thread.Sleep(1);
				if (clock_.Elapsed.TotalSeconds - due > 0.25) wallStart_ = clock_.Elapsed.TotalSeconds - Time.unscaledTime;
			}
		}
		/// <summary>Runs frames for the given span of game time.</summary>
		public static void Run(float seconds)
		{
			int n = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}
		/// <summary>Runs frames until the condition holds or the span of game time has passed; true when it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			int n = Mathf.CeilToInt(maxSeconds / FrameTime);
			for (int i = 0; i < n && !QuitRequested; i++) { if (condition()) return true; Frame(); }
			return condition();
		}

		static List<MonoBehaviour> activeBehaviours()
		{
			return objects_.Where(g => !g.destroyed_ && g.activeInHierarchy).SelectMany(g => behaviours(g)).ToList();
		}
		static void runCoroutines(bool endOfFrame)
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (Coroutine c in coroutines_.ToList())
				{
					if (c.done_) continue;
					bool ready = endOfFrame ? c.wait_ is WaitForEndOfFrame : c.ready();
					if (!ready) continue;
					any = true;
					c.step();
				}
				if (!any || endOfFrame) break;
			}
		}

		/// <summary>Destroys every object and clears the loop's state, for a fresh run in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects_.ToList()) if (go.transform.parent == null) go.destroyNow();
			objects_.Clear(); coroutines_.Clear(); destroys_.Clear(); awoken_.Clear(); started_.Clear();
			QuitRequested = false;
			frame_ = 0;
			Time.reset();
			wallStart_ = clock_.Elapsed.TotalSeconds;
			Input.reset();
			SceneManagement.SceneManager.reset();
		}
	}
}
