/*
 * Persists one named object of type T as JSON through a caching key-value store that can also sync
 * with a remote store. Reads load the stored blob, run the registered migrations over it and then
 * deserialize. Writes timestamp the object when it supports that and save it with the current
 * format version. On a sync conflict, the server copy is migrated, both sides are deserialized,
 * and the optional merge handler combines them.
 */
using System;
using System.Collections.Generic;
using DorlaRia.Sbs.Extension;
using Newtonsoft.Json;
using Promises;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Storage;
using Alsanor.Services.KeyValueStore;

namespace DorlaRia
{
    public class DataStore<T> where T : class
    {
        private const string HASHING_KEY = "HASHING_KEY_PLACEHOLDER";

        private int _storeVersion;
        private string _storeName;
        private SbsCachingKeyValueStore _storage;

        /// <summary>
        /// Combines the local and server objects during a sync conflict; without a handler the
        /// local object wins.
        /// </summary>
        public delegate T MergeHandler(T myData, T serverData);
        private MergeHandler _mergeHandler;

        private List<BaseMigration> _orderedMigrations;

        public DataStore(string name, int version, ISbsKeyValueStore remoteStore=null, MergeHandler mergeHandler=null)
        {
            _storeName = name;
            _storeVersion = version;
            _mergeHandler = mergeHandler;

			// Development builds store plain files; other builds wrap file storage in signed
			// storage keyed by HASHING_KEY.
			if (JPEnvironment.Config.IsDevelopmentBuild)
			{
                _storage = new SbsCachingKeyValueStore(new SbsFileStorage(), remoteStore, "kvstr");
			}
			else
			{
				_storage = new SbsCachingKeyValueStore(new SbsSignedStorage(new SbsFileStorage(), HASHING_KEY), remoteStore, "kvstr");
			}
        }

        /// <summary>
        /// Migrations run in the order given here, and calling this again replaces the whole list.
        /// </summary>
        public void SetupMigrations(IEnumerable<BaseMigration> migrations)
        {
            _orderedMigrations = new List<BaseMigration>(migrations);
        }

        /// <summary>
        /// Returns null when nothing is stored under the store name; migrations change the loaded
        /// data before it is deserialized.
        /// </summary>
        public T ReadData()
        {
            T ret = null;

            ISbsData sbsData = _storage.Load(_storeName);
            if (sbsData != null)
            {
                Migrate(sbsData);

                ret = JsonWrapper.DeserializeObject<T>(sbsData.Data);
            }

            return ret;
        }

        public void WriteData(T data)
        {
            ITimeStampable timeStampable = data as ITimeStampable;
            if (timeStampable != null)
            {
                timeStampable.SetTimeStamp(DateTime.UtcNow);
            }
            string serialized_data = JsonWrapper.SerializeObject(data);
			_storage.Save(_storeName, serialized_data, _storeVersion);
        }

		/// <summary>
		/// Unlike WriteData, the object is not timestamped here, and conflicts are resolved by
		/// HandleDataConflict.
		/// </summary>
		public Promise<SbsWriteResult> Sync(T data)
		{
			SbsRichData richData = new SbsRichData(JsonWrapper.SerializeObject(data), _storeVersion);
            return _storage.Sync(_storeName, richData, HandleDataConflict);
		}

        public void Migrate(ISbsData sbsData)
        {
            if (_orderedMigrations == null) return;

            // Every migration is attempted in turn; one that throws is logged and the rest still
            // run.
            foreach (BaseMigration migration in _orderedMigrations) {
                int fromVersion = migration.FromVersion;
                int toVersion = migration.ToVersion;
                try {
                    migration.Migrate(sbsData);
                    JPDebug.LogInfo($"Migrating player state: {fromVersion} -> {toVersion}");
                } catch (Exception e) {
                    JPDebug.LogError("Migration",$"From {fromVersion} to {toVersion}; {e.Message}" );
                }
            }
        }

        /// <summary>
        /// Keeps the local data when the server holds none or uses a newer format than this store
        /// handles. Otherwise it returns the merged result, tagged with this store's version.
        /// </summary>
        private ISbsData HandleDataConflict(ISbsData myData, ISbsData serverData)
        {
            JPDebug.LogInfo("KVSTORE : MERGING BUCKET DATA ");

			if (serverData.Data != null)
			{
			    if (serverData.FormatVersion > _storeVersion)
			    {
			        // we cannot handle the current format so just ignore it
			        JPDebug.AddBreadcrumb("KVSTORE: server data for '" + _storeName +
			                              "' is too new - FormatVersion: " + serverData.FormatVersion + " can only handle: " + _storeVersion);
			        return myData;
			    }

			    Migrate(serverData);

                T ownData = JsonWrapper.DeserializeObject<T>(myData.Data);
			    T otherData = JsonWrapper.DeserializeObject<T>(serverData.Data);

			    T mergedData = _mergeHandler != null ? _mergeHandler(ownData, otherData) : ownData;

			    return new SbsRichData(JsonWrapper.SerializeObject(mergedData), _storeVersion);
			}

			return myData;
        }
    }
}
