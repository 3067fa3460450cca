/*
 * Thin wrappers that send messages to the error-analytics Log and Assert services, to the Unity
 * console, or to both.
 */
using Alsanor.Services.ErrorAnalytics;
using UnityEngine;
using System.Collections.Generic;

namespace DorlaRia {
	public class JPDebug {

        public static void LogInfo(string message)
        {
            Log.InfoBreadcrumb(message);
            Debug.Log(message);
        }

        public static void LogWarning(string type, string msg, Dictionary<string, object> metaData = null)
        {
            Log.Warning(type, msg, metaData);
            Debug.LogWarning(type + " / " + msg);
        }

        public static void LogError(string type, string msg, Dictionary<string, object> metaData = null)
        {
            // Errors go only to the analytics service, not to the Unity console.
            Log.Error(type, msg, metaData);
        }

		public static void Assert (bool condition, string message){
            Alsanor.Services.ErrorAnalytics.Assert.Fatal(condition, message);
		}

		/// <summary>
		/// The message is a format filled with args; with no args it is used as it is.
		/// </summary>
		public static void Assert (bool condition, string format, params object[] args){
			// With no args the text is passed on unformatted, so braces in a plain message are not
			// parsed as placeholders.
			Assert(condition, (args == null || args.Length == 0) ? format : string.Format(format, args));
		}

		/// <summary>
		/// Asserts that a serialized field of owner is set.
		/// </summary>
		public static void ValidatePropertyAsserted (Object owner, Object property, [System.Runtime.CompilerServices.CallerArgumentExpression("property")] string propertyName = null){
			// The compiler fills propertyName with the argument's source text, so
			// ValidatePropertyAsserted(this, _button) from a PlayerView reports
			// "'PlayerView._button': Must be set!". Unity's null check also treats a destroyed
			// object as unset.
			Assert(property != null, "'{0}.{1}': Must be set!", owner.GetType().Name, propertyName);
		}

		public static void AddBreadcrumb (string message){
            Log.InfoBreadcrumb(message);
			Debug.Log (message);
		}

		public static void WriteToConsole (string message){
            Debug.Log (message);
		}

		public static string DumpJSON (object toMock){
			return string.Empty;
		}
	}
}
