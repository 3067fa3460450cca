// Unity engine stand-in: WWW, AssetBundle and Caching; no run reaches the network: a request fails "offline" after a frame, bundles do not load.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly Dictionary<string, string> m_Fields = new Dictionary<string, string>();

		public void AddField(string fieldName, string value) { m_Fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { m_Fields[fieldName] = i.ToString(); }
		public void AddBinaryData(string fieldName, byte[] contents) { }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
		public byte[] data { get { return new byte[0]; } }
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		readonly int m_Frame;

		public WWW(string url)
		{
			this.url = url;
			m_Frame = Time.frameCount;
		}

		public WWW(string url, WWWForm form) : this(url) { }
		public WWW(string url, byte[] postData) : this(url) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url) { }

		public string url { get; private set; }
		public bool isDone { get { return Time.frameCount > m_Frame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return progress; } }
		public string error { get { return isDone ? "offline" : null; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public int bytesDownloaded { get { return 0; } }
		public Texture2D texture { get { return new Texture2D(4, 4); } }
		public AssetBundle assetBundle { get { return null; } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
		public override bool keepWaiting { get { return !isDone; } }

		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get { return null; } }
		public Object[] allAssets { get { return new Object[0]; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get { return null; } }
	}

	public sealed class AssetBundle : Object
	{
		AssetBundle() { }

		public bool isStreamedSceneAssetBundle { get { return false; } }

		public static AssetBundle LoadFromFile(string path) { return null; }
		public static AssetBundle LoadFromFile(string path, uint crc) { return null; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return null; }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Failed<AssetBundleCreateRequest>(); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Failed<AssetBundleCreateRequest>(); }
		public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() { return new AssetBundle[0]; }
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { }

		static T Failed<T>() where T : AsyncOperation, new()
		{
			T op = new T();
			op.Complete();
			return op;
		}

		public bool Contains(string name) { return false; }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return Failed<AssetBundleRequest>(); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return Failed<AssetBundleRequest>(); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return Failed<AssetBundleRequest>(); }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public string[] GetAllScenePaths() { return new string[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { return new string[0]; }
		public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
		public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool compressionEnabled { get; set; } = true;
		public static long spaceFree { get { return 1L << 30; } }
		public static long spaceOccupied { get { return 0; } }
		public static long maximumAvailableDiskSpace { get; set; } = 1L << 30;
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;

		public static bool CleanCache() { return true; }
		public static bool ClearCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return false; }
	}
}
