using System;
using DorlaRia;
using static Alsanor.ThreadSafe.Unity3D;
using IO = System.IO;

namespace Alsanor.Tracking.Tools.Migration
{
    internal class SbsCachingKeyValueStoreMigration : Migration
    {
        private readonly string _name;

        public SbsCachingKeyValueStoreMigration(string name)
        {
            _name = name;
        }

        public override string Purpose() =>
            "Move SbsCachingKeyValueStore persistent data to the application data path instead of the persistent data path " +
            "due to data loss issues";

        public override bool Required()
        {
            bool possibleOnPlatform = false;
#if UNITY_IOS || UNITY_TVOS
            possibleOnPlatform = true;
#endif
            return possibleOnPlatform && !OldPath().Equals(NewPath()) && IO.File.Exists(OldPath());
        }

        public override void Migrate()
        {
            try
            {
                JPDebug.LogInfo($"Moving from {OldPath()} to {NewPath()}");
                IO.File.Move(OldPath(), NewPath());
                if (IO.File.Exists(OldPath()))
                {
                    JPDebug.LogWarning("SbsCachingKeyValueStoreMigration", $"Old file still exists at {OldPath()} - explicitly deleting");
                    IO.File.Delete(OldPath());
                }
            }
            catch (Exception e)
            {
                JPDebug
                    .LogWarning("SbsCachingKeyValueStoreMigration", $"Couldn't migrate data to app data dir - {e.Message}");
            }
        }

        private string NewPath() =>
            string.IsNullOrEmpty(Paths.PersistentDataPath) ? _name : IO.Path.Combine(Paths.PersistentDataPath, _name);

        private string OldPath() =>
            string.IsNullOrEmpty(Paths.ApplicationDataPath) ? _name : IO.Path.Combine(Paths.ApplicationDataPath, _name);
    }
}
