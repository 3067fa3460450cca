// Alsanor framework stand-in: local storage of SBS data records, in files under the persistent data
// path, optionally signed (HMAC-SHA256 with the key given) so that an edited file is refused.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Alsanor.Services.Core.Data;
using Alsanor.ThreadSafe;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Services.Core.Storage
{
	public interface ISbsStorage
	{
		ISbsData Load(string path);
		void Save(string path, string data, int formatVersion);
	}

	/// <summary>
	/// One file per path, holding {"formatVersion": n, "data": "..."}. A relative path is taken
	/// under the persistent data path. Load gives null when there is no file.
	/// </summary>
	public class SbsFileStorage : ISbsStorage
	{
		public ISbsData Load(string path)
		{
			string file = FullPath(path);
			if (!File.Exists(file))
				return null;
			JObject stored = JObject.Parse(File.ReadAllText(file));
			return new SbsRichData((string)stored["data"], (int)stored["formatVersion"]);
		}

		public void Save(string path, string data, int formatVersion)
		{
			string file = FullPath(path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			var stored = new JObject { ["formatVersion"] = formatVersion, ["data"] = data };
			File.WriteAllText(file, stored.ToString(Formatting.None));
		}

		private static string FullPath(string path)
		{
			return Path.Combine(Unity3D.Paths.PersistentDataPath, path);
		}
	}

	/// <summary>
	/// Stores "signature:data" through the inner storage. The signature covers the format version
	/// and the data. Load refuses (gives null, as if nothing were stored) a record whose signature
	/// does not match.
	/// </summary>
	public class SbsSignedStorage : ISbsStorage
	{
		private readonly ISbsStorage _inner;
		private readonly byte[] _key;

		public SbsSignedStorage(ISbsStorage inner, string hashingKey)
		{
			_inner = inner;
			_key = Encoding.UTF8.GetBytes(hashingKey);
		}

		public ISbsData Load(string path)
		{
			ISbsData stored = _inner.Load(path);
			if (stored == null)
				return null;
			int split = stored.Data == null ? -1 : stored.Data.IndexOf(':');
			string data = split < 0 ? null : stored.Data.Substring(split + 1);
			if (split < 0 || stored.Data.Substring(0, split) != Sign(data, stored.FormatVersion))
			{
				UnityEngine.Debug.Log("SbsSignedStorage: signature does not match, refusing " + path);
				return null;
			}
			return new SbsRichData(data, stored.FormatVersion);
		}

		public void Save(string path, string data, int formatVersion)
		{
			_inner.Save(path, Sign(data, formatVersion) + ":" + data, formatVersion);
		}

		private string Sign(string data, int formatVersion)
		{
			using (var hmac = new HMACSHA256(_key))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(formatVersion + "\n" + data));
				return Convert.ToHexString(hash);
			}
		}
	}
}
