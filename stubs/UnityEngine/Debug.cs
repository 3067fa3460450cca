// Unity engine stand-in: Debug logging (one line per message on the console), Gizmos (no drawing).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		// shown: the console's text where it says more than the log's message
		internal static void Write(LogType type, string message, string stackTrace, string shown = null)
		{
			string tag = type == LogType.Log ? "Info" : type == LogType.Warning ? "Warning" : type == LogType.Exception ? "Exception" : "Error";
			Console.Out.WriteLine("[" + tag + "] " + (shown ?? message).Replace("\r", "").Replace("\n", " "));
			Application.RaiseLog(message, stackTrace ?? "", type);
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }

		public static void LogException(Exception exception) { LogException(exception, null); }

		// the console line tells where it was thrown; the log's condition is the type and message
		public static void LogException(Exception exception, Object context)
		{
			string condition = exception.GetType().FullName + ": " + exception.Message;
			string where = "";
			if (exception.StackTrace != null)
			{
				string first = exception.StackTrace.Split('\n')[0].Trim();
				if (first.Length > 0) where = " (" + first + ")";
			}
			Write(LogType.Exception, condition, exception.StackTrace, condition + where);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
