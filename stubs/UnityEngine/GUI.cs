// Stand-in for Unity's immediate-mode GUI (IMGUI) and GUIText: what OnGUI draws is recorded each frame, and a host
// can press a button by its label for the next OnGUI pass. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Bold = 1 }

	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");
		public string text;
		public GUIContent() : this("") { }
		public GUIContent(string text) { this.text = text ?? ""; }
	}
	public class GUIStyleState { public Color textColor = Color.black; }
	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
	}
	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle();
		public GUIStyle GetStyle(string styleName) { return styleName.ToLowerInvariant() == "label" ? label : styleName.ToLowerInvariant() == "button" ? button : box; }
	}

	public static class GUI
	{
		/// <summary>One thing drawn in the last OnGUI pass.</summary>
		public struct Item { public string kind; public string text; public override string ToString() { return kind + " \"" + text.Replace("\n", "\\n") + "\""; } }
		static readonly List<Item> drawing_ = new List<Item>();
		static List<Item> drawn_ = new List<Item>();
		static readonly Dictionary<string, int> press_ = new Dictionary<string, int>();
		static Dictionary<string, int> pressing_ = new Dictionary<string, int>();
		/// <summary>What the last frame's OnGUI calls drew.</summary>
		public static IReadOnlyList<Item> Drawn { get { return drawn_; } }
		/// <summary>Host: press the nth button (or repeat button) drawn with this label in the next OnGUI pass.</summary>
		public static void Press(string label, int nth = 1) { press_[label] = nth; }

		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();

		internal static void beginFrame() { drawing_.Clear(); pressing_ = new Dictionary<string, int>(press_); press_.Clear(); }
		internal static void endFrame() { drawn_ = drawing_.ToList(); }
		static void add(string kind, string text) { drawing_.Add(new Item { kind = kind, text = text ?? "" }); }
		static bool pressed(string text)
		{
			if (!pressing_.TryGetValue(text ?? "", out int nth)) return false;
			pressing_[text ?? ""] = nth - 1;
			return nth == 1;
		}

		public static void Label(Rect r, string text) { add("Label", text); }
		public static void Label(Rect r, string text, GUIStyle style) { add("Label", text); }
		public static void Box(Rect r, string text) { add("Box", text); }
		public static void Box(Rect r, string text, GUIStyle style) { add("Box", text); }
		public static void Box(Rect r, GUIContent content) { add("Box", content.text); }
		public static bool Button(Rect r, string text) { add("Button", text); return pressed(text); }
		public static bool RepeatButton(Rect r, string text) { add("RepeatButton", text); return pressed(text); }
		public static float HorizontalSlider(Rect r, float value, float left, float right) { add("HorizontalSlider", value.ToString()); return value; }
	}

	/// <summary>Legacy screen text.</summary>
	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material(Shader.Find("GUI/Text Shader"));
	}
}
