/*
 * Keeps a local JSON file per bucket next to a remote key-value store. Save and Load use
 * ISbsStorage with the bucket's file name; Load first runs a migration for that bucket. Sync
 * uploads the data, and when the server side calls the merge callback, the merged result is
 * written back to the local file.
 */
using System.IO;
using Alsanor.Services.Core;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.KeyValueStore;
using static Alsanor.ThreadSafe.Unity3D;
using Alsanor.Tracking.Tools.Migration;
using UnityEngine;
using Promises;

namespace DorlaRia.Sbs.Extension {

    public class SbsCachingKeyValueStore {

        private const string DATA_DIRECTORY = "kvstr";

        private ISbsStorage _storage;
        private ISbsKeyValueStore _keyValueStore;
        private readonly string _dataDirectory;

        public SbsCachingKeyValueStore(ISbsStorage storage, ISbsKeyValueStore keyValueStore, string dataDirectory =  DATA_DIRECTORY) {
            _storage = storage;
            _keyValueStore = keyValueStore;
            _dataDirectory = dataDirectory;
        }

        public void Save(string bucketName, string jsonData, int formatVersion) {
            _storage.Save(GetStorageFilename(bucketName), jsonData, formatVersion);
        }

        public ISbsData Load(string bucketName) {
            var migration  = new SbsCachingKeyValueStoreMigration(bucketName+".json");
            migration.MigrateIfRequired();
            return _storage.Load(GetStorageFilename(bucketName));
        }

        public Promise<SbsWriteResult> Sync(string bucketName, SbsRichData data, SbsMergeHandler mergeHandler) {
            // Without a remote store the returned promise is null, not a rejected one.
            if (_keyValueStore == null) {
                 return null;
            }
            var storage_ = _storage;
            var filename = GetStorageFilename(bucketName);
            // Storage and file name are captured at call time. Without a merge handler or storage,
            // the callback returns null and nothing is saved locally.
            return _keyValueStore.WriteJsonToBucketAsync(bucketName, data.Data, data.FormatVersion, (myData, serverData) => {
                ISbsData mergedData = null;
                if (mergeHandler != null && storage_ != null) {
                    mergedData = mergeHandler(myData, serverData);
                    storage_.Save(filename, mergedData.Data, mergedData.FormatVersion);
                }
                return mergedData;
            });
        }

        public string GetStorageFilename(string bucketName) {
            // Falls back to the constructor's directory when no persistent data path is set;
            // bucket "progress" gives "progress.json" inside that directory.
            var path = Paths.PersistentDataPath ?? _dataDirectory;
            return Path.Combine(path, string.Format("{0}.json", bucketName));
        }
    }
}
