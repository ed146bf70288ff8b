// Stand-in for Unity's Input: keys, mouse buttons and touches that a host sets for a frame, and axes it sets until changed. Not the real engine.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Host calls queue key presses, releases and touches, and beginFrame applies them at the start
	/// of the next frame, releases before presses. endFrame turns each tapped key that went down
	/// into a release for the frame after. Each touch that begins is followed by an Ended copy one
	/// frame later.
	/// </summary>
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122, Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329, JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339, JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347, JoystickButton18 = 348, JoystickButton19 = 349 }
	/// <summary>
	/// Only three of Unity's touch phases; Unity also has Stationary and Canceled, with Ended at 3
	/// as here.
	/// </summary>
	public enum TouchPhase { Began, Moved, Ended = 3 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held_ = new HashSet<KeyCode>(), down_ = new HashSet<KeyCode>(), up_ = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressNext_ = new HashSet<KeyCode>(), releaseNext_ = new HashSet<KeyCode>(), tapped_ = new HashSet<KeyCode>();
		static readonly List<Touch> touches_ = new List<Touch>();
		static readonly List<Touch> touchesNext_ = new List<Touch>();
		static readonly Dictionary<string, float> axes_ = new Dictionary<string, float>();
		/// <summary>
		/// Settable here so the host can place the pointer; Unity's Input.mousePosition is
		/// read-only.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>Host: the key goes down at the next frame and up at the frame after.</summary>
		public static void Tap(KeyCode key) { pressNext_.Add(key); tapped_.Add(key); }
		/// <summary>Host: the key goes down at the next frame and stays down until Release.</summary>
		public static void Hold(KeyCode key) { pressNext_.Add(key); }
		public static void Release(KeyCode key) { releaseNext_.Add(key); }
		/// <summary>Host: a click (mouse button 0 and one touch) at a screen point.</summary>
		public static void Click(Vector2 position)
		{
			mousePosition = position;
			Tap(KeyCode.Mouse0);
			touchesNext_.Add(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began, tapCount = 1 });
		}

		/// <summary>Host: the touches (fingers, positions, phases) of the next frame, in place of any set before.</summary>
		public static void SetTouches(params Touch[] touches) { touchesNext_.Clear(); touchesNext_.AddRange(touches); }
		/// <summary>Host: a named axis (stick, wheel, mouse move) reads this value until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes_[axisName] = value; }

		internal static void beginFrame()
		{
			down_.Clear(); up_.Clear();
			foreach (KeyCode k in releaseNext_) if (held_.Remove(k)) up_.Add(k);
			releaseNext_.Clear();
			foreach (KeyCode k in pressNext_) if (held_.Add(k)) down_.Add(k);
			pressNext_.Clear();
			touches_.Clear();
			touches_.AddRange(touchesNext_);
			touchesNext_.Clear();
			foreach (Touch t in touches_.Where(t => t.phase == TouchPhase.Began).ToList())
				touchesNext_.Add(new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended, tapCount = t.tapCount });
		}
		internal static void endFrame()
		{
			foreach (KeyCode k in tapped_.Where(k => down_.Contains(k)).ToList()) { releaseNext_.Add(k); tapped_.Remove(k); }
		}
		internal static void reset()
		{
			held_.Clear(); down_.Clear(); up_.Clear(); pressNext_.Clear(); releaseNext_.Clear(); tapped_.Clear(); touches_.Clear(); touchesNext_.Clear(); axes_.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return held_.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down_.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up_.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>Named axes (joystick, mouse) read what the host set, 0 otherwise.</summary>
		public static float GetAxis(string axisName) { float v; return axes_.TryGetValue(axisName, out v) ? v : 0f; }
		public static int touchCount { get { return touches_.Count; } }
		public static Touch[] touches { get { return touches_.ToArray(); } }
	}
}
