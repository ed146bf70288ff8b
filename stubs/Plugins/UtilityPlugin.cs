// Stand-in for the game's native device plug-in (UtilityPlugin); not the real plug-in. No other apps are installed
// here, and notification and SDK requests are printed and kept in Requests.
using System.Collections.Generic;
using UnityEngine;

public static class UtilityPlugin
{
	/// <summary>What the plug-in was asked, newest last.</summary>
	public static readonly List<string> Requests = new List<string>();

	static void ask(string s) { Requests.Add(s); UnityEngine.Debug.Log("[UtilityPlugin] " + s); }

	/// <summary>No app is installed on the stand-in, so the game opens the browser URL instead.</summary>
	public static bool isExistsAppli(string packageName)
	{
		ask("isExistsAppli " + packageName + " -> false");
		return false;
	}

	public static void clearNotification(int id) { ask("clearNotification " + id); }

	/// <summary>A local notification at a Unix time (seconds).</summary>
	public static void sendNotification(long unixTime, int id, string title, string label, string message)
	{
		ask("sendNotification " + id + " at " + unixTime + ": " + title + " / " + label + " / " + message);
	}

	public static void adtechStudioReset() { ask("adtechStudioReset"); }
}
