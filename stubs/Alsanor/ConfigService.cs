// Alsanor framework stand-in: the SBS config service. No remote fetch succeeds; GetConfig serves the
// configs shipped with the game (Resources "Configs/<key>"). There are no A/B tests.
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Promises;
using UnityEngine;

namespace Alsanor.Services.ConfigService
{
	public class SbsConfigLoader
	{
		public enum FetchResult
		{
			Success,
			NotModified,
			Rejected,
			Failed
		}
	}

	public class SbsAbTesting
	{
		public string abTestGroups = string.Empty;
	}

	/// <summary>
	/// One A/B test: its place in the groups string, its name and its group keys.
	/// </summary>
	public class SbsAbTestConfig
	{
		public int position;
		public string name;
		public List<string> groups;
	}

	public class SbsConfigService
	{
		public SbsAbTesting abTesting = new SbsAbTesting();

		private string _publicKey;

		public bool BundledOnly { get; set; }

		/// <summary>
		/// The key would check the signature of fetched configs; nothing is ever fetched.
		/// </summary>
		public void Init(string publicKey)
		{
			_publicKey = publicKey;
		}

		/// <summary>
		/// The shipped config of that key, or null when the game ships none.
		/// </summary>
		public JSONNode GetConfig(string key)
		{
			TextAsset asset = Resources.Load<TextAsset>("Configs/" + key);
			return asset == null ? null : JSON.Deserialize(asset.text);
		}

		/// <summary>
		/// Only fetched configs are cached, and none are fetched.
		/// </summary>
		public void ClearConfigsCache()
		{
		}

		public SbsConfigLoader.FetchResult Fetch(Func<JSONNode, bool> validator)
		{
			return SbsConfigLoader.FetchResult.Failed;
		}

		public Promise<SbsConfigLoader.FetchResult> FetchAsync(Func<JSONNode, bool> validator)
		{
			return Promise<SbsConfigLoader.FetchResult>.Resolved(SbsConfigLoader.FetchResult.Failed);
		}

		public List<SbsAbTestConfig> GetApplicableAbTests()
		{
			return new List<SbsAbTestConfig>();
		}

		/// <summary>
		/// Reloading with a pinning would fetch again from the server; the shipped configs stay.
		/// </summary>
		public void ReloadConfigs(string abTestPinning)
		{
		}
	}
}
