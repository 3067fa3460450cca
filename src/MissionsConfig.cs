/*
 * Loads the missions config as a plain list of definitions. GetDefinitionByType returns the first
 * definition of that type, or null when none matches. A FirstIndex of 0 keeps every generated
 * mission.
 */
using System.Collections.Generic;

namespace DorlaRia
{
	public class MissionsConfig : List<MissionDefinition>
	{
		public MissionsConfig()
		{
			
		}
		
		public MissionDefinition GetDefinitionByType(MissionType type)
		{
			return Find(def => def.Type == type);
		}
	}
	
	public class MissionDefinition
	{
		public MissionType Type;
		public Resource Reward;
		public string LocaKey;
		public int FirstIndex = 0;
	}
}
