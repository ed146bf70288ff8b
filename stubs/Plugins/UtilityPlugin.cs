// Stand-in for the game's native device plug-in (UtilityPlugin); not the real plug-in. No other apps are installed
// here, and notification and SDK requests are printed.
using UnityEngine;

public static class UtilityPlugin
{
	static void ask(string s) { UnityEngine.Debug.Log("[UtilityPlugin] " + s); }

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
