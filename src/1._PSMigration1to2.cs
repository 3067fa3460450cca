/*
 * Upgrades stored player data from format version 1 to 2. It parses the JSON, deletes the
 * top-level "UnlockedFeatures" key and writes the object back as JSON before setting the version
 * to 2. Data at any other version is returned unchanged.
 */
using System.Linq;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Data;


namespace DorlaRia
{
	/// <summary>
	/// Removing UnlockedFeatures (int) field, as unlocks are now deduced from progression.
	/// </summary>
	public class PSMigration1to2 : BaseMigration
	{
		public override int FromVersion { get { return 1; } }
		public override int ToVersion { get { return 2; } }
		
		public override string Purpose() { return "Removing UnlockedFeatures (int) field, as unlocks are now deduced from  progression."; }
		public override void Migrate(ISbsData data)
		{
			if (data.FormatVersion != this.FromVersion)
				return;

			var json = JSON.Deserialize(data.Data);
			var jsonObj = json.AsDictionary();
			jsonObj.Remove("UnlockedFeatures");
			data.Data = JSON.Serialize(jsonObj, false);
			data.FormatVersion = this.ToVersion;
		}
	}
}
