/*
 * Fetches one URL with Unity's WWW inside a coroutine that runs on a SimpleCoroutineRunner
 * singleton, which is created on first use. The coroutine polls every checkInterval until the
 * request is done or the timeout has passed, then calls either the success or the failure
 * callback. Nothing happens until Start is called.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DorlaRia
{
	public class SimpleDownloader : IDisposable
	{
		public const float NO_TIMEOUT = 0f;

		private WWW _www;
		private Action<WWW> _onSuccess;
		//  WWW request (directly the www instance)
		//  Error message
		public delegate void OnFailureAction( WWW wwwrapper, string errorMessage );
		private OnFailureAction _onFailure;
		private float _timeOutInSeconds = 5, _checkInterval = 0.1f;
		private string _url;
		private bool _disposed;

		public SimpleDownloader( string url, Action<WWW> onSuccess, OnFailureAction onFailure, float timeout = NO_TIMEOUT, float checkInterval = 0.1f )
		{
			_onSuccess = onSuccess;
			_onFailure = onFailure;
			_timeOutInSeconds = timeout;
			_checkInterval = checkInterval;
			_url = url;
		}
		
		SimpleCoroutineRunner CRunner
		{
			get
			{
				if( !MonoSingletons.Has<SimpleCoroutineRunner>() )
				{
					MonoSingletons.Add<SimpleCoroutineRunner>( true );
				}
				return MonoSingletons.Get<SimpleCoroutineRunner>( true );
			}
		}
		
		public void Dispose()
		{
			DoDispose( true );
			
			GC.SuppressFinalize( this );
		}
		
		/// <summary>
		/// Safe to call repeatedly; the callbacks are cleared, so a coroutine still running
		/// afterwards invokes neither of them.
		/// </summary>
		private void DoDispose( bool triggeredManually )
		{
			if( !_disposed )
			{
				if( _www != null )
				{
					_www.Dispose();
				}
				
				_onSuccess = null;
				_onFailure = null;
				
				_disposed = true;
			}
		}
		
		~SimpleDownloader()
		{
			DoDispose( false );
		}
		
		public void Start()
		{
			CRunner.StartCoroutine( StartDownload( _url ) );
		}
		
		IEnumerator StartDownload( string url )
		{
			_www = new WWW( url );
			
			float elapsedTime = 0f;
			// With the default timeout of 0, elapsedTime never grows, so 0 <= 0 keeps the loop
			// waiting until the request finishes. With a timeout of 5 and an interval of 0.1, it
			// stops after roughly 50 checks.
			while (!_www.isDone && elapsedTime <= _timeOutInSeconds)
			{
				yield return new WaitForSeconds(_checkInterval);
				if(_timeOutInSeconds > 0f)
					elapsedTime += _checkInterval;
			}
			
			if( string.IsNullOrEmpty( _www.error )
					&& elapsedTime <= _timeOutInSeconds )
			{
				JPDebug.AddBreadcrumb(url + " downloaded");

				if( _onSuccess != null )
				{
					_onSuccess( _www );
				}
			}
			else
			{
				// "Timeout!" is reported only when the elapsed time passed the limit; otherwise
				// the text of WWW's error is passed on.
				var errorMessage = elapsedTime > _timeOutInSeconds ? "Timeout!" : _www.error;

				JPDebug.LogInfo("SimpleDownloader: " + url + " failed");

				if( _onFailure != null )
				{
					_onFailure( _www, errorMessage );
				}
			}
		}
	}
}
