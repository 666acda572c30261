using System;
using UnityEngine;

namespace elbeRo.Debugging.Logging
{
	/// <summary>
	/// Hands every log message (text, stack trace, type) to its subscribers, e.g. the developer
	/// console's log view.
	/// </summary>
	public static class LogCallback
	{
		private static Action<string, string, LogType> onLogCallback;

		public static event Action<string, string, LogType> OnLogCallback
		{
			add
			{
				if(onLogCallback == null)
				{
					Application.logMessageReceived += HandleLog;
				}
				onLogCallback += value;
			}
			remove
			{
				onLogCallback -= value;
				if(onLogCallback == null)
				{
					Application.logMessageReceived -= HandleLog;
				}
			}
		}

		private static void HandleLog(string message, string stackTrace, LogType type)
		{
			if(onLogCallback != null)
			{
				onLogCallback(message, stackTrace, type);
			}
		}
	}
}
