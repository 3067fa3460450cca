// Alsanor framework stand-in: the base of one-off data migrations (the game's
// SbsCachingKeyValueStoreMigration extends it).
namespace Alsanor.Tracking.Tools.Migration
{
	public abstract class Migration
	{
		public abstract string Purpose();

		public abstract bool Required();

		public abstract void Migrate();

		public void MigrateIfRequired()
		{
			if (!Required())
				return;
			UnityEngine.Debug.Log("Migration: " + Purpose());
			Migrate();
		}
	}
}
