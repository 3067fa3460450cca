// Unity engine stand-in: WWW, AssetBundle and Caching; no run reaches the network: a request fails "offline" after a frame, bundles do not load.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int m_Frame;

		/// <summary>
		/// The URL is ignored: every request finishes a frame later with the error "offline" and
		/// empty text, where Unity fetches it.
		/// </summary>
		public WWW(string url)
		{
			m_Frame = Time.frameCount;
		}

		public bool isDone { get { return Time.frameCount > m_Frame; } }
		public string error { get { return isDone ? "offline" : null; } }
		public string text { get { return ""; } }
		public AssetBundle assetBundle { get { return null; } }
		public override bool keepWaiting { get { return !isDone; } }

		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
	}

	public sealed class AssetBundle : Object
	{
		AssetBundle() { }

		static T Failed<T>() where T : AsyncOperation, new()
		{
			T op = new T();
			op.Complete();
			return op;
		}

		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return Failed<AssetBundleRequest>(); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class AssetBundleManifest : Object
	{
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(); }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}
}
