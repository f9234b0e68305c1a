/*
 * Sends messages to the engine's Debug log, Log with the sender's type name in front and
 * LogWarning as given.
 */
using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Logging through the engine's log.
	/// </summary>
	public static class GB
	{
		public enum LogType { ALL }

		public static void Log(object sender, string message, LogType type)
		{
			Debug.Log(sender.GetType().Name + ": " + message);
		}

		public static void LogWarning(string message, LogType type)
		{
			Debug.LogWarning(message);
		}
	}
}
