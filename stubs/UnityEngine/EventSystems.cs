// Part of the stand-in for Unity's uGUI (UnityEngine.EventSystems): UIBehaviour, the event system, event data, handler
// interfaces and ExecuteEvents. There is no raycasting or input module: a host sends pointer events straight to an object
// with EventSystem.Click / Press / Release. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	/// <summary>Base of the uGUI components: the lifecycle messages as overridable methods.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public List<GameObject> hovered = new List<GameObject>();
		public InputButton button { get; set; }
	}

	/// <summary>Sends an event to the handlers on an object, as Unity does: only enabled behaviours on active objects receive
	/// it, and an exception in a handler is logged, not thrown.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			if (!(data is T t)) throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data?.GetType(), typeof(T)));
			return t;
		}
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
		public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

		static List<T> handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			if (go == null || !go.activeInHierarchy) return new List<T>();
			return go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
		}
		/// <summary>Calls the handlers of type T on the object; true when there was one.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> list = handlers<T>(target);
			foreach (T h in list)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return list.Count > 0;
		}
		/// <summary>Sends the event to the object or its nearest parent that handles it; returns that object, or null.</summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
			return null;
		}
		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return handlers<T>(go).Count > 0; }
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
			return null;
		}
	}

	public abstract class BaseRaycaster : UIBehaviour
	{
	}

	/// <summary>
	/// The selection holder (current is the first enabled EventSystem). Host entry points: Click, Press and Release send
	/// pointer events to an object as a tap on it would, without raycasting.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems_ = new List<EventSystem>();
		public static EventSystem current
		{
			get { systems_.RemoveAll(s => s == null); return systems_.Count > 0 ? systems_[0] : null; }
			set { if (systems_.Remove(value)) systems_.Insert(0, value); }
		}
		[SerializeField] GameObject m_FirstSelected;
		[NonSerialized] GameObject selected_;
		[NonSerialized] bool selecting_;
		public GameObject currentSelectedGameObject { get { return selected_; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selecting_) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
			if (selected == selected_) return;
			selecting_ = true;
			ExecuteEvents.Execute(selected_, pointer, ExecuteEvents.deselectHandler);
			selected_ = selected;
			ExecuteEvents.Execute(selected_, pointer, ExecuteEvents.selectHandler);
			selecting_ = false;
		}

		protected override void OnEnable() { base.OnEnable(); if (!systems_.Contains(this)) systems_.Add(this); }
		protected override void OnDisable() { systems_.Remove(this); base.OnDisable(); }
		protected override void Start() { base.Start(); if (selected_ == null && m_FirstSelected != null) SetSelectedGameObject(m_FirstSelected); }

		//------------------------------------------------------------------ host input

		static GameObject pressed_;
		static PointerEventData pressData_;

		/// <summary>
		/// Host: a tap on the object. If it is active in the hierarchy, sends pointer down, then pointer up, then pointer
		/// click (one PointerEventData: button Left) to its enabled IPointerDownHandler,
		/// IPointerUpHandler and IPointerClickHandler components. As in Unity, an event the object does not handle goes to its
		/// nearest parent that does (a tap on a button's child image reaches the button). True when any handler got an event.
		/// </summary>
		public static bool Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return false;
			PointerEventData data = pointerData(target);
			bool any = down(target, data);
			any |= ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler) != null;
			any |= ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler) != null;
			return any;
		}
		/// <summary>Host: the pointer goes down on the object and stays down (pointer down only) until Release.</summary>
		public static bool Press(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) return false;
			pressData_ = pointerData(target);
			pressed_ = target;
			return down(target, pressData_);
		}
		/// <summary>Host: the pointer comes up on the object (pointer up only, no click).</summary>
		public static bool Release(GameObject target)
		{
			PointerEventData data = pressed_ == target && pressData_ != null ? pressData_ : (target != null ? pointerData(target) : null);
			pressed_ = null;
			pressData_ = null;
			if (target == null || !target.activeInHierarchy) return false;
			return ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler) != null;
		}

		static bool down(GameObject target, PointerEventData data)
		{
			EventSystem es = current;
			if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
			return ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler) != null;
		}
		static PointerEventData pointerData(GameObject target)
		{
			var data = new PointerEventData(current) { button = PointerEventData.InputButton.Left };
			data.hovered.Add(target);
			return data;
		}
	}
}
