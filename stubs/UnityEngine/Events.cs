// Part of the stand-in for Unity's uGUI (UnityEngine.Events): runtime listeners only, no persistent calls. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners in the order added. Invoke calls a snapshot, so listeners added during a call count from the next one.
	/// Not [Serializable]: a cloned object gets a fresh, empty event.</summary>
	public abstract class UnityEventBase
	{
		readonly List<Delegate> calls_ = new List<Delegate>();
		internal void add(Delegate d) { if (d != null) calls_.Add(d); }
		internal Delegate[] snapshot() { return calls_.ToArray(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { add(call); }
		public void Invoke() { foreach (UnityAction a in snapshot()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in snapshot()) a(arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { add(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in snapshot()) a(arg0, arg1); }
	}
}
