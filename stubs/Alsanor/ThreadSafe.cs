// Alsanor framework stand-in: engine values that any thread may read (wall-clock time, the
// application's paths). Unity3D.Paths reads the engine stand-in's Application paths at each call.
using System;
using System.IO;

namespace Alsanor.ThreadSafe
{
	public static class Time
	{
		public static DateTime UtcNow()
		{
			return DateTime.UtcNow;
		}
	}

	public static class Unity3D
	{
		/// <summary>
		/// The real one copies the engine's values on the main thread; here they are read when asked.
		/// </summary>
		public static void Init()
		{
		}

		public static class Paths
		{
			public static string PersistentDataPath
			{
				get { return Path.GetFullPath(UnityEngine.Application.persistentDataPath); }
			}

			public static string ApplicationDataPath
			{
				get { return UnityEngine.Application.dataPath; }
			}
		}
	}
}
