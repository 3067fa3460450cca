// Alsanor framework stand-in: event tracking. Each event that would be sent is written as one log
// line, with the parameters of the registered providers added.
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Tracking
{
	public static class Tracking
	{
		public static Action<Dictionary<string, object>> onSessionEnd;
		public static Func<Dictionary<string, object>, bool> onSessionStart;
		public static Parameters.Environment Environment;
		public static IParameterProvider baseParameters;
		public static RoundTracker roundTracker = new RoundTracker();
		public static string abTestGroups;
		public static string facebookUserId;
		public static string persistentDataPath;

		private static readonly List<IParameterProvider> _providers = new List<IParameterProvider>();

		/// <summary>
		/// With startSession, a session starts now: onSessionStart may add to its event or veto it.
		/// </summary>
		public static void Init(string host, bool startSession)
		{
			persistentDataPath = ThreadSafe.Unity3D.Paths.PersistentDataPath;
			if (!startSession)
				return;
			var data = new Dictionary<string, object>();
			if (onSessionStart == null || onSessionStart(data))
				Track("session_start", data);
		}

		public static void AddParameterProvider(IParameterProvider p)
		{
			_providers.Add(p);
		}

		public static void RemoveParameterProvider(IParameterProvider p)
		{
			_providers.Remove(p);
		}

		public static void Track(string type, Dictionary<string, object> data)
		{
			var sent = new Dictionary<string, object>(data);
			foreach (var provider in _providers.ToList())
				provider.AddParametersTo(sent);
			UnityEngine.Debug.Log("Tracking " + type + " (" + Environment + "): " + string.Join(", ", sent.Select(p => p.Key + "=" + p.Value)));
		}
	}

	/// <summary>
	/// Tracks the start and end of each played round; the round in play is added to every event.
	/// </summary>
	public class RoundTracker
	{
		public enum RoundOutcome
		{
			RoundWon,
			RoundLost,
			RoundQuitOrCanceled
		}

		private int? _roundId;

		/// <summary>
		/// The real tracker keeps an unfinished round in this folder to report it after a crash;
		/// the stand-in keeps nothing.
		/// </summary>
		public void StartLifecycle(string path)
		{
		}

		public void TrackStartOfRound(int id, string definitionName, Dictionary<string, object> data)
		{
			_roundId = id;
			var sent = new Dictionary<string, object>(data);
			sent["definition"] = definitionName;
			Tracking.Track("round_start", sent);
		}

		public void TrackEndOfRound(int id, string definitionName, int score, RoundOutcome outcome, Dictionary<string, object> data)
		{
			var sent = new Dictionary<string, object>(data);
			sent["definition"] = definitionName;
			sent["score"] = score;
			sent["outcome"] = outcome;
			Tracking.Track("round_end", sent);
			_roundId = null;
		}

		public void AddGlobalParameters(Dictionary<string, object> data)
		{
			if (_roundId != null)
				data["round_id"] = _roundId.Value;
		}
	}
}

namespace Alsanor.Tracking.Parameters
{
	public enum Environment
	{
		NotSet,
		AdHoc,
		Prototype,
		CI,
		Staging,
		Release
	}

	public interface IParameterProvider
	{
		void AddParametersTo(Dictionary<string, object> data);
	}
}
