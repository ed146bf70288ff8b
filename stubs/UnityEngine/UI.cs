// Part of the stand-in for Unity's uGUI (UnityEngine.UI, and Canvas, CanvasGroup, CanvasRenderer, RectTransformUtility in
// UnityEngine). Components hold the values set on them; nothing is drawn, laid out or raycast. Buttons, toggles and the
// other selectables react to the pointer events that EventSystem.Click / Press / Release send. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum HorizontalWrapMode { Wrap = 0 }

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool pixelPerfect { get; set; }
		public float planeDistance { get; set; } = 100f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	/// <summary>Holds the colour a Graphic's CrossFadeColor / CrossFadeAlpha set (at once: there are no tweens).</summary>
	public sealed class CanvasRenderer : Component
	{
		Color color_ = Color.white;
		public void SetColor(Color color) { color_ = color; }
		public Color GetColor() { return color_; }
		public void SetAlpha(float alpha) { color_.a = alpha; }
	}

	/// <summary>Orthographic screen/rect conversions; a null camera means a screen-space overlay (world = screen).</summary>
	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			if (rect == null) return false;
			Vector3 origin = cam == null ? new Vector3(screenPoint.x, screenPoint.y, -1f) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			Vector3 dir = cam == null ? Vector3.forward : cam.transform.forward;
			Vector3 normal = rect.rotation * Vector3.back;
			float den = Vector3.Dot(dir, normal);
			if (Mathf.Abs(den) < 1e-6f) return false;
			worldPoint = origin + dir * (Vector3.Dot(rect.position - origin, normal) / den);
			return true;
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public enum CanvasUpdate { }

	public interface ICanvasElement
	{
	}

	/// <summary>What OnPopulateMesh fills: nothing is kept, as nothing draws it.</summary>
	public class VertexHelper
	{
		public void Clear() { }
	}

	//------------------------------------------------------------------ graphics

	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		static Material defaultMaterial_;
		public static Material defaultGraphicMaterial { get { return defaultMaterial_ ?? (defaultMaterial_ = new Material(Shader.Find("UI/Default"))); } }
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
		/// <summary>Sets the CanvasRenderer's colour at once (Unity tweens it over the duration); the Graphic's color is left alone.</summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (!useRGB && !useAlpha) return;
			Color c = canvasRenderer.GetColor();
			canvasRenderer.SetColor(new Color(useRGB ? targetColor.r : c.r, useRGB ? targetColor.g : c.g, useRGB ? targetColor.b : c.b, useAlpha ? targetColor.a : c.a));
		}
		/// <summary>
		/// This sets the CanvasRenderer's alpha at once and ignores duration and ignoreTimeScale,
		/// where Unity fades it over the duration. The Graphic's own color keeps its alpha.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Sliced = 1 }
		[SerializeField] Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get; set; }
		public bool fillCenter { get; set; } = true;
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	/// <summary>Legacy uGUI text. preferredWidth/Height are estimates: half an em per narrow character, one per wide
	/// (CJK) character, rich-text tags skipped; lines are fontSize high, later ones spaced by lineSpacing.</summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public float lineSpacing { get; set; } = 1f;
		public bool supportRichText { get; set; } = true;
		public HorizontalWrapMode horizontalOverflow { get; set; }

		static readonly Regex tags_ = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);
		float[] lineWidths()
		{
			string s = supportRichText ? tags_.Replace(m_Text ?? "", "") : m_Text ?? "";
			if (s.Length == 0) return new float[0];
			return s.Split('\n').Select(l => l.Sum(ch => ch >= 0x1100 && !(ch >= 0xFF61 && ch <= 0xFFDC) ? 1f : 0.5f) * fontSize).ToArray();
		}
		/// <summary>Width of the longest line, unwrapped.</summary>
		public float preferredWidth { get { float[] w = lineWidths(); return w.Length == 0 ? 0f : w.Max(); } }
		/// <summary>Height of the lines, wrapped at the rect's width when horizontalOverflow is Wrap.</summary>
		public float preferredHeight
		{
			get
			{
				float[] w = lineWidths();
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = w.Sum(x => horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Math.Max(1, Mathf.CeilToInt(x / width - 0.001f)) : 1);
				return lines == 0 ? 0f : fontSize + (lines - 1) * fontSize * lineSpacing;
			}
		}
		public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
		{
			int i = (int)anchor;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
		public bool useGraphicAlpha { get; set; } = true;
	}
	public class Outline : Shadow { }

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;
	}

	//------------------------------------------------------------------ selectables

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f), highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
					pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f), selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
					disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f,
				};
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	/// <summary>
	/// Base of the interactive controls: interactable (and CanvasGroup.interactable on the parents), selection through
	/// EventSystem.current, and the state transition (ColorTint sets the target graphic's CanvasRenderer colour) done at
	/// once.
	/// </summary>
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { ColorTint = 1, SpriteSwap = 2 }
		protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		/// <summary>
		/// Nothing ever sets inside_, it is only cleared. Unity's Selectable implements
		/// IPointerEnterHandler and sets its pointer-inside flag there, but this class has no
		/// pointer-enter handler, so the Highlighted state is never reached here.
		/// </summary>
		[NonSerialized] bool inside_, down_, selected_;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}
		public virtual bool IsInteractable() { return m_Interactable && groupsAllowInteraction(); }
		bool groupsAllowInteraction()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable) return false;
					stop |= g.ignoreParentGroups;
				}
				if (stop) break;
			}
			return true;
		}
		protected SelectionState currentSelectionState
		{
			get { return !IsInteractable() ? SelectionState.Disabled : down_ ? SelectionState.Pressed : selected_ ? SelectionState.Selected : inside_ ? SelectionState.Highlighted : SelectionState.Normal; }
		}

		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
		protected override void OnEnable()
		{
			base.OnEnable();
			selected_ = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
			down_ = false;
			DoStateTransition(currentSelectionState, true);
		}
		protected override void OnDisable() { InstantClearState(); base.OnDisable(); }
		protected virtual void InstantClearState() { inside_ = down_ = selected_ = false; DoStateTransition(SelectionState.Normal, true); }
		void OnSetProperty() { DoStateTransition(currentSelectionState, false); }
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (gameObject == null || !gameObject.activeInHierarchy) return;
			Color tint = m_Colors.normalColor;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
				case SelectionState.Selected: tint = m_Colors.selectedColor; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
			}
			// Only ColorTint has an effect. With SpriteSwap nothing changes here, while Unity puts
			// the sprite that spriteState names for the state on the target Image. The tint goes
			// to the CanvasRenderer with no fade, since CrossFadeColor here ignores the duration.
			if (m_Transition == Transition.ColorTint && m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
		}
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			down_ = true;
			OnSetProperty();
		}
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			down_ = false;
			OnSetProperty();
		}
		public virtual void OnPointerExit(PointerEventData eventData) { inside_ = false; OnSetProperty(); }
		public virtual void OnSelect(BaseEventData eventData) { selected_ = true; OnSetProperty(); }
		public virtual void OnDeselect(BaseEventData eventData) { selected_ = false; OnSetProperty(); }
	}

	/// <summary>Invokes onClick on a left click while active and interactable.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		/// <summary>Not [Serializable]: a cloned button starts with no listeners.</summary>
		public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		/// <summary>
		/// Only a pointer click reaches Press here. The class lacks the ISubmitHandler that Unity's
		/// Button implements, so a submit event, such as Enter on the selected button, does not
		/// invoke onClick.
		/// </summary>
		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
	}

	/// <summary>Flips isOn on a click; in a group, turning one on turns the others off.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this, sendCallback);
			}
			playEffect();
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}
		void playEffect() { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true); }
		void setGroup(ToggleGroup newGroup, bool setMember)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMember) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}
		protected override void OnEnable() { base.OnEnable(); setGroup(m_Group, false); playEffect(); }
		protected override void OnDisable() { setGroup(null, false); base.OnDisable(); }
		void internalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) internalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles_ = new List<Toggle>();
		public bool allowSwitchOff { get; set; }
		protected override void Start() { EnsureValidState(); base.Start(); }
		protected override void OnEnable() { EnsureValidState(); base.OnEnable(); }
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			if (toggle == null || !toggles_.Contains(toggle)) throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
			foreach (Toggle t in toggles_.ToList())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}
		public void UnregisterToggle(Toggle toggle) { toggles_.Remove(toggle); }
		public void RegisterToggle(Toggle toggle) { if (!toggles_.Contains(toggle)) toggles_.Add(toggle); }
		public void EnsureValidState()
		{
			if (!allowSwitchOff && !AnyTogglesOn() && toggles_.Count != 0) { toggles_[0].isOn = true; NotifyToggleOn(toggles_[0]); }
			Toggle first = GetFirstActiveToggle();
			foreach (Toggle t in ActiveToggles().ToList()) if (t != first) t.isOn = false;
		}
		public bool AnyTogglesOn() { return toggles_.Any(t => t.isOn); }
		/// <summary>The toggles that are on (lazily, as Unity's).</summary>
		public IEnumerable<Toggle> ActiveToggles() { return toggles_.Where(t => t.isOn); }
		public Toggle GetFirstActiveToggle() { return ActiveToggles().FirstOrDefault(); }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue, m_MaxValue = 1f;
		[SerializeField] protected float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();
		public virtual float value { get { return m_Value; } set { Set(value); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		/// <summary>
		/// This clamps to m_MinValue..m_MaxValue and invokes onValueChanged only when the stored
		/// value changes. For example, with the default range 0..1, setting 1.5 stores 1 and sends
		/// 1, and setting 1.5 again sends nothing. Unlike Unity, there is no whole-number rounding
		/// and no fill or handle rect is moved.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}
	}

	/// <summary>
	/// This class is empty here, unlike Unity's Scrollbar, which has value, size and
	/// onValueChanged. The scrollbars a ScrollRect holds are therefore never moved by it.
	/// </summary>
	public class Scrollbar : Selectable { }

	/// <summary>
	/// Holds the scroll settings. The normalized positions use Unity's bounds math (the content's rect in the view's space,
	/// padded to the view's size when smaller) and move content at once; there is no dragging, inertia or elasticity.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic }
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 velocity_;
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public void StopMovement() { velocity_ = Vector2.zero; }
		protected RectTransform viewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}
		public float horizontalNormalizedPosition { get { return getNormalized(0); } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return getNormalized(1); } set { SetNormalizedPosition(value, 1); } }
		float getNormalized(int axis)
		{
			bounds(out Vector3 vMin, out Vector3 vSize, out Vector3 cMin, out Vector3 cSize);
			if (cSize[axis] <= vSize[axis] || Mathf.Approximately(cSize[axis], vSize[axis])) return vMin[axis] > cMin[axis] ? 1f : 0f;
			return (vMin[axis] - cMin[axis]) / (cSize[axis] - vSize[axis]);
		}
		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (content == null) return;
			bounds(out Vector3 vMin, out Vector3 vSize, out Vector3 cMin, out Vector3 cSize);
			float contentMin = vMin[axis] - value * (cSize[axis] - vSize[axis]);
			Vector3 lp = content.localPosition;
			float pos = lp[axis] + contentMin - cMin[axis];
			if (Mathf.Abs(lp[axis] - pos) <= 0.01f) return;
			lp[axis] = pos;
			content.localPosition = lp;
			velocity_[axis] = 0f;
			// The event fires at once from here. Unity's ScrollRect sends onValueChanged from
			// LateUpdate, once it sees that the bounds have changed.
			m_OnValueChanged.Invoke(normalizedPosition);
		}
		void bounds(out Vector3 vMin, out Vector3 vSize, out Vector3 cMin, out Vector3 cSize)
		{
			RectTransform view = viewRect;
			Rect r = view.rect;
			vMin = new Vector3(r.xMin, r.yMin); vSize = new Vector3(r.width, r.height);
			if (content == null) { cMin = vMin; cSize = vSize; return; }
			var corners = new Vector3[4];
			content.GetWorldCorners(corners);
			Vector3 min = view.InverseTransformPoint(corners[0]), max = min;
			foreach (Vector3 c in corners) { Vector3 p = view.InverseTransformPoint(c); min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			cSize = max - min; cSize.z = 0f;
			Vector3 center = (min + max) * 0.5f;
			for (int axis = 0; axis < 2; axis++)
			{
				float excess = vSize[axis] - cSize[axis];
				if (excess > 0f) { center[axis] -= excess * (content.pivot[axis] - 0.5f); cSize[axis] = vSize[axis]; }
			}
			cMin = center - cSize * 0.5f;
		}
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// Only the event type exists here: there is no text, caret or editing, and nothing invokes
		/// a SubmitEvent, unlike Unity's InputField.
		/// </summary>
		public class SubmitEvent : UnityEvent<string> { }
	}

	//------------------------------------------------------------------ layout (settings only)

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public virtual bool ignoreLayout { get; set; }
		public virtual float preferredWidth { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	//------------------------------------------------------------------ canvas helpers

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ScaleWithScreenSize = 1 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0 }
		public ScaleMode uiScaleMode { get; set; }
		public float referencePixelsPerUnit { get; set; } = 100f;
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode { get; set; }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1 }
		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;
	}
}
