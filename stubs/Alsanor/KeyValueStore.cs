// Alsanor framework stand-in: the SBS cloud key-value store. No run reaches the server: every request
// fails (its promise is rejected), as it would offline.
using System;
using System.Collections.Generic;
using Alsanor.Services.Core.Data;
using Promises;

namespace Alsanor.Services.KeyValueStore
{
	public delegate ISbsData SbsMergeHandler(ISbsData myData, ISbsData serverData);

	public interface ISbsKeyValueStore
	{
		Promise<SbsWriteResult> WriteJsonToBucketAsync(string bucketName, string data, int formatVersion, SbsMergeHandler mergeHandler);
		Promise<SbsReadResult> ReadFromBucketAsync(string bucketName, string userId);
		Promise<List<SbsKeyValueStoreFbData>> ReadFromBucketWithFacebookIdsAsync(string bucketName, List<string> facebookIds);
	}

	public class SbsWriteResult
	{
		public ISbsData MergedSbsData;
	}

	public class SbsReadResult
	{
		public ISbsData Data;
	}

	public class SbsKeyValueStoreData : ISbsData
	{
		public int FormatVersion { get; set; }
		public string Data { get; set; }
	}

	public class SbsKeyValueStoreFbData
	{
		public string fb_id;
		public SbsKeyValueStoreData data;
	}

	/// <summary>
	/// The remote store, offline: each request ends in its promise's failure callback.
	/// </summary>
	public class SbsKeyValueStore : ISbsKeyValueStore
	{
		public Promise<SbsWriteResult> WriteJsonToBucketAsync(string bucketName, string data, int formatVersion, SbsMergeHandler mergeHandler)
		{
			return Promise<SbsWriteResult>.Rejected(Offline(bucketName));
		}

		public Promise<SbsReadResult> ReadFromBucketAsync(string bucketName, string userId)
		{
			return Promise<SbsReadResult>.Rejected(Offline(bucketName));
		}

		public Promise<List<SbsKeyValueStoreFbData>> ReadFromBucketWithFacebookIdsAsync(string bucketName, List<string> facebookIds)
		{
			return Promise<List<SbsKeyValueStoreFbData>>.Rejected(Offline(bucketName));
		}

		private static Exception Offline(string bucketName)
		{
			return new Exception("SBS key-value store is offline (bucket " + bucketName + ")");
		}
	}
}
