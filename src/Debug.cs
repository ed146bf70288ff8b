using UnityEngine;

/// <summary>
/// UnityEngine.Debugの代わりに使うデバッグ関数.
/// </summary>
public static class Debug
{
	private static bool isValid()
	{
		return isDebugBuild;
	}

	public static bool isDebugBuild
	{
		get
		{
			// Hard-coded true. Changing it to false silences every wrapper in this class, since
			// each one returns early when isValid fails.
			return true;
		}
	}

	public static void Break()
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.Break();
	}

	public static void Log(object message, Object context)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.Log(message, context);
	}

	public static void Log(object message)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.Log(message);
	}

	public static void LogError(object message, Object context)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.LogWarning(message, context);
	}

	public static void LogError(object message)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning(object message, Object context)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.LogWarning(message, context);
	}

	public static void LogWarning(object message)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.LogWarning(message);
	}

	public static void DrawLine(Vector3 start, Vector3 end)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.DrawLine(start, end);
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
		if (!isValid())
		{
			return;
		}
		UnityEngine.Debug.DrawLine(start, end, color);
	}
}
