using UnityEngine;

/// <summary>
/// The game's logger: every line goes through UnityEngine.Debug.
/// </summary>
public static class ObsatixLogger
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}
}
