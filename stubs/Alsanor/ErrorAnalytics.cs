// Alsanor framework stand-in: error analytics. What it would send is written as one log line; an
// exception that the engine logs is parsed and handed to the handler that the game registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Services.ErrorAnalytics
{
	public static class Log
	{
		public static void Error(string type, string msg, Dictionary<string, object> metaData = null)
		{
			Send("error", type, msg, metaData);
		}

		public static void Warning(string type, string msg, Dictionary<string, object> metaData = null)
		{
			Send("warning", type, msg, metaData);
		}

		static Action<ParsedException> s_ExceptionHandler;

		/// <summary>
		/// The game's handler for each exception that the engine logs from now on.
		/// </summary>
		public static void SetExceptionHandler(Action<ParsedException> handler)
		{
			UnityEngine.Application.logMessageReceived -= OnLogMessageReceived;
			UnityEngine.Application.logMessageReceived += OnLogMessageReceived;
			s_ExceptionHandler = handler;
		}

		static void OnLogMessageReceived(string condition, string stackTrace, UnityEngine.LogType type)
		{
			if (type == UnityEngine.LogType.Exception && s_ExceptionHandler != null)
			{
				Send("exception", "Exception", condition, null);
				s_ExceptionHandler(new ParsedException { errorMessage = condition });
			}
		}

		/// <summary>
		/// A breadcrumb goes out only with a later report; nothing is sent for it.
		/// </summary>
		public static void InfoBreadcrumb(string message)
		{
		}

		internal static void Send(string level, string type, string msg, Dictionary<string, object> metaData)
		{
			string meta = metaData == null ? "" : " {" + string.Join(", ", metaData.Select(p => p.Key + "=" + p.Value)) + "}";
			UnityEngine.Debug.Log("ErrorAnalytics " + level + ": " + type + ": " + msg + meta);
		}
	}

	public static class Assert
	{
		public static void Fatal(bool condition, string message)
		{
			if (!condition)
				Log.Send("fatal", "Assert", message, null);
		}
	}

	public class ParsedException
	{
		public string errorMessage;
	}

	public class GameException : Exception
	{
	}
}
