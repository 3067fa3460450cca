// Alsanor framework stand-in: error analytics. What it would send is written as one log line.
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
