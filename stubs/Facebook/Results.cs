// Facebook SDK for Unity stand-in: the results passed to the callers' callbacks (cancelled, or an error).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	internal class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult, IAppInviteResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		/// <summary>
		/// Texture and AccessToken are always null here; in the Facebook SDK a successful graph
		/// image request or login fills them.
		/// </summary>
		public Texture2D Texture { get { return null; } }
		public AccessToken AccessToken { get { return null; } }

		public static Result CancelledResult()
		{
			return new Result { Cancelled = true, ResultDictionary = new Dictionary<string, object>() };
		}

		public static Result ErrorResult(string error)
		{
			return new Result { Error = error, ResultDictionary = new Dictionary<string, object>() };
		}
	}
}
