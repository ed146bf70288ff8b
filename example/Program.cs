// Starts the game in the Unity stand-in and plays it from typed commands (standard input), printing what a player
// would see. Commands: wait SECONDS | key KEY | hold KEY | release KEY | click PATH | tap X Y | gui LABEL [N] | show |
// dialog yes|no | quit. Arguments: an optional scene name to boot into (Logo, GchLogo, Title, Test, …) and --debug
// (a debug build: Configs.IsDebug on).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	public static int Main(string[] args)
	{
		SceneBase.eScene boot = SceneBase.eScene.Logo;
		foreach (string a in args)
		{
			if (a == "--debug") Configs.IsDebug = true;
			else if (Enum.TryParse(a, true, out SceneBase.eScene scene)) boot = scene;
			else { Console.Error.WriteLine("unknown argument: " + a); return 2; }
		}
		Engine.RealTime = true;
		GameScene.Start(boot);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			string arg = w.Length > 1 ? w[1].Trim() : "";
			try { if (!Command(w[0], arg)) break; }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		return 0;
	}

	/// <summary>Runs one typed command; false ends the run.</summary>
	public static bool Command(string cmd, string arg)
	{
		switch (cmd)
		{
			case "wait": Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return true;
			case "key": Input.Tap(ParseKey(arg)); break;
			case "hold": Input.Hold(ParseKey(arg)); break;
			case "release": Input.Release(ParseKey(arg)); break;
			case "click":
				GameObject target = FindPath(arg);
				if (target == null) { Console.WriteLine("no active object at " + arg); return true; }
				EventSystem.Click(target);
				break;
			case "tap":
				float[] p = arg.Split(' ').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				Input.Click(new Vector2(p[0], p[1]));
				break;
			case "gui":
				// "LABEL N": the N-th button drawn with that label (1 by default).
				int sp = arg.LastIndexOf(' ');
				if (sp > 0 && int.TryParse(arg.Substring(sp + 1), out int nth)) GUI.Press(arg.Substring(0, sp), nth);
				else GUI.Press(arg);
				break;
			case "dialog":
				if (!DialogManager.Instance.Answer(arg == "yes")) Console.WriteLine("no dialog is open");
				break;
			case "show": Console.Write(Show()); return true;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + cmd); return true;
		}
		Engine.Run(0.1f);
		return true;
	}

	public static KeyCode ParseKey(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	/// <summary>The active object whose path ends with the given "a/b/c" path (panels first, newest first).</summary>
	public static GameObject FindPath(string path)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Reverse()
			.Select(t => t.gameObject).FirstOrDefault(g => ("/" + PathOf(g.transform)).EndsWith("/" + path.Trim('/')));
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>What a player would see: the scene, the open panels with their active objects and texts, the IMGUI drawn.</summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + (SceneBase.NowScene != null ? SceneBase.NowScene.GetType().Name : "-"));
		foreach (UGUIPanel panel in UnityEngine.Object.FindObjectsOfType<UGUIPanel>())
		{
			sb.AppendLine("panel " + panel.name + (panel.GetComponent<MenuBase>() is MenuBase m ? " (" + m.GetType().Name + ")" : ""));
			describe(panel.transform, 1, sb);
		}
		foreach (GUI.Item item in GUI.Drawn) sb.AppendLine("gui " + item);
		return sb.ToString();
	}

	static void describe(Transform t, int depth, StringBuilder sb)
	{
		foreach (Transform c in t)
		{
			if (!c.gameObject.activeInHierarchy || c.name.StartsWith("____")) continue;
			// An object whose graphics and texts are all disabled is not seen; its children may be.
			var graphics = c.GetComponents<UnityEngine.UI.Graphic>();
			if (graphics.Length > 0 && !graphics.Any(g => g.enabled)) { describe(c, depth, sb); continue; }
			string text = (c.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text ut && ut.enabled ? ut.text : null)
				?? (c.GetComponent<TMPro.TextMeshProUGUI>() is TMPro.TextMeshProUGUI tm && tm.enabled ? tm.text : null);
			bool button = c.GetComponents<Behaviour>().Any(x => x.enabled && (x is IPointerClickHandler || x is IPointerDownHandler));
			sb.Append(new string(' ', depth * 2)).Append(c.name);
			if (button) sb.Append(" [button]");
			if (!string.IsNullOrEmpty(text)) sb.Append(": \"").Append(text.Replace("\n", "\\n")).Append('"');
			sb.AppendLine();
			describe(c, depth + 1, sb);
		}
	}
}
