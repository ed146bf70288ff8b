/*
 * Sends log messages to the Unity console and, while isDraw is set, also keeps them in a static
 * queue that OnGUI prints in a box covering the screen minus a 32-pixel border. Console output
 * happens only in the editor or a debug build; the on-screen copy depends only on isDraw. Each
 * message is split on newlines, and each line is cut to 120 characters before it is queued. OnGUI
 * drops the oldest lines until about one line per 16 pixels of box height remains. Both LogError
 * overloads write to the console through LogWarning.
 */
using UnityEngine;
using System.Collections;

public class DebugLogDrower : MonoBehaviour
{
	private static Queue debug_log = new Queue();
	
	/// <summary>
	/// Stays true until some instance's Awake runs, so before that isValid always lets console
	/// output through.
	/// </summary>
	private static bool isEditor = true;
	public static bool isDraw = false;

	void Awake()
	{
		isEditor = Application.isEditor;
	}
	
	private static bool isValid()
	{
		if(isEditor) return true;
		if(Debug.isDebugBuild) return true;
		
		return false;
	}
	
	public void OnGUI()
	{
		if(isDraw)
		{
			Rect drawer_rectangle = new Rect(32, 32, Screen.width - 32*2, Screen.height - 32*2);
			// GetStyle returns the skin's shared Box style, so the alignment and bold changes also
			// apply to every other Box drawn with this skin.
			GUIStyle style = GUI.skin.GetStyle("Box");
			style.alignment = TextAnchor.UpperLeft;
			style.fontStyle = FontStyle.Bold;
			
			// Zeroes the green channel of the current GUI color before drawing.
			GUI.color = new Color(GUI.color.r,0,GUI.color.b, GUI.color.a);
			
			while(debug_log.Count > drawer_rectangle.height/16) debug_log.Dequeue();
			
			string draw_str = string.Empty;
			bool isFirst = true;
			// Takes the same lock the Log methods use for Enqueue. If enumeration throws, a
			// warning is logged and the lines built so far are still drawn.
			lock(debug_log)
			{
				try{
					foreach(object log_str in debug_log)
					{
						if(isFirst == false) draw_str += '\n';
						draw_str += log_str.ToString();
						isFirst = false;
					}
				}catch(System.Exception e){
					Debug.LogWarning("e = " + e);
				}
			}
			GUI.Box(drawer_rectangle, draw_str, style);
		}
	}
	
	public static void Log(object message)
	{
		if(isValid()) UnityEngine.Debug.Log(message);
		
		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					// Each line of a multi-line message is queued as a separate entry, so long
					// messages push older lines out faster.
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
	public static void Log(object message, UnityEngine.Object context)
	{
		if(isValid()) UnityEngine.Debug.Log(message, context);
		
		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
	
	public static void LogError(object message)
	{
		if(isValid()) Debug.LogWarning(message);

		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
	
	public static void LogError(object message, UnityEngine.Object context)
	{
		if(isValid()) Debug.LogWarning(message, context);
		
		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
	
	public static void LogWarning(object message)
	{
		if(isValid()) UnityEngine.Debug.LogWarning(message);
		
		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
	
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		if(isValid()) UnityEngine.Debug.LogWarning(message, context);

		if(isDraw){
			foreach(string mes in message.ToString().Split('\n'))
			{
				lock(debug_log)
				{
					debug_log.Enqueue( mes.Length > 120 ? mes.Substring(0, 120) : mes );
				}
			}
		}
	}
}
